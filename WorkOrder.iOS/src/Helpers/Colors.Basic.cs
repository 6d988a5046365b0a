/*
 * Shared app colours, one part of the partial Colors class, built once as static fields and read
 * by the screens.
 */
using UIKit;

namespace WorkOrder.iOS.Helpers
{
    public static partial class Colors
    {
        /// <summary>
        /// Black at 40% opacity, so whatever lies beneath shows through.
        /// </summary>
        public static readonly UIColor BackgroundColor = UIColor.Black.ColorWithAlpha(0.4f);
        public static readonly UIColor BlackColor = UIColor.Black;
        public static readonly UIColor BorderColor = UIColor.FromRGB(207, 216, 220);
        public static readonly UIColor GreyColor = UIColor.FromRGB(158, 158, 158);
        public static readonly UIColor WhiteColor = UIColor.White;
        public static readonly UIColor prussianBlue = UIColor.FromRGB(0, 49, 83);
    }
}
