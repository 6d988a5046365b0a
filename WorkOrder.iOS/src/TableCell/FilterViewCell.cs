using System.CodeDom.Compiler;
using Foundation;
using UIKit;

namespace WorkOrder.iOS.TableCell
{
    [Register("FilterViewCell")]
    public partial class FilterViewCell : UITableViewCell
    {
        public string FilterListName
        {
            set => Categoryname.Text = value;
        }

        [Outlet]
        private UILabel categoryTypeLabel { set; get; }

        [Outlet]
        private NSLayoutConstraint categoryTypeLabelHeightConstraint { set; get; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private UILabel Categoryname { set; get; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private UIImageView OptionImage { set; get; }

        void ReleaseDesignerOutlets()
        {
            if (OptionImage != null)
            {
                OptionImage.Dispose();
                OptionImage = null;
            }
        }
    }
}
