using System;
using CoreGraphics;
using Foundation;
using UIKit;
using WorkOrder.Constants;
using WorkOrder.iOS.Helpers;
using WorkOrder.iOS.ViewControllers;
using WorkOrder.iOS.Views;

namespace WorkOrder.iOS
{
    /// <summary>
    /// The pop-ups, overlays and messages of the work-order detail screen.
    /// </summary>
    public static class ReusableMethods
    {
        public static UIView AddNoInternetPopupView(UIViewController controller)
        {
            return new NoInternetView(UIScreen.MainScreen.Bounds, null) { Hidden = true };
        }

        public static UIView AddSomethingWentWrongPopupView(UIViewController controller)
        {
            return new SomethingWentWrongView(UIScreen.MainScreen.Bounds, null) { Hidden = true };
        }

        /// <summary>
        /// A clear view over the screen, under a pop-up.
        /// </summary>
        public static UIView AddTransparentView(UIViewController controller)
        {
            var transparentView = new UIView(controller.View.Bounds);
            controller.View.AddSubview(transparentView);
            return transparentView;
        }

        /// <summary>
        /// Lets the user pick the work order's status (AppConstants.StatusList); the one on show is
        /// marked.
        /// </summary>
        public static void AddChangeWorkOrderStatusPopUpView(WorkOrderDetailViewController controller, UIView transparentView, int selectedIndex)
        {
            ShowChoices(controller, transparentView, "Change Status", AppConstants.StatusList, controller.ChangeWorkOrderStatus);
        }

        /// <summary>
        /// Lets the user pick the work order's priority (AppConstants.PriorityList).
        /// </summary>
        public static void AddChangeWorkOrderPriorityPopUpView(WorkOrderDetailViewController controller, UIView transparentView, int selectedIndex)
        {
            ShowChoices(controller, transparentView, "Change Priority", AppConstants.PriorityList, controller.ChangeWorkOrderPriority);
        }

        /// <summary>
        /// An action sheet of the list's values (its first entry, "Select ...", left out); the index of
        /// the one picked is the value sent.
        /// </summary>
        static void ShowChoices(UIViewController controller, UIView transparentView, string title, string[] values, Action<int> picked)
        {
            var sheet = UIAlertController.Create(title, null, UIAlertControllerStyle.ActionSheet);
            for (int i = 1; i < values.Length; i++)
            {
                int value = i;
                sheet.AddAction(UIAlertAction.Create(values[i], UIAlertActionStyle.Default, action =>
                {
                    transparentView?.RemoveFromSuperview();
                    picked(value);
                }));
            }
            sheet.AddAction(UIAlertAction.Create(Messages.CancelKey, UIAlertActionStyle.Cancel, action => transparentView?.RemoveFromSuperview()));
            controller.PresentViewController(sheet, true, null);
        }

        public static void ShowProgressBar()
        {
            ActivityIndicator.ShowHud(Resources.Strings.Loading);
        }

        /// <summary>
        /// The message in the hud, where the progress was.
        /// </summary>
        public static void ShowToastMessage(string message, UIView view)
        {
            ActivityIndicator.ShowSuccessWithStatus(message);
        }
    }

    /// <summary>
    /// The views the detail screen loads from its nibs.
    /// </summary>
    public static class Xibs
    {
        public static WorkOrderDetailHeaderView WorkOrderDetailHeaderView => Load<WorkOrderDetailHeaderView>("WorkOrderDetailHeaderView");

        public static WorkOrderDetailFooterView WorkOrderDetailFooterView => Load<WorkOrderDetailFooterView>("WorkOrderDetailFooterView");

        public static UIView AddEditSubtaskPopUpView => Load<AddEditSubtaskPopUpView>("AddEditSubtaskPopUpView");

        public static UIView ImageView => Load<ImageViewController>("ImageView");

        static T Load<T>(string name) where T : UIView
        {
            return NSBundle.MainBundle.LoadNib(name, null, null).GetItem<T>(0);
        }
    }

    public static class ChecklistFonts
    {
        /// <summary>
        /// The app's font of that weight ("medium" is bold, any other regular) in that size.
        /// </summary>
        public static UIFont GetFontForString(string weight, nfloat size)
        {
            return weight == "medium" ? UIFont.BoldSystemFontOfSize(size) : UIFont.SystemFontOfSize(size);
        }
    }

    public static class SharedViewController
    {
        /// <summary>
        /// Hands on the image scaled to the width given.
        /// </summary>
        public static void resizeImage(UIImage image, int width, int height, Action<UIImage> resized)
        {
            resized(image.MaxResizeImageBaseWidth(width));
        }
    }

    /// <summary>
    /// A view laid over the key window (a pop-up of the detail screen), shown and hidden in place.
    /// </summary>
    public static class CoverViewExtensions
    {
        public static void AddCoverView(this UIView view, UIView cover = null)
        {
            cover = cover ?? UIApplication.SharedApplication.KeyWindow;
            view.Frame = cover.Bounds;
            cover.AddSubview(view);
        }

        public static void RemoveCoverView(this UIView view)
        {
            view.RemoveFromSuperview();
        }

        public static void HideView(this UIView view)
        {
            view.Hidden = true;
        }

        /// <summary>
        /// Shows the no-internet pop-up.
        /// </summary>
        public static void IsInternetOn(this UIView view)
        {
            view.Hidden = false;
            view.Superview?.BringSubviewToFront(view);
        }

        public static void IsSomethingWentWrongPopUp(this UIView view)
        {
            view.Hidden = false;
            view.Superview?.BringSubviewToFront(view);
        }
    }
}
