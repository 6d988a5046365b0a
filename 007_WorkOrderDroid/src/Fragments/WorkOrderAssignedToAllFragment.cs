using System;
using Android.Widget;

namespace WorkOrder.Droid.Fragments
{
    /// <summary>
    /// The page of all the company's work orders.
    /// Its view comes with part 2 of the app; for now it holds what its callers name.
    /// </summary>
    public class WorkOrderAssignedToAllFragment : AndroidX.Fragment.App.Fragment
    {
        public static event EventHandler<int> LoadMoreAssignedToAllWorkOrderHandler;

        public ListView allWorkOrderListView;

        public TextView textViewNoRecordsFound;
    }
}
