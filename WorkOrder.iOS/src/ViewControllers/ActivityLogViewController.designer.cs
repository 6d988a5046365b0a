using Foundation;
using System.CodeDom.Compiler;

namespace WorkOrder.iOS.ViewControllers
{
    partial class ActivityLogViewController
    {
        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIKit.UITableView ActivityLogTableView { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (ActivityLogTableView != null)
            {
                ActivityLogTableView.Dispose();
                ActivityLogTableView = null;
            }
        }
    }
}
