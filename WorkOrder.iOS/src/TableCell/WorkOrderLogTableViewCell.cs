using System.CodeDom.Compiler;
using Foundation;
using UIKit;

namespace WorkOrder.iOS.TableCell
{
    [Register("WorkOrderLogTableViewCell")]
    public class WorkOrderLogTableViewCell : UITableViewCell
    {
        // Public Properties

        public string Time
        {
            set => TimeLabel.Text = value;
        }

        public NSAttributedString LogDescription
        {
            set => DescriptionLabel.AttributedText = value;
        }

        public string LogBy
        {
            set => ByLabel.Text = value;
        }

        // Outlets

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel ByLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel DescriptionLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel TimeLabel { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (ByLabel != null)
            {
                ByLabel.Dispose();
                ByLabel = null;
            }

            if (DescriptionLabel != null)
            {
                DescriptionLabel.Dispose();
                DescriptionLabel = null;
            }

            if (TimeLabel != null)
            {
                TimeLabel.Dispose();
                TimeLabel = null;
            }
        }
    }
}
