/*
 * Placeholder and typed-text colours for text fields, part of the shared Colors class.
 */
using UIKit;

namespace WorkOrder.iOS.Helpers
{
    public static partial class Colors
    {
        public static readonly UIColor Placeholder = UIColor.LightGray;
        public static readonly UIColor TextFieldText = UIColor.Black;
    }
}
