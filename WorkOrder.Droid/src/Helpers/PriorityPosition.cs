using System.Collections.Generic;

namespace WorkOrder.Droid.Helpers
{
    public static class PriorityPosition
    {
        /// <summary>
        /// The key of the priority whose label is shown, which is the value the server takes;
        /// 0 when none matches.
        /// </summary>
        public static int GetPriorityPosition(List<KeyValuePair<int, string>> priorities, string priority)
        {
            foreach (KeyValuePair<int, string> item in priorities)
            {
                if (item.Value == priority)
                {
                    return item.Key;
                }
            }
            return 0;
        }
    }
}
