/*
 * Signs a user in with email and password, stores the returned token and selected claims in shared
 * preferences, and then opens either the main work-order screen or a forced password change.
 * LoginButton_Click checks the connection, then the email, then the password, and only then calls
 * LoginAsync. The two overlay Try Again buttons and the static retry event from NoInternetActivity
 * also end in LoginAsync. LoginAsync resets preferences and runs the network call on a background
 * thread. It then returns the result to the UI thread with RunOnUiThread, where it clears IsBusy
 * and chooses between navigation, an alert and the error overlay.
 */
using System;
using System.Collections.Generic;
using System.Security.Policy;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using Java.Net;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using WorkOrder.Droid.Activities;
using WorkOrder.Helpers;
using WorkOrder.Services;

namespace WorkOrder.Droid.Activities
{
    //Login Theme
    [Activity(Label = "LoginActivity", Theme = "@style/AppTheme.NoActionBar", MainLauncher = false, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class LoginActivity : BaseActivity
    {
        Button loginButton, forgotPasswordButton;
        AppCompatEditText loginEmailEditText, loginPasswordEditText;
        ProgressDialog loader;
        LinearLayout parentLnrLayoutLoginScreen;
        AppCompatCheckBox checkBoxRememberMe;
        Toast toast;
        View NoInternetConnectionIncludedLayout;
        Button NoInternetTryAgainButton;
        Button SomethingWentWrongTryAgainButton;
        View SomethingWentWrongIncludedLayout;

        /// <summary>
        /// Created in Initialize only when it is still null, using the AppCompatAlertDialog style.
        /// </summary>
        AndroidX.AppCompat.App.AlertDialog.Builder builder;
        AndroidX.AppCompat.App.AlertDialog alertDialog;
        Android.Util.DisplayMetrics displayMetrics;
        Android.Views.WindowManagerLayoutParams windowManagerLayoutParams;
        int width;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(WorkOrder.Droid.Resource.Layout.layout_login);
            forgotPasswordButton = FindViewById<Button>(WorkOrder.Droid.Resource.Id.forgotPasswordButton);
            loginButton = FindViewById<Button>(WorkOrder.Droid.Resource.Id.loginButton);
            loginEmailEditText = FindViewById<AppCompatEditText>(WorkOrder.Droid.Resource.Id.editTextEmailLoginScreen);
            loginPasswordEditText = FindViewById<AppCompatEditText>(WorkOrder.Droid.Resource.Id.editTextPasswordLoginScreen);
            checkBoxRememberMe = FindViewById<AppCompatCheckBox>(Resource.Id.checkboxRememberMe);
            parentLnrLayoutLoginScreen = FindViewById<LinearLayout>(WorkOrder.Droid.Resource.Id.loginParentLayout);
            NoInternetConnectionIncludedLayout = FindViewById<View>(WorkOrder.Droid.Resource.Id.NoInternetIncludedLayout);
            // Both overlays use the tryAgainButton id, so each button is found inside its own
            // included view rather than from the activity.
            NoInternetTryAgainButton = NoInternetConnectionIncludedLayout.FindViewById<Button>(Resource.Id.tryAgainButton);
            SomethingWentWrongIncludedLayout = FindViewById<View>(WorkOrder.Droid.Resource.Id.somethingWentWrongIncludedLayout);
            SomethingWentWrongTryAgainButton = SomethingWentWrongIncludedLayout.FindViewById<Button>(Resource.Id.tryAgainButton);
            // Removing before adding keeps this instance attached to the static event at most
            // once.
            NoInternetActivity.LoginNoInternetTryAgainEvent -= NoInternetActivity_LoginNoInternetTryAgainEvent;
            NoInternetActivity.LoginNoInternetTryAgainEvent += NoInternetActivity_LoginNoInternetTryAgainEvent;

            Initialize();
        }

        private async void NoInternetActivity_LoginNoInternetTryAgainEvent(object sender, EventArgs e)
        {
            // Unsubscribing first means one subscription gives one retry; the IsBusy set here is
            // cleared inside LoginAsync's UI-thread callback.
            NoInternetActivity.LoginNoInternetTryAgainEvent -= NoInternetActivity_LoginNoInternetTryAgainEvent;
            IsBusy = true;
            await LoginAsync();
        }

        protected override void OnDestroy()
        {
            // The static event holds a reference to this instance; detaching here keeps later
            // retries from reaching the destroyed activity.
            NoInternetActivity.LoginNoInternetTryAgainEvent -= NoInternetActivity_LoginNoInternetTryAgainEvent;
            base.OnDestroy();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Attached on each resume and removed in OnPause, so handlers do not accumulate over
            // pause/resume cycles.
            NoInternetTryAgainButton.Click += NoInternetTryAgainButton_Click;
            SomethingWentWrongTryAgainButton.Click += SomethingWentWrongTryAgainButton_Click;
            loginButton.Click += LoginButton_Click;
            parentLnrLayoutLoginScreen.Click += ParentLinearLoginScreen_Click;
            forgotPasswordButton.Click += ForgotPasswordButton_Click;
        }

        /// <summary>
        /// The overlay is hidden before the retry; a repeat failure sets it Visible again inside
        /// LoginAsync.
        /// </summary>
        private async void SomethingWentWrongTryAgainButton_Click(object sender, EventArgs e)
        {
            // IsBusy is raised here because LoginAsync only ever clears it and never sets it.
            IsBusy = true;
            SomethingWentWrongIncludedLayout.Visibility = ViewStates.Gone;
            await LoginAsync();
        }

        /// <summary>
        /// Offline taps only flash the spinner for 500 ms; once online, both overlays are cleared
        /// and the login is retried, and a failure sets the error overlay Visible again.
        /// </summary>
        private async void NoInternetTryAgainButton_Click(object sender, EventArgs e)
        {
            if (!CheckInternetConnection()) //We should stop execution here and show progressbar for atleast 500 ms so that if simulate mode is on...dev can see something happened
            {
                IsBusy = true;
                await System.Threading.Tasks.Task.Delay(500);
                IsBusy = false;
                return;
            }
            // For the same reason, the caller turns IsBusy on before calling LoginAsync, which
            // only turns it off.
            IsBusy = true;
            SomethingWentWrongIncludedLayout.Visibility = ViewStates.Gone;
            NoInternetConnectionIncludedLayout.Visibility = ViewStates.Gone;
            await LoginAsync();
        }

        protected override void OnPause()
        {
            base.OnPause();
            NoInternetTryAgainButton.Click -= NoInternetTryAgainButton_Click;
            SomethingWentWrongTryAgainButton.Click -= SomethingWentWrongTryAgainButton_Click;
            loginButton.Click -= LoginButton_Click;
            parentLnrLayoutLoginScreen.Click -= ParentLinearLoginScreen_Click;
            forgotPasswordButton.Click -= ForgotPasswordButton_Click;
        }

        void Initialize()
        {
            // The builder is made only once, while the layout params and display metrics are
            // recreated on every call.
            if (builder == null)
            {
                builder = new AndroidX.AppCompat.App.AlertDialog.Builder(this, WorkOrder.Droid.Resource.Style.AppCompatAlertDialog);
            }
            windowManagerLayoutParams = new Android.Views.WindowManagerLayoutParams();
            displayMetrics = new Android.Util.DisplayMetrics();
        }

        private void ForgotPasswordButton_Click(object sender, EventArgs e)
        {
            // The login screen is not finished here, so going back from the recovery screen
            // returns to it.
            StartActivity(typeof(ForgotPasswordActivity));
        }

        private async void LoginButton_Click(object sender, EventArgs e)
        {
            // The busy state is raised before the checks, so each rejecting branch must clear it
            // before showing its message.
            IsBusy = true;
            // Order matters: the connection is checked first, so an offline user sees the
            // no-internet overlay even when the fields are invalid.
            if (!CheckInternetConnection()) //If no internet
            {
                IsBusy = false;
                NoInternetConnectionIncludedLayout.Visibility = ViewStates.Visible;
            }
            else if (!Validations.TryValidateEmail(loginEmailEditText.Text, out string email))
            {
                IsBusy = false;
                ShowAlertDialog("Ok", email);
            }
            else if (!Validations.TryValidatePassword(loginPasswordEditText.Text, out string message))
            {
                IsBusy = false;
                ShowAlertDialog("Ok", message);
            }
            else
            {
                await LoginAsync();
            }
        }

        private async System.Threading.Tasks.Task LoginAsync()
        {
            // Preferences are reset before the network call, so the reset happens on every
            // attempt, including ones that then fail.
            SharedPreferences.ResetSharedPreference();
            // The login request runs on a thread-pool thread; its continuation returns through
            // RunOnUiThread because it updates views, IsBusy and navigation.
            await Task.Run(async () => {
                await LoginManager.CreateLogin(loginEmailEditText.Text, loginPasswordEditText.Text).ContinueWith((response) =>
                {
                    RunOnUiThread(async () =>
                    {
                        // IsBusy is cleared first on the UI thread, so every branch below,
                        // including the generic failure, ends with the busy state off.
                        IsBusy = false;
                        if (response.Result.IsSuccess)
                        {
                            // On success Data holds the JWT. It is decoded to claims and stored in
                            // both AppSecurity and preferences, and four claims are then copied
                            // out by exact type name; for example, the value of the company_id
                            // claim becomes CompanyId.
                            List<System.Security.Claims.Claim> claims = JwtCracker.DecodeJwt(response.Result.Data);
                            AppSecurity.Token = response.Result.Data;
                            SharedPreferences.JwtToken = response.Result.Data;
                            SharedPreferences.CompanyId = claims.Find(x => x.Type.Equals("company_id")).Value;
                            SharedPreferences.CreatorName = claims.Find(x => x.Type.Equals("given_name")).Value;
                            SharedPreferences.NameId = claims.Find(x => x.Type.Equals("nameid")).Value;
                            SharedPreferences.Roles = claims.Find(x => x.Type.Equals("role")).Value;
                            // The boolean Data of this second call decides whether the user must
                            // change their password before continuing.
                            var checkUserNeedPasswordReset = await LoginManager.CheckUserNeedPasswordReset();
                            if (checkUserNeedPasswordReset.Data)
                            {
                                // On this path the login screen is not finished and neither
                                // LoggedIn nor RememberMe is set; the change-password screen
                                // receives isFromResetPasswordChange set to true.
                                Intent intent = new Intent(this, typeof(ChangePasswordActivity));
                                intent.PutExtra("isFromResetPasswordChange", true);
                                StartActivity(intent);
                            }
                            else
                            {
                                // RememberMe is only ever set to true here; an unchecked box
                                // leaves whatever value the reset above produced.
                                if (checkBoxRememberMe.Checked)
                                {
                                    SharedPreferences.RememberMe = true;
                                }
                                SharedPreferences.LoggedIn = true;
                                // Starting the main screen and then finishing takes the login
                                // screen off the back stack.
                                StartActivity(typeof(WorkOrderActivity));
                                Finish();
                            }
                        }
                        else
                        {
                            // Only 400 is reported as bad credentials; 500 and every other failing
                            // code show the error overlay instead.
                            if (response.Result.StatusCode == 400) //Invalid Email or Password
                            {
                                ShowAlertDialog("Ok", "Invalid email address or password.");
                                IsBusy = false;
                            }
                            else if (response.Result.StatusCode == 500) //Server is down : Show Something Went Wrong Screen
                            {
                                IsBusy = false;
                                SomethingWentWrongIncludedLayout.Visibility = ViewStates.Visible;
                            }
                            else //Generic something went wrong!!
                            {
                                SomethingWentWrongIncludedLayout.Visibility = ViewStates.Visible;
                            }
                        }
                    });
                });
            });
        }

        private void ParentLinearLoginScreen_Click(object sender, EventArgs e)
        {
            HideKeyboard();
            parentLnrLayoutLoginScreen.RequestFocus();
        }
    }
}
