/*
 * Feeds activity-log rows to an Android list view and caches each row's four text views in a
 * holder. The adapter keeps a reference to the caller's string list, which sets the row count and
 * what GetItem returns. GetView inflates a row or reuses a recycled one, then fills its views.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Widget;
using Google.Android.Material.TextField;
using Java.Lang;
using WorkOrder.Droid.Adapters;
using View = Android.Views.View;
using ViewGroup = Android.Views.ViewGroup;

namespace WorkOrder.Droid.Adapters
{
    /// <summary>
    /// Count follows the length of the log list.
    /// </summary>
    class WorkOrderActivityLogsAdapter : BaseAdapter
    {

        /// <summary>
        /// The constructor's list must not be null, because Count reads it directly.
        /// </summary>
        public override int Count => LogsList.Count;

        /// <summary>
        /// The constructor replaces this empty list with the caller's list, so changes the caller
        /// makes to that list change Count.
        /// </summary>
        List<string> LogsList = new List<string>();

        public WorkOrderActivityLogsAdapter(List<string> list)
        {
            LogsList = list;
        }
        public override Java.Lang.Object GetItem(int position)
        {
            // The string is converted implicitly to a Java object, and a position outside the list
            // throws.
            return LogsList[position];
        }

        public override long GetItemId(int position)
        {
            // The row id is just the position, so ids change if items move.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView;
            // Inflates and builds the holder only for new rows; recycled rows reuse the holder
            // stored in Tag.
            if (view == null)
            {
                // Passing parent with false applies the parent's layout params without attaching
                // the row, since the list view adds the row itself.
                view = Android.Views.LayoutInflater.From(parent.Context).Inflate(Resource.Layout.ActitvityLogItems,
                                                                        parent, false);
                var holder = new WorkOrderActivityLogsAdapterViewHolder();
                
                holder.ActivityLogName = view.FindViewById<TextView>(Resource.Id.textViewActivityLogName);
                holder.Id = view.FindViewById<TextView>(Resource.Id.textViewId);
                holder.NextStatus = view.FindViewById<TextView>
                                              (Resource.Id.textViewNextStatus);
                holder.PreviousStatus = view.FindViewById<TextView>
                                        (Resource.Id.textViewPreviousStatus);
                view.Tag = holder;
            }

            // The cast assumes every recycled row was inflated here and carries this holder type.
            var viewHolder = (WorkOrderActivityLogsAdapterViewHolder)view.Tag;

            // Every row shows the same fixed sample text; position and LogsList are not used here.
            viewHolder.ActivityLogName.Text = "Refregerator Repair";
            viewHolder.Id.Text = "FED 9045";
            viewHolder.PreviousStatus.Text = "Not Started";
            viewHolder.NextStatus.Text = "In Progress";
            return view;
        }
    }
    /// <summary>
    /// Derives from Java.Lang.Object so it can be stored in a view's Tag.
    /// </summary>
    public class WorkOrderActivityLogsAdapterViewHolder : Java.Lang.Object
    {
        public int ItemPosition { get; set; }
        public TextView ActivityLogName { get; set; }
        public TextView Id { get; set; }
        public TextView PreviousStatus { get; set; }
        public TextView NextStatus { get; set; }
    }
}
