/*
 * Collects the relative REST paths that the app joins onto one base address. The base comes from
 * the WORKORDER_BASE_URL environment variable. It falls back to the fixed default only when that
 * variable is absent, since ?? replaces null alone. As a static readonly field, the base is read
 * once, when the class is first initialized, so setting the variable later in the same process
 * changes nothing. Every other member is a path string, grouped loosely by area: account, work
 * orders with their sub-tasks, photos and notes, the vendor directory, notifications, email,
 * activity logs and settings.
 */
namespace WorkOrder.Constants
{
    public static class APIConstants
    {
        /// <summary>
        /// Every path below is relative and carries no leading slash, so it must be appended to
        /// this value, which ends in a slash; changing either side's slash produces a doubled or
        /// missing separator. The environment variable WORKORDER_BASE_URL, when set, takes its
        /// place (for example http://127.0.0.1:5080/).
        /// </summary>
        public static readonly string BaseURL = System.Environment.GetEnvironmentVariable("WORKORDER_BASE_URL") ?? "https://workorder-api.example/";
        /// <summary>
        /// LoginURL through ChangePasswordURL spell Account with a capital A, while the profile
        /// paths below use account; each string is kept exactly as written.
        /// </summary>
        public const string LoginURL = "api/Account/token";
        public const string GetUpdatedTokenURL = "api/Account/get-updated-token";
        public const string ForgotPasswordURL = "api/Account/recover";
        public const string ResetPasswordURL = "api/Account/reset";
        public const string ChangePasswordURL = "api/Account/change-password";
        /// <summary>
        /// A path that ends in a slash, such as this one, makes whatever is joined after it a
        /// separate path segment; paths without a trailing slash are complete as written.
        /// </summary>
        public const string GetProfileURL = "api/account/get-detail/";
        public const string UpdateProfileURL = "api/account/update-profile";
        public const string WorkOrderAddURL = "api/WorkOrder/add";
        public const string WorkOrderEditURL = "api/WorkOrder/edit";
        public const string WorkOrderDeleteURL = "api/WorkOrder/delete/";
        public const string WorkOrderAssignedToAllListURL = "api/workOrder/list";
        /// <summary>
        /// Holds the same string as WorkOrderDetailURL, but the two are independent constants, so
        /// editing one does not change the other.
        /// </summary>
        public const string WorkOrderDescriptionURL = "api/workOrder/get-detail/";
        public const string WorkOrderAssignedToMeListURL = "api/workOrder/list-assigned-to-me";
        public const string WorkOrderFacilitiesList = "api/facility/get-select-list-items/";
        public const string WorkOrderUnitsList = "api/unit/get-select-list-items/";
        public const string WorkOrderUnitsForFilterList = "api/unit/get-select-list-items-by-facility-ids";
        public const string WorkOrderCategoriesList = "api/WorkOrder/get-category-select-list-items/";
        public const string FacilityAssignedUsersList = "api/Facility/get-assigned-users-list/";
        public const string FacilityAssignedUsersForFilterList = "api/Facility/get-assigned-users-list-by-facility-ids-multi-select";
        public const string CompanyAssigneesList = "api/account/get-list-by-company-id-with-assigned-to-work-order/";
        public const string CompanyCreatedByList = "api/account/get-users-by-company-id-with-work-order-creators/";
        public const string WorkOrderDetailURL = "api/workOrder/get-detail/";
        /// <summary>
        /// This is only a prefix ending in a slash; it and WorkOrderAddSubTaskURL use the
        /// hyphenated work-order segment rather than workOrder.
        /// </summary>
        public const string WorkOrderGetSubTaskURL = "api/work-order/";
        public const string WorkOrderAddSubTaskURL = "api/work-order/sub-tasks";
        public const string CompanyNameURL = "api/company/get-name-by-id/";
        public const string AddPhotoURL = "api/workOrder/upload-photo";
        public const string UpdatePhotoURL = "api/WorkOrder/upload-work-order-photo/";
        public const string DeletePhotoURL = "api/workOrder/delete-photo/";
        public const string WorkOrderActivityLogURL = "api/workOrder/get-activity-logs/";
        public const string WorkOrderNoteURL = "api/workOrder/get-notes/";
        public const string WorkOrderGetNoteToEditURL = "api/WorkOrder/get-note-for-edit/";
        public const string DirectoryNoteURL = "api/VendorNote/list/";
        /// <summary>
        /// Same path as DirectoryGetNoteForEditURL, again held in a separate constant.
        /// </summary>
        public const string DirectoryGetNoteToEditURL = "api/VendorNote/get-for-edit/";
        public const string DirectoryURL = "api/Vendor/list";
        public const string DirectoryDetailURL = "api/Vendor/get-detail/";

        public const string WorkOrderAddNoteURL = "api/WorkOrder/add-note";
        public const string DirectoryAddNoteURL = "api/VendorNote/add";

        public const string DirectoryGetNoteForEditURL = "api/VendorNote/get-for-edit/";
        /// <summary>
        /// Holds the same path as EditVendorNoteURL.
        /// </summary>
        public const string DirectoryEditNoteURL = "api/VendorNote/edit";
        public const string DirectoryFilterListURL = "api/Vendor/get-type-select-list-items";
        public const string NotificationListURL = "api/Notification/get-for-mobile";
        public const string NotificationCountURL = "api/Notification/get-count-for-mobile";
        public const string TotalNotificationCountURL = "api/Notification/get-total-count-for-mobile";
        public const string NotificationMarkAsReadURL = "api/Notification/mark-as-read/";
        public const string NotificationMarkAllAsReadURL = "api/notification/mark-all-as-read";
        public const string NotificationRemoveAssigneeURL = "api/Notification/remove-assignee/";
        public const string SendSingleEmailURL = "api/email/send-single";
        public const string GetCompanyEmailURL = "api/Company/get-account-owner-detail/";
        public const string GetFacilityEmailURL = "api/Facility/get-property-manager-detail/";
        public const string ReportEmailURL = "api/WorkOrder/report-issue";
        public const string GetWorkOrderSummaryURL = "api/WorkOrder/get-summary/";
        public const string EditVendorNoteURL = "api/VendorNote/edit";
        public const string EditWorkOrderNoteURL = "api/WorkOrder/edit-note";
        public const string ActivityLogsURL = "api/ActivityLog/get-list-for-mobile";
        public const string TotalActivityLogsCountURL = "api/ActivityLog/get-count-for-mobile";
        public const string UploadProfilePhoto = "api/Account/upload-file";
        public const string ChangeNotificationPrefrences = "api/workOrder/set-notifications-preferences";

        public const string GetTimeZonesListURL = "api/timezones";
        public const string ChangeWOStatus = "api/workOrder/update-workorder-status";

        public const string ChangeWOPriority = "api/workOrder/update-priority";

        /// <summary>
        /// Unlike the members above, this and ChangeResetPasswordURL are internal, static and not
        /// readonly. They are visible only inside this assembly and can be reassigned at run time.
        /// They also cannot appear where C# demands a constant, such as a case label or an
        /// attribute argument.
        /// </summary>
        internal static string UserNeedPasswordResetURL = "api/Account/check-is-user-need-password-reset";

        internal static string ChangeResetPasswordURL = "api/Account/reset-password-on-login";
    }
}
