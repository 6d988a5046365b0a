using System;
using CoreGraphics;
using Foundation;
using UIKit;
using WorkOrder.iOS.Helpers;

namespace WorkOrder.iOS
{
    /// <summary>
    /// What a screen shows instead of its content when the device is offline: an image, a
    /// message and a Try again button.
    /// </summary>
    [Register("NoInternetView")]
    public class NoInternetView : TryAgainMessageView
    {
        public NoInternetView(IntPtr handle) : base(UIScreen.MainScreen.Bounds, "NoInternet", I18N.NoInternetError)
        {
        }

        public NoInternetView() : this(IntPtr.Zero)
        {
        }

        public NoInternetView(CGRect frame, EventHandler tryAgain) : base(frame, "NoInternet", I18N.NoInternetError)
        {
            TryAgainButtonTouchUp += tryAgain;
        }

        public NoInternetView(nfloat width, nfloat height) : this(new CGRect(0, 0, width, height), null)
        {
        }
    }

    /// <summary>
    /// What a screen shows when the server could not answer: an image, a message and a Try again
    /// button.
    /// </summary>
    [Register("SomethingWentWrongView")]
    public class SomethingWentWrongView : TryAgainMessageView
    {
        public SomethingWentWrongView(IntPtr handle) : base(UIScreen.MainScreen.Bounds, "ServerError", I18N.SomethingWentWrong)
        {
        }

        public SomethingWentWrongView() : this(IntPtr.Zero)
        {
        }

        public SomethingWentWrongView(CGRect frame, EventHandler tryAgain) : base(frame, "ServerError", I18N.SomethingWentWrong)
        {
            TryAgainButtonTouchUp += tryAgain;
        }

        public SomethingWentWrongView(nfloat width, nfloat height) : this(new CGRect(0, 0, width, height), null)
        {
        }
    }

    /// <summary>
    /// A message with an image and a Try again button; the label is tagged ViewTags.Error and the button
    /// ViewTags.TryAgain, as the screens look them up.
    /// </summary>
    public class TryAgainMessageView : UIView
    {
        public UIImageView Image { get; }
        public UILabel Label { get; }
        public UIButton TryAgainButton { get; }

        public event EventHandler TryAgainButtonTouchUp;

        public TryAgainMessageView(CGRect frame, string imageName, string message) : base(frame)
        {
            BackgroundColor = UIColor.White;
            Image = new UIImageView(new CGRect(frame.Width / 2 - 50, 40, 100, 100));
            Image.Image = UIImage.FromBundle(imageName);
            Label = new UILabel(new CGRect(20, 160, frame.Width - 40, 100));
            Label.Tag = ViewTags.Error;
            Label.Text = message;
            Label.Lines = 0;
            Label.TextAlignment = UITextAlignment.Center;
            TryAgainButton = new UIButton(new CGRect(frame.Width / 2 - 110, 280, 220, 52));
            TryAgainButton.Tag = ViewTags.TryAgain;
            TryAgainButton.SetTitle("Try Again", UIControlState.Normal);
            TryAgainButton.TouchUpInside += (sender, e) => TryAgainButtonTouchUp?.Invoke(sender, e);
            AddSubviews(new UIView[] { Image, Label, TryAgainButton });
        }
    }
}
