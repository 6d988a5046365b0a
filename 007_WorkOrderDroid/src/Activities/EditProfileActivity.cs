using Android.App;
using Android.OS;

namespace WorkOrder.Droid.Activities
{
    /// <summary>
    /// A user's profile (extra ProfileId); the signed-in user's own can be edited.
    /// Its screen comes with part 3 of the app; for now it holds what its callers name.
    /// </summary>
    [Activity(Label = "EditProfileActivity", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class EditProfileActivity : BaseActivity
    {
    }
}
