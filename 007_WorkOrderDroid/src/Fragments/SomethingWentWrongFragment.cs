using WorkOrder.Droid.Activities;

namespace WorkOrder.Droid.Fragments
{
    /// <summary>
    /// Shown in a tab when the server fails; Try again reloads the tab.
    /// Its view comes with part 2 of the app; for now it holds what its callers name.
    /// </summary>
    public class SomethingWentWrongFragment : AndroidX.Fragment.App.Fragment
    {
        WorkOrderActivity activity;

        public SomethingWentWrongFragment(WorkOrderActivity activity)
        {
            this.activity = activity;
        }
    }
}
