using CoreGraphics;
using Foundation;
using System.Collections.Generic;
using UIKit;
using WorkOrder.Extensions;
using WorkOrder.iOS.Extensions;
using WorkOrder.Models;

namespace WorkOrder.iOS.TableSource
{
    /// <summary>
    /// Table source for a ticket's activity log entries; rows are not selectable targets.
    /// </summary>
    public class WorkOrderLogTableSource : UITableViewSource
    {
        private readonly List<CompleteActivityLogItem> workOrderLogsList;
        private const string assigneeRemoved = "Assignee Removed";

        public WorkOrderLogTableSource(List<CompleteActivityLogItem> workOrderLogsList)
        {
            this.workOrderLogsList = workOrderLogsList;
        }

        public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
        {
            // Deselects at once so the row does not stay highlighted.
            tableView.DeselectRow(indexPath, true);
        }
    }
}
