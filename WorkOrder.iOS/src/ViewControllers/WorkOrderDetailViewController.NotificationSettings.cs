/*
 * Lets the notification settings view put an error view over the detail screen. Once the settings
 * are saved, it removes every such error view and shows a confirmation.
 */
using UIKit;
using WorkOrder.iOS.Views;

namespace WorkOrder.iOS.ViewControllers
{
    /// <summary>
    /// What the work order's notification settings view calls back on the detail screen.
    /// </summary>
    public partial class WorkOrderDetailViewController
    {
        public void DisplaySomethingWentWrongView(UIView somethingWentWrongView)
        {
            // Sized to the controller's whole view and brought to the front, so it covers every
            // other subview.
            somethingWentWrongView.Frame = View.Bounds;
            View.AddSubview(somethingWentWrongView);
            View.BringSubviewToFront(somethingWentWrongView);
        }

        public void NotificationDelivered()
        {
            foreach (var view in View.Subviews)
            {
                if (view is SomethingWentWrongView)
                {
                    view.RemoveFromSuperview();
                }
            }
            ShowMessage(string.Empty, "Notification settings saved.", null);
        }
    }
}
