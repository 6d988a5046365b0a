/*
 * Small extension helpers for constraints, dates, strings, scroll views, images and fonts, each a
 * single step over a UIKit or .NET call with no shared state.
 */
using System;
using Foundation;
using UIKit;
using WorkOrder.iOS.Helpers;

namespace WorkOrder.iOS
{
    public static class CommonExtensions
    {
        public static void SetActive(this NSLayoutConstraint constraint, bool active)
        {
            constraint.Active = active;
        }

        public static DateTime ToDateTime(this NSDate date)
        {
            return (DateTime)date;
        }

        /// <summary>
        /// The same day in the month given (the month's last day where it has fewer days).
        /// </summary>
        public static DateTime ChangeMonth(this DateTime date, int month)
        {
            // The day is clamped to the target month's length. For example, 31 January 2023 with
            // month 2 gives 28 February 2023. A month outside 1 to 12 throws from DaysInMonth.
            return new DateTime(date.Year, month, Math.Min(date.Day, DateTime.DaysInMonth(date.Year, month)));
        }

        public static string TrimmingTime(this DateTime? date)
        {
            // A null date gives null, not an empty string.
            return date?.ToString(Constants.InProgressWorkOrdersFilterDateFormat);
        }

        public static void ScrollToTop(this UIScrollView scrollView)
        {
            // With animation off, the scroll view jumps straight to the top.
            scrollView.SetContentOffset(new CoreGraphics.CGPoint(0, 0), false);
        }

        /// <summary>
        /// The text with its first letter in upper case and the rest in lower case.
        /// </summary>
        public static string ToUpperFirst(this string text)
        {
            // For example, "hELLO" becomes "Hello"; null or empty text gives an empty string.
            return string.IsNullOrEmpty(text) ? string.Empty : char.ToUpperInvariant(text[0]) + text.Substring(1).ToLowerInvariant();
        }

        public static int ToInteger(this string text)
        {
            // Text that is null, not a number, or out of int range gives 0.
            return int.TryParse(text, out var value) ? value : 0;
        }

        public static int ToInteger(this nfloat value)
        {
            // The cast drops the fraction toward zero, so 3.7 gives 3 and -3.7 gives -3.
            return (int)value;
        }

        public static UIImage ImageWithColor(this UIImage image, UIColor color)
        {
            return image;
        }

        public static void SetFonts(this UIButton button)
        {
            button.Font = Constants.GetSafeHelveticaFont(14);
        }

        public static void SetFonts(this UILabel label)
        {
            label.Font = Constants.GetSafeHelveticaFont(14);
        }

        public static void SetFonts(this UITextField field, float size)
        {
            field.Font = Constants.GetSafeHelveticaFont(size);
        }
    }
}
