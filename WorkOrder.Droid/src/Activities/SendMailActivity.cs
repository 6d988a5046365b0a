/*
 * Composes and sends an email in one of two modes, chosen by an intent flag. In directory mode the
 * recipient address arrives in the intent and the To field is locked. In work-order mode a work
 * order arrives as JSON. The screen loads its summary to learn the facility, then the facility's
 * assigned users and facility user, and lets the user pick recipients in a dialog whose adapter
 * shares the selected-id list. Sending goes through DirectoryManager. A failed load or send swaps
 * the form for a no-internet or error layout, and their retry buttons rerun whichever step the
 * description field suggests failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;

using Google.Android.Material.TextField;

using Newtonsoft.Json;

using WorkOrder.Droid.Adapters;
using WorkOrder.Helpers;
using WorkOrder.Managers;
using WorkOrder.Models;
using WorkOrder.Services;

namespace WorkOrder.Droid.Activities
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, MainLauncher = false, Theme = "@style/AppTheme.NoActionBar")]
    public class SendMailActivity : BaseActivity
    {
        private AndroidX.AppCompat.Widget.Toolbar ToolbarSendMail;

        private TextView TextViewToolbarTitle;

        private TextInputEditText TextInputEditTextSubject;

        private AppCompatEditText TextInputEditTextTo;

        private EditText EditTextDescription;

        private Button ButtonCancel;

        private Button ButtonSend;

        private View NoInternetConnectionIncludedLayout;

        private Button NoInternetTryAgainButton;

        private ScrollView ScrollViewSendMail;

        private Button SomethingWentWrongTryAgainButton;

        private View SomethingWentWrongIncludedLayout;

        /// <summary>
        /// Set from the intent in Initialize; true selects the single-address directory path in
        /// both Initialize and SendEmailAsync.
        /// </summary>
        private bool checkIfPreviousPageIsDirectory;

        private WorkOrderDetailModel workOrderDetailModel;

        /// <summary>
        /// Filled from the work order summary and used as the key for both user-list requests in
        /// GetCompanyAndFacilityUserDetail.
        /// </summary>
        private int FacilityId;

        private ComapanyUserModel comapanyUserModel;

        private FacilityUserModel facilityUserModel;

        private View userNamesDialogPopup;

        private AndroidX.AppCompat.App.AlertDialog userNamesAlertDialog;

        private ListView userNameListView;

        private ReportIssueUserNameListAdapter userNameListAdapter;

        /// <summary>
        /// Stays null until GetCompanyAndFacilityUserDetail succeeds; the picker adapter, the
        /// To-field text helper and the work-order send all read it.
        /// </summary>
        private List<AssignedUserModel> ResponseForAssignedUser;

        /// <summary>
        /// One list instance, created in GetLayoutControls and never replaced, is handed to the
        /// adapter, the email helper and the receiver filter in SendEmailAsync, so they all see the
        /// same selection.
        /// </summary>
        private List<string> selectedUsersIdList;

        private DirectoryManager directoryManager = new DirectoryManager();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.SendMail);

            GetLayoutControls();

            // Removing before adding keeps exactly one subscription on the static event even if
            // OnCreate runs again for this instance.
            NoInternetActivity.SendMailNoInternetTryAgainEvent -= NoInternetActivity_SendMailNoInternetTryAgainEvent;
            NoInternetActivity.SendMailNoInternetTryAgainEvent += NoInternetActivity_SendMailNoInternetTryAgainEvent;

            Initialize();
        }

        protected override void OnDestroy()
        {
            // The static event would otherwise keep a reference to this destroyed activity and
            // could call into it.
            NoInternetActivity.SendMailNoInternetTryAgainEvent -= NoInternetActivity_SendMailNoInternetTryAgainEvent;
            base.OnDestroy();
        }

        /// <summary>
        /// Detaches itself first, so a later raise of the shared event does not send again from
        /// this instance.
        /// </summary>
        private async void NoInternetActivity_SendMailNoInternetTryAgainEvent(object sender, EventArgs e)
        {
            NoInternetActivity.SendMailNoInternetTryAgainEvent -= NoInternetActivity_SendMailNoInternetTryAgainEvent;
            IsBusy = true;
            await SendEmailAsync();
        }

        private void Initialize()
        {
            // A missing key reads as false, which selects the work-order path.
            checkIfPreviousPageIsDirectory = Intent.Extras.GetBoolean("IsSendEmailFromDirectory");
            if (checkIfPreviousPageIsDirectory)
            {
                var email = Intent.GetStringExtra("email");
                TextInputEditTextTo.Text = email;
                TextViewToolbarTitle.Text = "";
                TextInputEditTextTo.Enabled = false;
                TextInputEditTextTo.Focusable = false;
                // Drops the touch handler attached in GetLayoutControls so the recipient picker
                // never opens in directory mode; the return skips the work-order loading below.
                TextInputEditTextTo.Touch -= TextInputEditTextTo_Touch;
                return;
            }
            var workOrderDetailModelData = Intent.GetStringExtra("WorkOrderDetail");
            workOrderDetailModel = JsonConvert.DeserializeObject<WorkOrderDetailModel>(workOrderDetailModelData);
            TextInputEditTextSubject.Text = "Work Order: " + workOrderDetailModel.FacilityName + " - " + workOrderDetailModel.Title;
            TextViewToolbarTitle.Text = workOrderDetailModel.Id.ToString();
            IsBusy = true;
            // Puts a user icon on the left of the To field and a drop-down arrow on the right,
            // marking it as a picker instead of a text entry.
            TextInputEditTextTo.SetCompoundDrawablesWithIntrinsicBounds(Resource.Drawable.user_small, 0, Resource.Drawable.DownIcon, 0);

            // Not awaited; the load continues in the background and clears IsBusy when it
            // finishes.
            GetWorkOrderSummary();
        }

        private void GetLayoutControls()
        {
            ToolbarSendMail = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.ToolbarSendMail);
            TextViewToolbarTitle = FindViewById<TextView>(Resource.Id.TextViewToolbarTitle);
            TextInputEditTextSubject = FindViewById<Google.Android.Material.TextField.TextInputEditText>(Resource.Id.textInputEditTextSubject);
            TextInputEditTextTo = FindViewById<AppCompatEditText>(Resource.Id.textInputEditTextTo);
            EditTextDescription = FindViewById<EditText>(Resource.Id.editTextDescription);
            ButtonCancel = FindViewById<Button>(Resource.Id.buttonCancel);
            ButtonSend = FindViewById<Button>(Resource.Id.buttonSend);
            NoInternetConnectionIncludedLayout = FindViewById<View>(Resource.Id.NoInternetConnectionIncludedLayout);
            NoInternetTryAgainButton = NoInternetConnectionIncludedLayout.FindViewById<Button>(Resource.Id.NoInternetTryAgainButton);
            SomethingWentWrongIncludedLayout = FindViewById<View>(Resource.Id.SomethingWentWrongIncludedLayout);

            SomethingWentWrongTryAgainButton = SomethingWentWrongIncludedLayout.FindViewById<Button>(Resource.Id.SomethingWentWrongActivityTryAgainButton);
            ScrollViewSendMail = FindViewById<ScrollView>(Resource.Id.MainScreenScrollView);

            // The To field acts only as a tap target for the picker dialog, so the soft keyboard
            // is suppressed.
            TextInputEditTextTo.ShowSoftInputOnFocus = false;
            TextInputEditTextTo.Touch += TextInputEditTextTo_Touch;

            selectedUsersIdList = new List<string>();
        }

        /// <summary>
        /// Fires for every touch phase, but the dialog is built only on Down, so one tap opens one
        /// dialog. A fresh popup is inflated each time, while the adapter is created once and
        /// refreshed with the current users and selection.
        /// </summary>
        private void TextInputEditTextTo_Touch(object sender, View.TouchEventArgs e)
        {
            HideKeyboard();
            EditTextDescription.ClearFocus();
            TextInputEditTextSubject.ClearFocus();
            if (e.Event.Action == MotionEventActions.Down)
            {
                userNamesDialogPopup = LayoutInflater.Inflate(Resource.Layout.ReportIssueUserNamesLayout, null);
                CreateAlertDialog();
                builder.SetView(userNamesDialogPopup);
                builder.SetCancelable(false);
                userNamesAlertDialog = builder.Create();
                userNamesAlertDialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
                userNamesAlertDialog.Show();
                var userNamesImageButtonCross = userNamesDialogPopup.FindViewById<ImageButton>(Resource.Id.ReportIssueUserNamesLayoutCrossImageButton);
                userNameListView = userNamesDialogPopup.FindViewById<ListView>(Resource.Id.ReportIssueUserNamesLayoutListView);
                userNamesDialogPopup.FindViewById<TextView>(Resource.Id.reportIssueUserNameTitleTextView).Text = string.Empty;
                if (userNameListAdapter == null)
                {
                    userNameListAdapter = new ReportIssueUserNameListAdapter(this, ResponseForAssignedUser, selectedUsersIdList);
                }
                userNameListAdapter.UpdateWatcherList(ResponseForAssignedUser, selectedUsersIdList);
                userNameListView.Adapter = userNameListAdapter;
                userNameListAdapter.NotifyDataSetChanged();

                // The handler is attached to the newly inflated close button, so it belongs to
                // this dialog instance only.
                userNamesImageButtonCross.Click += UserNamesImageButtonCross_Click;
            }
        }

        private void UserNamesImageButtonCross_Click(object sender, EventArgs e)
        {
            userNamesAlertDialog.Dismiss();
            // The To text is rebuilt from the selection after the dialog closes, so changes made
            // in the picker show only once it is dismissed.
            InitializeWatcherEditTextBox();
        }

        private void InitializeWatcherEditTextBox()
        {
            string namesList = EntryHelper.ReportIssueEmailHelper(ResponseForAssignedUser, selectedUsersIdList);
            TextInputEditTextTo.Text = namesList;
        }

        /// <summary>
        /// Button handlers are attached here and removed in OnPause, so each resume adds exactly
        /// one handler per button.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            ButtonCancel.Click += ButtonCancel_Click;
            NoInternetTryAgainButton.Click += NoInternetTryAgainButton_Click;
            SomethingWentWrongTryAgainButton.Click += SomethingWentWrongIncludedLayout_Click;
            ButtonSend.Click += ButtonSend_Click;
        }

        private async void SomethingWentWrongIncludedLayout_Click(object sender, EventArgs e)
        {
            // The error layout is hidden before the retry runs. If the retry fails again, the
            // failure shows the error layout once more.
            SomethingWentWrongIncludedLayout.Visibility = ViewStates.Gone;
            ScrollViewSendMail.Visibility = ViewStates.Visible;
            // CheckValidation rejects an empty description, so any failed send left text in it;
            // empty therefore means the initial load failed and is retried, otherwise the send is
            // repeated.
            if (EditTextDescription.Text == string.Empty)
            {
                IsBusy = true;
                await GetWorkOrderSummary();
            }
            else
            {
                await SendEmailAsync();
            }

        }

        /// <summary>
        /// While still offline, IsBusy is shown for half a second as feedback and the no-internet
        /// layout stays up.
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

            SomethingWentWrongIncludedLayout.Visibility = ViewStates.Gone;
            NoInternetConnectionIncludedLayout.Visibility = ViewStates.Gone;

            ScrollViewSendMail.Visibility = ViewStates.Visible;
            if (EditTextDescription.Text == string.Empty)
            {
                IsBusy = true;
                await GetWorkOrderSummary();
            }
            else
            {
                await SendEmailAsync();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            ButtonCancel.Click -= ButtonCancel_Click;
            NoInternetTryAgainButton.Click -= NoInternetTryAgainButton_Click;
            SomethingWentWrongTryAgainButton.Click -= SomethingWentWrongIncludedLayout_Click;
            ButtonSend.Click -= ButtonSend_Click;
        }

        /// <summary>
        /// SendEmailAsync is started without awaiting; it manages IsBusy and the result layouts
        /// itself.
        /// </summary>
        private void ButtonSend_Click(object sender, EventArgs e)
        {
            string errorMessage = CheckValidation();
            if (!string.IsNullOrEmpty(errorMessage))
            {
                ShowAlertDialog("Ok", errorMessage, null, null, false, false);
            }
            else
            {
                SendEmailAsync();
            }
        }

        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            Finish();
        }

        /// <summary>
        /// Checks To, then Subject, then Description, and returns only the first failing message;
        /// an empty string means the form is valid. To is rejected only when empty, while Subject
        /// and Description are also rejected when they hold only whitespace, such as "   ".
        /// </summary>
        private string CheckValidation()
        {
            var errorMsg = "";
            if (string.IsNullOrEmpty(TextInputEditTextTo.Text))
            {
                errorMsg = "Please enter receiver email address";
            }
            else if (string.IsNullOrEmpty(TextInputEditTextSubject.Text) || string.IsNullOrWhiteSpace(TextInputEditTextSubject.Text))
            {
                errorMsg = "Please enter subject field";
            }
            else if (string.IsNullOrEmpty(EditTextDescription.Text) || string.IsNullOrWhiteSpace(EditTextDescription.Text))
            {
                errorMsg = "Please enter description";
            }
            return errorMsg;
        }

        /// <summary>
        /// Checks connectivity first and shows the no-internet layout without any request when
        /// offline. Directory mode sends one message to the To text. Work-order mode keeps the
        /// assigned users whose Id is selected, in the assigned list's order. For example, assigned
        /// A, B, C with selection C, A gives receivers A then C, and any selected id missing from
        /// the list is dropped.
        /// </summary>
        public async Task SendEmailAsync()
        {
            IsBusy = true;
            if (!CheckInternetConnection())
            {
                IsBusy = false;
                NoInternetConnectionIncludedLayout.Visibility = ViewStates.Visible;
                ScrollViewSendMail.Visibility = ViewStates.Gone;
                return;
            }
            IRestResult<string> response;
            if (checkIfPreviousPageIsDirectory)
            {
                SendSingleEmailModel requestModel = new SendSingleEmailModel
                {
                    Receiver = TextInputEditTextTo.Text,
                    Subject = TextInputEditTextSubject.Text,
                    Body = EditTextDescription.Text
                };
                response = await directoryManager.SendSingleEmail(requestModel);
            }
            else
            {
                var usersDetailModel = ResponseForAssignedUser.Where(x => selectedUsersIdList.Any(y => y == x.Id));
                SendEmailModel requestModel = new SendEmailModel
                {
                    WorkOrderId = workOrderDetailModel.Id.ToString(),
                    Receivers = usersDetailModel.Select(x => new RecieverModel { Id = x.Id, Email = x.Email }).ToList(),
                    Subject = TextInputEditTextSubject.Text,
                    Body = EditTextDescription.Text
                };
                response = await directoryManager.SendEmail(requestModel);
            }

            IsBusy = false;

            // Success closes the screen. Every status code, including 400 and 500, falls into the
            // default branch, so any failure shows the same error layout.
            if (response.IsSuccess)
            {
                Finish();
            }
            else
            {
                switch (response.StatusCode)
                {
                    case 400:
                    case 500:
                    default:
                        SomethingWentWrongIncludedLayout.Visibility = ViewStates.Visible;
                        ScrollViewSendMail.Visibility = ViewStates.Gone;
                        break;
                }
            }
        }

        /// <summary>
        /// Gets the work order summary to learn its facility, then chains into the user lookups.
        /// IsBusy is cleared on every path, including after the chained call returns.
        /// </summary>
        public async Task GetWorkOrderSummary()
        {
            IsBusy = true;

            if (!CheckInternetConnection())
            {
                IsBusy = false;
                NoInternetConnectionIncludedLayout.Visibility = ViewStates.Visible;
                ScrollViewSendMail.Visibility = ViewStates.Gone;
                return;
            }
            var response = await directoryManager.GetWorkOrderSummary(workOrderDetailModel.Id);

            if (response.IsSuccess)
            {
                FacilityId = response.Data.FacilityId;
                await GetCompanyAndFacilityUserDetail();
            }
            else
            {
                IsBusy = false;
                switch (response.StatusCode)
                {
                    case 400:
                    case 500:
                    default:
                        SomethingWentWrongIncludedLayout.Visibility = ViewStates.Visible;
                        ScrollViewSendMail.Visibility = ViewStates.Gone;
                        break;
                }
            }
            IsBusy = false;
        }

        /// <summary>
        /// The two requests run one after the other, and both must succeed before any state
        /// changes. If the facility user is among the assigned users, that user is preselected and
        /// their name fills the To field. On failure only the assigned-users status is switched on,
        /// and every code gives the same error layout.
        /// </summary>
        public async Task GetCompanyAndFacilityUserDetail()
        {
            var responseForAssignedUsers = await directoryManager.GetAssignedUsersList(FacilityId);
            var facilityUserModelData = await directoryManager.GetFacilityUser(FacilityId);

            if (responseForAssignedUsers.IsSuccess && facilityUserModelData.IsSuccess)
            {
                facilityUserModel = facilityUserModelData.Data;
                ResponseForAssignedUser = responseForAssignedUsers.Data;
                if (ResponseForAssignedUser.Find(x => x.Id.Equals(facilityUserModel.Id)) != null)
                {
                    TextInputEditTextTo.Text = facilityUserModel.Name;
                    selectedUsersIdList.Add(facilityUserModel.Id);
                }
            }
            else
            {
                IsBusy = false;
                switch (responseForAssignedUsers.StatusCode)
                {
                    case 400:
                    case 500:
                    default:
                        SomethingWentWrongIncludedLayout.Visibility = ViewStates.Visible;
                        ScrollViewSendMail.Visibility = ViewStates.Gone;
                        break;
                }
            }
        }

    }

    #region REQUEST MODELS

    /// <summary>
    /// SendEmailAsync sets only Receiver, Subject and Body on this request model.
    /// </summary>
    public class SendSingleEmailModel
    {
        public string SenderName { get; set; }
        public string SenderEmail { get; set; }
        public string Receiver { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
    }

    /// <summary>
    /// Request for the work-order path; WorkOrderId carries the numeric id as a string and
    /// Receivers lists the selected users.
    /// </summary>
    public class SendEmailModel
    {
        public string WorkOrderId { get; set; }
        public List<RecieverModel> Receivers { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
    }

    /// <summary>
    /// Holds one selected recipient's id and email, copied from an assigned user in SendEmailAsync.
    /// </summary>
    public class RecieverModel
    {
        public string Id { get; set; }
        public string Email { get; set; }
    }

    #endregion

}
