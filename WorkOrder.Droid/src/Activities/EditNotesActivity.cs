/*
 * Shows one note's text for editing and saves it through the vendor or the work-order edit call,
 * chosen by the page key. The note arrives serialized in the intent and is read once in OnCreate.
 * Save validates the text, sends the note's Id with the trimmed text, and on success finishes,
 * returning to the notes screen, which loads its list again on resume.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using Newtonsoft.Json;
using WorkOrder.Droid.Helpers;
using WorkOrder.Managers;
using WorkOrder.Models;

namespace WorkOrder.Droid.Activities
{
    /// <summary>
    /// Editing one note (extras NotesData, the note as JSON; PageKey; WorkOrderId). Saving sends it
    /// and goes back to the notes, which load again.
    /// </summary>
    [Activity(Label = "Edit Note", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class EditNotesActivity : BaseActivity
    {
        /// <summary>
        /// Only DirectoryPageKey selects the vendor edit call; any other value, including null,
        /// edits a work-order note.
        /// </summary>
        private string pageKey;
        private int workOrderId;
        private NoteApiModel note;
        private DirectoryManager directoryManager = new DirectoryManager();

        private AndroidX.AppCompat.Widget.Toolbar toolbar;
        private EditText editTextEditNote;
        private Button buttonSaveNote;
        private Button buttonCancelNote;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_edit_notes);
            pageKey = Intent.GetStringExtra(AndroidConstants.PageKey);
            // Defaults to -1 if absent; it is used only by the work-order edit call.
            workOrderId = Intent.GetIntExtra(AndroidConstants.WorkOrderIdKey, -1);
            // Work-order and vendor notes share Id and Note, which is all this screen uses.
            note = JsonConvert.DeserializeObject<NoteApiModel>(Intent.GetStringExtra(AndroidConstants.NotesDataKey));

            toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbarEditNotes);
            editTextEditNote = FindViewById<EditText>(Resource.Id.editTextEditNote);
            buttonSaveNote = FindViewById<Button>(Resource.Id.buttonSaveNote);
            buttonCancelNote = FindViewById<Button>(Resource.Id.buttonCancelNote);
            editTextEditNote.Text = note.Note;
            toolbar.Title = "Edit Note";
            SetSupportActionBar(toolbar);
        }

        protected override void OnResume()
        {
            base.OnResume();
            buttonSaveNote.Click += ButtonSaveNote_Click;
            buttonCancelNote.Click += ButtonCancelNote_Click;
        }

        protected override void OnPause()
        {
            base.OnPause();
            buttonSaveNote.Click -= ButtonSaveNote_Click;
            buttonCancelNote.Click -= ButtonCancelNote_Click;
        }

        private async void ButtonSaveNote_Click(object sender, EventArgs e)
        {
            if (WorkOrder.Helpers.Utils.IsConcurrentClick())
            {
                return;
            }
            // Trimmed before the check, so whitespace-only text is refused and surrounding spaces
            // are not saved.
            string text = editTextEditNote.Text.Trim();
            if (string.IsNullOrEmpty(text))
            {
                ShowAlertDialog("Ok", "Please enter a note.");
                return;
            }
            if (!CheckInternetConnection())
            {
                // This screen has no ErrorViews, so being offline shows a plain alert and leaves
                // the edit in place.
                ShowAlertDialog("Ok", "No internet connection.");
                return;
            }
            HideKeyboard();
            IsBusy = true;
            // The vendor call needs only the note Id; the work-order call also takes workOrderId.
            var response = pageKey == AndroidConstants.DirectoryPageKey ? await directoryManager.EditVendorNote(note.Id, text) : await WorkOrderManager.EditNote(workOrderId, note.Id, text);
            IsBusy = false;
            if (!response.IsSuccess)
            {
                // The server's message is shown when present, otherwise a generic one; the screen
                // stays open with the edited text intact.
                ShowAlertDialog("Ok", string.IsNullOrEmpty(response.Message) ? "Something went wrong, please try again." : response.Message);
                return;
            }
            ShowToast("Note updated", ToastLength.Short);
            // Finishing returns to the notes screen without setting a result; that screen's reload
            // on resume shows the change.
            Finish();
        }

        private void ButtonCancelNote_Click(object sender, EventArgs e)
        {
            // Cancel discards the edit without sending any request.
            Finish();
        }
    }
}
