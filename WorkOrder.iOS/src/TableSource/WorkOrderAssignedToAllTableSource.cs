/*
 * Shows the work orders assigned to all as table rows and opens a work order's detail screen when
 * its row is tapped. Rows are read straight from the list field, which UpdateDataSource can
 * replace. More rows are fetched by a WorkOrderListPaging object that calls
 * GetWorkOrderListAssignedToAll. That object is built only by the seven-argument constructor. Its
 * manager and filter are set afterwards through the two Http methods. WillDisplay asks it for the
 * next page as each row appears.
 */
using System.Collections.Generic;
using WorkOrder.Helpers;
using WorkOrder.iOS.Extensions;
using WorkOrder.iOS.TableCell;
using WorkOrder.iOS.ViewControllers;
using WorkOrder.Models;
using Foundation;
using UIKit;
using WorkOrder.iOS.Helpers;
using WorkOrder.Constants;
using WorkOrder.Managers;

namespace WorkOrder.iOS.TableSource
{
    public class WorkOrderAssignedToAllTableSource : UITableViewSource
    {
        /// <summary>
        /// The list that holds every row. RowsInSection, GetCell and RowSelected all index into it,
        /// so replacing it changes what every row shows.
        /// </summary>
        private List<WorkOrderList> workOrderList;
        private readonly WorkOrderViewController workOrderViewController;

        /// <summary>
        /// Stores the list as given; with this constructor paging stays null, and WillDisplay
        /// fetches no further pages.
        /// </summary>
        public WorkOrderAssignedToAllTableSource(List<WorkOrderList> workOrderList, WorkOrderViewController workOrderViewController)
        {
            this.workOrderList = workOrderList;
            this.workOrderViewController = workOrderViewController;
        }

        /// <summary>
        /// Null unless the seven-argument constructor ran.
        /// </summary>
        readonly WorkOrderListPaging paging;

        /// <summary>
        /// The first page, with the count of all the rows the list's filter matches.
        /// </summary>
        public WorkOrderAssignedToAllTableSource(WorkOrderViewController owner, List<WorkOrderList> workOrderList, int totalCount, int count, int start, int limit, WorkOrderViewController workOrderViewController)
            : this(workOrderList ?? new List<WorkOrderList>(), workOrderViewController)
        {
            // The lambda picks which manager call fetches the later pages; totalCount and limit go
            // to the paging object unchanged.
            paging = new WorkOrderListPaging(totalCount, limit, (manager, filter) => manager.GetWorkOrderListAssignedToAll(filter));
        }

        /// <summary>
        /// Returns the field itself, so it reflects whatever list UpdateDataSource last set.
        /// </summary>
        public List<WorkOrderList> WorkOrderAssignedToAllList => workOrderList;

        /// <summary>
        /// The rows after the first page come from the manager (see WorkOrderListPaging).
        /// </summary>
        public void HttpPaginationWorkOrderAssignedToAllList(WorkOrderManager workOrderManager, int start, int limit)
        {
            // Only hands the manager to the paging object; start and limit are not used here.
            paging.WorkOrderManager = workOrderManager;
        }

        /// <summary>
        /// The next pages keep the filter and search of the first one.
        /// </summary>
        public void HttpWorkOrderAssignedToAllFilterResult(int recordsFiltered, int start, int limit)
        {
            // Asks the view controller for a filter built from start and limit and stores it on
            // the paging object; recordsFiltered is not used.
            paging.FilterModel = workOrderViewController.CreateFilterModel(start, limit);
        }

        /// <summary>
        /// Every section reports the full list count; the section index is ignored.
        /// </summary>
        public override nint RowsInSection(UITableView tableview, nint section) => workOrderList.Count;

        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {
            // The cell is looked up by its class name as the reuse identifier and cast to this
            // table's cell type.
            var cell = (WorkOrderAssignedToAllTableViewCell)tableView.DequeueReusableCell(nameof(WorkOrderAssignedToAllTableViewCell));
            var workOrder = workOrderList[indexPath.Row];
            // The id is prefixed with a hash, so id 42 shows as "#42".
            cell.ID = "#" + workOrder.Id;
            cell.Name = workOrder.Title;
            cell.AssignedToAllDescription = workOrder.Description;
            cell.Assignee = workOrder.AssignedToName;
            cell.CreatedBy = workOrder.CreatedBy;
            cell.Facility = workOrder.FacilityName;
            cell.Location = workOrder.UnitName;
            // The status and priority values are used as keys or indexes into the constant lists;
            // a value missing from a list throws here.
            cell.Status = AppConstants.StatusList[workOrder.WorkOrderStatus];
            cell.Priority = AppConstants.PriorityList[workOrder.WorkOrderPriority];
            // A work order with no closed date gets a null ClosedOn text.
            cell.ClosedOn = workOrder.ClosedOn?.GetDate();
            // Reused cells keep their last state, so the closed-on row is shown or hidden on every
            // call.
            HideClosedOnField(cell, workOrder.ClosedOn == null);
            return cell;
        }

        public void UpdateDataSource(List<WorkOrderList> workOrderList)
        {
            // Replaces the reference only; the table is not reloaded here.
            this.workOrderList = workOrderList;
        }

        public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
        {
            tableView.DeselectRow(indexPath, true);
            var workOrder = workOrderList[indexPath.Row];

            // The detail screen is created from the work order storyboard by its class name and
            // given the tapped row's work order.
            var workOrderDetailViewController = UIStoryboard.FromName(AppStrings.WorkOrderStoryboard, null).InstantiateViewController(nameof(WorkOrderDetailViewController)) as WorkOrderDetailViewController;
            workOrderDetailViewController.WorkOrderList = workOrder;

            // Pushed on the owning view controller's navigation stack.
            workOrderViewController.NavigationController.PushViewController(workOrderDetailViewController, true);
        }

        public override void WillDisplay(UITableView tableView, UITableViewCell cell, NSIndexPath indexPath)
        {
            // Runs for each row about to appear; the paging object decides whether this row
            // triggers a fetch.
            paging?.LoadNextPage(tableView, workOrderList, indexPath);
        }

        private void HideClosedOnField(WorkOrderAssignedToAllTableViewCell cell, bool hide)
        {
            // A height of 0 collapses the closed-on space; 20 restores it.
            cell.ClosedOnLabelHeightConstraint.Constant = hide ? 0 : 20;
            cell.ClosedOnLabel.Hidden = hide;
        }
    }
}
