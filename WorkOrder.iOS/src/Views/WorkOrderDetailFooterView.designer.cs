using Foundation;

namespace WorkOrder.iOS.Views
{
    partial class WorkOrderDetailFooterView
    {
        [Outlet]
        UIKit.UILabel changedMadeLabel { get; set; }

        [Outlet]
        UIKit.UILabel logNoRecordLabel { get; set; }

        [Outlet]
        UIKit.UILabel logsLastUpdateLabel { get; set; }

        [Outlet]
        UIKit.UILabel noteLastUpdateLabel { get; set; }

        [Outlet]
        UIKit.UILabel notesDescriptionLabel { get; set; }

        [Outlet]
        UIKit.UILabel notesLastUpdateValueLabel { get; set; }

        [Outlet]
        UIKit.UILabel notesNoRecordLabel { get; set; }

        [Outlet]
        UIKit.UILabel photosCountLabel { get; set; }

        [Outlet]
        UIKit.UIScrollView photosScrollView { get; set; }

        [Outlet]
        UIKit.NSLayoutConstraint photosScrollViewHeightConstraint { get; set; }

        [Outlet]
        UIKit.UIStackView photosStackView { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (changedMadeLabel != null)
            {
                changedMadeLabel.Dispose();
                changedMadeLabel = null;
            }

            if (logNoRecordLabel != null)
            {
                logNoRecordLabel.Dispose();
                logNoRecordLabel = null;
            }

            if (logsLastUpdateLabel != null)
            {
                logsLastUpdateLabel.Dispose();
                logsLastUpdateLabel = null;
            }

            if (noteLastUpdateLabel != null)
            {
                noteLastUpdateLabel.Dispose();
                noteLastUpdateLabel = null;
            }

            if (notesDescriptionLabel != null)
            {
                notesDescriptionLabel.Dispose();
                notesDescriptionLabel = null;
            }

            if (notesLastUpdateValueLabel != null)
            {
                notesLastUpdateValueLabel.Dispose();
                notesLastUpdateValueLabel = null;
            }

            if (notesNoRecordLabel != null)
            {
                notesNoRecordLabel.Dispose();
                notesNoRecordLabel = null;
            }

            if (photosCountLabel != null)
            {
                photosCountLabel.Dispose();
                photosCountLabel = null;
            }

            if (photosScrollView != null)
            {
                photosScrollView.Dispose();
                photosScrollView = null;
            }

            if (photosScrollViewHeightConstraint != null)
            {
                photosScrollViewHeightConstraint.Dispose();
                photosScrollViewHeightConstraint = null;
            }

            if (photosStackView != null)
            {
                photosStackView.Dispose();
                photosStackView = null;
            }
        }
    }
}
