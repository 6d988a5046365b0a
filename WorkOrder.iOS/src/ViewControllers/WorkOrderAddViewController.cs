using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Foundation;
using UIKit;
using UserNotifications;
using WorkOrder.iOS.Controls;
using WorkOrder.iOS.Extensions;
using WorkOrder.iOS.Helpers;
using WorkOrder.iOS.Models;
using WorkOrder.iOS.Services;
using WorkOrder.iOS.Views;
using WorkOrder.Models;
using WorkOrder.Services;
using WorkOrder_iOS;
using CoreAnimation;
using CoreGraphics;
using static WorkOrder.iOS.Helpers.Reachability;
using ThemePickerView = WorkOrder.iOS.Controls.DropDownTextField;

namespace WorkOrder.iOS.ViewControllers
{
    [Register("WorkOrderAddViewController")]
    public partial class WorkOrderAddViewController : BaseViewController
    {
        UIView somethingWentWrongView, noInternetView, backGroundView;
        AddMediaView mediaDialogView;
        UIPickerView setAsRecurringPicker, facilityPicker, categoryPicker, unitPicker, assignToPicker, followUpAssigneePicker, priorityPicker;
        List<AddWorkOrderFacilitiesList> addWorkOrderFacilitiesList;
        List<AddWorkOrderUnitsList> addWorkOrderUnitsList;
        List<AddWorkOrderAssigneesList> addWorkOrderAssigneesLists;
        List<AddWorkOrderCategoriesList> addWorkOrderCategoryList;
        List<AddWorkOrderAssigneesList> addWorkOrderWatchersLists;
        List<string> setAsRecurringList;
        List<DropdownModel> facilitiesList;
        List<CategoryDropdownModel> categoryList;
        List<DropdownModel> unitsList;
        List<DropdownModel> assigneesList;
        List<DropdownModel> followUpAssigneesList;
        List<string> priorities;
        bool isTitleValid, isDescriptionValid, isFacilityValid, isUnitValid, isPriorityValid;
        List<UIImage> addedImagesList;
        List<SendAddedPhoto> uploadedImages;
        int lastSelectedFacilityId;
        bool isImageUploadingFailed;
        bool checkCreateButtonClick;
        bool setFacilityFunctionCall, SetUnitDropdownCall;
        UIDatePicker dueDateDatePickerView;
        UIView backgrounView;
        SetCustomRecurrenceView setCustomRecurrenceView;
        WorkOrderAddEditNotificationsView workOrderNotificationsView;
        WatchersListView watchersListView;
        List<string> selectedWatchersList;
        private const string Instructions = "Instructions";
        bool _isUnitMandatory;
        NSObject textChangedObserver;
        public bool IsUnitMandatory
        {
            set => _isUnitMandatory = value;
        }
        AddWorkOrderCategoriesList selectedCategory;
        public async override void ViewDidLoad()
        {
            workOrderNotificationsView = NSBundle.MainBundle.LoadNib("WorkOrderAddEditNotificationsView", this, null).GetItem<WorkOrderAddEditNotificationsView>(0);
            workOrderNotificationsView.CloseNotificationView += WorkOrderNotificationsView_CloseNotificationView;
            FollowUpAssigneeInstrictionTextView.Layer.BorderWidth = .10f;
            FollowUpAssigneeInstrictionTextView.Layer.CornerRadius = 5;
            FollowUpAssigneeInstrictionTextView.Layer.BorderColor = Constants.Color(Colors.BorderColor).CGColor;
            FollowUpAssigneeInstrictionTextView.Changed += FollowUpAssigneeInstrictionTextView_Changed;
            _dismissKeyboardDelay = 0.1;
            // Create Date Picker
            dueDateDatePickerView = new UIDatePicker();
            dueDateDatePickerView.Mode = UIDatePickerMode.DateAndTime;

            base.ViewDidLoad();
            WireFields();
            backGroundView = new UIView { BackgroundColor = Colors.BackgroundColor };
            View.InsertSubviewBelow(backGroundView, View.Subviews[View.Subviews.Length - 4]);
            SetFonts();
            HasTextField = true;
            HasPickerView = true;
            HasButton = true;
            selectedWatchersList = new List<string>();
            textChangedObserver = NSNotificationCenter.DefaultCenter.AddObserver(UITextField.TextFieldTextDidEndEditingNotification, TextChangedEvent);

            //For Push Notifications
            if (UIDevice.CurrentDevice.CheckSystemVersion(10, 0))
            {
                UNUserNotificationCenter.Current.RequestAuthorization((UNAuthorizationOptions.Alert |
                                                                       UNAuthorizationOptions.Badge |
                                                                       UNAuthorizationOptions.Sound), (approved, err) =>
                {
                    // Handle approval
                    if (!approved)
                    {
                        return;
                    }
                });
            }

            if (Reachability.IsHostReachable(localWifi))
            {
                ShowLoader();
                //Get Assignee 
                var restResult = await AssigneesOfFacility(SelectedFacilityId());
                if (restResult.IsSuccess)
                {
                    _ = GetFacilitiesAsync();
                    _ = DeleteAllTempAttachments();
                    assigneesList = new List<DropdownModel>();
                    addWorkOrderAssigneesLists = restResult.Data;
                    addWorkOrderAssigneesLists = addWorkOrderAssigneesLists.OrderBy(x => x.Name).ToList();
                    if (addWorkOrderWatchersLists == null)
                        addWorkOrderWatchersLists = addWorkOrderAssigneesLists.ToList<AddWorkOrderAssigneesList>();
                    foreach (AddWorkOrderAssigneesList addWorkOrderAssigneesList in addWorkOrderAssigneesLists)
                    {
                        DropdownModel itemToAdd = new DropdownModel() { Code = addWorkOrderAssigneesList.UserId.ToString(), Name = addWorkOrderAssigneesList.Name };
                        assigneesList.Add(itemToAdd);
                        followUpAssigneesList = assigneesList.ToList<DropdownModel>();
                    }
                    SetFollowUpAssigneeDropdown(followUpAssigneesList);
                }
                var restResultForCategory = await AppDelegate.WorkOrderManager.GetWorkOrderCategories(AppDelegate.SharedPreferences.CompanyId, false, true);
                if (restResultForCategory.IsSuccess)
                {
                    addWorkOrderCategoryList = restResultForCategory.Data;
                    categoryList = new List<CategoryDropdownModel>();
                    addWorkOrderCategoryList = addWorkOrderCategoryList.OrderBy(x => x.Text).ToList();
                    foreach (var user in addWorkOrderCategoryList)
                    {
                        if (user != null)
                        {
                            CategoryDropdownModel itemToAdd = new CategoryDropdownModel() { Code = user.CategoryId.ToString(), Name = user.Text, Color = user.Color };
                            categoryList.Add(itemToAdd);
                        }
                    }
                    var workOrderFilterModel = GetWorkOrderFilterModelData;
                    if (workOrderFilterModel != null)
                    {
                        if (workOrderFilterModel.FilterCategoryId > 0)
                        {
                            CategoryDropdownModel categoryFilter = new CategoryDropdownModel();
                            categoryFilter = categoryList.Where(x => x.Code == workOrderFilterModel.FilterCategoryId.ToString()).FirstOrDefault();
                            if (categoryFilter != null)
                            {
                                CategoryDropdownModel itemToRemove = new CategoryDropdownModel() { Code = workOrderFilterModel.FilterCategoryId.ToString(), Name = workOrderFilterModel.FilterCategory, Color = categoryFilter.Color };
                                categoryList.Remove(itemToRemove);
                                CategoryDropdownModel itemToAdd = new CategoryDropdownModel() { Code = workOrderFilterModel.FilterCategoryId.ToString(), Name = workOrderFilterModel.FilterCategory, Color = categoryFilter.Color };
                                categoryList.Insert(0, itemToAdd);
                            }
                        }
                    }
                    WorkOrderCategoriesList = restResultForCategory.Data;
                }
                else if (restResultForCategory.StatusCode == (int)HttpStatusCode.NotFound)
                {
                    AddSomethingWentWrongView();
                }
                else if (restResultForCategory.StatusCode == (int)HttpStatusCode.Forbidden)
                {
                    TokenExpireLogout();
                }
            }
            else
            {
                AddNoInternetView();
            }
            SetCategoryDropdown();
            HideLoader();
            selectedCategory = GetSelectedCategory;
            if (WorkOrderSelectedModelData != null)
            {
                CategoryDropdownModel model = new CategoryDropdownModel();
                if (selectedCategory != null)
                {
                    model = categoryList.Where(x => x.Code == selectedCategory.CategoryId.ToString()).FirstOrDefault();
                }
                CategoryTextFiled.Text = model != null ? model.Name : selectedCategory.Text;
                this.CategoryTextFiled.LeftViewImage = Controls.IconFont.DrawTextIconImage("\xf02c", Constants.Color(model != null ? model.Color : selectedCategory.Color));
                titleTextField.Text = WorkOrderSelectedModelData.WorkOrderTitle;
                assigneeFieldUnderlineImage.Hidden = true;
                assignToFieldDropdownImage.Hidden = true;
                assignToTextField.Font = UIFont.SystemFontOfSize(UIFont.SystemFontSize, UIFontWeight.Regular);
                assignToTextField.TextColor = UIColor.Black;
                assignToFieldIconImage.Hidden = true;
                assignToTextField.Text = WorkOrderSelectedModelData.AssigneeName;
            }
        }

        void FollowUpAssigneeInstrictionTextView_Changed(object sender, EventArgs e)
        {
            NSRange range = new NSRange(Instructions.Length - 1, 0);
            lblFollowUpAssigneeInstruction.ScrollRangeToVisible(range);
        }
        private void TextChangedEvent(NSNotification notifcation)
        {
            if (notifcation.Object is FloatLabeledTextField && (notifcation.Object as UITextField).Tag == 0)
            {
                var notification = notifcation.Object as FloatLabeledTextField;
                if (!string.IsNullOrEmpty(notification.Text))
                {
                    notification.BorderColor = Constants.Color(Colors.BorderColor);
                    notification.SelectedTitleColor = Constants.Color(Colors.BorderColor);
                }
            }
        }
        private void AddNoInternetView()
        {
            if (noInternetView == null)
            {
                UpdateView();
                if (Reachability.IsHostReachable(localWifi))
                {
                    noInternetView.Hidden = true;
                }
                else
                {
                    noInternetView.Hidden = false;
                    this.JTMaterialSpinnerView.Hidden = true;
                    this.JTMaterialSpinnerView.StopAnimating();
                    ActivityLabel.Hidden = true;
                    lockView.Hidden = true;
                }
            }
        }

        private async void TryAgainButtonClicked(object sender, EventArgs e)
        {
            if (Reachability.IsHostReachable(Reachability.localWifi))
            {
                ShowLoader();
                //Get Assignee 
                var restResult = await AssigneesOfFacility(SelectedFacilityId());
                if (restResult.IsSuccess)
                {
                    _ = GetFacilitiesAsync();
                    assigneesList = new List<DropdownModel>();
                    addWorkOrderAssigneesLists = restResult.Data;
                    addWorkOrderAssigneesLists = addWorkOrderAssigneesLists.OrderBy(x => x.Name).ToList();
                    if (addWorkOrderWatchersLists == null)
                        addWorkOrderWatchersLists = addWorkOrderAssigneesLists.ToList<AddWorkOrderAssigneesList>();
                    foreach (AddWorkOrderAssigneesList addWorkOrderAssigneesList in addWorkOrderAssigneesLists)
                    {
                        DropdownModel itemToAdd = new DropdownModel() { Code = addWorkOrderAssigneesList.UserId.ToString(), Name = addWorkOrderAssigneesList.Name };
                        assigneesList.Add(itemToAdd);
                        followUpAssigneesList = assigneesList.ToList<DropdownModel>();
                    }
                    SetFollowUpAssigneeDropdown(followUpAssigneesList);
                }
                var restResultForCategory = await AppDelegate.WorkOrderManager.GetWorkOrderCategories(AppDelegate.SharedPreferences.CompanyId, false, true);
                if (restResultForCategory.IsSuccess)
                {
                    addWorkOrderCategoryList = restResultForCategory.Data;
                    categoryList = new List<CategoryDropdownModel>();
                    addWorkOrderCategoryList = addWorkOrderCategoryList.OrderBy(x => x.Text).ToList();
                    foreach (var user in addWorkOrderCategoryList)
                    {
                        if (user != null)
                        {
                            CategoryDropdownModel itemToAdd = new CategoryDropdownModel() { Code = user.CategoryId.ToString(), Name = user.Text, Color = user.Color };
                            categoryList.Add(itemToAdd);
                        }
                    }
                    var workOrderFilterModel = GetWorkOrderFilterModelData;
                    if (workOrderFilterModel != null)
                    {
                        if (workOrderFilterModel.FilterCategoryId > 0)
                        {
                            CategoryDropdownModel categoryFilter = new CategoryDropdownModel();
                            categoryFilter = categoryList.Where(x => x.Code == workOrderFilterModel.FilterCategoryId.ToString()).FirstOrDefault();
                            if (categoryFilter != null)
                            {
                                CategoryDropdownModel itemToRemove = new CategoryDropdownModel() { Code = workOrderFilterModel.FilterCategoryId.ToString(), Name = workOrderFilterModel.FilterCategory, Color = categoryFilter.Color };
                                categoryList.Remove(itemToRemove);
                                CategoryDropdownModel itemToAdd = new CategoryDropdownModel() { Code = workOrderFilterModel.FilterCategoryId.ToString(), Name = workOrderFilterModel.FilterCategory, Color = categoryFilter.Color };
                                categoryList.Insert(0, itemToAdd);
                            }
                        }
                    }
                    WorkOrderCategoriesList = restResultForCategory.Data;
                    if ((this.uploadedImages.Count == this.addedImagesList.Count) && JTMaterialSpinnerView != null)
                    {
                        CreateWorkOrderWithoutImage();
                        HideLoader();
                    }
                    else
                    {
                        CreateWorkOrder();
                    }
                }
                else if (restResultForCategory.StatusCode == (int)HttpStatusCode.NotFound)
                {
                    AddSomethingWentWrongView();
                    ActivityLabel.Hidden = true;
                    lockView.Hidden = true;
                    this.checkCreateButtonClick = false;
                    this.createButton.Enabled = true;
                    this.cancelButton.Enabled = true;
                    this.addPhotoButton.Enabled = true;
                    this.previewButton.Enabled = true;
                    this.watchersFieldIconImage.Hidden = false;
                    this.watchersFieldIconImage.UserInteractionEnabled = true;
                    this.watchersLabel.UserInteractionEnabled = true;
                    this.HideLoader();
                }
                else if (restResultForCategory.StatusCode == (int)HttpStatusCode.Forbidden)
                {
                    TokenExpireLogout();
                }
            }
            else
            {
                if (noInternetView.Hidden == false)
                {
                    noInternetView.Hidden = true;
                    backGroundView.Hidden = true;
                }
                if (watchersListView != null)
                {
                    watchersListView.Hidden = false;
                }
                else
                {
                    AddNoInternetView();
                }
            }
        }
        public override void ViewDidAppear(Boolean animated)
        {
            this.checkCreateButtonClick = false;
            this.createButton.Enabled = true;
            ActivityLabel.Hidden = true;
            lockView.Hidden = true;
            loaderCancelButton.Hidden = true;
                        string watchersNames = string.Empty;
            if (selectedWatchersList.Count <= 3)
            {
                for (int i = 0; i < selectedWatchersList.Count; i++)
                {
                    if (i == (selectedWatchersList.Count - 1))
                    {
                        watchersNames += selectedWatchersList[i];
                    }
                    else
                    {
                        watchersNames += selectedWatchersList[i] + ", ";
                    }
                }
            }
            else
            {
                for (int i = 0; i < selectedWatchersList.Count; i++)
                {
                    if(i == 3)
                    {
                        watchersNames += " and " + (selectedWatchersList.Count -3)  + " more";
                        break;
                    }
                    else if (i == 2)
                    {
                        watchersNames += selectedWatchersList[i];
                    }
                    else
                    {
                        watchersNames += selectedWatchersList[i] + ", ";
                    }
                }
            }
            watchersLabel.Text = watchersNames;
            if (watchersNames == string.Empty)
            {
                watchersLabel.AttributedText = new NSAttributedString(Constants.Name.Watchers, Constants.HelveticaFont(14.0f, UIColor.LightGray));
            }
        }

        private void LoaderCancelButtonClick(object sender, EventArgs e)
        {
            btnBack.SendActionForControlEvents(UIControlEvent.TouchUpInside);
            this.loaderCancelButton.Hidden = true;
        }

        public override void ViewWillAppear(Boolean animated)
        {
            base.ViewWillAppear(animated);
            if (textChangedObserver == null)
                textChangedObserver = NSNotificationCenter.DefaultCenter.AddObserver(UITextField.TextFieldTextDidEndEditingNotification, TextChangedEvent);
        }

        public override void ViewWillDisappear(Boolean animated)
        {
            base.ViewWillDisappear(animated);
            if (textChangedObserver != null)
            {
                NSNotificationCenter.DefaultCenter.RemoveObserver(textChangedObserver);
                textChangedObserver = null;
            }
        }
        private void OnDatePickerDismissedEventHandler(object sender, EventArgs e)
        {
            var pickerView = (sender as ThemePickerView);
            CheckValidity(pickerView.TextField, pickerView.TextField.Text, Constants.AssignToField);
        }
        private void AddSomethingWentWrongView()
        {
            if (somethingWentWrongView == null)
            {
                somethingWentWrongView = new SomethingWentWrongView(new CGRect(((float)UIScreen.MainScreen.Bounds.Width / 4) - 8, ((float)UIScreen.MainScreen.Bounds.Height / 4) + 32, View.Frame.Width / 2 + 16, View.Frame.Height / 2 - 32), SomethingWentWrongTryAgainButtonClicked);
                somethingWentWrongView.BackgroundColor = UIColor.White;
                somethingWentWrongView.Layer.CornerRadius = 5;
                View.AddSubview(somethingWentWrongView);
                somethingWentWrongView.Hidden = true;
                backGroundView.Hidden = true;
            }
        }
        private async void SomethingWentWrongTryAgainButtonClicked(object sender, EventArgs e)
        {
            if (Reachability.IsHostReachable(localWifi))
            {
                ShowLoader();
                //Get Assignee 
                var restResult = await AssigneesOfFacility(SelectedFacilityId());
                if (restResult.IsSuccess)
                {
                    _ = GetFacilitiesAsync();
                    assigneesList = new List<DropdownModel>();
                    addWorkOrderAssigneesLists = restResult.Data;
                    addWorkOrderAssigneesLists = addWorkOrderAssigneesLists.OrderBy(x => x.Name).ToList();
                    if (addWorkOrderWatchersLists == null)
                        addWorkOrderWatchersLists = addWorkOrderAssigneesLists.ToList<AddWorkOrderAssigneesList>();
                    foreach (AddWorkOrderAssigneesList addWorkOrderAssigneesList in addWorkOrderAssigneesLists)
                    {
                        DropdownModel itemToAdd = new DropdownModel() { Code = addWorkOrderAssigneesList.UserId.ToString(), Name = addWorkOrderAssigneesList.Name };
                        assigneesList.Add(itemToAdd);
                        followUpAssigneesList = assigneesList.ToList<DropdownModel>();
                    }
                    SetFollowUpAssigneeDropdown(followUpAssigneesList);
                }
                var restResultForCategory = await AppDelegate.WorkOrderManager.GetWorkOrderCategories(AppDelegate.SharedPreferences.CompanyId, false, true);
                if (restResultForCategory.IsSuccess)
                {
                    addWorkOrderCategoryList = restResultForCategory.Data;
                    categoryList = new List<CategoryDropdownModel>();
                    addWorkOrderCategoryList = addWorkOrderCategoryList.OrderBy(x => x.Text).ToList();
                    foreach (var user in addWorkOrderCategoryList)
                    {
                        if (user != null)
                        {
                            CategoryDropdownModel itemToAdd = new CategoryDropdownModel() { Code = user.CategoryId.ToString(), Name = user.Text, Color = user.Color };
                            categoryList.Add(itemToAdd);
                        }
                    }
                    var workOrderFilterModel = GetWorkOrderFilterModelData;
                    if (workOrderFilterModel != null)
                    {
                        if (workOrderFilterModel.FilterCategoryId > 0)
                        {
                            CategoryDropdownModel categoryFilter = new CategoryDropdownModel();
                            categoryFilter = categoryList.Where(x => x.Code == workOrderFilterModel.FilterCategoryId.ToString()).FirstOrDefault();
                            if (categoryFilter != null)
                            {
                                CategoryDropdownModel itemToRemove = new CategoryDropdownModel() { Code = workOrderFilterModel.FilterCategoryId.ToString(), Name = workOrderFilterModel.FilterCategory, Color = categoryFilter.Color };
                                categoryList.Remove(itemToRemove);
                                CategoryDropdownModel itemToAdd = new CategoryDropdownModel() { Code = workOrderFilterModel.FilterCategoryId.ToString(), Name = workOrderFilterModel.FilterCategory, Color = categoryFilter.Color };
                                categoryList.Insert(0, itemToAdd);
                            }
                        }
                    }
                    if (somethingWentWrongView != null)
                    {
                        somethingWentWrongView.Hidden = true;
                        backGroundView.Hidden = true;
                    }
                    if ((this.uploadedImages.Count == this.addedImagesList.Count) && JTMaterialSpinnerView != null)
                    {
                        CreateWorkOrderWithoutImage();
                        HideLoader();
                    }
                    else
                    {
                        CreateWorkOrder();
                    }
                }
                else if (restResultForCategory.StatusCode == (int)HttpStatusCode.NotFound)
                {
                    AddSomethingWentWrongView();
                    ActivityLabel.Hidden = true;
                    lockView.Hidden = true;
                    this.checkCreateButtonClick = false;
                    this.createButton.Enabled = true;
                    this.cancelButton.Enabled = true;
                    this.addPhotoButton.Enabled = true;
                    this.previewButton.Enabled = true;
                    this.watchersFieldIconImage.Hidden = false;
                    this.watchersFieldIconImage.UserInteractionEnabled = true;
                    this.watchersLabel.UserInteractionEnabled = true;
                    this.HideLoader();
                }
                else if (restResultForCategory.StatusCode == (int)HttpStatusCode.Forbidden)
                {
                    TokenExpireLogout();
                }
            }
            else
            {
                if (somethingWentWrongView != null)
                {
                    somethingWentWrongView.Hidden = false;
                }
                else
                {
                    AddSomethingWentWrongView();
                }
                if (watchersListView != null)
                {
                    watchersListView.Hidden = false;
                }
            }
        }

        private void SetSetAsRecurringDropdown()
        {
            var setAsRecurringList = new List<string>();
            setAsRecurringList.Add(Constants.Name.NoRecurrence);
            setAsRecurringList.Add(Constants.Name.Daily);
            setAsRecurringList.Add(Constants.Name.Weekday);
            setAsRecurringList.Add(Constants.Name.Weekly);
            setAsRecurringList.Add(Constants.Name.Monthly);
            setAsRecurringList.Add(Constants.Name.Yearly);
            setAsRecurringList.Add(Constants.Name.Custom);
            SetPickerView(setAsRecurringPicker, setAsRecurringList, setAsRecurringTextField);
        }
        private void OnCategoryTextDissmissedEventHandler(object sender, EventArgs e)
        {
            var pickerView = (sender as ThemePickerView);
            string value = pickerView.TextField.Text;
            string code = categoryList.Where(x => x.Name == value).Select(x => x.Code).FirstOrDefault();
            CategoryDropdownModel selectedCategoryItem = categoryList.Where(x => x.Name == value).FirstOrDefault();
            if(selectedCategoryItem!= null)
            {
                SetCategorySelection = selectedCategoryItem;
                selectedCategory = addWorkOrderCategoryList.Where(x => x.Text == value).FirstOrDefault();
            }        
            ValidityLogicForPicker(pickerView.TextField, code, Constants.CategoryField);
            if (WorkOrderSelectedModelData != null)
            {
                if (assigneesList != null)
                {
                    var list = addWorkOrderAssigneesLists.Where(x => x.UserId.ToString() == WorkOrderSelectedModelData.AssigneeId).FirstOrDefault();
                    if (list != null)
                    {
                        DropdownModel itemToRemove = new DropdownModel() { Code = WorkOrderSelectedModelData.AssigneeId.ToString(), Name = WorkOrderSelectedModelData.AssigneeName };
                        assigneesList.Remove(itemToRemove);
                    }
                    selectedAssigneesList = assigneesList.Where(x => !x.Name.Contains("Requestor")).ToList();
                    var assignees = SelectedFilterAssigneeList;
                    if (assignees != null)
                    {
                        var filterAssignees = assignees.Where(x => x.CategoryFilters != null && x.CategoryFilters.Count > 0).ToList();
                        if (filterAssignees != null)
                        {
                            foreach (AssigneesFilterListModel assigneesFilterListModel in filterAssignees)
                            {
                                var filterCategory = assigneesFilterListModel.CategoryFilters.Where(x => x.CategoryId == selectedCategory.CategoryId).FirstOrDefault();
                                if (filterCategory != null)
                                {         
                                    var isAssigneeExist = selectedAssigneesList.Where(x => x.Name.Contains(assigneesFilterListModel.FullName)).FirstOrDefault();
                                    if (isAssigneeExist == null)
                                    {
                                        DropdownModel itemToAdd = new DropdownModel() { Code = assigneesFilterListModel.UserId.ToString(), Name = assigneesFilterListModel.FullName };
                                        selectedAssigneesList.Add(itemToAdd);                                        
                                    }
                                }
                            }
                        }
                    }
                    SetAssigneePickerSelection(WorkOrderSelectedModelData.AssigneeId.ToString());
                }
                DisableFollowUpAssigneeInstructionField(true);
            }
            var workOrderSelectedModelData = WorkOrderSelectedModelData;
            if (workOrderSelectedModelData != null)
            {
                if(selectedCategoryItem != null)
                {
                    if (selectedCategoryItem.Name == workOrderSelectedModelData.Category)
                    {
                        if (unitTextField.Enabled)
                        {
                            unitTextField.Text = workOrderSelectedModelData.UnitName;
                            ValidityLogicForPicker(unitTextField, workOrderSelectedModelData.UnitId.ToString(), Constants.UnitField);
                        }
                    }
                    else
                    {
                        unitTextField.Text = string.Empty;
                        CheckUnitValidation(unitTextField, string.Empty);
                    }
                }
                else
                {
                    unitTextField.Text = string.Empty;
                    CheckUnitValidation(unitTextField, string.Empty);
                }
            }
            if(selectedCategory != null)
            {
                LabelForSetCategory(selectedCategory.Color, Colors.WhiteColor);
            }
            else
            {
                CategoryTextFiled.LeftViewImage = new Controls.IconTexField().DrawIcon(Constants.DefaultCategoryIcon, Constants.Color(Colors.GreyColor), 27, 24, 9, 16);
            }
            
        }
        private void SetFollowUpAssigneeDropdown(List<DropdownModel> followUpAssigneesList)
        {
            SetPickerView(assignToPicker, (assigneesList ?? new List<DropdownModel>()).Select(x => x.Name).ToList(), assignToTextField);
            SetPickerView(followUpAssigneePicker, (followUpAssigneesList ?? new List<DropdownModel>()).Select(x => x.Name).ToList(), followUpAssigneeTextField);
        }
        private void SetPriority()
        {
            priorities = WorkOrder.Constants.AppConstants.PriorityList.Skip(1).ToList();
            SetPickerView(priorityPicker, priorities, priorityTextField);
        }
        private void TitleTextField_EditingChanged(object sender, EventArgs e)
        {
            isTitleValid = titleTextField.Text.Trim().Length > 0;
            titleValidationErrorLabel.Text = isTitleValid ? string.Empty : "Title is required";
            titleValidationErrorLabel.Hidden = isTitleValid;
        }
        private void DescriptionTextField_EditingChanged(object sender, EventArgs e)
        {
            isDescriptionValid = descriptionTextField.Text.Trim().Length > 0;
            descriptionValidationErrorLabel.Text = isDescriptionValid ? string.Empty : "Description is required";
            descriptionValidationErrorLabel.Hidden = isDescriptionValid;
        }
        private void OnSetAsRecurringTextDissmissedEventHandler(object sender, EventArgs e)
        {
            var pickerView = (sender as ThemePickerView);
            ValidityLogicForPicker(pickerView.TextField, pickerView.TextField.Text, Constants.CategoryField);
        }
        private async void OnFacilityTextDissmissedEventHandler(object sender, EventArgs e)
        {           
            setFacilityFunctionCall = true;
            var pickerView = (sender as ThemePickerView);
            string value = pickerView.TextField.Text;
            string code = facilitiesList.Where(x => x.Name == value).Select(x => x.Code).FirstOrDefault();
            ValidityLogicForPicker(pickerView.TextField, code, Constants.FacilityField);
            //Unit
            unitTextField.Text = "";
            CheckUnitValidation(unitTextField, "");
            var restResult = await AssigneesOfFacility(SelectedFacilityId());
            if (restResult.IsSuccess)
            {
                assigneesList = new List<DropdownModel>();
                addWorkOrderAssigneesLists = restResult.Data;
                addWorkOrderAssigneesLists = addWorkOrderAssigneesLists.OrderBy(x => x.Name).ToList();
                if (addWorkOrderWatchersLists == null)
                    addWorkOrderWatchersLists = addWorkOrderAssigneesLists.ToList<AddWorkOrderAssigneesList>();
                foreach (AddWorkOrderAssigneesList addWorkOrderAssigneesList in addWorkOrderAssigneesLists)
                {
                    DropdownModel itemToAdd = new DropdownModel() { Code = addWorkOrderAssigneesList.UserId.ToString(), Name = addWorkOrderAssigneesList.Name };
                    assigneesList.Add(itemToAdd);
                    followUpAssigneesList = assigneesList.ToList<DropdownModel>();
                }
                SetFollowUpAssigneeDropdown(followUpAssigneesList);
            }



            var restResultForUnits = await AppDelegate.WorkOrderManager.GetWorkOrderUnits(code);
            if (restResultForUnits.IsSuccess)
            {
                GetCreateWorkOrderUnits(restResultForUnits.Data);
                assignToFieldDropdownImage.Hidden = false;
                assignToTextField.Font = Constants.GetSafeHelveticaFont(14);
                assignToTextField.TextColor = Constants.Color(Colors.prussianBlue);
                assignToFieldDropdownImage.UserInteractionEnabled = true;
                assignToFieldIconImage.Hidden = false;
                assignToFieldIconImage.UserInteractionEnabled = true;
                ReverseWorkOrder = 0;               
            }
            else if(restResultForUnits.StatusCode == (int)HttpStatusCode.NotFound)
            {
                addWorkOrderUnitsList = new List<AddWorkOrderUnitsList>();
            }
            else if (restResultForUnits.StatusCode == (int)HttpStatusCode.Forbidden)
            {
                TokenExpireLogout();
            }
            setFacilityFunctionCall = false;
            if (WorkOrderSelectedModelData != null)
            {
                var workOrderSelectedModelData = WorkOrderSelectedModelData;
                if ((int)(addWorkOrderFacilitiesList.Where(x => x.Name == value).Select(x => x.FacilityId).FirstOrDefault()) == workOrderSelectedModelData.FacilityId)
                {
                    AddWorkOrderAssigneesList addWorkOrderAssigneesListForName = addWorkOrderAssigneesLists.Where(x => x.UserId.ToString() == workOrderSelectedModelData.AssigneeId).FirstOrDefault();
                    if (addWorkOrderAssigneesListForName == null)
                    {
                        var restResultAssignee = await AppDelegate.WorkOrderManager.GetWorkOrderAssignees(workOrderSelectedModelData.FacilityId.ToString());
                        if(restResultAssignee.IsSuccess)
                        {
                            addWorkOrderAssigneesLists = restResultAssignee.Data;
                            addWorkOrderAssigneesLists = addWorkOrderAssigneesLists.Distinct().OrderBy(x => x.Name).ToList();
                            if (addWorkOrderWatchersLists == null)
                                addWorkOrderWatchersLists = addWorkOrderAssigneesLists.ToList<AddWorkOrderAssigneesList>();
                            assigneesList = new List<DropdownModel>();
                            foreach (AddWorkOrderAssigneesList addWorkOrderAssigneesList in addWorkOrderAssigneesLists)
                            {
                                DropdownModel itemToAdd = new DropdownModel() { Code = addWorkOrderAssigneesList.UserId.ToString(), Name = addWorkOrderAssigneesList.Name };
                                assigneesList.Add(itemToAdd);
                                followUpAssigneesList = assigneesList.ToList<DropdownModel>();
                            }
                        }
                        else if (restResultAssignee.StatusCode == (int)HttpStatusCode.Forbidden)
                        {
                            TokenExpireLogout();
                        }

                    }
                }
            }
        }
        private void OnUnitTextDissmissedEventHandler(object sender, EventArgs e)
        {
            var pickerView = (sender as ThemePickerView);
            string value = pickerView.TextField.Text;
            string code = string.Empty;
            if (unitsList != null && unitsList.Count > 0)
            {
                code = unitsList.Where(x => x.Name == value).Select(x => x.Code).FirstOrDefault();
            }
            ValidityLogicForPicker(pickerView.TextField, code, Constants.UnitField);
        }
        private async void OnAssignToTextDissmissedEventHandler(object sender, EventArgs e)
        {
            var pickerView = (sender as ThemePickerView);
            string value = pickerView.TextField.Text;
            string code = assigneesList.Where(x => x.Name == value).Select(x => x.Code).FirstOrDefault();
            ValidityLogicForPicker(pickerView.TextField, code, Constants.AssignToField);

            if (setFacilityFunctionCall != true)
            {
                unitTextField.Text = "";
                CheckUnitValidation(unitTextField, "");
                var restResultForFacilities = await AppDelegate.WorkOrderManager.GetWorkOrderFacilities(AppDelegate.SharedPreferences.CompanyId);
                if (restResultForFacilities.IsSuccess)
                {
                    addWorkOrderFacilitiesList = restResultForFacilities.Data;
                    facilitiesList = addWorkOrderFacilitiesList.Select(x => new DropdownModel { Code = x.FacilityId.ToString(), Name = x.FacilityName }).ToList().OrderBy(x => x.Name).ToList();                      
                }
                else if (restResultForFacilities.StatusCode == (int)HttpStatusCode.Forbidden)
                {
                    TokenExpireLogout();
                }
                ReverseWorkOrder = 0;
                assigneeFieldUnderlineImage.Hidden = false;
            }

            if (WorkOrderSelectedModelData != null)
            {
                var workOrderSelectedModelData = WorkOrderSelectedModelData;                
                SetFollowUpAssigneePickerSelection(workOrderSelectedModelData.FollowUpAssigneeId.ToString());
                followUpAssigneeInstructionTextView.Text = workOrderSelectedModelData.FollowUpAssigneeInstruction;
                WorkOrderSelectedModelData = null;
                DisableFollowUpAssigneeInstructionField(false);
            }
            else if (!string.IsNullOrEmpty(code))
            {

                var restResultForFollowUpAssignees = await AssigneesOfFacility(SelectedFacilityId());
                if (restResultForFollowUpAssignees.IsSuccess)
                {
                    followUpAssigneesList = restResultForFollowUpAssignees.Data.Select(x => new DropdownModel { Code = x.UserId.ToString(), Name = x.Name }).ToList();
                    followUpAssigneesList = followUpAssigneesList.OrderBy(x => x.Name).ToList();
                }
                else if (restResultForFollowUpAssignees.StatusCode == (int)HttpStatusCode.Forbidden)
                {
                    TokenExpireLogout();
                }
                followUpAssigneeFieldDropdownImage.Hidden = false;
                followUpAssigneeFieldDropdownImage.UserInteractionEnabled = true;
                followUpAssigneeFieldIconImage.Hidden = false;
                followUpAssigneeFieldIconImage.UserInteractionEnabled = true;
            }
            SetFollowUpAssigneeDropdown(followUpAssigneesList);
            var followUpAssigneeInstruction = GetFollowUpAssigneeInstruction;
            if (followUpAssigneeInstruction == null)
            {
                var rows = Constants.GetMutableAttributedString();
                rows.Append(Constants.GetWatcherAttributedString(Constants.Name.Default_FollowUpAssignee_TextView, new NSMutableAttributedString(), UIColor.LightGray));
                followUpAssigneeInstructionTextView.AttributedText = rows;
            }
        }

        private void OnFollowUpAssignToTextDissmissedEventHandler(object sender, EventArgs e)
        {
            var pickerView = (sender as ThemePickerView);
            string value = pickerView.TextField.Text;
            string code = followUpAssigneesList.Where(x => x.Name == value).Select(x => x.Code).FirstOrDefault();
            ValidityLogicForPicker(pickerView.TextField, code, Constants.AssignToField);
            var workOrderSelectedModelData = WorkOrderSelectedModelData;
            if (workOrderSelectedModelData != null)
            {
                var followUpAssigneeInstruction = GetFollowUpAssigneeInstruction;
                if (!string.IsNullOrEmpty(followUpAssigneeInstruction) && code == WorkOrderSelectedModelData.FollowUpAssigneeId.ToString())
                {
                    FollowUpAssigneeInstrictionTextView_Changed(sender, e);
                    followUpAssigneeInstructionTextView.Text = followUpAssigneeInstruction;
                }
                else
                {
                    var rows = Constants.GetMutableAttributedString();
                    rows.Append(Constants.GetWatcherAttributedString(Constants.Name.Default_FollowUpAssignee_TextView, new NSMutableAttributedString(), UIColor.LightGray));
                    followUpAssigneeInstructionTextView.AttributedText = rows;
                }
            }
            else
            {
                var followUpAssigneeInstruction = GetFollowUpAssigneeInstruction;
                if (!string.IsNullOrEmpty(followUpAssigneeInstruction))
                {
                    FollowUpAssigneeInstrictionTextView_Changed(sender, e);
                    followUpAssigneeInstructionTextView.Text = followUpAssigneeInstruction;
                }
                else
                {
                    var rows = Constants.GetMutableAttributedString();
                    rows.Append(Constants.GetWatcherAttributedString(Constants.Name.Default_FollowUpAssignee_TextView, new NSMutableAttributedString(), UIColor.LightGray));
                    followUpAssigneeInstructionTextView.AttributedText = rows;
                }
            }
        }
        private void OnPriorityTextDissmissedEventHandler(object sender, EventArgs e)
        {
            var pickerView = (sender as ThemePickerView);
            string value = pickerView.TextField.Text;
            ValidityLogicForPicker(pickerView.TextField, value, Constants.PriorityField);
        }

        private void SetFacilityPickerSelection(string facilityId)
        {
            facilitiesList.Select((item, index) => new { item, index }).ToList()
                .ForEach(x => {
                    if (x.item.Code == facilityId) facilityPicker.Select(x.index, 0, true);
                });
        }

        private void SetUnitPickerSelection(string unitId)
        {
            unitsList.Select((item, index) => new { item, index }).ToList()
                .ForEach(x => {
                    if (x.item.Code == unitId) unitPicker.Select(x.index, 0, true);
                });
        }

        private void SetAssigneePickerSelection(string assigneeToId)
        {
            assigneesList.Select((item, index) => new { item, index }).ToList()
                .ForEach(x => {
                    if (x.item.Code == assigneeToId) assignToPicker.Select(x.index, 0, true);
                });
        }
        private void SetFollowUpAssigneePickerSelection(string followUpAssigneeId)
        {
            followUpAssigneesList.Select((item, index) => new { item, index }).ToList()
                .ForEach(x => {
                    if (x.item.Code == followUpAssigneeId) followUpAssigneePicker.Select(x.index, 0, true);
                });
        }
        private void SetPriorityPickerSelection(int priorityCode)
        {
            priorityPicker.Select(priorityCode - 1, 0, true);
            priorityTextField.Text = priorities[priorityCode - 1];
        }

        private void SetFonts()
        {
            this.previewButton.SetFonts();
            this.addPhotoButton.SetFonts();
            this.cancelButton.SetFonts();
            this.createButton.SetFonts();
            this.photosLabel.SetFonts();
            this.CategoryTextFiled.SetFonts(14);
            photosLabel.Font = Constants.GetSafeHelveticaFont(14);
            titleLabel.Font = UIFont.PreferredHeadline;
            titleValidationErrorLabel.Font = Constants.GetSafeHelveticaFont(13);
            titleTextField.Font = Constants.GetSafeHelveticaFont(20);
            titleTextField.LabelFont = Constants.GetSafeHelveticaFont(13);
            titleTextField.TextColor = Constants.Color(Colors.BlackColor);

            descriptionValidationErrorLabel.Font = Constants.GetSafeHelveticaFont(13);
            descriptionTextField.Font = Constants.GetSafeHelveticaFont(14);
            descriptionTextField.LabelFont = Constants.GetSafeHelveticaFont(13);
            descriptionTextField.TextColor = Constants.Color(Colors.BlackColor);

            facilityValidationErrorLabel.Font = Constants.GetSafeHelveticaFont(13);
            facilityTextField.Font = Constants.GetSafeHelveticaFont(14);

            unitValidationErrorLabel.Font = Constants.GetSafeHelveticaFont(13);
            unitTextField.Font = Constants.GetSafeHelveticaFont(14);

            priorityValidationErrorLabel.Font = Constants.GetSafeHelveticaFont(13);
            priorityTextField.Font = Constants.GetSafeHelveticaFont(14);

            lblFollowUpAssigneeInstruction.Font = Constants.GetSafeHelveticaFont(14);

            watchersHeaderLabel.Font = Constants.GetSafeHelveticaFont(13);
            watchersLabel.Font = Constants.GetSafeHelveticaFont(14);
            dueDateTextField.Font = Constants.GetSafeHelveticaFont(14);

            assigneeHeaderLabel.Font = Constants.GetSafeHelveticaFont(13);
            assignToTextField.Font = Constants.GetSafeHelveticaFont(14);

            followUpAssigneeHeaderLabel.Font = Constants.GetSafeHelveticaFont(13);
            followUpAssigneeTextField.Font = Constants.GetSafeHelveticaFont(14);
            followUpAssigneeInstructionTextView.Font = Constants.GetSafeHelveticaFont(14);

            notificationsTextField.Font = Constants.GetSafeHelveticaFont(14);
            notificationsTextField.LabelFont = Constants.GetSafeHelveticaFont(13);

            setAsRecurringTextField.Font = Constants.GetSafeHelveticaFont(14);
            setAsRecurringTextField.LabelFont = Constants.GetSafeHelveticaFont(13);
        }
        private void AddPhotos()
        {
            if (addedImagesList.Count < 5)
            {
                isImageUploadingFailed = false;
                backGroundView.Hidden = false;
                var image1 = UIImage.FromFile("update_image_white");
                var image = image1.ImageWithColor(Constants.Color(Constants.Colors.lightGrayishRed));
                UIAlertController actionSheetAlert = UIAlertController.Create(Constants.Name.Camera, "TEST", UIAlertControllerStyle.ActionSheet);
                actionSheetAlert.SetValueForKey(image, new NSString("image"));
                backGroundView.Hidden = false;
                UIAlertAction cameraAction = UIAlertAction.Create(Constants.Name.AddPhoto, UIAlertActionStyle.Default, (action) =>
                {
                    if (Reachability.IsHostReachable(localWifi))
                    {
                        mediaDialogView.cameraAction();
                        backGroundView.Hidden = true;
                    }
                    else
                    {
                        ShowNoInternetView();
                    }
                });

                UIAlertAction photoAction = UIAlertAction.Create(Constants.Name.ChoosePhoto, UIAlertActionStyle.Default, (action) =>
                {
                    if (Reachability.IsHostReachable(localWifi))
                    {
                        mediaDialogView.photoAction();
                        backGroundView.Hidden = true;
                    }
                    else
                    {
                        ShowNoInternetView();
                    }
                });

                UIAlertAction cancelAction = UIAlertAction.Create(Constants.Name.Cancel, UIAlertActionStyle.Cancel, (action) =>
                {
                    backGroundView.Hidden = true;
                    Console.WriteLine("Cancel Button Pressed");
                });

                actionSheetAlert.AddAction(photoAction);
                actionSheetAlert.AddAction(cameraAction);
                actionSheetAlert.AddAction(cancelAction);

                this.PresentViewController(actionSheetAlert, true, null);

                if (actionSheetAlert.PopoverPresentationController != null)
                {
                    actionSheetAlert.PopoverPresentationController.SourceView = addPhotoButton;
                    actionSheetAlert.PopoverPresentationController.SourceRect = addPhotoButton.Bounds;
                }
            }
            else
            {
                ShowMessage(string.Empty, "The allowed number of attachments for this record is 5", null);
            }
        }
        private async void MediaDialogViewImagePicked(object sender, UIImage originalImage)
        {
            mediaDialogView.DimissView = true;
            if (addedImagesList.Count >= 5)
            {
                return;
            }
            addedImagesList.Add(originalImage);
            var imageView = new UIImageView(originalImage) { Tag = addedImagesList.Count };
            var removeButton = new UIButton(UIButtonType.System) { Tag = addedImagesList.Count };
            removeButton.SetTitle("Remove photo " + addedImagesList.Count, UIControlState.Normal);
            removeButton.TouchUpInside += (removeSender, removeEvent) => RemoveAddedImageClicked(removeButton, imageView);
            addPhotoStackView.AddArrangedSubview(imageView);
            addPhotoStackView.AddArrangedSubview(removeButton);
            photosCountLabel.Text = String.Format("{0} of 5 attachments added", addedImagesList.Count);
            mediaDialogView.DismissMediaView();
            if (Reachability.IsHostReachable(localWifi))
            {
                var restResult = await AppDelegate.WorkOrderManager.UploadImage(originalImage.AsJPEG().ToArray());
                if (restResult.IsSuccess)
                {
                    AddPhoto photoResult = restResult.Data;
                    originalImage.AccessibilityIdentifier = photoResult.FileName;
                    uploadedImages.Add(new SendAddedPhoto { Id = photoResult.ID, FileName = photoResult.FileName, OriginalFileName = photoResult.FileName });
                }
                else if (restResult.StatusCode == (int)HttpStatusCode.Unauthorized)
                {
                    TokenExpireLogout();
                }
                else
                {
                    isImageUploadingFailed = true;
                }
            }
            else
            {
                ShowNoInternetView();
                isImageUploadingFailed = true;
            }
        }

        private void MediaDialogViewCancelButtonTouchUpInside(object sender, EventArgs e)
        {
            backGroundView.Hidden = true;
        }

        private void RemoveAddedImageClicked(object sender, UIView e)
        {
            var index = addPhotoStackView.Subviews.ToList().IndexOf(e) / 2;
            var data = addedImagesList.ElementAt(index);
            addedImagesList.RemoveAt(index);
            e.RemoveFromSuperview();
            (sender as UIView)?.RemoveFromSuperview();
            photosCountLabel.Text = String.Format("{0} of 5 attachments added", addedImagesList.Count);
            var thumnailId = data.AccessibilityIdentifier;
            var namesToRemove = uploadedImages.FindAll(item => item.FileName == thumnailId);
            namesToRemove.ForEach(item => uploadedImages.Remove(item));

            if (Reachability.IsHostReachable(localWifi))
            {
                if (thumnailId != null)
                {
                    _ = DeleteAddedImages(thumnailId);
                }
            }
            else
            {
                if (noInternetView != null)
                {
                    noInternetView.Hidden = false;
                    lockView.Hidden = true;
                }
            }
        }

        private void CloseKeyboardOrPicker()
        {
            if (IsPickerViewOpen == true)
            {
                dueDateDatePickerView.Hidden = true;
                CategoryTextFiled.ResignFirstResponder();
                DismissPicker(Constants.FalseInt);
                IsPickerViewOpen = false;

            }
            else if (IsTextfieldOpen == true)
            {
                IsTextfieldOpen = false;

            }
            else if (IsButtonOpen == true)
            {
                setAsRecurringPicker.Hidden = true;

                IsButtonOpen = false;
            }
        }
        private void SetWatchersName(string names)
        {
            string watchersNames = string.Empty;
            if (names != null)
            {
                watchersNames = names.ToString();
                watchersLabel.Text = watchersNames.Length >= 2 ? watchersNames.Substring(1, watchersNames.Length - 2) : string.Empty;
                if (watchersLabel.Text == string.Empty)
                {
                    watchersLabel.AttributedText = new NSAttributedString(Constants.Name.Watchers, Constants.HelveticaFont(14.0f, UIColor.LightGray));
                }
            }
            else
            {
                watchersLabel.Text = string.Empty;
            }
        }

        private void DisableFacilityField(bool disable)
        {
            if (disable)
            {
                facilityFieldDropdownImage.Image = UIImage.FromFile("expand_arrow").ImageWithColor(Constants.Color(Constants.Name.GreyColor));
                facilityFieldUnderlineView.BackgroundColor = Constants.Color(Constants.Name.GreyColor);
                facilityTextField.LeftViewImage = new Controls.IconTexField().DrawIcon(Constants.FacilityIcon, Constants.Color(Constants.Name.GreyColor), 27, 24, 9, 16);
                facilityTextField.LeftViewMode = UITextFieldViewMode.Always;
                facilityTextField.TextColor = new UIColor(red: 0.00f, green: 0.00f, blue: 0.00f, alpha: 1.0f);
                facilityTextField.AttributedPlaceholder = new NSAttributedString(Constants.FacilityField, Constants.HelveticaFont(14.0f, UIColor.LightGray));
                facilityTextField.ReloadInputViews();
                facilityTextField.Enabled = false;
                facilityFieldIconImage.Hidden = true;
                facilityFieldDropdownImage.Hidden = true;
                facilityTextField.TextColor = Constants.Color(Constants.Name.GreyColor);
            }
            else
            {
                facilityFieldDropdownImage.Image = UIImage.FromFile("expand_arrow").ImageWithColor(Constants.Color(Constants.Name.DisabledIconColor));
                facilityTextField.LeftViewMode = UITextFieldViewMode.Always;
                facilityTextField.TextColor = new UIColor(red: 0.00f, green: 0.00f, blue: 0.00f, alpha: 1.0f);
                facilityTextField.AttributedPlaceholder = new NSAttributedString(Constants.FacilityField, Constants.HelveticaFont(14.0f, UIColor.LightGray));
                facilityTextField.Enabled = true;
                facilityFieldIconImage.Hidden = true;
                facilityFieldDropdownImage.Hidden = true;
                facilityTextField.Font = Constants.GetSafeHelveticaFont(14);
            }
        }
        private void DisableUnitField(bool disable)
        {
            if (disable)
            {
                unitFieldDropdownImage.Image = UIImage.FromFile("expand_arrow").ImageWithColor(Constants.Color(Constants.Name.GreyColor));
                unitFieldUnderlineView.BackgroundColor = Constants.Color(Constants.Name.GreyColor);
                unitFieldIconImage.Image = UIImage.FromFile("unit_filter_icon_dark").ImageWithColor(Constants.Color(Constants.Name.GreyColor));
                unitTextField.LeftViewMode = UITextFieldViewMode.Always;
                unitTextField.TextColor = new UIColor(red: 0.00f, green: 0.00f, blue: 0.00f, alpha: 1.0f);
                unitTextField.AttributedPlaceholder = new NSAttributedString(Constants.UnitField, Constants.HelveticaFont(14.0f, UIColor.LightGray));
                unitTextField.ReloadInputViews();
                unitTextField.Enabled = false;
                unitFieldIconImage.Hidden = true;
                unitFieldDropdownImage.Hidden = true;
                unitTextField.TextColor = Constants.Color(Colors.BorderColor);
            }
            else
            {
                unitFieldDropdownImage.Image = UIImage.FromFile("expand_arrow").ImageWithColor(Constants.Color(Constants.Name.DisabledIconColor));
                unitTextField.LeftViewImage = new Controls.IconTexField().DrawIcon(Constants.CategoryIcon, Constants.Color(Constants.Name.GreyColor), 27, 24, 9, 16);
                unitTextField.LeftViewMode = UITextFieldViewMode.Always;
                unitTextField.AttributedPlaceholder = new NSAttributedString(Constants.UnitField, Constants.HelveticaFont(14.0f, UIColor.LightGray));
                unitTextField.Enabled = true;
                unitFieldIconImage.Hidden = true;
                unitFieldDropdownImage.Hidden = true;
                unitTextField.Font = Constants.GetSafeHelveticaFont(14);
                if (_isUnitMandatory)
                    this.unitTextField.AttributedPlaceholder = Constants.GetMandatoryFieldMarkAttributedText(Constants.UnitField);
            }
        }
        private void DisableAssignToField(bool disable)
        {
            if (disable)
            {
                assignToFieldDropdownImage.Image = UIImage.FromFile("expand_arrow").ImageWithColor(Constants.Color(Constants.Name.GreyColor));
                assigneeFieldUnderlineImage.BackgroundColor = Constants.Color(Constants.Name.GreyColor);
                assignToFieldIconImage.Image = UIImage.FromFile("assign_to_filter_icon_dark").ImageWithColor(Constants.Color(Constants.Name.GreyColor));
                assignToTextField.LeftViewMode = UITextFieldViewMode.Always;
                assignToTextField.TextColor = new UIColor(red: 0.00f, green: 0.00f, blue: 0.00f, alpha: 1.0f);
                assignToTextField.AttributedPlaceholder = new NSAttributedString(Constants.Name.Assignee, Constants.HelveticaFont(14.0f, UIColor.LightGray));
                assignToTextField.ReloadInputViews();
                assignToTextField.Enabled = false;
                assignToFieldIconImage.Hidden = true;
                assignToFieldDropdownImage.Hidden = true;
                assignToTextField.TextColor = Constants.Color(Colors.BorderColor);
            }
            else
            {
                assignToFieldDropdownImage.Image = UIImage.FromFile("expand_arrow").ImageWithColor(Constants.Color(Constants.Name.DisabledIconColor));
                assignToTextField.LeftViewImage = new Controls.IconTexField().DrawIcon(Constants.Name.AssigneeIcon, Constants.Color(Constants.Name.GreyColor), 27, 24, 9, 16);
                assignToTextField.LeftViewMode = UITextFieldViewMode.Always;
                assignToTextField.AttributedPlaceholder = Constants.GetMandatoryFieldMarkAttributedText(Constants.Name.Assignee);
                assignToTextField.Enabled = true;
                assignToFieldIconImage.Hidden = true;
                assignToFieldDropdownImage.Hidden = true;
                assignToTextField.Font = Constants.GetSafeHelveticaFont(14);
            }
        }
        private void DisableFollowUpAssigneeField(bool disable)
        {
            if (disable)
            {
                followUpAssigneeFieldDropdownImage.Image = UIImage.FromFile("expand_arrow").ImageWithColor(Constants.Color(Constants.Name.GreyColor));
                followUpAssigneeFieldIconImage.Image = UIImage.FromFile("assign_to_filter_icon_dark").ImageWithColor(Constants.Color(Constants.Name.GreyColor));
                followUpAssigneeTextField.LeftViewMode = UITextFieldViewMode.Always;
                followUpAssigneeTextField.TextColor = new UIColor(red: 0.00f, green: 0.00f, blue: 0.00f, alpha: 1.0f);                
                followUpAssigneeTextField.AttributedPlaceholder = new NSAttributedString(Constants.Name.FollowUp_Assignee, Constants.HelveticaFont(14.0f, UIColor.LightGray));
                followUpAssigneeTextField.ReloadInputViews();
                followUpAssigneeTextField.Enabled = false;
                followUpAssigneeFieldIconImage.Hidden = true;
                followUpAssigneeFieldDropdownImage.Hidden = true;
                followUpAssigneeTextField.TextColor = Constants.Color(Colors.BorderColor);
            }
            else
            {
                followUpAssigneeFieldDropdownImage.Image = UIImage.FromFile("expand_arrow").ImageWithColor(Constants.Color(Constants.Name.DisabledIconColor));
                followUpAssigneeTextField.LeftViewImage = new Controls.IconTexField().DrawIcon(Constants.Name.AssigneeIcon, Constants.Color(Constants.Name.GreyColor), 27, 24, 9, 16);
                followUpAssigneeTextField.LeftViewMode = UITextFieldViewMode.Always;
                followUpAssigneeTextField.AttributedPlaceholder = Constants.GetMandatoryFieldMarkAttributedText(Constants.Name.FollowUp_Assignee);
                followUpAssigneeTextField.Enabled = true;
                followUpAssigneeFieldIconImage.Hidden = true;
                followUpAssigneeFieldDropdownImage.Hidden = true;
                followUpAssigneeTextField.Font = Constants.GetSafeHelveticaFont(14);
            }
        }
        private void DisableFollowUpAssigneeInstructionField(bool disable)
        {
            if (disable)
            {
                followUpAssigneeInstructionFieldIconImage.Image = UIImage.FromFile("assign_to_filter_icon_dark").ImageWithColor(Constants.Color(Constants.Name.GreyColor));
                var rows = Constants.GetMutableAttributedString();
                rows.Append(Constants.GetWatcherAttributedString(Constants.Name.Default_FollowUpAssignee_TextView, new NSMutableAttributedString(), UIColor.LightGray));
                followUpAssigneeInstructionTextView.AttributedText = rows;
                followUpAssigneeInstructionTextView.ReloadInputViews();
                followUpAssigneeInstructionTextView.Editable = false;
                followUpAssigneeInstructionFieldIconImage.Hidden = true;
                followUpAssigneeInstructionTextView.TextColor = Constants.Color(Colors.BorderColor);
                followUpAssigneeInstructionTextView.BackgroundColor = UIColor.White;
            }
            else
            {
                followUpAssigneeInstructionFieldIconImage.Image = UIImage.FromFile("ins_icon").ImageWithColor(Constants.Color(Constants.Colors.prussianBlue));
                var rows = Constants.GetMutableAttributedString();
                rows.Append(Constants.GetWatcherAttributedString(Constants.Name.Default_FollowUpAssignee_TextView, new NSMutableAttributedString(), UIColor.LightGray));
                followUpAssigneeInstructionTextView.AttributedText = rows;
                followUpAssigneeInstructionTextView.Editable = true;
                followUpAssigneeInstructionFieldIconImage.Hidden = false;
                followUpAssigneeInstructionTextView.BackgroundColor = UIColor.White;
                followUpAssigneeInstructionTextView.ReloadInputViews();
                followUpAssigneeInstructionTextView.TextColor = Constants.Color(Colors.BorderColor);
            }
        }
        private void DisablePriorityField(bool disable)
        {
            if (disable)
            {
                priorityFieldDropdownImage.Image = UIImage.FromFile("expand_arrow").ImageWithColor(Constants.Color(Constants.Name.GreyColor));
                priorityFieldUnderlineView.BackgroundColor = Constants.Color(Constants.Name.GreyColor);
                priorityFieldIconImage.Image = UIImage.FromFile("priority_icon").ImageWithColor(Constants.Color(Constants.Name.GreyColor));
                priorityTextField.LeftViewMode = UITextFieldViewMode.Always;
                priorityTextField.TextColor = new UIColor(red: 0.00f, green: 0.00f, blue: 0.00f, alpha: 1.0f);
                priorityTextField.AttributedPlaceholder = new NSAttributedString(Constants.Name.Priority, Constants.HelveticaFont(14.0f, UIColor.LightGray));
                priorityTextField.ReloadInputViews();
                priorityTextField.Enabled = false;
                priorityFieldIconImage.Hidden = true;
                priorityFieldDropdownImage.Hidden = true;
                priorityTextField.TextColor = Constants.Color(Colors.BorderColor);

            }
            else
            {
                priorityFieldDropdownImage.Image = UIImage.FromFile("expand_arrow").ImageWithColor(Constants.Color(Constants.Name.DisabledIconColor));
                priorityTextField.LeftViewImage = new Controls.IconTexField().DrawIcon(Constants.Name.DueDateIcon, Constants.Color(Constants.Name.GreyColor), 27, 24, 9, 16);
                priorityTextField.LeftViewMode = UITextFieldViewMode.Always;
                priorityTextField.AttributedPlaceholder = Constants.GetMandatoryFieldMarkAttributedText(Constants.Name.Priority);
                priorityFieldDropdownImage.UserInteractionEnabled = true;
                priorityFieldIconImage.Hidden = true;
                priorityTextField.Enabled = true;
                priorityFieldDropdownImage.Hidden = true;
                priorityTextField.Font = Constants.GetSafeHelveticaFont(14);
            }
        }

        private void DisableWatchersField(bool disable)
        {
            if (disable)
            {
                watchersLabel.Enabled = false;
                watchersFieldIconImage.Hidden = false;
                watchersFieldDropdownImage.Hidden = true;
                watchersFieldIconImage.UserInteractionEnabled = false;
                watchersLabel.UserInteractionEnabled = false;
            }
            else
            {
                watchersLabel.Enabled = true;
                watchersFieldIconImage.Hidden = false;
                watchersFieldDropdownImage.Hidden = true;
                watchersFieldIconImage.UserInteractionEnabled = true;
                watchersLabel.UserInteractionEnabled = true;
                watchersLabel.TextColor = UIColor.Black;
            }
        }
        private void ShowSetAsRecurringView()
        {
            this.View.EndEditing(true);
            mediaDialogView.Hidden = true;
            setCustomRecurrenceView = NSBundle.MainBundle.LoadNib("SetCustomRecurrenceView", this, null).GetItem<SetCustomRecurrenceView>(0);
            var height = (float)UIScreen.MainScreen.Bounds.Height;
            var width = (float)UIScreen.MainScreen.Bounds.Width;
            var height2 = View.Frame.Height;
            setCustomRecurrenceView.Frame = new CGRect(width / 2 - width / 2, height2 / 3 + height / 50, width, height / 2);
            var backgroundView = new UIView { BackgroundColor = Constants.BackgroundColor };
            setCustomRecurrenceView.InsertSubviewBelow(backgroundView, setCustomRecurrenceView.Subviews[9]);
            this.View.AddSubview(this.setCustomRecurrenceView);
            var yPositionScrollView = this.setCustomRecurrenceView.IntroScrollView.ContentOffset.Y;
            switch (yPositionScrollView.ToInteger())
            {
                case 0:
                    this.setCustomRecurrenceView.introPageControl.CurrentPage = 0;
                    break;
                case 240:
                    this.setCustomRecurrenceView.introPageControl.CurrentPage = 0;
                    break;
                case 480:
                    this.setCustomRecurrenceView.introPageControl.CurrentPage = 1;
                    break;
                case 720:
                    this.setCustomRecurrenceView.introPageControl.CurrentPage = 2;
                    break;
                default:
                    this.setCustomRecurrenceView.introPageControl.CurrentPage = 0;
                    break;
            }

            this.setCustomRecurrenceView.introPageControl.ValueChanged += (sender, e) =>
            {
                var dotPosition = this.setCustomRecurrenceView.introPageControl.CurrentPage * this.setCustomRecurrenceView.Frame.Width;
                this.setCustomRecurrenceView.IntroScrollView.SetContentOffset(new CGPoint(x: dotPosition, y: 0), true);
            };
            setCustomRecurrenceView.CloseRecurrenceView += SetCustomRecurrenceView_CloseRecurrenceView;
            setCustomRecurrenceView.SubmitCustomRecurrence += SetCustomRecurrenceView_SubmitCustomRecurrence;
        }

        private void SetCustomRecurrenceView_CloseRecurrenceView(object sender, EventArgs e)
        {
            this.setCustomRecurrenceView.Hidden = true;
            mediaDialogView.Hidden = false;
            setAsRecurringTextField.Text = string.Empty;
        }

        private void SetCustomRecurrenceView_SubmitCustomRecurrence(object sender, EventArgs e)
        {
            this.setCustomRecurrenceView.Hidden = true;
            mediaDialogView.Hidden = false;
        }
        private void SetAsRecurringTextField_EditingDidEnd(object sender, EventArgs e)
        {
            if (setAsRecurringTextField.Text == "Custom")
            {
                ShowSetAsRecurringView();
            }

        }

        private async void FacilityTextField_EditingDidEnd(object sender, EventArgs e)
        {
            var label = sender as UITextField;
            if ((string.IsNullOrEmpty(assignToTextField.Text)) && (label.Tag == 0))
            {
                setFacilityFunctionCall = true;
                var value = facilityTextField.Text;
                var code = facilitiesList.Where(x => x.Name == value).Select(x => x.Code).FirstOrDefault();
                ValidityLogicForPicker(facilityTextField, code, Constants.FacilityField);
                //Unit
                unitTextField.Text = "";
                CheckUnitValidation(unitTextField, "");
                var restResult = await AssigneesOfFacility(SelectedFacilityId());
                if (restResult.IsSuccess)
                {
                    assigneesList = new List<DropdownModel>();
                    addWorkOrderAssigneesLists = restResult.Data;
                    addWorkOrderAssigneesLists = addWorkOrderAssigneesLists.OrderBy(x => x.Name).ToList();
                    foreach (AddWorkOrderAssigneesList addWorkOrderAssigneesList in addWorkOrderAssigneesLists)
                    {
                        DropdownModel itemToAdd = new DropdownModel() { Code = addWorkOrderAssigneesList.UserId.ToString(), Name = addWorkOrderAssigneesList.Name };
                        assigneesList.Add(itemToAdd);
                        followUpAssigneesList = assigneesList.ToList<DropdownModel>();
                    }
                    SetFollowUpAssigneeDropdown(followUpAssigneesList);
                }
                else if (restResult.StatusCode == (int)HttpStatusCode.NotFound)
                {
                    assigneesList = new List<DropdownModel>();
                    assigneeFieldUnderlineImage.Hidden = true;
                    SetFollowUpAssigneeDropdown(assigneesList);
                }
                else if (restResult.StatusCode == (int)HttpStatusCode.Forbidden)
                {
                    TokenExpireLogout();
                }


                var restResultForUnits = await AppDelegate.WorkOrderManager.GetWorkOrderUnits(code);
                if (restResultForUnits.IsSuccess)
                {
                    GetCreateWorkOrderUnits(restResultForUnits.Data);
                    assignToFieldDropdownImage.Hidden = false;
                    assignToTextField.Font = Constants.GetSafeHelveticaFont(14);
                    assignToTextField.TextColor = Constants.Color(Colors.prussianBlue);
                    assignToFieldDropdownImage.UserInteractionEnabled = true;
                    assignToFieldIconImage.Hidden = false;
                    assignToFieldIconImage.UserInteractionEnabled = true;
                }
                else if (restResultForUnits.StatusCode == (int)HttpStatusCode.NotFound)
                {
                    addWorkOrderUnitsList = new List<AddWorkOrderUnitsList>();
                }
                else if (restResultForUnits.StatusCode == (int)HttpStatusCode.Forbidden)
                {
                    TokenExpireLogout();
                }
                setFacilityFunctionCall = false;
                if (WorkOrderSelectedModelData != null)
                {
                    var workOrderSelectedModelData = WorkOrderSelectedModelData;
                    if ((int)(addWorkOrderFacilitiesList.Where(x => x.Name == value).Select(x => x.FacilityId).FirstOrDefault()) == workOrderSelectedModelData.FacilityId)
                    {
                        AddWorkOrderAssigneesList addWorkOrderAssigneesListForName = addWorkOrderAssigneesLists.Where(x => x.UserId.ToString() == workOrderSelectedModelData.AssigneeId).FirstOrDefault();
                        if (addWorkOrderAssigneesListForName == null)
                        {
                            var restResultAssignee = await AppDelegate.WorkOrderManager.GetWorkOrderAssignees(workOrderSelectedModelData.FacilityId.ToString());
                            if (restResultAssignee.IsSuccess)
                            {
                                addWorkOrderAssigneesLists = restResultAssignee.Data;
                                addWorkOrderAssigneesLists = addWorkOrderAssigneesLists.Distinct().OrderBy(x => x.Name).ToList();
                                assigneesList = new List<DropdownModel>();
                                foreach (AddWorkOrderAssigneesList addWorkOrderAssigneesList in addWorkOrderAssigneesLists)
                                {
                                    DropdownModel itemToAdd = new DropdownModel() { Code = addWorkOrderAssigneesList.UserId.ToString(), Name = addWorkOrderAssigneesList.Name };
                                    assigneesList.Add(itemToAdd);
                                    followUpAssigneesList = assigneesList.ToList<DropdownModel>();
                                }
                                SetFollowUpAssigneeDropdown(followUpAssigneesList);
                            }
                            else if (restResultAssignee.StatusCode == (int)HttpStatusCode.Forbidden)
                            {
                                TokenExpireLogout();
                            }
                        }
                    }
                }
            }
        }

        private void UnitTextField_EditingDidEnd(object sender, EventArgs e)
        {
            var label = sender as UITextField;
            if ((string.IsNullOrEmpty(unitTextField.Text)) && (label.Tag == 0))
            {
                var value = unitTextField.Text;
                string code = string.Empty;
                if (unitsList != null && unitsList.Count > 0)
                {
                    code = unitsList.Where(x => x.Name == value).Select(x => x.Code).FirstOrDefault();
                }
                ValidityLogicForPicker(unitTextField, code, Constants.UnitField);
            }
        }

        private async void AssignToTextField_EditingDidEnd(object sender, EventArgs e)
        {
            var label = sender as UITextField;
            if ((string.IsNullOrEmpty(assignToTextField.Text)) && (label.Tag == 0))
            {
                var value = assignToTextField.Text;
                string code = assigneesList.Where(x => x.Name == value).Select(x => x.Code).FirstOrDefault();
                ValidityLogicForPicker(assignToTextField, code, Constants.AssignToField);
                assigneeFieldUnderlineImage.Hidden = false;
                if (setFacilityFunctionCall != true)
                {
                    unitTextField.Text = "";
                    CheckUnitValidation(unitTextField, "");

                    var restResultForFacilities = await AppDelegate.WorkOrderManager.GetWorkOrderFacilities(AppDelegate.SharedPreferences.CompanyId);
                    if (restResultForFacilities.IsSuccess)
                    {
                        addWorkOrderFacilitiesList = restResultForFacilities.Data;
                        facilitiesList = addWorkOrderFacilitiesList.Select(x => new DropdownModel { Code = x.FacilityId.ToString(), Name = x.FacilityName }).ToList().OrderBy(x => x.Name).ToList();                       
                    }
                    else if (restResultForFacilities.StatusCode == (int)HttpStatusCode.Forbidden)
                    {
                        TokenExpireLogout();
                    }
                    ReverseWorkOrder = 0;
                }
                if (WorkOrderSelectedModelData != null)
                {
                    var workOrderSelectedModelData = WorkOrderSelectedModelData;
                    SetFollowUpAssigneePickerSelection(workOrderSelectedModelData.FollowUpAssigneeId.ToString());
                    followUpAssigneeInstructionTextView.Text = workOrderSelectedModelData.FollowUpAssigneeInstruction;
                    WorkOrderSelectedModelData = null;
                    DisableFollowUpAssigneeInstructionField(false);
                }
                else if (!string.IsNullOrEmpty(code))
                {
                    var restResultForFollowUpAssignees = await AssigneesOfFacility(SelectedFacilityId());
                    if (restResultForFollowUpAssignees.IsSuccess)
                    {
                        followUpAssigneesList = restResultForFollowUpAssignees.Data.Select(x => new DropdownModel { Code = x.UserId.ToString(), Name = x.Name }).ToList();
                        followUpAssigneesList = followUpAssigneesList.OrderBy(x => x.Name).ToList();
                    }
                    else if (restResultForFollowUpAssignees.StatusCode == (int)HttpStatusCode.Forbidden)
                    {
                        TokenExpireLogout();
                    }
                    followUpAssigneeFieldDropdownImage.Hidden = false;
                    followUpAssigneeFieldDropdownImage.UserInteractionEnabled = true;
                    followUpAssigneeFieldIconImage.Hidden = false;
                    followUpAssigneeFieldIconImage.UserInteractionEnabled = true;
                }
                SetFollowUpAssigneeDropdown(followUpAssigneesList);
                var followUpAssigneeInstruction = GetFollowUpAssigneeInstruction;
                if (followUpAssigneeInstruction == null)
                {
                    var rows = Constants.GetMutableAttributedString();
                    rows.Append(Constants.GetWatcherAttributedString(Constants.Name.Default_FollowUpAssignee_TextView, new NSMutableAttributedString(), UIColor.LightGray));
                    followUpAssigneeInstructionTextView.AttributedText = rows;
                }
                if (title.Text == value)
                {
                    var pickerView = (sender as ThemePickerView);
                    ValidityLogicForPicker(pickerView.TextField, pickerView.TextField.Text, Constants.FacilityField);
                    ValidityLogicForPicker(pickerView.TextField, pickerView.TextField.Text, Constants.UnitField);
                    ValidityLogicForPicker(pickerView.TextField, pickerView.TextField.Text, Constants.AssignToField);
                    ValidityLogicForPicker(pickerView.TextField, pickerView.TextField.Text, Constants.FollowUpAssigneeField);
                    ValidityLogicForPicker(pickerView.TextField, pickerView.TextField.Text, Constants.PriorityField);
                }
                if (facilityTextField.Enabled == true)
                {
                    DisableFacilityField(false);
                }
                DisableFollowUpAssigneeField(false);
                if ((!string.IsNullOrEmpty(assignToTextField.Text)) && (!string.IsNullOrEmpty(facilityTextField.Text)) && (!string.IsNullOrEmpty(unitTextField.Text)) && (!string.IsNullOrEmpty(priorityTextField.Text)) && (!string.IsNullOrEmpty(followUpAssigneeTextField.Text)))
                {
                    createButton.Enabled = true;
                }
                else
                {
                    createButton.Enabled = false;
                }
            }
        }
        private void FollowUpAssigneeTextField_EditingDidEnd(object sender, EventArgs e)
        {
            var label = sender as UITextField;
            if ((string.IsNullOrEmpty(followUpAssigneeTextField.Text)) && (label.Tag == 0))
            {
                var value = followUpAssigneeTextField.Text;
                string code = followUpAssigneesList.Where(x => x.Name == value).Select(x => x.Code).FirstOrDefault();
                ValidityLogicForPicker(followUpAssigneeTextField, code, Constants.AssignToField);
                var followUpAssigneeInstruction = GetFollowUpAssigneeInstruction;
                if (!string.IsNullOrEmpty(followUpAssigneeInstruction) && code == WorkOrderSelectedModelData.FollowUpAssigneeId.ToString())
                {
                    FollowUpAssigneeInstrictionTextView_Changed(sender, e);
                    followUpAssigneeInstructionTextView.Text = followUpAssigneeInstruction;
                }
                else
                {
                    var rows = Constants.GetMutableAttributedString();
                    rows.Append(Constants.GetWatcherAttributedString(Constants.Name.Default_FollowUpAssignee_TextView, new NSMutableAttributedString(), UIColor.LightGray));
                    followUpAssigneeInstructionTextView.AttributedText = rows;
                }
            }
            else
            {
                var followUpAssigneeInstruction = GetFollowUpAssigneeInstruction;
                if (!string.IsNullOrEmpty(followUpAssigneeInstruction))
                {
                    FollowUpAssigneeInstrictionTextView_Changed(sender, e);
                    followUpAssigneeInstructionTextView.Text = followUpAssigneeInstruction;
                }
                else
                {
                    var rows = Constants.GetMutableAttributedString();
                    rows.Append(Constants.GetWatcherAttributedString(Constants.Name.Default_FollowUpAssignee_TextView, new NSMutableAttributedString(), UIColor.LightGray));
                    followUpAssigneeInstructionTextView.AttributedText = rows;
                }
            }
        }
        private void PriorityTextField_EditingDidEnd(object sender, EventArgs e)
        {
            var label = sender as UITextField;
            if ((string.IsNullOrEmpty(priorityTextField.Text)) && (label.Tag == 0))
            {
                CheckPriorityValidity();
            }
        }
        private void CheckPriorityValidity()
        {
            var value = priorityTextField.Text;
            ValidityLogicForPicker(priorityTextField, value, Constants.PriorityField);
        }

        private void CateogryTextFiledEditDidEnd(object sender, EventArgs e)
        {
            var txt = sender as UITextField;
            if (!string.IsNullOrEmpty(txt.Text))
            {
                var value = CategoryTextFiled.Text;
                string code = categoryList.Where(x => x.Name == value).Select(x => x.Code).FirstOrDefault();
                ValidityLogicForPicker(CategoryTextFiled, code, Constants.CategoryField);
                if (WorkOrderSelectedModelData != null)
                {
                    if (assigneesList != null)
                    {
                        var list = addWorkOrderAssigneesLists.Where(x => x.UserId.ToString() == WorkOrderSelectedModelData.AssigneeId).FirstOrDefault();
                        if (list != null)
                        {
                            DropdownModel itemToRemove = new DropdownModel() { Code = WorkOrderSelectedModelData.AssigneeId.ToString(), Name = WorkOrderSelectedModelData.AssigneeName };
                            assigneesList.Remove(itemToRemove);
                        }
                        selectedAssigneesList = assigneesList.Where(x => !x.Name.Contains("Requestor")).ToList();
                        var assignees = SelectedFilterAssigneeList;
                        if (assignees != null)
                        {
                            var filterAssignees = assignees.Where(x => x.CategoryFilters != null && x.CategoryFilters.Count > 0).ToList();
                            if (filterAssignees != null)
                            {
                                foreach (AssigneesFilterListModel assigneesFilterListModel in filterAssignees)
                                {
                                    var filterCategory = assigneesFilterListModel.CategoryFilters.Where(x => x.CategoryId == selectedCategory.CategoryId).FirstOrDefault();
                                    if (filterCategory != null)
                                    {
                                        var isAssigneeExist = selectedAssigneesList.Where(x => x.Name.Contains(assigneesFilterListModel.FullName)).FirstOrDefault();
                                        if (isAssigneeExist == null)
                                        {
                                            DropdownModel itemToAdd = new DropdownModel() { Code = assigneesFilterListModel.UserId.ToString(), Name = assigneesFilterListModel.FullName };
                                            selectedAssigneesList.Add(itemToAdd);
                                        }
                                    }
                                }
                            }
                        }
                        SetAssigneePickerSelection(WorkOrderSelectedModelData.AssigneeId.ToString());
                    }
                    DisableFollowUpAssigneeInstructionField(true);
                }
            }
        }
        private void NotificationsTextField_EditingDidBegin(object sender, EventArgs e)
        {
            notificationsTextField.ResignFirstResponder();
            workOrderNotificationsView = NSBundle.MainBundle.LoadNib("WorkOrderAddEditNotificationsView", this, null).GetItem<WorkOrderAddEditNotificationsView>(0);
            workOrderNotificationsView.CloseNotificationView += WorkOrderNotificationsView_CloseNotificationView;

            backGroundView.Hidden = false;
            var height = (float)UIScreen.MainScreen.Bounds.Height;
            var width = (float)UIScreen.MainScreen.Bounds.Width;
            var height2 = View.Frame.Height;
            workOrderNotificationsView.Frame = new CGRect(width / 2 - width / 2, height2 / 3 + height / 50, width, height / 2);
            View.AddSubview(this.workOrderNotificationsView);
            View.BringSubviewToFront(this.workOrderNotificationsView);
        }

        private void WorkOrderNotificationsView_CloseNotificationView(object sender, EventArgs e)
        {
            backGroundView.Hidden = true;
            workOrderNotificationsView.RemoveFromSuperview();
        }

        private void WatchersLabel_TouchUpInside()
        {
            if (Reachability.IsHostReachable(localWifi))
            {
                watchersListView = WatchersListView.Create();
                watchersListView.CloseButton.TouchUpInside += WatchersListView_CloseButtonTouchUpInside;
                View.BringSubviewToFront(watchersListView);
                watchersLabel.ResignFirstResponder();
                this.View.EndEditing(true);
                backGroundView.Hidden = false;
                watchersListView.HasSearchWatchers = true;
                var height = (float)UIScreen.MainScreen.Bounds.Height;
                var width = (float)UIScreen.MainScreen.Bounds.Width;
                var height2 = View.Frame.Height;
                var frame = new CGRect(width / 2 - width / 2, height2 / 3 + height / 50, width, height / 2);
                View.AddSubview(watchersListView);
                foreach (UIView view in watchersListView.Subviews)
                {
                    if (view.Tag == 101)
                    {
                        foreach (UIView subview in view.Subviews)
                        {
                            if (subview.Tag == 102)
                            {
                                selectedWatchersList = new List<string>();
                                IEnumerable<UIView> views = subview.Subviews.Where(b => b.Tag == 104);
                                List<UIView> listOfViews = views.ToList();
                                System.Collections.Generic.List<string> selectedWatchersName = new System.Collections.Generic.List<string>();
                                for (int i = 0; i < selectedWatchersList.Count; i++)
                                {
                                    listOfViews.ElementAt(i).Hidden = false;

                                    SetLabelText((UILabel)listOfViews.ElementAt(i).Subviews[0], selectedWatchersList.ElementAt(i));
                                    selectedWatchersName.Add(((UILabel)listOfViews.ElementAt(i).Subviews[0]).Text.ToString());
                                }
                            }
                        }
                    }
                }
                watchersListView.Frame = frame;
                watchersListView.WorkOrderWatchersLists(addWorkOrderWatchersLists, selectedWatcherIds);
            }
            else
            {
                ShowNoInternetView();
            }
        }

        private void CategoryTextFiled_EditingDidEnd(object sender, EventArgs e)
        {
            var label = sender as UITextField;
            if ((string.IsNullOrEmpty(CategoryTextFiled.Text)) && (label.Tag == 0))
            {
                var value = CategoryTextFiled.Text;
                string code = categoryList.Where(x => x.Name == value).Select(x => x.Code).FirstOrDefault();
                ValidityLogicForPicker(CategoryTextFiled, code, Constants.CategoryField);
                if (WorkOrderSelectedModelData != null)
                {
                    if (assigneesList != null)
                    {
                        var list = addWorkOrderAssigneesLists.Where(x => x.UserId.ToString() == WorkOrderSelectedModelData.AssigneeId).FirstOrDefault();
                        if (list != null)
                        {                           
                            DropdownModel itemToRemove = new DropdownModel() { Code = WorkOrderSelectedModelData.AssigneeId.ToString(), Name = WorkOrderSelectedModelData.AssigneeName };
                            assigneesList.Remove(itemToRemove);
                        }
                        selectedAssigneesList = assigneesList.Where(x => !x.Name.Contains("Requestor")).ToList();
                        var assignees = SelectedFilterAssigneeList;
                        if(assignees != null)
                        {
                            var filterAssignees = assignees.Where(x => x.CategoryFilters != null && x.CategoryFilters.Count > 0).ToList();
                            if (filterAssignees != null)
                            {
                                foreach (AssigneesFilterListModel assigneesFilterListModel in filterAssignees)
                                {
                                    var filterCategory = assigneesFilterListModel.CategoryFilters.Where(x => x.CategoryId == selectedCategory.CategoryId).FirstOrDefault();
                                    if(filterCategory != null)
                                    {
                                        var isAssigneeExist =  selectedAssigneesList.Where(x => x.Name.Contains(assigneesFilterListModel.FullName)).FirstOrDefault();
                                        if (isAssigneeExist == null)
                                        {
                                            DropdownModel itemToAdd = new DropdownModel() { Code = assigneesFilterListModel.UserId.ToString(), Name = assigneesFilterListModel.FullName };
                                            selectedAssigneesList.Add(itemToAdd);
                                        }
                                    }
                                }
                            }
                        }
                        SetAssigneePickerSelection(WorkOrderSelectedModelData.AssigneeId.ToString());
                    }
                    DisableFollowUpAssigneeInstructionField(true);
                }
            }
        }
        private void WatchersListView_CloseButtonTouchUpInside(object sender, EventArgs e)
        {
            selectedWatcherIds = watchersListView.SelectedWatchersList();
            var name = watchersListView.GetWatchersFirstName(selectedWatcherIds);
            selectedWatchersList = name.Split(new[] { ", " }, StringSplitOptions.RemoveEmptyEntries).ToList();
            watchersLabel.Text = name;
            if (string.IsNullOrEmpty(name))
            {
                watchersLabel.AttributedText = new NSAttributedString(Constants.Name.Watchers, Constants.HelveticaFont(14.0f, UIColor.LightGray));
            }
            watchersListView.Hidden = true;
            backGroundView.Hidden = true;
            watchersListView.txtWatchersFilter.Text = string.Empty;
        }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIButton addPhotoButton { set; get; }


        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIStackView addPhotoStackView { set; get; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIView assigneeFieldUnderlineImage { set; get; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIImageView assignToFieldDropdownImage { set; get; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIImageView assignToFieldIconImage { set; get; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        DropDownTextField assignToTextField { set; get; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIButton cancelButton { set; get; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        DropDownTextField CategoryTextFiled { set; get; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIButton createButton { set; get; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        FloatLabeledTextField descriptionTextField { set; get; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel descriptionValidationErrorLabel { set; get; }


        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        DropDownTextField dueDateTextField { set; get; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIImageView facilityFieldDropdownImage { set; get; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIImageView facilityFieldIconImage { set; get; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIView facilityFieldUnderlineView { set; get; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        DropDownTextField facilityTextField { set; get; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel facilityValidationErrorLabel { set; get; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIImageView followUpAssigneeFieldDropdownImage { set; get; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIImageView followUpAssigneeFieldIconImage { set; get; }


        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIImageView followUpAssigneeInstructionFieldIconImage { set; get; }


        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UITextView followUpAssigneeInstructionTextView { set; get; }


        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        DropDownTextField followUpAssigneeTextField { set; get; }


        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel followUpAssigneeTextViewHeaderLabel { set; get; }


        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        NSLayoutConstraint followUpAssigneeTextViewHeightConstraint { set; get; }


        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        DropDownTextField notificationsTextField { set; get; }


        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel photosCountLabel { set; get; }


        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel photosLabel { set; get; }


        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIButton previewButton { set; get; }


        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIImageView priorityFieldDropdownImage { set; get; }


        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIImageView priorityFieldIconImage { set; get; }


        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIView priorityFieldUnderlineView { set; get; }


        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        DropDownTextField priorityTextField { set; get; }


        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel priorityValidationErrorLabel { set; get; }


        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        DropDownTextField setAsRecurringTextField { set; get; }
        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel titleLabel { set; get; }


        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        FloatLabeledTextField titleTextField {set;get;}


        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel titleValidationErrorLabel { set; get; }


        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIImageView unitFieldDropdownImage { set; get; }


        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIImageView unitFieldIconImage { set; get; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIView unitFieldUnderlineView { set; get; }


        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        DropDownTextField unitTextField { set; get; }


        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel unitValidationErrorLabel { set; get; }


        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIImageView watchersFieldDropdownImage { set; get; }


        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIImageView watchersFieldIconImage { set; get; }


        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel watchersHeaderLabel { set; get; }


        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel watchersLabel { set; get; }

        [Action("AddPhotoButton_TouchUpInside:")]
        [GeneratedCode("iOS Designer", "1.0")]
        partial void AddPhotoButton_TouchUpInside(UIButton sender);

        [Action("BackButton_TouchedUp:")]
        [GeneratedCode("iOS Designer", "1.0")]
        partial void BackButton_TouchedUp(UIButton sender);

        [Action("CancelButton_TouchUpInside:")]
        [GeneratedCode("iOS Designer", "1.0")]
        partial void CancelButton_TouchUpInside(UIButton sender);

        [Action("CreateButton_TouchUpInside:")]
        [GeneratedCode("iOS Designer", "1.0")]
        partial void CreateButton_TouchUpInside(UIButton sender);

        [Action("PreviewButton_TouchedUp:")]
        [GeneratedCode("iOS Designer", "1.0")]
        partial void PreviewButton_TouchedUp(UIButton sender);

        

        void ReleaseDesignerOutlets()
        {
            if (addPhotoButton != null)
            {
                addPhotoButton.Dispose();
                addPhotoButton = null;
            }

            if (addPhotoStackView != null)
            {
                addPhotoStackView.Dispose();
                addPhotoStackView = null;
            }

            if (assigneeFieldUnderlineImage != null)
            {
                assigneeFieldUnderlineImage.Dispose();
                assigneeFieldUnderlineImage = null;
            }

            if (assignToFieldDropdownImage != null)
            {
                assignToFieldDropdownImage.Dispose();
                assignToFieldDropdownImage = null;
            }

            if (assignToFieldIconImage != null)
            {
                assignToFieldIconImage.Dispose();
                assignToFieldIconImage = null;
            }

            if (assignToTextField != null)
            {
                assignToTextField.Dispose();
                assignToTextField = null;
            }

            if (cancelButton != null)
            {
                cancelButton.Dispose();
                cancelButton = null;
            }

            if (CategoryTextFiled != null)
            {
                CategoryTextFiled.Dispose();
                CategoryTextFiled = null;
            }

            if (createButton != null)
            {
                createButton.Dispose();
                createButton = null;
            }

            if (descriptionTextField != null)
            {
                descriptionTextField.Dispose();
                descriptionTextField = null;
            }

            if (descriptionValidationErrorLabel != null)
            {
                descriptionValidationErrorLabel.Dispose();
                descriptionValidationErrorLabel = null;
            }

            if (dueDateTextField != null)
            {
                dueDateTextField.Dispose();
                dueDateTextField = null;
            }

            if (facilityFieldDropdownImage != null)
            {
                facilityFieldDropdownImage.Dispose();
                facilityFieldDropdownImage = null;
            }

            if (facilityFieldIconImage != null)
            {
                facilityFieldIconImage.Dispose();
                facilityFieldIconImage = null;
            }

            if (facilityFieldUnderlineView != null)
            {
                facilityFieldUnderlineView.Dispose();
                facilityFieldUnderlineView = null;
            }

            if (facilityTextField != null)
            {
                facilityTextField.Dispose();
                facilityTextField = null;
            }

            if (facilityValidationErrorLabel != null)
            {
                facilityValidationErrorLabel.Dispose();
                facilityValidationErrorLabel = null;
            }

            if (followUpAssigneeFieldDropdownImage != null)
            {
                followUpAssigneeFieldDropdownImage.Dispose();
                followUpAssigneeFieldDropdownImage = null;
            }

            if (followUpAssigneeFieldIconImage != null)
            {
                followUpAssigneeFieldIconImage.Dispose();
                followUpAssigneeFieldIconImage = null;
            }

            if (followUpAssigneeInstructionFieldIconImage != null)
            {
                followUpAssigneeInstructionFieldIconImage.Dispose();
                followUpAssigneeInstructionFieldIconImage = null;
            }

            if (followUpAssigneeInstructionTextView != null)
            {
                followUpAssigneeInstructionTextView.Dispose();
                followUpAssigneeInstructionTextView = null;
            }

            if (followUpAssigneeTextField != null)
            {
                followUpAssigneeTextField.Dispose();
                followUpAssigneeTextField = null;
            }

            if (followUpAssigneeTextViewHeaderLabel != null)
            {
                followUpAssigneeTextViewHeaderLabel.Dispose();
                followUpAssigneeTextViewHeaderLabel = null;
            }

            if (followUpAssigneeTextViewHeightConstraint != null)
            {
                followUpAssigneeTextViewHeightConstraint.Dispose();
                followUpAssigneeTextViewHeightConstraint = null;
            }

            if (notificationsTextField != null)
            {
                notificationsTextField.Dispose();
                notificationsTextField = null;
            }

            if (photosCountLabel != null)
            {
                photosCountLabel.Dispose();
                photosCountLabel = null;
            }

            if (photosLabel != null)
            {
                photosLabel.Dispose();
                photosLabel = null;
            }

            if (previewButton != null)
            {
                previewButton.Dispose();
                previewButton = null;
            }

            if (priorityFieldDropdownImage != null)
            {
                priorityFieldDropdownImage.Dispose();
                priorityFieldDropdownImage = null;
            }

            if (priorityFieldIconImage != null)
            {
                priorityFieldIconImage.Dispose();
                priorityFieldIconImage = null;
            }

            if (priorityFieldUnderlineView != null)
            {
                priorityFieldUnderlineView.Dispose();
                priorityFieldUnderlineView = null;
            }

            if (priorityTextField != null)
            {
                priorityTextField.Dispose();
                priorityTextField = null;
            }

            if (priorityValidationErrorLabel != null)
            {
                priorityValidationErrorLabel.Dispose();
                priorityValidationErrorLabel = null;
            }

            if (setAsRecurringTextField != null)
            {
                setAsRecurringTextField.Dispose();
                setAsRecurringTextField = null;
            }

            if (titleLabel != null)
            {
                titleLabel.Dispose();
                titleLabel = null;
            }

            if (titleTextField != null)
            {
                titleTextField.Dispose();
                titleTextField = null;
            }

            if (titleValidationErrorLabel != null)
            {
                titleValidationErrorLabel.Dispose();
                titleValidationErrorLabel = null;
            }

            if (unitFieldDropdownImage != null)
            {
                unitFieldDropdownImage.Dispose();
                unitFieldDropdownImage = null;
            }

            if (unitFieldIconImage != null)
            {
                unitFieldIconImage.Dispose();
                unitFieldIconImage = null;
            }

            if (unitFieldUnderlineView != null)
            {
                unitFieldUnderlineView.Dispose();
                unitFieldUnderlineView = null;
            }

            if (unitTextField != null)
            {
                unitTextField.Dispose();
                unitTextField = null;
            }

            if (unitValidationErrorLabel != null)
            {
                unitValidationErrorLabel.Dispose();
                unitValidationErrorLabel = null;
            }

            if (watchersFieldDropdownImage != null)
            {
                watchersFieldDropdownImage.Dispose();
                watchersFieldDropdownImage = null;
            }

            if (watchersFieldIconImage != null)
            {
                watchersFieldIconImage.Dispose();
                watchersFieldIconImage = null;
            }

            if (watchersHeaderLabel != null)
            {
                watchersHeaderLabel.Dispose();
                watchersHeaderLabel = null;
            }

            if (watchersLabel != null)
            {
                watchersLabel.Dispose();
                watchersLabel = null;
            }
        }
    }
}
