using System;
using UIKit;

namespace WorkOrder.iOS
{
    public static class UIAlertHelpers
    {
        /// <summary>
        /// Presents an alert with one OK button on the controller.
        /// </summary>
        public static void ShowAlertWithOk(UIViewController controller, string title, string message)
        {
            var alert = UIAlertController.Create(title, message, UIAlertControllerStyle.Alert);
            alert.AddAction(UIAlertAction.Create("OK", UIAlertActionStyle.Default, null));
            controller.PresentViewController(alert, true, null);
        }
    }

    public static class StyleThemes
    {
        public static readonly UIColor WhiteBackgroundColor = UIColor.White;

        /// <summary>
        /// A read-only text view showing the text in the font, size, colour ("#RRGGBB") and
        /// alignment given.
        /// </summary>
        public static UITextView EnableTextStylesInUILabel(string text, string fontName, float fontSize, string hexColor, UITextAlignment alignment)
        {
            int rgb = Convert.ToInt32(hexColor.TrimStart('#'), 16);
            return new UITextView
            {
                Text = text,
                Font = UIFont.FromName(fontName, fontSize),
                TextColor = UIColor.FromRGB((rgb >> 16) & 0xFF, (rgb >> 8) & 0xFF, rgb & 0xFF),
                TextAlignment = alignment
            };
        }
    }

    /// <summary>
    /// The spinner that the overlays of the profile screens show while they wait.
    /// </summary>
    public static class NewLoaderManager
    {
        public static UIActivityIndicatorView Create()
        {
            return new UIActivityIndicatorView(UIActivityIndicatorViewStyle.WhiteLarge);
        }

        /// <summary>
        /// Starts the spinners inside the overlay.
        /// </summary>
        public static void GifAnimation(UIView overlay)
        {
            foreach (var view in overlay.Subviews)
            {
                (view as UIActivityIndicatorView)?.StartAnimating();
            }
        }

        /// <summary>
        /// Takes the overlay, with its spinner, off the screen.
        /// </summary>
        public static void RemoveSubViewwWithLoader(UIView overlay)
        {
            foreach (var view in overlay.Subviews)
            {
                (view as UIActivityIndicatorView)?.StopAnimating();
            }
            overlay.RemoveFromSuperview();
        }
    }
}

namespace WorkOrder.iOS
{
    public static class Helper
    {
        /// <summary>
        /// The controller on top of the key window: the root's presented controllers followed
        /// down to the last.
        /// </summary>
        public static UIViewController GetTopController()
        {
            var controller = UIApplication.SharedApplication.KeyWindow.RootViewController;
            while (controller.PresentedViewController != null)
            {
                controller = controller.PresentedViewController;
            }
            return controller;
        }
    }
}
