using WorkOrder.Droid.Activities;

namespace WorkOrder.Droid.Fragments
{
    /// <summary>
    /// Shown in a tab when the server fails; Try again reloads the tab.
    /// </summary>
    public class SomethingWentWrongFragment : TabErrorFragment
    {
        public SomethingWentWrongFragment(WorkOrderActivity activity) : base(activity, Resource.Layout.SomethingWentWrong, Resource.Id.SomethingWentWrongActivityTryAgainButton)
        {
        }
    }
}
