/*
 * Shows a work order's subtasks and passes each cell's change-state, edit and delete button
 * events, with the subtask id, to WorkOrderDetailViewController. GetCell fills a cell from the
 * subtask at its row and wires the three handlers. The handlers call the controller, and delete
 * first puts a full-screen loading overlay over the controller's view.
 */
using CoreGraphics;
using Foundation;
using System.Collections.Generic;
using UIKit;
using WorkOrder.iOS.TableCell;
using WorkOrder.iOS.Helpers;
using WorkOrder.iOS.ViewControllers;
using WorkOrder.Models.ServerResponses;

namespace WorkOrder.iOS.TableSource
{
    public partial class SubTaskTableSource : UITableViewSource
    {
        const int MaxCharacterToShowInitially = 60;
        const int LengthOfViewMoreOrLess = 9;
        const string ViewMoreString = "... View More";
        const string ViewLessString = " View Less";

        List<WorkOrderSubTask> workOrderSubTasks = new List<WorkOrderSubTask>();
        WorkOrderDetailViewController workOrderDetailViewController;

        public SubTaskTableSource(List<WorkOrderSubTask> workOrderSubTasks, WorkOrderDetailViewController workOrderDetailViewController)
        {
            this.workOrderSubTasks = workOrderSubTasks;
            this.workOrderDetailViewController = workOrderDetailViewController;
        }

        /// <summary>
        /// Only swaps the list; the rows change when the table is next reloaded.
        /// </summary>
        public void UpdateData(List<WorkOrderSubTask> workOrderSubTasks)
        {
            this.workOrderSubTasks = workOrderSubTasks;
        }

        public override nint RowsInSection(UITableView tableview, nint section) => workOrderSubTasks.Count;

        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {
            var cell = (SubTaskTableViewCell)tableView.DequeueReusableCell(nameof(SubTaskTableViewCell));
            var subTask = workOrderSubTasks[indexPath.Row];
            cell.SubTaskId = subTask.Id;
            cell.SubTaskDescription = subTask.Task;
            cell.UnitName = subTask.UnitName;
            cell.State = subTask.State;
            // Each handler is removed before it is added, so a reused cell holds one subscription
            // per event and a tap reaches the controller once, not once per time the cell was
            // dequeued.
            cell.SubTaskChangeStateButtonTouchedUpInside -= Cell_SubTaskChangeStateButtonTouchedUpInside;
            cell.SubTaskChangeStateButtonTouchedUpInside += Cell_SubTaskChangeStateButtonTouchedUpInside;
            cell.EditSubTaskButtonTouchedUpInside -= Cell_EditSubTaskButtonTouchedUpInside;
            cell.EditSubTaskButtonTouchedUpInside += Cell_EditSubTaskButtonTouchedUpInside;
            cell.DeleteSubTaskButtonTouchedUpInside -= Cell_DeleteSubTaskButtonTouchedUpInside;
            cell.DeleteSubTaskButtonTouchedUpInside += Cell_DeleteSubTaskButtonTouchedUpInside;
            return cell;
        }

        /// <summary>
        /// The cell that holds the view which raised an event (the cell itself raises them).
        /// </summary>
        static UIView TopParentView(object sender)
        {
            // Walks up the superview chain until a UITableViewCell is found; a sender that is not
            // a view, or sits in no cell, gives null.
            var view = sender as UIView;
            while (view != null && !(view is UITableViewCell))
            {
                view = view.Superview;
            }
            return view;
        }

        void Cell_SubTaskChangeStateButtonTouchedUpInside(object sender, int subtaskId)
        {
            // Change the current status of the subtask
            this.workOrderDetailViewController.ChangeSubTaskState(subtaskId);
        }

        void Cell_EditSubTaskButtonTouchedUpInside(object sender, int subtaskId)
        {
            // Go to Edit Subtask
            this.workOrderDetailViewController.EditSubTask(subtaskId);

            // The cell that hosts this subStasks view
            SubTaskTableViewCell subTaskTableViewCell = (SubTaskTableViewCell)TopParentView(sender);
            // The cast above takes the found cell to be a SubTaskTableViewCell; a null result
            // skips the table lookup.
            if (subTaskTableViewCell != null)
            {
                // Get the tableView that this subTaskTableViewCell is hosted on
                UITableView attachmentTableView = (UITableView)subTaskTableViewCell.Superview;

                if (attachmentTableView != null)
                {
                    // Get the indexpath/row of the subTaskTableViewCell
                    NSIndexPath selectedIndexPath = attachmentTableView.IndexPathForCell(subTaskTableViewCell);
                }
            }
        }

        void Cell_DeleteSubTaskButtonTouchedUpInside(object sender, int subtaskId)
        {
            LoadingOverlay loadingOverlay = null;
            // The overlay covers the whole screen. It is handed to DeleteSubTask,
            // which is responsible for hiding it.
            loadingOverlay = new LoadingOverlay(UIScreen.MainScreen.Bounds, Resources.Strings.Loading);
            // Added before DeleteSubTask runs, so the overlay is up during the delete;
            // LoadingOverlay resets its origin to 0,0 and so covers the view from its top-left
            // with the screen's size.
            workOrderDetailViewController.View.Add(loadingOverlay);
            this.workOrderDetailViewController.DeleteSubTask(subtaskId, loadingOverlay);

            // The cell that hosts this subStasks view
            SubTaskTableViewCell subTaskTableViewCell = (SubTaskTableViewCell)TopParentView(sender);
            if (subTaskTableViewCell != null)
            {
                // Get the tableView that this subTaskTableViewCell is hosted on
                UITableView attachmentTableView = (UITableView)subTaskTableViewCell.Superview;

                if (attachmentTableView != null)
                {
                    // Get the indexpath/row of the subTaskTableViewCell
                    NSIndexPath selectedIndexPath = attachmentTableView.IndexPathForCell(subTaskTableViewCell);
                }
            }
        }
    }
}
