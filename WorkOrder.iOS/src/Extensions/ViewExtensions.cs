using System;
using CoreAnimation;
using CoreGraphics;
using UIKit;

namespace WorkOrder.iOS.Extensions
{
    public static class ViewExtensions
    {
        public static T As<T>(this UIView view) where T : UIView
        {
            return (T)view;
        }

        /// <summary>
        /// Runs the action on the UI thread.
        /// </summary>
        public static void SafelyDispatchOnUIThread(this UIViewController controller, Action action)
        {
            controller.InvokeOnMainThread(action);
        }

        /// <summary>
        /// Lays the loader and the button, as a Try again button, over the view.
        /// </summary>
        public static void AddBlurLoader(this UIButton button, UIView view, UIView loader)
        {
            view.BackgroundColor = UIColor.White.ColorWithAlpha(0.9f);
            loader.Center = view.Center;
            button.Frame = new CGRect(view.Frame.Width / 2 - 110, view.Frame.Height - 102, 220, 52);
            button.SetTitle("Try Again", UIControlState.Normal);
            view.AddSubview(loader);
            view.AddSubview(button);
        }

        /// <summary>
        /// Fills the view with the app's blue gradient, as the underlines of the password fields.
        /// </summary>
        public static void SetGradientLayerWithColors(this UIView view)
        {
            var gradientLayer = new CAGradientLayer();
            gradientLayer.Frame = view.Bounds;
            gradientLayer.Colors = new[] { UIColor.FromRGB(0, 153, 255).CGColor, UIColor.FromRGB(0, 192, 213).CGColor };
            view.Layer.InsertSublayer(gradientLayer, 0);
        }
    }
}
