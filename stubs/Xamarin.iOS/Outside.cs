// Stands in for outside libraries the app names that no registry serves: App Center telemetry (nothing is sent),
// SDWebImage (a web image becomes a blank image named by its URL) and the image cropper (TOCropViewController and the
// cropper plug-in; a blank image has nothing to crop, so the image is given back at the crop's size, and the crop
// screen's Done button gives it back whole, as a crop box left on the whole image does).
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using UIKit;

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null, params object[] attachments)
        {
        }
    }
}

namespace SDWebImage
{
    [Flags]
    public enum SDWebImageOptions : ulong
    {
        None = 0,
        LowPriority = 2,
        HighPriority = 128
    }

    public enum SDImageCacheType
    {
        None
    }

    public delegate void SDExternalCompletionHandler(UIImage image, NSError error, SDImageCacheType cacheType, NSUrl imageUrl);

    public static class UIImageViewWebCacheExtensions
    {
        /// <summary>Web images are blank: the view gets a blank image named by the URL, then the completion runs.</summary>
        public static void SetImage(this UIImageView imageView, NSUrl url, UIImage placeholder = null, SDWebImageOptions options = SDWebImageOptions.None, SDExternalCompletionHandler completionHandler = null)
        {
            var image = url == null ? placeholder : UIImage.FromBundle(url.AbsoluteString);
            imageView.Image = image;
            completionHandler?.Invoke(image, null, SDImageCacheType.None, url);
        }

        public static void SetImage(this UIImageView imageView, NSUrl url, UIImage placeholder, SDExternalCompletionHandler completionHandler)
        {
            SetImage(imageView, url, placeholder, SDWebImageOptions.None, completionHandler);
        }

        public static void SetImage(this UIButton button, NSUrl url, UIControlState state, UIImage placeholder = null)
        {
            button.SetImage(url == null ? placeholder : UIImage.FromBundle(url.AbsoluteString), state);
        }
    }
}

namespace Xam.Plugins.ImageCropper.iOS
{
    public class TOCropViewControllerDelegate : NSObject
    {
        public virtual void DidCropToImage(TOCropViewController cropViewController, UIImage image, CGRect cropRect, nint angle)
        {
        }
    }

    public class TOCropViewController : UIViewController
    {
        public TOCropViewController(UIImage image)
        {
            Image = image;
        }

        public UIImage Image { get; }
        public CGRect Frame { get; set; }
        public TOCropViewControllerDelegate Delegate { get; set; }

        /// <summary>The crop screen's toolbar: its Done button hands the image in the crop box to the delegate.</summary>
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            var doneButton = new UIButton(new CGRect(0, 0, 80, 44));
            doneButton.SetTitle("Done", UIControlState.Normal);
            doneButton.TouchUpInside += (sender, e) => Delegate?.DidCropToImage(this, Image, new CGRect(0, 0, Image.Size.Width, Image.Size.Height), 0);
            View.AddSubview(doneButton);
        }
    }
}

namespace Xam.Plugins.ImageCropper
{
    /// <summary>The namespace is only named in using lines; a namespace exists in an assembly through a type.</summary>
    internal static class Namespace
    {
    }
}

namespace Xamarin.Plugins.ImageCropper
{
    /// <summary>The namespace is only named in using lines; a namespace exists in an assembly through a type.</summary>
    internal static class Namespace
    {
    }
}

namespace ImageCropper
{
    /// <summary>The namespace is only named in using lines; a namespace exists in an assembly through a type.</summary>
    internal static class Namespace
    {
    }
}

namespace Plugin.ImageCropper
{
    public class CropperAction
    {
        public UIImage ImageToCrop { get; set; }
        public CGRect HolderRect { get; set; }
        public CGRect CropRect { get; set; }
    }

    public static class CropImageAction
    {
        /// <summary>The image at the crop's size (the holder's where the crop is empty).</summary>
        public static UIImage CropImage(CropperAction action)
        {
            if (action?.ImageToCrop == null)
            {
                return null;
            }
            var rect = action.CropRect.IsEmpty ? action.HolderRect : action.CropRect;
            return rect.IsEmpty ? action.ImageToCrop : action.ImageToCrop.Scale(rect.Size);
        }
    }
}
