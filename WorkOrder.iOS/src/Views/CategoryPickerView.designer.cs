using Foundation;

namespace WorkOrder.iOS.Views
{
    partial class CategoryPickerView
    {
        [Outlet]
        UIKit.UILabel categoryName { get; set; }

        [Outlet]
        UIKit.UILabel categoryTypeLabel { get; set; }

        [Outlet]
        UIKit.NSLayoutConstraint categoryTypeLabelHeightConstraint { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (categoryName != null)
            {
                categoryName.Dispose();
                categoryName = null;
            }

            if (categoryTypeLabel != null)
            {
                categoryTypeLabel.Dispose();
                categoryTypeLabel = null;
            }

            if (categoryTypeLabelHeightConstraint != null)
            {
                categoryTypeLabelHeightConstraint.Dispose();
                categoryTypeLabelHeightConstraint = null;
            }
        }
    }
}
