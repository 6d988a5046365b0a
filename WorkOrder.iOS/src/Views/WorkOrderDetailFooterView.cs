/*
 * Footer of the work order detail screen. It shows counts of photos, notes and log changes. It
 * raises an event for each of its three buttons. PhotosCount sizes the footer by setting its
 * frame: 550 points with photos and 335 without. StopHigheightConstraint makes the view follow its
 * frame through the autoresizing mask.
 */
namespace WorkOrder.iOS.Views
{
    using System;
    using CoreGraphics;
    using Foundation;
    using Helpers;
    using UIKit;
    using ViewControllers;

    [Register("WorkOrderDetailFooterView")]
    public partial class WorkOrderDetailFooterView : UIView
    {
        /// <summary>
        /// Frame height of the whole footer when at least one photo is shown.
        /// </summary>
        int footerViewHeightWithPhotos = 550;
        /// <summary>
        /// Frame height of the footer when there are no photos.
        /// </summary>
        int footerViewHeight = 335;
        private int _photosCount;

        /// <summary>
        /// Sets the photo strip, footer height and border from the photo count.
        /// </summary>
        public int PhotosCount
        {
            set
            {
                _photosCount = value;
                var photoHeight = 100;

                // Zero or a negative count collapses the photo strip.
                if (value > 0)
                {
                    // 100 for the photo plus 22 for padding and the label gives 122.
                    photosScrollViewHeightConstraint.Constant = photoHeight + 22; // top, bottom paddings and label

                    Frame = new CGRect(Frame.X, Frame.Y, Frame.Width, footerViewHeightWithPhotos);
                    var photosFooterFrame = photosStackView.Frame;
                    // Width is count × 100 plus (count + 1) × 5, so 3 photos give 300 + 20 = 320.
                    photosStackView.Frame = new CGRect(
                        photosFooterFrame.X,
                        photosFooterFrame.Y,
                        value * photoHeight + (value + 1) * 5, // left padding, margins for each image
                        photosFooterFrame.Height);
                    // The content size follows the stack's frame so the scroll view can reach
                    // every photo.
                    photosScrollView.ContentSize = photosStackView.Frame.Size;
                    photosCountLabel.Text = $"{Constants.Photos} ({value})";
                }
                else
                {
                    photosScrollViewHeightConstraint.Constant = 0;
                    Frame = new CGRect(Frame.X, Frame.Y, Frame.Width, footerViewHeight);
                }

                // The border is set again on every count change.
                Layer.MasksToBounds = true;
                Layer.BorderWidth = 1;
                Layer.BorderColor = UIColor.Black.CGColor;
            }
        }

        public UIStackView PhotoStackView => photosStackView;

        public UIScrollView PhotosScrollView => photosScrollView;

        public UILabel LogNoRecordLabel => logNoRecordLabel;

        public UILabel NotesNoRecordLabel => notesNoRecordLabel;

        public UILabel NoteLastUpdateLabel => noteLastUpdateLabel;

        public UILabel LogsLastUpdate => logsLastUpdateLabel;

        public UILabel NotesLastUpdate => notesLastUpdateValueLabel;

        public UILabel ChangedMadeLabel => changedMadeLabel;

        public UILabel NotesDescriptionLabel => notesDescriptionLabel;

        public event EventHandler LogButtonClicked;

        /// <summary>
        /// The detail screen that shows this footer.
        /// </summary>
        public WorkOrderDetailViewController Delegate { get; set; }

        /// <summary>
        /// Same as setting PhotosCount.
        /// </summary>
        public int NumberOfPhotosAdded
        {
            set => PhotosCount = value;
        }

        public int NumberOfNotes
        {
            set
            {
                // A count of 0 shows the no-record label; the count in parentheses is shown either
                // way.
                notesNoRecordLabel.Hidden = value > 0;
                notesDescriptionLabel.Text = $"{Constants.NotesDescription} ({value})";
            }
        }

        public int NumberOfLogs
        {
            set
            {
                logNoRecordLabel.Hidden = value > 0;
                changedMadeLabel.Text = $"{Constants.ChangesMade} ({value})";
            }
        }

        /// <summary>
        /// The footer is laid out by its frame from now on (PhotosCount sets its height).
        /// </summary>
        public void StopHigheightConstraint()
        {
            // With this on, UIKit turns the frame set by PhotosCount into constraints.
            TranslatesAutoresizingMaskIntoConstraints = true;
        }

        public event EventHandler NoteButtonClicked;

        public event EventHandler AddPhotosButtonClicked;

        public WorkOrderDetailFooterView(IntPtr handle) : base(handle)
        {
        }

        public WorkOrderDetailFooterView() : base()
        {
        }

        public override void AwakeFromNib()
        {
            // Initial texts; the count setters later overwrite the notes and changes labels with a
            // count suffix.
            logNoRecordLabel.Text = Constants.NoActivityLogPresent;
            notesNoRecordLabel.Text = Constants.NoNotesPresent;
            logsLastUpdateLabel.Text = $"Last {Constants.LogUpdated}";
            noteLastUpdateLabel.Text = $"Last {Constants.NoteUpdated}";
            photosCountLabel.Text = Constants.Photos;
            notesDescriptionLabel.Text = Constants.NotesDescription;
            changedMadeLabel.Text = Constants.ChangesMade;
        }

        [Action("AddPhotosButton_TouchUpInside:")]
        void AddPhotosButton_TouchUpInside(NSObject sender)
        {
            // Raised with null event data, so handlers cannot read anything from it.
            AddPhotosButtonClicked?.Invoke(this, null);
        }

        [Action("LogButton_TouchUpInside:")]
        void LogButton_TouchUpInside(NSObject sender)
        {
            LogButtonClicked?.Invoke(this, null);
        }

        [Action("NoteButton_TouchUpInside:")]
        void NoteButton_TouchUpInside(NSObject sender)
        {
            NoteButtonClicked?.Invoke(this, null);
        }
    }
}
