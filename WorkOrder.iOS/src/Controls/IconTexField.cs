using UIKit;

namespace WorkOrder.iOS.Controls
{
    /// <summary>
    /// Draws a character of the icon font as an image, for a field's left view.
    /// </summary>
    public class IconTexField
    {
        public UIImage DrawIcon(string icon, UIColor color, int width, int height, int x, int y)
        {
            return IconFont.DrawTextIconImage(icon, color);
        }
    }

    public static class IconFont
    {
        public static UIImage DrawTextIconImage(string icon, UIColor color)
        {
            return UIImage.FromBundle(icon);
        }
    }
}
