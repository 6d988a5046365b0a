using System;
using CoreGraphics;
using Foundation;
using UIKit;

namespace WorkOrder.iOS.Views
{
    /// <summary>
    /// The loader the add, preview and edit screens cover themselves with while a work order is sent:
    /// a spinner, a line, an icon shown when it is done, and a Cancel button.
    /// </summary>
    [Register("LoaderView")]
    public class LoaderView : UIView
    {
        readonly UIActivityIndicatorView spinner = new UIActivityIndicatorView(UIActivityIndicatorViewStyle.WhiteLarge);
        readonly UIImageView icon = new UIImageView();

        public LoaderView() : base(UIScreen.MainScreen.Bounds)
        {
            Hidden = true;
            LoaderCancelBtn.SetTitle("Cancel", UIControlState.Normal);
            LoaderCancelBtn.TouchUpInside += (sender, e) => CancelButtonTouchUpInside?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler CancelButtonTouchUpInside;

        public UIButton LoaderCancelBtn { get; } = new UIButton(UIButtonType.System);

        public UIView LoaderLine { get; } = new UIView { Hidden = true };

        public UILabel ActivityLabel { get; } = new UILabel { Hidden = true };

        /// <summary>
        /// The name of the image shown when the work is done.
        /// </summary>
        public string LoaderIcon
        {
            get => icon.Image?.AccessibilityIdentifier;
            set => icon.Image = UIImage.FromBundle(value);
        }

        public void Initialize()
        {
            AddSubview(spinner);
            AddSubview(LoaderLine);
            AddSubview(ActivityLabel);
            AddSubview(icon);
            AddSubview(LoaderCancelBtn);
            spinner.StartAnimating();
        }

        /// <summary>
        /// Shows that the work is done: the spinner stops and the icon shows.
        /// </summary>
        public void RunAnimation()
        {
            spinner.StopAnimating();
            icon.Hidden = false;
        }
    }
}
