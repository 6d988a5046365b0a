/*
 * Shows a full-screen error page that another screen opens with a PageKey extra. On retry it first
 * checks connectivity, then raises the static event matching that key so the originating screen
 * can repeat its work, and finally closes itself. Because the events are static, the originating
 * screens subscribe to them without holding a reference to this activity.
 */
using System;

using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace WorkOrder.Droid.Activities
{
    [Activity(Label = "SomethingWentWrongActivity", Theme = "@style/AppTheme.NoActionBar")]
    public class SomethingWentWrongActivity : BaseActivity
    {
        Button SomethingWentWrongTryAgainButton;

        /// <summary>
        /// Raised for any PageKey that matches none of the named pages, including a null key.
        /// </summary>
        public static event EventHandler SomethingWentWrongTryAgainEvent;
        public static event EventHandler AddNotesSomethingWentWrongTryAgainEvent;   
        public static event EventHandler EditNotesSomethingWentWrongTryAgainEvent;
        public static event EventHandler ChangePasswordSomethingWentWrongTryAgainEvent;
        public static event EventHandler WorkOrderLogsSomethingWentWrongTryAgainEvent;
        public static event EventHandler SendMailSomethingWentWrongTryAgainEvent;
        public static event EventHandler ForgotPasswordSomethingWentWrongTryAgainEvent;

        string PageKey;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.SomethingWentWrong);

            try
            {
                // If the extras bundle is absent, the exception is swallowed and PageKey stays
                // null, which later selects the generic event.
                PageKey = Intent.Extras.GetString("PageKey");
            }
            catch (Exception)
            {

            }

            SomethingWentWrongTryAgainButton = FindViewById<Button>(Resource.Id.SomethingWentWrongActivityTryAgainButton);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Attached on resume and detached on pause, so only one click handler is live at a
            // time.
            SomethingWentWrongTryAgainButton.Click += SomethingWentWrongTryAgainButton_Click;
        }

        protected override void OnPause()
        {
            base.OnPause();
            SomethingWentWrongTryAgainButton.Click -= SomethingWentWrongTryAgainButton_Click;
        }

        private async void SomethingWentWrongTryAgainButton_Click(object sender, EventArgs e)
        {
            // While offline, the busy indicator flashes for half a second and the page stays open
            // for another try.
            if (!CheckInternetConnection())
            {
                IsBusy = true;
                await System.Threading.Tasks.Task.Delay(500);
                IsBusy = false;
                return;
            }

            // Invoking an event with no subscribers throws; the catch absorbs it, so the page
            // still closes below.
            try
            {
                switch (PageKey)
                {
                    case "AddNotesPage":
                        AddNotesSomethingWentWrongTryAgainEvent.Invoke(sender, e);
                        break;
                    case "EditNotesPage":
                        EditNotesSomethingWentWrongTryAgainEvent.Invoke(sender, e);
                        break;
                    case "ChangePasswordPage":
                        ChangePasswordSomethingWentWrongTryAgainEvent.Invoke(sender, e);
                        break;
                    case "ForgotPasswordPage":
                        ForgotPasswordSomethingWentWrongTryAgainEvent.Invoke(sender, e);
                        break;
                    case "WorkOrderLogsPage":
                        WorkOrderLogsSomethingWentWrongTryAgainEvent.Invoke(sender, e);
                        break;
                    case "SendMailPage":
                        SendMailSomethingWentWrongTryAgainEvent.Invoke(sender, e);
                        break;
                    // A null or unlisted PageKey raises the generic retry event.
                    default:
                        SomethingWentWrongTryAgainEvent.Invoke(sender, e);
                        break;
                }
            }
            catch (Exception)
            {

            }
            // Runs whether or not a handler was raised, returning the user to the screen
            // underneath.
            Finish();
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
        }
    }
}
