/*
 * Maps work-order priority and status strings to display text and hex colours via extension
 * methods. Raw status codes go through GetValue to become display text; GetTextColor recognises
 * that display text plus the three priorities, so a status must be converted first to get its
 * colour. All matches are exact and case-sensitive.
 */
namespace WorkOrder.Helpers
{
    public static class PriorityStatusHelper
    {
        const string High = "High";
        const string Medium = "Medium";
        const string Low = "Low";

        const string NotStarted = "NotStarted";
        const string InProgress = "InProgress";
        const string OnHold = "OnHold";
        const string Completed = "Completed";

        const string HighTextColor = "#EC4A5E";
        const string MediumTextColor = "#F5A354";
        const string LowTextColor = "#57B15C";
        const string InProgressTextColor = "#0F7FF1";

        const string HighBackgroundColor = "#FAE7EA";
        const string MediumBackgroundColor = "#FEF4EB";
        const string LowBackgroundColor = "#EDF7EE";

        const string BlackColor = "#000000";
        /// <summary>
        /// All eight digits are zero, so the alpha channel is zero whichever end holds it.
        /// </summary>
        const string TransparentColor = "#00000000";

        const string NotStartedText = "Not Started";
        const string InProgressText = "In Progress";
        const string OnHoldText = "On Hold";
        const string ClosedText = "Closed";

        #region method to get color in hexadecimal depending on p value
        /// <summary>
        /// To get color in <c>hexadecimal</c> format, depending on priority value <c>(like High, Medium, Low)</c> or
        /// status value <c>(IN Progress, Not Started, Closed, On Hold)</c> of the workorder.
        /// </summary>
        /// <returns>The text color.</returns>
        /// <param name="priorityStatusValue">Priority status value.</param>
        public static string GetTextColor(this string priorityStatusValue)
        {
            // Statuses share priority colours: Not Started as High, On Hold as Medium, Closed as
            // Low; raw codes like "NotStarted" fall through to black.
            switch (priorityStatusValue)
            {
                case High: return HighTextColor;
                case Medium: return MediumTextColor;
                case Low: return LowTextColor;
                case NotStartedText: return HighTextColor;
                case InProgressText: return InProgressTextColor;
                case OnHoldText: return MediumTextColor;
                case ClosedText: return LowTextColor;
                default: return BlackColor;
            }
        }

        public static string GetPriorityTextBackgroundColour(this string priorityStatusValue)
        {
            // Only the three priorities get a tinted background; statuses and anything else get
            // the transparent value.
            switch (priorityStatusValue)
            {
                case High: return HighBackgroundColor;
                case Medium: return MediumBackgroundColor;
                case Low: return LowBackgroundColor;
                default: return TransparentColor;
            }
        }
        #endregion

        /// <summary>
        /// Turns raw status codes into display text, with Completed shown as Closed; any other
        /// value, priorities included, comes back unchanged.
        /// </summary>
        public static string GetValue(this string priorityStatusValue)
        {
            switch(priorityStatusValue)
            {
                case NotStarted: return NotStartedText;
                case InProgress: return InProgressText;
                case OnHold: return OnHoldText;
                case Completed: return ClosedText;
                default: return priorityStatusValue;
            }
        }
    }
}
