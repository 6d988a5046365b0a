using System;
using Foundation;
using UIKit;

namespace WorkOrder.iOS.Controls
{
    /// <summary>
    /// The bar that holds a screen's title and buttons.
    /// </summary>
    [Register("ToolBar")]
    public class ToolBar : UIView
    {
        public ToolBar(IntPtr handle) : base(handle)
        {
        }

        public ToolBar()
        {
        }
    }
}
