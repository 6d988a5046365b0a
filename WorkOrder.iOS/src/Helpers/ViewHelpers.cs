/*
 * Small view helpers: one makes a tap anywhere on a view end editing, which hides the keyboard;
 * the other shows the status bar and navigation bar.
 */
using UIKit;
using Microsoft.AppCenter.Crashes;
using CoreGraphics;
using WorkOrder.Models.ServerResponses;
using Newtonsoft.Json;

namespace WorkOrder.iOS.Helpers
{
    public static class ViewHelpers
    {
        public static void DismissEntries(UIView view)
        {
            // Each call adds another recognizer; EndEditing(true) forces any text field inside the
            // view to resign first responder.
            var recognizer = new UITapGestureRecognizer(() =>
            {
                view.EndEditing(true);
            })
            {
                Enabled = true
            };
            view.AddGestureRecognizer(recognizer);
        }

        /// <summary>
        /// Shows the status bar and the navigation bar of the screen's parent.
        /// </summary>
        public static void AdjustStatusBarSetting(UIViewController parentViewController)
        {
            UIApplication.SharedApplication.StatusBarHidden = false;
            (parentViewController as UINavigationController)?.SetNavigationBarHidden(false, false);
        }
    }
}
