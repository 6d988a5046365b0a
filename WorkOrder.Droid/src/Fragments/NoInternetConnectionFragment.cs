using WorkOrder.Droid.Activities;

namespace WorkOrder.Droid.Fragments
{
    /// <summary>
    /// Shown in a tab when the device is offline; Try again reloads the tab.
    /// </summary>
    public class NoInternetConnectionFragment : TabErrorFragment
    {
        public NoInternetConnectionFragment(WorkOrderActivity activity) : base(activity, Resource.Layout.layout_no_internet, Resource.Id.tryAgainButton)
        {
        }
    }
}
