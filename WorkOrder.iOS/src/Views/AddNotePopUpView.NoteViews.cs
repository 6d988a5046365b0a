using UIKit;

namespace WorkOrder.iOS.Views
{
    public partial class AddNotePopUpView
    {
        public UITextView NoteTextView => noteTextView;

        /// <summary>
        /// The line under the note that tells what became of it.
        /// </summary>
        public UILabel SecondaryInformationLabel => noteValidationLabel;
    }
}
