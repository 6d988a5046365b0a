using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using WorkOrder.Constants;
using WorkOrder.Droid.Helpers;
using WorkOrder.Helpers;

namespace WorkOrder.Droid.Activities
{
    /// <summary>
    /// A user whom the server asks to reset the password sets a new one here, right after signing
    /// in, and then goes on to the work-order screen.
    /// </summary>
    [Activity(Label = "ChangePasswordActivity", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ChangePasswordActivity : BaseActivity
    {
        AppCompatEditText newPasswordEditText, confirmPasswordEditText;
        Button changePasswordButton;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.layout_change_password);
            newPasswordEditText = FindViewById<AppCompatEditText>(Resource.Id.editTextNewPassword);
            confirmPasswordEditText = FindViewById<AppCompatEditText>(Resource.Id.editTextConfirmPassword);
            changePasswordButton = FindViewById<Button>(Resource.Id.changePasswordButton);
        }

        protected override void OnResume()
        {
            base.OnResume();
            changePasswordButton.Click += ChangePasswordButton_Click;
        }

        protected override void OnPause()
        {
            base.OnPause();
            changePasswordButton.Click -= ChangePasswordButton_Click;
        }

        /// <summary>
        /// The retry events are static: a closed screen leaves them, so no later Try again reaches
        /// it.
        /// </summary>
        protected override void OnDestroy()
        {
            StopListeningForTryAgain();
            base.OnDestroy();
        }

        private async void ChangePasswordTryAgainEvent(object sender, EventArgs e)
        {
            StopListeningForTryAgain();
            await ChangePasswordAsync();
        }

        void StopListeningForTryAgain()
        {
            NoInternetActivity.ChangePasswordNoInternetTryAgainEvent -= ChangePasswordTryAgainEvent;
            SomethingWentWrongActivity.ChangePasswordSomethingWentWrongTryAgainEvent -= ChangePasswordTryAgainEvent;
        }

        private async void ChangePasswordButton_Click(object sender, EventArgs e)
        {
            HideKeyboard();
            if (!Validations.TryValidateResetPassword(newPasswordEditText.Text, out string message))
            {
                ShowAlertDialog("Ok", message);
            }
            else if (string.IsNullOrWhiteSpace(confirmPasswordEditText.Text))
            {
                ShowAlertDialog("Ok", Messages.ValidationAlert.EmptyConfirmPasswordMessage);
            }
            else if (newPasswordEditText.Text != confirmPasswordEditText.Text)
            {
                ShowAlertDialog("Ok", Messages.ValidationAlert.PasswordNotSameMessage);
            }
            else
            {
                await ChangePasswordAsync();
            }
        }

        /// <summary>
        /// Offline or on a server failure, the full-screen no-internet or error page opens, and its
        /// Try again repeats the change with the passwords still typed here.
        /// </summary>
        private async System.Threading.Tasks.Task ChangePasswordAsync()
        {
            if (!CheckInternetConnection())
            {
                ShowErrorScreen(typeof(NoInternetActivity));
                return;
            }
            IsBusy = true;
            var response = await LoginManager.ChangeResetPassword(newPasswordEditText.Text);
            IsBusy = false;
            if (response.IsSuccess)
            {
                SharedPreferences.LoggedIn = true;
                // The sign-in screen below closes too, so back on the work-order screen leaves
                // the app.
                FinishAffinity();
                StartActivity(typeof(WorkOrderActivity));
            }
            else if (response.StatusCode == 400)
            {
                ShowAlertDialog("Ok", response.Message);
            }
            else
            {
                ShowErrorScreen(typeof(SomethingWentWrongActivity));
            }
        }

        /// <summary>
        /// Removing before adding keeps one subscription for this screen, however often the page
        /// opens.
        /// </summary>
        void ShowErrorScreen(Type screen)
        {
            StopListeningForTryAgain();
            NoInternetActivity.ChangePasswordNoInternetTryAgainEvent += ChangePasswordTryAgainEvent;
            SomethingWentWrongActivity.ChangePasswordSomethingWentWrongTryAgainEvent += ChangePasswordTryAgainEvent;
            Intent intent = new Intent(this, screen);
            intent.PutExtra(AndroidConstants.PageKey, AndroidConstants.ChangePasswordPageKey);
            StartActivity(intent);
        }
    }
}
