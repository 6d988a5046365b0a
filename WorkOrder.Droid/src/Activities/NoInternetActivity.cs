/*
 * Shows a full-screen no-connection page that the user can leave only by tapping Try Again while
 * online. The PageKey extra in the opening intent names the screen that sent the user here. On an
 * online retry, the matching static event is raised so that the screen's subscribed handler can
 * repeat its request, and then this page finishes. Because the events are static, screens
 * subscribe on the type itself and need no reference to this activity's instance.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using WorkOrder.Helpers;

namespace WorkOrder.Droid.Activities
{
    [Activity(Label = "NoInternetActivity", Theme = "@style/AppTheme.NoActionBar")]
    public class NoInternetActivity : BaseActivity
    {
        public static event EventHandler WorkOrderTryAgainEvent;
        public static event EventHandler NoInternetTryAgainEvent;
        public static event EventHandler AddNotesNoInternetTryAgainEvent;
        public static event EventHandler EditNotesNotesNoInternetTryAgainEvent;
        public static event EventHandler ChangePasswordNoInternetTryAgainEvent;
        public static event EventHandler WorkOrderLogsNoInternetTryAgainEvent;
        public static event EventHandler SendMailNoInternetTryAgainEvent;
        public static event EventHandler ForgotPasswordNoInternetTryAgainEvent;
        public static event EventHandler LoginNoInternetTryAgainEvent;
        Button NoInternetTryAgainButton;
        string PageKey;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(WorkOrder.Droid.Resource.Layout.layout_no_internet);
            // If the intent has no extras the lookup throws and the exception is swallowed,
            // leaving PageKey null; a missing key also yields null, and the switch below sends a
            // null key to the default case.
            try
            {
                PageKey = Intent.Extras.GetString("PageKey");
            }
            catch (Exception)
            {
            }
            NoInternetTryAgainButton = FindViewById<Button>(Resource.Id.tryAgainButton);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Attached on resume and removed on pause, so the handler is never attached twice.
            NoInternetTryAgainButton.Click += NoInternetTryAgainButton_Click;
        }


        protected override void OnPause()
        {
            base.OnPause();
            NoInternetTryAgainButton.Click -= NoInternetTryAgainButton_Click;

        }

        private async void NoInternetTryAgainButton_Click(object sender, EventArgs e)
        {
            if (!CheckInternetConnection()) //We should stop execution here and show progressbar for atleast 500 ms so that if simulate mode is on...dev can see something happened
            {
                IsBusy = true;
                await System.Threading.Tasks.Task.Delay(500);
                IsBusy = false;
                return;
            }

            // The events are invoked directly, so one with no subscriber throws; the catch absorbs
            // that, along with any exception from a handler, and the page still closes.
            try
            {
                // Any key without a case, including null, raises NoInternetTryAgainEvent, while
                // WorkOrderLogsPage raises nothing and only closes this page.
                switch (PageKey)
                {
                    case "WorkOrderPage":
                        WorkOrderTryAgainEvent(sender, e);
                        break;
                    case "AddNotesPage":
                        AddNotesNoInternetTryAgainEvent(sender, e);
                        break;
                    case "EditNotesPage":
                        EditNotesNotesNoInternetTryAgainEvent(sender, e);
                        break;
                    case "SendMailSavePage":
                        SendMailNoInternetTryAgainEvent(sender, e);
                        break;
                    case "ChangePasswordPage":
                        ChangePasswordNoInternetTryAgainEvent(sender, e);
                        break;
                    case "WorkOrderLogsPage":
                        break;
                    case "ForgotPasswordPage":
                        ForgotPasswordNoInternetTryAgainEvent(sender, e);
                        break;
                    case "LoginPage":
                        LoginNoInternetTryAgainEvent(sender, e);
                        break;
                    default:
                        NoInternetTryAgainEvent(sender, e);
                        break;
                }
            }
            catch (Exception ex)
            {

            }

            // Closes this page after any online tap, whether or not a handler ran.
            Finish();
        }

        /// <summary>
        /// Back presses are ignored, so finishing after an online Try Again tap is the only way
        /// this class closes itself.
        /// </summary>
        public override void OnBackPressed()
        {
            /* Prevent back actionS */
        }
    }
}
