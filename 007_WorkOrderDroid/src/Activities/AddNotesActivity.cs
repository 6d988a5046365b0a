using Android.App;
using Android.OS;

namespace WorkOrder.Droid.Activities
{
    /// <summary>
    /// The notes of a work order or a vendor, with adding one.
    /// Its screen comes with part 3 of the app; for now it holds what its callers name.
    /// </summary>
    [Activity(Label = "AddNotesActivity", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class AddNotesActivity : BaseActivity
    {
    }
}
