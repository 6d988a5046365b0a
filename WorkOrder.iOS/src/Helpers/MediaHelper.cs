/*
 * Loads an image from a URL into a view through SDWebImage at high priority, then signals
 * completion.
 */
using System;
using SDWebImage;
using UIKit;

namespace WorkOrder.iOS.Helpers
{
    public static class MediaHelper
    {
        public static void SetImageWithEvent(string url, EventHandler completionHandler, UIImageView imageView = null)
        {
            if (imageView == null)
            {
                imageView = new UIImageView();
            }

            imageView.SetImage(new Foundation.NSUrl(url), null, SDWebImageOptions.HighPriority, completionHandler: (image, error, cacheType, imageUrl) =>
            {
                // The loaded image becomes the sender, while the error and cache details are not
                // passed on.
                completionHandler?.Invoke(image, EventArgs.Empty);
            });
        }
    }
}
