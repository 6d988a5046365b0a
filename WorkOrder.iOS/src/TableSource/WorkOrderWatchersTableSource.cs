/*
 * Lists possible watchers by name and toggles each one in the caller's list of selected watcher
 * ids. GetCell draws a row's selected state from that list, and a tap flips the cell's image and
 * adds or removes the watcher's Id.
 */
using System;
using System.Collections.Generic;
using WorkOrder.Constants;
using WorkOrder.iOS.TableCell;
using WorkOrder.Models;
using Foundation;
using UIKit;

namespace WorkOrder.iOS.TableSource
{
    public class WorkOrderWatchersTableSource : UITableViewSource
    {
        List<AddWorkOrderAssigneesList> watchersLists = new List<AddWorkOrderAssigneesList>();
        List<string> selectedWatchersList = new List<string>();
        public WorkOrderWatchersTableSource(List<AddWorkOrderAssigneesList> watchersLists, List<string> selectedWatchersList)
        {
            this.watchersLists = watchersLists;
            // The caller's list object is kept, so changes made by taps show there.
            this.selectedWatchersList = selectedWatchersList;
        }

        public void UpdateData(List<AddWorkOrderAssigneesList> watchersLists)
        {
            this.watchersLists = watchersLists;
        }

        public override nint RowsInSection(UITableView tableview, nint section)
        {
            return watchersLists.Count;
        }

        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {
            var cell = (WatchersTableViewCell)tableView.DequeueReusableCell(WatchersTableViewCell.Key);
            var watcher = watchersLists[indexPath.Row];
            // Trim drops the space left when a first or last name is empty; a null selection list
            // shows every watcher unselected.
            cell.SetWatcher((watcher.FirstName + " " + watcher.LastName).Trim(), selectedWatchersList != null && selectedWatchersList.Contains(watcher.Id));
            return cell;
        }

        public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
        {
            tableView.DeselectRow(indexPath, true);

            var selectedCell = (WatchersTableViewCell)tableView.CellAt(indexPath);
            // Unlike ReportIssueEmailsTableSource, the table is not reloaded: the cell's image is
            // flipped in place, and the toggle reads that image rather than the list.
            if (selectedCell.SelectImg.Hidden)
            {
                selectedCell.SelectImg.Hidden = false;
                this.selectedWatchersList.Add(watchersLists[indexPath.Row].Id);
            }
            else
            {
                selectedCell.SelectImg.Hidden = true;
                if(this.selectedWatchersList.Contains(watchersLists[indexPath.Row].Id))
                {
                    this.selectedWatchersList.Remove(watchersLists[indexPath.Row].Id);
                }
            }
        }
    }
}
