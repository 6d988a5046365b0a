using Android.App;
using Android.OS;

namespace WorkOrder.Droid.Activities
{
    /// <summary>
    /// The work order being added, as it will be sent (extra listPreview), with create and back.
    /// Its screen comes with part 3 of the app; for now it holds what its callers name.
    /// </summary>
    [Activity(Label = "PreviewWorkOrderActivity", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class PreviewWorkOrderActivity : BaseActivity
    {
    }
}
