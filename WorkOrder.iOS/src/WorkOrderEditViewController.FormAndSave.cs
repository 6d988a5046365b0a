using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Foundation;
using UIKit;
using WorkOrder.Constants;
using WorkOrder.iOS.Models;
using WorkOrder.iOS.Views;
using WorkOrder.Models;

namespace WorkOrder.iOS
{
    /// <summary>
    /// The edit screen's work order, the lists its pickers offer, its photos and its Save.
    /// </summary>
    public partial class WorkOrderEditViewController
    {
        LoaderView loaderView;
        bool checkEditButtonStatus;

        public WorkOrderEditViewController(IntPtr handle) : base(handle)
        {
        }

        public WorkOrderEditViewController()
        {
        }

        /// <summary>
        /// The work order to edit; the screen creates one when it is 0.
        /// </summary>
        public int WorkOrderId { get; set; }

        bool IsEditMode => WorkOrderId > 0;

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIButton addPhotoButton { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel title { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIToolbar pickerToolBarField { get; set; }

        UIStackView viewPhotos => photosStackView;

        string StatusName => AppConstants.StatusList[Math.Max(0, Math.Min(_workOrderDetail.WorkOrderStatus, AppConstants.StatusList.Length - 1))];

        LoaderView LoaderView
        {
            get
            {
                if (loaderView == null)
                {
                    loaderView = new LoaderView();
                    loaderView.Initialize();
                    View.AddSubview(loaderView);
                }
                return loaderView;
            }
        }

        async Task<WorkOrderDetailModel> LoadWorkOrder()
        {
            var result = await AppDelegate.WorkOrderManager.GetWorkOrderDetail(WorkOrderId);
            return result.IsSuccess ? result.Data : null;
        }

        /// <summary>
        /// Fills the form with the loaded work order, and the pickers with what the server offers for it.
        /// The status can be changed only once the work order has left Open.
        /// </summary>
        async void AddSetStatusAction(bool canChangeStatus)
        {
            titleTextField.Text = _workOrderDetail.Title;
            descriptionTextField.Text = _workOrderDetail.Description;
            dueDateTextField.DisplayText = _workOrderDetail.DueDate?.ToString(Constants.InProgressWorkOrdersFilterDateFormat) ?? string.Empty;
            SetFollowUpAssigneeInstruction(_workOrderDetail.FollowUpInstruction);
            SetPriority();
            SetPriorityPickerSelection(_workOrderDetail.WorkOrderPriority);
            SetStatus();
            statusTextField.DisplayText = StatusName;
            SetRecurringPickerSelection(_workOrderDetail.IsRecurring);
            selectedWatchersList = _workOrderDetail.WatchersIds ?? new List<string>();
            DisableWatchersField(false);
            if (workOrderNotificationsView != null)
            {
                workOrderNotificationsView.IsReadReceiptsSendEmailNotification = _workOrderDetail.SendReadReceiptEmailNotifications == true;
                workOrderNotificationsView.IsReadReceiptsSendInAppNotification = _workOrderDetail.SendReadReceiptInAppNotifications == true;
                workOrderNotificationsView.IsWatchersSendEmailNotification = _workOrderDetail.SendEmailNotificationsToWatchers == true;
                workOrderNotificationsView.IsWatchersSendInAppNotification = _workOrderDetail.SendInAppNotificationsToWatchers == true;
                SetNotificationField();
            }
            ShowImageToScrollView();
            var companyId = AppDelegate.SharedPreferences.CompanyId;
            var facilities = await AppDelegate.WorkOrderManager.GetWorkOrderFacilities(companyId);
            addWorkOrderFacilitiesList = facilities.Data ?? new List<AddWorkOrderFacilitiesList>();
            facilitiesList = addWorkOrderFacilitiesList.Select(x => new DropdownModel(x.Id.ToString(), x.Name)).ToList();
            facilityTextField.PickerDataSource = new FacilitiesPickerViewDataModel(facilitiesList);
            var categories = await AppDelegate.WorkOrderManager.GetWorkOrderCategories(companyId, false, true);
            addWorkOrderCategoryList = categories.Data ?? new List<AddWorkOrderCategoriesList>();
            SetCategoryDropdown();
            SetCategoryPickerSelection(_workOrderDetail.WorkOrderCategoryId?.ToString());
            SetFacilityPickerSelection(_workOrderDetail.FacilityId.ToString());
            LoaderView.Hidden = true;
        }

        /// <summary>
        /// Fetches the units of the facility; they are the unit field's choices from then on.
        /// </summary>
        async Task<WorkOrder.Services.IRestResult<List<AddWorkOrderUnitsList>>> LoadUnits(int facilityId)
        {
            var units = await AppDelegate.WorkOrderManager.GetWorkOrderUnits(facilityId.ToString());
            addWorkOrderUnitsList = units.Data ?? new List<AddWorkOrderUnitsList>();
            return units;
        }

        /// <summary>
        /// The units of the chosen facility become the unit field's choices; the work order's own unit
        /// stays picked only while its facility is.
        /// </summary>
        void SetUnitDropdown()
        {
            SetUnitDropdownCall = true;
            unitsList = addWorkOrderUnitsList.Select(x => new DropdownModel(x.Id?.ToString(), x.Name)).ToList();
            unitPicker.Model = new DropDownPickerViewModel(unitsList);
            if (unitsList.Any(x => x.Name == unitTextField.DisplayText))
            {
                // A unit picked in this facility stays.
            }
            else if (_workOrderDetail.FacilityId == lastSelectedFacilityId)
            {
                SetUnitPickerSelection(_workOrderDetail.UnitId?.ToString());
            }
            else
            {
                unitTextField.DisplayText = string.Empty;
            }
            SetUnitDropdownCall = false;
        }

        /// <summary>
        /// The assignees and follow-up assignees who work in the chosen facility.
        /// </summary>
        async void SetAssigneesDropdown()
        {
            var assignees = await AppDelegate.WorkOrderManager.GetWorkOrderAssignees(lastSelectedFacilityId.ToString());
            addWorkOrderAssigneesLists = assignees.Data ?? new List<AddWorkOrderAssigneesList>();
            var pickedAssignee = addWorkOrderAssigneesLists.FirstOrDefault(x => x.Name == assignToTextField.DisplayText);
            var pickedFollowUpAssignee = addWorkOrderAssigneesLists.FirstOrDefault(x => x.Name == followUpAssigneeTextField.DisplayText);
            var sameFacility = _workOrderDetail.FacilityId == lastSelectedFacilityId;
            SetAssignToDropdown();
            SetFollowUpAssigneeDropdown(addWorkOrderAssigneesLists.Select(x => new DropdownModel(x.Id, x.Name)).ToList());
            SetFollowUpAssigneePickerSelection(pickedFollowUpAssignee?.Id ?? (sameFacility ? _workOrderDetail.FollowUpAssigneeId : null));
            if (pickedAssignee != null || sameFacility)
            {
                SetAssigneePickerSelection(pickedAssignee?.Id ?? _workOrderDetail.AssignedToId);
            }
            else
            {
                assignToTextField.DisplayText = string.Empty;
            }
        }

        void SetAssignToDropdown()
        {
            assigneesList = (addWorkOrderAssigneesLists ?? new List<AddWorkOrderAssigneesList>()).Select(x => new DropdownModel(x.Id, x.Name)).ToList();
            assignToPicker.Model = new DropDownPickerViewModel(assigneesList);
        }

        void SetCategoryDropdown()
        {
            categoryList = (addWorkOrderCategoryList ?? new List<AddWorkOrderCategoriesList>()).Select(x => new CategoryDropdownModel { Id = x.Id?.ToString(), Name = x.Name }).ToList();
            categoryPicker.Model = new DropDownPickerViewModel(categoryList.Select(x => x.Name).ToList());
        }

        List<string> workOrderStatusListiPad()
        {
            return status;
        }

        void ShowSomethingWentWrongView(UIView somethingWentWrong)
        {
            LoaderView.Hidden = true;
            somethingWentWrong.Hidden = false;
            View.BringSubviewToFront(somethingWentWrong);
        }

        void ShowNoInternetView(UIView noInternet)
        {
            LoaderView.Hidden = true;
            noInternet.Hidden = false;
            View.BringSubviewToFront(noInternet);
        }

        NSDate ConvertToNSDate(DateTime date)
        {
            return (NSDate)date;
        }

        void TapHandler(UILabel label)
        {
            label.UserInteractionEnabled = true;
        }

        void FinishPickerButton_Clicked(object sender, EventArgs e)
        {
            View.EndEditing(true);
        }

        void EnableFields()
        {
            titleTextField.UserInteractionEnabled = true;
            descriptionTextField.UserInteractionEnabled = true;
            dueDateTextField.UserInteractionEnabled = true;
            DisableSetAsRecurringField(false);
            DisableFacilityField(false);
            DisableUnitField(false);
            DisableAssignToField(false);
            DisableFollowUpAssigneeField(false);
            DisablePriorityField(false);
            DisableStatusField(false);
            DisableCategoryField(false);
            DisableNotificationField(false);
            DisableWatchersField(false);
        }

        /// <summary>
        /// One row a photo: its file name and a Remove button, tagged with the photo's id.
        /// </summary>
        void SetPhotos(int count)
        {
            photosCountLabel.Text = count + " " + Constants.Photos;
            photosStackView.Hidden = count == 0;
            var number = 0;
            foreach (var photo in _workOrderDetail?.Photos ?? new List<PhotoApiModel>())
            {
                number++;
                var photoView = new UIImageView(UIImage.FromBundle(photo.FileName)) { Tag = photo.Id };
                var removeButton = new UIButton(UIButtonType.System) { Tag = photo.Id };
                removeButton.SetTitle("Remove photo " + number, UIControlState.Normal);
                removeButton.TouchUpInside += (sender, e) => RemoveAddedImageClicked(removeButton, photoView);
                photosStackView.AddArrangedSubview(photoView);
                photosStackView.AddArrangedSubview(removeButton);
            }
        }

        /// <summary>
        /// A photo from the phone goes straight to the work order.
        /// </summary>
        void AddPhotoButton_TouchUpInside(object sender, EventArgs e)
        {
            var picker = new UIImagePickerController { SourceType = UIImagePickerControllerSourceType.PhotoLibrary };
            picker.FinishedPickingMedia += async (pickerSender, args) =>
            {
                picker.DismissViewController(true, null);
                var result = await AppDelegate.WorkOrderManager.UploadImageWithWorkOrderID(WorkOrderId, args.OriginalImage.AsJPEG().ToArray());
                if (result.IsSuccess)
                {
                    _workOrderDetail = await LoadWorkOrder() ?? _workOrderDetail;
                    ShowImageToScrollView();
                }
            };
            picker.Canceled += (pickerSender, args) => picker.DismissViewController(true, null);
            PresentViewController(picker, true, null);
        }

        partial void BackButton_TouchedUp(UIButton sender)
        {
            NavigationController.PopViewController(true);
        }

        /// <summary>
        /// Sends the form with EditWorkOrder for this work order only, then goes back to its detail.
        /// </summary>
        async partial void SaveButton_TouchedUp(UIButton sender)
        {
            checkSaveButtonClick = true;
            TitleTextField_EditingChanged(titleTextField, EventArgs.Empty);
            DescriptionTextField_EditingChanged(descriptionTextField, EventArgs.Empty);
            if (titleTextField.Text.Trim().Length == 0 || descriptionTextField.Text.Trim().Length == 0)
            {
                return;
            }
            var facility = addWorkOrderFacilitiesList?.FirstOrDefault(x => x.Name == facilityTextField.DisplayText);
            var unit = addWorkOrderUnitsList?.FirstOrDefault(x => x.Name == unitTextField.DisplayText);
            var assignee = addWorkOrderAssigneesLists?.FirstOrDefault(x => x.Name == assignToTextField.DisplayText);
            var followUpAssignee = addWorkOrderAssigneesLists?.FirstOrDefault(x => x.Name == followUpAssigneeTextField.DisplayText);
            var category = addWorkOrderCategoryList?.FirstOrDefault(x => x.Name == CategoryTextFiled.DisplayText);
            DateTime dueDate;
            var recurrence = setCustomRecurrenceView?.RecurrenceModel;
            var workOrder = new
            {
                Id = _workOrderDetail.Id,
                Title = titleTextField.Text.Trim(),
                Description = descriptionTextField.Text,
                FacilityId = facility?.Id ?? _workOrderDetail.FacilityId,
                CompanyId = AppDelegate.SharedPreferences.CompanyId,
                UnitId = unit?.Id,
                WorkOrderPriority = Math.Max(1, priorities.IndexOf(priorityTextField.DisplayText) + 1),
                WorkOrderStatus = Math.Max(1, Array.IndexOf(AppConstants.StatusList, statusTextField.DisplayText)),
                AssignedToId = assignee?.Id,
                WorkOrderCategoryId = category?.Id,
                DueDate = DateTime.TryParseExact(dueDateTextField.DisplayText, Constants.InProgressWorkOrdersFilterDateFormat, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dueDate) ? dueDate : (DateTime?)null,
                FollowUpAssigneeId = followUpAssignee?.Id,
                FollowUpInstruction = followUpAssignee == null ? null : followUpAssigneeInstructionTextView.Text,
                WatchersIds = selectedWatchersList ?? _workOrderDetail.WatchersIds,
                SendReadReceiptEmailNotifications = workOrderNotificationsView?.IsReadReceiptsSendEmailNotification ?? _workOrderDetail.SendReadReceiptEmailNotifications == true,
                SendReadReceiptInAppNotifications = workOrderNotificationsView?.IsReadReceiptsSendInAppNotification ?? _workOrderDetail.SendReadReceiptInAppNotifications == true,
                SendEmailNotificationsToWatchers = workOrderNotificationsView?.IsWatchersSendEmailNotification ?? _workOrderDetail.SendEmailNotificationsToWatchers == true,
                SendInAppNotificationsToWatchers = workOrderNotificationsView?.IsWatchersSendInAppNotification ?? _workOrderDetail.SendInAppNotificationsToWatchers == true,
                Photos = (_workOrderDetail.Photos ?? new List<PhotoApiModel>()).Select(x => new SendAddedPhoto { Id = x.Id, FileName = x.FileName, OriginalFileName = x.OriginalFileName }).ToList(),
                IsRecurring = _workOrderDetail.IsRecurring && (recurrence != null || _workOrderDetail.WorkOrderRecurrence != null),
                WorkOrderRecurrence = (object)recurrence ?? _workOrderDetail.WorkOrderRecurrence
            };
            LoaderView.Hidden = false;
            var result = await AppDelegate.WorkOrderManager.EditWorkOrder(workOrder);
            LoaderView.Hidden = true;
            if (result.IsSuccess)
            {
                NavigationController.PopViewController(true);
            }
            else
            {
                var alert = UIAlertController.Create(string.Empty, result.Message, UIAlertControllerStyle.Alert);
                alert.AddAction(UIAlertAction.Create("OK", UIAlertActionStyle.Default, null));
                PresentViewController(alert, true, null);
            }
        }
    }
}
