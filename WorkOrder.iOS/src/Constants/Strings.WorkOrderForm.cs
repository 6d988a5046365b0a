/*
 * Holds the add and edit screens' texts, the priority names and the server's numeric status and
 * priority codes. ResourceExtension maps colour names to UIColor values.
 */
namespace WorkOrder.Resources
{
    public static partial class Strings
    {
        public const string AddWorkOrder = "Add Work Order";
        public const string WorkOrderEdit = "Edit Work Order";
        public const string CreateButtonTitle = "Create";
        public const string SaveButtonTitle = "Save";
        /// <summary>
        /// Done and the picker's finish button share the text "Done".
        /// </summary>
        public const string DoneButtonTitle = "Done";
        public const string FinishPickerButtonTitle = "Done";
        public const string NoInternetConnectionSubHeadingLabelText = "No internet connection. Please try again.";
        /// <summary>
        /// The four notification settings, from off through both e-mail and in-app.
        /// </summary>
        public const string NotificationsOffLabel = "Off";
        public const string NotificationsPushLabel = "In-app only";
        public const string NotificationsEmailOnlyLabel = "E-mail only";
        public const string NotificationsOnLabel = "E-mail and in-app";
        public const string PlaceHolderCategory = "Category";
        public const string PlaceholderNotesMessage = "Add a note";
        public const string SelectPlaceholder = "Select";
        public const string TestBoxCanNotBeBlankText = "This field can not be blank";
        public const string TextBoxValidTextMessage = "";
    }

    /// <summary>
    /// The priorities by name.
    /// </summary>
    public static class Priority
    {
        /// <summary>
        /// Critical has a text here and a code in PriorityCodes, but Strings has no Critical
        /// priority text.
        /// </summary>
        public const string LowText = "Low";
        public const string MediumText = "Medium";
        public const string HighText = "High";
        public const string CriticalText = "Critical";
    }

    /// <summary>
    /// Texts of the add and edit screens.
    /// </summary>
    public static class Addworkorder
    {
        public const string NoWatcherText = "No watchers";
        public const string WorkOrderOpenText = "Not Started";
        public const string WorkOrderProgressText = "In Progress";
        public const string WorkOrderCompleteText = "Closed";
        public const string WorkOrderCancelledText = "On Hold";
    }
}

namespace WorkOrder.iOS.Enums
{
    /// <summary>
    /// A work order's status as the server numbers it.
    /// </summary>
    public enum WorkOrderStatusCodes
    {
        /// <summary>
        /// Open (1) pairs with the text "Not Started" and Cancelled (3) with "On Hold", as in
        /// Addworkorder's texts.
        /// </summary>
        Open = 1,
        InProgress = 2,
        Cancelled = 3,
        Complete = 4
    }

    public enum PriorityCodes
    {
        /// <summary>
        /// Numbered 1 to 4 in the order of Priority's texts, Low to Critical.
        /// </summary>
        Low = 1,
        Medium = 2,
        High = 3,
        Critical = 4
    }
}

namespace WorkOrder.iOS
{
    /// <summary>
    /// The app's named colours.
    /// </summary>
    public static class ResourceExtension
    {
        /// <summary>
        /// Returns object, so callers must cast the result. Any other name, null included, falls to
        /// default and gives the border colour.
        /// </summary>
        public static object GetValue(string name)
        {
            switch (name)
            {
                case "PrimaryColor":
                    return Helpers.Colors.BlueButtonColor;
                case "ErrorTextColor":
                    return Helpers.Colors.HighTextColor;
                case "PlaceholderTextColor":
                    return UIKit.UIColor.LightGray;
                case "PrimaryTextColor":
                    return UIKit.UIColor.Black;
                default:
                    return Helpers.Colors.BorderColor;
            }
        }
    }
}
