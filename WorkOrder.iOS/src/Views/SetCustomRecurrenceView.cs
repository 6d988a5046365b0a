/*
 * Builds a pop-up panel where the user sets a weekly or monthly repeat schedule for a work order,
 * with an optional end date, and hands the result back as a WorkOrderAddRecurrenceModel.
 * AwakeFromNib must run first, because it creates the date and day-of-month pickers and wires the
 * switches, fields and day buttons that all later code dereferences. ShowRecurrenceView sizes the
 * panel, wipes the form with ResetForm and then loads any given schedule. After that, every switch
 * flip, day tap, counter press or text edit recomputes the Submit button through
 * IsScheduleComplete. The two switches decide the mode: weekly is checked first, and each switch's
 * handler turns the other section off. Submit stores the schedule in RecurrenceModel before
 * raising SubmitCustomRecurrence, while Cancel and Close clear it and raise CloseRecurrenceView.
 */
using CoreGraphics;
using SDWebImage;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using UIKit;
using WorkOrder.iOS.Common;
using WorkOrder.iOS.Controls;
using WorkOrder.Models;
using WorkOrder.Models.ServiceOrderInProgress;
using WorkOrder.ViewModels;

namespace WorkOrder.iOS.Views
{
    [Register("SetCustomRecurrenceView")]
    public partial class SetCustomRecurrenceView : UIView
    {
        #region Property
        /// <summary>
        /// Mirrors which section is active. AwakeFromNib sets it to true, and the two switch
        /// handlers and ShowRecurrenceView update it. Submit does not read it; it goes by the
        /// switches.
        /// </summary>
        public bool IsRecurringWeekly { get; private set; }
        /// <summary>
        /// Only UpdateRecurringUI sets this, from its first argument.
        /// </summary>
        public bool IsRecurringWeeklySavedValue { get; private set; }
        /// <summary>
        /// These get-only properties have no initializer, and neither constructor assigns them, so
        /// each keeps its default: false, or null for the nullable ones and ScrollView.
        /// </summary>
        public bool IsSundayChecked { get; }
        public bool IsMondayChecked { get; }
        public bool IsTuesdayChecked { get; }
        public bool IsWednesdayChecked { get; }
        public bool IsThursdayChecked { get; }
        public bool IsFridayChecked { get; }
        public bool IsSaturdayChecked { get; }
        public int? RepeatEvery { get; }
        public int? MonthlyRepeatEveryMonthOn { get; }
        public DateTime? TerminatedOnDateTime { get; }
        public UIScrollView ScrollView { get; }
        public bool IsBothSwitchClosed { get; }
        private bool repeatEveryLabelBackgroundAlreadyModified = false;
        /// <summary>
        /// Maps a month-on picker row to the number passed to SetMonthlyRepeatOnSelection.
        /// CreatePickerViews fills it with 0..30, so row i yields i.
        /// </summary>
        List<int> selectedRepeatEveryMonthOnDateList;
        /// <summary>
        /// Created in CreatePickerViews. It serves as the input view of the end-date field and is
        /// also placed inside multipleDateSelectionView.
        /// </summary>
        private UIDatePicker datePickerView;
        /// <summary>
        /// Its rows come from monthlyRepeatEveryMonthOnMonthsList, the strings "1" to "31".
        /// </summary>
        private UIPickerView monthlyRepeatEveryMonthOnPicker;
        /// <summary>
        /// SetRecurrenceViewHeight restores these three heights from Constants, and
        /// SetViewConstraints applies each one only while its section is visible.
        /// </summary>
        private nfloat recurringWeeklyViewHeight = Constants.WeeklyRecurringViewHeight;
        private nfloat recurringMonthlyViewHeight = Constants.MonthlyRecurringViewHeight;
        private nfloat terminateRecurringViewHeight = Constants.TerminateRecurringViewHeight;
        private NSLayoutConstraint recurringViewHeightConstraint;
        private UIView multipleDateSelectionView;
        /// <summary>
        /// A replacement list is indexed by the selected picker row when that picker is dismissed,
        /// so it needs at least 31 entries. A shorter list makes the lower rows throw an index
        /// error.
        /// </summary>
        public List<int> SelectedRepeatEveryMonthOnDateList { set => selectedRepeatEveryMonthOnDateList = value; }
        /// <summary>
        /// The backdrop that is shown while a picker panel is open and hidden again when that panel
        /// closes.
        /// </summary>
        UIView backGroundView;
        bool initializingFirstTime = true;
        /// <summary>
        /// Set by UpdateRecurringUI. SetMonthlyRepeatOnSelection reads its StartOn; when this is
        /// null, DateTime.MinValue is used instead, and its Day is 1.
        /// </summary>
        private WorkOrderEditRecurrenceModel savedWorkOrderRecurringData;
        /// <summary>
        /// The strings "1" to "31" given to the picker model in AwakeFromNib. CreatePickerViews
        /// must fill this list before that line runs.
        /// </summary>
        List<string> monthlyRepeatEveryMonthOnMonthsList;

        /// <summary>
        /// Raised by Cancel and Close after RecurrenceModel has been set to null.
        /// </summary>
        public event EventHandler CloseRecurrenceView;
        /// <summary>
        /// Raised by Submit only after RecurrenceModel holds the new schedule, so handlers can read
        /// the model.
        /// </summary>
        public event EventHandler SubmitCustomRecurrence;
        #endregion

        #region Designer Connectors
        /// <summary>
        /// The outlets below are filled when the view loads from its nib. They are null before
        /// AwakeFromNib and after ReleaseDesignerOutlets.
        /// </summary>
        [Foundation.Outlet, GeneratedCode("iOS Designer", "1.0")]
        UIKit.UIButton cancelButton { get; set; }


        [Foundation.Outlet, GeneratedCode("iOS Designer", "1.0")]
        UIKit.UIButton closeButton { get; set; }


        [Foundation.Outlet, GeneratedCode("iOS Designer", "1.0")]
        UIKit.UIButton fridayCheckboxButton { get; set; }


        [Foundation.Outlet, GeneratedCode("iOS Designer", "1.0")]
        UIKit.UILabel fridayLabel { get; set; }


        [Foundation.Outlet, GeneratedCode("iOS Designer", "1.0")]
        UIKit.UIButton mondayCheckboxButton { get; set; }


        [Foundation.Outlet, GeneratedCode("iOS Designer", "1.0")]
        UIKit.UILabel mondayLabel { get; set; }


        [Foundation.Outlet, GeneratedCode("iOS Designer", "1.0")]
        UIKit.UIView monthlyRecurrenceView { get; set; }


        [Foundation.Outlet, GeneratedCode("iOS Designer", "1.0")]
        UIKit.NSLayoutConstraint monthlyRecurrenceViewHeightConstraint { get; set; }


        /// <summary>
        /// Its text holds a comma-separated list of days of the month, such as "1,15", which
        /// MonthDays parses.
        /// </summary>
        [Foundation.Outlet, GeneratedCode("iOS Designer", "1.0")]
        WorkOrder.iOS.Controls.DefaultDropDownTextField monthlyRepeatEveryMonthOnTextField { get; set; }


        /// <summary>
        /// Holds the number of months between repeats, the RepeatEveryNMonth value. Its
        /// EditingDidBegin is also wired to DateButton_TouchUpInside.
        /// </summary>
        [Foundation.Outlet, GeneratedCode("iOS Designer", "1.0")]
        WorkOrder.iOS.Controls.DropDownTextField monthlyRepeatOnTextField { get; set; }


        [Foundation.Outlet, GeneratedCode("iOS Designer", "1.0")]
        UIKit.UILabel repeatEveryMonthOnValidationLabel { get; set; }


        /// <summary>
        /// The number of weeks between repeats. The counter buttons change it, and ToInteger reads
        /// it.
        /// </summary>
        [Foundation.Outlet, GeneratedCode("iOS Designer", "1.0")]
        UIKit.UITextField repeatEveryTextfield { get; set; }


        [Foundation.Outlet, GeneratedCode("iOS Designer", "1.0")]
        UIKit.UILabel repeatEveryWeekOnValidationLabel { get; set; }


        [Foundation.Outlet, GeneratedCode("iOS Designer", "1.0")]
        WorkOrder.iOS.Controls.DropDownTextField repeatEveryWeekTextField { get; set; }


        [Foundation.Outlet, GeneratedCode("iOS Designer", "1.0")]
        UIKit.UILabel repeatOnValidationLabel { get; set; }


        [Foundation.Outlet, GeneratedCode("iOS Designer", "1.0")]
        UIKit.UIButton saturdayCheckboxButton { get; set; }


        [Foundation.Outlet, GeneratedCode("iOS Designer", "1.0")]
        UIKit.UILabel saturdayLabel { get; set; }


        [Foundation.Outlet, GeneratedCode("iOS Designer", "1.0")]
        UIKit.UIScrollView scrollView { get; set; }


        [Foundation.Outlet, GeneratedCode("iOS Designer", "1.0")]
        UIKit.UIView scrollViewSubView { get; set; }


        [Foundation.Outlet, GeneratedCode("iOS Designer", "1.0")]
        UIKit.UISwitch setMonthlyRecurrenceSwitch { get; set; }


        [Foundation.Outlet, GeneratedCode("iOS Designer", "1.0")]
        UIKit.UISwitch setWeeklyRecurrenceSwitch { get; set; }


        [Foundation.Outlet, GeneratedCode("iOS Designer", "1.0")]
        UIKit.UIButton submitButton { get; set; }


        [Foundation.Outlet, GeneratedCode("iOS Designer", "1.0")]
        UIKit.UIButton sundayCheckboxButton { get; set; }


        [Foundation.Outlet, GeneratedCode("iOS Designer", "1.0")]
        UIKit.UILabel sundayLabel { get; set; }


        /// <summary>
        /// Text in Constants.InProgressWorkOrdersFilterDateFormat. Submit parses it with that same
        /// format and the invariant culture.
        /// </summary>
        [Foundation.Outlet, GeneratedCode("iOS Designer", "1.0")]
        WorkOrder.iOS.Controls.DropDownTextField terminatedOnTextField { get; set; }


        [Foundation.Outlet, GeneratedCode("iOS Designer", "1.0")]
        UIKit.UIView terminatedOnView { get; set; }


        [Foundation.Outlet, GeneratedCode("iOS Designer", "1.0")]
        UIKit.NSLayoutConstraint terminatedOnViewHeightConstraint { get; set; }


        [Foundation.Outlet, GeneratedCode("iOS Designer", "1.0")]
        UIKit.UIButton thursdayCheckboxButton { get; set; }


        [Foundation.Outlet, GeneratedCode("iOS Designer", "1.0")]
        UIKit.UILabel thursdayLabel { get; set; }


        [Foundation.Outlet, GeneratedCode("iOS Designer", "1.0")]
        UIKit.UIButton tuesdayCheckboxButton { get; set; }


        [Foundation.Outlet, GeneratedCode("iOS Designer", "1.0")]
        UIKit.UILabel tuesdayLabel { get; set; }


        [Foundation.Outlet, GeneratedCode("iOS Designer", "1.0")]
        UIKit.UIButton wednesdayCheckboxButton { get; set; }


        [Foundation.Outlet, GeneratedCode("iOS Designer", "1.0")]
        UIKit.UILabel wednesdayLabel { get; set; }


        [Foundation.Outlet, GeneratedCode("iOS Designer", "1.0")]
        UIKit.UIView weeklyRecurrenceView { get; set; }


        [Foundation.Outlet, GeneratedCode("iOS Designer", "1.0")]
        UIKit.NSLayoutConstraint weeklyRecurrenceViewHeightConstraint { get; set; }


        /// <summary>
        /// Besides any nib connections, CreatePickerViews also hooks the switch and day-button
        /// handlers in code.
        /// </summary>
        [Action("CancelButton_TouchUpInside:"), GeneratedCode("iOS Designer", "1.0")]
        partial void CancelButton_TouchUpInside(UIKit.UIButton sender);


        [Action("CloseButton_TouchUpInside:"), GeneratedCode("iOS Designer", "1.0")]
        partial void CloseButton_TouchUpInside(UIKit.UIButton sender);


        [Action("RepeatEveryCounterDecreaseButton_TouchUpInside:"), GeneratedCode("iOS Designer", "1.0")]
        partial void RepeatEveryCounterDecreaseButton_TouchUpInside(UIKit.UIButton sender);


        [Action("RepeatEveryCounterIncreaseButton_TouchUpInside:"), GeneratedCode("iOS Designer", "1.0")]
        partial void RepeatEveryCounterIncreaseButton_TouchUpInside(UIKit.UIButton sender);


        [Action("RepeatOnButton_TouchUpInside:"), GeneratedCode("iOS Designer", "1.0")]
        partial void RepeatOnButton_TouchUpInside(UIKit.UIButton sender);


        [Action("SetMonthlyRecurrence_ValueChanged:"), GeneratedCode("iOS Designer", "1.0")]
        partial void SetMonthlyRecurrence_ValueChanged(UIKit.UISwitch sender);


        [Action("SetWeeklyRecurrence_ValueChanged:"), GeneratedCode("iOS Designer", "1.0")]
        partial void SetWeeklyRecurrence_ValueChanged(UIKit.UISwitch sender);


        [Action("SubmitButton_TouchUpInside:"), GeneratedCode("iOS Designer", "1.0")]
        partial void SubmitButton_TouchUpInside(UIKit.UIButton sender);


        //END OF OUTLETS AND ACTIONS

        void ReleaseDesignerOutlets()
        {
            // Each outlet is disposed and set to null. The null checks let this run more than
            // once, but any handler that touches an outlet afterwards will fail.
            if (cancelButton != null)
            {
                cancelButton.Dispose();
                cancelButton = null;
            }
            if (closeButton != null)
            {
                closeButton.Dispose();
                closeButton = null;
            }
            if (fridayCheckboxButton != null)
            {
                fridayCheckboxButton.Dispose();
                fridayCheckboxButton = null;
            }
            if (fridayLabel != null)
            {
                fridayLabel.Dispose();
                fridayLabel = null;
            }
            if (mondayCheckboxButton != null)
            {
                mondayCheckboxButton.Dispose();
                mondayCheckboxButton = null;
            }
            if (mondayLabel != null)
            {
                mondayLabel.Dispose();
                mondayLabel = null;
            }
            if (monthlyRecurrenceView != null)
            {
                monthlyRecurrenceView.Dispose();
                monthlyRecurrenceView = null;
            }
            if (monthlyRecurrenceViewHeightConstraint != null)
            {
                monthlyRecurrenceViewHeightConstraint.Dispose();
                monthlyRecurrenceViewHeightConstraint = null;
            }
            if (monthlyRepeatEveryMonthOnTextField != null)
            {
                monthlyRepeatEveryMonthOnTextField.Dispose();
                monthlyRepeatEveryMonthOnTextField = null;
            }
            if (monthlyRepeatOnTextField != null)
            {
                monthlyRepeatOnTextField.Dispose();
                monthlyRepeatOnTextField = null;
            }
            if (repeatEveryMonthOnValidationLabel != null)
            {
                repeatEveryMonthOnValidationLabel.Dispose();
                repeatEveryMonthOnValidationLabel = null;
            }
            if (repeatEveryTextfield != null)
            {
                repeatEveryTextfield.Dispose();
                repeatEveryTextfield = null;
            }
            if (repeatEveryWeekOnValidationLabel != null)
            {
                repeatEveryWeekOnValidationLabel.Dispose();
                repeatEveryWeekOnValidationLabel = null;
            }
            if (repeatEveryWeekTextField != null)
            {
                repeatEveryWeekTextField.Dispose();
                repeatEveryWeekTextField = null;
            }
            if (repeatOnValidationLabel != null)
            {
                repeatOnValidationLabel.Dispose();
                repeatOnValidationLabel = null;
            }
            if (saturdayCheckboxButton != null)
            {
                saturdayCheckboxButton.Dispose();
                saturdayCheckboxButton = null;
            }
            if (saturdayLabel != null)
            {
                saturdayLabel.Dispose();
                saturdayLabel = null;
            }
            if (scrollView != null)
            {
                scrollView.Dispose();
                scrollView = null;
            }
            if (scrollViewSubView != null)
            {
                scrollViewSubView.Dispose();
                scrollViewSubView = null;
            }
            if (setMonthlyRecurrenceSwitch != null)
            {
                setMonthlyRecurrenceSwitch.Dispose();
                setMonthlyRecurrenceSwitch = null;
            }
            if (setWeeklyRecurrenceSwitch != null)
            {
                setWeeklyRecurrenceSwitch.Dispose();
                setWeeklyRecurrenceSwitch = null;
            }
            if (submitButton != null)
            {
                submitButton.Dispose();
                submitButton = null;
            }
            if (sundayCheckboxButton != null)
            {
                sundayCheckboxButton.Dispose();
                sundayCheckboxButton = null;
            }
            if (sundayLabel != null)
            {
                sundayLabel.Dispose();
                sundayLabel = null;
            }
            if (terminatedOnTextField != null)
            {
                terminatedOnTextField.Dispose();
                terminatedOnTextField = null;
            }
            if (terminatedOnView != null)
            {
                terminatedOnView.Dispose();
                terminatedOnView = null;
            }
            if (terminatedOnViewHeightConstraint != null)
            {
                terminatedOnViewHeightConstraint.Dispose();
                terminatedOnViewHeightConstraint = null;
            }
            if (thursdayCheckboxButton != null)
            {
                thursdayCheckboxButton.Dispose();
                thursdayCheckboxButton = null;
            }
            if (thursdayLabel != null)
            {
                thursdayLabel.Dispose();
                thursdayLabel = null;
            }
            if (tuesdayCheckboxButton != null)
            {
                tuesdayCheckboxButton.Dispose();
                tuesdayCheckboxButton = null;
            }
            if (tuesdayLabel != null)
            {
                tuesdayLabel.Dispose();
                tuesdayLabel = null;
            }
            if (wednesdayCheckboxButton != null)
            {
                wednesdayCheckboxButton.Dispose();
                wednesdayCheckboxButton = null;
            }
            if (wednesdayLabel != null)
            {
                wednesdayLabel.Dispose();
                wednesdayLabel = null;
            }
            if (weeklyRecurrenceView != null)
            {
                weeklyRecurrenceView.Dispose();
                weeklyRecurrenceView = null;
            }
            if (weeklyRecurrenceViewHeightConstraint != null)
            {
                weeklyRecurrenceViewHeightConstraint.Dispose();
                weeklyRecurrenceViewHeightConstraint = null;
            }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Used when the view is created from its nib with a native handle, which is the path that
        /// leads to AwakeFromNib.
        /// </summary>
        public SetCustomRecurrenceView(IntPtr handle) : base(handle) { }
        public SetCustomRecurrenceView()
        {

        }
        #endregion

        #region Methods
        /// <summary>
        /// CreatePickerViews must come first, because the lines after it attach handlers to
        /// datePickerView and monthlyRepeatEveryMonthOnPicker, which it creates.
        /// </summary>
        public override void AwakeFromNib()
        {
            CreatePickerViews();
            monthlyRepeatOnTextField.EditingDidBegin += DateButton_TouchUpInside;
            closeButton.TouchUpInside += CloseMultipleDatePickerViewButton_TouchUpInside;
            datePickerView.ValueChanged += OnDatePickerDismissedEventHandler;
            monthlyRepeatEveryMonthOnTextField.EditingDidBegin += MonthlyRepeatOnTextField_EditingDidBegin;
            monthlyRepeatEveryMonthOnPicker.Model = new MonthlyRepeatEveryMonthOnPickerModel(this, monthlyRepeatEveryMonthOnMonthsList);
            monthlyRepeatEveryMonthOnTextField.Dismissed += OnMonthlyRepeatEveryMonthOnTextDissmissedEventHandler;
            // The end-date field starts on today. Because Submit keeps only dates after UtcNow,
            // leaving this value unchanged sends no end date.
            terminatedOnTextField.TextField.Text = DateTime.Now.ToString(Constants.InProgressWorkOrdersFilterDateFormat);
            weeklyRecurrenceView.Hidden = false;
            terminatedOnView.Hidden = true;
            scrollView.Hidden = true;
            submitButton.Enabled = false;
            IsRecurringWeekly = true;
            SetRecurrenceViewHeight();
            // ShowSubmitButton on the next line recolours the button from the current switch
            // states, so this grey is only a starting value.
            submitButton.BackgroundColor = UIColor.FromRGB(209, 209, 209);
            ShowSubmitButton();
        }
        /// <summary>
        /// Closes the end-date panel, shows the backdrop and preselects a picker row that matches
        /// the field. If the text parses as a date, the row whose number equals that date's Day is
        /// chosen, for example the 15th picks row 14 ("15"). Otherwise the row whose text equals
        /// the field, ignoring case, is chosen, so "7" picks row 6. A list such as "1,15" matches
        /// no row, and the picker keeps its current row.
        /// </summary>
        private void MonthlyRepeatOnTextField_EditingDidBegin(object sender, EventArgs e)
        {
            // The first test holds whenever the panel exists, so this simply hides an open
            // end-date panel.
            if (multipleDateSelectionView?.Hidden != null && multipleDateSelectionView.Hidden == false)
            {
                multipleDateSelectionView.Hidden = true;
            }
            backGroundView.Hidden = false;
            if (DateTime.TryParse(monthlyRepeatEveryMonthOnTextField.TextField.Text, out _))
            {
                // The loop runs once per picker row, which is 31 rows for the model set in
                // AwakeFromNib.
                for (int i = 0; i < monthlyRepeatEveryMonthOnPicker.Model.GetRowsInComponent(monthlyRepeatEveryMonthOnPicker, 0); i++)
                {
                    DateTime scheduleSetByUserTime = Convert.ToDateTime(monthlyRepeatEveryMonthOnTextField.TextField.Text);
                    // Compares the parsed date's day with the row's string turned into an integer.
                    // The first match wins.
                    if (scheduleSetByUserTime.Day == Convert.ToInt32((monthlyRepeatEveryMonthOnPicker.Model as MonthlyRepeatEveryMonthOnPickerModel)?.MonthsList[i]))
                    {
                        monthlyRepeatEveryMonthOnPicker.Select(i, 0, true);
                        break;
                    }
                }
            }
            else
            {
                // select eneteredtext by user else 0 from picker
                nint row = (monthlyRepeatEveryMonthOnPicker.Model as MonthlyRepeatEveryMonthOnPickerModel).MonthsList.FindIndex(next => string.Equals(next, monthlyRepeatEveryMonthOnTextField.TextField.Text, StringComparison.OrdinalIgnoreCase));
                if (row >= 0)
                {
                    monthlyRepeatEveryMonthOnPicker.Select(row, 0, true);
                }
            }
        }

        /// <summary>
        /// Works as a toggle. When the date panel is hidden, it opens the panel and sets the picker
        /// from the end-date field, or from now if the field is empty. When the panel is open and
        /// the picked date is later than UtcNow, it writes that date back and closes the panel. A
        /// date that is not later leaves the panel open.
        /// </summary>
        private void DateButton_TouchUpInside(object sender, EventArgs e)
        {
            // Ends editing first so the keyboard is dismissed before the panel is shown.
            this.EndEditing(true);

            if (datePickerView.Hidden == null || multipleDateSelectionView.Hidden == true)
            {
                backGroundView.Hidden = false;
                multipleDateSelectionView.Hidden = false;

                if (terminatedOnTextField.TextField.Text != String.Empty)
                {
                    // Convert.ToDateTime uses the current culture and throws a FormatException
                    // when the field text is not a date.
                    DateTime setTerimatedDate = Convert.ToDateTime(terminatedOnTextField.TextField.Text);
                    // The field's clock time is marked as UTC without shifting it, so the date
                    // shown in the field is the one the picker opens on.
                    datePickerView.SetDate(ConvertUTCDateTimeToNSDate(setTerimatedDate), false);
                }
                else
                {
                    datePickerView.SetDate(ConvertDateTimeToNSDate(DateTime.UtcNow), true);
                }
            }
            else if (datePickerView.Date.ToDateTime() > DateTime.UtcNow)
            {
                terminatedOnTextField.TextField.Text = datePickerView.Date.ToDateTime().ToString(Constants.InProgressWorkOrdersFilterDateFormat);
                backGroundView.Hidden = true;
                multipleDateSelectionView.Hidden = true;
            }
        }
        /// <summary>
        /// Closes the panel and backdrop without touching the end-date field.
        /// </summary>
        private void CloseMultipleDatePickerViewButton_TouchUpInside(object sender, EventArgs e)
        {
            backGroundView.Hidden = true;
            multipleDateSelectionView.Hidden = true;
        }
        /// <summary>
        /// Runs on every picker change. As soon as the user scrolls to a date later than UtcNow,
        /// the field takes that date and the panel closes. Earlier dates are ignored, and the field
        /// keeps its old text.
        /// </summary>
        private void OnDatePickerDismissedEventHandler(object sender, EventArgs e)
        {

            if (datePickerView.Date.ToDateTime() > DateTime.UtcNow)
            {
                terminatedOnTextField.TextField.Text = datePickerView.Date.ToDateTime().ToString(Constants.InProgressWorkOrdersFilterDateFormat);
                // hide date picker view
                backGroundView.Hidden = true;
                multipleDateSelectionView.Hidden = true;
            }
        }
        private void OnMonthlyRepeatEveryMonthOnTextDissmissedEventHandler(object sender, EventArgs e)
        {
            // The selected row goes through selectedRepeatEveryMonthOnDateList, so with the
            // default list the row showing "5" passes 4, and the row showing "1" passes 0.
            SetMonthlyRepeatOnSelection(selectedRepeatEveryMonthOnDateList[(int)monthlyRepeatEveryMonthOnPicker.SelectedRowInComponent(0)]);
        }
        /// <summary>
        /// A value of 0 writes a month and year: next month when the saved start day is earlier
        /// than today's day, otherwise this month. For example, with start day 3 and today the
        /// 20th, the result is next month. With no saved data, the start day is MinValue's 1, so
        /// any day but the 1st gives next month. Any other value applies ChangeMonth to the field's
        /// date, or to now when the field is empty.
        /// </summary>
        private void SetMonthlyRepeatOnSelection(int selectedMonth)
        {
            DateTime scheduledWorkOrderStartDate;
            scheduledWorkOrderStartDate = savedWorkOrderRecurringData?.StartOn ?? DateTime.MinValue;
            if (monthlyRepeatEveryMonthOnTextField.TextField.Text != String.Empty)
            {
                if (selectedMonth == 0 && scheduledWorkOrderStartDate.Day < DateTime.Now.Day)
                {
                    monthlyRepeatEveryMonthOnTextField.TextField.Text = DateTime.Now.AddMonths(1).ToString(Constants.MonthYearFormat);
                }
                else if (selectedMonth == 0)
                {
                    monthlyRepeatEveryMonthOnTextField.TextField.Text = DateTime.Now.ToString(Constants.MonthYearFormat);
                }
                else
                {
                    // Convert.ToDateTime throws if the field holds text that is not a date.
                    DateTime timeString = Convert.ToDateTime(monthlyRepeatEveryMonthOnTextField.TextField.Text);
                    monthlyRepeatEveryMonthOnTextField.TextField.Text = timeString.ChangeMonth(selectedMonth).ToString(Constants.InProgressWorkOrdersFilterDateFormat);
                }
            }
            else if (selectedMonth != 0)
            {
                monthlyRepeatEveryMonthOnTextField.TextField.Text = DateTime.Now.ChangeMonth(selectedMonth).ToString(Constants.InProgressWorkOrdersFilterDateFormat);
            }
            else
            {
                monthlyRepeatEveryMonthOnTextField.TextField.Text = DateTime.Now.ToString(Constants.MonthYearFormat);
            }
        }

        /// <summary>
        /// Keeps the saved flag and data, refreshes the validation labels and loads the saved end
        /// date. It then shows the end-date section only when the saved data has a TerminateOn, and
        /// reapplies the section heights.
        /// </summary>
        public void UpdateRecurringUI(bool isRecurringWeekly, bool isRecurringMonthly, WorkOrderEditRecurrenceModel workOrderDetailRecurrence = null)
        {
            IsRecurringWeeklySavedValue = isRecurringWeekly;
            savedWorkOrderRecurringData = workOrderDetailRecurrence;

            menuValidation();

            if (workOrderDetailRecurrence?.TerminateOn != null)
            {
                terminatedOnTextField.TextField.Text = workOrderDetailRecurrence.TerminateOn.TrimmingTime();
            }
            // Hiding the section clears the end-date field, so a null TerminateOn leaves it empty.
            ShowTerminatedView(workOrderDetailRecurrence?.TerminateOn != null);

            SetRecurrenceViewHeight();
            SetViewConstraints();
        }
        /// <summary>
        /// Each view's own height constraint goes on and off with it. recurringViewHeightConstraint
        /// keeps whichever constraint was assigned first (the ??), which ResetForm and
        /// SetRecurrenceViewHeight turn on.
        /// </summary>
        private void ShowWeeklyRecurringView(bool show)
        {
            // Setting On from code does not raise ValueChanged in UIKit, so this does not run
            // SetWeeklyRecurrence_ValueChanged again.
            if (show)
            {
                //Weekly Recurrence
                setWeeklyRecurrenceSwitch.On = true;
                recurringViewHeightConstraint = recurringViewHeightConstraint ?? weeklyRecurrenceViewHeightConstraint;
            }
            weeklyRecurrenceView.Hidden = !show;
            weeklyRecurrenceViewHeightConstraint?.SetActive(show);
        }
        /// <summary>
        /// Showing this section resets the months field to "1" (monthsList[0]) and empties the day
        /// list. Any loaded values must therefore be written after this call, as ShowRecurrenceView
        /// does. Hiding it also switches the monthly switch off.
        /// </summary>
        private void ShowMonthlyRecurringView(bool show)
        {
            if (show)
            {
                monthlyRecurrenceView.Hidden = false;
                setMonthlyRecurrenceSwitch.On = true;
                recurringViewHeightConstraint = recurringViewHeightConstraint ?? monthlyRecurrenceViewHeightConstraint;
                monthlyRecurrenceView.Hidden = false;
                monthlyRepeatOnTextField.TextField.Text = monthsList[0];
                monthlyRepeatEveryMonthOnTextField.TextField.Text = String.Empty;
            }
            else
            {
                monthlyRecurrenceView.Hidden = true;
                setMonthlyRecurrenceSwitch.On = false;
                monthlyRecurrenceViewHeightConstraint?.SetActive(false);
                monthlyRecurrenceView.Hidden = true;
            }
            // Both branches already match this state. This final call leaves the section's height
            // constraint active exactly when the section is shown.
            monthlyRecurrenceViewHeightConstraint?.SetActive(show);
        }

        /// <summary>
        /// Showing the section refreshes the Submit button. Hiding it also clears the end-date
        /// text, so a later Submit sends no end date.
        /// </summary>
        private void ShowTerminatedView(bool show)
        {
            if (show)
            {
                terminatedOnView.Hidden = false;
                terminatedOnViewHeightConstraint?.SetActive(true);
                ShowSubmitButton();
            }
            else
            {
                terminatedOnView.Hidden = true;
                terminatedOnViewHeightConstraint?.SetActive(false);
                terminatedOnTextField.TextField.Text = String.Empty;
            }
        }
        /// <summary>
        /// Returns every section to hidden, turns both switches off, empties all fields and
        /// deselects the day buttons, so nothing from an earlier opening carries over.
        /// </summary>
        private void ResetForm()
        {
            scrollView.ScrollToTop();
            weeklyRecurrenceView.Hidden = true;
            terminatedOnView.Hidden = true;
            monthlyRecurrenceView.Hidden = true;
            // Turns on the single retained constraint. Its Constant becomes 0 for a hidden section
            // the next time SetViewConstraints runs.
            recurringViewHeightConstraint?.SetActive(true);
            repeatEveryTextfield.Text = String.Empty;
            repeatEveryWeekTextField.TextField.Text = String.Empty;
            // Sets the weeks field's placeholder from the app's localized "WEEKS_LABEL_STRING"
            // resource.
            repeatEveryWeekTextField.Placeholder = NSBundle.MainBundle.LocalizedString("WEEKS_LABEL_STRING", null);
            terminatedOnTextField.TextField.Text = String.Empty;
            setMonthlyRecurrenceSwitch.On = false;
            setWeeklyRecurrenceSwitch.On = false;

            monthlyRepeatEveryMonthOnTextField.TextField.Text = String.Empty;
            monthlyRepeatOnTextField.TextField.Text = String.Empty;
            weeklyRecurrenceView.Hidden = true;
            monthlyRecurrenceView.Hidden = true;
            terminatedOnView.Hidden = true;
            repeatEveryTextfield.Text = String.Empty;
            repeatEveryWeekTextField.TextField.Text = String.Empty;
            terminatedOnTextField.TextField.Text = String.Empty;
            // The foreach casts each direct subview to UIButton. This relies on every child of
            // weeklyRecurrenceView being a button, because any other view would throw an invalid
            // cast.
            foreach (UIButton button in weeklyRecurrenceView.Subviews)
            {
                button.Selected = false;
            }
        }

        /// <summary>
        /// Restores the three heights from Constants, turns on the retained constraint and applies
        /// the heights to the sections that are currently visible.
        /// </summary>
        private void SetRecurrenceViewHeight()
        {
            recurringWeeklyViewHeight = Constants.WeeklyRecurringViewHeight;
            recurringMonthlyViewHeight = Constants.MonthlyRecurringViewHeight;
            terminateRecurringViewHeight = Constants.TerminateRecurringViewHeight;
            recurringViewHeightConstraint?.SetActive(true);
            SetViewConstraints();
        }

        /// <summary>
        /// The schedule the panel holds once submitted: weekly days and every N weeks, or monthly days
        /// and every N months, with the end date; null until then.
        /// </summary>
        public WorkOrderAddRecurrenceModel RecurrenceModel { get; set; }

        public UIPageControl introPageControl { get; } = new UIPageControl();

        /// <summary>
        /// Returns the scrollView outlet. The ScrollView property above is a separate member that
        /// stays null.
        /// </summary>
        public UIScrollView IntroScrollView => scrollView;

        /// <summary>
        /// Builds a new list of "1" to "12" on each read. Item [0], "1", is the default number of
        /// months.
        /// </summary>
        List<string> monthsList => Enumerable.Range(1, 12).Select(month => month.ToString()).ToList();

        /// <summary>
        /// The views no outlet holds: the end-date picker, the month picker and their panel.
        /// </summary>
        void CreatePickerViews()
        {
            // Date mode only, so the picked value has no time the user chooses.
            datePickerView = new UIDatePicker { Mode = UIDatePickerMode.Date };
            monthlyRepeatEveryMonthOnPicker = new UIPickerView();
            // Row i shows i+1 here, while the list below yields i. The number handed to
            // SetMonthlyRepeatOnSelection is therefore one less than the number shown.
            monthlyRepeatEveryMonthOnMonthsList = Enumerable.Range(1, 31).Select(day => day.ToString()).ToList();
            selectedRepeatEveryMonthOnDateList = Enumerable.Range(0, 31).ToList();
            // Both are created hidden. Being added last, they sit above the view's other subviews.
            backGroundView = new UIView { Hidden = true };
            multipleDateSelectionView = new UIView { Hidden = true };
            multipleDateSelectionView.AddSubview(datePickerView);
            AddSubview(backGroundView);
            AddSubview(multipleDateSelectionView);
            // Each picker replaces the keyboard for its field.
            monthlyRepeatEveryMonthOnTextField.InputView = monthlyRepeatEveryMonthOnPicker;
            terminatedOnTextField.InputView = datePickerView;
            // Code-level hooks, so that flipping a switch always reaches the matching partial
            // handler.
            setWeeklyRecurrenceSwitch.ValueChanged += (sender, e) => SetWeeklyRecurrence_ValueChanged(setWeeklyRecurrenceSwitch);
            setMonthlyRecurrenceSwitch.ValueChanged += (sender, e) => SetMonthlyRecurrence_ValueChanged(setMonthlyRecurrenceSwitch);
            // Every edit of the month fields or the weeks field rechecks whether Submit can be
            // enabled.
            monthlyRepeatOnTextField.EditingChanged += (sender, e) => ShowSubmitButton();
            monthlyRepeatEveryMonthOnTextField.EditingChanged += (sender, e) => ShowSubmitButton();
            repeatEveryTextfield.EditingChanged += (sender, e) => ShowSubmitButton();
            foreach (var dayButton in DayButtons)
            {
                // Each tap toggles the button's Selected state, which is the only place the chosen
                // weekdays are stored.
                dayButton.TouchUpInside += (sender, e) => RepeatOnButton_TouchUpInside(dayButton);
            }
        }

        /// <summary>
        /// Ordered Sunday to Saturday, matching the days array in ShowRecurrenceView, so index 0 is
        /// Sunday. A new array is built on each read.
        /// </summary>
        UIButton[] DayButtons => new[] { sundayCheckboxButton, mondayCheckboxButton, tuesdayCheckboxButton, wednesdayCheckboxButton, thursdayCheckboxButton, fridayCheckboxButton, saturdayCheckboxButton };

        /// <summary>
        /// Opens the panel over the screen with the schedule given, or empty.
        /// </summary>
        public UIView ShowRecurrenceView(WorkOrderAddRecurrenceModel recurrence, nfloat width, nfloat height)
        {
            // The panel fills the lower two-thirds of the given area. A height of 900 gives y =
            // 300 and a panel height of 600.
            Frame = new CGRect(0, height / 3, width, height * 2 / 3);
            ResetForm();
            if (recurrence != null)
            {
                // Only the Weekly frequency value counts as weekly; any other Frequency loads as
                // monthly.
                var weekly = recurrence.Frequency == (int)global::WorkOrder.Constants.AppConstants.WorkorderRecurringFrequency.Weekly;
                var days = new[] { recurrence.IsSunday, recurrence.IsMonday, recurrence.IsTuesday, recurrence.IsWednesday, recurrence.IsThursday, recurrence.IsFriday, recurrence.IsSaturday };
                for (int day = 0; day < days.Length; day++)
                {
                    DayButtons[day].Selected = days[day];
                }
                // A null RepeatEveryNWeek leaves the weeks field empty.
                repeatEveryTextfield.Text = recurrence.RepeatEveryNWeek?.ToString() ?? string.Empty;
                // These two calls must come before the field assignments below, because showing
                // the monthly section overwrites both month fields.
                ShowWeeklyRecurringView(weekly);
                ShowMonthlyRecurringView(!weekly);
                monthlyRepeatOnTextField.TextField.Text = recurrence.RepeatEveryNMonth ?? string.Empty;
                // A list such as [1, 15] becomes "1,15", which MonthDays parses back. A null list
                // becomes an empty field.
                monthlyRepeatEveryMonthOnTextField.TextField.Text = string.Join(",", recurrence.RepeatEveryMonthOn ?? new List<int>());
                IsRecurringWeekly = weekly;
                // The end date is written after this call, because hiding the section clears the
                // field.
                ShowTerminatedView(recurrence.TerminateOn != null);
                if (recurrence.TerminateOn != null)
                {
                    terminatedOnTextField.TextField.Text = recurrence.TerminateOn.Value.ToString(Constants.InProgressWorkOrdersFilterDateFormat);
                }
            }
            Hidden = false;
            // Recomputes Submit from whatever the loaded schedule left in the form.
            ShowSubmitButton();
            return this;
        }

        /// <summary>
        /// Only hides the panel. RecurrenceModel is kept, and no event is raised.
        /// </summary>
        public void HideRecurrenceView()
        {
            Hidden = true;
        }

        /// <summary>
        /// Submit is enabled once the weekly schedule has a day and a number of weeks, or the monthly one
        /// a number of months and a day of the month.
        /// </summary>
        private void ShowSubmitButton()
        {
            submitButton.Enabled = IsScheduleComplete();
            submitButton.BackgroundColor = submitButton.Enabled ? Helpers.Colors.BlueButtonColor : UIColor.FromRGB(209, 209, 209);
        }

        /// <summary>
        /// Weekly is tested first, so if both switches were on, the weekly rules would apply. For
        /// example, weekly on with Monday selected and "2" weeks gives true, while "0" weeks gives
        /// false. Both switches off always gives false.
        /// </summary>
        bool IsScheduleComplete()
        {
            if (setWeeklyRecurrenceSwitch.On)
            {
                return DayButtons.Any(button => button.Selected) && repeatEveryTextfield.Text.ToInteger() > 0;
            }
            if (setMonthlyRecurrenceSwitch.On)
            {
                return monthlyRepeatOnTextField.TextField.Text.ToInteger() > 0 && MonthDays().Count > 0;
            }
            return false;
        }

        List<int> MonthDays()
        {
            // "1, 15,40" gives [1, 15], since each item is trimmed and values outside 1..31 are
            // dropped. Duplicates are kept, so "5,5" gives [5, 5].
            return monthlyRepeatEveryMonthOnTextField.TextField.Text.Split(',').Select(day => day.Trim().ToInteger()).Where(day => day >= 1 && day <= 31).ToList();
        }

        /// <summary>
        /// Shows each section's validation message when its part of the schedule is missing.
        /// </summary>
        private void menuValidation()
        {
            // Each label is empty when its switch is off or its part is filled. No label covers
            // the number of months, which only IsScheduleComplete checks.
            repeatOnValidationLabel.Text = setWeeklyRecurrenceSwitch.On && !DayButtons.Any(button => button.Selected) ? global::WorkOrder.Constants.AppConstants.WeeklyRecurrenceRepeatOnValidationMessage : string.Empty;
            repeatEveryWeekOnValidationLabel.Text = setWeeklyRecurrenceSwitch.On && repeatEveryTextfield.Text.ToInteger() < 1 ? global::WorkOrder.Constants.AppConstants.WeeklyRecurrenceRepeatEveryValidationMessage : string.Empty;
            repeatEveryMonthOnValidationLabel.Text = setMonthlyRecurrenceSwitch.On && MonthDays().Count == 0 ? global::WorkOrder.Constants.AppConstants.MonthlyRecurrenceRepeatOnValidationMessage : string.Empty;
        }

        /// <summary>
        /// Height rule: a hidden section gets 0, and a visible one gets its stored height. These
        /// three constraints must be set, because there are no null checks here.
        /// </summary>
        private void SetViewConstraints()
        {
            weeklyRecurrenceViewHeightConstraint.Constant = weeklyRecurrenceView.Hidden ? 0 : recurringWeeklyViewHeight;
            monthlyRecurrenceViewHeightConstraint.Constant = monthlyRecurrenceView.Hidden ? 0 : recurringMonthlyViewHeight;
            terminatedOnViewHeightConstraint.Constant = terminatedOnView.Hidden ? 0 : terminateRecurringViewHeight;
        }

        private NSDate ConvertUTCDateTimeToNSDate(DateTime date)
        {
            // SpecifyKind marks the value as UTC without shifting the clock, so 10:00 stays 10:00
            // UTC.
            return (NSDate)DateTime.SpecifyKind(date, DateTimeKind.Utc);
        }

        /// <summary>
        /// Keeps the DateTime's own Kind; it is called with DateTime.UtcNow.
        /// </summary>
        private NSDate ConvertDateTimeToNSDate(DateTime date)
        {
            return (NSDate)date;
        }

        /// <summary>
        /// Turning the weekly switch on hides the monthly section and switches it off, sets the
        /// weeks field to 1 when it holds less than 1, and shows the end-date section. Turning it
        /// off also hides the end-date section, which clears its date.
        /// </summary>
        partial void SetWeeklyRecurrence_ValueChanged(UISwitch sender)
        {
            var on = setWeeklyRecurrenceSwitch.On;
            IsRecurringWeekly = on;
            ShowMonthlyRecurringView(false);
            ShowWeeklyRecurringView(on);
            if (on && repeatEveryTextfield.Text.ToInteger() < 1)
            {
                repeatEveryTextfield.Text = "1";
            }
            ShowTerminatedView(on);
            SetViewConstraints();
            ShowSubmitButton();
        }

        partial void SetMonthlyRecurrence_ValueChanged(UISwitch sender)
        {
            var on = setMonthlyRecurrenceSwitch.On;
            // Read before the weekly switch is forced off below. Because the weekly handler turns
            // monthly off, monthly was on only while weekly was off.
            IsRecurringWeekly = !on && setWeeklyRecurrenceSwitch.On;
            ShowWeeklyRecurringView(false);
            setWeeklyRecurrenceSwitch.On = false;
            // The weekly section is always closed here, so turning monthly off leaves neither
            // section shown and Submit disabled.
            ShowMonthlyRecurringView(on);
            ShowTerminatedView(on);
            SetViewConstraints();
            ShowSubmitButton();
        }

        /// <summary>
        /// Toggles the tapped day, then refreshes the validation labels and Submit. A day can be
        /// turned off again with a second tap.
        /// </summary>
        partial void RepeatOnButton_TouchUpInside(UIButton sender)
        {
            sender.Selected = !sender.Selected;
            menuValidation();
            ShowSubmitButton();
        }

        partial void RepeatEveryCounterIncreaseButton_TouchUpInside(UIButton sender)
        {
            // Adds one with no upper limit, so "3" becomes "4".
            repeatEveryTextfield.Text = (repeatEveryTextfield.Text.ToInteger() + 1).ToString();
            ShowSubmitButton();
        }

        partial void RepeatEveryCounterDecreaseButton_TouchUpInside(UIButton sender)
        {
            // Never goes below 1, so "1" stays "1" and "0" becomes "1".
            repeatEveryTextfield.Text = Math.Max(1, repeatEveryTextfield.Text.ToInteger() - 1).ToString();
            ShowSubmitButton();
        }

        /// <summary>
        /// Keeps the schedule as the model sent with the work order, and tells the screen. An end date that is
        /// not after now (the field starts on today) is no end date, as the date picker takes none.
        /// </summary>
        partial void SubmitButton_TouchUpInside(UIButton sender)
        {
            // The labels are refreshed even when Submit returns early, so the user can see what is
            // missing.
            menuValidation();
            if (!IsScheduleComplete())
            {
                // An incomplete schedule leaves the panel open and raises no event.
                return;
            }
            DateTime terminateOn;
            var recurrence = new WorkOrderAddRecurrenceModel
            {
                TerminateOn = DateTime.TryParseExact(terminatedOnTextField.TextField.Text, Constants.InProgressWorkOrdersFilterDateFormat, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out terminateOn) && terminateOn > DateTime.UtcNow ? terminateOn : (DateTime?)null
            };
            // The monthly branch below runs only with the monthly switch on, because
            // IsScheduleComplete is false when both switches are off.
            if (setWeeklyRecurrenceSwitch.On)
            {
                recurrence.Frequency = (int)global::WorkOrder.Constants.AppConstants.WorkorderRecurringFrequency.Weekly;
                recurrence.IsSunday = sundayCheckboxButton.Selected;
                recurrence.IsMonday = mondayCheckboxButton.Selected;
                recurrence.IsTuesday = tuesdayCheckboxButton.Selected;
                recurrence.IsWednesday = wednesdayCheckboxButton.Selected;
                recurrence.IsThursday = thursdayCheckboxButton.Selected;
                recurrence.IsFriday = fridayCheckboxButton.Selected;
                recurrence.IsSaturday = saturdayCheckboxButton.Selected;
                // A weekly schedule sets only the weekday flags and the number of weeks; the
                // monthly fields keep their defaults.
                recurrence.RepeatEveryNWeek = repeatEveryTextfield.Text.ToInteger();
            }
            else
            {
                recurrence.Frequency = (int)global::WorkOrder.Constants.AppConstants.WorkorderRecurringFrequency.Monthly;
                // Days are taken through the same 1..31 filter that enabled Submit, so the list is
                // never empty here.
                recurrence.RepeatEveryMonthOn = MonthDays();
                // Stored as text, passed through ToInteger, so "3" becomes "3".
                recurrence.RepeatEveryNMonth = monthlyRepeatOnTextField.TextField.Text.ToInteger().ToString();
            }
            // The model is stored before the event, so SubmitCustomRecurrence handlers can read
            // it.
            RecurrenceModel = recurrence;
            Hidden = true;
            SubmitCustomRecurrence?.Invoke(this, EventArgs.Empty);
        }

        partial void CancelButton_TouchUpInside(UIButton sender)
        {
            // Cancel drops any earlier submitted schedule before telling the screen to close the
            // panel.
            RecurrenceModel = null;
            Hidden = true;
            CloseRecurrenceView?.Invoke(this, EventArgs.Empty);
        }

        partial void CloseButton_TouchUpInside(UIButton sender)
        {
            // Behaves the same as Cancel: the model is cleared, the panel is hidden, and
            // CloseRecurrenceView is raised.
            RecurrenceModel = null;
            Hidden = true;
            CloseRecurrenceView?.Invoke(this, EventArgs.Empty);
        }
        #endregion

    }
}
