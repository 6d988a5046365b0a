/*
 * Shared UIColor constants built from RGB values: a theme color, a blue accent, label colors, and
 * a text and background pair for each of the high, medium and low priority levels.
 */
using UIKit;

namespace WorkOrder.iOS.Helpers
{
    public static partial class Colors
    {
        public static readonly UIColor TextFieldHeaderColor = UIColor.FromRGB(84, 110, 122);

        // ThemeColor
        public static readonly UIColor ThemeColor = UIColor.FromRGB(38, 50, 56);

        public static readonly UIColor BlueButtonColor = UIColor.FromRGB(0, 174, 239);

        // High
        public static readonly UIColor HighTextColor = UIColor.FromRGB(201, 12, 52);
        public static readonly UIColor HighBackgroundColor = UIColor.FromRGB(255, 101, 131);

        // Medium
        public static readonly UIColor MediumTextColor = UIColor.FromRGB(239, 180, 20);
        public static readonly UIColor MediumBackgroundColor = UIColor.FromRGB(254, 237, 143);

        // Low
        public static readonly UIColor LowTextColor = UIColor.FromRGB(29, 156, 97);
        public static readonly UIColor LowBackgroundColor = UIColor.FromRGB(80, 248, 166);

        /// <summary>
        /// Holds the same RGB values as TextFieldHeaderColor but is a separate field, so changing
        /// one leaves the other as it is.
        /// </summary>
        public static readonly UIColor FloatingLabelColor = UIColor.FromRGB(84, 110, 122);
    }
}
