/*
 * Shows a category name and, when CategoryType is true, a 30-point label with the chargeable text.
 * When it is false, that label is collapsed to zero height and emptied.
 */
using Foundation;
using System;
using UIKit;
using WorkOrder.iOS.Helpers;

namespace WorkOrder.iOS.Views
{
    [Register("CategoryPickerView")]
    public partial class CategoryPickerView : UIView
    {
        public CategoryPickerView()
        {
        }

        public CategoryPickerView(IntPtr handle) : base(handle)
        {
        }

        public string CategoryName
        {
            set
            {
                categoryName.Text = value;
            }
        }

        public bool CategoryType
        {
            set
            {
                // 30 shows the chargeable label and 0 collapses it.
                categoryTypeLabelHeightConstraint.Constant = value ? 30 : 0;
                categoryTypeLabel.Text = value ? Utils.Constants.CHARGABLE_CATEGORY : string.Empty;
            }
        }

        public override void AwakeFromNib()
        {
        }
    }
}
