using System;
using System.CodeDom.Compiler;
using Foundation;
using UIKit;
using WorkOrder.iOS.Helpers;
using WorkOrder.Models;
using System.Collections.Generic;
using WorkOrder.Constants;
using WorkOrder.iOS.TableSource;

namespace WorkOrder.iOS.ViewControllers
{
    /// <summary>
    /// The notifications tab: NotificationTableSource lists them and reads the row and the
    /// notification picked from here.
    /// </summary>
    [Register("NotificationViewController")]
    public partial class NotificationViewController : BaseViewController
    {
        public NotificationViewController(IntPtr handle) : base(handle)
        {
        }

        public NotificationViewController()
        {
        }

        /// <summary>
        /// The row whose menu was opened, and its notification.
        /// </summary>
        public int rowSelected { get; set; }
        public string notificationId { get; set; }
        public NotificationApiModel notificationModel { get; set; }

        /// <summary>
        /// True while the list is being fetched.
        /// </summary>
        public new bool IsLoading { get; set; }

        public void DismissActivityIndicator()
        {
            ActivityIndicator.HideHud();
        }

        const int notificationPageSize = 50;

        /// <summary>
        /// The notifications are fetched each time the tab shows.
        /// </summary>
        public override async void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            IsLoading = true;
            var result = await AppDelegate.NotificationManager.GetActiveNotificationList(notificationPageSize, 0);
            IsLoading = false;
            var notifications = result.Data ?? new List<NotificationApiModel>();
            notiticationTableView.Source = new NotificationTableSource(notifications, this);
            notiticationTableView.ReloadData();
            if (!result.IsSuccess)
            {
                TableMessageHelper.DisplayMessage(notiticationTableView, Messages.SomethingWentWrong);
            }
            else if (notifications.Count == 0)
            {
                TableMessageHelper.DisplayMessage(notiticationTableView, "There are no notifications.");
            }
            else
            {
                TableMessageHelper.HideMessage(notiticationTableView);
            }
        }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        public UITableView notiticationTableView { get; set; }
    }
}
