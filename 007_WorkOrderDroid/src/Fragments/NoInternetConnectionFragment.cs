using WorkOrder.Droid.Activities;

namespace WorkOrder.Droid.Fragments
{
    /// <summary>
    /// Shown in a tab when the device is offline; Try again reloads the tab.
    /// Its view comes with part 2 of the app; for now it holds what its callers name.
    /// </summary>
    public class NoInternetConnectionFragment : AndroidX.Fragment.App.Fragment
    {
        WorkOrderActivity activity;

        public NoInternetConnectionFragment(WorkOrderActivity activity)
        {
            this.activity = activity;
        }
    }
}
