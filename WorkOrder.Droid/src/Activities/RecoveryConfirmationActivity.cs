using System;
using Android.App;
using Android.OS;
using Android.Widget;

namespace WorkOrder.Droid.Activities
{
    /// <summary>
    /// Shown once the recovery mail is requested: tells the user to follow the link in the mail,
    /// and leads back to the sign-in screen.
    /// </summary>
    [Activity(Label = "RecoveryConfirmationActivity", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class RecoveryConfirmationActivity : BaseActivity
    {
        Button backToLoginButton;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.layout_recovery_confirmation);
            backToLoginButton = FindViewById<Button>(Resource.Id.backToLoginButton);
        }

        protected override void OnResume()
        {
            base.OnResume();
            backToLoginButton.Click += BackToLoginButton_Click;
        }

        protected override void OnPause()
        {
            base.OnPause();
            backToLoginButton.Click -= BackToLoginButton_Click;
        }

        /// <summary>
        /// The recovery form has already closed itself, so the sign-in screen is the one below.
        /// </summary>
        private void BackToLoginButton_Click(object sender, EventArgs e)
        {
            Finish();
        }
    }
}
