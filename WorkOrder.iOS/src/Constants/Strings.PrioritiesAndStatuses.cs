/*
 * Holds the filter's loading, priority and status texts.
 */
namespace WorkOrder.Resources
{
    /// <summary>
    /// Texts of the work-order filter and the sub-tasks.
    /// </summary>
    public static partial class Strings
    {
        public const string Loading = "Loading...";
        public const string LowPriority = "Low";
        public const string MediumPriority = "Medium";
        public const string HighPriority = "High";
        /// <summary>
        /// Open reads "In Progress" and Pending reads "Not Started"; these match the status texts
        /// in Constants and Addworkorder.
        /// </summary>
        public const string Open = "In Progress";
        public const string OnHold = "On Hold";
        public const string Completed = "Closed";
        public const string Pending = "Not Started";
        public const string Delayed = "Delayed";
    }
}
