/*
 * Holds the work-order list's texts, the order of the filter's sections and a helper that writes a
 * centred message over a table with no rows. DisplayMessage finds any label it placed before by a
 * fixed tag, removes it, and adds a new label the size of the table's frame. It puts the label on
 * the table's superview, or on the table itself when there is none. HideMessage removes the label
 * from that same place, so repeated calls leave one label at most.
 */
using UIKit;
using WorkOrder.Constants;

namespace WorkOrder.iOS
{
    /// <summary>
    /// Texts of the work-order list and the names of its storyboard.
    /// </summary>
    public static class AppStrings
    {
        public const string NoInterNetConnectionText = Messages.NoInternetConnectionMessage;
        public const string NoRecordsMatch = "No records match your search.";
        public const string NoWorkorderToAllTableText = "There are no work orders.";
        public const string NoWorkorderToMeTableText = "There are no work orders assigned to you.";
        public const string SomethingWentWrong = Messages.SomethingWentWrong;
        public const string TryAgainButtonText = "Try Again";
        public const string WorkOrderStoryboard = "WorkOrder";
        public const string WorkOrderDetailsView = "WorkOrderDetailViewController";
    }

    /// <summary>
    /// The order of the work-order filter's sections.
    /// </summary>
    public enum EnumControllersType
    {
        Priority,
        Status,
        Category,
        Facility,
        Assignees,
        Unit,
        CreatedBy
    }

    /// <summary>
    /// Shows a text where a table has no rows to show.
    /// </summary>
    public static class TableMessageHelper
    {
        const int MessageTag = 4711;

        /// <summary>
        /// The detail goes on a second line only when it is given: ("There are no work orders.",
        /// "") shows one line. A null colour falls back to black.
        /// </summary>
        public static void DisplayMessage(UITableView tableView, string message, string detail = "", UIColor color = null)
        {
            // Clearing first keeps a second call from stacking a label on top of the old one.
            HideMessage(tableView);
            var label = new UILabel(tableView.Frame)
            {
                Text = string.IsNullOrEmpty(detail) ? message : message + "\n" + detail,
                Lines = 0,
                TextAlignment = UITextAlignment.Center,
                TextColor = color ?? UIColor.Black,
                Tag = MessageTag
            };
            (tableView.Superview ?? tableView).AddSubview(label);
        }

        /// <summary>
        /// Does nothing when no label with the tag is there.
        /// </summary>
        public static void HideMessage(UITableView tableView)
        {
            (tableView.Superview ?? tableView).ViewWithTag(MessageTag)?.RemoveFromSuperview();
        }
    }
}
