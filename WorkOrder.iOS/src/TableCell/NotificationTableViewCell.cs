using System;
using System.CodeDom.Compiler;
using Foundation;
using UIKit;

namespace WorkOrder.iOS.TableCell
{
    [Register("NotificationTableViewCell")]
    public class NotificationTableViewCell : UITableViewCell
    {
        public string NotificationId { get; set; }

        public EventHandler<string> MenuBtnTouchedUp { get; set; }

        public string Description
        {
            set => DescriptionLabel.Text = value;
        }

        public string Time
        {
            set => TimeLabel.Text = value;
        }

        // Outlets

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        global::WorkOrder.iOS.Controls.CardView CardView { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel DescriptionLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIButton MenuButton { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel TimeLabel { get; set; }

        [Action("DeleteBtn_TouchedUp:")]
        [GeneratedCode("iOS Designer", "1.0")]
        void DeleteBtn_TouchedUp(UIButton sender) => this.MenuBtnTouchedUp?.Invoke(sender, this.NotificationId);

        void ReleaseDesignerOutlets()
        {
            if (CardView != null)
            {
                CardView.Dispose();
                CardView = null;
            }

            if (DescriptionLabel != null)
            {
                DescriptionLabel.Dispose();
                DescriptionLabel = null;
            }

            if (MenuButton != null)
            {
                MenuButton.Dispose();
                MenuButton = null;
            }

            if (TimeLabel != null)
            {
                TimeLabel.Dispose();
                TimeLabel = null;
            }
        }
    }
}
