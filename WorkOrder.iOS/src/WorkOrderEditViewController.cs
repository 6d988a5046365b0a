/*
 * Drives the screen that creates or edits a single work order, switching on IsEditMode.
 * ViewDidLoad builds every picker-backed field, the due-date picker, and the recurrence,
 * notifications, note and watchers pop-ups. It then either fetches the work order detail from
 * AppDelegate.WorkOrderManager (edit) or fills the assignee and category dropdowns (add). The
 * WorkOrderDetailModel held in _workOrderDetail is the shared state that the selection helpers,
 * the note pop-up, photo removal and the watchers list read and replace. Field handlers chain
 * together: choosing a facility loads its units and then rebuilds the assignee and unit dropdowns,
 * and the follow-up assignee choice decides whether the instructions area is editable. Failures
 * are recorded with App Center Crashes and surfaced through full-screen no-internet and
 * something-went-wrong overlays, whose try-again buttons repeat the load.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CoreGraphics;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;

using UIKit;
using Foundation;
using System.Collections.Generic;

using SDWebImage;
using ImageCropper;
using Microsoft.AppCenter.Crashes;
using WorkOrder.Models;
using WorkOrder.Helpers;
using WorkOrder.Services;
using WorkOrder.iOS.Table;
using WorkOrder.iOS.Models;
using WorkOrder.iOS.Views;
using WorkOrder.iOS.Extensions;
using WorkOrder.iOS.TableSource;
using WorkOrder.iOS.Controls;
using WorkOrder.Resources;
using WorkOrder.iOS.ViewControllers;
using WorkOrder.iOS.Helpers;

namespace WorkOrder.iOS
{
  public partial class WorkOrderEditViewController : ViewControllers.BaseViewController
  {
    #region Private Variables

    /// <summary>
    /// Full-screen overlays created at the very start of ViewDidLoad. The catch block of
    /// ViewDidLoad shows somethingWentWrongView, so both overlays must exist before any step that
    /// can fail.
    /// </summary>
    private UIView noInternetView, somethingWentWrongView;
    private UIView backGroundView;
    /// <summary>
    /// One picker per dropdown field. Each is set as both the InputView and the PickerView of its
    /// text field, so focusing the field shows the picker instead of a keyboard.
    /// SetFollowUpAssigneeDropdown replaces followUpAssigneePicker with a new instance.
    /// </summary>
    private UIPickerView setAsRecurringPicker, facilityPicker, unitPicker, assignToPicker, followUpAssigneePicker, priorityPicker, statusPicker, categoryPicker;
    /// <summary>
    /// Facility rows. SetFacilityPickerSelection finds an entry by Id, and the facility handlers
    /// find one by displayed Name. The entry's index in this list is used directly as the picker
    /// row, so list order and picker order must match.
    /// </summary>
    private List<WorkOrder.Models.AddWorkOrderFacilitiesList> addWorkOrderFacilitiesList;
    /// <summary>
    /// Units of the facility currently chosen. SetUnitPickerSelection selects the picker row at a
    /// unit's index in this list.
    /// </summary>
    private List<WorkOrder.Models.AddWorkOrderUnitsList> addWorkOrderUnitsList;
    /// <summary>
    /// Assignee rows, matched by their string Id in SetAssigneePickerSelection. The index of the
    /// match becomes the assign-to picker row.
    /// </summary>
    private List<WorkOrder.Models.AddWorkOrderAssigneesList> addWorkOrderAssigneesLists;
    /// <summary>
    /// Category rows. SetCategoryPickerSelection converts the requested id to int, matches on it
    /// and uses the matching entry's index as the picker row.
    /// </summary>
    private List<WorkOrder.Models.AddWorkOrderCategoriesList> addWorkOrderCategoryList;
    /// <summary>
    /// Potential watchers returned for lastSelectedFacilityId the last time the watchers list was
    /// opened successfully.
    /// </summary>
    private List<WorkOrder.Models.AddWorkOrderAssigneesList> workOrderWatchersLists;
    /// <summary>
    /// Holds exactly two entries, "Yes" then "No". Index 0 or First() is read as recurring and
    /// index 1 as not recurring, both here and in SetRecurringPickerSelection, so the order must
    /// not change.
    /// </summary>
    private List<string> setAsRecurringList;
    /// <summary>
    /// Handed by reference to the facility picker's data source in ViewDidLoad while it is still
    /// empty.
    /// </summary>
    private List<DropdownModel> facilitiesList;
    private List<DropdownModel> unitsList;
    private List<DropdownModel> assigneesList;
    /// <summary>
    /// The list last passed to SetFollowUpAssigneeDropdown, including the Select placeholder at
    /// index 0. Because the placeholder is in the list, picker rows and list indices line up.
    /// </summary>
    private List<DropdownModel> followUpAssigneesList;
    /// <summary>
    /// Built by SetPriority in the order Low, Medium, High, Critical. SetPriorityPickerSelection
    /// depends on that order for rows 0 to 3.
    /// </summary>
    private List<string> priorities;
    /// <summary>
    /// Starts with all four statuses in ViewDidLoad. SetStatus then removes entries from this same
    /// list in place, depending on the initial status.
    /// </summary>
    private List<string> status;
    private List<CategoryDropdownModel> categoryList;
    private bool isTitleValid;
    private bool isDescriptionValid;
    private bool isFacilityValid;
    private bool isUnitValid;
    private bool isPriorityValid;
    private bool isStatusValid;
    /// <summary>
    /// Set to true once a facility is resolved and its units start loading. Set back to false when
    /// loading those units fails.
    /// </summary>
    private bool setFacilityFunctionCall;
    private bool isFormDataFilled;
    private int i;
    /// <summary>
    /// Id of the facility last resolved through a picker selection. The watchers request sends it,
    /// so it stays 0 until a facility has been chosen.
    /// </summary>
    private int lastSelectedFacilityId;
    /// <summary>
    /// Gates live validation: the title and description change handlers paint error states only
    /// while this is true. The catch block in ViewDidLoad and the loader cancel button reset it to
    /// false.
    /// </summary>
    private bool checkSaveButtonClick;
    /// <summary>
    /// Set by SetUnitPickerSelection when the requested unit is not found. While true,
    /// SetFacilityPickerSelection skips restoring the saved unit after units reload.
    /// </summary>
    private bool isUnitToNotSet;
    /// <summary>
    /// Set to true when the saved assignee id is missing from addWorkOrderAssigneesLists.
    /// </summary>
    private bool isAssignedToNotSet;
    private bool isCategoryNotSet;
    /// <summary>
    /// File names of photos removed while offline. RemoveAddedImageClicked queues them here instead
    /// of deleting them on the server.
    /// </summary>
    private List<string> imagesFileNameToDelete;
    /// <summary>
    /// While true, a failed unit lookup in SetUnitPickerSelection does not set isUnitToNotSet.
    /// </summary>
    private bool SetUnitDropdownCall;
    private WorkOrder.Models.AddWorkOrderCategoriesList selectedCategory;
    /// <summary>
    /// Date-only picker used as the due-date field's input view. Its range runs from the moment the
    /// screen loads to about two years ahead.
    /// </summary>
    private UIDatePicker dueDateDatePickerView;
    /// <summary>
    /// Loaded from its nib in ViewDidLoad and shown while recurring is "Yes". It holds the
    /// RecurrenceModel that the recurring picker clears in add mode.
    /// </summary>
    private SetCustomRecurrenceView setCustomRecurrenceView;
    private const string Instructions = "Instructions";
    /// <summary>
    /// Written only through IsUnitMandatory. SetStatus reads it to decide whether Complete and
    /// Cancelled may be offered.
    /// </summary>
    private bool _isUnitMandatory;
    /// <summary>
    /// The current work order. It is a blank instance when remote notifications are registered, is
    /// replaced by the server copy in edit mode and after a note is added, and can also be set
    /// through the WorkOrderDetail property.
    /// </summary>
    private WorkOrder.Models.WorkOrderDetailModel _workOrderDetail;
    /// <summary>
    /// Custom input view for the notifications field. It is only created when the app is registered
    /// for remote notifications.
    /// </summary>
    private WorkOrderAddEditNotificationsView workOrderNotificationsView;
    /// <summary>
    /// Created only when the notifications view loaded, and null otherwise.
    /// WatchersLabel_TouchUpInside and the close handler both check for null.
    /// </summary>
    private WatchersListView watchersListView;
    /// <summary>
    /// Null until the watchers list has been closed once. While null, the list opens with the ids
    /// stored on _workOrderDetail.
    /// </summary>
    private List<string> selectedWatchersList;
    /// <summary>
    /// Note entry pop-up; its add button posts a note for _workOrderDetail.Id.
    /// </summary>
    private AddNotePopUpView addNotePopUpView;

    /// <summary>
    /// Status code derived from StatusName when the edit screen loads. SetStatus uses it to trim
    /// the status options.
    /// </summary>
    private int initialWorkOrderStatus;
    #endregion

    #region Override Methods

    /// <summary>
    /// Views the did load.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override async void ViewDidLoad()
    {
      // Every setup step runs inside this try, including the awaited fetch. Any failure therefore
      // ends in the something-went-wrong overlay and a tracked error rather than a half-built
      // form.
      try
      {
        base.ViewDidLoad();

        // The overlays are added first so the catch block below has a view to show, whatever fails
        // later in setup.
        AddSomethingWentWrongView();
        AddNoInternetView();

        setAsRecurringList = new List<string> { "Yes", "No" };
        facilitiesList = new List<DropdownModel>();
        unitsList = new List<DropdownModel>();
        assigneesList = new List<DropdownModel>();
        followUpAssigneesList = new List<DropdownModel>();
        categoryList = new List<CategoryDropdownModel>();
        // The status picker options begin as all four statuses. SetStatus later trims this same
        // list.
        status = new List<string> { Constants.WorkOrderOpenStatus, Constants.WorkOrderInProgressStatus, Constants.WorkOrderCompleteStatus, Constants.WorkOrderCancelledStatus };


        // Add done button toolbar to the instruction text view
        if (followUpAssigneeInstructionTextView != null)
        {
          // Keeps an accessory view that is already set and builds the toolbar only when none
          // exists.
          if (followUpAssigneeInstructionTextView.InputAccessoryView == null)
          {
            // A 40-point bar as wide as the view.
            var toolbar1 = new UIToolbar(new CGRect(0, 0, (float)this.View.Frame.Width, 40));
            // The flexible space pushes the Done button to the trailing edge of the bar.
            var flexibleSpace = new UIBarButtonItem(UIBarButtonSystemItem.FlexibleSpace);
            var doneButton = new UIBarButtonItem(Strings.DoneButtonTitle, UIBarButtonItemStyle.Done, (sender, e) =>
            {
              // Resigning first responder dismisses the keyboard without changing the text.
              followUpAssigneeInstructionTextView.ResignFirstResponder();
            });
            toolbar1.SetItems(new UIBarButtonItem[] { flexibleSpace, doneButton }, true);
            followUpAssigneeInstructionTextView.InputAccessoryView = toolbar1;
          }
        }

        //Initializing Custom Recurrence View
        setCustomRecurrenceView = NSBundle.MainBundle.LoadNib("SetCustomRecurrenceView", this, null).GetItem<SetCustomRecurrenceView>(0);
        // Closing the recurrence view resets the recurring field to "No" through
        // SetRecurringPickerSelection(false).
        setCustomRecurrenceView.CloseRecurrenceView += SetCustomRecurrenceView_CloseRecurrenceView;
        setCustomRecurrenceView.SubmitCustomRecurrence += SetCustomRecurrenceView_SubmitCustomRecurrence;

        // In edit mode the loader's cancel button hides the loader and re-enables the form.
        LoaderView.CancelButtonTouchUpInside += LoaderCancelButtonClick;
        addPhotoButton.TouchUpInside += AddPhotoButton_TouchUpInside;
        // Tapping the watchers header opens the watchers list. The recognizer only fires once the
        // label's user interaction is enabled, which DisableWatchersField(false) does and
        // ShowNotificationFieldForWatcher does not.
        watchersHeaderLabel.AddGestureRecognizer(new UITapGestureRecognizer(() => WatchersLabel_TouchUpInside()));
        TapHandler(watchersHeaderLabel);

        // The pop-up's close event only ends editing. Its add event posts the note and refreshes
        // the work order.
        addNotePopUpView = new AddNotePopUpView();
        addNotePopUpView.CloseAddNotesViewEvent += AddNotePopUpView_CloseAddNotesViewEvent;
        addNotePopUpView.AddNotesButtonClickedEvent += AddNotePopUpView_AddNotesButtonClickedEvent;

        // Date-only mode, with the earliest choosable date set to the moment the screen loads.
        dueDateDatePickerView = new UIDatePicker();
        dueDateDatePickerView.Mode = UIDatePickerMode.Date;
        dueDateTextField.InputView = dueDateDatePickerView;
        dueDateDatePickerView.MinimumDate = ConvertToNSDate(DateTime.Now);

        // Assigning NSTimeZone.DefaultTimeZone changes the app-wide default. After this screen
        // loads, other date handling in the process that relies on the default zone also uses UTC.
        NSTimeZone nSTimeZone = new NSTimeZone("UTC");
        NSTimeZone.DefaultTimeZone = nSTimeZone;
        // Calculate the number of days in the next 2 years.
        var days = (DateTime.Now.AddYears(2) - DateTime.Now).Days;
        // When the next two years include a leap day the span is 731 days, otherwise 730. Adding
        // that count back to now puts the maximum about two years out; it can be off by up to a
        // day, because Now is read several times and Days truncates.
        dueDateDatePickerView.MaximumDate = ConvertToNSDate(DateTime.Now.AddDays(days));
        // The picker and the field share the UTC zone that was just made the default.
        dueDateDatePickerView.TimeZone = nSTimeZone;
        dueDateTextField.TimeZone = nSTimeZone;
        dueDateTextField.DatePickerView = dueDateDatePickerView;
        // Dismissing the date picker restores the field's neutral colours and border style.
        dueDateTextField.OnDatePickerDismissed += OnDatePickerDismissedEventHandler;

        setAsRecurringPicker = new UIPickerView();
        // The recurring picker is both the field's input view and the picker the custom field
        // reads from.
        setAsRecurringTextField.InputView = setAsRecurringPicker;
        setAsRecurringTextField.PickerView = setAsRecurringPicker;
        // Ending edit and dismissing the picker both decide whether to open or hide the recurrence
        // view, based on the "Yes" or "No" shown.
        setAsRecurringTextField.EditingDidEnd += SetAsRecurringTextField_EditingDidEnd;
        setAsRecurringTextField.OnTextFieldDismissed += OnSetAsRecurringTextDissmissedEventHandler;

        // Must come after the picker is created above, because it assigns the recurring model to
        // setAsRecurringPicker and selects row 0 ("Yes").
        SetSetAsRecurringDropdown();


        // The pickers start without models. SetPriority, SetStatus and the dropdown setup methods
        // attach models later; in this method only the facility field receives a data source.
        facilityPicker = new UIPickerView();

        unitPicker = new UIPickerView();

        assignToPicker = new UIPickerView();

        followUpAssigneePicker = new UIPickerView();

        priorityPicker = new UIPickerView();

        statusPicker = new UIPickerView();

        categoryPicker = new UIPickerView();

        facilityTextField.InputView = facilityPicker;
        facilityTextField.PickerView = facilityPicker;
        // The data source keeps a reference to facilitiesList, which is still empty at this point.
        facilityTextField.PickerDataSource = new FacilitiesPickerViewDataModel(facilitiesList);
        // Both events lead to the same lookup by displayed facility name, which then loads that
        // facility's units.
        facilityTextField.EditingDidEnd += FacilityTextField_EditingDidEnd;
        facilityTextField.OnTextFieldDismissed += OnFacilityTextDissmissedEventHandler;

        unitTextField.InputView = unitPicker;
        unitTextField.PickerView = unitPicker;
        unitTextField.EditingDidEnd += UnitTextField_EditingDidEnd;
        unitTextField.OnTextFieldDismissed += OnUnitTextDissmissedEventHandler;

        assignToTextField.InputView = assignToPicker;
        assignToTextField.PickerView = assignToPicker;
        assignToTextField.EditingDidEnd += AssignToTextField_EditingDidEnd;
        assignToTextField.OnTextFieldDismissed += OnAssignToTextDissmissedEventHandler;

        // SetFollowUpAssigneeDropdown replaces this picker with a new one when it builds the list.
        followUpAssigneeTextField.InputView = followUpAssigneePicker;
        followUpAssigneeTextField.PickerView = followUpAssigneePicker;

        // Ending edit on the follow-up assignee also re-checks whether the instructions text view
        // is editable.
        followUpAssigneeTextField.EditingDidEnd += FollowUpAssigneeTextField_EditingDidEnd;
        followUpAssigneeTextField.OnTextFieldDismissed += OnFollowUpAssignToTextDissmissedEventHandler;

        priorityTextField.InputView = priorityPicker;
        priorityTextField.PickerView = priorityPicker;
        priorityTextField.EditingDidEnd += PriorityTextField_EditingDidEnd;
        priorityTextField.OnTextFieldDismissed += OnPriorityTextDissmissedEventHandler;

        statusTextField.InputView = statusPicker;
        statusTextField.PickerView = statusPicker;
        statusTextField.EditingDidEnd += StatusTextField_EditingDidEnd;
        statusTextField.OnTextFieldDismissed += OnStatusTextDissmissedEventHandler;

        CategoryTextFiled.InputView = categoryPicker;
        CategoryTextFiled.PickerView = categoryPicker;
        CategoryTextFiled.EditingDidEnd += CategoryTextFiled_EditingDidEnd;
        CategoryTextFiled.OnTextFieldDismissed += OnCategoryTextDissmissedEventHandler;


        // The unit field starts on its placeholder with the disabled dropdown arrow. Choosing a
        // facility swaps in the enabled arrow and loads the units.
        unitTextField.DisplayText = unitTextField.Placeholder;
        unitFieldUnderlineView.Hidden = false;
        unitFieldDropdownImage.Image = UIImage.FromBundle(Constants.DisableDropdownImage);

        // While the title has focus, its line, hint and placeholder use PrimaryColor. Leaving the
        // field returns them to BorderColor.
        titleTextField.Started += delegate
        {
          titleTextField.LineColor = (UIColor)ResourceExtension.GetValue("PrimaryColor");
          titleTextField.HintColor = (UIColor)ResourceExtension.GetValue("PrimaryColor");
          titleTextField.SelectedLineColor = (UIColor)ResourceExtension.GetValue("PrimaryColor");
          titleTextField.SelectedPlaceholderColor = (UIColor)ResourceExtension.GetValue("PrimaryColor");
        };

        titleTextField.Ended += delegate
        {
          titleTextField.LineColor = (UIColor)ResourceExtension.GetValue("BorderColor");
          titleTextField.HintColor = (UIColor)ResourceExtension.GetValue("BorderColor");
          titleTextField.SelectedLineColor = (UIColor)ResourceExtension.GetValue("BorderColor");
          titleTextField.SelectedPlaceholderColor = (UIColor)ResourceExtension.GetValue("BorderColor");
        };

        // Focusing the notifications field switches its icon to the selected-state image.
        notificationsTextField.EditingDidBegin += NotificationsTextField_EditingDidBegin;

        // Applies the same focus colour scheme as the title field to the description.
        descriptionTextField.Started += delegate
        {
          descriptionTextField.LineColor = (UIColor)ResourceExtension.GetValue("PrimaryColor");
          descriptionTextField.HintColor = (UIColor)ResourceExtension.GetValue("PrimaryColor");
          descriptionTextField.SelectedLineColor = (UIColor)ResourceExtension.GetValue("PrimaryColor");
          descriptionTextField.SelectedPlaceholderColor = (UIColor)ResourceExtension.GetValue("PrimaryColor");
        };

        descriptionTextField.Ended += delegate
        {
          descriptionTextField.LineColor = (UIColor)ResourceExtension.GetValue("BorderColor");
          descriptionTextField.HintColor = (UIColor)ResourceExtension.GetValue("BorderColor");
          descriptionTextField.SelectedLineColor = (UIColor)ResourceExtension.GetValue("BorderColor");
          descriptionTextField.SelectedPlaceholderColor = (UIColor)ResourceExtension.GetValue("BorderColor");
        };


        // Ending edit returns the instructions border to BorderColor.
        followUpAssigneeInstructionTextView.Ended += delegate
        {
          followUpAssigneeInstructionTextView.Layer.BorderColor = ((UIColor)ResourceExtension.GetValue("BorderColor")).CGColor;
        };

        // Every text change re-runs ActivateFollowUpAssigneeTextView.
        followUpAssigneeInstructionTextView.Changed += FollowUpAssigneeInstructionTextView_Changed;

        // Draws a half-point BorderColor border around the description.
        descriptionTextField.Layer.BorderWidth = (nfloat)0.5;
        descriptionTextField.Layer.BorderColor = ((UIColor)ResourceExtension.GetValue("BorderColor")).CGColor;

        // The notifications pop-up and the watchers list are offered only when the app is
        // registered for remote notifications. Otherwise the notifications field becomes read-only
        // red text with its icons hidden and its top constraint collapsed.
        if (UIApplication.SharedApplication.IsRegisteredForRemoteNotifications)
        {
          notificationFieldHeightConstraint.Constant = 0;
          notificationsTextField.TextColor = UIColor.Black;

          workOrderNotificationsView = NSBundle.MainBundle.LoadNib("WorkOrderAddEditNotificationsView", this, null).GetItem<WorkOrderAddEditNotificationsView>(0);
          workOrderNotificationsView.CloseNotificationView += WorkOrderNotificationsView_CloseNotificationView;
          // With the pop-up as input view, focusing the field presents the notification choices
          // instead of a keyboard.
          notificationsTextField.InputView = workOrderNotificationsView;
          // Gives add mode a non-null detail to read from. Edit mode overwrites it with the
          // fetched copy further down.
          _workOrderDetail = new WorkOrder.Models.WorkOrderDetailModel();

          // Watchers support depends on the notifications nib having loaded.
          if (workOrderNotificationsView != null)
          {
            ShowNotificationFieldForWatcher(true);
            watchersListView = WatchersListView.Create();
            watchersListView.CloseButtonTouchUpInside += WatchersListView_CloseButtonTouchUpInside;
            // The list is screen width by screen height minus 100 points. It is added hidden and
            // shown when the watchers header is tapped.
            watchersListView.Frame = new CGRect(0, 0, UIScreen.MainScreen.Bounds.Width, UIScreen.MainScreen.Bounds.Height - 100);
            this.View.AddSubview(watchersListView);
            watchersListView.Hidden = true;
          }
          else
          {
            ShowNotificationFieldForWatcher(false);
          }
        }
        else
        {
          notificationsTextField.UserInteractionEnabled = false;
          notificationFieldIconImage.Hidden = true;
          notificationFieldDropdownImage.Hidden = true;
          notificationsTextField.TextColor = (UIColor)ResourceExtension.GetValue("ErrorTextColor");
          notificationFieldTopConstraint.Constant = 0;
        }

        // Clears leftover photo views so ShowImageToScrollView starts from an empty container.
        if (viewPhotos.Subviews.Length > 0)
        {
          foreach (var view in viewPhotos.Subviews)
          {
            view.RemoveFromSuperview();
          }
        }

        // New work orders show Open by default.
        statusTextField.DisplayText = WorkOrder.Resources.Addworkorder.WorkOrderOpenText;

        if (IsEditMode)
        {
          // When offline in edit mode, the no-internet overlay is shown; its try-again button
          // repeats this fetch.
          if (Reachability.IsInternetConnectionAvailable())
          {
            LoaderView.Hidden = false;
            // Replaces _workOrderDetail with the server copy for WorkOrderId. The note pop-up,
            // photo removal and the watchers list all read this instance later.
            _workOrderDetail = (await AppDelegate.WorkOrderManager.GetWorkOrderDetail(WorkOrderId)).Data;

            checkEditButtonStatus = true;
            // Blanks the navigation item's title, so the screen's own title label carries the edit
            // heading.
            NavigationController.NavigationBar.TopItem.Title = "";
            this.title.Text = Strings.WorkOrderEdit;
            saveButton.SetTitle(Strings.SaveButtonTitle, UIControlState.Normal);

            SetFollowUpAssigneeInstruction(followUpAssigneeInstructionTextView.Text);

            // StatusName sets the initial status code and decides the AddSetStatusAction argument:
            // false for Open, true for In Progress, Complete and Cancelled. Any other name makes
            // the whole form read-only through DisableFields.
            if (StatusName.Equals(Constants.WorkOrderOpenStatus))
            {
              initialWorkOrderStatus = (int)Enums.WorkOrderStatusCodes.Open;
              AddSetStatusAction(false);
            }
            else if (StatusName.Equals(Constants.WorkOrderInProgressStatus))
            {
              initialWorkOrderStatus = (int)Enums.WorkOrderStatusCodes.InProgress;
              AddSetStatusAction(true);
            }
            else if (StatusName.Equals(Constants.WorkOrderCompleteStatus))
            {
              initialWorkOrderStatus = (int)Enums.WorkOrderStatusCodes.Complete;
              AddSetStatusAction(true);
            }
            else if (StatusName.Equals(Constants.WorkOrderCancelledStatus))
            {
              initialWorkOrderStatus = (int)Enums.WorkOrderStatusCodes.Cancelled;
              AddSetStatusAction(true);
            }
            else
            {
              DisableFields();
            }
          }
          else
          {
            ShowNoInternetView(noInternetView);
          }
        }
        else
        {
          if (!IsEditMode)
          {
            // Add mode replaces the picker toolbar's items with a single Finish button.
            pickerToolBarField.SetItems(new UIBarButtonItem[]
            {
              new UIBarButtonItem (Strings.FinishPickerButtonTitle, UIBarButtonItemStyle.Plain, FinishPickerButton_Clicked)
            }, false);

            NavigationController.NavigationBar.TopItem.Title = "";
            this.title.Text = Strings.AddWorkOrder;
            saveButton.SetTitle(Strings.CreateButtonTitle, UIControlState.Normal);

            // The assignee and category dropdowns are built before the category selection, so the
            // lookup on the next lines runs against a filled category list.
            SetAssignToDropdown();
            SetCategoryDropdown();
            // With no category id, Convert.ToInt32(null) yields 0. Only a category whose Id is 0
            // would then be preselected; otherwise the category placeholder shows.
            SetCategoryPickerSelection(_workOrderDetail.WorkOrderCategoryId?.ToString());
            return;
          }
        }
      }
      catch (Exception ex)
      {
        // Any failure in setup hides the loader and stops live validation. It then raises the
        // something-went-wrong overlay above the other views and records the exception with the
        // class and method names.
        LoaderView.Hidden = true;
        checkSaveButtonClick = false;
        ShowSomethingWentWrongView(somethingWentWrongView);
        this.View.BringSubviewToFront(somethingWentWrongView);
        Crashes.TrackError(ex, new Dictionary<string, string>() { { "ClassName", this.GetType().Name }, { "MethodName", nameof(ViewDidLoad) } });
      }
    }

    /// <summary>
    /// Follow up assignee instruction textview chang event Implementation.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void FollowUpAssigneeInstructionTextView_Changed(object sender, EventArgs e)
    {
      // Any edit in the instructions text view re-evaluates whether the instructions area is
      // active.
      ActivateFollowUpAssigneeTextView();
    }

    /// <summary>
    /// Text Changed event implementation.
    /// </summary>
    /// <param name="notifcation">Notifcation.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void TextChangedEvent(Foundation.NSNotification notifcation)
    {
      try
      {
        // Whitespace-only instructions collapse to an empty string: "   " becomes "", while "Fix
        // door " is written back unchanged. The notification argument is never read, which is why
        // TitleTextField_EditingChanged can pass null.
        SetFollowUpAssigneeInstruction(followUpAssigneeInstructionTextView.Text.Trim().Length == 0 ? string.Empty : followUpAssigneeInstructionTextView.Text);
      }
      catch (Exception ex)
      {
        Crashes.TrackError(ex, new Dictionary<string, string>() { { "ClassName", this.GetType().Name }, { "MethodName", nameof(TextChangedEvent) } });
      }
    }

    /// <summary>
    /// Activates the assignee text view.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ActivateFollowUpAssigneeTextView()
    {
      try
      {
        // The UI changes go through InvokeOnMainThread, because this is reached from text-change
        // and picker events.
        InvokeOnMainThread(() =>
        {
          // The instructions area stays open at 115 points while no follow-up assignee is chosen,
          // that is, while the field is missing or still on the Select placeholder. Once a real
          // assignee is picked, the area becomes read-only, uses placeholder colours and collapses
          // to zero height.
          if (followUpAssigneeTextField == null || followUpAssigneeTextField.Text.ToString() == Strings.SelectPlaceholder)
          {
            followUpAssigneeInstructionTextView.Editable = true;
            followUpAssigneeInstructionTextView.Selectable = true;
            followUpAssigneeInstructionFieldIconImage.Image = UIImage.FromBundle(Constants.EnableTextAreaImage);
            followUpAssigneeTextViewHeightConstraint.Constant = 115f;
            followUpAssigneeTextViewHeaderLabel.TextColor = (UIColor)ResourceExtension.GetValue("PrimaryTextColor");
            followUpAssigneeInstructionTextView.TextColor = (UIColor)ResourceExtension.GetValue("PrimaryTextColor");
          }
          else
          {
            followUpAssigneeInstructionTextView.Editable = false;
            followUpAssigneeInstructionTextView.Selectable = false;
            followUpAssigneeInstructionFieldIconImage.Image = UIImage.FromBundle(Constants.DisableTextAreaImage);
            followUpAssigneeTextViewHeightConstraint.Constant = 0f;
            followUpAssigneeTextViewHeaderLabel.TextColor = (UIColor)ResourceExtension.GetValue("PlaceholderTextColor");
            followUpAssigneeInstructionTextView.TextColor = (UIColor)ResourceExtension.GetValue("PlaceholderTextColor");
          }
        });
      }
      catch (Exception ex)
      {
        Crashes.TrackError(ex, new Dictionary<string, string>() { { "ClassName", this.GetType().Name }, { "MethodName", nameof(ActivateFollowUpAssigneeTextView) } });
      }
    }

    /// <summary>
    /// Sets the notification field.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetNotificationField()
    {
      InvokeOnMainThread(() =>
      {
        // Maps the pop-up's selected notification value to the field label. Any value outside the
        // four constants leaves the current text unchanged.
        switch (workOrderNotificationsView.SelectedWorkOrderNotificationsModel.SelectedNotification.Value)
        {
          case WorkOrderAddEditNotificationsView.ALL_OFF:
            notificationsTextField.DisplayText = Strings.NotificationsOffLabel;
            break;
          case WorkOrderAddEditNotificationsView.SMS_ONLY:
            notificationsTextField.DisplayText = Strings.NotificationsPushLabel;
            break;
          case WorkOrderAddEditNotificationsView.EMAIL_ONLY:
            notificationsTextField.DisplayText = Strings.NotificationsEmailOnlyLabel;
            break;
          case WorkOrderAddEditNotificationsView.ALL_ON:
            notificationsTextField.DisplayText = Strings.NotificationsOnLabel;
            break;
          default:
            break;
        }
      });
    }

    /// <summary>
    /// Views the did appear.
    /// </summary>
    /// <param name="animated">If set to <c>true</c> animated.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ViewDidAppear(bool animated)
    {
      base.ViewDidAppear(animated);

      // In edit mode the photo strip is rebuilt every time the view appears, so it matches the
      // current Photos list after returning from another screen.
      if (IsEditMode)
      {
        ShowImageToScrollView();
      }
    }

    /// <summary>
    /// Loaders the cancel button click.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void LoaderCancelButtonClick(object sender, EventArgs e)
    {
      // Only edit mode reacts here: the loader hides, live validation stops and EnableFields
      // restores the form. In add mode the cancel button does nothing in this handler.
      if (IsEditMode)
      {
        LoaderView.Hidden = true;
        checkSaveButtonClick = false;
        EnableFields();
      }
    }

    /// <summary>
    /// Views the will disappear.
    /// </summary>
    /// <param name="animated">If set to <c>true</c> animated.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ViewWillDisappear(bool animated)
    {
      if (IsEditMode)
      {
      }
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Adds the something went wrong view.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void AddSomethingWentWrongView()
    {
      // A hidden, full-screen overlay added once. The cast to TryAgainMessageView exposes the
      // try-again event, which is wired to SomethingWentWrongTryAgainButtonClicked.
      somethingWentWrongView = new SomethingWentWrongView();
      somethingWentWrongView.Frame = new CGRect(0, 0, UIScreen.MainScreen.Bounds.Width, UIScreen.MainScreen.Bounds.Height);
      somethingWentWrongView.Hidden = true;
      this.View.AddSubview(somethingWentWrongView);

      ((TryAgainMessageView)somethingWentWrongView).TryAgainButtonTouchUp += SomethingWentWrongTryAgainButtonClicked;
    }

    /// <summary>
    /// Somethings the went wrong try again button clicked.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private async void SomethingWentWrongTryAgainButtonClicked(object sender, EventArgs e)
    {
      LoaderView.Hidden = false;
      // When LoadWorkOrder returns null, the navigation stack is popped to its root without
      // animation on the main thread.
      bool backToDashboard = await LoadWorkOrder() is null;
      if (backToDashboard)
      {
        InvokeOnMainThread(() =>
       {
         NavigationController.PopToRootViewController(false);
       });
      }

      // Runs after the pop decision on both paths, passing the overlay to
      // ShowSomethingWentWrongView.
      ShowSomethingWentWrongView(somethingWentWrongView);
    }

    /// <summary>
    /// Adds the no internet view.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void AddNoInternetView()
    {
      // Follows the same overlay pattern as AddSomethingWentWrongView, with try-again wired to
      // TryAgainButtonClicked.
      noInternetView = new NoInternetView();
      noInternetView.Frame = new CGRect(0, 0, UIScreen.MainScreen.Bounds.Width, UIScreen.MainScreen.Bounds.Height);
      noInternetView.Hidden = true;
      this.View.AddSubview(noInternetView);

      ((TryAgainMessageView)noInternetView).TryAgainButtonTouchUp += TryAgainButtonClicked;
    }


    /// <summary>
    /// Repeats the edit-mode load from ViewDidLoad. When online, it sends the overlay behind the
    /// form, shows the loader, refetches the detail and reapplies the status rules; when still
    /// offline, it brings the overlay back to the front.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private async void TryAgainButtonClicked(object sender, EventArgs e)
    {
      try
      {

        if (Reachability.IsInternetConnectionAvailable())
        {
          this.View.SendSubviewToBack(noInternetView);
          LoaderView.Hidden = false;
          _workOrderDetail = (await AppDelegate.WorkOrderManager.GetWorkOrderDetail(WorkOrderId)).Data;

          SetFollowUpAssigneeInstruction(followUpAssigneeInstructionTextView.Text);

          if (StatusName.Equals(Constants.WorkOrderOpenStatus))
          {
            initialWorkOrderStatus = (int)Enums.WorkOrderStatusCodes.Open;
            AddSetStatusAction(false);
          }
          else if (StatusName.Equals(Constants.WorkOrderInProgressStatus))
          {
            initialWorkOrderStatus = (int)Enums.WorkOrderStatusCodes.InProgress;
            AddSetStatusAction(true);
          }
          else if (StatusName.Equals(Constants.WorkOrderCompleteStatus))
          {
            initialWorkOrderStatus = (int)Enums.WorkOrderStatusCodes.Complete;
            AddSetStatusAction(true);
          }
          else if (StatusName.Equals(Constants.WorkOrderCancelledStatus))
          {
            initialWorkOrderStatus = (int)Enums.WorkOrderStatusCodes.Cancelled;
            AddSetStatusAction(true);
          }
          else
          {
            DisableFields();
          }
        }
        else
        {
          this.View.BringSubviewToFront(noInternetView);
        }
      }
      catch (Exception ex)
      {
        // A failure hands over to the something-went-wrong retry path, which starts without being
        // awaited, and then the error is recorded.
        SomethingWentWrongTryAgainButtonClicked(sender, e);
        Crashes.TrackError(ex, new Dictionary<string, string>() { { "ClassName", this.GetType().Name }, { "MethodName", nameof(TryAgainButtonClicked) } });
      }
    }

    /// <summary>
    /// Adds the note pop up view close add notes view.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void AddNotePopUpView_CloseAddNotesViewEvent(object sender, EventArgs e)
    {
      // Closing the note pop-up only ends editing on this view.
      CloseKeyboardOrPicker();
    }

    /// <summary>
    /// Notes the pop up view add notes.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private async void AddNotePopUpView_AddNotesButtonClickedEvent(object sender, EventArgs e)
    {
      try
      {
        // Null or empty notes are ignored. A note of only spaces is not empty, so it is sent.
        if (string.IsNullOrEmpty(addNotePopUpView.NoteTextView.Text))
        {
          return;
        }


        // When offline, the pop-up shows the no-internet text and the loader is never shown.
        if (Reachability.IsInternetConnectionAvailable())
        {
          CloseKeyboardOrPicker();
          LoaderView.Hidden = false;
          // Posts the note for the loaded work order's Id. On success the detail is refetched by
          // WorkOrderId, so the local copy reflects the server.
          var result = await AppDelegate.WorkOrderManager.AddWorkOrderNote(_workOrderDetail.Id, addNotePopUpView.NoteTextView.Text);
          if (result.IsSuccess)
          {
            _workOrderDetail = (await AppDelegate.WorkOrderManager.GetWorkOrderDetail(WorkOrderId)).Data;

            SetFollowUpAssigneeInstruction(followUpAssigneeInstructionTextView.Text);
            addNotePopUpView.SecondaryInformationLabel.Text = Strings.PlaceholderNotesMessage;
            LoaderView.Hidden = true;
            // After a successful note, the status action is set up with true, as for a work order
            // that is no longer Open.
            AddSetStatusAction(true);
          }
          else
          {
            // The server's generic failure text is replaced by the pop-up's placeholder notes
            // message; any other message is shown exactly as returned.
            addNotePopUpView.SecondaryInformationLabel.Text = result.Message.Equals("Something went wrong please try again later.") ? Strings.PlaceholderNotesMessage : result.Message;
            LoaderView.Hidden = true;
          }
        }
        else
        {
          addNotePopUpView.SecondaryInformationLabel.Text = Strings.NoInternetConnectionSubHeadingLabelText;
        }
      }
      catch (Exception ex)
      {
        Crashes.TrackError(ex, new Dictionary<string, string>() { { "ClassName", this.GetType().Name }, { "MethodName", nameof(AddNotePopUpView_AddNotesButtonClickedEvent) } });
      }
    }

    /// <summary>
    /// Called when is set as recurring dropdown changes.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetSetAsRecurringDropdown()
    {
      try
      {
        // The model is built over setAsRecurringList, so its rows are "Yes" at 0 and "No" at 1.
        SetAsRecurringPickerViewModel recurringModel = new SetAsRecurringPickerViewModel(setAsRecurringList);
        setAsRecurringPicker.Model = recurringModel;

        recurringModel.PickerChanged += (sender, e) =>
        {
          // A null selection shows an empty string rather than throwing.
          setAsRecurringTextField.DisplayText = recurringModel.SelectedItem == null ? "" : recurringModel.SelectedItem;

          bool isSetAsRecurring = false;
          // Only the first entry, "Yes", counts as recurring.
          if (setAsRecurringList.First().Equals(setAsRecurringTextField.DisplayText))
          {
            isSetAsRecurring = true;
          }

          // The type test is true for any non-null view. In edit mode the choice is therefore
          // written to _workOrderDetail.IsRecurring; in add mode the recurrence model is cleared
          // on every change instead.
          if (setCustomRecurrenceView is SetCustomRecurrenceView && IsEditMode)
          {
            _workOrderDetail.IsRecurring = isSetAsRecurring;
          }
          else
          {
            setCustomRecurrenceView.RecurrenceModel = null;
          }
        };

        // The field starts on "Yes" with row 0 selected.
        setAsRecurringTextField.DisplayText = setAsRecurringList.First();
        setAsRecurringPicker.Select(0, 0, true);
      }
      catch (Exception ex)
      {
        Crashes.TrackError(ex, new Dictionary<string, string>() { { "ClassName", this.GetType().Name }, { "MethodName", nameof(SetSetAsRecurringDropdown) } });
      }
    }

    /// <summary>
    /// Called when is category text dissmissed event handler.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnCategoryTextDissmissedEventHandler(object sender, EventArgs e)
    {
      // Restores the category icon by a literal bundle name, not through the Constants names used
      // in CategoryTextFiled_EditingDidEnd.
      categoryFieldIconImage.Image = UIImage.FromBundle("ic_category");
    }

    /// <summary>
    /// Sets the category picker selection.
    /// </summary>
    /// <param name="categoryId">Category identifier.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetCategoryPickerSelection(string categoryId)
    {
      try
      {
        InvokeOnMainThread(() =>
        {
          // The id string is converted for each row compared. Null converts to 0, and a
          // non-numeric string throws FormatException.
          var category = addWorkOrderCategoryList.FirstOrDefault(x => x.Id == Convert.ToInt32(categoryId));
          if (category != null)
          {
            CategoryTextFiled.DisplayText = category.Category;
            // The matching entry's index in addWorkOrderCategoryList is used as the picker row, so
            // the picker must list categories in the same order.
            categoryPicker.Select(addWorkOrderCategoryList.IndexOf(category), 0, true);
          }
          else
          {
            // When nothing matches, the field shows the category placeholder and the picker row is
            // not changed.
            CategoryTextFiled.DisplayText = Strings.PlaceHolderCategory;
          }
        });
      }
      catch (Exception ex)
      {
        Crashes.TrackError(ex, new Dictionary<string, string>() { { "ClassName", this.GetType().Name }, { "MethodName", nameof(SetCategoryPickerSelection) } });

      }
    }

    /// <summary>
    /// Sets the follow up assignee dropdown.
    /// </summary>
    /// <param name="followUpAssigneesList">Follow up assignees list.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetFollowUpAssigneeDropdown(List<DropdownModel> followUpAssigneesList)
    {
      // The field keeps the caller's list object, so the placeholder inserted below also appears
      // in the caller's list.
      this.followUpAssigneesList = followUpAssigneesList;

      // A Select placeholder using Constants.SelectLabelId goes at index 0 only when there is at
      // least one assignee, shifting every real assignee down one row. For example, [A(5), B(7)]
      // becomes [Select, A, B], and picking row 2 shows "B" with "7" in Text.
      if (followUpAssigneesList.Count != 0)
      {
        DropdownModel viewModel = new DropdownModel(Constants.SelectLabelId.ToString(), Strings.SelectPlaceholder);
        followUpAssigneesList.Insert(0, viewModel);
      }

      // A fresh picker and model replace whatever was attached before.
      followUpAssigneePicker = new UIPickerView();

      DropDownPickerViewModel followUpAssigneeModel = new DropDownPickerViewModel(followUpAssigneesList);

      followUpAssigneePicker.Model = followUpAssigneeModel;

      // DisplayText shows the first entry's name while Text holds its Id. With an empty list,
      // First() throws InvalidOperationException.
      this.followUpAssigneeTextField.DisplayText = this.followUpAssigneesList.First().Display;
      this.followUpAssigneePicker.Select(0, 0, true);
      this.followUpAssigneeTextField.Text = this.followUpAssigneesList.First().Id;

      this.followUpAssigneeTextField.InputView = this.followUpAssigneePicker;
      this.followUpAssigneeTextField.PickerView = followUpAssigneePicker;
      this.followUpAssigneeTextField.EditingDidEnd += FollowUpAssigneeTextField_EditingDidEnd;

      // Each pick copies the row's display value and the Id at the same index in
      // followUpAssigneesList. This relies on picker rows following the list order.
      followUpAssigneeModel.PickerChanged += (sender, e) =>
      {
        this.followUpAssigneeTextField.DisplayText = e.SelectedValue.ToString();
        this.followUpAssigneeTextField.Text = this.followUpAssigneesList[e.SelectedIndex].Id;
      };
    }

    /// <summary>
    /// Sets the follow up assignee instruction.
    /// </summary>
    /// <param name="followUpAssigneeInstruction">Follow up assignee instruction.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetFollowUpAssigneeInstruction(string followUpAssigneeInstruction)
    {
      this.followUpAssigneeInstructionTextView.Text = followUpAssigneeInstruction;
    }

    /// <summary>
    /// Sets the priority drop down.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetPriority()
    {
      try
      {
        // This order fixes the rows used by SetPriorityPickerSelection: Low 0, Medium 1, High 2,
        // Critical 3.
        priorities = new List<string>() {
                    WorkOrder.Resources.Priority.LowText,
                    WorkOrder.Resources.Priority.MediumText,
                    WorkOrder.Resources.Priority.HighText,
                    WorkOrder.Resources.Priority.CriticalText
                };

        var priorityModel = new DropDownPickerViewModel(priorities);
        priorityPicker.Model = priorityModel;

        // Picking a row only updates the displayed text; no priority code is stored here.
        priorityModel.PickerChanged += (sender, e) =>
        {
          priorityTextField.DisplayText = e.SelectedValue.ToString();
        };
      }
      catch (Exception ex)
      {
        Crashes.TrackError(ex, new Dictionary<string, string>() { { "ClassName", this.GetType().Name }, { "MethodName", nameof(SetPriority) } });
      }
    }

    /// <summary>
    /// Sets the status drop down.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private async void SetStatus()
    {
      try
      {
        // Task.FromResult returns an already completed task, so this await yields _isUnitMandatory
        // at once.
        var isUnitMandatory = await Task.FromResult(_isUnitMandatory);

        // On iPad the whole list is replaced by workOrderStatusListiPad(), and none of the
        // trimming below applies.
        if (UIDevice.CurrentDevice.UserInterfaceIdiom == UIUserInterfaceIdiom.Pad)
        {
          status = (List<string>)workOrderStatusListiPad();
        }
        else if (isUnitMandatory == true && initialWorkOrderStatus != (int)Enums.WorkOrderStatusCodes.Complete && initialWorkOrderStatus != (int)Enums.WorkOrderStatusCodes.Cancelled)
        {
          // When a unit is mandatory and the order started as neither Complete nor Cancelled, only
          // Open and In Progress remain. This check runs first, so an In Progress order with a
          // mandatory unit still keeps Open.
          status.Remove(Constants.WorkOrderCompleteStatus);
          status.Remove(Constants.WorkOrderCancelledStatus);
        }
        else if (initialWorkOrderStatus == (int)Enums.WorkOrderStatusCodes.InProgress)
        {
          // Without the unit rule, an In Progress order loses Open, leaving In Progress, Complete
          // and Cancelled.
          status.Remove(Constants.WorkOrderOpenStatus);
        }
        else if (initialWorkOrderStatus == (int)Enums.WorkOrderStatusCodes.Complete)
        {
          // Complete and Cancelled orders end with an empty list, so the picker offers no rows.
          status.Clear();
        }
        else if (initialWorkOrderStatus == (int)Enums.WorkOrderStatusCodes.Cancelled)
        {
          status.Clear();
        }

        // The model wraps the trimmed list, and picking a row only updates the displayed text.
        // List.Remove on a missing entry returns false rather than throwing, so trimming an
        // already trimmed list does not fail.
        var statusModel = new DropDownPickerViewModel(status);
        statusPicker.Model = statusModel;
        statusModel.PickerChanged += (sender, e) =>
        {
          statusTextField.DisplayText = e.SelectedValue.ToString();
        };
      }
      catch (Exception ex)
      {
        Crashes.TrackError(ex, new Dictionary<string, string>() { { "ClassName", this.GetType().Name }, { "MethodName", nameof(SetStatus) } });
      }
    }

    /// <summary>
    /// Write-only setter. SetStatus reads the stored value through _isUnitMandatory.
    /// </summary>
    public bool IsUnitMandatory { set => _isUnitMandatory = value; }

    /// <summary>
    /// Write-only way to hand in a detail. ViewDidLoad replaces it when remote notifications are
    /// registered, and again with the fetched copy in edit mode.
    /// </summary>
    public WorkOrder.Models.WorkOrderDetailModel WorkOrderDetail { set => _workOrderDetail = value; }

    /// <summary>
    /// Makes the whole form read-only on the main thread; ViewDidLoad and TryAgainButtonClicked
    /// call it when StatusName matches none of the four statuses. Text fields lose interaction and
    /// the photo controls are hidden, and each dropdown helper switches to its disabled icon.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DisableFields()
    {
      InvokeOnMainThread(() =>
      {
        titleTextField.UserInteractionEnabled = false;
        descriptionTextField.UserInteractionEnabled = false;
        addPhotoButton.Hidden = true;
        photosCountLabel.Hidden = true;
        photosStackView.Hidden = true;
        dueDateTextField.UserInteractionEnabled = false;
        setAsRecurringTextField.UserInteractionEnabled = false;
        //Disabling dropdown fields
        DisableSetAsRecurringField(true);
        DisableFacilityField(true);
        DisableUnitField(true);
        DisableAssignToField(true);
        DisableFollowUpAssigneeField(true);
        DisableFollowUpAssigneeInstructionField(true);
        DisablePriorityField(true);
        DisableStatusField(true);
        DisableCategoryField(true);
        DisableNotificationField(true);
        DisableWatchersField(true);
      });
    }

    /// <summary>
    /// true selects "Yes" at row 0 and false selects "No" at row 1, keeping the field text and
    /// picker row in step.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetRecurringPickerSelection(bool isRecurring)
    {
      if (isRecurring)
      {
        setAsRecurringTextField.DisplayText = setAsRecurringList[0];
        setAsRecurringPicker.Select(0, 0, true);
      }
      else
      {
        setAsRecurringTextField.DisplayText = setAsRecurringList[1];
        setAsRecurringPicker.Select(1, 0, true);
      }
    }

    /// <summary>
    /// Sets the facility picker selection.
    /// </summary>
    /// <param name="facilityId">Facility identifier.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private async void SetFacilityPickerSelection(string facilityId)
    {
      // A null list, or an id with no match, leaves every field untouched. A null id converts to
      // 0.
      var facility = addWorkOrderFacilitiesList?.Where(x => x.Id == Convert.ToInt32(facilityId)).FirstOrDefault();

      if (facility != null)
      {
        // Remembered so the watchers request can send it.
        lastSelectedFacilityId = facility.Id;

        setFacilityFunctionCall = true;

        facilityTextField.DisplayText = facility.Name;
        // The facility's list index is used as the picker row.
        facilityPicker.Select(addWorkOrderFacilitiesList.IndexOf(facility), 0, true);

        facilityFieldUnderlineView.Hidden = true;
        unitFieldUnderlineView.Hidden = false;
        unitFieldDropdownImage.Image = UIImage.FromBundle(Constants.EnableDropdownImage);

        // The assignee and unit dropdowns are rebuilt only after the units for this facility load
        // successfully.
        var result = await LoadUnits(facility.Id);
        if (result.IsSuccess)
        {
          SetAssigneesDropdown();
          SetUnitDropdown();

          // Restores the saved unit unless an earlier lookup flagged that unit as missing.
          if (!isUnitToNotSet)
          {
            SetUnitPickerSelection(_workOrderDetail.UnitId?.ToString());
            isUnitToNotSet = false;
          }
        }
        else
        {
          // On failure the facility flag is cleared and the unit field returns to its placeholder.
          setFacilityFunctionCall = false;
          unitTextField.DisplayText = unitTextField.Placeholder;
        }
      }
    }

    /// <summary>
    /// Sets the unit picker selection.
    /// </summary>
    /// <param name="unitId">Unit identifier.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetUnitPickerSelection(string unitId)
    {
      // A null unitId converts to 0. A match sets both the text and the picker row at the unit's
      // index in addWorkOrderUnitsList.
      var unit = addWorkOrderUnitsList.Where(x => x.Id == Convert.ToInt32(unitId)).FirstOrDefault();
      if (unit != null)
      {
        unitTextField.DisplayText = unit.Name;
        unitPicker.Select(addWorkOrderUnitsList.IndexOf(unit), 0, true);
      }
      else
      {
        unitTextField.DisplayText = unitTextField.Placeholder;
        // Outside a SetUnitDropdown call, a miss is remembered in isUnitToNotSet, which stops
        // SetFacilityPickerSelection from trying to restore the unit again.
        if (!SetUnitDropdownCall)
        {
          isUnitToNotSet = true;
        }
      }
    }

    /// <summary>
    /// Sets the assignee picker selection.
    /// </summary>
    /// <param name="assigneeToId">Assignee to identifier.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetAssigneePickerSelection(string assigneeToId)
    {
      // Ids are compared as strings with ==, so matching is exact and case-sensitive.
      var assignee = addWorkOrderAssigneesLists.Where(x => x.Id == assigneeToId).FirstOrDefault();
      if (assignee != null)
      {
        assignToTextField.DisplayText = assignee.Name;
        assignToPicker.Select(addWorkOrderAssigneesLists.IndexOf(assignee), 0, true);
      }
      else
      {
        assignToTextField.DisplayText = assignToTextField.Placeholder;
        // A miss shows the placeholder and records the unmatched assignee in isAssignedToNotSet.
        isAssignedToNotSet = true;
      }
    }

    /// <summary>
    /// Sets the follow up assignee picker selection.
    /// </summary>
    /// <param name="followUpAssigneeId">Follow up assignee identifier.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetFollowUpAssigneePickerSelection(string followUpAssigneeId)
    {

      // The search covers the list including its Select row at index 0, so the found index already
      // matches the picker row.
      var assignee = followUpAssigneesList.Where(x => x.Id == followUpAssigneeId).FirstOrDefault();
      if (assignee != null)
      {
        followUpAssigneeTextField.DisplayText = assignee.Display.ToString();
        followUpAssigneePicker.Select(followUpAssigneesList.IndexOf(assignee), 0, true);
      }
      else
      {
        // A miss shows the field's own placeholder rather than the Select entry.
        followUpAssigneeTextField.DisplayText = followUpAssigneeTextField.Placeholder;
      }
    }

    /// <summary>
    /// Sets the priority picker selection.
    /// </summary>
    /// <param name="priorityCode">Priority code.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetPriorityPickerSelection(int priorityCode)
    {
      // The int is cast to PriorityCodes without a range check. A code matching none of the four
      // cases leaves the field and picker unchanged.
      Enums.PriorityCodes priority = (Enums.PriorityCodes)priorityCode;

      switch (priority)
      {
        case Enums.PriorityCodes.Low:
          priorityTextField.DisplayText = WorkOrder.Resources.Priority.LowText;
          priorityPicker.Select(0, 0, true);
          break;
        case Enums.PriorityCodes.Medium:
          priorityTextField.DisplayText = WorkOrder.Resources.Priority.MediumText;
          priorityPicker.Select(1, 0, true);
          break;
        case Enums.PriorityCodes.High:
          priorityTextField.DisplayText = WorkOrder.Resources.Priority.HighText;
          priorityPicker.Select(2, 0, true);
          break;
        case Enums.PriorityCodes.Critical:
          priorityTextField.DisplayText = WorkOrder.Resources.Priority.CriticalText;
          priorityPicker.Select(3, 0, true);
          break;
      }
    }

    /// <summary>
    /// Sets the status picker selection.
    /// </summary>
    /// <param name="statusCode">Status code.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetStatusPickerSelection(int statusCode)
    {
      // Open selects row 0 directly. The other three reload the picker first, so it reflects the
      // current, possibly trimmed, status list before row 0 is selected; unknown codes change
      // nothing.
      Enums.WorkOrderStatusCodes workOrderStatus = (Enums.WorkOrderStatusCodes)statusCode;

      switch (workOrderStatus)
      {
        case Enums.WorkOrderStatusCodes.Open:
          statusTextField.DisplayText = WorkOrder.Resources.Addworkorder.WorkOrderOpenText;
          statusPicker.Select(0, 0, true);
          break;
        case Enums.WorkOrderStatusCodes.InProgress:
          statusTextField.DisplayText = WorkOrder.Resources.Addworkorder.WorkOrderProgressText;
          statusPicker.ReloadAllComponents();
          statusPicker.Select(0, 0, true);
          break;
        case Enums.WorkOrderStatusCodes.Complete:
          statusTextField.DisplayText = WorkOrder.Resources.Addworkorder.WorkOrderCompleteText;
          // Complete and Cancelled also lock the priority field.
          DisablePriorityField(true);
          statusPicker.ReloadAllComponents();
          statusPicker.Select(0, 0, true);
          break;
        case Enums.WorkOrderStatusCodes.Cancelled:
          statusTextField.DisplayText = WorkOrder.Resources.Addworkorder.WorkOrderCancelledText;
          DisablePriorityField(true);
          statusPicker.ReloadAllComponents();
          statusPicker.Select(0, 0, true);
          break;
      }
    }

    /// <summary>
    /// Titles the text field editing changed.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void TitleTextField_EditingChanged(object sender, EventArgs e)
    {
      try
      {
        // Before a save attempt no error styling is applied; the label shows the neutral
        // valid-text message instead.
        if (checkSaveButtonClick)
        {
          // Whitespace-only titles count as blank. "  " shows the cannot-be-blank error in
          // ErrorTextColor, while "A" hides the label and restores PrimaryColor.
          if (titleTextField.Text.Trim().Length == 0)
          {
            titleValidationErrorLabel.Hidden = false;
            titleValidationErrorLabel.Text = Strings.TestBoxCanNotBeBlankText;
            titleTextField.LineColor = (UIColor)ResourceExtension.GetValue("ErrorTextColor");
            titleTextField.HintColor = (UIColor)ResourceExtension.GetValue("ErrorTextColor");
            titleTextField.SelectedLineColor = (UIColor)ResourceExtension.GetValue("ErrorTextColor");
            titleTextField.SelectedPlaceholderColor = (UIColor)ResourceExtension.GetValue("ErrorTextColor");

          }
          else
          {
            titleValidationErrorLabel.Hidden = true;
            titleValidationErrorLabel.Text = Strings.TextBoxValidTextMessage;
            titleTextField.LineColor = (UIColor)ResourceExtension.GetValue("PrimaryColor");
            titleTextField.HintColor = (UIColor)ResourceExtension.GetValue("PrimaryColor");
            titleTextField.SelectedLineColor = (UIColor)ResourceExtension.GetValue("PrimaryColor");
            titleTextField.SelectedPlaceholderColor = (UIColor)ResourceExtension.GetValue("PrimaryColor");
          }
        }
        else
        {
          titleValidationErrorLabel.Hidden = false;
          titleValidationErrorLabel.Text = Strings.TextBoxValidTextMessage;
        }
        // Every title edit also normalises the instructions text through TextChangedEvent.
        TextChangedEvent(null);
      }
      catch (Exception ex)
      {
        Crashes.TrackError(ex, new Dictionary<string, string>() { { "ClassName", this.GetType().Name }, { "MethodName", nameof(TitleTextField_EditingChanged) } });
      }
    }

    /// <summary>
    /// Called when date picker dismissed event handler.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnDatePickerDismissedEventHandler(object sender, EventArgs e)
    {
      // Returns the text and border to BorderColor and removes the border style once the picker
      // closes.
      dueDateTextField.TextColor = (UIColor)ResourceExtension.GetValue("BorderColor");
      dueDateTextField.Layer.BorderColor = ((UIColor)ResourceExtension.GetValue("BorderColor")).CGColor;
      dueDateTextField.BorderStyle = UITextBorderStyle.None;
    }

    /// <summary>
    /// Descriptions the text field editing changed.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DescriptionTextField_EditingChanged(object sender, EventArgs e)
    {
      // Uses the same blank rule as the title. Before a save attempt nothing changes at all, and
      // the instructions text is never touched.
      if (checkSaveButtonClick)
      {
        if (descriptionTextField.Text.Trim().Length == 0)
        {
          descriptionValidationErrorLabel.Hidden = false;
          descriptionValidationErrorLabel.Text = Strings.TestBoxCanNotBeBlankText;
          descriptionTextField.LineColor = (UIColor)ResourceExtension.GetValue("ErrorTextColor");
          descriptionTextField.HintColor = (UIColor)ResourceExtension.GetValue("ErrorTextColor");
          descriptionTextField.SelectedLineColor = (UIColor)ResourceExtension.GetValue("ErrorTextColor");
          descriptionTextField.SelectedPlaceholderColor = (UIColor)ResourceExtension.GetValue("ErrorTextColor");
        }
        else
        {
          descriptionValidationErrorLabel.Hidden = true;
          descriptionValidationErrorLabel.Text = Strings.TextBoxValidTextMessage;
          descriptionTextField.LineColor = (UIColor)ResourceExtension.GetValue("PrimaryColor");
          descriptionTextField.HintColor = (UIColor)ResourceExtension.GetValue("PrimaryColor");
          descriptionTextField.SelectedLineColor = (UIColor)ResourceExtension.GetValue("PrimaryColor");
          descriptionTextField.SelectedPlaceholderColor = (UIColor)ResourceExtension.GetValue("PrimaryColor");
        }

      }
    }

    /// <summary>
    /// Shows the is set as recurring view.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ShowSetAsRecurringView()
    {
      // The custom recurrence view opens only when the field shows "Yes", the first item of
      // setAsRecurringList.
      if (setAsRecurringTextField.DisplayText.Equals(setAsRecurringList.First()))
      {
        // Both branches add the same recurrence view, sized to this view's frame and seeded with
        // its current RecurrenceModel.
        if (setCustomRecurrenceView is SetCustomRecurrenceView && IsEditMode)
        {
          View.AddSubview(setCustomRecurrenceView.ShowRecurrenceView(setCustomRecurrenceView.RecurrenceModel, View.Frame.Width, View.Frame.Height));
        }
        else
        {
          View.AddSubview(setCustomRecurrenceView.ShowRecurrenceView(setCustomRecurrenceView.RecurrenceModel, View.Frame.Width, View.Frame.Height));
        }
      }
      else
      {
        // Any value other than "Yes" ends editing and hides the recurrence view.
        CloseKeyboardOrPicker();
        setCustomRecurrenceView.HideRecurrenceView();
      }
    }

    /// <summary>
    /// Called when set as recurring textfield editing end.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetAsRecurringTextField_EditingDidEnd(object sender, System.EventArgs e)
    {
      // Makes the same open-or-hide decision as ShowSetAsRecurringView, here when editing ends
      // rather than when the picker is dismissed.
      if (setAsRecurringTextField.DisplayText.Equals(setAsRecurringList.First()))
      {
        if (setCustomRecurrenceView is SetCustomRecurrenceView && IsEditMode)
        {
          View.AddSubview(setCustomRecurrenceView.ShowRecurrenceView(setCustomRecurrenceView.RecurrenceModel, View.Frame.Width, View.Frame.Height));
        }
        else
        {
          View.AddSubview(setCustomRecurrenceView.ShowRecurrenceView(setCustomRecurrenceView.RecurrenceModel, View.Frame.Width, View.Frame.Height));
        }
      }
      else
      {
        CloseKeyboardOrPicker();
        setCustomRecurrenceView.HideRecurrenceView();
      }
    }

    /// <summary>
    /// Called when close page event handler.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetCustomRecurrenceView_CloseRecurrenceView(object sender, System.EventArgs e)
    {
      // Closing the recurrence view switches the field and picker back to "No".
      SetRecurringPickerSelection(false);
    }

    /// <summary>
    /// Called when submit custom recurrence event handler.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetCustomRecurrenceView_SubmitCustomRecurrence(object sender, System.EventArgs e)
    {

    }

    /// <summary>
    /// Fascilities the text field editing did end.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private async void FacilityTextField_EditingDidEnd(object sender, EventArgs e)
    {
      facilityFieldIconImage.Image = UIImage.FromBundle(Constants.EnableFacilityImage);
      try
      {
        // Looks the facility up by its displayed name, not its Id. With duplicate names the first
        // in the list wins, and a placeholder or unknown name leaves the form unchanged.
        var facility = addWorkOrderFacilitiesList?.Where(x => x.Name == facilityTextField.DisplayText.ToString()).FirstOrDefault();

        if (facility != null)
        {
          lastSelectedFacilityId = facility.Id;

          setFacilityFunctionCall = true;

          facilityFieldUnderlineView.Hidden = true;
          unitFieldUnderlineView.Hidden = false;

          unitFieldDropdownImage.Image = UIImage.FromBundle(Constants.EnableDropdownImage);
          // On success the assignee and unit dropdowns are rebuilt. Unlike
          // SetFacilityPickerSelection, no saved unit is restored afterwards.
          var result = await LoadUnits(facility.Id);
          if (result.IsSuccess)
          {
            SetAssigneesDropdown();
            SetUnitDropdown();
          }
          else
          {
            setFacilityFunctionCall = false;
            unitTextField.DisplayText = unitTextField.Placeholder;
          }
        }
      }
      catch (Exception ex)
      {
        Crashes.TrackError(ex, new Dictionary<string, string>() { { "ClassName", this.GetType().Name }, { "MethodName", nameof(FacilityTextField_EditingDidEnd) } });
      }
    }

    /// <summary>
    /// Units the text field editing did end.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void UnitTextField_EditingDidEnd(object sender, EventArgs e)
    {
      unitFieldIconImage.Image = UIImage.FromBundle(Constants.EnableUnitImage);
    }

    /// <summary>
    /// Asssigns to text field editing did end.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void AssignToTextField_EditingDidEnd(object sender, EventArgs e)
    {
      assignToFieldIconImage.Image = UIImage.FromBundle(Constants.EnableAssignedToImage);
    }

    /// <summary>
    /// Follows up assignee text field editing did end.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void FollowUpAssigneeTextField_EditingDidEnd(object sender, EventArgs e)
    {
      followUpAssigneeFieldIconImage.Image = UIImage.FromBundle(Constants.EnableAssignedToImage);
      // Also re-checks whether the instructions area should open for the chosen follow-up
      // assignee.
      ActivateFollowUpAssigneeTextView();
    }

    /// <summary>
    /// Priorities the text field editing did end.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void PriorityTextField_EditingDidEnd(object sender, EventArgs e)
    {
      priorityFieldIconImage.Image = UIImage.FromBundle(Constants.EnablePriorityImage);
      CheckPriorityValidity();
    }

    /// <summary>
    /// Checks the priority validity.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void CheckPriorityValidity()
    {
    }

    /// <summary>
    /// Statuses the text field editing did end.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void StatusTextField_EditingDidEnd(object sender, EventArgs e)
    {
      statusFieldIconImage.Image = UIImage.FromBundle(Constants.EnableStatusImage);
    }

    /// <summary>
    /// Notifications the text field editing did begin.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NotificationsTextField_EditingDidBegin(object sender, EventArgs e)
    {
      notificationFieldIconImage.Image = UIImage.FromBundle(Constants.EnableSelectedProfileImage);
    }

    /// <summary>
    /// Work order notifications view close notification view.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void WorkOrderNotificationsView_CloseNotificationView(object sender, EventArgs e)
    {
      // The field label is refreshed from the pop-up's selection before editing ends.
      SetNotificationField();
      notificationFieldIconImage.Image = UIImage.FromBundle(Constants.EnableNotification);
      CloseKeyboardOrPicker();
    }

    /// <summary>
    /// Watcherses the label touch up inside.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private async void WatchersLabel_TouchUpInside()
    {
      try
      {
        // Does nothing when the watchers view was never created.
        if (watchersListView != null)
        {
          CloseKeyboardOrPicker();
          watchersListView.Hidden = false;

          watchersListView.DisplayLoader(true);
          // Potential watchers are the assignees of lastSelectedFacilityId; "0" is sent when no
          // facility has been chosen yet.
          var getPotentialWatchersIdResult = await AppDelegate.WorkOrderManager.GetWorkOrderAssignees(lastSelectedFacilityId.ToString());
          if (getPotentialWatchersIdResult.IsSuccess)
          {
            workOrderWatchersLists = getPotentialWatchersIdResult.Data;
            // Preselects the watchers chosen in this session, or the ids saved on the work order
            // when none have been chosen yet. A failed request leaves the list as it was, and the
            // loader is hidden either way.
            watchersListView.WorkOrderWatchersLists(getPotentialWatchersIdResult.Data, selectedWatchersList ?? _workOrderDetail.WatchersIds);
          }
          watchersListView.DisplayLoader(false);
        }
      }
      catch (Exception ex)
      {
        Crashes.TrackError(ex, new Dictionary<string, string>() { { "ClassName", this.GetType().Name }, { "MethodName", nameof(WatchersLabel_TouchUpInside) } });
      }
    }

    /// <summary>
    /// Categories the text filed editing did end.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void CategoryTextFiled_EditingDidEnd(object sender, EventArgs e)
    {
      categoryFieldIconImage.Image = UIImage.FromBundle(Constants.EnableCategoryImage);
    }

    /// <summary>
    /// Watcherses the list view close button touch up inside.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void WatchersListView_CloseButtonTouchUpInside(object sender, EventArgs e)
    {
      if (watchersListView != null)
      {
        // The selection is kept in the field so the next opening of the list preselects it.
        var selectedWatchersList = watchersListView.SelectedWatchersList();
        this.selectedWatchersList = selectedWatchersList;
        watchersListView.Hidden = true;

        // An empty selection shows NoWatcherText; otherwise the chosen watchers' first names are
        // shown.
        if (selectedWatchersList.Count == 0)
        {
          watchersLabel.Hidden = false;
          watchersLabel.Text = WorkOrder.Resources.Addworkorder.NoWatcherText;
        }
        else
        {
          watchersLabel.Hidden = false;
          SetWatchersName(watchersListView.GetWatchersFirstName(selectedWatchersList));
        }
      }
    }

    /// <summary>
    /// Shows the notification field for watcher.
    /// </summary>
    /// <param name="isNotificationEnabled">If set to <c>true</c> is notification enabled.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ShowNotificationFieldForWatcher(bool isNotificationEnabled)
    {
      InvokeOnMainThread(() =>
      {
        // Both branches keep the header non-interactive and the names label hidden. They differ
        // only in whether the icons and header are visible.
        if (isNotificationEnabled)
        {
          watchersFieldIconImage.Hidden = false;
          watchersFieldDropdownImage.Hidden = false;
          watchersHeaderLabel.Hidden = false;
          watchersHeaderLabel.UserInteractionEnabled = false;
          watchersLabel.Hidden = true;
        }
        else
        {
          watchersFieldIconImage.Hidden = true;
          watchersFieldDropdownImage.Hidden = true;
          watchersHeaderLabel.Hidden = true;
          watchersHeaderLabel.UserInteractionEnabled = false;
          watchersLabel.Hidden = true;
        }
      });
    }

    /// <summary>
    /// Called when set as recurring text dissmissed event handler.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnSetAsRecurringTextDissmissedEventHandler(object sender, System.EventArgs e)
    {
      setAsRecurringFieldIconImage.Image = UIImage.FromBundle(Constants.EnableRecurringImage);
      // Dismissing the picker opens or hides the recurrence view for the value chosen.
      ShowSetAsRecurringView();
    }

    /// <summary>
    /// Called when facility text dissmissed event handler.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private async void OnFacilityTextDissmissedEventHandler(object sender, EventArgs e)
    {
      facilityFieldIconImage.Image = UIImage.FromBundle(Constants.EnableFacilityImage);
      try
      {
        // Performs the same name-based lookup and unit loading as FacilityTextField_EditingDidEnd.
        var facility = addWorkOrderFacilitiesList?.Where(x => x.Name == facilityTextField.DisplayText.ToString()).FirstOrDefault();

        if (facility != null)
        {
          lastSelectedFacilityId = facility.Id;

          setFacilityFunctionCall = true;

          facilityFieldUnderlineView.Hidden = true;
          unitFieldUnderlineView.Hidden = false;

          unitFieldDropdownImage.Image = UIImage.FromBundle(Constants.EnableDropdownImage);
          var result = await LoadUnits(facility.Id);
          if (result.IsSuccess)
          {
            SetAssigneesDropdown();
            SetUnitDropdown();
          }
          else
          {
            setFacilityFunctionCall = false;
            unitTextField.DisplayText = unitTextField.Placeholder;
          }
        }
      }
      catch (Exception ex)
      {
        Crashes.TrackError(ex, new Dictionary<string, string>() { { "ClassName", this.GetType().Name }, { "MethodName", nameof(OnFacilityTextDissmissedEventHandler) } });
      }
    }

    /// <summary>
    /// Called when unit text dissmissed event handler.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnUnitTextDissmissedEventHandler(object sender, EventArgs e)
    {
      unitFieldIconImage.Image = UIImage.FromBundle(Constants.EnableUnitImage);
    }

    /// <summary>
    /// Called when assign to text dissmissed event handler.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnAssignToTextDissmissedEventHandler(object sender, EventArgs e)
    {
      assignToFieldIconImage.Image = UIImage.FromBundle(Constants.EnableAssignedToImage);
    }

    /// <summary>
    /// Called when follow up assign to text dissmissed event handler.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnFollowUpAssignToTextDissmissedEventHandler(object sender, EventArgs e)
    {
      followUpAssigneeFieldIconImage.Image = UIImage.FromBundle(Constants.EnableAssignedToImage);
      // Also re-checks whether the instructions area should open for the chosen follow-up
      // assignee.
      ActivateFollowUpAssigneeTextView();
    }

    /// <summary>
    /// Called when priority text dissmissed event handler.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnPriorityTextDissmissedEventHandler(object sender, EventArgs e)
    {
      priorityFieldIconImage.Image = UIImage.FromBundle(Constants.EnablePriorityImage);
    }

    /// <summary>
    /// Called when status text dissmissed event handler.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnStatusTextDissmissedEventHandler(object sender, EventArgs e)
    {
      statusFieldIconImage.Image = UIImage.FromBundle(Constants.EnableStatusImage);
    }

    /// <summary>
    /// Removes the added image clicked.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private async void RemoveAddedImageClicked(object sender, UIView e)
    {
      try
      {
        // The tapped view's Tag carries the photo Id. When no photo matches, First() throws and
        // the error is only recorded.
        var photo = _workOrderDetail.Photos.First(x => x.Id == e.Tag);
        // Online, the file is deleted on the server and removed from the local list only if that
        // succeeds. Offline, its name is queued in imagesFileNameToDelete and the photo is removed
        // locally straight away.
        if (Reachability.IsInternetConnectionAvailable())
        {
          var result = await AppDelegate.WorkOrderManager.DeleteImage(photo.FileName);
          if (result.IsSuccess)
          {
            _workOrderDetail.Photos.Remove(photo);
          }
        }
        else
        {
          imagesFileNameToDelete.Add(photo.FileName);
          _workOrderDetail.Photos.Remove(photo);
        }
        // The strip is redrawn in every case, and in edit mode the save button is enabled.
        ShowImageToScrollView();
        if (IsEditMode)
        {
          saveButton.Enabled = true;
        }
      }
      catch (Exception ex)
      {
        Crashes.TrackError(ex, new Dictionary<string, string>() { { "ClassName", this.GetType().Name }, { "MethodName", nameof(RemoveAddedImageClicked) } });
      }
    }

    /// <summary>
    /// Closes the keyboard or picker.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void CloseKeyboardOrPicker()
    {
      // Ending editing with force true resigns whichever field is first responder, dismissing its
      // keyboard, picker or custom input view.
      this.View.EndEditing(true);
    }

    /// <summary>
    /// Shows the image to scroll view.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ShowImageToScrollView()
    {
      // Every existing photo view is removed before SetPhotos rebuilds the strip.
      foreach (var view in viewPhotos.Subviews)
      {
        view.RemoveFromSuperview();
      }

      //Showing Images
      if (IsEditMode)
      {
        // Edit mode passes the photo count, or 0 when Photos is null; add mode always passes 0.
        this.SetPhotos(_workOrderDetail.Photos?.Count ?? 0);
      }
      else
      {
        this.SetPhotos(0);
      }
    }

    /// <summary>
    /// Sets the watchers name.
    /// </summary>
    /// <param name="names">Names.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetWatchersName(string names)
    {
      InvokeOnMainThread(() =>
      {
        // The label update runs on the main thread, because the names come from a list-view
        // callback.
        watchersLabel.Text = names;
      });
    }

    /// <summary>
    /// Disables the is set as recurring field.
    /// </summary>
    /// <param name="disable">If set to <c>true</c> disable.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DisableSetAsRecurringField(bool disable)
    {
      // true removes interaction, hides the dropdown arrow and underline and shows the disabled
      // icon; false reverses all four.
      if (disable)
      {
        setAsRecurringTextField.UserInteractionEnabled = false;
        setAsRecurringFieldDropdownImage.Hidden = true;
        setAsRecurringFieldIconImage.Image = UIImage.FromBundle(Constants.DisableRecurringImage);
        setAsRecurringFieldUnderlineView.Hidden = true;
      }
      else
      {
        setAsRecurringTextField.UserInteractionEnabled = true;
        setAsRecurringFieldDropdownImage.Hidden = false;
        setAsRecurringFieldIconImage.Image = UIImage.FromBundle(Constants.EnableRecurringImage);
        setAsRecurringFieldUnderlineView.Hidden = false;
      }
    }

    /// <summary>
    /// Disables the facility field.
    /// </summary>
    /// <param name="disable">If set to <c>true</c> disable.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DisableFacilityField(bool disable)
    {
      // Same four-part toggle as the recurring field, applied to the facility controls.
      if (disable)
      {
        facilityTextField.UserInteractionEnabled = false;
        facilityFieldDropdownImage.Hidden = true;
        facilityFieldIconImage.Image = UIImage.FromBundle(Constants.DisableFacilityImage);
        facilityFieldUnderlineView.Hidden = true;
      }
      else
      {
        facilityTextField.UserInteractionEnabled = true;
        facilityFieldDropdownImage.Hidden = false;
        facilityFieldIconImage.Image = UIImage.FromBundle(Constants.EnableFacilityImage);
        facilityFieldUnderlineView.Hidden = false;
      }
    }

    /// <summary>
    /// Disables the unit field.
    /// </summary>
    /// <param name="disable">If set to <c>true</c> disable.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DisableUnitField(bool disable)
    {
      // Same four-part toggle, applied to the unit controls.
      if (disable)
      {
        unitTextField.UserInteractionEnabled = false;
        unitFieldDropdownImage.Hidden = true;
        unitFieldIconImage.Image = UIImage.FromBundle(Constants.DisableUnitImage);
        unitFieldUnderlineView.Hidden = true;
      }
      else
      {
        unitTextField.UserInteractionEnabled = true;
        unitFieldDropdownImage.Hidden = false;
        unitFieldIconImage.Image = UIImage.FromBundle(Constants.EnableUnitImage);
        unitFieldUnderlineView.Hidden = false;
      }
    }

    /// <summary>
    /// Disables the assign to field.
    /// </summary>
    /// <param name="disable">If set to <c>true</c> disable.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DisableAssignToField(bool disable)
    {
      // Same four-part toggle, applied to the assign-to controls.
      if (disable)
      {
        assignToTextField.UserInteractionEnabled = false;
        assignToFieldDropdownImage.Hidden = true;
        assignToFieldIconImage.Image = UIImage.FromBundle(Constants.DisableAssignedToImage);
        assignToFieldUnderlineView.Hidden = true;
      }
      else
      {
        assignToTextField.UserInteractionEnabled = true;
        assignToFieldDropdownImage.Hidden = false;
        assignToFieldIconImage.Image = UIImage.FromBundle(Constants.EnableAssignedToImage);
        assignToFieldUnderlineView.Hidden = false;
      }
    }

    /// <summary>
    /// Disables the follow up assignee field.
    /// </summary>
    /// <param name="disable">If set to <c>true</c> disable.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DisableFollowUpAssigneeField(bool disable)
    {
      // Unlike the recurring, facility, unit and priority helpers, this one dispatches to the main
      // thread and has no underline to toggle.
      InvokeOnMainThread(() =>
      {
        if (disable)
        {
          followUpAssigneeTextField.UserInteractionEnabled = false;
          followUpAssigneeFieldDropdownImage.Hidden = true;
          followUpAssigneeFieldIconImage.Image = UIImage.FromBundle(Constants.DisableAssignedToImage);
        }
        else
        {
          followUpAssigneeTextField.UserInteractionEnabled = true;
          followUpAssigneeFieldDropdownImage.Hidden = false;
          followUpAssigneeFieldIconImage.Image = UIImage.FromBundle(Constants.EnableAssignedToImage);
        }
      });
    }

    /// <summary>
    /// Disables the follow up assignee instruction field.
    /// </summary>
    /// <param name="disable">If set to <c>true</c> disable.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DisableFollowUpAssigneeInstructionField(bool disable)
    {
      // Only interaction and the icon change here; the height and colours are handled by
      // ActivateFollowUpAssigneeTextView.
      InvokeOnMainThread(() =>
      {
        if (disable)
        {
          followUpAssigneeInstructionTextView.UserInteractionEnabled = false;
          followUpAssigneeInstructionFieldIconImage.Image = UIImage.FromBundle(Constants.DisableTextAreaImage);
        }
        else
        {
          followUpAssigneeInstructionTextView.UserInteractionEnabled = true;
          followUpAssigneeInstructionFieldIconImage.Image = UIImage.FromBundle(Constants.EnableTextAreaImage);
        }
      });
    }

    /// <summary>
    /// Disables the priority field.
    /// </summary>
    /// <param name="disable">If set to <c>true</c> disable.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DisablePriorityField(bool disable)
    {
      // Also called by SetStatusPickerSelection to lock priority for Complete and Cancelled
      // orders.
      if (disable)
      {
        priorityTextField.UserInteractionEnabled = false;
        priorityFieldDropdownImage.Hidden = true;
        priorityFieldIconImage.Image = UIImage.FromBundle(Constants.DisablePriorityImage);
        priorityFieldUnderlineView.Hidden = true;
      }
      else
      {
        priorityTextField.UserInteractionEnabled = true;
        priorityFieldDropdownImage.Hidden = false;
        priorityFieldIconImage.Image = UIImage.FromBundle(Constants.EnablePriorityImage);
        priorityFieldUnderlineView.Hidden = false;
      }
    }

    /// <summary>
    /// Disables the status field.
    /// </summary>
    /// <param name="disable">If set to <c>true</c> disable.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DisableStatusField(bool disable)
    {
      // Same four-part toggle, applied to the status controls.
      if (disable)
      {
        statusTextField.UserInteractionEnabled = false;
        statusFieldDropdownImage.Hidden = true;
        statusFieldIconImage.Image = UIImage.FromBundle(Constants.DisableStatusImage);
        statusFieldUnderlineView.Hidden = true;
      }
      else
      {
        statusTextField.UserInteractionEnabled = true;
        statusFieldDropdownImage.Hidden = false;
        statusFieldIconImage.Image = UIImage.FromBundle(Constants.EnableStatusImage);
        statusFieldUnderlineView.Hidden = false;
      }
    }

    /// <summary>
    /// Disables the category field.
    /// </summary>
    /// <param name="disable">If set to <c>true</c> disable.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DisableCategoryField(bool disable)
    {
      // Dispatches to the main thread and toggles interaction, arrow, icon and underline for the
      // category field.
      InvokeOnMainThread(() =>
      {
        if (disable)
        {
          CategoryTextFiled.UserInteractionEnabled = false;
          categoryFieldDropdownImage.Hidden = true;
          categoryFieldIconImage.Image = UIImage.FromBundle(Constants.DisableCategoryImage);
          categoryFieldUnderlineView.Hidden = true;
        }
        else
        {
          CategoryTextFiled.UserInteractionEnabled = true;
          categoryFieldDropdownImage.Hidden = false;
          categoryFieldIconImage.Image = UIImage.FromBundle(Constants.EnableCategoryImage);
          categoryFieldUnderlineView.Hidden = false;
        }
      });
    }

    /// <summary>
    /// Disables the notification field.
    /// </summary>
    /// <param name="disable">If set to <c>true</c> disable.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DisableNotificationField(bool disable)
    {
      // Toggles only interaction, the dropdown arrow and the icon; the notifications field has no
      // underline here.
      InvokeOnMainThread(() =>
      {
        if (disable)
        {
          notificationsTextField.UserInteractionEnabled = false;
          notificationFieldDropdownImage.Hidden = true;
          notificationFieldIconImage.Image = UIImage.FromBundle(Constants.DisableNotification);
        }
        else
        {
          notificationsTextField.UserInteractionEnabled = true;
          notificationFieldDropdownImage.Hidden = false;
          notificationFieldIconImage.Image = UIImage.FromBundle(Constants.EnableNotification);
        }
      });
    }

    /// <summary>
    /// Disables the watchers field.
    /// </summary>
    /// <param name="disable">If set to <c>true</c> disable.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DisableWatchersField(bool disable)
    {
      // The header stays visible in both states. Disabling stops taps from reaching its
      // recognizer, and enabling is what lets WatchersLabel_TouchUpInside fire.
      InvokeOnMainThread(() =>
      {
        if (disable)
        {
          watchersHeaderLabel.Hidden = false;
          watchersHeaderLabel.UserInteractionEnabled = false;
          watchersFieldDropdownImage.Hidden = true;
          watchersFieldIconImage.Image = UIImage.FromBundle(Constants.DisableWatchersImage);
        }
        else
        {
          watchersHeaderLabel.Hidden = false;
          watchersHeaderLabel.UserInteractionEnabled = true;
          watchersFieldDropdownImage.Hidden = false;
          watchersFieldIconImage.Image = UIImage.FromBundle(Constants.EnableWatchersImage);
        }
      });
    }

    #endregion
  }
}
