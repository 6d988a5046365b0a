/*
 * Lists the notes of either a work order or a directory entry; whichever list field is set picks
 * the row content. The table is remembered in GetCell. The edit handler later uses it to turn a
 * tapped cell back into a row, then passes that row's note Id to the view controller's EditNote.
 */
using System;
using System.Collections.Generic;
using CoreGraphics;
using CustomControl;
using Foundation;
using UIKit;
using WorkOrder.Constants;
using WorkOrder.Extensions;
using WorkOrder.iOS.Extensions;
using WorkOrder.iOS.TableCell;
using WorkOrder.iOS.ViewControllers;
using WorkOrder.Models;
using WorkOrder.Helpers;

namespace WorkOrder.iOS.TableSource
{
    public class WorkOrderNotesTableSource : UITableViewSource
    {
        /// <summary>
        /// Both lists can end up set through UpdateData; once this one is non-null it wins over the
        /// other.
        /// </summary>
        private List<NoteApiModel> workOrderNotesList;
        private List<DirectoryGetNotesModel> vendorNotesList;
        private readonly WorkOrderNotesViewController workOrderNotesViewController;

        private const int MaxCharacterToShowInitially = 60;
        private const int LengthOfViewMoreOrLess = 9;
        private const string ViewMoreString = "... View More";
        private const string ViewLessString = " View Less";

        /// <summary>
        /// Any other type or null sets neither list, which leaves zero rows.
        /// </summary>
        public WorkOrderNotesTableSource(object notesList, WorkOrderNotesViewController workOrderNotesViewController)
        {
            if (notesList is List<NoteApiModel>)
            {
                workOrderNotesList = (List<NoteApiModel>)notesList;
            }
            else if (notesList is List<DirectoryGetNotesModel>)
            {
                vendorNotesList = (List<DirectoryGetNotesModel>)notesList;
            }

            this.workOrderNotesViewController = workOrderNotesViewController;
        }

        /// <summary>
        /// Setting one list never clears the other.
        /// </summary>
        public void UpdateData(object notesList)
        {
            if (notesList is List<NoteApiModel>)
            {
                workOrderNotesList = (List<NoteApiModel>)notesList;
            }
            else if (notesList is List<DirectoryGetNotesModel>)
            {
                vendorNotesList = (List<DirectoryGetNotesModel>)notesList;
            }
        }

        public List<NoteApiModel> WorkOrderNotesList
        {
            set
            {
                UpdateData(value);
                // IsLoaded becomes true even for null, since UpdateData then changes nothing.
                IsLoaded = true;
            }
        }

        public List<DirectoryGetNotesModel> DirectoryNotesList
        {
            set
            {
                UpdateData(value);
                IsLoaded = true;
            }
        }

        /// <summary>
        /// True once a list of notes was handed in.
        /// </summary>
        public bool IsLoaded { get; private set; }

        /// <summary>
        /// Null until GetCell first runs; the edit handler does nothing until then.
        /// </summary>
        UITableView notesTableView;

        bool IsWorkOrderNotes => workOrderNotesList != null;

        /// <summary>
        /// With neither list set this returns 0.
        /// </summary>
        public override nint RowsInSection(UITableView tableview, nint section) => IsWorkOrderNotes ? workOrderNotesList.Count : vendorNotesList?.Count ?? 0;

        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {
            // Kept so the edit handler can find the row of a tapped cell.
            notesTableView = tableView;
            var cell = (WorkOrderNotesTableViewCell)tableView.DequeueReusableCell(nameof(WorkOrderNotesTableViewCell));
            if (IsWorkOrderNotes)
            {
                var note = workOrderNotesList[indexPath.Row];
                cell.CreatedBy = note.CreatedByName;
                cell.Time = note.CreatedOn.GetDateTime();
                cell.Notes = note.Note;
            }
            else
            {
                var note = vendorNotesList[indexPath.Row];
                cell.CreatedBy = note.CreatedByName;
                cell.Time = note.CreatedOn.GetDateTime();
                cell.Notes = note.Note;
            }
            // Removing before adding leaves a recycled cell with exactly one handler, so a tap
            // calls EditNote once.
            cell.EditButtonTouchedUpInside -= Cell_EditButtonTouchedUpInside;
            cell.EditButtonTouchedUpInside += Cell_EditButtonTouchedUpInside;
            return cell;
        }

        public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
        {
            tableView.DeselectRow(indexPath, true);
        }

        /// <summary>
        /// Opens the note of the cell in the note editor.
        /// </summary>
        void Cell_EditButtonTouchedUpInside(object sender, EventArgs e)
        {
            // UIKit returns no index path for a cell that is not visible, and then nothing is
            // edited.
            var indexPath = notesTableView?.IndexPathForCell((UITableViewCell)sender);
            if (indexPath == null)
            {
                return;
            }
            // The Id comes from the same list GetCell used for this row.
            int noteId = IsWorkOrderNotes ? workOrderNotesList[indexPath.Row].Id : vendorNotesList[indexPath.Row].Id;
            workOrderNotesViewController.EditNote(noteId);
        }
    }
}
