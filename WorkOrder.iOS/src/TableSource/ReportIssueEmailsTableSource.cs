/*
 * Lists users with name and e-mail and lets each be toggled in a list of picked user ids. A tap
 * flips the row, adds or removes the user's Id in selectedEmailsList, and reloads so every check
 * image and check mark follows that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WorkOrder.iOS.TableCell;
using WorkOrder.Models;
using Foundation;
using UIKit;

namespace WorkOrder.iOS.TableSource
{
    public class ReportIssueEmailsTableSource : UITableViewSource
    {
        List<AssignedUserModel> reportIssueEmailsList = new List<AssignedUserModel>();
        List<string> selectedEmailsList = new List<string>();
        public ReportIssueEmailsTableSource(List<AssignedUserModel> reportIssueEmailsList, List<string> selectedEmailsList)
        {
            this.reportIssueEmailsList = reportIssueEmailsList;
            // Keeps the caller's list object, so ids added or removed here show in the caller's
            // list.
            this.selectedEmailsList = selectedEmailsList;
        }

        public void UpdateData(List<AssignedUserModel> emailsLists)
        {
            this.reportIssueEmailsList = emailsLists;
        }

        public override nint RowsInSection(UITableView tableview, nint section)
        {
            // A null list shows no rows.
            return reportIssueEmailsList?.Count ?? 0;
        }

        /// <summary>
        /// A user's row: name and e-mail, checked when the user is picked.
        /// </summary>
        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {
            var cell = (WatchersTableViewCell)tableView.DequeueReusableCell(WatchersTableViewCell.Key);
            var user = reportIssueEmailsList[indexPath.Row];
            // Picks are matched on the user's Id, not on the e-mail address.
            var picked = selectedEmailsList.Contains(user.Id);
            cell.WatchersName = $"{user.FirstName} {user.LastName} <{user.Email}>";
            cell.SelectImg.Hidden = !picked;
            cell.Accessory = picked ? UITableViewCellAccessory.Checkmark : UITableViewCellAccessory.None;
            return cell;
        }

        public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
        {
            tableView.DeselectRow(indexPath, true);

            var selectedCell = (WatchersTableViewCell)tableView.CellAt(indexPath);
            // The toggle reads the cell's image, not the list; the ReloadData at the end redraws
            // every row from the list, so image and check mark agree again.
            if (selectedCell.SelectImg.Hidden)
            {
                selectedCell.SelectImg.Hidden = false;
                this.selectedEmailsList.Add(reportIssueEmailsList[indexPath.Row].Id);
            }
            else
            {
                selectedCell.SelectImg.Hidden = true;
                if(this.selectedEmailsList.Contains(reportIssueEmailsList[indexPath.Row].Id))
                {
                    this.selectedEmailsList.Remove(reportIssueEmailsList[indexPath.Row].Id);
                }
            }
            tableView.ReloadData();
        }
    }
}
