using System;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using WorkOrder.Droid.Activities;
using WorkOrder.Droid.Helpers;
using WorkOrder.Models;

namespace WorkOrder.Droid.Fragments
{
    /// <summary>
    /// A page of the work-order tab (assigned to me, all): it is handed both lists, shows its own
    /// with its no-records text, and asks for the next page when its list reaches the bottom.
    /// </summary>
    public abstract class WorkOrderPageFragment : AndroidX.Fragment.App.Fragment, AbsListView.IOnScrollListener
    {
        public TextView textViewNoRecordsFound;

        protected WorkOrderActivity activity;
        protected WorkOrderApiModel assignedToMeList;
        protected WorkOrderApiModel assignedToAllList;
        int lastItem;

        protected WorkOrderPageFragment(WorkOrderActivity activity, WorkOrderApiModel assignedToMeList, WorkOrderApiModel assignedToAllList)
        {
            this.activity = activity;
            // A list that never loaded shows as no records.
            this.assignedToMeList = assignedToMeList ?? new WorkOrderApiModel();
            this.assignedToAllList = assignedToAllList ?? new WorkOrderApiModel();
        }

        /// <summary>The list this page shows.</summary>
        protected abstract WorkOrderApiModel PageList { get; }

        /// <summary>Asks the activity for the page of 25 after the rows loaded.</summary>
        protected abstract void LoadMore(int loaded);

        /// <summary>The page's layout, with its list paging through this fragment.</summary>
        protected View InflatePage(LayoutInflater inflater, int layoutId, int listViewId, out ListView listView)
        {
            var view = inflater.Inflate(layoutId, null);
            listView = view.FindViewById<ListView>(listViewId);
            textViewNoRecordsFound = view.FindViewById<TextView>(Resource.Id.textViewNoRecordsFound);
            listView.SetOnScrollListener(this);
            lastItem = 0;
            return view;
        }

        public void OnScroll(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount)
        {
            // OnScroll fires repeatedly for the same position. The work runs only when the last
            // visible index changes.
            if (lastItem == firstVisibleItem + visibleItemCount)
                return;

            lastItem = firstVisibleItem + visibleItemCount;

            // The next page of 25 is asked for at the bottom of the list while the server holds
            // more rows than are loaded. IsExecuted stays set until the adapter has the new rows,
            // so one page is asked for once.
            if (lastItem == totalItemCount && PageList.Data != null && PageList.Data.Count < PageList.recordsFiltered && !SharedPreferences.Instance.IsExecuted)
            {
                SharedPreferences.Instance.IsExecuted = true;
                LoadMore(PageList.Data.Count);
            }
        }

        public void OnScrollStateChanged(AbsListView view, [GeneratedEnum] ScrollState scrollState)
        {
        }
    }
}
