/*
 * Lets a user ask for a password-recovery message for an email address, and opens a confirmation
 * screen when the request succeeds. A submit tap validates the trimmed email, checks the
 * connection and then calls ForgotPasswordAsync, the one place that calls LoginManager and chooses
 * between the error overlay and the next screen. Two included overlays, one for no connection and
 * one for a failed request, sit in the same layout and are shown or hidden through their
 * visibility. Their Try Again buttons lead back into ForgotPasswordAsync. Click handlers are
 * attached in OnResume and removed in OnPause, while the static retry event from
 * NoInternetActivity stays subscribed from OnCreate until it fires or the activity is destroyed.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using WorkOrder.Droid.Activities;
using WorkOrder.Helpers;

namespace WorkOrder.Droid.Activities
{
    [Activity(MainLauncher = false, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar", Label = "ForgotPasswordActivity")]
    public class ForgotPasswordActivity : BaseActivity
    {
        AndroidX.AppCompat.Widget.Toolbar toolbar;
        Button submitButton;
        AndroidX.AppCompat.Widget.AppCompatEditText editTextEmail;
        string email;
        LinearLayout parentLinearLayout;
        View NoInternetConnectionIncludedLayout;
        Button NoInternetTryAgainButton;
        Button SomethingWentWrongTryAgainButton;
        View SomethingWentWrongIncludedLayout;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(WorkOrder.Droid.Resource.Layout.layout_forgot_password);
            toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(WorkOrder.Droid.Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(false);
            submitButton = FindViewById<Button>(Resource.Id.forgotPasswordSubmitButton);
            editTextEmail = FindViewById<AndroidX.AppCompat.Widget.AppCompatEditText>(WorkOrder.Droid.Resource.Id.editTextEmailRecoveryScreen);
            parentLinearLayout = FindViewById<LinearLayout>(Resource.Id.forgotPasswordParentLayout);
            NoInternetConnectionIncludedLayout = FindViewById<View>(WorkOrder.Droid.Resource.Id.NoInternetIncludedLayout);
            // Both overlays contain a button with the tryAgainButton id, so each button is looked
            // up inside its own included view; a lookup on the activity would return whichever
            // match comes first.
            NoInternetTryAgainButton = NoInternetConnectionIncludedLayout.FindViewById<Button>(Resource.Id.tryAgainButton);
            SomethingWentWrongIncludedLayout = FindViewById<View>(WorkOrder.Droid.Resource.Id.somethingWentWrongIncludedLayout);
            SomethingWentWrongTryAgainButton = SomethingWentWrongIncludedLayout.FindViewById<Button>(Resource.Id.tryAgainButton);
            // Pressing the keyboard's action key closes the keyboard and moves focus to the parent
            // layout, just as a tap on the background does.
            editTextEmail.EditorAction += (b, e) =>
            {
                HideKeyboard();
                parentLinearLayout.RequestFocus();
            };
            // Removing before adding means this instance's handler is attached to the static event
            // at most once.
            NoInternetActivity.ForgotPasswordNoInternetTryAgainEvent -= NoInternetActivity_ForgotPasswordNoInternetTryAgainEvent;
            NoInternetActivity.ForgotPasswordNoInternetTryAgainEvent += NoInternetActivity_ForgotPasswordNoInternetTryAgainEvent;
        }

        private async void NoInternetActivity_ForgotPasswordNoInternetTryAgainEvent(object sender, EventArgs e)
        {
            // The handler unsubscribes itself before retrying, so one subscription leads to at
            // most one retry.
            NoInternetActivity.ForgotPasswordNoInternetTryAgainEvent -= NoInternetActivity_ForgotPasswordNoInternetTryAgainEvent;
            await ForgotPasswordAsync();
        }

        protected override void OnDestroy()
        {
            // A static event keeps a reference to every subscribed instance, so detaching here
            // stops a later retry from reaching the destroyed activity.
            NoInternetActivity.ForgotPasswordNoInternetTryAgainEvent -= NoInternetActivity_ForgotPasswordNoInternetTryAgainEvent;
            base.OnDestroy();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Handlers are attached on every resume and removed in OnPause, so repeated
            // pause/resume cycles never stack duplicate handlers on a control.
            NoInternetTryAgainButton.Click += NoInternetTryAgainButton_Click;
            SomethingWentWrongTryAgainButton.Click += SomethingWentWrongTryAgainButton_Click;
            toolbar.NavigationClick += Toolbar_NavigationClick;
            submitButton.Click += SubmitButton_Click;
            parentLinearLayout.Click += ParentLinearLayout_Click;
        }

        /// <summary>
        /// The overlay is hidden before the retry; if that retry fails again,
        /// ForgotPasswordAsync sets it Visible again.
        /// </summary>
        private async void SomethingWentWrongTryAgainButton_Click(object sender, EventArgs e)
        {
            SomethingWentWrongIncludedLayout.Visibility = ViewStates.Gone;
            await ForgotPasswordAsync();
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
            // Both overlays are hidden before the attempt; if it fails, ForgotPasswordAsync shows
            // the error overlay again.
            SomethingWentWrongIncludedLayout.Visibility = ViewStates.Gone;
            NoInternetConnectionIncludedLayout.Visibility = ViewStates.Gone;
            await ForgotPasswordAsync();
        }

        protected override void OnPause()
        {
            base.OnPause();
            NoInternetTryAgainButton.Click -= NoInternetTryAgainButton_Click;
            SomethingWentWrongTryAgainButton.Click -= SomethingWentWrongTryAgainButton_Click;
            toolbar.NavigationClick -= Toolbar_NavigationClick;
            parentLinearLayout.Click -= ParentLinearLayout_Click;
            submitButton.Click -= SubmitButton_Click;
        }

        private async void SubmitButton_Click(object sender, EventArgs e)
        {
            // Validation runs before the connectivity check, so an invalid address shows the alert
            // even while offline and never reaches the network.
            if (Validations.TryValidateEmail(editTextEmail.Text.Trim(), out string message))
            {
                if (!CheckInternetConnection()) // Check for internet before proceeding
                {
                    NoInternetConnectionIncludedLayout.Visibility = ViewStates.Visible;
                    return;
                }
                await ForgotPasswordAsync();
            }
            else
            {
                ShowAlertDialog("Ok", "Please enter a valid email address.");
            }
        }

        private void ParentLinearLayout_Click(object sender, EventArgs e)
        {
            HideKeyboard();
            parentLinearLayout.RequestFocus();
        }

        private async System.Threading.Tasks.Task ForgotPasswordAsync()
        {
            // IsBusy is cleared as soon as the request returns, before either outcome is handled.
            IsBusy = true;
            var response = await LoginManager.ForgotPassword(editTextEmail.Text, null);
            IsBusy = false;
            if (!response.IsSuccess)
            {
                var e = response.StatusCode;
                // Every unsuccessful response, whatever its status code, shows the same error
                // overlay.
                SomethingWentWrongIncludedLayout.Visibility = ViewStates.Visible;
            }
            else
            {
                // Finishing before starting the confirmation screen takes this activity off the
                // back stack, so going back from the confirmation does not return to the email
                // form.
                Finish();
                StartActivity(typeof(RecoveryConfirmationActivity));
            }
        }

        private void Toolbar_NavigationClick(object sender, AndroidX.AppCompat.Widget.Toolbar.NavigationClickEventArgs e)
        {
            OnBackPressed();
        }
    }
}
