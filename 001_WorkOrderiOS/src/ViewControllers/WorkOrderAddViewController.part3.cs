using System;
using UIKit;

namespace WorkOrder.iOS.ViewControllers
{
    /// <summary>
    /// What the add screen's handlers call and its designer part doesn't hold.
    /// </summary>
    public partial class WorkOrderAddViewController
    {
        /// <summary>
        /// Opens the created work order's detail, in place of the add screen (and the preview).
        /// </summary>
        public static void OpenCreatedWorkOrder(UINavigationController navigationController, string workOrderId)
        {
            var detail = (WorkOrderDetailViewController)UIStoryboard.FromName("WorkOrder", null).InstantiateViewController("WorkOrderDetailViewController");
            detail.WorkOrderId = int.Parse(workOrderId);
            var stack = new System.Collections.Generic.List<UIViewController>(navigationController.ViewControllers);
            stack.RemoveAll(controller => controller is WorkOrderAddViewController || controller is WorkOrderPreviewViewController);
            stack.Add(detail);
            navigationController.SetViewControllers(stack.ToArray(), true);
        }
    }
}
