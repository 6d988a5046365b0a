/*
 * Shows activity log entries grouped into sections, where sectionHeaderList fixes the order of
 * sections and tableItem maps each header to that section's rows. NumberOfSections, RowsInSection
 * and GetCell all index through the header list into the dictionary, so the two must be kept in
 * step. Showing the last row of the last section asks ActivityLogViewController for the next page.
 * Tapping a row that is not a delete entry pushes a vendor or work order detail screen onto that
 * controller's navigation stack.
 */
using Foundation;
using System.Collections.Generic;
using UIKit;
using WorkOrder.iOS.TableCell;
using WorkOrder.Models;
using WorkOrder.Models.ServerResponses;
using System;
using WorkOrder.iOS.ViewControllers;
using WorkOrder.iOS.Cells;
using WorkOrder.Service.WebServices;
using CoreGraphics;
using System.Threading.Tasks;
using WorkOrder.iOS.Utility;
using WorkOrder.iOS.Delegates;
using WorkOrder.ViewModels;
using SDWebImage;
using WorkOrder.Service;
using WorkOrder.Models.ServerRequests;
using WorkOrder.Constants;
using WorkOrder.Helpers;

namespace WorkOrder.iOS.TableSource
{
    public class ActivityLogTableSource : UITableViewSource
    {
        #region Private Variable

        private List<string> sectionHeaderList;
        /// <summary>
        /// Every string in sectionHeaderList must be a key here, or the lookups below throw
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<string, List<ActivityLogModel>> tableItem;
        private readonly ActivityLogViewController activityLogViewController;
        #endregion

        #region Constructor

        public ActivityLogTableSource(Dictionary<string, List<ActivityLogModel>> tableItem,
            List<string> sectionHeaderList, ActivityLogViewController activityLogViewController) : base()
        {
            this.activityLogViewController = activityLogViewController;
            this.sectionHeaderList = sectionHeaderList;
            this.tableItem = tableItem;
        }
        #endregion

        /// <summary>
        /// Method to update table data source
        /// </summary>
        /// <param name="tableItem">Activity logs grouped by section.</param>
        /// <param name="sectionHeaderList">Section header list.</param>
        public void UpdateData(Dictionary<string, List<ActivityLogModel>> tableItem,
            List<string> sectionHeaderList)
        {
            // Only the references are swapped; the table shows the new data after the caller
            // reloads it.
            this.tableItem = tableItem;
            this.sectionHeaderList = sectionHeaderList;

        }

        public async override void WillDisplay(UITableView tableView, UITableViewCell cell, NSIndexPath indexPath)/* To specify the width of table view lines in iPad devices*/

        {
            if (UIDevice.CurrentDevice.UserInterfaceIdiom == UIUserInterfaceIdiom.Pad)
            {
                // A right inset as wide as the screen leaves the separator no length, so iPad rows
                // show no line.
                cell.SeparatorInset = new UIEdgeInsets(0, 0, 0, (float)(UIScreen.MainScreen.Bounds.Width));
            }
            // The check below runs after this pause, so it reads whatever lists UpdateData has set
            // by then.
            await Task.Delay(10);
            // The last row of the last section asks for the next page.
            if (indexPath.Section == sectionHeaderList.Count - 1 && indexPath.Row == tableItem[sectionHeaderList[indexPath.Section]].Count - 1)
            {
                // With three sections whose last holds five rows, only section 2, row 4 gets here.
                activityLogViewController.LoadNextPage();
            }
        }

        public override nint NumberOfSections(UITableView tableView) => sectionHeaderList.Count;

        public override nint RowsInSection(UITableView tableview, nint section) => tableItem[sectionHeaderList[(int)section]].Count;

        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {
            // The cast needs the table to have ActivityLogTableViewCell registered under its class
            // name as the reuse identifier.
            var cell = (ActivityLogTableViewCell)tableView.DequeueReusableCell(nameof(ActivityLogTableViewCell));
            GetLogDescription(tableItem[sectionHeaderList[indexPath.Section]][indexPath.Row], cell, indexPath);
            return cell;
        }

        #region Delegate Method

        public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
        {
            // Clears the highlight with animation so the tapped row does not stay highlighted.
            tableView.CellAt(indexPath).SetSelected(false, true);
            var activityLogModel = tableItem?[sectionHeaderList[indexPath.Section]][indexPath.Row];
            // A row of a deleted work order or vendor opens nothing.
            if (activityLogModel.ActionType == (int)AppConstants.ActivityLogActionTypeEnum.Delete)
                return;
            // A vendor's EntityId is handed to the directory screen as the string it is.
            if (activityLogModel.EntityType == (int)AppConstants.ActivityLogEntityType.Vendor)
            {
                DirectoryDetailPageViewController directoryDetailPageViewController = (DirectoryDetailPageViewController)UIStoryboard.FromName("Main", null).InstantiateViewController("DirectoryDetailPageViewController");
                directoryDetailPageViewController.VendorId = activityLogModel.EntityId;
                activityLogViewController.NavigationController.PushViewController(directoryDetailPageViewController, true);
            }
            else
            {
                WorkOrderDetailViewController workOrderDetailViewController =
                   (WorkOrderDetailViewController)UIStoryboard.FromName("Main", null).InstantiateViewController("WorkOrderDetailViewController");
                // Non-vendor entries must carry an EntityId that parses as an int, or int.Parse
                // throws FormatException.
                workOrderDetailViewController.WorkOrderId = int.Parse(activityLogModel.EntityId);
                activityLogViewController.NavigationController.PushViewController(workOrderDetailViewController, true);
            }
        }

        #region HeaderSection
        
        private void GetLogDescription(ActivityLogModel activityLogModel, ActivityLogTableViewCell cell, NSIndexPath indexPath)
        {
            cell.Title = $"{activityLogModel.EntityTypeName} {activityLogModel.EntityValue}";
            // Without a field name only the creator and the action are shown; with one the change
            // is added, e.g. action Updated on field Status from Open to Closed gives "X: Updated
            // Status Open -> Closed" for creator X.
            cell.Description = string.IsNullOrEmpty(activityLogModel.FieldName)
                ? $"{activityLogModel.CreatedByName}: {activityLogModel.ActionTypeName}"
                : $"{activityLogModel.CreatedByName}: {activityLogModel.ActionTypeName} {activityLogModel.FieldName} {activityLogModel.OldValue} -> {activityLogModel.NewValue}";
            cell.Time = activityLogModel.CreatedOn.GetDateTime();
        }
        #endregion
        #endregion

    }
}
