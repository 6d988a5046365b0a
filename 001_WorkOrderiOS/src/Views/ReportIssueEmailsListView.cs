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

        public void UpdateWatchersList(List<AssignedUserModel> assignedUsersList, List<string> selectedWatchersList)
        {
            // Each user becomes a fresh model whose last argument marks them as already watching
            // when their email is in the selected list. A null selected list leaves everyone
            // unmarked. The match is on exact email text.
            var watchersList = assignedUsersList.Select(x => new AssignedUserModel(x.UserGuid, x.UserEmail, DALConstants.ReportIssueWatchersNotFound, x.SelectedUserType, (selectedWatchersList != null && selectedWatchersList.Contains(x.UserEmail)) ? DALConstants.ReportIssueWatchersFound : DALConstants.ReportIssueWatchersNotFound)).ToList();
            // A new table source is built on every call. Its event handlers are attached only to
            // this new instance.
            reportIssueEmailsTableSource = new ReportIssueEmailsTableSource(watchersList);
            reportIssueEmailsTableSource.ShowHideOverlappingContainer += HandlerNotifyShowHideOverlappingContainer;
            reportIssueEmailsTableSource.SelectedWatchers += HandlerSelectedWatchers;
            optionsTableView.Source = reportIssueEmailsTableSource;
            optionsTableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
            // Reload only after the source is set, so that the table shows the rebuilt list.
            optionsTableView.ReloadData();
        }

    }
}
