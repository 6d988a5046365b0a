using System;
using System.CodeDom.Compiler;
using Foundation;
using UIKit;
using WorkOrder.iOS.Helpers;
using WorkOrder.Models;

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

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        public UITableView notiticationTableView { get; set; }
    }
}
