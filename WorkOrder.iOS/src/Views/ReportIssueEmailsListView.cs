/*
 * Shows a closable table of assigned users for choosing watchers. UpdateWatchersList builds a new
 * ReportIssueEmailsTableSource on each call and reloads the table, and the close button only
 * raises CloseButtonTouchUpInside for the host to handle.
 */
using CoreGraphics;
using System;
using System.Collections.Generic;
using System.Linq;
using WorkOrder.iOS.Enums;
using WorkOrder.iOS.TableSource;
using WorkOrder.Models;
using WorkOrder.ViewModels;
using UIKit;

namespace WorkOrder.iOS.Views
{
    public partial class ReportIssueEmailsListView : UIView
    {
        /// <summary>
        /// Replaced on each UpdateWatchersList call.
        /// </summary>
        private ReportIssueEmailsTableSource reportIssueEmailsTableSource;
        public ReportIssueEmailsListView() : base()
        {
        }

        public ReportIssueEmailsListView(IntPtr handle) : base(handle)
        {

        }
        public event EventHandler CloseButtonTouchUpInside;

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }

        partial void CloseButton_TouchUpInside(UIButton sender)
        {
            CloseButtonTouchUpInside?.Invoke(this, EventArgs.Empty);
        }

        public void UpdateWatchersList(List<AssignedUserModel> assignedUsersList, List<string> selectedWatchersList)
        {
            // The rows show as picked the users whose ids are in the selected list; the table
            // source adds and removes ids in that same list.
            var watchersList = assignedUsersList.ToList();
            // ToList gives the source its own list of users, while selectedWatchersList is handed
            // over as is.
            reportIssueEmailsTableSource = new ReportIssueEmailsTableSource(watchersList, selectedWatchersList);
            optionsTableView.Source = reportIssueEmailsTableSource;
            optionsTableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
            // Reloads so the rows reflect the new source at once.
            optionsTableView.ReloadData();
        }

    }
}
