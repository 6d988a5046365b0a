/*
 * Lets a user fill in and submit a new work order. Initialize loads facilities and categories, and
 * the priority list is fixed in code. Picking a facility fetches that facility's assignees and
 * units, and the assignee, follower and watcher choices are built from those. The facility,
 * category, unit, assignee and follower lists get a placeholder row at index 0 when they are
 * bound, and the priority list starts with one, so spinner positions index straight into the
 * lists, both in OnItemSelected and when the API model is built. The recurrence, notification and
 * watcher settings are edited in popups; their results are kept in fields and are read only when
 * the order is created or previewed. Create uploads each added photo, posts a WorkOrderAddApiModel
 * and opens the details screen, while preview turns the same kind of model into JSON for another
 * screen; on network failures the form is replaced by a no-connection or error layout whose retry
 * buttons resubmit or reload depending on workOrderAdded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.CardView.Widget;
using Google.Android.Material.TextField;
using Java.Lang;
using Newtonsoft.Json;
using WorkOrder.Constants;
using WorkOrder.Droid.Adapters;
using WorkOrder.Droid.Helpers;
using WorkOrder.Helpers;
using WorkOrder.Models;
using static Android.App.DatePickerDialog;
using static Android.Widget.AdapterView;
using static Android.Widget.CompoundButton;

namespace WorkOrder.Droid.Activities
{
    /// <summary>
    /// Portrait-only screen that acts as its own spinner selection listener and touch listener. The
    /// facility, unit, assignee, follower, priority and category spinners report to OnItemSelected.
    /// The recurring and repeat-on spinners use ItemSelected event handlers instead. OnTouch is set
    /// on five spinners so the keyboard closes before they open.
    /// </summary>
    [Activity(Label = "Add Work Order", Theme = "@style/AppTheme.NoActionBar", MainLauncher = false, ScreenOrientation = ScreenOrientation.Portrait)]
    public class AddWorkOrderActivity : BaseActivity, IOnItemSelectedListener, View.IOnTouchListener
    {
        /// <summary>
        /// Tapping this card opens the add-photo popup through CrdWorkOrderAdd_Click, which
        /// OnResume attaches and OnPause removes.
        /// </summary>
        private CardView crdWorkOrderAdd;
        private CardView crdWorkOrderPhotoFirst;
        private CardView crdWorkOrderPhotoSecond;
        private CardView crdWorkOrderPhotoThird;
        private CardView crdWorkOrderPhotoFourth;
        private CardView crdWorkOrderPhotoFifth;

        /// <summary>
        /// Photos added but not yet uploaded. Each entry carries only the local path in
        /// OriginalFileName, and its position matches the thumbnail row at the same index in
        /// lnrAddPhotos. Create uploads from these paths, while preview passes the list on
        /// unchanged.
        /// </summary>
        private List<SendAddedPhoto> FilesToUpload = new List<SendAddedPhoto>();
        /// <summary>
        /// Replaced with a new list at the start of every create attempt, so a retry does not send
        /// images twice. UploadPhotos appends one entry per successful upload, holding the server
        /// id, file name and URL, and the list becomes the model's Photos.
        /// </summary>
        private List<SendAddedPhoto> uploadedImages = new List<SendAddedPhoto>();

        /// <summary>
        /// Cross button at the top of the recurring popup; it closes the popup through
        /// RecurringCancelBtnClick and leaves the saved recurrence values as they are.
        /// </summary>
        private ImageButton recurssingCrossBtn;
        /// <summary>
        /// Toolbar cancel button; it finishes the activity directly rather than going through
        /// OnBackPressed, which the navigation icon uses.
        /// </summary>
        private Button cancelOnToolbar;

        /// <summary>
        /// The chosen item lives in the spinner position. Create and preview read these positions,
        /// not the edit text contents, to pick the facility, unit, category, assignee and follower
        /// ids; priority is the one value read back from its edit text.
        /// </summary>
        private Spinner spnFacility;
        private Spinner spnUnit;
        private Spinner spnAssignTo;
        private Spinner spnPriority;
        private Spinner spnCategory;
        /// <summary>
        /// Bound to AppConstants.SetAsRecurringList and reported to RecurringItemSelected rather
        /// than OnItemSelected, which is why it has no case in that switch.
        /// </summary>
        private Spinner spnRecurring;
        private Spinner spnFollowupAssignee;

        /// <summary>
        /// Facility, unit, priority and category edit texts are disabled in OnCreate and only
        /// display what OnItemSelected copies from the spinners. Title and description take typed
        /// input and are validated on every text change.
        /// </summary>
        private AppCompatEditText editTextTitle;
        private AppCompatEditText editTextDescription;
        private AppCompatEditText editTextFacility;
        private AppCompatEditText editTextUnit;
        private AppCompatEditText editTextAssignTo;
        private AppCompatEditText editTextPriority;
        private AppCompatEditText editTextCategory;
        /// <summary>
        /// Holds the due date as text in the MM/dd/yyyy format. DueDateClick, create and preview
        /// all parse it back with ParseExact and that exact pattern, so anything written here must
        /// keep the same format.
        /// </summary>
        private AppCompatEditText editTextDueDate;
        /// <summary>
        /// Its text is compared with the custom entry of AppConstants.SetAsRecurringList to decide
        /// whether create and preview attach a recurrence.
        /// </summary>
        private AppCompatEditText editTextRecurring;
        private AppCompatEditText editTextNotification;
        /// <summary>
        /// Shows the chosen watchers as text built by EntryHelper.WatchersHelper; the ids that are
        /// sent come from selectedWatcherIdsList, not from this text.
        /// </summary>
        private AppCompatEditText editTextWatchers;
        private AppCompatEditText editTextFollowupAssignee;

        /// <summary>
        /// Inflated on the first tap of the add-photo card and reused after that, so its buttons
        /// keep the click handlers attached on that first tap.
        /// </summary>
        private View dialogViewAddPhoto;

        /// <summary>
        /// Set when the assignee fetch fails with a status other than 500. The error screen's retry
        /// button then fetches assignees again for assginePosition and clears the flag.
        /// </summary>
        private bool assigneTryAgain = false;

        /// <summary>
        /// Error holders for the form fields. OnItemSelected turns off the facility, unit, priority
        /// and category errors as soon as a choice is made, and the title and description errors
        /// follow their validators on each keystroke.
        /// </summary>
        private TextInputLayout textInputlayoutTitle, textInputlayoutDescription, textInputlayoutFacility, textInputlayoutUnit, textInputlayoutAssignTo, textInputlayoutPriority,textInputLayoutCategory;

        #region Recurring Popup Variables
        /// <summary>
        /// Inflated once in InitializeRecurringPopup and shown again for each custom selection, so
        /// the values in its inputs carry over from one opening to the next.
        /// </summary>
        private View dialogViewRecurringPopup;
        /// <summary>
        /// Root of the month-day grid popup. While it is non-null, the grid and its selected
        /// buttons are reused; setting it to null makes CreateRepeatEveryMonthCalender build a
        /// fresh grid with no days selected.
        /// </summary>
        private View dialogViewRecurringRepeatMonthPopup;
        /// <summary>
        /// Included layout shown in place of the form when there is no connection; OnCreate looks
        /// up its try-again button inside it.
        /// </summary>
        private View NoInternetConnectionIncludedLayout;
        private Button NoInternetTryAgainButton;
        private ScrollView ScrollViewAddWorkOrder;
        /// <summary>
        /// Included layout shown when the facility or assignee call fails with a status other than
        /// 500, or when the create call fails without a 400 message.
        /// </summary>
        private View SomethingWentWrongIncludedLayout;
        private Button SomethingWentWrongTryAgainButton;
        /// <summary>
        /// Inflated anew each time the notification popup opens, so its checkboxes start from the
        /// saved values and not from an older view.
        /// </summary>
        private View dialogViewNotificationPopup;
        private AndroidX.AppCompat.Widget.Toolbar toolbar;
        /// <summary>
        /// Facility spinner position kept together with assigneTryAgain, so the retry fetches
        /// assignees for the facility whose fetch failed.
        /// </summary>
        private int assginePosition = 0;

        /// <summary>
        /// Cast to int for WorkOrderRecurrence.Frequency: a weekly recurrence sends 2 and a monthly
        /// one sends 3.
        /// </summary>
        private enum frequency
        {
            None = 0,
            Weekly = 2,
            Monthly = 3
        }
        #endregion Recurring Popup Variables

        private Drawable initialForeground;
        /// <summary>
        /// Holds one thumbnail row per added photo, in the order the photos were added.
        /// </summary>
        private LinearLayout lnrAddPhotos;
        private LinearLayout parentLinearLayoutAddWorkOrder;
        private Button buttonCreateWO, buttonPreviewWO;
        private List<WorkOrderAddApiModel> _workOrderApiModel;
        /// <summary>
        /// Shows the photo count in brackets, for example "(2)" after two photos are added.
        /// AddImage and the delete handler rewrite it from noOfAddedPhotos.
        /// </summary>
        private TextView TextViewPhotoCount;

        /// <summary>
        /// Backing value for IsUnitMandatory; it is set through the property so the unit hint
        /// changes with it.
        /// </summary>
        private bool _isUnitMandatory;
        /// <summary>
        /// ValidateFields reads this to decide whether a unit is required. The null check lets the
        /// setter run even before OnCreate has found editTextUnit.
        /// </summary>
        public bool IsUnitMandatory
        {
            get { return _isUnitMandatory; }
            set
            {
                _isUnitMandatory = value;
                if (editTextUnit != null)
                {
                    editTextUnit.Hint = value ? "Unit*" : "Unit";
                }
            }
        }

        /// <summary>
        /// Facility list from Initialize. After SetFacilitySpinner it starts with the Id -1
        /// placeholder, so facility spinner positions index straight into it, including when the
        /// model is built.
        /// </summary>
        private List<AddWorkOrderFacilitiesList> ResponseForFacility = new List<AddWorkOrderFacilitiesList>();
        /// <summary>
        /// Replaced on every unit fetch, then stripped of "Default" units before SetUnitSpinner
        /// puts the "Select Unit" placeholder in front.
        /// </summary>
        private List<AddWorkOrderUnitsList> ResponseForUnit = new List<AddWorkOrderUnitsList>();
        /// <summary>
        /// Category list from Initialize. It stays null when the category call returns no data,
        /// which is why the category code checks for null before indexing it.
        /// </summary>
        private List<AddWorkOrderCategoriesList> addWorkOrderCategoryList = new List<AddWorkOrderCategoriesList>();
        /// <summary>
        /// After a facility fetch, this is the list object returned by the server, with the "Select
        /// Assignee" placeholder inserted at index 0 by SetAssignToSpinner.
        /// </summary>
        private List<AddWorkOrderAssigneesList> ResponseForAssignee = new List<AddWorkOrderAssigneesList>();
        /// <summary>
        /// Copy of the assignee data with its own "Select Follower" placeholder, so follower
        /// positions line up with this list and not with ResponseForAssignee.
        /// </summary>
        private List<AddWorkOrderAssigneesList> ResponseForFollwers = new List<AddWorkOrderAssigneesList>();
        /// <summary>
        /// Copy of the assignee data without the logged-in user and without a placeholder row. The
        /// watcher popup lists it, and EntryHelper.WatchersHelper turns the chosen ids into text
        /// from it.
        /// </summary>
        private List<AddWorkOrderAssigneesList> ResponseForWatchers = new List<AddWorkOrderAssigneesList>();

        #region Variables
        /// <summary>
        /// Root of the watcher popup, inflated again on each opening.
        /// </summary>
        private View watcherDialogPopup;
        /// <summary>
        /// Running photo count shown in TextViewPhotoCount. AddImage raises it and a thumbnail's
        /// delete button lowers it, in step with entries added to and removed from FilesToUpload.
        /// </summary>
        private int noOfAddedPhotos = 0;
        private bool userSelect;
        /// <summary>
        /// Reset at the start of AddWorkOrderAsync and set by any failed upload in UploadPhotos.
        /// When it is true after the order is created, a confirmation dialog appears before the
        /// details screen opens.
        /// </summary>
        private bool isImageUploadingFailed;
        /// <summary>
        /// Becomes true in CreateWorkOrder once validation and the follower check pass, and goes
        /// back to false at the start of the next attempt. Both retry handlers branch on it.
        /// </summary>
        private bool workOrderAdded;

        /// <summary>
        /// Weekly repeat count as text, with "0" meaning none. Typing is suppressed; the up and
        /// down buttons write counter into it.
        /// </summary>
        private EditText recurringRepeateDayEditText;
        /// <summary>
        /// Fixed "Week" label beside the count; InitializeRecurringPopup sets it and disables it.
        /// </summary>
        private EditText recurringRepeateWeekEditText;
        private ImageView recurringUpCountBtn;
        private ImageView recurringDownCountBtn;
        private Spinner recurringWeekDaySpinner;

        /// <summary>
        /// Weekday checkboxes of the recurring popup. Their states reach the model only after
        /// RecurringSubmitBtn_Click copies them into the matching *CheckoxValue fields.
        /// </summary>
        private CheckBox recurringSundayCheckbox;
        private CheckBox recurringMondayCheckbox;
        private CheckBox recurringtuesdayCheckbox;
        private CheckBox recurringWednesdayCheckbox;
        private CheckBox recurringThusdayCheckbox;
        private CheckBox recurringfridayCheckbox;
        private CheckBox recurringSaturdayCheckbox;

        /// <summary>
        /// Weekday labels. Green marks a checked day, and CheckBoxClick reads this colour to decide
        /// which way to toggle.
        /// </summary>
        private TextView recurringSundayTextView;
        private TextView recurringMondayTextView;
        private TextView recurringTuesdayTextView;
        private TextView recurringWednesdayTextView;
        private TextView recurringThusdayTextView;
        private TextView recurringFridayTextView;
        private TextView recurringSaturdayTextView;
        private TextView recurringTerminateTextView;
        /// <summary>
        /// End date of the recurrence. OnTerminateDateSelected writes it in the MMM dd,yyyy format,
        /// and it is parsed back with the same format on submit and when the picker opens.
        /// </summary>
        private EditText recurringTerminateEditTextView;
        /// <summary>
        /// The "repeat every N months" value, defaulting to "1". RepeatOnItemSelected fills it from
        /// spnRepeatOn, and submit saves it as repeatOnValue.
        /// </summary>
        private EditText recurringRepeatEveryMonthEditTextView;
        private Button recurringCancelButton;
        private Button recurringSubmitButton;
        private Button followUpCommentButton;

        /// <summary>
        /// Submit button of the recurring popup. It is made unclickable and drawn at half opacity
        /// while neither the weekly nor the monthly switch is on.
        /// </summary>
        private Button submitBtn;
        private Button cancelBtn;
        /// <summary>
        /// Weekly repeat count driven by the up and down buttons and kept between 0 and 50. Cancel,
        /// ResetWeeklyField and ResetAllRecurringField set it back to 0.
        /// </summary>
        private int counter = 0;
        private bool isMonthly = false;
        private bool isWeekly = false;

        /// <summary>
        /// Notification popup views, looked up again from each newly inflated popup in
        /// EditTextNotificationClick.
        /// </summary>
        private ImageButton notificationCrossBtn;
        private TextView notificationSendEmailTextView;
        private TextView notificationSendAppTextView;
        private TextView notificationSendWatchEmailTextView;
        private TextView notificationSendAppWatcherTextView;

        private CheckBox notificationSendEmailCheckbox, notificationSendAppCheckbox;
        private CheckBox notificationSendEmailWatcherCheckbox, notificationSendAppWatcherCheckbox;
        private ImageButton watcherPopupCancelBtn;
        /// <summary>
        /// Set when a facility is picked while connected, and cleared by the watcher popup once it
        /// has dropped the old watcher ids.
        /// </summary>
        private bool facilitychange;
        private ListView watcherTypeListView;
        /// <summary>
        /// Saved notification choices, all starting true. They are copied from the popup only when
        /// it is closed with its cross button, and go into the model as
        /// SendReadReceiptEmailNotifications, SendReadReceiptInAppNotifications,
        /// SendEmailNotificationsToWatchers and SendInAppNotificationsToWatchers, in the order of
        /// these four fields.
        /// </summary>
        private bool checkSendEmailCheckbox = true;
        private bool checkSendAppCheckbox = true;
        private bool checkSendEmailWatcherCheckbox = true;
        private bool checkAppWatcherCheckbox = true;
        /// <summary>
        /// Created the first time the watcher popup opens and kept after that; later openings give
        /// it fresh lists through UpdateWatcherList.
        /// </summary>
        private WatchersListAdapter watcherTypeListAdapter;
        /// <summary>
        /// Ids of the chosen watchers, sent as WatchersIds by create and preview. The watcher
        /// adapter receives this list. It is swapped for an empty one the first time the watcher
        /// popup opens after a facility change.
        /// </summary>
        public List<string> selectedWatcherIdsList = new List<string>();
        /// <summary>
        /// Create and preview read these switches to choose the recurrence frequency.
        /// </summary>
        private Switch switchButtonWeekly;
        private Switch switchButtonMonthly;
        /// <summary>
        /// Weekly and monthly input sections, shown or hidden together with their switches.
        /// terminateLayout holds the end-date input and is hidden when neither mode is on.
        /// </summary>
        private LinearLayout weeklyLinearLayout;
        private LinearLayout monthlyLinearLayout;
        private LinearLayout terminateLayout;

        string count;
        /// <summary>
        /// Saved copies from the last recurring submit, used to refill the popup and to build the
        /// model. repeatEveryNWeek is the weekly count text. repeatEveryMonth is the
        /// comma-separated day text, used only for validation and refilling, because the model
        /// takes the days from recurringMonthOfDayList.
        /// </summary>
        string repeatEveryNWeek;
        string repeatEveryMonth;
        /// <summary>
        /// Saved end date, or null when no end date was entered; sent as TerminateOn.
        /// </summary>
        DateTime? terminateDate;
        /// <summary>
        /// Saved weekday flags from the last submit; they become the model's IsSunday to IsSaturday
        /// values.
        /// </summary>
        bool sundayCheckoxValue;
        bool mondayCheckoxValue;
        bool tuesdayCheckoxValue;
        bool wednesdayCheckoxValue;
        bool thusdayCheckoxValue;
        bool fridayCheckoxValue;
        bool saturdayCheckoxValue;
        /// <summary>
        /// Decide which mode the popup reopens in. They start as weekly on and monthly off, and the
        /// switch handlers update them as modes are turned on or off.
        /// </summary>
        private bool lastWeeklyOpen = true;
        private bool lastMonthlyOpen;
        private bool firstTimeRecurringPopupOpen = false;

        /// <summary>
        /// Set in OnCreate and cleared the first time the notification popup opens, so that opening
        /// checks all four options instead of reading the saved values.
        /// </summary>
        private bool addWorkorderFirstTimeCall = false;

        /// <summary>
        /// Date the due-date picker opens on: today when the field is empty, otherwise the date
        /// already entered.
        /// </summary>
        private DateTime dateTimeNow;
        /// <summary>
        /// Same as dateTimeNow, but for the recurrence end-date picker.
        /// </summary>
        private DateTime recurringDateTimeNow;
        LinearLayout layout;
        View layout2;
        /// <summary>
        /// Error labels of the recurring popup. InitializeRecurringPopup sets their texts once;
        /// after that only their visibility changes.
        /// </summary>
        private TextView rpeatFrequenceyErrorTextView;
        private TextView rpeatOnErrorTextView;
        private TextView rpeatDayErrorTextView;
        /// <summary>
        /// Cross button of the month-day grid; it closes the grid and writes the chosen days into
        /// recurringEdittextRepeatOn.
        /// </summary>
        private Button recurringRepeatEveryMonthImageCrossButton;
        /// <summary>
        /// The last dialog built for each popup, kept so the popup's own buttons can dismiss it.
        /// </summary>
        AndroidX.AppCompat.App.AlertDialog recurringMonthOfDayAlertDialog;
        AndroidX.AppCompat.App.AlertDialog notificationAlertDialog;
        AndroidX.AppCompat.App.AlertDialog watchersAlertDialog;
        AndroidX.AppCompat.App.AlertDialog recurringAlertDialog;
        AndroidX.AppCompat.App.AlertDialog followupCommentAlertDialog;


        /// <summary>
        /// Shows the chosen month days as a sorted comma-separated list. Touching it opens the
        /// month-day grid, and monthly validation checks its text.
        /// </summary>
        private EditText recurringEdittextRepeatOn;
        /// <summary>
        /// Spinner of the numbers 1 to 12 from repeatOnList, feeding the "repeat every N months"
        /// field.
        /// </summary>
        Spinner spnRepeatOn;
        /// <summary>
        /// Saved "repeat every N months" text from the last submit. It is sent as
        /// RepeatEveryNMonth, or as an empty string when it was never set.
        /// </summary>
        string repeatOnValue;

        /// <summary>
        /// Follow-up instruction text, sent as FollowUpInstruction; empty text is sent as an empty
        /// string. OnCreate disables it, and OnItemSelected switches it on when a follower with a
        /// last name is picked.
        /// </summary>
        private EditText followUpCommentEditText;
        private TextView noteRequiredErrorMessage;
        /// <summary>
        /// Numbers 1 to 12, filled in OnCreate before InitializeRepeatOnSpinner binds them.
        /// </summary>
        List<int> repeatOnList = new List<int>();
        /// <summary>
        /// Disabled in InitializeRecurringPopup and given no soft keyboard.
        /// </summary>
        private EditText repeatMonthDayEditText;
        /// <summary>
        /// Days of the month picked in the grid. The list is sorted when the grid closes and sent
        /// as RepeatEveryMonthOn, and it is replaced by an empty list whenever the grid itself is
        /// discarded.
        /// </summary>
        List<int> recurringMonthOfDayList = new List<int>();


        private List<string> weekList = new List<string>
        {
            "Week"
        };

        /// <summary>
        /// Set when "does not repeat" is picked. The next SetCustomRecurringPopupOpen consumes it
        /// and then resets the popup instead of refilling it.
        /// </summary>
        private bool doesNotRepeatCall;
        #endregion

        /// <summary>
        /// Priority choices in spinner order, with the -1 placeholder first. OnItemSelected reads
        /// the label by position, and GetPriorityPosition maps the label in editTextPriority back
        /// to a number for the model.
        /// </summary>
        List<KeyValuePair<int, string>> Priority = new List<KeyValuePair<int, string>>
{
new KeyValuePair<int, string>(-1, "Select Priority"),
new KeyValuePair<int, string>(1, "Low"),
new KeyValuePair<int, string>(2, "Medium"),
new KeyValuePair<int, string>(3, "High")
};

        /// <summary>
        /// Called for every spinner that registers this activity as its listener. Position indexes
        /// straight into the list behind that spinner. Those lists hold a placeholder row at index
        /// 0, inserted by the Set*Spinner methods, so position 0 always means "nothing chosen".
        /// </summary>
        public void OnItemSelected(AdapterView parent, View view, int position, long id)
        {
            // The spinner's own text is made invisible; the selected value is shown in the
            // matching edit text that sits over it.
            if (parent.GetChildAt(0) is TextView textView)
                textView.SetTextColor(Android.Graphics.Color.Transparent);

            // parent.Id tells which spinner fired; spinners not listed here fall to the default
            // case and change nothing.
            switch (parent.Id)
            {
                case Resource.Id.spnFacility:
                    // Position indexes ResponseForFacility directly. For example, position 2 is
                    // the second real facility, because the placeholder sits at 0.
                    editTextFacility.Text = ResponseForFacility[position].Name;
                    // Clears the facility error as soon as any row is chosen, even the
                    // placeholder.
                    textInputlayoutFacility.ErrorEnabled = false;

                    // The placeholder's display name is turned back into an empty field, so checks
                    // elsewhere that look for empty text treat it as "not chosen".
                    if (editTextFacility.Text == "Select Facility")
                    {
                        editTextFacility.Text = string.Empty;
                    }

                    // With no connection, the dependent lists are not reloaded and the facility
                    // change stops here. Assignee, unit and watcher state stay as they were for
                    // the previous facility.
                    if (!CheckInternetConnection())
                    {
                        // Only the no-connection layout is made visible here; the form's scroll
                        // view is left visible, unlike the offline path in Initialize.
                        NoInternetConnectionIncludedLayout.Visibility = ViewStates.Visible;
                        return;
                    }

                    // Assignees and units are loaded per facility. Both calls are async void and
                    // run at the same time; each one toggles IsBusy on its own.
                    InitializeAssigneeSpinner(position);
                    InitializeUnitSpinner(position);
                    // Tells the watcher popup to drop earlier selections the next time it opens,
                    // because watcher ids belong to the previous facility.
                    facilitychange = true;
                    // The watcher text is cleared now, but the old ids stay in
                    // selectedWatcherIdsList until the watcher popup is next opened.
                    editTextWatchers.Text = string.Empty;
                    break;
                case Resource.Id.spnUnit:
                    // ResponseForUnit has "Select Unit" at index 0, so position 0 yields that
                    // placeholder name, which is cleared just below.
                    editTextUnit.Text = ResponseForUnit[position].Name;
                    // Clears the unit error as soon as a unit row is chosen.
                    textInputlayoutUnit.ErrorEnabled = false;
                    if (editTextUnit.Text == "Select Unit")
                    {
                        editTextUnit.Text = string.Empty;
                    }
                    break;
                case Resource.Id.spnAssignTo:
                    // A blank last name would leave a trailing space after the first name. It is
                    // left out so the placeholder text still matches exactly.
                    if (ResponseForAssignee[position]?.LastName == string.Empty)
                    {
                        editTextAssignTo.Text = ResponseForAssignee[position]?.FirstName;
                    }
                    else
                    {
                        editTextAssignTo.Text = ResponseForAssignee[position]?.FirstName + " " + ResponseForAssignee[position]?.LastName;
                    }
                    // Matches only the placeholder, because the branch above already dropped the
                    // trailing space for it.
                    if (editTextAssignTo.Text == "Select Assignee")
                    {
                        editTextAssignTo.Text = string.Empty;
                    }
                    break;
                case Resource.Id.spnFollowupAssignee:
                    // Any real follower enables the follow-up comment field. The placeholder
                    // branch below disables and clears it again.
                    if (ResponseForFollwers[position]?.LastName == string.Empty)
                    {
                        editTextFollowupAssignee.Text = ResponseForFollwers[position]?.FirstName;
                        followUpCommentEditText.Enabled = false;
                        ViewDisableHelper.EditTextFieldRemovGrayColor(followUpCommentEditText);
                        ViewDisableHelper.EditTextFieldEnable(followUpCommentEditText,null);
                        ViewDisableHelper.EditTextFieldResetRightLeftGrayImage(followUpCommentEditText,Resources);
                    }
                    else
                    {
                        editTextFollowupAssignee.Text = ResponseForFollwers[position]?.FirstName + " " + ResponseForFollwers[position]?.LastName;
                        followUpCommentEditText.Enabled = true;
                        ViewDisableHelper.EditTextFieldRemovGrayColor(followUpCommentEditText);
                        ViewDisableHelper.EditTextFieldEnable(followUpCommentEditText, null);
                        ViewDisableHelper.EditTextFieldResetRightLeftGrayImage(followUpCommentEditText, Resources);
                    }

                    if (editTextFollowupAssignee.Text == "Select Follower")
                    {
                        editTextFollowupAssignee.Text = string.Empty;
                        // Clearing the comment here stops a note typed for an earlier follower
                        // from staying in the field once no follower is chosen.
                        followUpCommentEditText.Enabled = false;
                        followUpCommentEditText.Text = string.Empty;
                        ViewDisableHelper.EditTextFieldSetGrayColor(followUpCommentEditText);
                        ViewDisableHelper.EditTextFieldDisable(followUpCommentEditText, null);
                        ViewDisableHelper.EditTextFieldRightLeftGrayImageChange(followUpCommentEditText, Resources);

                    }
                    break;

                case Resource.Id.spnPriority:
                    // Priority is indexed by spinner position, so position 0 gives "Select
                    // Priority".
                    editTextPriority.Text = Priority[position].Value;
                    textInputlayoutPriority.ErrorEnabled = false;

                    // Index 0 of AppConstants.PriorityList is the "nothing chosen" entry, so
                    // matching it clears the field.
                    if (editTextPriority.Text == AppConstants.PriorityList[0])
                    {
                        editTextPriority.Text = string.Empty;
                    }
                    break;

                case Resource.Id.spnCategory:

                    // The row at this position supplies the name; the Find calls below look up the
                    // same category again by Id.
                    AddWorkOrderCategoriesList category = addWorkOrderCategoryList[position];
                    editTextCategory.Text = category.Name;
                    textInputLayoutCategory.ErrorEnabled = false;
                    // A category with a due-date duration presets the due date. For example, a
                    // duration of 3 days on 05/10/2024 gives "05/13/2024". A category without a
                    // duration clears the due date, but the placeholder row leaves it untouched.
                    _= addWorkOrderCategoryList.Find(x => x.Id.Equals(category.Id))
                        .DueDateDuration is int days
                            ? editTextDueDate.Text = DateTime.Now.AddDays(days).ToString("MM/dd/yyyy")
                            : editTextCategory.Text != "Select Category" ? editTextDueDate.Text = string.Empty : string.Empty;
                    // After the due-date step, the placeholder name is turned into empty text.
                    if (editTextCategory.Text == "Select Category")
                    {
                        editTextCategory.Text = string.Empty;
                    }
                    
                    // The name is written back so the priority step below still sees "Select
                    // Category" when the placeholder was chosen, rather than the empty text left
                    // by the step above.
                    editTextCategory.Text = category.Name;
                    // A category with a priority presets the priority text. The category's
                    // WorkOrderPriority is used as an index into AppConstants.PriorityList, so it
                    // has to fall within that list's range.
                    _= addWorkOrderCategoryList.Find(x => x.Id.Equals(category.Id))
                        .WorkOrderPriority is int index
                            ? editTextPriority.Text = AppConstants.PriorityList[index].ToString()
                            : editTextCategory.Text != "Select Category" ? editTextPriority.Text = string.Empty : string.Empty;
                    if (editTextCategory.Text == "Select Category")
                    {
                        editTextCategory.Text = string.Empty;
                    }


                    // Categories flagged IsUnrentable make a unit required. The IsUnitMandatory
                    // setter also switches the unit hint to "Unit*", and ValidateFields enforces
                    // the rule.
                    if (addWorkOrderCategoryList.Find(x => x.Id.Equals(category.Id)).IsUnrentable) {
                        IsUnitMandatory = true;
                    } else {
                        IsUnitMandatory = false;
                    }

                    // The flag labels inside the selected category row are hidden, so only the
                    // category name shows in the closed spinner.
                    view.FindViewById<TextView>(Resource.Id.lblFlagHeader).Visibility = ViewStates.Invisible;
                    view.FindViewById<TextView>(Resource.Id.lblFlagValue).Visibility = ViewStates.Invisible;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// If any permission is denied, nothing further happens and the user gets a toast. Request
        /// code 101 goes to the camera path; every other code goes to the gallery path.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            // Starts true and turns false on the first denial. With two denied permissions the
            // toast is raised twice, once per denial.
            bool providedPermission = true;
            foreach (Permission permission in grantResults)
            {
                if (permission != Permission.Granted)
                {
                    ShowToast("Please provide the requested permissions", ToastLength.Short);
                    providedPermission = false;
                }
            }

            if (providedPermission)
            {
                // Set only when no result was denied. An empty grantResults array also counts as
                // granted here, because the loop never runs.
                permissionsProvided = true;
                // AndroidConstants.CameraCode leads to ClickImage; any other code falls through to
                // PickImage.
                if (requestCode == AndroidConstants.CameraCode)
                {
                    ClickImage();
                    return;
                }
                PickImage();
            }
        }

        /// <summary>
        /// Required by IOnItemSelectedListener; nothing changes when a spinner loses its selection.
        /// </summary>
        public void OnNothingSelected(AdapterView parent)
        {
        }

        /// <summary>
        /// Returns false so the spinner still gets the touch and opens after the keyboard is
        /// hidden.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            HideKeyboard();
            return false;
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // The captured file is broadcast to the media scanner, so it shows up in the gallery,
            // before its path is resolved and added.
            if (requestCode == 102 && resultCode.Equals(Result.Ok))
            {
                Intent mediaScanIntent = new Intent(Intent.ActionMediaScannerScanFile);
                // file is the field holding the capture target. FromFile turns it into a file uri,
                // which is used for both the scan broadcast and the path lookup.
                var contentUri = Android.Net.Uri.FromFile(file);
                mediaScanIntent.SetData(contentUri);
                SendBroadcast(mediaScanIntent);

                // RealPathHelper resolves the uri back to a filesystem path. AddImage needs that
                // path for the thumbnail and, later, for the upload.
                string path = RealPathHelper.GetPath(this, contentUri);
                AddImage(path);
            }
            // Gallery results carry the picked item as data.Data. Without it there is nothing to
            // add.
            if (data != null && data.Data != null && requestCode == 101 && resultCode.Equals(Result.Ok))
            {
                Android.Net.Uri uri = data.Data;
                // Picked items arrive as uris. RealPathUtil turns this one into a path, because
                // AddImage and UploadPhotos work with file paths, not uris.
                string realPath = RealPathUtil.getRealPath(this, uri);
                AddImage(realPath);
            }
        }
        /// <summary>
        /// The order of steps matters here. Views are looked up first, Initialize() starts loading
        /// facilities and categories, and only then are the dependent fields disabled until a
        /// facility is picked.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Makes the first opening of the notification popup start with all four options
            // checked.
            addWorkorderFirstTimeCall = true;
            // The layout has to be set before the FindViewById calls below, or they find nothing.
            SetContentView(Resource.Layout.activity_add_work_order);
            toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            lnrAddPhotos = FindViewById<LinearLayout>(Resource.Id.lnrAddPhotos);
            layout = FindViewById<LinearLayout>(Resource.Id.repeatOnLinearLayout);
            parentLinearLayoutAddWorkOrder = FindViewById<LinearLayout>(Resource.Id.parentLinearLayoutAddWorkOrder);
            cancelOnToolbar = FindViewById<Button>(Resource.Id.btnCancel);
            spnFacility = FindViewById<Spinner>(Resource.Id.spnFacility);
            spnUnit = FindViewById<Spinner>(Resource.Id.spnUnit);
            spnAssignTo = FindViewById<Spinner>(Resource.Id.spnAssignTo);
            spnPriority = FindViewById<Spinner>(Resource.Id.spnPriority);
            spnCategory = FindViewById<Spinner>(Resource.Id.spnCategory);
            spnFollowupAssignee = FindViewById<Spinner>(Resource.Id.spnFollowupAssignee);

            editTextTitle = FindViewById<AppCompatEditText>(Resource.Id.editTextTitle);
            editTextDescription = FindViewById<AppCompatEditText>(Resource.Id.editTextDescription);
            editTextFacility = FindViewById<AppCompatEditText>(Resource.Id.editTextFacility);
            editTextUnit = FindViewById<AppCompatEditText>(Resource.Id.editTextUnit);
            editTextAssignTo = FindViewById<AppCompatEditText>(Resource.Id.editTextAssignTo);
            editTextPriority = FindViewById<AppCompatEditText>(Resource.Id.editTextPriority);
            editTextCategory = FindViewById<AppCompatEditText>(Resource.Id.editTextCategory);
            editTextRecurring = FindViewById<AppCompatEditText>(Resource.Id.editTextRecurring);
            editTextDueDate = FindViewById<AppCompatEditText>(Resource.Id.editTextDueDate);
            editTextNotification = FindViewById<AppCompatEditText>(Resource.Id.editTextNotification);
            editTextWatchers = FindViewById<AppCompatEditText>(Resource.Id.editTextWatchers);
            editTextFollowupAssignee = FindViewById<AppCompatEditText>(Resource.Id.editTextFollowupAssignee);
            followUpCommentEditText = FindViewById<EditText>(Resource.Id.followUpCommentEditText);

            textInputlayoutTitle = FindViewById<TextInputLayout>(Resource.Id.textInputlayoutTitle);
            textInputlayoutDescription = FindViewById<TextInputLayout>(Resource.Id.textInputlayoutDescription);
            textInputlayoutFacility = FindViewById<TextInputLayout>(Resource.Id.textInputlayoutFacility);
            textInputlayoutUnit = FindViewById<TextInputLayout>(Resource.Id.textInputlayoutUnit);
            textInputlayoutAssignTo = FindViewById<TextInputLayout>(Resource.Id.textInputlayoutAssignTo);
            textInputlayoutPriority = FindViewById<TextInputLayout>(Resource.Id.textInputlayoutPriority);
            textInputLayoutCategory = FindViewById<TextInputLayout>(Resource.Id.textInputLayoutCategory);

            spnRecurring = FindViewById<Spinner>(Resource.Id.spnRecurring);
            crdWorkOrderAdd = FindViewById<CardView>(Resource.Id.crdWorkOrderAdd);
            buttonCreateWO = FindViewById<Button>(Resource.Id.buttonCreateWO);
            buttonPreviewWO = FindViewById<Button>(Resource.Id.buttonPreviewWO);
            TextViewPhotoCount = FindViewById<TextView>(Resource.Id.textViewPhotoCount);
            NoInternetConnectionIncludedLayout = FindViewById<View>(Resource.Id.noInternetConnectionIncludedLayout);
            // Both retry buttons are looked up inside their own included layouts, because their
            // ids belong to those layouts.
            NoInternetTryAgainButton = NoInternetConnectionIncludedLayout.FindViewById<Button>(Resource.Id.tryAgainButton);
            SomethingWentWrongIncludedLayout = FindViewById<View>(Resource.Id.somethingWentWrongLayout);
            SomethingWentWrongTryAgainButton = SomethingWentWrongIncludedLayout.FindViewById<Button>(Resource.Id.btnTryAgain);
            ScrollViewAddWorkOrder = FindViewById<ScrollView>(Resource.Id.scrollViewAddWorkOrder);
            followUpCommentEditText.Enabled = false;
            // Both fields share one handler, which tells them apart by view id.
            editTextTitle.TextChanged += EditText_TextChangedEvent;
            editTextDescription.TextChanged += EditText_TextChangedEvent;
            // Touch is used rather than Click, so the picker opens on the first tap even when the
            // field has no focus yet.
            editTextDueDate.Touch += DueDateClick;
            // Date, recurring, watcher, notification and follower fields open pickers or popups
            // instead of taking typed input, so the soft keyboard is suppressed for them.
            editTextDueDate.ShowSoftInputOnFocus = false;
            editTextRecurring.ShowSoftInputOnFocus = false;
            editTextWatchers.ShowSoftInputOnFocus = false;
            editTextNotification.ShowSoftInputOnFocus = false;

            editTextFollowupAssignee.ShowSoftInputOnFocus = false;

            editTextNotification.Touch += EditTextNotificationClick;
            editTextWatchers.Touch += EditTextWatchers_Touch;
            // Initialize is async void and returns to this method at its first await (or earlier
            // when offline), so the lines below run before facilities and categories have arrived.
            Initialize();
            // These edit texts are display-only; the choice is made on the spinner that shares
            // their name.
            editTextUnit.Enabled = false;
            editTextAssignTo.Enabled = false;
            editTextFacility.Enabled = false;
            editTextPriority.Enabled = false;
            editTextCategory.Enabled = false;

            // Once the recurring spinner is bound, Android reports the initial selection of
            // position 0. That runs RecurringItemSelected, which sets doesNotRepeatCall before the
            // user has chosen anything, so the first custom opening starts from reset fields.
            RecurringSpinnerInitalize();

            spnFacility.SetOnTouchListener(this);
            spnUnit.SetOnTouchListener(this);
            spnAssignTo.SetOnTouchListener(this);
            spnPriority.SetOnTouchListener(this);
            spnCategory.SetOnTouchListener(this);

            // Moves focus to the parent layout, so no edit text holds focus when the screen opens.
            parentLinearLayoutAddWorkOrder.RequestFocus();

            // Assignee, follower, watcher, follow-up comment and unit controls start greyed and
            // disabled. InitializeAssigneeSpinner and InitializeUnitSpinner enable the first three
            // and the unit once a facility returns data; the follow-up comment is enabled by a
            // follower choice.
            ViewDisableHelper.EditTextFieldSetGrayColor(editTextAssignTo);
            ViewDisableHelper.EditTextFieldDisable(editTextAssignTo, spnAssignTo);
            ViewDisableHelper.EditTextFieldDisable(editTextFollowupAssignee, spnFollowupAssignee);

            ViewDisableHelper.EditTextFieldRightLeftGrayImageChange(editTextAssignTo,Resources);
            ViewDisableHelper.EditTextFieldRightLeftGrayImageChange(editTextFollowupAssignee,Resources);

            ViewDisableHelper.EditTextFieldSetGrayColor(editTextWatchers);
            ViewDisableHelper.EditTextFieldDisable(editTextWatchers, null);
            ViewDisableHelper.EditTextFieldRightLeftGrayImageChange(editTextWatchers, Resources);

            ViewDisableHelper.EditTextFieldSetGrayColor(followUpCommentEditText);
            ViewDisableHelper.EditTextFieldDisable(followUpCommentEditText, null);
            ViewDisableHelper.EditTextFieldRightLeftGrayImageChange(followUpCommentEditText, Resources);

            ViewDisableHelper.EditTextFieldSetGrayColor(editTextUnit);
            ViewDisableHelper.EditTextFieldDisable(editTextUnit, spnUnit);
            ViewDisableHelper.EditTextFieldRightLeftGrayImageChange(editTextUnit, Resources);


            // Choices 1 to 12 for the monthly "repeat every N" spinner.
            for (int i = 1; i <= 12; i++)
            {
                repeatOnList.Add(i);
            }
            // The recurring popup is built once here and reused on every later opening. Its field
            // values survive between openings unless they are reset on purpose.
            InitializeRecurringPopup();
            // Must run after InitializeRecurringPopup, because spnRepeatOn is found inside the
            // recurring popup view.
            InitializeRepeatOnSpinner();
            // Sets the unit hint to plain "Unit" until a category makes a unit required.
            IsUnitMandatory = false;

        }

        /// <summary>
        /// Touch handler rather than click, so the popup opens on the first tap even though the
        /// field is focusable. Nothing opens until a facility is chosen, because watchers come from
        /// the facility's assignee list.
        /// </summary>
        private void EditTextWatchers_Touch(object sender, View.TouchEventArgs e)
        {
            // Only the Down event is handled, so one tap opens one popup rather than one per touch
            // event.
            if (e.Event.Action == MotionEventActions.Down)
            {
                if (string.IsNullOrWhiteSpace(editTextFacility.Text))
                {
                    return;
                }
                // A fresh popup view is inflated on every opening. The cancel handler is therefore
                // attached to a new button each time and never piles up on the same one.
                watcherDialogPopup = LayoutInflater.Inflate(Resource.Layout.watcher_popup, null);
                // builder is prepared by CreateAlertDialog and then configured with the newly
                // inflated popup view.
                CreateAlertDialog();
                builder.SetView(watcherDialogPopup);
                // Back and outside taps cannot dismiss the dialog. Closing therefore goes through
                // the cross button, which is also where the watcher text is rebuilt.
                builder.SetCancelable(false);
                watchersAlertDialog = builder.Create();
                builder.SetPositiveButton(string.Empty, onclick);
                // A transparent window background means only the popup layout's own shape is
                // drawn.
                watchersAlertDialog.Window.SetBackgroundDrawable(new ColorDrawable(Android.Graphics.Color.Transparent));
                watchersAlertDialog.Show();
                
                ImageButton watcherPopupCancelBtn = watcherDialogPopup.FindViewById<ImageButton>(Resource.Id.watchersPopUpCancelButton);
                watcherTypeListView = watcherDialogPopup.FindViewById<ListView>(Resource.Id.watcherTypeListView);

                // Watcher selections are dropped after a facility change, because they refer to
                // another facility's people.
                if (facilitychange == true)
                {
                    selectedWatcherIdsList = new List<string>();
                    facilitychange = false;
                }
                // The adapter is created once and refilled afterwards. selectedWatcherIdsList is
                // handed to it directly, so choices made in the list are expected to land in that
                // same list.
                if (watcherTypeListAdapter == null)
                {
                    watcherTypeListAdapter = new WatchersListAdapter(this, ResponseForWatchers, selectedWatcherIdsList);
                }
                // UpdateWatcherList is given the current lists on every opening. This matters
                // after a facility change, when both the watcher list and the id list are new
                // objects.
                watcherTypeListAdapter.UpdateWatcherList(ResponseForWatchers, selectedWatcherIdsList);
                watcherTypeListView.Adapter = watcherTypeListAdapter;
                watcherTypeListAdapter.NotifyDataSetChanged();
                watcherTypeListView.Adapter = watcherTypeListAdapter;

                // The handler goes on this popup's own cross button, found above from the new
                // view.
                watcherPopupCancelBtn.Click += WatcherImageButtonCross_Click;
            }
        }

        private void onclick(object sender, DialogClickEventArgs e)
        {
        }

        /// <summary>
        /// Closing the popup is the only point where the chosen watchers are written into the field
        /// as text.
        /// </summary>
        private void WatcherImageButtonCross_Click(object sender, EventArgs e)
        {
            watchersAlertDialog.Dismiss();
            WatcherEditTextboxInitialize();
        }

        /// <summary>
        /// Writes the display text for the chosen watchers; it is called when the watcher popup
        /// closes through its cross button.
        /// </summary>
        private void WatcherEditTextboxInitialize()
        {
            string participantsString = EntryHelper.WatchersHelper(ResponseForWatchers, selectedWatcherIdsList);
            editTextWatchers.Text = participantsString;
        }

        /// <summary>
        /// Items come from AppConstants.SetAsRecurringList. Index 0 means "does not repeat" and
        /// index 1 opens the custom recurring popup.
        /// </summary>
        private void RecurringSpinnerInitalize()
        {
            // Disposes any earlier adapter before the new one is set.
            spnRecurring.Adapter?.Dispose();
            // The handler is attached here, so a second call would add a second copy; OnCreate is
            // the one caller.
            spnRecurring.ItemSelected += RecurringItemSelected;
            var dataAdapter = new ArrayAdapter(this, Resource.Layout.custom_spinner_item, AppConstants.SetAsRecurringList);
            spnRecurring.Adapter = dataAdapter;
            // Dropdown rows use the platform's simple item layout, while the closed spinner uses
            // custom_spinner_item.
            dataAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
        }

        /// <summary>
        /// The checkbox states are loaded from saved fields and written back only when the popup is
        /// closed with the cross button.
        /// </summary>
        private void EditTextNotificationClick(object sender, View.TouchEventArgs e)
        {
            if (e.Event.Action == MotionEventActions.Down)
            {
                CreateAlertDialog();
                dialogViewNotificationPopup = LayoutInflater.Inflate(Resource.Layout.notification_popup, null);
                builder.SetView(dialogViewNotificationPopup);
                builder.SetCancelable(false);
                // The dialog is created before the popup's views are looked up; the view tree
                // already exists from Inflate, so the lookups below still find them.
                notificationAlertDialog = builder.Create();
                notificationAlertDialog.Window.SetBackgroundDrawable(new ColorDrawable(Android.Graphics.Color.Transparent));
                notificationAlertDialog.Show();
                builder.SetPositiveButton(string.Empty, onclick);
                notificationCrossBtn = dialogViewNotificationPopup.FindViewById<ImageButton>(Resource.Id.notificationPopUpCancelButton);
                notificationSendEmailTextView = dialogViewNotificationPopup.FindViewById<TextView>(Resource.Id.notificationSendEmailTextView);
                notificationSendAppTextView = dialogViewNotificationPopup.FindViewById<TextView>(Resource.Id.notificationSendAppTextView);
                notificationSendWatchEmailTextView = dialogViewNotificationPopup.FindViewById<TextView>(Resource.Id.notificationSendWatchEmailTextView);
                notificationSendAppWatcherTextView = dialogViewNotificationPopup.FindViewById<TextView>(Resource.Id.notificationSendAppWatcherTextView);
                notificationSendEmailCheckbox = dialogViewNotificationPopup.FindViewById<CheckBox>(Resource.Id.notificationSendEmailCheckBox);
                notificationSendAppCheckbox = dialogViewNotificationPopup.FindViewById<CheckBox>(Resource.Id.notificationSendAppCheckBox);
                notificationSendEmailWatcherCheckbox = dialogViewNotificationPopup.FindViewById<CheckBox>(Resource.Id.notificationSendEmailWatcherCheckBox);
                notificationSendAppWatcherCheckbox = dialogViewNotificationPopup.FindViewById<CheckBox>(Resource.Id.notificationSendAppWatcherCheckBox);

                // On the first opening all four notification options are checked and shown green.
                // Later openings restore whatever was saved on the last close.
                if (addWorkorderFirstTimeCall == true)
                {
                    notificationSendEmailTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.notificationGreenColor));
                    notificationSendAppTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.notificationGreenColor));
                    notificationSendWatchEmailTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.notificationGreenColor));
                    notificationSendAppWatcherTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.notificationGreenColor));
                    notificationSendEmailCheckbox.Checked = true;
                    notificationSendAppCheckbox.Checked = true;
                    notificationSendEmailWatcherCheckbox.Checked = true;
                    notificationSendAppWatcherCheckbox.Checked = true;
                    addWorkorderFirstTimeCall = false;
                }
                else
                {
                    // Values saved at the last cross-button close are applied to the new
                    // checkboxes.
                    notificationSendEmailCheckbox.Checked = checkSendEmailCheckbox;
                    notificationSendAppCheckbox.Checked = checkSendAppCheckbox;
                    notificationSendEmailWatcherCheckbox.Checked = checkSendEmailWatcherCheckbox;
                    notificationSendAppWatcherCheckbox.Checked = checkAppWatcherCheckbox;
                }

                // The popup view is new each time it opens, so these handlers are attached to new
                // checkboxes and do not pile up.
                notificationCrossBtn.Click += NotificationCrossBtn_Click;
                // One handler serves all four checkboxes and tells them apart by view id.
                notificationSendEmailCheckbox.Click += SendEmailCheckbox_Click;
                notificationSendAppCheckbox.Click += SendEmailCheckbox_Click;
                notificationSendEmailWatcherCheckbox.Click += SendEmailCheckbox_Click;
                notificationSendAppWatcherCheckbox.Click += SendEmailCheckbox_Click;

            }

        }

        /// <summary>
        /// Saves the checkbox states. These saved values are what create and preview send.
        /// </summary>
        private void NotificationCrossBtn_Click(object sender, EventArgs e)
        {
            notificationAlertDialog.Dismiss();
            // The states are read right after Dismiss; the view still exists, so the checkboxes
            // still hold their last values.
            checkSendEmailCheckbox = notificationSendEmailCheckbox.Checked;
            checkSendAppCheckbox = notificationSendAppCheckbox.Checked;
            checkSendEmailWatcherCheckbox = notificationSendEmailWatcherCheckbox.Checked;
            checkAppWatcherCheckbox = notificationSendAppWatcherCheckbox.Checked;
       }

        /// <summary>
        /// Switches the label between green and normal based on its current colour rather than on
        /// the checkbox state. The two stay in step only while every change goes through this
        /// handler.
        /// </summary>
        private void SendEmailCheckbox_Click(object sender, EventArgs e)
        {
            CheckBox checkBox = (CheckBox)sender;
            // sender is the clicked checkbox; its id selects which label to recolour.
            switch (checkBox.Id)
            {
                case Resource.Id.notificationSendEmailCheckBox:
                    // Resources.GetColor returns the packed colour int that CurrentTextColor is
                    // compared with. A match means the label is green now, so it switches to the
                    // normal colour.
                    if (notificationSendEmailTextView.CurrentTextColor == (int)Resources.GetColor(Resource.Color.notificationGreenColor))
                    {
                        notificationSendEmailTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.normalTextColor));
                    }
                    else
                    {
                        notificationSendEmailTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.notificationGreenColor));
                    }
                    break;
                case Resource.Id.notificationSendAppCheckBox:
                    if (notificationSendAppTextView.CurrentTextColor == (int)Resources.GetColor(Resource.Color.notificationGreenColor))
                    {
                        notificationSendAppTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.normalTextColor));
                    }
                    else
                    {
                        notificationSendAppTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.notificationGreenColor));
                    }
                    break;
                case Resource.Id.notificationSendEmailWatcherCheckBox:
                    if (notificationSendWatchEmailTextView.CurrentTextColor == (int)Resources.GetColor(Resource.Color.notificationGreenColor))
                    {
                        notificationSendWatchEmailTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.normalTextColor));
                    }
                    else
                    {
                        notificationSendWatchEmailTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.notificationGreenColor));
                    }
                    break;
                case Resource.Id.notificationSendAppWatcherCheckBox:
                    if (notificationSendAppWatcherTextView.CurrentTextColor == (int)Resources.GetColor(Resource.Color.notificationGreenColor))
                    {
                        notificationSendAppWatcherTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.normalTextColor));
                    }
                    else
                    {
                        notificationSendAppWatcherTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.notificationGreenColor));
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// An existing due date is parsed back with the same "MM/dd/yyyy" format it is written in,
        /// so the picker opens on it.
        /// </summary>
        private void DueDateClick(object sender, View.TouchEventArgs e)
        {
            if (e.Event.Action == MotionEventActions.Down)
            {
                // With no date yet, the picker opens on today.
                if (string.IsNullOrEmpty(editTextDueDate.Text))
                {
                    dateTimeNow = DateTime.Now;
                }
                else
                {
                    // ParseExact with a null provider uses the current culture and the same
                    // MM/dd/yyyy pattern the field is written with.
                    dateTimeNow = DateTime.ParseExact(editTextDueDate.Text, "MM/dd/yyyy", null); ;
                }
                // DatePickerDialog takes a zero-based month, hence Month - 1. For example, May (5)
                // is passed as 4.
                DatePickerDialog datePicker = new DatePickerDialog(this, OnDueDateSelected, dateTimeNow.Year, dateTimeNow.Month - 1, dateTimeNow.Day);
                // Dates before today cannot be picked.
                datePicker.DatePicker.MinDate = JavaSystem.CurrentTimeMillis();
                datePicker.Show();
            }
        }

        /// <summary>
        /// e.Date carries the picked day as a DateTime and is written back in the MM/dd/yyyy format
        /// the rest of the screen parses; for example, 13 May 2024 becomes 05/13/2024.
        /// </summary>
        private void OnDueDateSelected(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            var date = e.Date.AddMonths(1);
            editTextDueDate.Text = e.Date.ToString("MM/dd/yyyy");

        }

        /// <summary>
        /// The choice in the spinner itself is not stored. Only the text in editTextRecurring
        /// decides later whether a recurrence is sent, and that text becomes the "custom" entry
        /// only after the popup is submitted successfully.
        /// </summary>
        private void RecurringItemSelected(object sender, ItemSelectedEventArgs e)
        {
            Spinner spinner = (Spinner)sender;
            // Items are compared by text with AppConstants.SetAsRecurringList, so the list bound
            // in RecurringSpinnerInitalize and the list compared here have to be the same.
            var spinnerText = spinner.GetItemAtPosition(e.Position).ToString();
            if (spinnerText == AppConstants.SetAsRecurringList[1])
            {
                // Opens the popup; doesNotRepeatCall decides whether it refills or resets.
                SetCustomRecurringPopupOpen();
            }
            if (spinnerText == AppConstants.SetAsRecurringList[0])
            {
                // With the "does not repeat" text in the field, create and preview send no
                // recurrence, whatever the popup still holds.
                editTextRecurring.Text = AppConstants.SetAsRecurringList[0];
                // Choosing "does not repeat" marks the popup's saved values to be wiped the next
                // time it opens.
                doesNotRepeatCall = true;
            }
        }

        /// <summary>
        /// Puts every recurring input back to its blank state: repeat count "0", no weekdays, no
        /// end date, no month days, and monthly step "1". It also resets the saved copies and the
        /// count used by the up/down buttons.
        /// </summary>
        private void ResetAllRecurringField()
        {
            // "0" is the count that RecurringSubmitBtn_Click treats as missing.
            recurringRepeateDayEditText.Text = "0";
            recurringSundayCheckbox.Checked = false;
            recurringMondayCheckbox.Checked = false;
            recurringtuesdayCheckbox.Checked = false;
            recurringWednesdayCheckbox.Checked = false;
            recurringThusdayCheckbox.Checked = false;
            recurringfridayCheckbox.Checked = false;
            recurringSaturdayCheckbox.Checked = false;
            recurringTerminateEditTextView.Text = string.Empty;
            recurringEdittextRepeatOn.Text = string.Empty;
            // "1" matches the default that InitializeRecurringField uses when repeatOnValue is
            // empty.
            recurringRepeatEveryMonthEditTextView.Text = "1";
            recurringSundayTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.normalTextColor));
            recurringMondayTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.normalTextColor));
            recurringTuesdayTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.normalTextColor));
            recurringWednesdayTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.normalTextColor));
            recurringThusdayTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.normalTextColor));
            recurringFridayTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.normalTextColor));
            recurringSaturdayTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.normalTextColor));
            // counter returns to 0, so the next up press shows 1.
            counter = 0;
            repeatEveryNWeek = string.Empty;
            repeatEveryMonth = string.Empty;
            // A null end date refills as empty text and is sent as a null TerminateOn.
            terminateDate = null;
            sundayCheckoxValue = false;
            mondayCheckoxValue = false;
            tuesdayCheckoxValue = false;
            wednesdayCheckoxValue = false;
            thusdayCheckoxValue = false;
            fridayCheckoxValue = false;
            saturdayCheckoxValue = false;
        }

        /// <summary>
        /// Builds the recurring popup once. It finds the popup's views, attaches each handler a
        /// single time and creates the dialog without showing it; SetCustomRecurringPopupOpen shows
        /// it later.
        /// </summary>
        private void InitializeRecurringPopup()
        {
            dialogViewRecurringPopup = LayoutInflater.Inflate(Resource.Layout.recurring_popup, null);
            recurssingCrossBtn = dialogViewRecurringPopup.FindViewById<ImageButton>(Resource.Id.recurringCancelButton);
            recurringRepeateDayEditText = dialogViewRecurringPopup.FindViewById<EditText>(Resource.Id.recurringRepeateDay);
            recurringUpCountBtn = dialogViewRecurringPopup.FindViewById<ImageView>(Resource.Id.recurringUpCountBtn);
            recurringRepeateWeekEditText = dialogViewRecurringPopup.FindViewById<EditText>(Resource.Id.recurringRepeateWeek);
            recurringDownCountBtn = dialogViewRecurringPopup.FindViewById<ImageView>(Resource.Id.recurringDownCountBtn);
            recurringSundayCheckbox = dialogViewRecurringPopup.FindViewById<CheckBox>(Resource.Id.recurringSundayCheckbox);
            recurringMondayCheckbox = dialogViewRecurringPopup.FindViewById<CheckBox>(Resource.Id.recurringMondayCheckbox);
            recurringtuesdayCheckbox = dialogViewRecurringPopup.FindViewById<CheckBox>(Resource.Id.recurringTuesdayCheckbox);
            recurringWednesdayCheckbox = dialogViewRecurringPopup.FindViewById<CheckBox>(Resource.Id.recurringWednesdayCheckbox);
            recurringThusdayCheckbox = dialogViewRecurringPopup.FindViewById<CheckBox>(Resource.Id.recurringThusdayCheckbox);
            recurringfridayCheckbox = dialogViewRecurringPopup.FindViewById<CheckBox>(Resource.Id.recurringFridayCheckbox);
            recurringSaturdayCheckbox = dialogViewRecurringPopup.FindViewById<CheckBox>(Resource.Id.recurringSaturdayCheckbox);
            recurringTerminateEditTextView = dialogViewRecurringPopup.FindViewById<EditText>(Resource.Id.recurringTerminateEditTextView);
            spnRepeatOn = dialogViewRecurringPopup.FindViewById<Spinner>(Resource.Id.spnRepeatOn);
            repeatMonthDayEditText =dialogViewRecurringPopup.FindViewById<EditText>(Resource.Id.repeatMonthDay);


            recurringSundayTextView = dialogViewRecurringPopup.FindViewById<TextView>(Resource.Id.recurringSundayTexView);
            recurringMondayTextView = dialogViewRecurringPopup.FindViewById<TextView>(Resource.Id.recurringMondayTextView);
            recurringTuesdayTextView = dialogViewRecurringPopup.FindViewById<TextView>(Resource.Id.recurringTuesdayTextView);
            recurringWednesdayTextView = dialogViewRecurringPopup.FindViewById<TextView>(Resource.Id.recurringWednesdayTextView);
            recurringThusdayTextView = dialogViewRecurringPopup.FindViewById<TextView>(Resource.Id.recurringThusdayTextView);
            recurringFridayTextView = dialogViewRecurringPopup.FindViewById<TextView>(Resource.Id.recurringFridayTextView);
            recurringSaturdayTextView = dialogViewRecurringPopup.FindViewById<TextView>(Resource.Id.recurringSaturdayTextView);

            submitBtn = dialogViewRecurringPopup.FindViewById<Button>(Resource.Id.submitBtn);
            cancelBtn = dialogViewRecurringPopup.FindViewById<Button>(Resource.Id.cancelBtn);
            switchButtonWeekly = dialogViewRecurringPopup.FindViewById<Switch>(Resource.Id.switchButtonWeekly);
            switchButtonMonthly = dialogViewRecurringPopup.FindViewById<Switch>(Resource.Id.switchButtonMonthly);
            recurringRepeatEveryMonthEditTextView = dialogViewRecurringPopup.FindViewById<EditText>(Resource.Id.recurringRepeatEveryMonthEditTextView);
            recurringEdittextRepeatOn = dialogViewRecurringPopup.FindViewById<EditText>(Resource.Id.recurringEdittextRepeatOn);
            weeklyLinearLayout = dialogViewRecurringPopup.FindViewById<LinearLayout>(Resource.Id.weeklyLinearLayout);
            monthlyLinearLayout = dialogViewRecurringPopup.FindViewById<LinearLayout>(Resource.Id.monthlyLinearLayout);
            terminateLayout = dialogViewRecurringPopup.FindViewById<LinearLayout>(Resource.Id.terminateLayout);
            rpeatFrequenceyErrorTextView = dialogViewRecurringPopup.FindViewById<TextView>(Resource.Id.rpeatFrequenceyErrorTextView);
            rpeatOnErrorTextView = dialogViewRecurringPopup.FindViewById<TextView>(Resource.Id.rpeatOnErrorTextView);
            rpeatDayErrorTextView = dialogViewRecurringPopup.FindViewById<TextView>(Resource.Id.rpeatDayErrorTextView);

            // The error texts are fixed here; validation only toggles their visibility.
            rpeatFrequenceyErrorTextView.Text = "Repeat frequency is required";
            rpeatOnErrorTextView.Text = "Repeat on is required";
            rpeatDayErrorTextView.Text = "Repeat day is required";


            // Monthly inputs start hidden because weekly is the starting mode.
            monthlyLinearLayout.Visibility = ViewStates.Gone;

            // Handlers are attached once, matching the single inflation of this view, so each runs
            // once per tap.
            cancelBtn.Click += RecurringCancelBtn_Click;
            submitBtn.Click += RecurringSubmitBtn_Click;
            recurssingCrossBtn.Click += RecurringCancelBtnClick;
            recurringTerminateEditTextView.Touch += TerminateEditTextClick;
            // The count, week label, repeat-on and month-day fields take no soft keyboard; they
            // change through buttons, pickers or the grid.
            recurringRepeateDayEditText.ShowSoftInputOnFocus = false;
            switchButtonWeekly.Click += SwitchButtonWeeklyClick;
            switchButtonMonthly.Click += SwitchButtonMonthlyClick;
            recurringRepeateWeekEditText.ShowSoftInputOnFocus = false;
            recurringEdittextRepeatOn.ShowSoftInputOnFocus = false;
            repeatMonthDayEditText.ShowSoftInputOnFocus = false;
            recurringEdittextRepeatOn.Touch += RecurringRepeatOnEditTextView_Touch;
            recurringSundayCheckbox.Click += CheckBoxClick;
            recurringMondayCheckbox.Click += CheckBoxClick;
            recurringtuesdayCheckbox.Click += CheckBoxClick;
            recurringWednesdayCheckbox.Click += CheckBoxClick;
            recurringThusdayCheckbox.Click += CheckBoxClick;
            recurringfridayCheckbox.Click += CheckBoxClick;
            recurringSaturdayCheckbox.Click += CheckBoxClick;
            // builder gets the popup view before Create is called, so the dialog is built around
            // it.
            CreateAlertDialog();
            builder.SetView(dialogViewRecurringPopup);
            // The dialog is created here but only SetCustomRecurringPopupOpen shows it.
            recurringAlertDialog = builder.Create();
            recurringAlertDialog.Window.SetBackgroundDrawable(new ColorDrawable(Android.Graphics.Color.Transparent));
            recurringUpCountBtn.Click += UpCountBtn_Click;
            recurringDownCountBtn.Click += DownCountBtn_Click;
            // Setting Checked in code does not raise Click. HideOrShowWeekly does not run here,
            // and the sections keep the visibility set above.
            switchButtonWeekly.Checked = true;
            recurringRepeateWeekEditText.Text = "Week";
            recurringRepeateWeekEditText.Enabled = false;
            repeatMonthDayEditText.Enabled = false;
        }

        /// <summary>
        /// Selecting a number copies it into the "repeat every N months" field. That text is saved
        /// as repeatOnValue on submit.
        /// </summary>
        private void InitializeRepeatOnSpinner() {
            spnRepeatOn.Adapter?.Dispose();
            spnRepeatOn.ItemSelected += RepeatOnItemSelected;
            // repeatOnList holds ints, and the array adapter shows them with ToString, so the
            // selected item's text is the number, for example "3".
            var dataAdapter = new ArrayAdapter(this, Resource.Layout.custom_spinner_item, repeatOnList);
            spnRepeatOn.Adapter = dataAdapter;
            dataAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
        }




        /// <summary>
        /// Copies the picked number's text into the months field; GetItemAtPosition returns the
        /// boxed int, and its ToString gives the digits.
        /// </summary>
        private void RepeatOnItemSelected(object sender, ItemSelectedEventArgs e)
        {
            Spinner spinner = (Spinner)sender;
            recurringRepeatEveryMonthEditTextView.Text = spinner.GetItemAtPosition(e.Position).ToString();
        }

        /// <summary>
        /// Opens the month-day grid on the Down part of a touch only, so one tap shows it once.
        /// </summary>
        private void RecurringRepeatOnEditTextView_Touch(object sender, View.TouchEventArgs e)
        {
            if (e.Event.Action == MotionEventActions.Down)
            {
                CreateRepeatEveryMonthCalender();

            }
        }

        /// <summary>
        /// The 31 day buttons are built only the first time. The popup and its button state are
        /// reused until dialogViewRecurringRepeatMonthPopup is set back to null, which happens when
        /// the weekly switch is clicked or the saved values are reset.
        /// </summary>
        private void CreateRepeatEveryMonthCalender() {
            // null means no grid exists or the old one was thrown away, so a new grid with no
            // selected days is built.
            if (dialogViewRecurringRepeatMonthPopup == null)
            {
                dialogViewRecurringRepeatMonthPopup = LayoutInflater.Inflate(Resource.Layout.recurring_repeat_every_month_popup, null);
                CreateAlertDialog();
                builder.SetView(dialogViewRecurringRepeatMonthPopup);
                recurringMonthOfDayAlertDialog = builder.Create();
                recurringMonthOfDayAlertDialog.Window.SetBackgroundDrawable(new ColorDrawable(Android.Graphics.Color.Transparent));
                recurringMonthOfDayAlertDialog.Show();
                // Fixed 140 by 140 size and margins for each round day button in the flexbox grid.
                LinearLayout.LayoutParams buttonLayoutParams = new LinearLayout.LayoutParams(140, 140);
                buttonLayoutParams.SetMargins(10, 10, 0, 0);
                recurringRepeatEveryMonthImageCrossButton =dialogViewRecurringRepeatMonthPopup.FindViewById<Button>(Resource.Id.recurringCancelButton);
                recurringRepeatEveryMonthImageCrossButton.Click += RecurringRepeatEveryMonthImageCrossButton_Click1;
                var ll = dialogViewRecurringRepeatMonthPopup.FindViewById<Android.Flexbox.FlexboxLayout>(Resource.Id.flexbox);
                // Days 1 to 31 in order. Each button's text is its day number, which
                // MonthDayButtonClick converts back with Convert.ToInt32.
                for (int i = 1; i <= 31; i++)
                {
                    var dayBtton = new Button(this);
                    dayBtton.Text = i.ToString();
                    // All day buttons share this one LayoutParams instance.
                    dayBtton.LayoutParameters = buttonLayoutParams;
                    dayBtton.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.normalTextColor));
                    dayBtton.SetBackgroundResource(Resource.Drawable.circular_shape);
                    ll.AddView(dayBtton);
                    dayBtton.Click += MonthDayButtonClick;
                }
            }
            else
                recurringMonthOfDayAlertDialog.Show();
        }

        /// <summary>
        /// On close, the chosen days are sorted and written as a comma-separated list. For example,
        /// picking 15, 1 and 30 gives "1,15,30" through EntryHelper.
        /// </summary>
        private void RecurringRepeatEveryMonthImageCrossButton_Click1(object sender, EventArgs e)
        {
            recurringMonthOfDayAlertDialog.Dismiss();
            if (recurringMonthOfDayList != null)
            {
                // Sort works in place, so the list later sent as RepeatEveryMonthOn is in day
                // order too.
                recurringMonthOfDayList.Sort();
                recurringEdittextRepeatOn.Text = EntryHelper.CommaSeperatedEntryHelper(recurringMonthOfDayList);
            }
        }

        /// <summary>
        /// The button's Selected flag is the single record of whether a day is chosen. The list
        /// gains or loses that day to match, so a day never appears twice.
        /// </summary>
        private void MonthDayButtonClick(object sender, EventArgs e) {
            var dayBtton = (Button)sender;
            if (dayBtton.Selected)
            {
                dayBtton.Selected = false;
                dayBtton.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.normalTextColor));
                dayBtton.SetBackgroundResource(Resource.Drawable.circular_shape);
                // The day to remove is found by value, so its place in the list does not matter.
                var index = recurringMonthOfDayList.FindIndex(x => x == Convert.ToInt32(dayBtton.Text)); 
                recurringMonthOfDayList.RemoveAt(index);
            }
            else
            {
                dayBtton.Selected = true;
                dayBtton.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.recurringWhiteColor));
                dayBtton.SetBackgroundResource(Resource.Drawable.circular_shape_selected);
                // The new day goes at the end of the list; day order comes back when the grid is
                // closed and the list is sorted.
                var day = Convert.ToInt32(dayBtton.Text);
                recurringMonthOfDayList.Add(day);
            }
        }

        /// <summary>
        /// Bottom cancel button of the recurring popup. It hides the popup and its three error
        /// labels and zeroes counter, leaving the saved recurrence fields untouched.
        /// </summary>
        private void RecurringCancelBtn_Click(object sender, EventArgs e)
        {
            recurringAlertDialog.Dismiss();
            rpeatOnErrorTextView.Visibility = ViewStates.Gone;
            rpeatFrequenceyErrorTextView.Visibility = ViewStates.Gone;
            rpeatDayErrorTextView.Visibility = ViewStates.Gone;
            counter = 0;
        }


        /// <summary>
        /// The submit button is shown greyed and unclickable once both switches have been turned
        /// off at some point. The saved switch state is restored before the fields are either reset
        /// or refilled.
        /// </summary>
        private void SetCustomRecurringPopupOpen()
        {
            // Submit starts enabled on every opening; the check below may disable it again.
            submitBtn.Clickable = true;
            submitBtn.Alpha = 1f;
            recurringAlertDialog.Show();

            if (firstTimeRecurringPopupOpen == true)
            {
                submitBtn.Clickable = false;
                submitBtn.Alpha = 0.5f;
            }
            // Setting Checked in code raises no Click, so the explicit calls at the end set up the
            // sections.
            switchButtonWeekly.Checked = lastWeeklyOpen;
            switchButtonMonthly.Checked = lastMonthlyOpen;
            if (doesNotRepeatCall)
            {
                ResetAllRecurringField();
                doesNotRepeatCall = false;
                // The month-day grid is discarded as well, so its next opening starts with no days
                // selected.
                dialogViewRecurringRepeatMonthPopup = null;
                recurringMonthOfDayList = new List<int>();
            }
            else
            {
                InitializeRecurringField();
            }
            // When both saved modes are off, neither method runs and the sections keep the
            // visibility they had when the popup last closed.
            if (lastWeeklyOpen)
                HideOrShowWeekly();
            else if (lastMonthlyOpen)
            {
                ShowOrHideMonthly();
            }
        }

        /// <summary>
        /// Clicking the weekly switch clears the end date and throws away any month-day picks,
        /// including the popup holding their button state.
        /// </summary>
        private void SwitchButtonWeeklyClick(object sender, EventArgs e)
        {
            // By the time Click fires the switch has already flipped, so HideOrShowWeekly below
            // sees the new state.
            recurringTerminateEditTextView.Text = string.Empty;
            dialogViewRecurringRepeatMonthPopup = null;
            recurringMonthOfDayList = new List<int>();
            rpeatDayErrorTextView.Visibility = ViewStates.Gone;
            HideOrShowWeekly();
        }

        /// <summary>
        /// Weekly and monthly are exclusive. Turning weekly on turns monthly off, and turning both
        /// off hides the end-date section and disables submit.
        /// </summary>
        private void HideOrShowWeekly()
        {
            if (!switchButtonWeekly.Checked)
            {
                weeklyLinearLayout.Visibility = ViewStates.Gone;
                // Turning weekly off also clears the month-day text and resets the months field to
                // "1".
                recurringEdittextRepeatOn.Text = string.Empty;
                recurringRepeatEveryMonthEditTextView.Text = "1";
                lastWeeklyOpen = false;

                // With monthly off as well, there is no mode to submit, so the end-date section is
                // hidden and submit is disabled.
                if (!switchButtonMonthly.Checked && !switchButtonWeekly.Checked)
                {
                    terminateLayout.Visibility = ViewStates.Gone;
                    // ResetWeeklyField also clears the end date and unchecks the weekdays; the two
                    // flags it sets are overwritten just below.
                    ResetWeeklyField();
                    submitBtn.Clickable = false;
                    submitBtn.Alpha = 0.5f;
                    firstTimeRecurringPopupOpen = true;
                    isMonthly = false;
                    isWeekly = false;
                }
            }
            else
            {
                weeklyLinearLayout.Visibility = ViewStates.Visible;
                switchButtonWeekly.Checked = true;
                terminateLayout.Visibility = ViewStates.Visible;
                lastWeeklyOpen = true;
                lastMonthlyOpen = false;
                submitBtn.Alpha = 1f;
                submitBtn.Clickable = true;
                // Turning weekly on forces monthly off, both the switch and its section.
                if (switchButtonMonthly.Checked)
                {
                    switchButtonMonthly.Checked = false;
                    monthlyLinearLayout.Visibility = ViewStates.Gone;
                }
                if (lastWeeklyOpen)
                {
                    monthlyLinearLayout.Visibility = ViewStates.Gone;
                }
                recurringEdittextRepeatOn.Text = string.Empty;
                recurringRepeatEveryMonthEditTextView.Text = "1";
                isWeekly = true;
                isMonthly = false;
            }
        }

        /// <summary>
        /// Hides the two weekly error labels before switching modes; the month-day error is left
        /// for submit to decide.
        /// </summary>
        private void SwitchButtonMonthlyClick(object sender, EventArgs e)
        {
            rpeatFrequenceyErrorTextView.Visibility = ViewStates.Gone;
            rpeatOnErrorTextView.Visibility = ViewStates.Gone;
            ShowOrHideMonthly();
        }

        /// <summary>
        /// The monthly counterpart of HideOrShowWeekly. Turning monthly on clears all weekly
        /// inputs.
        /// </summary>
        private void ShowOrHideMonthly()
        {
            if (!switchButtonMonthly.Checked)
            {
                monthlyLinearLayout.Visibility = ViewStates.Gone;
                switchButtonMonthly.Checked = false;
                lastMonthlyOpen = false;

                // Same rule as in HideOrShowWeekly: with both switches off, the end-date section
                // is hidden and submit is disabled.
                if (!switchButtonMonthly.Checked && !switchButtonWeekly.Checked)
                {
                    terminateLayout.Visibility = ViewStates.Gone;
                    ResetWeeklyField();
                    submitBtn.Clickable = false;
                    submitBtn.Alpha = 0.5f;
                    firstTimeRecurringPopupOpen = true;
                    isMonthly = false;
                    isWeekly = false;
                }
            }
            else
            {
                // Turning monthly on shows the end-date section and makes monthly the mode the
                // popup reopens in.
                terminateLayout.Visibility = ViewStates.Visible;
                monthlyLinearLayout.Visibility = ViewStates.Visible;
                switchButtonMonthly.Checked = true;
                lastMonthlyOpen = true;
                lastWeeklyOpen = false;
                submitBtn.Alpha = 1f;
                submitBtn.Clickable = true;
                if (switchButtonWeekly.Checked)
                {
                    switchButtonWeekly.Checked = false;
                    weeklyLinearLayout.Visibility = ViewStates.Gone;
                    // Weekly inputs are cleared, including the weekday checks, their label colours
                    // and the end date.
                    ResetWeeklyField();
                }

                if (lastMonthlyOpen)
                {
                    weeklyLinearLayout.Visibility = ViewStates.Gone;
                }
            }
        }

        /// <summary>
        /// Clears the weekly inputs and the weekly switch, and leaves isMonthly set.
        /// </summary>
        private void ResetWeeklyField()
        {
            isWeekly = false;
            isMonthly = true;
            switchButtonWeekly.Checked = false;
            // "0" is the count that submit treats as missing; counter is zeroed below to match.
            recurringRepeateDayEditText.Text = "0";
            recurringSundayCheckbox.Checked = false;
            recurringMondayCheckbox.Checked = false;
            recurringtuesdayCheckbox.Checked = false;
            recurringWednesdayCheckbox.Checked = false;
            recurringThusdayCheckbox.Checked = false;
            recurringfridayCheckbox.Checked = false;
            recurringSaturdayCheckbox.Checked = false;
            recurringTerminateEditTextView.Text = string.Empty;
            recurringSundayTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.normalTextColor));
            recurringMondayTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.normalTextColor));
            recurringTuesdayTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.normalTextColor));
            recurringWednesdayTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.normalTextColor));
            recurringThusdayTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.normalTextColor));
            recurringFridayTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.normalTextColor));
            recurringSaturdayTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.normalTextColor));

            counter = 0;
        }

        /// <summary>
        /// Refills the popup from the values saved at the last submit. The end date uses "MMM
        /// dd,yyyy", the same format it is parsed with.
        /// </summary>
        private void InitializeRecurringField()
        {
            // Before any submit repeatEveryNWeek is empty, so the count field shows "0".
            recurringRepeateDayEditText.Text = string.IsNullOrEmpty(repeatEveryNWeek) ? "0" : repeatEveryNWeek;
            recurringEdittextRepeatOn.Text = repeatEveryMonth;
            // An empty repeatOnValue refills as "1", the same default used elsewhere in the popup.
            recurringRepeatEveryMonthEditTextView.Text = string.IsNullOrEmpty(repeatOnValue) ? "1" : repeatOnValue;
            // A null end date sets null text, which the field shows as empty.
            recurringTerminateEditTextView.Text = terminateDate == null ? null : terminateDate.Value.ToString("MMM dd,yyyy");
            recurringSundayCheckbox.Checked = sundayCheckoxValue;
            recurringMondayCheckbox.Checked = mondayCheckoxValue;
            recurringtuesdayCheckbox.Checked = tuesdayCheckoxValue;
            recurringWednesdayCheckbox.Checked = wednesdayCheckoxValue;
            recurringThusdayCheckbox.Checked = thusdayCheckoxValue;
            recurringfridayCheckbox.Checked = fridayCheckoxValue;
            recurringSaturdayCheckbox.Checked = saturdayCheckoxValue;

            // Each label colour is set to match its checkbox, because CheckBoxClick toggles from
            // the colour and not from the check state.
            if (sundayCheckoxValue == true)
            {
                recurringSundayTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.notificationGreenColor));
            }
            else
            {
                recurringSundayTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.normalTextColor));
            }

            if (mondayCheckoxValue == true)
            {
                recurringMondayTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.notificationGreenColor));
            }
            else
            {
                recurringMondayTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.normalTextColor));
            }

            if (tuesdayCheckoxValue == true)
            {
                recurringTuesdayTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.notificationGreenColor));
            }
            else
            {
                recurringTuesdayTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.normalTextColor));
            }

            if (wednesdayCheckoxValue == true)
            {
                recurringWednesdayTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.notificationGreenColor));
            }
            else
            {
                recurringWednesdayTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.normalTextColor));
            }

            if (thusdayCheckoxValue == true)
            {
                recurringThusdayTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.notificationGreenColor));
            }
            else
            {
                recurringThusdayTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.normalTextColor));
            }

            if (fridayCheckoxValue == true)
            {
                recurringFridayTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.notificationGreenColor));
            }
            else
            {
                recurringFridayTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.normalTextColor));
            }

            if (saturdayCheckoxValue == true)
            {
                recurringSaturdayTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.notificationGreenColor));
            }
            else
            {
                recurringSaturdayTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.normalTextColor));
            }

        }

        /// <summary>
        /// Dismissing the popup discards unsaved edits only in the sense that the saved values stay
        /// unchanged. The popup's own fields keep whatever was typed until the next opening refills
        /// them.
        /// </summary>
        private void RecurringCancelBtnClick(object sender, EventArgs e)
        {
            recurringAlertDialog.Dismiss();
            rpeatOnErrorTextView.Visibility = ViewStates.Gone;
            rpeatFrequenceyErrorTextView.Visibility = ViewStates.Gone;
            rpeatDayErrorTextView.Visibility = ViewStates.Gone;
            counter = 0;
        }

        /// <summary>
        /// The entered values are saved before validation. A submit that fails validation still
        /// overwrites the saved copies, but the recurring field text is set only when validation
        /// passes.
        /// </summary>
        private void RecurringSubmitBtn_Click(object sender, EventArgs e)
        {
            repeatEveryNWeek = recurringRepeateDayEditText.Text;
            repeatEveryMonth = recurringEdittextRepeatOn.Text;
            repeatOnValue = recurringRepeatEveryMonthEditTextView.Text;
            // Parsed with the same MMM dd,yyyy format that OnTerminateDateSelected writes; an
            // empty field saves null.
            terminateDate = string.IsNullOrEmpty(recurringTerminateEditTextView.Text) ? null : (DateTime?)DateTime.ParseExact(recurringTerminateEditTextView.Text, "MMM dd,yyyy", null);
            sundayCheckoxValue = recurringSundayCheckbox.Checked;
            mondayCheckoxValue = recurringMondayCheckbox.Checked;
            tuesdayCheckoxValue = recurringtuesdayCheckbox.Checked;
            wednesdayCheckoxValue = recurringWednesdayCheckbox.Checked;
            thusdayCheckoxValue = recurringThusdayCheckbox.Checked;
            fridayCheckoxValue = recurringfridayCheckbox.Checked;
            saturdayCheckoxValue = recurringSaturdayCheckbox.Checked;

            // Weekly requires both a repeat count above "0" and at least one weekday. Each of the
            // four cases shows only the error that applies.
            if (switchButtonWeekly.Checked)
            {
                // Both parts missing, for example count "0" and no weekdays: the frequency and
                // repeat-on errors show together.
                if (string.IsNullOrEmpty(recurringRepeateDayEditText.Text) || recurringRepeateDayEditText.Text == "0")
                {
                    if (!sundayCheckoxValue && !mondayCheckoxValue && !tuesdayCheckoxValue && !wednesdayCheckoxValue && !thusdayCheckoxValue && !fridayCheckoxValue && !saturdayCheckoxValue)
                    {
                        rpeatOnErrorTextView.Visibility = ViewStates.Visible;
                        rpeatFrequenceyErrorTextView.Visibility = ViewStates.Visible;
                        return;
                    }
                }

                // Count set but no weekday: only the repeat-on error shows.
                if (!string.IsNullOrEmpty(recurringRepeateDayEditText.Text) && recurringRepeateDayEditText.Text != "0")
                {
                    if (!sundayCheckoxValue && !mondayCheckoxValue && !tuesdayCheckoxValue && !wednesdayCheckoxValue && !thusdayCheckoxValue && !fridayCheckoxValue && !saturdayCheckoxValue)
                    {
                        rpeatOnErrorTextView.Visibility = ViewStates.Visible;
                        rpeatFrequenceyErrorTextView.Visibility = ViewStates.Gone;
                        return;
                    }
                }

                // A weekday set but a count of "0" or empty: only the frequency error shows.
                if (string.IsNullOrEmpty(recurringRepeateDayEditText.Text) || recurringRepeateDayEditText.Text == "0")
                {
                    if (sundayCheckoxValue || mondayCheckoxValue || tuesdayCheckoxValue || wednesdayCheckoxValue || thusdayCheckoxValue || fridayCheckoxValue || saturdayCheckoxValue)
                    {
                        rpeatOnErrorTextView.Visibility = ViewStates.Gone;
                        rpeatFrequenceyErrorTextView.Visibility = ViewStates.Visible;
                        return;
                    }
                }

                // Both parts present, for example "2" with Monday checked: both errors are hidden
                // and submit carries on.
                if (!string.IsNullOrEmpty(recurringRepeateDayEditText.Text) && recurringRepeateDayEditText.Text != "0")
                {
                    if (sundayCheckoxValue || mondayCheckoxValue || tuesdayCheckoxValue || wednesdayCheckoxValue || thusdayCheckoxValue || fridayCheckoxValue || saturdayCheckoxValue)
                    {
                        rpeatOnErrorTextView.Visibility = ViewStates.Gone;
                        rpeatFrequenceyErrorTextView.Visibility = ViewStates.Gone;
                        
                    }
                }

            }

            // Monthly requires at least one chosen day of the month.
            if (switchButtonMonthly.Checked)
            {
                // repeatEveryMonth is the day text written when the grid closes, so empty or blank
                // text means no day was chosen.
                if (string.IsNullOrWhiteSpace(repeatEveryMonth))
                {
                    rpeatDayErrorTextView.Visibility = ViewStates.Visible;
                    return;
                }
                else
                {
                    rpeatDayErrorTextView.Visibility = ViewStates.Gone;
                }
            }
            recurringAlertDialog.Dismiss();
            // Reached only when the active mode's checks have passed. The popup closes and the
            // recurring field shows the custom entry.
            editTextRecurring.Text = AppConstants.SetAsRecurringList[1];
        }

        /// <summary>
        /// Same colour-based toggle as the notification labels. The weekday label follows its
        /// checkbox only while every change goes through here or through the reset and restore
        /// methods.
        /// </summary>
        private void CheckBoxClick(object sender, EventArgs e)
        {
            var checkBox = (CheckBox)sender;
            // sender's id picks the weekday label to recolour; ids not listed change nothing.
            switch (checkBox.Id)
            {
                case Resource.Id.recurringSundayCheckbox:
                    if (recurringSundayTextView.CurrentTextColor == (int)Resources.GetColor(Resource.Color.notificationGreenColor))
                    {
                        recurringSundayTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.normalTextColor));
                    }
                    else
                    {
                        recurringSundayTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.notificationGreenColor));
                    }
                    break;
                case Resource.Id.recurringMondayCheckbox:
                    if (recurringMondayTextView.CurrentTextColor == (int)Resources.GetColor(Resource.Color.notificationGreenColor))
                    {
                        recurringMondayTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.normalTextColor));
                    }
                    else
                    {
                        recurringMondayTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.notificationGreenColor));
                    }
                    break;
                case Resource.Id.recurringTuesdayCheckbox:
                    if (recurringTuesdayTextView.CurrentTextColor == (int)Resources.GetColor(Resource.Color.notificationGreenColor))
                    {
                        recurringTuesdayTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.normalTextColor));
                    }
                    else
                    {
                        recurringTuesdayTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.notificationGreenColor));
                    }
                    break;
                case Resource.Id.recurringWednesdayCheckbox:
                    if (recurringWednesdayTextView.CurrentTextColor == (int)Resources.GetColor(Resource.Color.notificationGreenColor))
                    {
                        recurringWednesdayTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.normalTextColor));
                    }
                    else
                    {
                        recurringWednesdayTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.notificationGreenColor));
                    }
                    break;
                case Resource.Id.recurringThusdayCheckbox:
                    if (recurringThusdayTextView.CurrentTextColor == (int)Resources.GetColor(Resource.Color.notificationGreenColor))
                    {
                        recurringThusdayTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.normalTextColor));
                    }
                    else
                    {
                        recurringThusdayTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.notificationGreenColor));
                    }
                    break;
                case Resource.Id.recurringFridayCheckbox:
                    if (recurringFridayTextView.CurrentTextColor == (int)Resources.GetColor(Resource.Color.notificationGreenColor))
                    {
                        recurringFridayTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.normalTextColor));
                    }
                    else
                    {
                        recurringFridayTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.notificationGreenColor));
                    }
                    break;
                case Resource.Id.recurringSaturdayCheckbox:
                    if (recurringSaturdayTextView.CurrentTextColor == (int)Resources.GetColor(Resource.Color.notificationGreenColor))
                    {
                        recurringSaturdayTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.normalTextColor));
                    }
                    else
                    {
                        recurringSaturdayTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.notificationGreenColor));
                    }
                    break;
            }           
        }

        /// <summary>
        /// The end date uses the "MMM dd,yyyy" format, and dates before today cannot be picked.
        /// </summary>
        private void TerminateEditTextClick(object sender, View.TouchEventArgs e)
        {
            if (e.Event.Action == MotionEventActions.Down)
            {
                // With a blank field the picker opens on today; otherwise it opens on the end date
                // already entered.
                if (string.IsNullOrWhiteSpace(recurringTerminateEditTextView.Text))
                {
                    recurringDateTimeNow = DateTime.Now;
                }
                else
                {
                    recurringDateTimeNow = DateTime.ParseExact(recurringTerminateEditTextView.Text,"MMM dd,yyyy",null);
                }
                DatePickerDialog datePicker = new DatePickerDialog(this, OnTerminateDateSelected, recurringDateTimeNow.Year, recurringDateTimeNow.Month - 1, recurringDateTimeNow.Day);
                datePicker.DatePicker.MinDate = JavaSystem.CurrentTimeMillis();
                datePicker.Show();
            }
        }

        /// <summary>
        /// Writes the picked date in the MMM dd,yyyy form, for example "May 13,2024" under an
        /// English culture, which submit and TerminateEditTextClick parse back.
        /// </summary>
        private void OnTerminateDateSelected(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            recurringTerminateEditTextView.Text = e.Date.ToString("MMM dd,yyyy");
        }

        /// <summary>
        /// The weekly repeat count moves in steps of one and is kept within 0 to 50. For example,
        /// pressing up at 50 stays at 50.
        /// </summary>
        private void DownCountBtn_Click(object sender, EventArgs e)
        {
            // At 0, a down press stays at 0; the field then shows the clamped value.
            counter--;
            if (counter < 0)
            {
                counter = 0;
            }

            recurringRepeateDayEditText.Text = counter.ToString();
        }

        /// <summary>
        /// Raises the count by one, capped at 50: 49 becomes 50, and a further press leaves it at
        /// 50.
        /// </summary>
        private void UpCountBtn_Click(object sender, EventArgs e)
        {
            counter++;
            if (counter >= 50)
            {
                counter = 50;
            }

            recurringRepeateDayEditText.Text = counter.ToString();
        }

        /// <summary>
        /// Every handler added in OnResume is removed here, so returning to the screen does not
        /// attach a second copy of each one.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            buttonPreviewWO.Click -= ButtonPreviewWO_Click;
            NoInternetTryAgainButton.Click -= NoInternetTryAgainButton_Click;
            SomethingWentWrongTryAgainButton.Click -= SomethingWentWrongTryAgainButton_Click;
            buttonCreateWO.Click -= ButtonCreateWO_Click;
            parentLinearLayoutAddWorkOrder.Touch -= ParentLinearLayoutAddWorkOrder_Click;
            cancelOnToolbar.Click -= CancelOnToolbar_Click;
            toolbar.NavigationClick -= Toolbar_NavigationClick;
            crdWorkOrderAdd.Click -= CrdWorkOrderAdd_Click;
            // These four edit texts share SpnFacility_Touch, which only hides the keyboard.
            editTextFacility.Click -= SpnFacility_Touch;
            editTextUnit.Click -= SpnFacility_Touch;
            editTextPriority.Click -= SpnFacility_Touch;
            editTextAssignTo.Click -= SpnFacility_Touch;
        }

        /// <summary>
        /// Attaches the screen's button, toolbar, card and field handlers each time the activity
        /// resumes; OnPause removes the same set.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            buttonPreviewWO.Click += ButtonPreviewWO_Click;
            buttonCreateWO.Click += ButtonCreateWO_Click;
            parentLinearLayoutAddWorkOrder.Touch += ParentLinearLayoutAddWorkOrder_Click;
            cancelOnToolbar.Click += CancelOnToolbar_Click;
            toolbar.NavigationClick += Toolbar_NavigationClick;
            crdWorkOrderAdd.Click += CrdWorkOrderAdd_Click;
            editTextFacility.Click += SpnFacility_Touch;
            editTextUnit.Click += SpnFacility_Touch;
            editTextPriority.Click += SpnFacility_Touch;
            editTextAssignTo.Click += SpnFacility_Touch;            
            NoInternetTryAgainButton.Click += NoInternetTryAgainButton_Click;
            SomethingWentWrongTryAgainButton.Click += SomethingWentWrongTryAgainButton_Click;
        }

        /// <summary>
        /// If the failure happened while creating, the retry resubmits the whole work order.
        /// Otherwise it reloads the initial lists, and reloads assignees too if that call was the
        /// one that failed.
        /// </summary>
        private async void SomethingWentWrongTryAgainButton_Click(object sender, EventArgs e)
        {
            if (workOrderAdded)
            {
                // Set before the await, because AddWorkOrderAsync clears it itself once the server
                // answers.
                IsBusy = true;
                await AddWorkOrderAsync();
            }
            else
            {
                // Initialize is async void, so it returns at its first await and the layout is
                // hidden below before the reload finishes; if the reload fails again, the error
                // layout is shown again.
                Initialize();
            }

            // Runs after either branch: assignees for the remembered facility are fetched again
            // and the flag is cleared.
            if (assigneTryAgain)
            {
                InitializeAssigneeSpinner(assginePosition);
                assigneTryAgain = false;
            }

            SomethingWentWrongIncludedLayout.Visibility = ViewStates.Gone;
            ScrollViewAddWorkOrder.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// While still offline, the busy indicator flashes for 500 ms so the tap visibly did
        /// something, and the error screen stays up.
        /// </summary>
        private async void NoInternetTryAgainButton_Click(object sender, EventArgs e)
        {
            if (!CheckInternetConnection())
            {
                IsBusy = true;
                await Task.Delay(500);
                IsBusy = false;
                return;
            }

            // The connection is back: a pending create is sent again, otherwise the lists are
            // loaded again.
            if (workOrderAdded)
            {
                IsBusy = true;
                await AddWorkOrderAsync();
            }
            else
            {
                Initialize();
            }

            // Both error layouts are hidden and the form is shown without waiting for Initialize
            // to finish.
            SomethingWentWrongIncludedLayout.Visibility = ViewStates.Gone;
            NoInternetConnectionIncludedLayout.Visibility = ViewStates.Gone;
            ScrollViewAddWorkOrder.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Position 0 is the facility placeholder. In that case nothing is fetched and the assignee
        /// and follower spinners are cleared.
        /// </summary>
        private async void InitializeAssigneeSpinner(int position)
        {
            IsBusy = true;
            if (position != 0)
            {
                // Sends, as a string, the Id of the facility at the same spinner position.
                var responseForAssignee = await WorkOrderManager.GetWorkOrderAssignees(ResponseForFacility[position].Id.ToString());

                if (!responseForAssignee.IsSuccess || responseForAssignee.Data == null)
                {
                    // A 500 only shows an alert; it returns before the spinners are rebound, so
                    // they keep what they held before.
                    if (responseForAssignee.StatusCode == 500)
                    {
                        ShowAlertDialog("Ok", "Server not reachable.", null);
                        IsBusy = false;
                        return;
                    }
                    else
                    {
                        assigneTryAgain = true;
                        assginePosition = position;
                        SomethingWentWrongIncludedLayout.Visibility = ViewStates.Visible;
                        IsBusy = false;
                        return;
                    }
                }

                // The assignee list is used as returned, while the follower and watcher lists are
                // separate copies. This lets each one get its own placeholder row or removal
                // without affecting the others.
                ResponseForAssignee = (List<AddWorkOrderAssigneesList>)responseForAssignee.Data;
                ResponseForFollwers = new List<AddWorkOrderAssigneesList>(responseForAssignee.Data);
                ResponseForWatchers = new List<AddWorkOrderAssigneesList>(responseForAssignee.Data);
                // The logged-in user can be assigned or followed but is never offered as a
                // watcher.
                var workerOrderLoginUser = responseForAssignee.Data.Find(x => x.Id == SharedPreferences.Instance.NameId);
                if(workerOrderLoginUser!=null)
                    ResponseForWatchers.Remove(workerOrderLoginUser);

                // A facility with no assignees disables the assignee, follower, watcher and
                // follow-up comment fields together.
                if (ResponseForAssignee == null || ResponseForAssignee.Count == 0)
                {
                    ViewDisableHelper.EditTextFieldSetGrayColor(editTextAssignTo);
                    ViewDisableHelper.EditTextFieldDisable(editTextAssignTo, spnAssignTo);
                    ViewDisableHelper.EditTextFieldRightLeftGrayImageChange(editTextAssignTo, Resources);

                    ViewDisableHelper.EditTextFieldSetGrayColor(editTextFollowupAssignee);
                    ViewDisableHelper.EditTextFieldDisable(editTextFollowupAssignee, spnFollowupAssignee);
                    ViewDisableHelper.EditTextFieldRightLeftGrayImageChange(editTextFollowupAssignee, Resources);


                    ViewDisableHelper.EditTextFieldSetGrayColor(editTextWatchers);
                    ViewDisableHelper.EditTextFieldDisable(editTextWatchers, null);
                    ViewDisableHelper.EditTextFieldRightLeftGrayImageChange(editTextWatchers, Resources);

                    ViewDisableHelper.EditTextFieldSetGrayColor(followUpCommentEditText);
                    ViewDisableHelper.EditTextFieldDisable(followUpCommentEditText, null);
                    ViewDisableHelper.EditTextFieldRightLeftGrayImageChange(followUpCommentEditText, Resources);

                }
                else
                {
                    ViewDisableHelper.EditTextFieldRemovGrayColor(editTextAssignTo);
                    ViewDisableHelper.EditTextFieldEnable(editTextAssignTo, spnAssignTo);
                    ViewDisableHelper.EditTextFieldResetRightLeftGrayImage(editTextAssignTo, Resources);

                    ViewDisableHelper.EditTextFieldRemovGrayColor(editTextFollowupAssignee);
                    ViewDisableHelper.EditTextFieldEnable(editTextFollowupAssignee, spnFollowupAssignee);
                    ViewDisableHelper.EditTextFieldResetRightLeftGrayImage(editTextFollowupAssignee, Resources);


                    ViewDisableHelper.EditTextFieldRemovGrayColor(editTextWatchers);
                    ViewDisableHelper.EditTextFieldEnable(editTextWatchers, null);
                    ViewDisableHelper.EditTextFieldResetRightLeftGrayImage(editTextWatchers, Resources);


                }

            }
            // At position 0 the fetch is skipped, and these calls then clear the assignee and
            // follower spinners and their text.
            SetAssignToSpinner(position);
            SetFollowUpSpinner(position);
            IsBusy = false;
        }

        /// <summary>
        /// Position 0 is the facility placeholder. In that case nothing is fetched and the unit
        /// spinner is cleared.
        /// </summary>
        private async void InitializeUnitSpinner(int position)
        {
            IsBusy = true;
            if (position != 0)
            {
                // Uses the facility at the same position as the assignee fetch; the two requests
                // are independent of each other.
                var responseForUnit = await WorkOrderManager.GetWorkOrderUnits(ResponseForFacility[position].Id.ToString());

                if (!responseForUnit.IsSuccess || responseForUnit.Data == null)
                {
                    if (responseForUnit.StatusCode == 500)
                    {
                        ShowAlertDialog("Ok", "Server not reachable.", null);
                        IsBusy = false;
                        return;
                    }
                    else
                    {
                        // Other unit failures show an alert only; unlike the assignee path, no
                        // retry state is recorded.
                        ShowAlertDialog("Ok", "Something went wrong, please try again.", null);
                        IsBusy = false;
                        return;
                    }
                }

                ResponseForUnit = (List<AddWorkOrderUnitsList>)responseForUnit.Data;
                // Units named "Default" are never offered.
                ResponseForUnit.RemoveAll(x => x.Name.Equals("Default"));


                // Counted after the removal. A facility whose only unit is "Default" therefore
                // leaves the unit field disabled.
                if (ResponseForUnit == null || ResponseForUnit.Count == 0)
                {
                    ViewDisableHelper.EditTextFieldSetGrayColor(editTextUnit);
                    ViewDisableHelper.EditTextFieldDisable(editTextUnit, spnUnit);
                    ViewDisableHelper.EditTextFieldRightLeftGrayImageChange(editTextUnit, Resources);
                }
                else
                {
                    ViewDisableHelper.EditTextFieldRemovGrayColor(editTextUnit);
                    ViewDisableHelper.EditTextFieldEnable(editTextUnit, spnUnit);
                    ViewDisableHelper.EditTextFieldResetRightLeftGrayImage(editTextUnit, Resources);
                }
            }
            SetUnitSpinner(position);
            IsBusy = false;
        }

        /// <summary>
        /// Title and description are checked on each keystroke. An empty string from the validator
        /// means the text is valid, and the error is then hidden.
        /// </summary>
        private void EditText_TextChangedEvent(object sender, TextChangedEventArgs e)
        {
            var editText = sender as EditText;
            // One handler serves both fields and branches on the sender's id.
            if (editText.Id == Resource.Id.editTextTitle)
            {
                // ErrorEnabled is switched on first so a message can show, then switched off again
                // when the validator finds nothing.
                textInputlayoutTitle.ErrorEnabled = true;
                var error = Validations.TryValidateWorkOrderTitle(editText.Text);
                textInputlayoutTitle.Error = error;
                if (error.Equals(string.Empty))
                {
                    textInputlayoutTitle.ErrorEnabled = false;
                }
            }

            if (editText.Id == Resource.Id.editTextDescription)
            {
                textInputlayoutDescription.ErrorEnabled = true;
                var error = Validations.TryValidateWorkOrderDescription(editText.Text);
                textInputlayoutDescription.Error = error;
                if (error.Equals(string.Empty))
                {
                    textInputlayoutDescription.ErrorEnabled = false;
                }
            }
        }

        /// <summary>
        /// Facilities and categories are loaded one after the other. Only a failed facility call
        /// blocks the screen; a missing category list leaves the category spinner empty.
        /// </summary>
        private async void Initialize()
        {
            IsBusy = true;

            // When offline, the form is hidden behind the no-connection layout and nothing is
            // fetched.
            if (!CheckInternetConnection())
            {
                IsBusy = false;
                NoInternetConnectionIncludedLayout.Visibility = ViewStates.Visible;
                ScrollViewAddWorkOrder.Visibility = ViewStates.Gone;
                return;
            }

            // Facilities, then categories, are awaited one after the other for the same company
            // id.
            var responseForFacility = await WorkOrderManager.GetWorkOrderFacilities(SharedPreferences.CompanyId);
            var responseForCategory = await WorkOrderManager.GetWorkOrderCategories(SharedPreferences.CompanyId, false, false);
            // IsBusy is cleared before the results are checked, so the failure paths below do not
            // clear it themselves.
            IsBusy = false;

            if (!responseForFacility.IsSuccess || responseForFacility.Data == null)
            {
                if (responseForFacility.StatusCode == 500)
                {
                    // On a 500 the form stays on screen with whatever spinners it already had.
                    ShowAlertDialog("Ok", "Server not reachable.", null);
                    return;
                }
                else
                {
                    SomethingWentWrongIncludedLayout.Visibility = ViewStates.Visible;
                    ScrollViewAddWorkOrder.Visibility = ViewStates.Gone;
                    return;
                }
            }

            // The facility list is replaced as a whole, so a reload after a retry gets a single
            // placeholder in front, not a second one.
            ResponseForFacility = (List<AddWorkOrderFacilitiesList>)responseForFacility.Data;
            addWorkOrderCategoryList = (List<AddWorkOrderCategoriesList>)responseForCategory.Data;

            // Categories of the scheduled preventative maintenance type cannot be picked on this
            // screen.
            if(addWorkOrderCategoryList != null)
                addWorkOrderCategoryList.RemoveAll(x => x.Type == AppConstants.CategoryType.ScheduledPreventativeMaintenance);

            // Categories are bound first, then facilities, then priorities; each Set method adds
            // its own placeholder where it has one.
            SetCategorySpinner();
            SetFacilitySpinner();
            SetPrioritySpinner();
        }

        /// <summary>
        /// Each photo adds one row to lnrAddPhotos and one entry to FilesToUpload at the same
        /// moment. Deleting relies on the row's child index matching the list index, so nothing
        /// else may be added to lnrAddPhotos.
        /// </summary>
        private void AddImage(string path)
        {
            var inflater = LayoutInflater;
            // One small thumbnail row is inflated per photo.
            var view = inflater.Inflate(Resource.Layout.add_photo_small, null);

            var imgBtnDeleteImage = view.FindViewById<ImageView>(Resource.Id.imageViewCrossIcon);
            var imgAddPhotoSmall = view.FindViewById<ImageView>(Resource.Id.imageViewAddPhotoSmallSize);
            imgAddPhotoSmall.SetScaleType(ImageView.ScaleType.CenterCrop);
            // The thumbnail is decoded at 200 by 200, with the same not-available drawable for the
            // loading and error images.
            MediaHelper.LoadOfflineThumbnailImageWithMemoryPolicy(imgAddPhotoSmall, path, Resource.Drawable.PlaceHolderImageNotAvailable, Resource.Drawable.PlaceHolderImageNotAvailable, 200, 200);


            // The index is looked up at click time, not fixed when the row is added, so earlier
            // deletions are taken into account. With photos A, B and C, deleting A first leaves C
            // at index 1, and C's delete then removes FilesToUpload[1].
            imgBtnDeleteImage.Click += (object sender, EventArgs e) =>
            {
                var index = lnrAddPhotos.IndexOfChild(view);
                lnrAddPhotos.RemoveViewAt(index);
                FilesToUpload.RemoveAt(index);

                noOfAddedPhotos--;
                TextViewPhotoCount.Text = "(" + noOfAddedPhotos + ")";
            };
            lnrAddPhotos.AddView(view);
            FilesToUpload.Add(new SendAddedPhoto { OriginalFileName = path });

            noOfAddedPhotos++;
            TextViewPhotoCount.Text = "(" + noOfAddedPhotos + ")";
        }

        /// <summary>
        /// A placeholder with Id -1 goes in at index 0. Every facility position taken from the
        /// spinner therefore maps straight into ResponseForFacility, and position 0 means none.
        /// </summary>
        private void SetFacilitySpinner()
        {
            spnFacility.Adapter?.Dispose();

            AddWorkOrderFacilitiesList obj = new AddWorkOrderFacilitiesList()
            {
                Id = -1,
                Name = "Select Facility"
            };
            // Inserted into ResponseForFacility itself. Initialize replaces that list before each
            // call, so it holds one placeholder.
            ResponseForFacility.Insert(0, obj);

            WorkOrderDropDownAdapter adapter = new WorkOrderDropDownAdapter(this, ResponseForFacility);
            // Registering this activity as the listener routes facility choices to OnItemSelected.
            spnFacility.OnItemSelectedListener = this;
            spnFacility.Adapter = adapter;
            adapter.SetDropDownViewResource(Resource.Layout.spinner_text_two);
        }

        /// <summary>
        /// Same placeholder rule as facilities. Without categories the spinner has no adapter and
        /// the field is cleared.
        /// </summary>
        private void SetCategorySpinner()
        {
            spnCategory.Adapter?.Dispose();

            // With a non-empty list, the placeholder goes first and CategorySpinnerAdapter draws
            // the rows.
            if (addWorkOrderCategoryList != null && addWorkOrderCategoryList.Count > 0)
            {
                AddWorkOrderCategoriesList obj = new AddWorkOrderCategoriesList()
                {
                    Id = -1,
                    Name = "Select Category"
                };
                addWorkOrderCategoryList.Insert(0, obj);

                CategorySpinnerAdapter adapter = new CategorySpinnerAdapter(this, addWorkOrderCategoryList);
                spnCategory.Adapter = adapter;
                spnCategory.OnItemSelectedListener = this;
            }
            else
            {
                // With no adapter the spinner position reads -1, which create and preview treat as
                // no category.
                spnCategory.Adapter = null;
                editTextCategory.Text = string.Empty;
            }
        }

        /// <summary>
        /// The placeholder is added only when a real facility is chosen and units exist. It is
        /// inserted into the list itself, so each reload must start from a freshly fetched list.
        /// </summary>
        private void SetUnitSpinner(int position)
        {
            spnUnit.Adapter?.Dispose();

            if (ResponseForUnit.Count > 0 && position != 0)
            {
                AddWorkOrderUnitsList obj = new AddWorkOrderUnitsList()
                {
                    Id = -1,
                    Name = "Select Unit"
                };
                ResponseForUnit.Insert(0, obj);

                // The adapter shows a projection of the names in the same order, so positions
                // still map to ResponseForUnit.
                var adapter = new ArrayAdapter(this, Resource.Layout.custom_spinner_item, ResponseForUnit.Select(x => x.Name).ToList());

                spnUnit.Adapter = adapter;
                spnUnit.OnItemSelectedListener = this;
                adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            }
            else
            {
                // With no adapter, SelectedItemPosition is -1, which ValidateFields counts as no
                // unit.
                spnUnit.Adapter = null;
                editTextUnit.Text = string.Empty;
            }
        }

        /// <summary>
        /// The placeholder row has an empty last name, so the text shown is "Select Assignee " with
        /// a trailing space. OnItemSelected handles that case separately.
        /// </summary>
        private void SetAssignToSpinner(int position)
        {
            spnAssignTo.Adapter?.Dispose();

            if (ResponseForAssignee.Count > 0 && position != 0)
            {
                AddWorkOrderAssigneesList obj = new AddWorkOrderAssigneesList()
                {
                    Id = "-1",
                    FirstName = "Select Assignee",
                    LastName = "",
                    Email = ""
                };
                ResponseForAssignee.Insert(0, obj);

                // Each row is the first and last name joined by a space. The projection keeps the
                // order, so positions map back to ResponseForAssignee.
                var adapter = new ArrayAdapter(this, Resource.Layout.custom_spinner_item, ResponseForAssignee.Select(x => x.FirstName?.ToString() + " " + x.LastName?.ToString()).ToList());

                spnAssignTo.Adapter = adapter;
                spnAssignTo.OnItemSelectedListener = this;
                adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            }
            else
            {
                // With no adapter the position is -1, and AddWorkOrderAsync then uses an empty
                // assignee.
                spnAssignTo.Adapter = null;
                editTextAssignTo.Text = string.Empty;
            }
        }

        /// <summary>
        /// Binds the follower spinner the same way as the assignee spinner, with a "Select
        /// Follower" placeholder inserted into ResponseForFollwers. At position 0, or when there
        /// are no followers, the spinner gets no adapter and the follower text is cleared.
        /// </summary>
        private void SetFollowUpSpinner(int position)
        {
            spnFollowupAssignee.Adapter?.Dispose();

            if (ResponseForFollwers.Count > 0 && position != 0)
            {
                AddWorkOrderAssigneesList obj = new AddWorkOrderAssigneesList()
                {
                    Id = "-1",
                    FirstName = "Select Follower",
                    LastName = "",
                    Email = ""
                };
                ResponseForFollwers.Insert(0, obj);

                var adapter = new ArrayAdapter(this, Resource.Layout.custom_spinner_item, ResponseForFollwers.Select(x => x.FirstName?.ToString() + " " + x.LastName?.ToString()).ToList());

                spnFollowupAssignee.Adapter = adapter;
                spnFollowupAssignee.OnItemSelectedListener = this;
                adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            }
            else
            {
                spnFollowupAssignee.Adapter = null;
                editTextFollowupAssignee.Text = string.Empty;
            }
        }

        /// <summary>
        /// Binds the four priority labels in list order, so position 0 is "Select Priority"; no
        /// fetch is involved.
        /// </summary>
        private void SetPrioritySpinner()
        {
            spnPriority.Adapter?.Dispose();

            var adapter = new ArrayAdapter(this, Resource.Layout.custom_spinner_item, Priority.Select(x => x.Value).ToList());

            spnPriority.Adapter = adapter;
            spnPriority.OnItemSelectedListener = this;
            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
        }

        /// <summary>
        /// Toolbar navigation also lands here; Finish runs after the base back handling.
        /// </summary>
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            this.Finish();
        }

        /// <summary>
        /// workOrderAdded is set once the fields pass validation, so the retry screens resubmit instead
        /// of reloading the form.
        /// </summary>
        private void ButtonCreateWO_Click(object sender, EventArgs e)
        {
            // Taps that IsConcurrentClick reports as too close together are dropped.
            if (WorkOrder.Helpers.Utils.IsConcurrentClick(200))
                return;
            // CreateWorkOrder is async void, so this handler returns at its first await.
            CreateWorkOrder(sender);
        }

        /// <summary>
        /// The button stays disabled until the attempt ends. Any exception ends the attempt with an
        /// error message, and the finally block enables the button again and clears the field errors.
        /// </summary>
        private async void CreateWorkOrder(object sender)
        {
            // sender is the create button. It stays disabled for the whole attempt and is enabled
            // again in finally.
            var btn = (Button)sender;
            try
            {
                workOrderAdded = false;
                btn.Enabled = false;
                // Set through RunOnUiThread, while the early returns below clear IsBusy directly.
                RunOnUiThread(() => IsBusy = true);

                // No single field is flagged on failure; the dialog asks for all required fields.
                if (!ValidateFields())
                {
                    IsBusy = false;
                    ShowAlertDialog("Ok", "Fill all the required fields properly.", null);
                    return;
                }


                // Assignee and follower are compared by their displayed names. Two empty fields
                // are allowed.
                if (!string.IsNullOrEmpty(editTextFollowupAssignee.Text) || !string.IsNullOrEmpty(editTextAssignTo.Text))
                {
                    // Both fields hold displayed names, so the same person picked in both spinners
                    // gives equal text and is rejected.
                    if (editTextFollowupAssignee.Text == editTextAssignTo.Text)
                    {
                        IsBusy = false;
                        ShowAlertDialog("Ok", "Follower can't be same as the assignee", null);
                        return;
                    }
                }

                // Set before the connection check, so the no-connection retry sends this order
                // again instead of reloading the lists.
                workOrderAdded = true;

                if (!CheckInternetConnection())
                {
                    IsBusy = false;
                    NoInternetConnectionIncludedLayout.Visibility = ViewStates.Visible;
                    ScrollViewAddWorkOrder.Visibility = ViewStates.Gone;
                    return;
                }

                // Awaited, so finally runs only after the uploads and the create call have
                // finished.
                await AddWorkOrderAsync();
                return;

            }
            catch (System.Exception)
            {
                IsBusy = false;
                ShowAlertDialog("Ok", "Something went wrong, please try again.", null);
                return;
            }
            finally
            {
                // Runs on every exit from the try block, including the validation returns.
                btn.Enabled = true;
                textInputlayoutTitle.ErrorEnabled = false;
                textInputlayoutDescription.ErrorEnabled = false;
            }
        }

        /// <summary>
        /// Maps the label in editTextPriority back through the Priority list. A category preset
        /// writes that label without moving the priority spinner, so the text is used rather than
        /// the spinner position.
        /// </summary>
        private int GetPriorityPosition()
        {
            return PriorityPosition.GetPriorityPosition(Priority, editTextPriority.Text);

        }

        /// <summary>
        /// Photos are uploaded one at a time before the order is sent. A failed upload sets
        /// isImageUploadingFailed and is skipped, but the order is still created with the images
        /// that did upload.
        /// </summary>
        private async Task AddWorkOrderAsync()
        {

            // Reset for each attempt, so a failed upload from an earlier attempt does not trigger
            // the warning again.
            isImageUploadingFailed = false;            
            uploadedImages = new List<SendAddedPhoto>();

            // Photos upload one at a time in the order they were added; a retry uploads every
            // photo again from the start.
            foreach (var item in FilesToUpload)
            {
                await UploadPhotos(item.OriginalFileName);
            }

            AddWorkOrderAssigneesList selectedAssignee;
            AddWorkOrderAssigneesList selectedFollower;

            // -1 means the spinner has no adapter; an empty assignee is used in that case.
            if (spnAssignTo.SelectedItemPosition != -1)
                selectedAssignee = ResponseForAssignee[spnAssignTo.SelectedItemPosition];
            else
            {
                selectedAssignee = new AddWorkOrderAssigneesList();
                selectedAssignee.Id = string.Empty;
                selectedAssignee.FirstName = string.Empty;
                selectedAssignee.LastName = string.Empty;
            }


            if (spnFollowupAssignee.SelectedItemPosition != -1)
                selectedFollower = ResponseForFollwers[spnFollowupAssignee.SelectedItemPosition];
            else
            {
                selectedFollower = new AddWorkOrderAssigneesList();
                selectedFollower.Id = string.Empty;
                selectedFollower.FirstName = string.Empty;
                selectedFollower.LastName = string.Empty;
            }

            string assignedToName = string.Empty;
            string assignedToId = string.Empty;
            string followUpAssignedId = string.Empty;



            // The placeholder row is recognised by both its name and its -1 id, and is sent as no
            // assignee.
            if (selectedAssignee.FirstName == "Select Assignee" && selectedAssignee.Id == "-1")
            {
                assignedToName = string.Empty;
                assignedToId = string.Empty;
            }
            else
            {
                // Trim drops the trailing space when the last name is empty.
                assignedToName = (selectedAssignee?.FirstName + " " + selectedAssignee?.LastName).Trim();
                assignedToId = selectedAssignee?.Id;
            }

            if (selectedFollower.FirstName == "Select Follower" && selectedFollower.Id == "-1")
            {
                followUpAssignedId = string.Empty;
            }
            else
            {
                followUpAssignedId = selectedFollower?.Id;
            }
            // An empty follower id is sent as null, not as an empty string.
            if (followUpAssignedId.Equals(string.Empty))
            {
                followUpAssignedId = null;
            }

            int? categoryId;
            string categoryName;
            // Position 0 is the placeholder and -1 means no adapter; both send no category.
            if (spnCategory.SelectedItemPosition <= 0 || addWorkOrderCategoryList == null)
            {
                categoryId = null;
                categoryName = string.Empty;
            }
            else
            {
                categoryId = addWorkOrderCategoryList[spnCategory.SelectedItemPosition].Id;
                categoryName = addWorkOrderCategoryList[spnCategory.SelectedItemPosition].Name;
            }

            // The facility position is above 0 here because ValidateFields passed, while the unit
            // falls back to null at position 0 or -1. A null categoryId becomes an empty string
            // through categoryId + "", and an id of 7 becomes "7".
            var workOrder = new WorkOrderAddApiModel()
            {
                UnitId = spnUnit.SelectedItemPosition > 0 ? ResponseForUnit[spnUnit.SelectedItemPosition].Id : null,
                UnitName = spnUnit.SelectedItemPosition > 0 ? ResponseForUnit[spnUnit.SelectedItemPosition].Name : null,
                FacilityId = ResponseForFacility[spnFacility.SelectedItemPosition].Id,
                FacilityName = ResponseForFacility[spnFacility.SelectedItemPosition].Name,
                CompanyId = Convert.ToInt32(SharedPreferences.CompanyId),
                CompanyName = SharedPreferences.CompanyName,
                Title = editTextTitle.Text.Trim(),
                Description = editTextDescription.Text.Trim(),
                WorkOrderPriority = GetPriorityPosition(),
                WorkOrderStatus = 1,
                AssignedToId = assignedToId, //employee id
                AssignedToName = assignedToName, //appUser id((employee as appuser)
                WorkOrderCategoryId = categoryId == -1 ? "" : categoryId + "",
                WorkOrderCategoryName = categoryName,
                Photos = uploadedImages,
                DueDate = (string.IsNullOrEmpty(editTextDueDate.Text) ? default(DateTime?) : DateTime.ParseExact(editTextDueDate.Text, "MM/dd/yyyy", null)),
                WatchersIds = selectedWatcherIdsList,
                SendEmailNotificationsToWatchers = checkSendEmailWatcherCheckbox,
                SendInAppNotificationsToWatchers = checkAppWatcherCheckbox,
                SendReadReceiptEmailNotifications = checkSendEmailCheckbox,
                SendReadReceiptInAppNotifications = checkSendAppCheckbox,
                FollowUpAssigneeId = followUpAssignedId,
                FollowUpInstruction = string.IsNullOrEmpty(followUpCommentEditText.Text) ? string.Empty : followUpCommentEditText.Text,
            };

            // A recurrence is sent only when the recurring field shows the custom entry, which
            // happens only after a successful submit of the popup.
            if (editTextRecurring.Text != AppConstants.SetAsRecurringList[1])
            {
                workOrder.IsRecurring = false;
                workOrder.WorkOrderRecurrence = null;
            }
            else
            {
                workOrder.IsRecurring = true;
                workOrder.WorkOrderRecurrence = new WorkOrderAddRecurrenceModel();
                if (switchButtonMonthly.Checked) { workOrder.WorkOrderRecurrence.Frequency = (int)frequency.Monthly; }
                // Weekly is checked after monthly, so if both switches were ever on, the frequency
                // sent would be weekly.
                if (switchButtonWeekly.Checked) { workOrder.WorkOrderRecurrence.Frequency = (int)frequency.Weekly; }
                workOrder.WorkOrderRecurrence.IsSunday = sundayCheckoxValue;
                workOrder.WorkOrderRecurrence.IsMonday = mondayCheckoxValue;
                workOrder.WorkOrderRecurrence.IsTuesday = tuesdayCheckoxValue;
                workOrder.WorkOrderRecurrence.IsWednesday = wednesdayCheckoxValue;
                workOrder.WorkOrderRecurrence.IsThursday = thusdayCheckoxValue;
                workOrder.WorkOrderRecurrence.IsFriday = fridayCheckoxValue;
                workOrder.WorkOrderRecurrence.IsSaturday = saturdayCheckoxValue;
                // A count of "3" is sent as 3, and an empty count as null.
                workOrder.WorkOrderRecurrence.RepeatEveryNWeek = !string.IsNullOrEmpty(repeatEveryNWeek) ? Convert.ToInt32(repeatEveryNWeek) : (int?)null;
                // The list itself is sent, sorted if the month-day grid was closed after the last
                // pick.
                workOrder.WorkOrderRecurrence.RepeatEveryMonthOn = recurringMonthOfDayList;
                workOrder.WorkOrderRecurrence.TerminateOn = terminateDate;
                workOrder.WorkOrderRecurrence.IsProcessed = false;
                workOrder.WorkOrderRecurrence.RepeatEveryNMonth = string.IsNullOrEmpty(repeatOnValue) ? string.Empty : repeatOnValue;
            }

            var response = await WorkOrderManager.AddWorkOrder(workOrder);
            // Cleared as soon as the server answers, whatever the outcome.
            IsBusy = false;
            if (!response.IsSuccess)
            {
                if (response.StatusCode == 400 && !string.IsNullOrEmpty(response.Message))
                {
                    // The server's 400 message is shown after removing JSON array brackets, quotes
                    // and backslashes. For example, ["Title is required"] becomes Title is
                    // required.
                    ShowAlertDialog("Ok",response.Message.Replace("[\"", string.Empty).Replace("\"]", string.Empty).Replace("\\", string.Empty), null);
                    return;
                }

                // Any other failure swaps the form for the error layout. Its retry resubmits,
                // because workOrderAdded is still true.
                IsBusy = false;
                SomethingWentWrongIncludedLayout.Visibility = ViewStates.Visible;
                ScrollViewAddWorkOrder.Visibility = ViewStates.Gone;

                return;
            }
            Intent intent = new Intent(this, typeof(WorkOrderDescriptionActivity));
            // response.Data goes to the details screen as the localWorkOrderId extra.
            intent.PutExtra("localWorkOrderId", response.Data);
            // When some images failed, the user has to confirm before the details screen opens.
            // FinishAffinity also closes the activities below this one in the task.
            if (isImageUploadingFailed)
            {
                
                CreateAlertDialog();
                builder.SetMessage("Work order created, some images might not be uploaded.");
                builder.SetView(null);
                builder.SetPositiveButton("Ok", delegate
                {
                    FinishAffinity();
                    StartActivity(intent);
                });
                alertDialog = builder.Create();
                alertDialog.SetCancelable(false);
                alertDialog.Show();
            }
            else
            {
                // Finishing this screen means back from the details screen does not return here.
                Finish();
                StartActivity(intent);
            }
        }

        private void SpnFacility_Touch(object sender, EventArgs e)
        {
            HideKeyboard();
        }

        /// <summary>
        /// Position 0 or below covers both the placeholder row and a spinner with no adapter (-1).
        /// A unit is required only when the chosen category makes it mandatory.
        /// </summary>
        private bool ValidateFields()
        {
            // For example, a chosen facility and priority with a title but a blank description
            // returns false; a title or description of only whitespace also fails, because of
            // Trim.
            if (spnFacility.SelectedItemPosition <= 0 || (spnUnit.SelectedItemPosition <= 0 && IsUnitMandatory) || string.IsNullOrEmpty(editTextPriority.Text) || editTextTitle.Text.Trim().Equals(string.Empty) || editTextDescription.Text.Trim().Equals(string.Empty))            
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Builds the same model as create but without uploading anything. Photos here are the
        /// local file paths from FilesToUpload, and the model is passed to the preview screen as
        /// JSON.
        /// </summary>
        private void ButtonPreviewWO_Click(object sender, EventArgs e)
        {
            if (WorkOrder.Helpers.Utils.IsConcurrentClick(200))
                return;

            // Unlike create, preview runs the follower check before field validation.
            if (!string.IsNullOrEmpty(editTextFollowupAssignee.Text) || !string.IsNullOrEmpty(editTextAssignTo.Text))
            {
                if (editTextFollowupAssignee.Text == editTextAssignTo.Text)
                {
                    IsBusy = false;
                    ShowAlertDialog("Ok", "Follower can't be same as the assignee", null);
                    return;
                }
            }


            if (!ValidateFields())
            {
                ShowAlertDialog("Ok", "Fill all the required fields properly.", null);
                textInputlayoutDescription.ErrorEnabled = false;
                textInputlayoutTitle.ErrorEnabled = false;
                return;
            }

            AddWorkOrderAssigneesList selectAssignee;
            // The assignee placeholder is excluded by its -1 id and is sent as an empty assignee.
            if (spnAssignTo.SelectedItemPosition != -1 && ResponseForAssignee[spnAssignTo.SelectedItemPosition].Id != "-1")
                selectAssignee = ResponseForAssignee[spnAssignTo.SelectedItemPosition];
            else
            {
                selectAssignee= new AddWorkOrderAssigneesList();
                selectAssignee.Id = string.Empty;
                selectAssignee.FirstName = string.Empty;
                selectAssignee.LastName = string.Empty;
            }

            var followUpName = string.Empty;
            var followUpId = string.Empty;
            AddWorkOrderAssigneesList selectedFollower;
            if (spnFollowupAssignee.SelectedItemPosition != -1)
                selectedFollower = ResponseForFollwers[spnFollowupAssignee.SelectedItemPosition];
            else
            {
                selectedFollower = new AddWorkOrderAssigneesList();
                selectedFollower.Id = string.Empty;
                selectedFollower.FirstName = string.Empty;
                selectedFollower.LastName = string.Empty;
            }




            if (selectedFollower.FirstName == "Select Follower" && selectedFollower.Id == "-1")
            {
                followUpId = string.Empty;

            }
            else
            {
                // Preview also fills FollowUpAssigneeName, which create leaves unset.
                followUpName = (selectedFollower?.FirstName + " " + selectedFollower?.LastName).Trim();
                followUpId = selectedFollower?.Id;
            }

            // With no follower, both the id and the name become null.
            if (followUpId.Equals(string.Empty))
            {
                followUpName = null;
                followUpId = null;
            }

            int? categoryId = null;
            string categoryName = string.Empty;
            // Position 0 or -1 means no category; a null list also leaves these defaults.
            if (spnCategory.SelectedItemPosition <= 0)
            {
                categoryId = null;
                categoryName = string.Empty;
            }
            else if (addWorkOrderCategoryList != null)
            {
                categoryId = addWorkOrderCategoryList[spnCategory.SelectedItemPosition].Id;
                categoryName = addWorkOrderCategoryList[spnCategory.SelectedItemPosition].Name;
            }
           
            // The same fields as create, except that no upload has happened and the photos are
            // local paths.
            var workOrder = new WorkOrderAddApiModel()
            {
                UnitId = spnUnit.SelectedItemPosition > 0 ? ResponseForUnit[spnUnit.SelectedItemPosition].Id : null,
                UnitName = spnUnit.SelectedItemPosition > 0 ? ResponseForUnit[spnUnit.SelectedItemPosition].Name : null,
                FacilityId = ResponseForFacility[spnFacility.SelectedItemPosition].Id,
                FacilityName = ResponseForFacility[spnFacility.SelectedItemPosition].Name,
                CompanyId = Convert.ToInt32(SharedPreferences.CompanyId),
                CompanyName = SharedPreferences.CompanyName,
                Title = editTextTitle.Text.Trim(),
                Description = editTextDescription.Text.Trim(),
                WorkOrderPriority = GetPriorityPosition(),
                WorkOrderStatus = 1,
                WorkOrderCategoryId = categoryId == -1 ? "" : categoryId + "",
                WorkOrderCategoryName = categoryName,
                AssignedToId = selectAssignee.Id,//employee id
                AssignedToName = (selectAssignee?.FirstName + " " + selectAssignee?.LastName).Trim(),//appUser id((employee as appuser)
                Photos = FilesToUpload,
                DueDate = (string.IsNullOrEmpty(editTextDueDate.Text) ? default(DateTime?) : DateTime.ParseExact(editTextDueDate.Text, "MM/dd/yyyy", null)),
                SendEmailNotificationsToWatchers = checkSendEmailWatcherCheckbox,
                SendInAppNotificationsToWatchers = checkAppWatcherCheckbox,
                SendReadReceiptEmailNotifications = checkSendEmailCheckbox,
                SendReadReceiptInAppNotifications = checkSendAppCheckbox,
                WatchersIds = selectedWatcherIdsList,
                FollowUpAssigneeId = followUpId,
                FollowUpAssigneeName = followUpName,
                FollowUpInstruction = string.IsNullOrEmpty(followUpCommentEditText.Text) ? string.Empty : followUpCommentEditText.Text,
            };

            // The recurrence is built exactly as in create, from the saved popup values.
            if (editTextRecurring.Text != AppConstants.SetAsRecurringList[1])
            {
                workOrder.IsRecurring = false;
                workOrder.WorkOrderRecurrence = null;
            }
            else
            {
                workOrder.IsRecurring = true;
                workOrder.WorkOrderRecurrence = new WorkOrderAddRecurrenceModel();
                if (switchButtonMonthly.Checked) { workOrder.WorkOrderRecurrence.Frequency = (int)frequency.Monthly; }
                if (switchButtonWeekly.Checked) { workOrder.WorkOrderRecurrence.Frequency = (int)frequency.Weekly; }
                workOrder.WorkOrderRecurrence.IsSunday = sundayCheckoxValue;
                workOrder.WorkOrderRecurrence.IsMonday = mondayCheckoxValue;
                workOrder.WorkOrderRecurrence.IsTuesday = tuesdayCheckoxValue;
                workOrder.WorkOrderRecurrence.IsWednesday = wednesdayCheckoxValue;
                workOrder.WorkOrderRecurrence.IsThursday = thusdayCheckoxValue;
                workOrder.WorkOrderRecurrence.IsFriday = fridayCheckoxValue;
                workOrder.WorkOrderRecurrence.IsSaturday = saturdayCheckoxValue;
                workOrder.WorkOrderRecurrence.RepeatEveryNWeek = !string.IsNullOrEmpty(repeatEveryNWeek) ? Convert.ToInt32(repeatEveryNWeek) : (int?)null;
                workOrder.WorkOrderRecurrence.RepeatEveryMonthOn = recurringMonthOfDayList;
                workOrder.WorkOrderRecurrence.TerminateOn = terminateDate;
                workOrder.WorkOrderRecurrence.IsProcessed = false;
                workOrder.WorkOrderRecurrence.RepeatEveryNMonth = string.IsNullOrEmpty(repeatOnValue) ? string.Empty : repeatOnValue;
            }

            // The whole model, including the recurrence and the local photo paths, travels as one
            // JSON string in the listPreview extra.
            var json = JsonConvert.SerializeObject(workOrder);
            var intent = new Intent(this, typeof(PreviewWorkOrderActivity));
            intent.PutExtra("listPreview", json);
            StartActivity(intent);
        }

        /// <summary>
        /// Each image is rotated through BitmapHelpers and sent as a JPEG at quality 50. Only a
        /// successful upload adds its server id, file name and URL to uploadedImages.
        /// </summary>
        private async Task UploadPhotos(string imagePath)
        {
            byte[] data = null;

            // RotateBitmap loads the image from its path, and the result is compressed into memory
            // below.
            var bitmap = BitmapHelpers.RotateBitmap(imagePath);

            var stream = new System.IO.MemoryStream();
            bitmap.Compress(Android.Graphics.Bitmap.CompressFormat.Jpeg, 50, stream);
            // The JPEG bytes are sent as a single array.
            data = stream.ToArray();
            var response = await WorkOrderManager.UploadImage(data);
            // A failed upload is recorded and skipped; the loop in AddWorkOrderAsync goes on to
            // the next photo.
            if (!response.IsSuccess)
            {
                isImageUploadingFailed = true;
                return;
            }

            var _results = response.Data;
            // The server's FileURL is stored in OriginalFileName of the uploaded record.
            uploadedImages.Add(new SendAddedPhoto { Id = _results.ID, FileName = _results.FileName, OriginalFileName = _results.FileURL });
        }

        /// <summary>
        /// A touch on the form background hides the keyboard and takes focus off the current field.
        /// </summary>
        private void ParentLinearLayoutAddWorkOrder_Click(object sender, EventArgs e)
        {
            HideKeyboard();
            parentLinearLayoutAddWorkOrder.RequestFocus();
        }

        /// <summary>
        /// Closes the screen without creating anything.
        /// </summary>
        private void CancelOnToolbar_Click(object sender, EventArgs e)
        {
            Finish();
        }

        /// <summary>
        /// The toolbar navigation icon goes through OnBackPressed, which finishes the activity.
        /// </summary>
        private void Toolbar_NavigationClick(object sender, AndroidX.AppCompat.Widget.Toolbar.NavigationClickEventArgs e)
        {
            OnBackPressed();
        }

        /// <summary>
        /// The add-photo view is inflated once and reused. It is detached from any earlier dialog
        /// first, because a view can belong to only one parent.
        /// </summary>
        private void CrdWorkOrderAdd_Click(object sender, EventArgs e)
        {
            if (dialogViewAddPhoto != null)
                if (dialogViewAddPhoto.Parent != null)
                    ((ViewGroup)dialogViewAddPhoto.Parent).RemoveView(dialogViewAddPhoto);

            if (dialogViewAddPhoto == null)
                dialogViewAddPhoto = LayoutInflater.Inflate(Resource.Layout.add_photo, null);

            var addPhotoCameraButton = dialogViewAddPhoto.FindViewById<ImageButton>(Resource.Id.btnWorkOrderCamera);
            var addPhotoStorageButton = dialogViewAddPhoto.FindViewById<ImageButton>(Resource.Id.btnWorkOrderStorage);
            var cancelAddPhotoButton = dialogViewAddPhoto.FindViewById<ImageButton>(Resource.Id.btnCancelPopup);

            // Handlers are attached only once to the reused buttons. Without this check, each
            // opening would add another copy and a single tap would run it several times.
            if (!addPhotoCameraButton.HasOnClickListeners)
            {
                addPhotoCameraButton.Click += (object senderAddPhoto, EventArgs ee) =>
                {
                    reqPermissionCode = AndroidConstants.CameraCode;
                    ClickImage();
                    // The popup closes right after the camera or gallery action starts.
                    DismissAlertDialog();
                };
            }
            if (!addPhotoStorageButton.HasOnClickListeners)
            {
                addPhotoStorageButton.Click += (object senderAddPhoto, EventArgs ee) =>
                {
                    reqPermissionCode = AndroidConstants.GalleryCode;
                    PickImage();
                    DismissAlertDialog();
                };
            }
            if (!cancelAddPhotoButton.HasOnClickListeners)
            {
                cancelAddPhotoButton.Click += (object senderAddPhoto, EventArgs ee) =>
                {
                    DismissAlertDialog();
                };
            }

            // The reused view is shown in a dialog through ShowAlertDialog each time the card is
            // tapped.
            ShowAlertDialog(null, null, dialogViewAddPhoto, null, false, true);

        }

    }
}
