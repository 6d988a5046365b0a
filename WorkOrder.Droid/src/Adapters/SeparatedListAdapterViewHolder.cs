/*
 * Holds the five text views of one list row; it derives from Java.Lang.Object so it can be stored
 * in a View's Tag.
 */
using Android.Widget;
using Java.Lang;

namespace WorkOrder.Droid.Adapters
{
    class SeparatedListAdapterViewHolder : Java.Lang.Object
    {
        public TextView activityLogHeader { get; set; }
        public TextView description { get; set; }
        public TextView name { get; set; }
        public TextView time { get; set; }
        public TextView woid { get; set; }
    }
}
