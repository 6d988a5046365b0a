/*
 * Passes each finished crop to CroppedToImage subscribers and then closes the crop screen.
 */
using System;
using CoreGraphics;
using Xam.Plugins.ImageCropper.iOS;

namespace WorkOrder.iOS.Helpers
{
    public class CropVCDelegate : TOCropViewControllerDelegate
    {
        public event EventHandler<UIKit.UIImage> CroppedToImage;
        public override void DidCropToImage(TOCropViewController cropViewController, UIKit.UIImage image, CGRect cropRect, nint angle)
        {
            // Only the image reaches subscribers; cropRect and angle are dropped.
            CroppedToImage?.Invoke(this, image);
            cropViewController.DismissViewController(true, null);
        }
    }
}
