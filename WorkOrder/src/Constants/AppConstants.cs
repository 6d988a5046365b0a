/*
 * Gathers fixed values shared across the app: the JSON content type, key names, button and
 * placeholder texts, messages, date patterns, notification type lists and dropdown lists. Nested
 * enums give numeric codes for activity logs, work order status, priority and category, filters,
 * notification types and recurrence. The status and priority arrays are laid out so that each
 * array index matches the enum's number.
 */
using System.Collections.Generic;

namespace WorkOrder.Constants
{
    public static class AppConstants
    {
        public const string ContentType = "application/json";

        public const string TokenKey = "Token";

        public const string RememberMeKey = "RememberMe";

        public const string PositiveButtonText = "Ok";

        public const string NegativeButtonText = "Cancel";

        public const string FacilityDropdownDefaultValue = "Select Facility";

        public const string UnitDropdownDefaultValue = "Select Unit";

        public const string AssignToDropdownDefaultValue = "Select Assignee";

        public const string FollowUpAssigneeDropdownDefaultValue = "Select Follow Up Assignee";

        public const string CategoryDropdownDefaultValue = "Select Category";

        public const string MandatoryField = "It is a Mandatory Field.";

        public const string TitleRequired = "The title is required.";

        public const string DescriptionRequired = "The description is required.";

        public const string TestKey = "Test";

        public const string InvalidCastExceptionMessage = "Invalid Cast Exception";


        /// <summary>
        /// The names are comma-separated with no spaces, so splitting on ',' gives 11 names. They
        /// are spelled WO..., whereas NotificationTypeValues spells them Wo..., so the two match
        /// only under a case-insensitive comparison.
        /// </summary>
        public const string ClientPersonnalNotificationTypes = "WOAdded,WOAssigneeUpdated,WODeleted,WONotesAdded,WOTitleUpdated,WOStatusUpdated,WOPriorityUpdated,WODescriptionUpdated,WOFacilityUpdated,WOUnitUpdated,VendorAdded";

        /// <summary>
        /// Identical to ClientPersonnalNotificationTypes but held as a separate constant, so
        /// editing one leaves the other as it is.
        /// </summary>
        public const string ClientAdminNotificationTypes = "WOAdded,WOAssigneeUpdated,WODeleted,WONotesAdded,WOTitleUpdated,WOStatusUpdated,WOPriorityUpdated,WODescriptionUpdated,WOFacilityUpdated,WOUnitUpdated,VendorAdded";

        public const string AccountOwnerNotificationTypes = "WOAdded,VendorAdded";

        public const int CompressedImageWidth = 800;

        public const string tryGainButtonText = "Try Again";

        public const string somethingWentWrongText = "Oops, something went wrong!";

        public const string noInternetMessageText = "Seems like you're offline,please check your internet connection";

        public const string weCantRechInternetText = "We can't reach the internet";

        public const string ProfileImageInvalideSize = "Image size should less than or equal to 15 MB";

        /// <summary>
        /// In .NET custom formats the '/' stands for the current culture's date separator, so the
        /// output can show another separator unless the invariant culture is passed.
        /// </summary>
        public const string DueDateFormat = "MM/dd/yyyy";

        /// <summary>
        /// MMM gives the culture's abbreviated month name, and there is no space after the comma.
        /// </summary>
        public const string RecurringDateTImeFormat = "MMM dd,yyyy";

        /// <summary>
        /// Ends with the query parameter url=, so whatever is appended becomes that parameter's
        /// value.
        /// </summary>
        public const string GoogleDriveFileViewerURL = "https://drive.google.com/viewerng/viewer?embedded=true&url=";

        /// <summary>
        /// Index 0 is a placeholder, so each later index equals the matching WorkOrderStatus
        /// number: "In Progress" sits at index 2, and WorkOrderStatus.InProgress is 2.
        /// </summary>
        public static readonly string[] StatusList = { "Select Status", "Not Started", "In Progress", "On Hold", "Closed" };

        /// <summary>
        /// Same layout as StatusList: "High" is at index 3, matching WorkOrderPriority.High = 3.
        /// </summary>
        public static readonly string[] PriorityList = { "Select Priority", "Low", "Medium", "High" };

        public const string WeeklyRecurrenceRepeatEveryValidationMessage = "Repeat frequency is required";

        public const string WeeklyRecurrenceRepeatOnValidationMessage = "Repeat on is required";

        public const string MonthlyRecurrenceRepeatOnValidationMessage = "Repeat day is required";

        public const string MoveOutInspection = "Move out Inspection";

        public const string CustomerComplaint = "Customer Complaint";

        public const string BothNotificationPrefrencesSet = "Email, In App";

        public const string EmailNotificationPrefrencesSet = "Email";

        public const string InAppNotificationPrefrencesSet = "In App";

        public const string NoNotificationPrefrencesSet = "No Notification preferences set";

        public static List<string> SetAsRecurringList = new List<string>()
        {
                "Does not Repeat",
                "Set Custom Recurrence"
        };

        public enum ActivityLogActionTypeEnum
        {
            Insert = 1,
            Update = 2,
            Delete = 3,
            AssignedUserGroups = 4,
            RemovedUserGroups = 5,
            UpdatedUserGroups = 6,
            StatusUpdated = 7
        }

        /// <summary>
        /// Numbered implicitly from 0, so Insert is 0 here but 1 in ActivityLogActionTypeEnum;
        /// casting one enum's number to the other does not keep the name.
        /// </summary>
        public enum ActivityLogActionTypeName
        {
            Insert,
            Update,
            Delete
        }

        public enum ActivityLogEntityType
        {
            WorkOrder,
            Vendor
        }

        public enum ActivityLogFieldName
        {
            /// <summary>
            /// The first fifteen members take 0 through 14, and the aliases below reuse those
            /// numbers without adding new ones. For a number with two names, .NET does not specify
            /// which name ToString returns.
            /// </summary>
            AssignedToName,
            Title,
            WorkOrderStatus,
            WorkOrderPriority,
            WorkOrderCategory,
            Description,
            FacilityId,
            UnitId,
            WorkOrderNote,
            Name,
            VendorType,
            Address,
            Phone,
            Email,
            BankAccount,
            // The names the Android app's activity log gives these fields.
            Assignee = AssignedToName,
            /// <summary>
            /// Priority shares the number of WorkOrderStatus (2), and PriorityLevel shares that of
            /// WorkOrderPriority (3).
            /// </summary>
            Priority = WorkOrderStatus,
            PriorityLevel = WorkOrderPriority,
            ProductCategory = WorkOrderCategory,
            Facility = FacilityId,
            Unit = UnitId,
            AddNote = WorkOrderNote,
            DirectoryName = Name,
            DirectoryType = VendorType,
            Location = Address,
            MainPhoneNumber = Phone,
            AccountNumber = BankAccount
        }

        /// <summary>
        /// Starts at 1, so an unset value of 0 matches no member; the same holds for
        /// WorkOrderPriority and CategoryType.
        /// </summary>
        public enum WorkOrderStatus
        {
            NotStarted = 1,
            InProgress = 2,
            OnHold = 3,
            Closed = 4
        }

        public enum WorkOrderPriority
        {
            Low = 1,
            Medium = 2,
            High = 3,
        }

        public enum CategoryType
        {
            CustomerComplaint = 1,
            MoveOutInspection = 2,
            TenantMovedOut = 3,
            Reminder = 4,
            Other = 5,
            ScheduledPreventativeMaintenance = 6,
        }

        public enum WorkOrderFilters
        {
            StatusFilters,
            PriorityFilters,
            CategoryFilters,
            FacilityFilters,
            UnitFilters,
            AssigneeFilters,
            CreatedByFilters
        }

        /// <summary>
        /// Members are numbered from 0 in order, so inserting one shifts the number of every member
        /// after it.
        /// </summary>
        public enum NotificationTypeValues
        {
            WoAdded,
            WoAssigned,
            WoAssigneeUpdated,
            WoDeleted,
            WoIssueReported,
            WoNotesAdded,
            WoTitleUpdated,
            WoStatusUpdated,
            WoPriorityUpdated,
            WoDescriptionUpdated,
            WoFacilityUpdated,
            WoUnitUpdated,
            WoCategoryUpdated,
            WoCategoryAdded,
            WoCategoryRemoved,
            VendorAdded,
            VendorUpdated,
            VendorDeleted,
            WoSubTaskAdded,
            WoSubTaskEdited,
            WoSubTaskDeleted,
            WoSubTaskClosed,
            Backorder,
            WorkOrderDueDate
        }

        public enum WorkorderRecurringFrequency
        {
            /// <summary>
            /// None is 0, so it is also the default value of a field of this type.
            /// </summary>
            None,
            Daily,
            Weekly,
            Monthly,
            Yearly
        }
    }
}
