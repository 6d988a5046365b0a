/*
 * Holds one date heading as text for the activity log.
 */
namespace WorkOrder.Droid.Fragments
{
    public class ActivityLogHeader
    {
        public string DateData { get; set; }
    }
}
