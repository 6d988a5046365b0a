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
    /// The page of work orders assigned to the signed-in user. Reaching the bottom of its list asks
    /// the activity for the next page through LoadMoreAssignedToMeWorkOrderHandler.
    /// </summary>
    public class WorkOrderAssignedToMeFragment : WorkOrderPageFragment
    {
        public static event EventHandler<int> LoadMoreAssignedToMeWorkOrderHandler;

        public ListView assignedToMeListView;

        WorkOrderAssignedToMeListAdapter adapter;

        public WorkOrderAssignedToMeFragment(WorkOrderActivity activity, WorkOrderApiModel assignedToMeList, WorkOrderApiModel assignedToAllList) : base(activity, assignedToMeList, assignedToAllList)
        {
        }

        protected override WorkOrderApiModel PageList => assignedToMeList;

        protected override void LoadMore(int loaded) => LoadMoreAssignedToMeWorkOrderHandler?.Invoke(this, loaded);

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = InflatePage(inflater, Resource.Layout.fragment_work_order_assigned_to_me, Resource.Id.assignedToMeListView, out assignedToMeListView);
            adapter = new WorkOrderAssignedToMeListAdapter(activity, activity, this, assignedToMeList);
            assignedToMeListView.Adapter = adapter;
            // The adapter reads this page's list first in the pair.
            adapter.UpdateListView(new List<WorkOrderApiModel> { assignedToMeList, assignedToAllList });
            return view;
        }
    }
}
