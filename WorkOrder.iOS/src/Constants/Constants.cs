/*
 * Holds texts shared by the screens: the photo heading, the empty-state messages for the activity
 * log and notes, and short notices of changes.
 */
namespace WorkOrder.iOS
{
    /// <summary>
    /// Texts and values the screens share.
    /// </summary>
    public static partial class Constants
    {
        public const string Photos = "Photos";
        public const string NoActivityLogPresent = "No activity log present.";
        public const string NoNotesPresent = "No notes present.";
        public const string LogUpdated = "log updated";
        public const string NoteUpdated = "note updated";
        public const string NotesDescription = "Notes";
        public const string ChangesMade = "Changes made";
    }
}
