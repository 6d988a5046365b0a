using System;
using CoreGraphics;
using Foundation;
using UIKit;

namespace WorkOrder.iOS.Views
{
    /// <summary>
    /// The picked photo over the screen, to be added to the work order (Continue) or left (Cancel).
    /// </summary>
    public class ImageCropView : UIView
    {
        readonly UIImageView imageView;

        public UIButton CancelBtn { get; }

        public UIButton ContinueBtn { get; }

        public ImageCropView() : base(UIScreen.MainScreen.Bounds)
        {
            BackgroundColor = UIColor.Black;
            imageView = new UIImageView(new CGRect(0, 60, Frame.Width, Frame.Height - 160));
            CancelBtn = new UIButton(new CGRect(20, Frame.Height - 80, 120, 44));
            CancelBtn.SetTitle("Cancel", UIControlState.Normal);
            ContinueBtn = new UIButton(new CGRect(Frame.Width - 140, Frame.Height - 80, 120, 44));
            ContinueBtn.SetTitle("Continue", UIControlState.Normal);
            AddSubviews(new UIView[] { imageView, CancelBtn, ContinueBtn });
        }

        public UIImage Image
        {
            get => imageView.Image;
            set => imageView.Image = value;
        }
    }

    /// <summary>
    /// A photo shown over the whole screen; a tap closes it.
    /// </summary>
    [Register("ImageView")]
    public class ImageViewController : UIView
    {
        UIImageView imageView;

        public ImageViewController(IntPtr handle) : base(handle)
        {
        }

        public void Initialize(UIImage image)
        {
            imageView = new UIImageView(UIScreen.MainScreen.Bounds) { Image = image };
            AddSubview(imageView);
            AddGestureRecognizer(new UITapGestureRecognizer(() => RemoveFromSuperview()));
        }
    }
}
