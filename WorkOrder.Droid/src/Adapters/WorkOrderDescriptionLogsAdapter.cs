/*
 * Feeds a timeline of activity log entries into a list, one row per entry. Each row shows the
 * entry's HTML text as styled text, the creator's name, and the entry's time converted from UTC
 * into the time zone stored in SharedPreferences. Rows are recycled through a view holder kept in
 * each view's Tag.
 */
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using Android.Content;
using WorkOrder.Models;
using Java.Lang;
using System;
using WorkOrder.Droid.Adapters;
using WorkOrder.Helpers;
using WorkOrder.Droid.Helpers;

namespace WorkOrder.Droid.Adapters
{
    class WorkOrderDescriptionLogsAdapter : BaseAdapter<CompleteActivityLogItem>
    {
        Context currentContext;
        /// <summary>
        /// Replaced by the constructor's argument; the same list instance is kept, so changes the
        /// caller makes to it show up once the adapter is refreshed.
        /// </summary>
        List<CompleteActivityLogItem> logsList = new List<CompleteActivityLogItem>();

        const string assigneeRemoved = "Assignee Removed";
        const string priority = "Priority";
        const string status = "Status";

        public WorkOrderDescriptionLogsAdapter(List<CompleteActivityLogItem> list, Context context)
        {
            logsList = list;
            currentContext = context;
        }

        public override int Count => logsList?.Count ?? 0;

        /// <summary>
        /// The typed indexer returns the log item, while GetItem below returns only the position.
        /// </summary>
        public override CompleteActivityLogItem this[int position] => logsList[position];

        public override long GetItemId(int position)
        {
            return position;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            // Only newly inflated rows look up their TextViews; a recycled view brings its holder
            // along in Tag.
            if (view == null)
            {
                view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.row_work_order_description_timeline, parent, false);
                WorkOrderDescriptionLogsAdapterViewHolder holder = new WorkOrderDescriptionLogsAdapterViewHolder();
                holder.Date = view.FindViewById<TextView>(Resource.Id.tvDate);
                holder.Status = view.FindViewById<TextView>(Resource.Id.tvStatus);
                holder.Name = view.FindViewById<TextView>(Resource.Id.tvName);
                holder.Time = view.FindViewById<TextView>(Resource.Id.tvTime);
                view.Tag = holder;
            }

            // Every view reaching this cast has a holder in Tag, set either just above or when
            // this adapter first inflated it.
            WorkOrderDescriptionLogsAdapterViewHolder existingHolder =
                (WorkOrderDescriptionLogsAdapterViewHolder)view.Tag;

            CompleteActivityLogItem item = logsList[position];

            // The entry text is parsed in legacy HTML mode, and the Spannable buffer stores it so
            // its styling spans can be changed later.
            existingHolder.Status.SetText(Android.Text.Html.FromHtml(item.HtmlText, Android.Text.FromHtmlOptions.ModeLegacy),
                TextView.BufferType.Spannable);

            existingHolder.Name.Text = item.CreatedByName;

            // The stored UTC time is shifted into the preferred time zone before formatting, so
            // the time and the date are both taken from the same converted value.
            existingHolder.Time.Text = DateAndTimeHelper.GetDateTime(DateAndTimeHelper.ConvertUTCDateTimeToPreferredTimeZoneDateTime(item.CreatedOn, SharedPreferences.Instance.Timezone));
            existingHolder.Date.Text = DateAndTimeHelper.GetDate(DateAndTimeHelper.ConvertUTCDateTimeToPreferredTimeZoneDateTime(item.CreatedOn, SharedPreferences.Instance.Timezone));

            // Invisible hides the date but keeps its space in the row, so every row keeps the same
            // layout.
            existingHolder.Date.Visibility = ViewStates.Invisible;
            return view;



        }
    }

    public class WorkOrderDescriptionLogsAdapterViewHolder : Java.Lang.Object
    {
        public int ItemPosition { get; set; }

        public TextView Name { get; set; }

        public TextView Status { get; set; }

        public TextView Date { get; set; }

        public TextView Time { get; set; }
    }
}
