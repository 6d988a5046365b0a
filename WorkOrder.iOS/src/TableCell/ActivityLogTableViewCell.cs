using System.CodeDom.Compiler;
using Foundation;
using UIKit;

namespace WorkOrder.iOS.TableCell
{
    [Register("ActivityLogTableViewCell")]
    public class ActivityLogTableViewCell : UITableViewCell
    {
        public string Title
        {
            set => TitleLabel.Text = value;
        }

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
        UILabel DescriptionLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel TimeLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UILabel TitleLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIImageView UserImageImageView { get; set; }

        void ReleaseDesignerOutlets()
        {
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

            if (TitleLabel != null)
            {
                TitleLabel.Dispose();
                TitleLabel = null;
            }

            if (UserImageImageView != null)
            {
                UserImageImageView.Dispose();
                UserImageImageView = null;
            }
        }
    }
}
