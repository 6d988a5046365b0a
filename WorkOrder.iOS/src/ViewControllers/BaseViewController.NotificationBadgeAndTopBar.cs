using System.Linq;
using CoreGraphics;
using UIKit;
using WorkOrder.iOS.Helpers;

namespace WorkOrder.iOS.ViewControllers
{
    public partial class BaseViewController
    {
        /// <summary>
        /// A screen of the tab bar shows the count of notifications not read yet on the
        /// notifications tab.
        /// </summary>
        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            UpdateNotificationCount();
        }

        public async void UpdateNotificationCount()
        {
            _notificationTabItem = TabBarController?.ViewControllers?
                .FirstOrDefault(tab => tab is NotificationViewController || (tab as UINavigationController)?.ViewControllers.FirstOrDefault() is NotificationViewController)?.TabBarItem;
            if (NotificationTabItem == null)
            {
                return;
            }
            var countResult = await AppDelegate.NotificationManager.GetActiveNotificationCount();
            if (countResult.IsSuccess)
            {
                NotificationTabItem.BadgeValue = countResult.Data == "0" ? null : countResult.Data;
            }
        }

        UIView topBarView;
        UILabel recordCountText;

        /// <summary>
        /// Writes a step of a screen's flow (or, with a code, a crash caught there) to the app's log.
        /// </summary>
        protected void UpdateAppLog(int code, string kind, string where, string message)
        {
            if (code != 0)
            {
                Utils.Logger.Log(where, kind + " " + code, message);
            }
        }

        /// <summary>
        /// The screen's title, shown in TitleDark.
        /// </summary>
        protected string titleText
        {
            set => TitleDark.Text = value;
        }

        /// <summary>
        /// The bar at the top of the screen (its title and back button), made when first used.
        /// </summary>
        protected UIView topView
        {
            get
            {
                if (topBarView == null)
                {
                    topBarView = new UIView(new CGRect(0, 0, ScreenSize.Width, 64));
                    View.AddSubview(topBarView);
                }
                return topBarView;
            }
        }

        /// <summary>
        /// The count of records a list shows, under the top bar, made when first used.
        /// </summary>
        protected UILabel recordCountLabel
        {
            get
            {
                if (recordCountText == null)
                {
                    recordCountText = new UILabel(new CGRect(20, 64, ScreenSize.Width - 40, 20)) { Hidden = true };
                    View.AddSubview(recordCountText);
                }
                return recordCountText;
            }
        }
    }
}
