using Foundation;
using System.CodeDom.Compiler;

namespace WorkOrder.iOS.Views
{
    partial class FilterView
    {
        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIKit.UIButton applyFilterBtn { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIKit.UITableView filterTableView { get; set; }

        [Action("CloseBtn_ToucheduP:")]
        [GeneratedCode("iOS Designer", "1.0")]
        partial void CloseBtn_ToucheduP(UIKit.UIButton sender);

        [Action("ResetBtn_TouchUpInside:")]
        [GeneratedCode("iOS Designer", "1.0")]
        partial void ResetBtn_TouchUpInside(UIKit.UIButton sender);
    }
}
