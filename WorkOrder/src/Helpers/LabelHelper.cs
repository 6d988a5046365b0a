using System;

namespace WorkOrder.Helpers
{
    /// <summary>
    /// This class helps us to update labels.
    /// </summary>
    public class LabelHelper
    {
        /// <summary>
        /// Compares against UtcNow, so dueDate should be in UTC. Only whole days count, so 23 hours
        /// overdue returns an empty string.
        /// </summary>
        public static string DelayHelper(DateTime dueDate)
        {
            TimeSpan difference = DateTime.UtcNow - dueDate;
            if (difference.Days > 0)
                return $"{difference.Days} Days Delayed";
            return string.Empty;
        }
    }
}
