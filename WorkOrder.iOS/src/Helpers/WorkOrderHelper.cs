using System.Linq;
using UIKit;

namespace WorkOrder.iOS
{
    /// <summary>
    /// What the detail header reads of the work order on show: its priority and whether it
    /// recurs or belongs to another.
    /// </summary>
    public static class WorkOrderHelper
    {
        public enum PriorityLevel
        {
            None,
            VeryLow,
            Low,
            Medium,
            High,
            VeryHigh,
            ASAP
        }

        public static PriorityLevel Priority { get; set; }

        public static string RecurringWOTaskId { get; set; }

        public static string ParentId { get; set; }
    }

    public static class UserHelper
    {
        /// <summary>
        /// True for the user who administers every company (no notification settings of their own).
        /// </summary>
        public static bool IsSuperAdmin => AppDelegate.SharedPreferences.Role == "SuperAdmin";
    }

    public static class UIColorHelper
    {
        public static readonly UIColor Red = UIColor.FromRGB(201, 12, 52);
        public static readonly UIColor BlueColor = UIColor.FromRGB(1, 87, 155);
    }

    public static class TranslateExtensions
    {
        /// <summary>
        /// The text in the user's language; the app ships English only.
        /// </summary>
        public static string Translate(this string text)
        {
            return text;
        }

        /// <summary>
        /// A priority's name as words: "VeryHigh" becomes "Very High"; "ASAP" stays.
        /// </summary>
        public static string NormalCasePriorityValue(this string priority)
        {
            if (priority.All(char.IsUpper))
            {
                return priority;
            }
            return string.Concat(priority.Select((letter, index) => index > 0 && char.IsUpper(letter) ? " " + letter : letter.ToString()));
        }
    }
}
