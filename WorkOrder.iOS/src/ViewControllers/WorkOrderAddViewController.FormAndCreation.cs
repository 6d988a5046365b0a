using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Foundation;
using UIKit;
using WorkOrder.Constants;
using WorkOrder.iOS.Controls;
using WorkOrder.iOS.Helpers;
using WorkOrder.iOS.Models;
using WorkOrder.iOS.Views;
using WorkOrder.Models;
using WorkOrder.Services;

namespace WorkOrder.iOS.ViewControllers
{
    /// <summary>
    /// What the add screen's handlers call and its designer part doesn't hold: its pickers, the lists
    /// they offer (from the core's managers), validation, and the work order it creates.
    /// </summary>
    public partial class WorkOrderAddViewController
    {
        LoaderView loaderView;
        double _dismissKeyboardDelay;
        bool HasTextField, HasPickerView, HasButton, IsPickerViewOpen, IsTextfieldOpen, IsButtonOpen;
        List<string> selectedWatcherIds = new List<string>();
        readonly UIActivityIndicatorView spinner = new UIActivityIndicatorView(UIActivityIndicatorViewStyle.WhiteLarge);

        public WorkOrderAddViewController(IntPtr handle) : base(handle)
        {
        }

        public WorkOrderAddViewController()
        {
        }

        // The screen's own state, under the names its handlers read it: a work order to start from, the
        // filter the list was showing, the category last picked (nothing hands the first two in yet).
        SelectedWorkOrderModel WorkOrderSelectedModelData { get; set; }
        SelectedFilterModel GetWorkOrderFilterModelData { get; set; }
        AddWorkOrderCategoriesList GetSelectedCategory { get; set; }
        string GetFollowUpAssigneeInstruction { get; set; }
        int ReverseWorkOrder { get; set; }
        CategoryDropdownModel SetCategorySelection { get; set; }
        List<AddWorkOrderCategoriesList> WorkOrderCategoriesList { get; set; }
        List<DropdownModel> selectedAssigneesList { get; set; }
        List<AssigneesFilterListModel> SelectedFilterAssigneeList { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIButton btnBack { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel title { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel assigneeHeaderLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel followUpAssigneeHeaderLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UITextView lblFollowUpAssigneeInstruction { get; set; }

        UITextView FollowUpAssigneeInstrictionTextView => followUpAssigneeInstructionTextView;

        UIActivityIndicatorView JTMaterialSpinnerView => spinner;

        UILabel ActivityLabel => LoaderView.ActivityLabel;

        UIView lockView => LoaderView.LoaderLine;

        UIButton loaderCancelButton => LoaderView.LoaderCancelBtn;

        LoaderView LoaderView
        {
            get
            {
                if (loaderView == null)
                {
                    loaderView = new LoaderView();
                    loaderView.Initialize();
                    loaderView.CancelButtonTouchUpInside += LoaderCancelButtonClick;
                    View.AddSubview(loaderView);
                }
                return loaderView;
            }
        }

        /// <summary>
        /// Gives each field its picker and its handlers, as the storyboard's connections would.
        /// </summary>
        void WireFields()
        {
            addedImagesList = new List<UIImage>();
            uploadedImages = new List<SendAddedPhoto>();
            facilityPicker = new UIPickerView();
            unitPicker = new UIPickerView();
            assignToPicker = new UIPickerView();
            followUpAssigneePicker = new UIPickerView();
            priorityPicker = new UIPickerView();
            categoryPicker = new UIPickerView();
            setAsRecurringPicker = new UIPickerView();
            facilityTextField.OnTextFieldDismissed += OnFacilityTextDissmissedEventHandler;
            unitTextField.OnTextFieldDismissed += OnUnitTextDissmissedEventHandler;
            assignToTextField.OnTextFieldDismissed += OnAssignToTextDissmissedEventHandler;
            followUpAssigneeTextField.OnTextFieldDismissed += OnFollowUpAssignToTextDissmissedEventHandler;
            priorityTextField.OnTextFieldDismissed += OnPriorityTextDissmissedEventHandler;
            CategoryTextFiled.OnTextFieldDismissed += OnCategoryTextDissmissedEventHandler;
            setAsRecurringTextField.OnTextFieldDismissed += OnSetAsRecurringTextDissmissedEventHandler;
            setAsRecurringTextField.OnTextFieldDismissed += SetAsRecurringTextField_EditingDidEnd;
            dueDateTextField.DatePickerView = dueDateDatePickerView;
            notificationsTextField.EditingDidBegin += NotificationsTextField_EditingDidBegin;
            titleTextField.EditingChanged += TitleTextField_EditingChanged;
            descriptionTextField.EditingChanged += DescriptionTextField_EditingChanged;
            watchersLabel.UserInteractionEnabled = true;
            watchersLabel.AddGestureRecognizer(new UITapGestureRecognizer(WatchersLabel_TouchUpInside));
            btnBack.TouchUpInside += (sender, e) => BackButton_TouchedUp(btnBack);
            mediaDialogView = NSBundle.MainBundle.LoadNib("AddMediaView", this, null).GetItem<AddMediaView>(0);
            mediaDialogView.ImagePicked = MediaDialogViewImagePicked;
            mediaDialogView.CancelButtonTouchUpInside = MediaDialogViewCancelButtonTouchUpInside;
            mediaDialogView.Hidden = true;
            View.AddSubview(mediaDialogView);
            SetSetAsRecurringDropdown();
            SetPriority();
            DisableUnitField(true);
        }

        /// <summary>
        /// The id of the facility the field shows, or empty when none is picked.
        /// </summary>
        string SelectedFacilityId()
        {
            return facilitiesList?.FirstOrDefault(x => x.Name == facilityTextField.Text)?.Code ?? string.Empty;
        }

        /// <summary>
        /// The people who work in the facility, or in the company while no facility is picked.
        /// </summary>
        async Task<IRestResult<List<AddWorkOrderAssigneesList>>> AssigneesOfFacility(string facilityId)
        {
            if (string.IsNullOrEmpty(facilityId))
            {
                return await AppDelegate.WorkOrderManager.GetCompanyAssignees(AppDelegate.SharedPreferences.CompanyId);
            }
            return await AppDelegate.WorkOrderManager.GetWorkOrderAssignees(facilityId);
        }

        async Task GetFacilitiesAsync()
        {
            var result = await AppDelegate.WorkOrderManager.GetWorkOrderFacilities(AppDelegate.SharedPreferences.CompanyId);
            if (result.IsSuccess)
            {
                addWorkOrderFacilitiesList = result.Data;
                facilitiesList = addWorkOrderFacilitiesList.Select(x => new DropdownModel { Code = x.FacilityId.ToString(), Name = x.FacilityName }).OrderBy(x => x.Name).ToList();
                SetPickerView(facilityPicker, facilitiesList.Select(x => x.Name).ToList(), facilityTextField);
            }
            else if (result.IsLoginRequired())
            {
                TokenExpireLogout();
            }
        }

        /// <summary>
        /// The units of the facility just picked become the unit field's choices.
        /// </summary>
        void GetCreateWorkOrderUnits(List<AddWorkOrderUnitsList> units)
        {
            addWorkOrderUnitsList = units;
            unitsList = units.Select(x => new DropdownModel { Code = x.Id?.ToString(), Name = x.Name }).ToList();
            SetPickerView(unitPicker, unitsList.Select(x => x.Name).ToList(), unitTextField);
            DisableUnitField(false);
        }

        void SetCategoryDropdown()
        {
            SetPickerView(categoryPicker, (categoryList ?? new List<CategoryDropdownModel>()).Select(x => x.Name).ToList(), CategoryTextFiled);
        }

        void SetPickerView(UIPickerView picker, List<string> items, DropDownTextField field)
        {
            picker.Model = new DropDownPickerViewModel(items);
            field.InputView = picker;
            field.PickerView = picker;
        }

        void LabelForSetCategory(string color, UIColor textColor)
        {
            CategoryTextFiled.LeftViewImage = IconFont.DrawTextIconImage(Constants.CategoryIcon, Constants.Color(color));
            CategoryTextFiled.TextColor = Constants.Color(Colors.BlackColor);
        }

        void SetLabelText(UILabel label, string name)
        {
            label.Text = name;
        }

        void DismissPicker(int value)
        {
            View.EndEditing(true);
        }

        void CheckValidity(UITextField field, string text, string fieldName)
        {
            ValidityLogicForPicker(field, text, fieldName);
        }

        /// <summary>
        /// A required choice left empty shows its field's message; a made one clears it.
        /// </summary>
        void ValidityLogicForPicker(UITextField field, string code, string fieldName)
        {
            var valid = !string.IsNullOrEmpty(code);
            var message = valid ? string.Empty : fieldName + " is required";
            switch (fieldName)
            {
                case Constants.FacilityField:
                    isFacilityValid = valid;
                    facilityValidationErrorLabel.Text = message;
                    break;
                case Constants.UnitField:
                    CheckUnitValidation(field, code);
                    break;
                case Constants.PriorityField:
                    isPriorityValid = valid;
                    priorityValidationErrorLabel.Text = message;
                    break;
            }
        }

        /// <summary>
        /// The unit is required only where the company says so.
        /// </summary>
        void CheckUnitValidation(UITextField field, string code)
        {
            isUnitValid = !_isUnitMandatory || !string.IsNullOrEmpty(code);
            unitValidationErrorLabel.Text = isUnitValid ? string.Empty : Constants.UnitField + " is required";
        }

        /// <summary>
        /// Title, description, facility and priority must be given; each missing one shows its message.
        /// </summary>
        bool IsFormValid()
        {
            TitleTextField_EditingChanged(titleTextField, EventArgs.Empty);
            DescriptionTextField_EditingChanged(descriptionTextField, EventArgs.Empty);
            ValidityLogicForPicker(facilityTextField, SelectedFacilityId(), Constants.FacilityField);
            ValidityLogicForPicker(priorityTextField, priorityTextField.Text, Constants.PriorityField);
            CheckUnitValidation(unitTextField, unitTextField.Text);
            return isTitleValid && isDescriptionValid && isFacilityValid && isPriorityValid && isUnitValid;
        }

        void ShowLoader()
        {
            LoaderView.Hidden = false;
            View.BringSubviewToFront(LoaderView);
        }

        void HideLoader()
        {
            LoaderView.Hidden = true;
        }

        void UpdateView()
        {
            noInternetView = new NoInternetView(View.Bounds, TryAgainButtonClicked);
            View.AddSubview(noInternetView);
        }

        void ShowNoInternetView()
        {
            HideLoader();
            if (noInternetView == null)
            {
                UpdateView();
            }
            noInternetView.Hidden = false;
            View.BringSubviewToFront(noInternetView);
        }

        /// <summary>
        /// The server no longer takes the token: back to the sign-in screen.
        /// </summary>
        void TokenExpireLogout()
        {
            AppDelegate.SharedPreferences.JwtToken = null;
            var login = UIStoryboard.FromName("LoginSignupStoryboard", null).InstantiateViewController("LoginViewController");
            UIApplication.SharedApplication.KeyWindow.RootViewController = new UINavigationController(login);
        }

        /// <summary>
        /// Photos uploaded while the screen was open and never sent with a work order are deleted.
        /// </summary>
        async Task DeleteAllTempAttachments()
        {
            foreach (var photo in uploadedImages.ToList())
            {
                await DeleteAddedImages(photo.FileName);
            }
            uploadedImages.Clear();
        }

        async Task DeleteAddedImages(string fileName)
        {
            await AppDelegate.WorkOrderManager.DeleteImage(fileName);
        }

        /// <summary>
        /// The schedule the recurrence field names: a custom one from the recurrence view, or the simple
        /// ones counted from today.
        /// </summary>
        WorkOrderAddRecurrenceModel RecurrenceOfField()
        {
            var today = DateTime.Today;
            switch (setAsRecurringTextField.Text)
            {
                case Constants.Name.Custom:
                    return setCustomRecurrenceView?.RecurrenceModel;
                case Constants.Name.Daily:
                    return new WorkOrderAddRecurrenceModel { Frequency = (int)AppConstants.WorkorderRecurringFrequency.Daily };
                case Constants.Name.Weekday:
                    return new WorkOrderAddRecurrenceModel { Frequency = (int)AppConstants.WorkorderRecurringFrequency.Weekly, IsMonday = true, IsTuesday = true, IsWednesday = true, IsThursday = true, IsFriday = true, RepeatEveryNWeek = 1 };
                case Constants.Name.Weekly:
                    return new WorkOrderAddRecurrenceModel
                    {
                        Frequency = (int)AppConstants.WorkorderRecurringFrequency.Weekly,
                        IsSunday = today.DayOfWeek == DayOfWeek.Sunday,
                        IsMonday = today.DayOfWeek == DayOfWeek.Monday,
                        IsTuesday = today.DayOfWeek == DayOfWeek.Tuesday,
                        IsWednesday = today.DayOfWeek == DayOfWeek.Wednesday,
                        IsThursday = today.DayOfWeek == DayOfWeek.Thursday,
                        IsFriday = today.DayOfWeek == DayOfWeek.Friday,
                        IsSaturday = today.DayOfWeek == DayOfWeek.Saturday,
                        RepeatEveryNWeek = 1
                    };
                case Constants.Name.Monthly:
                    return new WorkOrderAddRecurrenceModel { Frequency = (int)AppConstants.WorkorderRecurringFrequency.Monthly, RepeatEveryMonthOn = new List<int> { today.Day }, RepeatEveryNMonth = "1" };
                case Constants.Name.Yearly:
                    return new WorkOrderAddRecurrenceModel { Frequency = (int)AppConstants.WorkorderRecurringFrequency.Yearly };
                default:
                    return null;
            }
        }

        /// <summary>
        /// The work order the form describes, as AddWorkOrder takes it.
        /// </summary>
        WorkOrderAddApiModel BuildWorkOrder()
        {
            var facility = facilitiesList?.FirstOrDefault(x => x.Name == facilityTextField.Text);
            var unit = unitsList?.FirstOrDefault(x => x.Name == unitTextField.Text);
            var assignee = assigneesList?.FirstOrDefault(x => x.Name == assignToTextField.Text);
            var followUpAssignee = followUpAssigneesList?.FirstOrDefault(x => x.Name == followUpAssigneeTextField.Text);
            var category = categoryList?.FirstOrDefault(x => x.Name == CategoryTextFiled.Text);
            var recurrence = RecurrenceOfField();
            DateTime dueDate;
            return new WorkOrderAddApiModel
            {
                Title = titleTextField.Text.Trim(),
                Description = descriptionTextField.Text,
                FacilityId = facility?.Code.ToInteger() ?? 0,
                FacilityName = facility?.Name,
                UnitId = unit == null ? (int?)null : unit.Code.ToInteger(),
                UnitName = unit?.Name,
                CompanyId = AppDelegate.SharedPreferences.CompanyId.ToInteger(),
                WorkOrderPriority = priorities.IndexOf(priorityTextField.Text) + 1,
                WorkOrderStatus = (int)AppConstants.WorkOrderStatus.NotStarted,
                AssignedToId = assignee?.Code,
                AssignedToName = assignee?.Name,
                WorkOrderCategoryId = category?.Code,
                WorkOrderCategoryName = category?.Name,
                DueDate = DateTime.TryParseExact(dueDateTextField.Text, Constants.InProgressWorkOrdersFilterDateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out dueDate) ? dueDate : (DateTime?)null,
                SendReadReceiptEmailNotifications = workOrderNotificationsView?.IsReadReceiptsSendEmailNotification ?? true,
                SendReadReceiptInAppNotifications = workOrderNotificationsView?.IsReadReceiptsSendInAppNotification ?? false,
                SendEmailNotificationsToWatchers = workOrderNotificationsView?.IsWatchersSendEmailNotification ?? true,
                SendInAppNotificationsToWatchers = workOrderNotificationsView?.IsWatchersSendInAppNotification ?? false,
                WatchersIds = selectedWatcherIds.ToList(),
                Photos = uploadedImages.ToList(),
                IsRecurring = recurrence != null,
                WorkOrderRecurrence = recurrence,
                FollowUpAssigneeId = followUpAssignee?.Code,
                FollowUpAssigneeName = followUpAssignee?.Name,
                FollowUpInstruction = followUpAssignee == null ? null : followUpAssigneeInstructionTextView.Text
            };
        }

        /// <summary>
        /// Uploads the photos whose upload failed when they were picked, then creates the work order.
        /// </summary>
        async void CreateWorkOrder()
        {
            if (!checkCreateButtonClick)
            {
                HideLoader();
                return;
            }
            foreach (var image in addedImagesList.Where(x => string.IsNullOrEmpty(x.AccessibilityIdentifier)).ToList())
            {
                var upload = await AppDelegate.WorkOrderManager.UploadImage(image.AsJPEG().ToArray());
                if (!upload.IsSuccess)
                {
                    isImageUploadingFailed = true;
                    CreateFailed(upload.Message);
                    return;
                }
                image.AccessibilityIdentifier = upload.Data.FileName;
                uploadedImages.Add(new SendAddedPhoto { Id = upload.Data.ID, FileName = upload.Data.FileName, OriginalFileName = upload.Data.FileName });
            }
            isImageUploadingFailed = false;
            CreateWorkOrderWithoutImage();
        }

        /// <summary>
        /// Sends the work order with the photos already uploaded, and opens its detail.
        /// </summary>
        async void CreateWorkOrderWithoutImage()
        {
            if (!checkCreateButtonClick)
            {
                HideLoader();
                return;
            }
            var result = await AppDelegate.WorkOrderManager.AddWorkOrder(BuildWorkOrder());
            if (result.IsSuccess)
            {
                HideLoader();
                uploadedImages.Clear();
                OpenCreatedWorkOrder(NavigationController, result.Data);
            }
            else if (result.IsLoginRequired())
            {
                TokenExpireLogout();
            }
            else
            {
                CreateFailed(result.Message);
            }
        }

        void CreateFailed(string message)
        {
            HideLoader();
            checkCreateButtonClick = false;
            createButton.Enabled = true;
            ShowMessage(string.Empty, message, null);
        }

        partial void CreateButton_TouchUpInside(UIButton sender)
        {
            View.EndEditing(true);
            if (!IsFormValid())
            {
                return;
            }
            if (!Reachability.IsInternetConnectionAvailable())
            {
                ShowNoInternetView();
                return;
            }
            checkCreateButtonClick = true;
            createButton.Enabled = false;
            ShowLoader();
            CreateWorkOrder();
        }

        /// <summary>
        /// Shows the work order as it will be created; the preview creates it.
        /// </summary>
        partial void PreviewButton_TouchedUp(UIButton sender)
        {
            View.EndEditing(true);
            if (!IsFormValid())
            {
                return;
            }
            var preview = (WorkOrderPreviewViewController)UIStoryboard.FromName("WorkOrder", null).InstantiateViewController("WorkOrderPreviewViewController");
            var workOrder = BuildWorkOrder();
            workOrder.Photos = new List<SendAddedPhoto>();
            preview.WorkOrderDetail = workOrder;
            preview.AddedImagesList = addedImagesList.ToList();
            NavigationController.PushViewController(preview, true);
        }

        partial void AddPhotoButton_TouchUpInside(UIButton sender)
        {
            AddPhotos();
        }

        partial void CancelButton_TouchUpInside(UIButton sender)
        {
            BackButton_TouchedUp(sender);
        }

        partial void BackButton_TouchedUp(UIButton sender)
        {
            _ = DeleteAllTempAttachments();
            NavigationController.PopViewController(true);
        }

        /// <summary>
        /// Opens the created work order's detail, in place of the add screen (and the preview).
        /// </summary>
        public static void OpenCreatedWorkOrder(UINavigationController navigationController, string workOrderId)
        {
            var detail = (WorkOrderDetailViewController)UIStoryboard.FromName("WorkOrder", null).InstantiateViewController("WorkOrderDetailViewController");
            detail.WorkOrderId = int.Parse(workOrderId);
            var stack = new List<UIViewController>(navigationController.ViewControllers);
            stack.RemoveAll(controller => controller is WorkOrderAddViewController || controller is WorkOrderPreviewViewController);
            stack.Add(detail);
            navigationController.SetViewControllers(stack.ToArray(), true);
        }
    }

    /// <summary>
    /// A work order the add screen starts from.
    /// </summary>
    public class SelectedWorkOrderModel
    {
        public string WorkOrderTitle { get; set; }
        public int FacilityId { get; set; }
        public int? UnitId { get; set; }
        public string UnitName { get; set; }
        public string Category { get; set; }
        public string AssigneeId { get; set; }
        public string AssigneeName { get; set; }
        public string FollowUpAssigneeId { get; set; }
        public string FollowUpAssigneeInstruction { get; set; }
    }

    /// <summary>
    /// The category the work-order list was filtered by.
    /// </summary>
    public class SelectedFilterModel
    {
        public int FilterCategoryId { get; set; }
        public string FilterCategory { get; set; }
    }

    /// <summary>
    /// An assignee who may take work orders of the categories given.
    /// </summary>
    public class AssigneesFilterListModel
    {
        public string UserId { get; set; }
        public string FullName { get; set; }
        public List<AddWorkOrderCategoriesList> CategoryFilters { get; set; }
    }
}
