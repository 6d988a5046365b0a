using Foundation;
using System.CodeDom.Compiler;

namespace WorkOrder.iOS.ViewControllers
{
    [Register ("WorkOrderDetailViewController")]
    partial class WorkOrderDetailViewController
    {
        [Outlet]
        [GeneratedCode ("iOS Designer", "1.0")]
        UIKit.UIButton EditButton { get; set; }

        [Outlet]
        UIKit.UIButton reopenButton { get; set; }

        [Outlet]
        UIKit.NSLayoutConstraint reopenButtonWidthConstraint { get; set; }

        [Outlet]
        [GeneratedCode ("iOS Designer", "1.0")]
        UIKit.UIButton SendEmailBtn { get; set; }

        [Outlet]
        [GeneratedCode ("iOS Designer", "1.0")]
        UIKit.UILabel TitleLabel { get; set; }

        [Outlet]
        [GeneratedCode ("iOS Designer", "1.0")]
        UIKit.UIView UnderLine { get; set; }

        [Outlet]
        [GeneratedCode ("iOS Designer", "1.0")]
        UIKit.UILabel WorkOrderLabel { get; set; }

        [Outlet]
        UIKit.UITableView workOrderSubtaskTableView { get; set; }

        [Action ("BackButton_TouchedUp:")]
        partial void BackButton_TouchedUp (UIKit.UIButton sender);

        [Action ("EditButton_TouchedUp:")]
        partial void EditButton_TouchedUp (UIKit.UIButton sender);

        [Action ("ReOpenButton_TouchedUpInside:")]
        partial void ReOpenButton_TouchedUpInside (Foundation.NSObject sender);

        [Action ("SendEmailBtn_TouchedUp:")]
        partial void SendEmailBtn_TouchedUp (UIKit.UIButton sender);

        void ReleaseDesignerOutlets ()
        {
            if (EditButton != null) {
                EditButton.Dispose ();
                EditButton = null;
            }

            if (reopenButton != null) {
                reopenButton.Dispose ();
                reopenButton = null;
            }

            if (reopenButtonWidthConstraint != null) {
                reopenButtonWidthConstraint.Dispose ();
                reopenButtonWidthConstraint = null;
            }

            if (SendEmailBtn != null) {
                SendEmailBtn.Dispose ();
                SendEmailBtn = null;
            }

            if (TitleLabel != null) {
                TitleLabel.Dispose ();
                TitleLabel = null;
            }

            if (UnderLine != null) {
                UnderLine.Dispose ();
                UnderLine = null;
            }

            if (WorkOrderLabel != null) {
                WorkOrderLabel.Dispose ();
                WorkOrderLabel = null;
            }

            if (workOrderSubtaskTableView != null) {
                workOrderSubtaskTableView.Dispose ();
                workOrderSubtaskTableView = null;
            }
        }
    }
}
