using WorkOrder.Droid.Activities;

namespace WorkOrder.Droid.Fragments
{
    /// <summary>
    /// The notifications tab.
    /// Its view comes with part 2 of the app; for now it holds what its callers name.
    /// </summary>
    public class NotificationFragment : AndroidX.Fragment.App.Fragment
    {
        WorkOrderActivity activity;

        public NotificationFragment(WorkOrderActivity activity)
        {
            this.activity = activity;
        }
    }
}
