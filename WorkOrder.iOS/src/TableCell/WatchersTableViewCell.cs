using Foundation;
using System.CodeDom.Compiler;
using UIKit;

namespace WorkOrder.iOS.TableCell
{
    [Register("WatchersTableViewCell")]
    public partial class WatchersTableViewCell : UITableViewCell
    {

        #region Controls Properties

        /// <summary>
        /// Watchers Name Label
        /// </summary>
        public UILabel WatchersNameLabel
        {
            set => watchersNameLabel = value;
        }

        /// <summary>
        /// The check shown on a picked row.
        /// </summary>
        public UIButton SelectImg => checkboxButton;

        public static readonly NSString Key = new NSString("WatchersTableViewCell");
        public static readonly UINib Nib = UINib.FromName("WatchersTableViewCell", NSBundle.MainBundle);

        #endregion

        #region Outlets

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private UIButton checkboxButton { set; get; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private UILabel watchersNameLabel { set; get; }

        #endregion

        #region Life Cycle Methods

        void ReleaseDesignerOutlets()
        {
            if (checkboxButton != null)
            {
                checkboxButton.Dispose();
                checkboxButton = null;
            }

            if (watchersNameLabel != null)
            {
                watchersNameLabel.Dispose();
                watchersNameLabel = null;
            }
        }
        #endregion
    }
}
