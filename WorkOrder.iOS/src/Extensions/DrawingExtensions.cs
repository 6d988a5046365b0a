using System;
using CoreGraphics;
using UIKit;

namespace WorkOrder.iOS
{
    public static class DrawingExtensions
    {
        /// <summary>
        /// Fills the rectangle with the colour in the current graphics context.
        /// </summary>
        public static void Fill(this CGRect rect, UIColor color)
        {
            color.SetFill();
            UIBezierPath.FromRect(rect).Fill();
        }

        /// <summary>
        /// The image scaled down, keeping its proportions, to at most the width given.
        /// </summary>
        public static UIImage MaxResizeImageBaseWidth(this UIImage image, nfloat maxWidth)
        {
            if (image.Size.Width <= maxWidth)
            {
                return image;
            }
            return image.Scale(new CGSize(maxWidth, image.Size.Height * maxWidth / image.Size.Width));
        }
    }
}
