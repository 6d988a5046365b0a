/*
 * Loads and shows the list of notes and posts new ones, choosing between the vendor calls and the
 * work-order calls by the page key read from the intent. OnCreate reads the extras and binds the
 * views. OnResume hooks the click handlers and the error views and then loads the list, and
 * OnPause unhooks them, so the handlers are live only while the screen is in front. LoadNotesAsync
 * and ButtonAddNote_Click share pageKey, workOrderId and directoryId, and a successful add ends by
 * loading the list again.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using WorkOrder.Droid.Adapters;
using WorkOrder.Droid.Helpers;
using WorkOrder.Managers;

namespace WorkOrder.Droid.Activities
{
    /// <summary>
    /// The notes of a work order (extras PageKey DetailPage, WorkOrderId) or of a vendor (PageKey
    /// DirectoryPage, DirectoryIdKey), newest first, with adding one; each row's Edit opens
    /// EditNotesActivity. The list loads again on every resume, so an edited note shows.
    /// </summary>
    [Activity(Label = "Notes", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class AddNotesActivity : BaseActivity
    {
        /// <summary>
        /// Compared with DirectoryPageKey to pick the vendor or work-order calls; any other value,
        /// including null from a missing extra, takes the work-order path.
        /// </summary>
        private string pageKey;
        private int workOrderId;
        private int directoryId;
        private DirectoryManager directoryManager = new DirectoryManager();

        private AndroidX.AppCompat.Widget.Toolbar toolbar;
        private View notesContentLayout;
        private TextView textViewNoNotes;
        private ListView listViewNotes;
        private EditText editTextAddNote;
        private Button buttonAddNote;
        private ErrorViews errorViews;

        private bool IsDirectoryPage => pageKey == AndroidConstants.DirectoryPageKey;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_add_notes);
            pageKey = Intent.GetStringExtra(AndroidConstants.PageKey);
            // Both ids default to -1 when their extra is absent; the load and add calls use only
            // the id that matches the page key.
            workOrderId = Intent.GetIntExtra(AndroidConstants.WorkOrderIdKey, -1);
            directoryId = Intent.GetIntExtra(AndroidConstants.DirectoryIdKey, -1);

            toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbarNotes);
            notesContentLayout = FindViewById<View>(Resource.Id.notesContentLayout);
            textViewNoNotes = FindViewById<TextView>(Resource.Id.textViewNoNotes);
            listViewNotes = FindViewById<ListView>(Resource.Id.listViewNotes);
            editTextAddNote = FindViewById<EditText>(Resource.Id.editTextAddNote);
            buttonAddNote = FindViewById<Button>(Resource.Id.buttonAddNote);
            // ErrorViews wraps the content layout and is given LoadNotesAsync, the same loader
            // that OnResume runs.
            errorViews = new ErrorViews(this, notesContentLayout, LoadNotesAsync);
            toolbar.Title = "Notes";
            SetSupportActionBar(toolbar);
        }

        protected override async void OnResume()
        {
            base.OnResume();
            // Subscribing here and unsubscribing in OnPause keeps one handler per event, however
            // often the screen pauses and resumes.
            buttonAddNote.Click += ButtonAddNote_Click;
            toolbar.NavigationClick += Toolbar_NavigationClick;
            errorViews.Attach();
            // OnResume is async void, so this load finishes after Android's call has returned;
            // running it on every resume is what refreshes the list after an edit.
            await LoadNotesAsync();
        }

        protected override void OnPause()
        {
            base.OnPause();
            buttonAddNote.Click -= ButtonAddNote_Click;
            toolbar.NavigationClick -= Toolbar_NavigationClick;
            errorViews.Detach();
        }

        private async Task LoadNotesAsync()
        {
            // When offline, the error view shows and nothing is fetched, so IsBusy is never
            // raised.
            if (!CheckInternetConnection())
            {
                errorViews.ShowNoInternetConnection();
                return;
            }
            IsBusy = true;
            // Declared dynamic because the vendor and work-order calls return differently typed
            // data; here it is read only through Count and handed to the adapter.
            dynamic notes;
            bool success;
            if (IsDirectoryPage)
            {
                var response = await directoryManager.GetVendorNotesList(directoryId);
                success = response.IsSuccess;
                notes = response.Data;
            }
            else
            {
                var response = await WorkOrderManager.GetWorkOrderNotes(workOrderId);
                success = response.IsSuccess;
                notes = response.Data;
            }
            // Cleared before the success check, so the loading dialog closes on both outcomes.
            IsBusy = false;
            if (!success)
            {
                errorViews.ShowSomethingWentWrong();
                return;
            }
            errorViews.ShowContent();
            // The empty label shows for a null list or a zero count; the adapter is still set,
            // with those same notes.
            textViewNoNotes.Visibility = notes == null || notes.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
            // A new adapter on each load replaces the old rows; it also receives pageKey and
            // workOrderId, so each row can carry them to its edit screen.
            listViewNotes.Adapter = new AddNotesAdapter(this, this, notes, pageKey, workOrderId);
        }

        private async void ButtonAddNote_Click(object sender, EventArgs e)
        {
            if (WorkOrder.Helpers.Utils.IsConcurrentClick())
            {
                return;
            }
            // Trimmed, so a note of only spaces counts as empty and is refused, and the trimmed
            // text is what gets sent.
            string note = editTextAddNote.Text.Trim();
            if (string.IsNullOrEmpty(note))
            {
                ShowAlertDialog("Ok", "Please enter a note.");
                return;
            }
            if (!CheckInternetConnection())
            {
                errorViews.ShowNoInternetConnection();
                return;
            }
            HideKeyboard();
            IsBusy = true;
            // The two managers' responses are read only through IsSuccess and Message.
            var response = IsDirectoryPage ? await directoryManager.AddVendorNote(directoryId, note) : await WorkOrderManager.AddWorkOrderNote(workOrderId, note);
            IsBusy = false;
            if (!response.IsSuccess)
            {
                ShowAlertDialog("Ok", string.IsNullOrEmpty(response.Message) ? "Something went wrong, please try again." : response.Message);
                return;
            }
            // The box is cleared only after success; on failure the typed note stays for another
            // try.
            editTextAddNote.Text = string.Empty;
            ShowToast("Note added", ToastLength.Short);
            await LoadNotesAsync();
        }

        private void Toolbar_NavigationClick(object sender, AndroidX.AppCompat.Widget.Toolbar.NavigationClickEventArgs e)
        {
            OnBackPressed();
        }
    }
}
