/*
 * Lists notifications for NotificationViewController and opens the vendor or work order a tapped
 * notification names. A row's menu button records the row index, notification id and model on that
 * controller, then lays a full-screen overlay with a read, delete and close menu over its view.
 * The read and delete handlers use those recorded values with AppDelegate.NotificationManager,
 * update the list and table, and refresh the controller's notification count. WillDisplay ends the
 * controller's loading state as rows appear.
 */
using Foundation;
using System;
using System.Collections.Generic;
using UIKit;
using WorkOrder.Models;
using WorkOrder.iOS.Cells;
using WorkOrder.Service.WebServices;
using WorkOrder.iOS.TableCell;
using CoreGraphics;
using System.Threading.Tasks;
using WorkOrder.iOS.Delegates;
using WorkOrder.iOS.Cells.CustomTabCell;
using WorkOrder.iOS.Classes;
using WorkOrder.iOS.ViewControllers;
using WorkOrder.Models.ServerRequests;
using WorkOrder.Models.ServerResponses;
using WorkOrder.Helpers;

namespace WorkOrder.iOS.TableSource
{
    public class NotificationTableSource : UITableViewSource
    {
        #region Private Variable

        private readonly NotificationViewController notificationViewController;
        /// <summary>
        /// The dimming overlay holding the menu; it is kept so any handler, or a tap on it, can
        /// take the menu down.
        /// </summary>
        private UIView transparentView;
        /// <summary>
        /// Rows are read by position, and the menu handlers reach rows through the controller's
        /// rowSelected index into this list.
        /// </summary>
        private List<NotificationApiModel> notificationList;

        #endregion

        #region Constructor
		/// <summary>
		/// Creates an instance of NotificationTableSource type.
		/// </summary>
		/// <param name="notificationList">Notification list.</param>
		/// <param name="notificationViewController">NotificationViewController Object.</param>
		public NotificationTableSource(List<NotificationApiModel> notificationList, NotificationViewController notificationViewController)
        {
            this.notificationViewController = notificationViewController;
            this.notificationList = notificationList;
        }
        #endregion

        #region Public Method

        /// <summary>
        /// Update the notifiactions.
        /// </summary>
        /// <param name="notificationList">Notification list.</param>
        public void UpdateDataSource(List<NotificationApiModel> notificationList)
        {
            this.notificationList = notificationList;
        }

        #endregion

        #region Delegate Method

        /// <summary>
        /// Called when row is selected.
        /// </summary>
        /// <param name="tableView">The source table view.</param>
        /// <param name="indexPath">Row selected.</param>
        public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
        {
            var workOrder = notificationList?[indexPath.Row];
            // A vendor's notification opens the vendor; any other the work order it names.
            if (workOrder.NotificationType.StartsWith("Vendor", StringComparison.OrdinalIgnoreCase))
            {
                DirectoryDetailPageViewController directoryDetailPageViewController = (DirectoryDetailPageViewController)UIStoryboard.FromName("Main", null).InstantiateViewController("DirectoryDetailPageViewController");
                directoryDetailPageViewController.VendorId = workOrder.EntityId;
                notificationViewController.NavigationController.PushViewController(directoryDetailPageViewController, true);
            }
            else
            {
                WorkOrderDetailViewController workOrderDetailViewController =
                   (WorkOrderDetailViewController)UIStoryboard.FromName("Main", null).InstantiateViewController("WorkOrderDetailViewController");
                // Other notifications need an EntityId that parses as an int, or int.Parse throws
                // FormatException.
                workOrderDetailViewController.WorkOrderId = int.Parse(workOrder.EntityId);
                notificationViewController.NavigationController.PushViewController(workOrderDetailViewController, true);
            }
        }

        /// <summary>
        /// notificationList must not be null here, since Count is read directly.
        /// </summary>
        public override nint RowsInSection(UITableView tableview, nint section) => notificationList.Count;

        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {
            var cell = (NotificationTableViewCell)tableView.DequeueReusableCell(nameof(NotificationTableViewCell));
            var notification = notificationList[indexPath.Row];
            cell.NotificationId = notification.Id;
            cell.Description = notification.Content;
            cell.Time = notification.CreatedOn.GetDateTime();
            // A notification read is shown checked.
            cell.Accessory = notification.IsRead ? UITableViewCellAccessory.Checkmark : UITableViewCellAccessory.None;
            // The handler receives the notification id rather than a row, and finds the row from
            // it.
            cell.MenuBtnTouchedUp = Cell_MenuButtonTouchUpInside;
            return cell;
        }

       
        #endregion

        #region Private Methods

        private void AddMenuView(string notificationId, nint menuButtonTag)
        {
            // Any overlay already shown is removed first, so only one menu is on screen at a time.
            transparentView?.RemoveFromSuperview();
            // The overlay covers the whole screen in black with alpha 20 of 255, and a tap on it
            // closes the menu.
            transparentView = new UIView(new CGRect(0, 0, UIScreen.MainScreen.Bounds.Width, UIScreen.MainScreen.Bounds.Height))
            {
                BackgroundColor = UIColor.FromRGBA(0, 0, 0, 20)
            };
            var normalTap = new UITapGestureRecognizer((tap) =>
            {
                transparentView.RemoveFromSuperview();
            });
            transparentView.AddGestureRecognizer(normalTap);

            var heightDynamic = 210;
            if (UIDevice.CurrentDevice.UserInterfaceIdiom == UIUserInterfaceIdiom.Pad)
                heightDynamic = 210;

            // The menu is 200 wide and centred: its x is half the screen width minus 100. Its y is
            // 53 + heightDynamic + 27, so with 210 that is 290.
            var buttonView = new ReadMenuView((nfloat)(UIScreen.MainScreen.Bounds.Width / 2) - 100, (float)(53 + heightDynamic + 27), 200, 140);
            // Each new menu view gets its own subscriptions; the handlers act on whatever the
            // controller recorded when a menu button was last tapped.
            buttonView.ReadButton.TouchUpInside += ReadButton_TouchUpInside;
            buttonView.DeleteButton.TouchUpInside += DeleteButton_TouchUpInside;
            buttonView.CloseButton.TouchUpInside += CloseButton_TouchUpInside;

            transparentView.AddSubview(buttonView);
            notificationViewController.View.AddSubview(transparentView);
        }

        private async void ReadButton_TouchUpInside(object sender, EventArgs e)
        {
            // The menu closes before the request, so it is gone whether or not the server call
            // succeeds.
            transparentView.RemoveFromSuperview();            
            var responseObjects = await AppDelegate.NotificationManager.MarkNotificationAsReaded($"{notificationViewController.notificationId}");
            // Only on success is the local row marked read, the table reloaded and the count
            // refreshed; a failed response leaves everything as it was, with no message.
            if (responseObjects.IsSuccess)
            {
                // rowSelected is the index recorded when the menu opened, so the list must not
                // change order between opening the menu and this tap.
                notificationList[notificationViewController.rowSelected].IsRead = true;
                notificationViewController.notiticationTableView.ReloadData();
                var message = "Notification marked as read";
                notificationViewController.UpdateNotificationCount();
                UIAlertHelpers.ShowAlertWithOk(notificationViewController, string.Empty, message);
            }
        }

        private async void DeleteButton_TouchUpInside(object sender, EventArgs e)
        {
            // The row leaves the list and the table before the server call, so it stays removed
            // locally even when the call fails; only the count and the alert wait for success.
            notificationList.RemoveAt(notificationViewController.rowSelected);
            notificationViewController.notiticationTableView.ReloadData();
            transparentView.RemoveFromSuperview();
            // notificationId was recorded together with rowSelected when the menu opened, so both
            // name the same notification.
            var responseObjectsDelete = await AppDelegate.NotificationManager.NotificationRemoveAssignee($"{notificationViewController.notificationId}");
            if (responseObjectsDelete.IsSuccess)
            {
                var message = "Notification deleted";
                notificationViewController.UpdateNotificationCount();
                UIAlertHelpers.ShowAlertWithOk(notificationViewController, string.Empty, message);
            }
        }
        private void CloseButton_TouchUpInside(object sender, EventArgs e)
        {
            transparentView.RemoveFromSuperview();
        }

        /// <summary>
        /// A row's menu button opens the menu of its notification.
        /// </summary>
        private void Cell_MenuButtonTouchUpInside(object sender, string notificationId)
        {
            // The id must be in the list: FindIndex gives -1 otherwise, and reading
            // notificationList at that index throws ArgumentOutOfRangeException.
            notificationViewController.rowSelected = notificationList.FindIndex(notification => notification.Id == notificationId);
            notificationViewController.notificationId = notificationId;
            notificationViewController.notificationModel = notificationList[notificationViewController.rowSelected];
            // These three values must be set before AddMenuView, as the menu's Read and Delete
            // handlers read them.
            AddMenuView(notificationId, notificationViewController.rowSelected);
        }

        public async override void WillDisplay(UITableView tableView, UITableViewCell cell, NSIndexPath indexPath)
        {
            if (UIDevice.CurrentDevice.UserInterfaceIdiom == UIUserInterfaceIdiom.Pad)
            {
                cell.SeparatorInset = new UIEdgeInsets(0, 0, 0, (float)(UIScreen.MainScreen.Bounds.Width));
            }
            // When no load is running the indicator is dismissed after a 10 ms pause; during a
            // load it is dismissed at once.
            if (!notificationViewController.IsLoading)
            {
                await Task.Delay(10);
            }
            notificationViewController.DismissActivityIndicator();
            // Every displayed row clears IsLoading, so the first row shown after a load ends the
            // loading state.
            notificationViewController.IsLoading = false;
        }
        #endregion
    }
}
