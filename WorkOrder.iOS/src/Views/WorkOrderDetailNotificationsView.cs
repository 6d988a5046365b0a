using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using CoreAnimation;
using Foundation;
using UIKit;
using WorkOrder.iOS.Utilities;
using WorkOrder.iOS.ViewControllers;

namespace WorkOrder.iOS.Views
{
    [Register("WorkOrderDetailNotificationsView")]
    public class WorkOrderDetailNotificationsView : UIView
    {
        #region Private Variables
        bool presentReadReceiptView;
        WorkOrderDetailViewController workOrderDetailViewController;
        UIView somethingWentWrongView;
        #endregion

        #region Public Properties
        public bool IsReadReceiptSendEmailNotification
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public bool IsReadReceiptSendInAppNotification
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public bool IsEditSendEmailNotification
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public bool IsEditSendInAppNotification
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public event EventHandler CloseNotificationView;

        public event EventHandler CloseView
        {
            add => CloseNotificationView += value;
            remove => CloseNotificationView -= value;
        }

        // What the detail screen did since it opened, which the read receipt tells of.
        public bool WentToSpecificUnitSectionBool { get; set; }
        public string UnitName { get; set; }
        public bool WasTextAddedBool { get; set; }
        public bool WentWithoutSpecificSectionBool { get; set; }
        public bool MarkedOrderAsBool { get; set; }
        public int UpdateWorkOrderStatus { get; set; }
        public bool SelectedPhotoAddedBool { get; set; }
        #endregion

        #region Constructors
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WorkOrderDetailNotificationsView(IntPtr handle) : base(handle)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public WorkOrderDetailNotificationsView() : base()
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
        UIButton editSendEmailNotificationButton
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel editSendEmailNotificationLabel
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIButton editSendInAppNotificationButton
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel editSendInAppNotificationLabel
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIButton readReceiptSendEmailNotificationButton
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel readReceiptSendEmailNotificationLabel
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIButton readReceiptSendInAppNotificationButton
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel readReceiptSendInAppNotificationLabel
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
        #endregion

        #region Public Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            IsReadReceiptSendEmailNotification = true;
            IsReadReceiptSendInAppNotification = false;
            IsEditSendEmailNotification = false;
            IsEditSendInAppNotification = false;
            readReceiptSendEmailNotificationButton.Selected = true;
            foreach (var button in new[] { readReceiptSendEmailNotificationButton, readReceiptSendInAppNotificationButton, editSendEmailNotificationButton, editSendInAppNotificationButton })
            {
                button.TouchUpInside += (sender, e) => NotificationButton_TouchUpInside(button);
            }
            somethingWentWrongView = new SomethingWentWrongView();
            somethingWentWrongView.Frame = new CoreGraphics.CGRect(0, 0, UIScreen.MainScreen.Bounds.Width, UIScreen.MainScreen.Bounds.Height);
            (somethingWentWrongView as SomethingWentWrongView).TryAgainButtonTouchUp += SomethingWentWrongTryAgainButtonClicked;

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateView(bool presentReadReceiptView, WorkOrderDetailViewController workOrderDetailViewController)
        {
            this.presentReadReceiptView = presentReadReceiptView;
            this.workOrderDetailViewController = workOrderDetailViewController;
            if (presentReadReceiptView)
            {
                readReceiptView.Hidden = false;
                if (scrollView.Subviews != null && scrollView.Subviews.Length > 0)
                {
                    var lastView = scrollView.Subviews.LastOrDefault(x => !x.Hidden);
                    scrollView.ContentSize = new CoreGraphics.CGSize(UIScreen.MainScreen.Bounds.Size.Width, lastView.Frame.Y + lastView.Frame.Size.Height + 18);
                }
            }
            else
            {
                readReceiptView.Hidden = true;
                if (scrollView.Subviews != null && scrollView.Subviews.Length > 0)
                {
                    var lastView = scrollView.Subviews.LastOrDefault(x => !x.Hidden);
                    scrollView.ContentSize = new CoreGraphics.CGSize(UIScreen.MainScreen.Bounds.Size.Width, lastView.Frame.Y + lastView.Frame.Size.Height + 18);
                }
            }
        }

        public void ShowReadReceiptNotification()
        {
            presentReadReceiptView = true;
        }

        /// <summary>
        /// The detail screen the view is opened on; its work order is the one whose settings are sent.
        /// </summary>
        public void WillMoveToChild(WorkOrderDetailViewController controller)
        {
            workOrderDetailViewController = controller;
            Frame = controller.View.Bounds;
            var workOrder = controller.WorkOrderDetail;
            if (workOrder != null)
            {
                IsReadReceiptSendEmailNotification = readReceiptSendEmailNotificationButton.Selected = workOrder.SendReadReceiptEmailNotifications == true;
                IsReadReceiptSendInAppNotification = readReceiptSendInAppNotificationButton.Selected = workOrder.SendReadReceiptInAppNotifications == true;
                IsEditSendEmailNotification = editSendEmailNotificationButton.Selected = workOrder.SendEmailNotificationsToWatchers == true;
                IsEditSendInAppNotification = editSendInAppNotificationButton.Selected = workOrder.SendInAppNotificationsToWatchers == true;
            }
        }

        public void DidMoveToParent(WorkOrderDetailViewController controller)
        {
            UpdateView(presentReadReceiptView, controller);
        }
        #endregion

        #region Private Helpers
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Action("CloseButton_TouchUpInside:")]
        [GeneratedCode("iOS Designer", "1.0")]
        void CloseButton_TouchUpInside(UIButton sender)
        {
            SomethingWentWrongTryAgainButtonClicked(sender, EventArgs.Empty);
            CloseNotificationView?.Invoke(this, EventArgs.Empty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Action("NotificationButton_TouchUpInside:")]
        [GeneratedCode("iOS Designer", "1.0")]
        void NotificationButton_TouchUpInside(UIButton sender)
        {
            PerformButtonOperation(sender);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void PerformButtonOperation(UIButton sender, bool buttonClicked = false)
        {
            var selected = sender?.Selected == true ? false : true;
            if (sender != null)
                sender.Selected = selected;

            if (sender == readReceiptSendEmailNotificationButton)
                IsReadReceiptSendEmailNotification = selected;
            else if (sender == readReceiptSendInAppNotificationButton)
                IsReadReceiptSendInAppNotification = selected;
            else if (sender == editSendEmailNotificationButton)
                IsEditSendEmailNotification = selected;
            else if (sender == editSendInAppNotificationButton)
                IsEditSendInAppNotification = selected;

            if (buttonClicked)
            {
                CloseNotificationView?.Invoke(this, EventArgs.Empty);
                AddSomethingWentWrongView();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void AddSomethingWentWrongView()
        {
            workOrderDetailViewController.DisplaySomethingWentWrongView(somethingWentWrongView);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        async void SomethingWentWrongTryAgainButtonClicked(object sender, EventArgs e)
        {
            try
            {
                var notificationModel = new
                {
                    WorkOrderId = workOrderDetailViewController?.WorkOrderDetail?.Id,
                    SendReadReceiptEmailNotifications = IsReadReceiptSendEmailNotification,
                    SendReadReceiptInAppNotifications = IsReadReceiptSendInAppNotification,
                    SendEmailNotificationsToWatchers = IsEditSendEmailNotification,
                    SendInAppNotificationsToWatchers = IsEditSendInAppNotification
                };
                var messageResult = await AppDelegate.WorkOrderManager.ChangeNotificationPrefrences(notificationModel);
                if (messageResult.IsSuccess)
                {
                    workOrderDetailViewController.NotificationDelivered();
                }
                else
                {
                    AddSomethingWentWrongView();
                }
            }
            catch
            {
                AddSomethingWentWrongView();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ReleaseDesignerOutlets()
        {
            if (closeButton != null)
            {
                closeButton.Dispose();
                closeButton = null;
            }

            if (editSendEmailNotificationButton != null)
            {
                editSendEmailNotificationButton.Dispose();
                editSendEmailNotificationButton = null;
            }

            if (editSendEmailNotificationLabel != null)
            {
                editSendEmailNotificationLabel.Dispose();
                editSendEmailNotificationLabel = null;
            }

            if (editSendInAppNotificationButton != null)
            {
                editSendInAppNotificationButton.Dispose();
                editSendInAppNotificationButton = null;
            }

            if (editSendInAppNotificationLabel != null)
            {
                editSendInAppNotificationLabel.Dispose();
                editSendInAppNotificationLabel = null;
            }

            if (readReceiptSendEmailNotificationButton != null)
            {
                readReceiptSendEmailNotificationButton.Dispose();
                readReceiptSendEmailNotificationButton = null;
            }

            if (readReceiptSendEmailNotificationLabel != null)
            {
                readReceiptSendEmailNotificationLabel.Dispose();
                readReceiptSendEmailNotificationLabel = null;
            }

            if (readReceiptSendInAppNotificationButton != null)
            {
                readReceiptSendInAppNotificationButton.Dispose();
                readReceiptSendInAppNotificationButton = null;
            }

            if (readReceiptSendInAppNotificationLabel != null)
            {
                readReceiptSendInAppNotificationLabel.Dispose();
                readReceiptSendInAppNotificationLabel = null;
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
        }
        #endregion
    }
}
