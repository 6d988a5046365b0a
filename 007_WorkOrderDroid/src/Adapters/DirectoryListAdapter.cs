using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using WorkOrder.Droid.Activities;
using WorkOrder.Models;

namespace WorkOrder.Droid.Adapters
{
    /// <summary>
    /// The vendor rows of the directory tab.
    /// Its rows come with part 2 of the app; for now it holds what its callers name.
    /// </summary>
    public class DirectoryListAdapter : BaseAdapter
    {
        List<DirectoryDataListModel> directoryList;
        WorkOrderActivity activity;

        public DirectoryListAdapter(List<DirectoryDataListModel> directoryList, WorkOrderActivity context, WorkOrderActivity activity)
        {
            this.directoryList = directoryList;
            this.activity = activity;
        }

        public override int Count => 0;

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
            return convertView;
        }
    }
}
