using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using WorkOrder.Droid.Activities;
using WorkOrder.Helpers;
using WorkOrder.Models;

namespace WorkOrder.Droid.Adapters
{
    /// <summary>
    /// The vendor rows of the directory tab: name, type and phone. Tapping a row opens the vendor.
    /// The list is used by reference, so the rows the fragment appends show after
    /// NotifyDataSetChanged.
    /// </summary>
    public class DirectoryListAdapter : BaseAdapter
    {
        List<DirectoryDataListModel> directoryList;
        Context context;
        WorkOrderActivity activity;

        public DirectoryListAdapter(List<DirectoryDataListModel> directoryList, WorkOrderActivity context, WorkOrderActivity activity)
        {
            this.directoryList = directoryList;
            this.context = context;
            this.activity = activity;
        }

        public override int Count => directoryList == null ? 0 : directoryList.Count;

        /// <summary>
        /// Returns the position, not the vendor.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            DirectoryListAdapterViewHolder holder = null;
            if (convertView != null)
                holder = convertView.Tag as DirectoryListAdapterViewHolder;

            if (holder == null)
            {
                holder = new DirectoryListAdapterViewHolder();
                convertView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.directory_list_item, parent, false);
                holder.DirectoryName = convertView.FindViewById<TextView>(Resource.Id.textViewDirectoryName);
                holder.DirectoryType = convertView.FindViewById<TextView>(Resource.Id.textViewDirectoryType);
                holder.DirectoryPhone = convertView.FindViewById<TextView>(Resource.Id.textViewDirectoryPhone);
                convertView.Tag = holder;
                holder.ViewHolder = convertView;

                holder.ViewHolder.Click += delegate
                {
                    // Ignores taps that arrive too close together, so a double tap opens one screen.
                    if (Utils.IsConcurrentClick())
                        return;

                    Intent intent = new Intent(activity, typeof(DirectoryDetailActivity));
                    intent.PutExtra("DirectoryIdKey", holder.VendorId);
                    activity.StartActivity(intent);
                };
            }

            var item = directoryList[position];
            holder.VendorId = item.VendorId;
            holder.DirectoryName.Text = item.Name;
            holder.DirectoryType.Text = item.Type;
            holder.DirectoryPhone.Text = item.Phone;

            return convertView;
        }
    }

    /// <summary>
    /// Keeps a row's views and the vendor it shows, so a reused row opens its current vendor.
    /// </summary>
    class DirectoryListAdapterViewHolder : Java.Lang.Object
    {
        public int VendorId { get; set; }

        public TextView DirectoryName { get; set; }

        public TextView DirectoryType { get; set; }

        public TextView DirectoryPhone { get; set; }

        public View ViewHolder { get; set; }
    }
}
