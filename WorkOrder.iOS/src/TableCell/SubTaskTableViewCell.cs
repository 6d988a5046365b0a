/*
 * A table cell for one sub-task: it shows the description, unit name and state, and turns taps on
 * its state, edit and delete buttons into events that carry the sub-task id. The id is not kept in
 * a field. It is stored on the card view outlet, and each button action reads it back from there,
 * so the id must be set before a tap or subscribers get whatever the card view holds. The
 * properties are write-only and only push values into the outlets.
 */
using Foundation;
using System;
using UIKit;
using WorkOrder.iOS.Controls;
using WorkOrder.Models.ServerResponses;

namespace WorkOrder.iOS.TableCell
{
    [Register("SubTaskTableViewCell")]
    public partial class SubTaskTableViewCell : UITableViewCell
    {
        #region Events

        /// <summary>
        /// Id of the SubTask
        /// </summary>
        public int SubTaskId
        {
            // Writing this before the outlets are connected dereferences a null subtaskView and
            // throws.
            set => subtaskView.SubtaskId = value;
        }

        /// <summary>
        /// Event for touch up on the Change State button
        /// </summary>
        public event EventHandler<int> SubTaskChangeStateButtonTouchedUpInside;

        /// <summary>
        /// Event for touch up on the Edit button
        /// </summary>
        public event EventHandler<int> EditSubTaskButtonTouchedUpInside;

        /// <summary>
        /// Event for touch up on the Delete button
        /// </summary>
        public event EventHandler<int> DeleteSubTaskButtonTouchedUpInside;

        public string SubTaskDescription
        {
            set => subTaskDescriptionLabel.Text = value;
        }

        public string UnitName
        {
            set => unitNameLabel.Text = value;
        }

        /// <summary>
        /// The check box shows the sub-task's state (Open or Closed).
        /// </summary>
        public SubTaskState State
        {
            // The enum member's name becomes the button title for the Normal state, which UIKit
            // also uses for states with no title of their own, so a value Open shows as "Open".
            set => subtaskChangeStateCheckboxButton.SetTitle(value.ToString(), UIControlState.Normal);
        }

        #endregion

        #region Outlets

        [Outlet]
        private UIButton deleteSubTaskButton { set; get; }

        [Outlet]
        private UIButton editSubTaskButton { set; get; }

        [Outlet]
        private UIButton subtaskChangeStateCheckboxButton { set; get; }

        [Outlet]
        private UILabel subTaskDescriptionLabel { set; get; }

        [Outlet]
        private CardView subtaskView { set; get; }

        [Outlet]
        private UILabel unitNameLabel { set; get; }

        #endregion

        #region Event handlers

        /// <summary>
        /// The selector string must match the action name in the interface file, or the tap no
        /// longer reaches this method.
        /// </summary>
        [Action("SubTaskChangeStateCheckboxButton_TouchUpInside:")]
        void SubTaskChangeStateCheckboxButton_TouchUpInside(NSObject sender)
        {
            var mView = subtaskView;
            // Subscribers get the id the card view holds, and the sender is this cell.
            SubTaskChangeStateButtonTouchedUpInside?.Invoke(this, mView.SubtaskId);
        }

        [Action("EditSubTaskButton_TouchUpInside:")]
        void EditSubTaskButton_TouchUpInside(NSObject sender)
        {
            var mView = subtaskView;
            // With no subscribers the null-conditional call does nothing, so a tap is silently
            // ignored.
            EditSubTaskButtonTouchedUpInside?.Invoke(this, mView.SubtaskId);
        }

        /// <summary>
        /// The selector says DeleteButton while the outlet is deleteSubTaskButton; the interface
        /// file binds to this string as written.
        /// </summary>
        [Action("DeleteButton_TouchUpInside:")]
        void DeleteButton_TouchUpInside(NSObject sender)
        {
            var mView = subtaskView;
            DeleteSubTaskButtonTouchedUpInside?.Invoke(this, mView.SubtaskId);
        }

        #endregion

        /// <summary>
        /// Each outlet is disposed and then nulled, so a second call skips it. After this runs, the
        /// SubTaskId setter and the button actions can no longer use subtaskView.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (deleteSubTaskButton != null)
            {
                deleteSubTaskButton.Dispose();
                deleteSubTaskButton = null;
            }

            if (editSubTaskButton != null)
            {
                editSubTaskButton.Dispose();
                editSubTaskButton = null;
            }

            if (subtaskChangeStateCheckboxButton != null)
            {
                subtaskChangeStateCheckboxButton.Dispose();
                subtaskChangeStateCheckboxButton = null;
            }

            if (subTaskDescriptionLabel != null)
            {
                subTaskDescriptionLabel.Dispose();
                subTaskDescriptionLabel = null;
            }

            if (subtaskView != null)
            {
                subtaskView.Dispose();
                subtaskView = null;
            }

            if (unitNameLabel != null)
            {
                unitNameLabel.Dispose();
                unitNameLabel = null;
            }
        }
    }
}
