using System;
using Foundation;
using System.CodeDom.Compiler;
using UIKit;

namespace WorkOrder.iOS.TableCell
{
    [Register("DirectoryFilterTableCell")]
    public partial class DirectoryFilterTableCell : UITableViewCell
    {
        /// <summary>
        /// Text for Vendor Type
        /// </summary>
        public string VendorType
        {
            set => VendorTypeLabel.Text = value;
        }

        void ReleaseDesignerOutlets()
        {
            if (CheckboxButton != null)
            {
                CheckboxButton.Dispose();
                CheckboxButton = null;
            }

            if (VendorTypeLabel != null)
            {
                VendorTypeLabel.Dispose();
                VendorTypeLabel = null;
            }
        }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        internal UIButton CheckboxButton { set; get; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private UILabel VendorTypeLabel { set; get; }
    }
}
