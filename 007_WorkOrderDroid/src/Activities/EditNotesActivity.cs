using Android.App;
using Android.OS;

namespace WorkOrder.Droid.Activities
{
    /// <summary>
    /// Editing one note (extras NotesData, PageKey, WorkOrderId).
    /// Its screen comes with part 3 of the app; for now it holds what its callers name.
    /// </summary>
    [Activity(Label = "EditNotesActivity", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class EditNotesActivity : BaseActivity
    {
    }
}
