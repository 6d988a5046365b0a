using Android.App;
using Android.OS;
using WorkOrder.Helpers;

namespace WorkOrder.Droid.Activities
{
    /// <summary>
    /// The launcher: a user who signed in with Remember me goes straight to the work-order screen
    /// with the stored token, anyone else to the sign-in screen.
    /// </summary>
    [Activity(Label = "WorkOrder", Theme = "@style/AppTheme.NoActionBar", MainLauncher = true, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class MainActivity : BaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (SharedPreferences.LoggedIn && SharedPreferences.RememberMe && !string.IsNullOrEmpty(SharedPreferences.JwtToken))
            {
                AppSecurity.Token = SharedPreferences.JwtToken;
                StartActivity(typeof(WorkOrderActivity));
            }
            else
            {
                StartActivity(typeof(LoginActivity));
            }
            Finish();
        }
    }
}
