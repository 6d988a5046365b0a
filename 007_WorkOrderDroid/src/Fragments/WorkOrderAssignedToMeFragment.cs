using System;
using Android.Widget;

namespace WorkOrder.Droid.Fragments
{
    /// <summary>
    /// The page of work orders assigned to the signed-in user.
    /// Its view comes with part 2 of the app; for now it holds what its callers name.
    /// </summary>
    public class WorkOrderAssignedToMeFragment : AndroidX.Fragment.App.Fragment
    {
        public static event EventHandler<int> LoadMoreAssignedToMeWorkOrderHandler;

        public ListView assignedToMeListView;

        public TextView textViewNoRecordsFound;
    }
}
