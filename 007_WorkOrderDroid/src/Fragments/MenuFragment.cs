using WorkOrder.Droid.Activities;

namespace WorkOrder.Droid.Fragments
{
    /// <summary>
    /// The menu tab: the profile and logging out.
    /// Its view comes with part 2 of the app; for now it holds what its callers name.
    /// </summary>
    public class MenuFragment : AndroidX.Fragment.App.Fragment
    {
        WorkOrderActivity activity;

        public MenuFragment(WorkOrderActivity activity)
        {
            this.activity = activity;
        }
    }
}
