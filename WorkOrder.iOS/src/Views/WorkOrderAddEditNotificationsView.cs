using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using UIKit;
using WorkOrder.iOS.Utilities;

namespace WorkOrder.iOS.Views
{
    [Register("WorkOrderAddEditNotificationsView")]
    public class WorkOrderAddEditNotificationsView : UIView
    {
        #region Public Properties
        public bool IsReadReceiptsSendEmailNotification
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public bool IsReadReceiptsSendInAppNotification
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public bool IsWatchersSendEmailNotification
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public bool IsWatchersSendInAppNotification
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public event EventHandler CloseNotificationView;

        // How the watchers are told, as the notification field names it.
        public const int ALL_OFF = 0;
        public const int SMS_ONLY = 1;
        public const int EMAIL_ONLY = 2;
        public const int ALL_ON = 3;

        public WorkOrderNotificationsSelection SelectedWorkOrderNotificationsModel => new WorkOrderNotificationsSelection
        {
            SelectedNotification = (IsWatchersSendEmailNotification ? EMAIL_ONLY : ALL_OFF) + (IsWatchersSendInAppNotification ? SMS_ONLY : ALL_OFF)
        };
        #endregion

        #region Constructors
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WorkOrderAddEditNotificationsView(IntPtr handle) : base(handle)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public WorkOrderAddEditNotificationsView() : base()
        {
        }
        #endregion

        #region Private Properties
        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIButton closeButton
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIButton readReceiptsSendEmailNotificationButton
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel readReceiptsSendEmailNotificationLabel
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIButton readReceiptsSendInAppNotificationButton
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel readReceiptsSendInAppNotificationLabel
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIView readReceiptView
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIScrollView scrollView
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIView scrollViewSubView
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIButton watchersSendEmailNotificationButton
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel watchersSendEmailNotificationLabel
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIButton watchersSendInAppNotificationButton
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel watchersSendInAppNotificationLabel
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
        #endregion

        #region Public Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            IsReadReceiptsSendEmailNotification = true;
            IsReadReceiptsSendInAppNotification = false;
            IsWatchersSendEmailNotification = true;
            IsWatchersSendInAppNotification = false;
            readReceiptsSendEmailNotificationButton.Selected = true;
            watchersSendEmailNotificationButton.Selected = true;
            foreach (var button in new[] { readReceiptsSendEmailNotificationButton, readReceiptsSendInAppNotificationButton, watchersSendEmailNotificationButton, watchersSendInAppNotificationButton })
            {
                button.TouchUpInside += (sender, e) => SendNotificationButton_TouchUpInside(button);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateView(bool presentReadReceiptView)
        {
            if (presentReadReceiptView)
            {
                readReceiptView.Hidden = false;
                if (scrollView.Subviews != null && scrollView.Subviews.Length > 0)
                {
                    var lastView = scrollView.Subviews.Last();
                    scrollView.ContentSize = new CGSize(UIScreen.MainScreen.Bounds.Size.Width, lastView.Frame.Y + lastView.Frame.Size.Height + 18);
                }
            }
            else
            {
                readReceiptView.Hidden = true;
                if (scrollView.Subviews != null && scrollView.Subviews.Length > 0)
                {
                    var lastView = scrollView.Subviews.Last();
                    scrollView.ContentSize = new CGSize(UIScreen.MainScreen.Bounds.Size.Width, lastView.Frame.Y + lastView.Frame.Size.Height + 18);
                }
            }
        }
        #endregion

        #region Private Helpers
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Action("CloseButton_TouchUpInside:")]
        [GeneratedCode("iOS Designer", "1.0")]
        void CloseButton_TouchUpInside(UIButton sender)
        {
            CloseNotificationView?.Invoke(this, EventArgs.Empty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Action("SendNotificationButton_TouchUpInside:")]
        [GeneratedCode("iOS Designer", "1.0")]
        void SendNotificationButton_TouchUpInside(UIButton sender)
        {
            PerformButtonOperation(sender);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void PerformButtonOperation(UIButton sender)
        {
            var selected = sender?.Selected == true ? false : true;
            if (sender != null)
                sender.Selected = selected;

            if (sender == readReceiptsSendEmailNotificationButton)
                IsReadReceiptsSendEmailNotification = selected;
            else if (sender == readReceiptsSendInAppNotificationButton)
                IsReadReceiptsSendInAppNotification = selected;
            else if (sender == watchersSendEmailNotificationButton)
                IsWatchersSendEmailNotification = selected;
            else if (sender == watchersSendInAppNotificationButton)
                IsWatchersSendInAppNotification = selected;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ReleaseDesignerOutlets()
        {
            if (closeButton != null)
            {
                closeButton.Dispose();
                closeButton = null;
            }

            if (readReceiptsSendEmailNotificationButton != null)
            {
                readReceiptsSendEmailNotificationButton.Dispose();
                readReceiptsSendEmailNotificationButton = null;
            }

            if (readReceiptsSendEmailNotificationLabel != null)
            {
                readReceiptsSendEmailNotificationLabel.Dispose();
                readReceiptsSendEmailNotificationLabel = null;
            }

            if (readReceiptsSendInAppNotificationButton != null)
            {
                readReceiptsSendInAppNotificationButton.Dispose();
                readReceiptsSendInAppNotificationButton = null;
            }

            if (readReceiptsSendInAppNotificationLabel != null)
            {
                readReceiptsSendInAppNotificationLabel.Dispose();
                readReceiptsSendInAppNotificationLabel = null;
            }

            if (readReceiptView != null)
            {
                readReceiptView.Dispose();
                readReceiptView = null;
            }

            if (scrollView != null)
            {
                scrollView.Dispose();
                scrollView = null;
            }

            if (scrollViewSubView != null)
            {
                scrollViewSubView.Dispose();
                scrollViewSubView = null;
            }

            if (watchersSendEmailNotificationButton != null)
            {
                watchersSendEmailNotificationButton.Dispose();
                watchersSendEmailNotificationButton = null;
            }

            if (watchersSendEmailNotificationLabel != null)
            {
                watchersSendEmailNotificationLabel.Dispose();
                watchersSendEmailNotificationLabel = null;
            }

            if (watchersSendInAppNotificationButton != null)
            {
                watchersSendInAppNotificationButton.Dispose();
                watchersSendInAppNotificationButton = null;
            }

            if (watchersSendInAppNotificationLabel != null)
            {
                watchersSendInAppNotificationLabel.Dispose();
                watchersSendInAppNotificationLabel = null;
            }
        }
        #endregion
    }

    public class WorkOrderNotificationsSelection
    {
        public int? SelectedNotification { get; set; }
    }
}
