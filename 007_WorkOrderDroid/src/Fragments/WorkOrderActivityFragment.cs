using WorkOrder.Droid.Activities;
using WorkOrder.Models;

namespace WorkOrder.Droid.Fragments
{
    /// <summary>
    /// The work-order tab: the assigned-to-me and all pages.
    /// Its view comes with part 2 of the app; for now it holds what its callers name.
    /// </summary>
    public class WorkOrderActivityFragment : AndroidX.Fragment.App.Fragment
    {
        WorkOrderActivity activity;
        WorkOrderApiModel assignedToMeList;
        WorkOrderApiModel assignedToAllList;

        public WorkOrderActivityFragment(WorkOrderActivity activity, WorkOrderApiModel assignedToMeList, WorkOrderApiModel assignedToAllList)
        {
            this.activity = activity;
            this.assignedToMeList = assignedToMeList;
            this.assignedToAllList = assignedToAllList;
        }
    }
}
