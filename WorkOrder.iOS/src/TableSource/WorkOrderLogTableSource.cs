/*
 * Shows a work order's activity log. Each entry is split into one row per changed field, or a
 * single row when it changed none. Its text is shown with any HTML tags removed. The log screen's
 * constructor starts with an empty list, which the WorkOrderActivityLogs setter clears and refills
 * in place.
 */
using CoreGraphics;
using Foundation;
using System.Collections.Generic;
using UIKit;
using WorkOrder.Extensions;
using WorkOrder.iOS.Extensions;
using WorkOrder.Models;
using WorkOrder.Helpers;
using System;
using System.Text.RegularExpressions;

namespace WorkOrder.iOS.TableSource
{
    public class WorkOrderLogTableSource : UITableViewSource
    {
        /// <summary>
        /// Readonly and refilled in place, so the instance passed to the first constructor is the
        /// one that changes.
        /// </summary>
        private readonly List<CompleteActivityLogItem> workOrderLogsList;
        private const string assigneeRemoved = "Assignee Removed";

        public WorkOrderLogTableSource(List<CompleteActivityLogItem> workOrderLogsList)
        {
            this.workOrderLogsList = workOrderLogsList;
        }

        /// <summary>
        /// The source of the log screen, which hands the work order's log in afterwards.
        /// </summary>
        public WorkOrderLogTableSource(UITableView tableView, ViewControllers.WorkOrderLogViewController workOrderLogViewController, int workOrderId) : this(new List<CompleteActivityLogItem>())
        {
        }

        /// <summary>
        /// The work order's log, one row for each changed field of an entry (one for an entry
        /// that changed none).
        /// </summary>
        public List<WorkOrderLog> WorkOrderActivityLogs
        {
            set
            {
                // Cleared first, so setting the log again replaces the rows instead of appending.
                workOrderLogsList.Clear();
                foreach (var log in value)
                {
                    // An entry with null or empty details becomes one row carrying the entry's own
                    // HtmlText.
                    if (log.ActivityDetails == null || log.ActivityDetails.Count == 0)
                    {
                        workOrderLogsList.Add(new CompleteActivityLogItem { Id = log.Id, CreatedByName = log.CreatedByName, CreatedOn = log.CreatedOn, CurrentDateTime = log.CurrentDateTime, HtmlText = log.HtmlText });
                        continue;
                    }
                    foreach (var detail in log.ActivityDetails)
                    {
                        // For example, an entry with three details gives three rows that share its
                        // Id, creator and times, each with its detail's field, values and
                        // HtmlText.
                        workOrderLogsList.Add(new CompleteActivityLogItem { Id = log.Id, CreatedByName = log.CreatedByName, CreatedOn = log.CreatedOn, CurrentDateTime = log.CurrentDateTime, FieldName = detail.FieldName, OldValue = detail.OldValue, NewValue = detail.NewValue, HtmlText = detail.HtmlText });
                    }
                }
            }
        }

        public override nint RowsInSection(UITableView tableview, nint section) => workOrderLogsList.Count;

        /// <summary>
        /// A row shows who changed what, as the log's text without its markup, and when.
        /// </summary>
        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {
            var cell = (TableCell.WorkOrderLogTableViewCell)tableView.DequeueReusableCell(nameof(TableCell.WorkOrderLogTableViewCell));
            var logItem = workOrderLogsList[indexPath.Row];
            cell.LogBy = logItem.CreatedByName;
            // The pattern removes any text between angle brackets, so "<b>Status</b> changed"
            // becomes "Status changed"; a null text becomes empty.
            cell.LogDescription = new NSAttributedString(Regex.Replace(logItem.HtmlText ?? string.Empty, "<[^>]+>", string.Empty));
            cell.Time = logItem.CreatedOn.GetDateTime();
            return cell;
        }

        public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
        {
            // Tapping only clears the selection.
            tableView.DeselectRow(indexPath, true);
        }
    }
}
