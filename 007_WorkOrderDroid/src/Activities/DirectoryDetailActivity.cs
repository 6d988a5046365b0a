using Android.App;
using Android.OS;

namespace WorkOrder.Droid.Activities
{
    /// <summary>
    /// A vendor's detail (extra DirectoryIdKey), its notes and e-mail.
    /// Its screen comes with part 3 of the app; for now it holds what its callers name.
    /// </summary>
    [Activity(Label = "DirectoryDetailActivity", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class DirectoryDetailActivity : BaseActivity
    {
    }
}
