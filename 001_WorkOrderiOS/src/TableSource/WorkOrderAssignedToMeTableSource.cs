using System.Collections.Generic;
using WorkOrder.Helpers;
using WorkOrder.iOS.Extensions;
using WorkOrder.iOS.TableCell;
using WorkOrder.iOS.ViewControllers;
using WorkOrder.Models;
using Foundation;
using UIKit;
using WorkOrder.iOS.Helpers;

namespace WorkOrder.iOS.TableSource
{
    /// <summary>
    /// Table source for tickets assigned to the current user; selecting a row opens the ticket's
    /// details.
    /// </summary>
    public class WorkOrderAssignedToMeTableSource : UITableViewSource
    {
        private List<WorkOrderList> workOrderList;
        private readonly WorkOrderViewController workOrderViewController;

        public WorkOrderAssignedToMeTableSource(List<WorkOrderList> workOrderList, WorkOrderViewController workOrderViewController)
        {
            this.workOrderList = workOrderList;
            this.workOrderViewController = workOrderViewController;
        }

        /// <summary>
        /// Replaces the list reference only; the caller must reload the table for rows to change.
        /// </summary>
        public void UpdateDataSource(List<WorkOrderList> workOrderList)
        {
            this.workOrderList = workOrderList;
        }

        public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
        {
            tableView.DeselectRow(indexPath, true);
            var workOrder = workOrderList[indexPath.Row];

            // The controller comes from the storyboard by its class name, so the storyboard
            // identifier must match it.
            var workOrderDetailViewController = StoryboardContainer.GetStoryboard(StoryBoard.WorkOrder).InstantiateViewController(nameof(WorkOrderDetailViewController)) as WorkOrderDetailViewController;
            // The image cache is shared with the list controller rather than rebuilt per detail
            // screen.
            workOrderDetailViewController.SetImagesCache(workOrderViewController.ImagesCache);
            workOrderDetailViewController.WorkOrderList = workOrder;

            // Requires the list controller to sit inside a navigation controller.
            workOrderViewController.NavigationController.PushViewController(workOrderDetailViewController, true);
        }

        public override void WillDisplay(UITableView tableView, UITableViewCell cell, NSIndexPath indexPath)
        {
        }

        private void HideClosedOnField(WorkOrderAssignedToMeTableViewCell cell, bool hide)
        {
            // Hiding also zeroes the 20-point height so the row does not leave a gap.
            cell.ClosedOnLabelHeightConstraint.Constant = hide ? 0 : 20;
            cell.ClosedOnLabel.Hidden = hide;
        }
    }
}
