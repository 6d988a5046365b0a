/*
 * Collects the add, edit and recurrence screens' field names, status texts, date formats, layout
 * heights and image names. It also holds small helpers that turn "#RRGGBB" codes into colours and
 * build Helvetica attributed text at size 14.
 */
using System;
using Foundation;
using UIKit;

namespace WorkOrder.iOS
{
    /// <summary>
    /// Texts, field names, colours, fonts and image names of the add, edit and recurrence screens.
    /// </summary>
    public static partial class Constants
    {
        public const string FacilityField = "Facility";
        public const string UnitField = "Unit";
        public const string AssignToField = "Assignee";
        public const string FollowUpAssigneeField = "Follow-up assignee";
        public const string PriorityField = "Priority";
        public const string CategoryField = "Category";
        public const string FacilityIcon = "\xf1ad";
        /// <summary>
        /// CategoryIcon and DefaultCategoryIcon hold the same character.
        /// </summary>
        public const string CategoryIcon = "\xf02c";
        public const string DefaultCategoryIcon = "\xf02c";
        public const int FalseInt = 0;
        public const string EditWorkOrder = "EditWorkOrder";
        public const string SelectLabelId = "0";
        /// <summary>
        /// The status texts do not follow the names: Open shows "Not Started", Cancelled "On Hold"
        /// and Complete "Closed". Addworkorder's texts are the same, so a change here alone leaves
        /// the two apart.
        /// </summary>
        public const string WorkOrderOpenStatus = "Not Started";
        public const string WorkOrderInProgressStatus = "In Progress";
        public const string WorkOrderCompleteStatus = "Closed";
        public const string WorkOrderCancelledStatus = "On Hold";
        /// <summary>
        /// Two-digit month and day and a four-digit year, joined by slashes.
        /// </summary>
        public const string InProgressWorkOrdersFilterDateFormat = "MM/dd/yyyy";
        /// <summary>
        /// Full month name and four-digit year.
        /// </summary>
        public const string MonthYearFormat = "MMMM yyyy";
        /// <summary>
        /// The weekly and monthly recurrence views share the height 120; the terminate view takes
        /// 60.
        /// </summary>
        public static readonly nfloat WeeklyRecurringViewHeight = 120;
        public static readonly nfloat MonthlyRecurringViewHeight = 120;
        public static readonly nfloat TerminateRecurringViewHeight = 60;
        /// <summary>
        /// Black at 40% opacity.
        /// </summary>
        public static readonly UIColor BackgroundColor = UIColor.Black.ColorWithAlpha(0.4f);

        /// <summary>
        /// Each Enable image has a Disable partner. Most partners add "_disabled" to the name, but
        /// the unit and assignee images swap "_dark" for it, so a disabled name can't be made by
        /// appending. EnableSelectedProfileImage has no partner.
        /// </summary>
        public const string EnableDropdownImage = "expand_arrow";
        public const string DisableDropdownImage = "expand_arrow_disabled";
        public const string EnableFacilityImage = "facility_icon";
        public const string DisableFacilityImage = "facility_icon_disabled";
        public const string EnableUnitImage = "unit_filter_icon_dark";
        public const string DisableUnitImage = "unit_filter_icon_disabled";
        public const string EnableAssignedToImage = "assign_to_filter_icon_dark";
        public const string DisableAssignedToImage = "assign_to_filter_icon_disabled";
        public const string EnablePriorityImage = "priority_icon";
        public const string DisablePriorityImage = "priority_icon_disabled";
        public const string EnableStatusImage = "status_icon";
        public const string DisableStatusImage = "status_icon_disabled";
        public const string EnableCategoryImage = "category_icon";
        public const string DisableCategoryImage = "category_icon_disabled";
        public const string EnableRecurringImage = "recurring_icon";
        public const string DisableRecurringImage = "recurring_icon_disabled";
        public const string EnableTextAreaImage = "ins_icon";
        public const string DisableTextAreaImage = "ins_icon_disabled";
        public const string EnableNotification = "notification_icon";
        public const string DisableNotification = "notification_icon_disabled";
        public const string EnableWatchersImage = "watchers_icon";
        public const string DisableWatchersImage = "watchers_icon_disabled";
        public const string EnableSelectedProfileImage = "profile_selected";

        /// <summary>
        /// The texts and colour codes the add screen shows.
        /// </summary>
        public static class Name
        {
            /// <summary>
            /// The texts do not follow the names: AddPhoto shows "Take Photo" and Camera shows "Add
            /// Photo".
            /// </summary>
            public const string AddPhoto = "Take Photo";
            public const string ChoosePhoto = "Choose Photo";
            public const string Camera = "Add Photo";
            public const string Cancel = "Cancel";
            public const string Assignee = "Assignee";
            public const string AssigneeIcon = "\xf007";
            public const string DueDateIcon = "\xf073";
            public const string FollowUp_Assignee = "Follow-up Assignee";
            /// <summary>
            /// Despite its name, this shows "Instructions".
            /// </summary>
            public const string Default_FollowUpAssignee_TextView = "Instructions";
            public const string Priority = "Priority";
            public const string Watchers = "Watchers";
            /// <summary>
            /// The recurrence choices, from none through Custom.
            /// </summary>
            public const string NoRecurrence = "No Recurrence";
            public const string Daily = "Daily";
            public const string Weekday = "Every Weekday";
            public const string Weekly = "Weekly";
            public const string Monthly = "Monthly";
            public const string Yearly = "Yearly";
            public const string Custom = "Custom";
            /// <summary>
            /// Hex codes in the form that Color(string) reads.
            /// </summary>
            public const string GreyColor = "#9E9E9E";
            public const string DisabledIconColor = "#BDBDBD";
        }

        /// <summary>
        /// Colour codes by name.
        /// </summary>
        public static class Colors
        {
            public const string lightGrayishRed = "#E8D5D5";
            public const string prussianBlue = "#003153";
        }

        /// <summary>
        /// The colour of a "#RRGGBB" code.
        /// </summary>
        public static UIColor Color(string hex)
        {
            // A null code gives black, and the "#" is optional because TrimStart drops it only
            // when present. For example, "#003153" becomes 0x003153, so red is 0, green 0x31 (49)
            // and blue 0x53 (83).
            var value = Convert.ToInt32((hex ?? "#000000").TrimStart('#'), 16);
            return UIColor.FromRGB((value >> 16) & 0xFF, (value >> 8) & 0xFF, value & 0xFF);
        }

        /// <summary>
        /// Returns the colour unchanged, so callers can pass either a code or a UIColor to Color.
        /// </summary>
        public static UIColor Color(UIColor color)
        {
            return color;
        }

        public static UIFont GetSafeHelveticaFont(float size)
        {
            // UIFont.FromName returns null when the font is not installed; the system font of the
            // same size then stands in.
            return UIFont.FromName("Helvetica", size) ?? UIFont.SystemFontOfSize(size);
        }

        public static UIStringAttributes HelveticaFont(float size, UIColor color)
        {
            return new UIStringAttributes { Font = GetSafeHelveticaFont(size), ForegroundColor = color };
        }

        public static NSMutableAttributedString GetMutableAttributedString()
        {
            return new NSMutableAttributedString();
        }

        public static NSMutableAttributedString GetWatcherAttributedString(string text, NSMutableAttributedString attributedString, UIColor color)
        {
            // Appends to the given string and returns that same instance, so calls can be chained;
            // the text is Helvetica 14 in the given colour.
            attributedString.Append(new NSAttributedString(text, HelveticaFont(14, color)));
            return attributedString;
        }

        /// <summary>
        /// The placeholder with a mark that the field is required.
        /// </summary>
        public static NSAttributedString GetMandatoryFieldMarkAttributedText(string text)
        {
            // "Category" becomes "Category *" in light-grey Helvetica 14.
            return new NSAttributedString(text + " *", HelveticaFont(14, UIColor.LightGray));
        }
    }
}
