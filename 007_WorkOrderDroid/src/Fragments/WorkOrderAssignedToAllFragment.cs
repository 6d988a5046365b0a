using System;
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using WorkOrder.Droid.Activities;
using WorkOrder.Droid.Adapters;
using WorkOrder.Droid.Helpers;
using WorkOrder.Models;

namespace WorkOrder.Droid.Fragments
{
    /// <summary>
    /// The page of all the company's work orders. Reaching the bottom of its list asks
    /// the activity for the next page through LoadMoreAssignedToAllWorkOrderHandler.
    /// </summary>
    public class WorkOrderAssignedToAllFragment : AndroidX.Fragment.App.Fragment, AbsListView.IOnScrollListener
    {
        public static event EventHandler<int> LoadMoreAssignedToAllWorkOrderHandler;

        public ListView allWorkOrderListView;

        public TextView textViewNoRecordsFound;

        WorkOrderActivity activity;
        WorkOrderApiModel assignedToMeList;
        WorkOrderApiModel assignedToAllList;
        WorkOrderAssignedToAllListAdapter adapter;
        int lastItem;

        public WorkOrderAssignedToAllFragment(WorkOrderActivity activity, WorkOrderApiModel assignedToMeList, WorkOrderApiModel assignedToAllList)
        {
            this.activity = activity;
            // A list that never loaded shows as no records.
            this.assignedToMeList = assignedToMeList ?? new WorkOrderApiModel();
            this.assignedToAllList = assignedToAllList ?? new WorkOrderApiModel();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_work_order_assigned_to_all, null);
            allWorkOrderListView = view.FindViewById<ListView>(Resource.Id.allWorkOrderListView);
            textViewNoRecordsFound = view.FindViewById<TextView>(Resource.Id.textViewNoRecordsFound);

            allWorkOrderListView.SetOnScrollListener(this);

            adapter = new WorkOrderAssignedToAllListAdapter(activity, activity, this, assignedToAllList);
            allWorkOrderListView.Adapter = adapter;
            // The adapter reads this page's list second in the pair.
            adapter.UpdateListView(new List<WorkOrderApiModel> { assignedToMeList, assignedToAllList });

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
            if (lastItem == totalItemCount && assignedToAllList.Data != null && assignedToAllList.Data.Count < assignedToAllList.recordsFiltered && !SharedPreferences.Instance.IsExecuted)
            {
                SharedPreferences.Instance.IsExecuted = true;
                LoadMoreAssignedToAllWorkOrderHandler?.Invoke(this, assignedToAllList.Data.Count);
            }
        }

        public void OnScrollStateChanged(AbsListView view, [GeneratedEnum] ScrollState scrollState)
        {
        }
    }
}
