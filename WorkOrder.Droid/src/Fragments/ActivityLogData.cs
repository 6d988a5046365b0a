/*
 * Plain holder of four settable string properties; it carries no logic.
 */
namespace WorkOrder.Droid.Fragments
{
    public class ActivityLogData
    {
        public string Name { get; set; }
        public string Title { get; set; }
        public string Time { get; set; }
        public string WOID { get; set; }
    }
}
