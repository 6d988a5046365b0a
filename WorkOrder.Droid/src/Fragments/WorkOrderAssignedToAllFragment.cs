using System;
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using WorkOrder.Droid.Activities;
using WorkOrder.Droid.Adapters;
using WorkOrder.Models;

namespace WorkOrder.Droid.Fragments
{
    /// <summary>
    /// The page of all the company's work orders. Reaching the bottom of its list asks
    /// the activity for the next page through LoadMoreAssignedToAllWorkOrderHandler.
    /// </summary>
    public class WorkOrderAssignedToAllFragment : WorkOrderPageFragment
    {
        public static event EventHandler<int> LoadMoreAssignedToAllWorkOrderHandler;

        public ListView allWorkOrderListView;

        WorkOrderAssignedToAllListAdapter adapter;

        public WorkOrderAssignedToAllFragment(WorkOrderActivity activity, WorkOrderApiModel assignedToMeList, WorkOrderApiModel assignedToAllList) : base(activity, assignedToMeList, assignedToAllList)
        {
        }

        protected override WorkOrderApiModel PageList => assignedToAllList;

        protected override void LoadMore(int loaded) => LoadMoreAssignedToAllWorkOrderHandler?.Invoke(this, loaded);

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = InflatePage(inflater, Resource.Layout.fragment_work_order_assigned_to_all, Resource.Id.allWorkOrderListView, out allWorkOrderListView);
            adapter = new WorkOrderAssignedToAllListAdapter(activity, activity, this, assignedToAllList);
            allWorkOrderListView.Adapter = adapter;
            // The adapter reads this page's list second in the pair.
            adapter.UpdateListView(new List<WorkOrderApiModel> { assignedToMeList, assignedToAllList });
            return view;
        }
    }
}
