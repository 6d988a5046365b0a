/*
 * Spinner adapter for preferred time zones: each row is a CustomSpinnerItem layout whose Name text
 * view shows a DropdownModel's Name. Rows are reused through a holder kept in the view's Tag.
 * Count and GetView both read the list passed to the constructor.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using WorkOrder.Droid.Helpers;
using WorkOrder.Droid.Models;

namespace WorkOrder.Droid.Adapters
{
    class TimezoneAdapter : ArrayAdapter<DropdownModel>
    {
        private Context context;
        /// <summary>
        /// The empty initial list is replaced by the constructor argument, so Count and GetView use
        /// the caller's list.
        /// </summary>
        private List<DropdownModel> preferredTimezonesList = new List<DropdownModel>();
        public TimezoneAdapter(Context context, List<DropdownModel> preferredTimezonesList
        ) : base(context, Resource.Layout.CustomSpinnerItem, preferredTimezonesList)
        {
            this.context = context;
            this.preferredTimezonesList = preferredTimezonesList;
        }
        /// <summary>
        /// The row position serves as the id, so ids follow list order and change when items move.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            TimezoneAdapterViewHolder holder = null;

            // A reused row already carries its holder in Tag; only a new row is inflated and
            // looked up.
            if (convertView != null)
                holder = convertView.Tag as TimezoneAdapterViewHolder;
            else
            {
                holder = new TimezoneAdapterViewHolder();
                convertView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.CustomSpinnerItem, parent, false);
                holder.Name = convertView.FindViewById<TextView>(Resource.Id.Name);
                convertView.Tag = holder;
            }

            holder.Name.Text = preferredTimezonesList[position].Name;
            // The text view's Id is set to the row index, so a view can be mapped back to its
            // position in the list.
            holder.Name.Id = position;

            return convertView;
        }
        public override int Count
        {
            get
            {
                return preferredTimezonesList.Count;
            }
        }
    }
    class TimezoneAdapterViewHolder : Java.Lang.Object
    {
        public TextView Name { get; set; }
    }
}
