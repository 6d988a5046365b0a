/*
 * Groups shared constants in one static class: mostly lookup-key names and page identifiers, plus
 * a loading-dialog text and a few integer codes. Because every member is const, its value is
 * copied into each calling assembly at compile time, so changing one means rebuilding those
 * callers.
 */
namespace WorkOrder.Droid.Helpers

{
    public static class AndroidConstants
    {
        /// <summary>
        /// This is display text rather than a lookup key, unlike most members here.
        /// </summary>
        public const string  DialogLoading = "Loading...";

        public const string JwtTokenKey = "JwtToken";

        public const string RememberMeKey = "RememberMe";

        public const string LoggedInKey = "LoggedIn";

        public const string CompanyIdKey = "CompanyId";

        public const string IsApplicationRunningKey = "IsApplicationRunning";

        public const string CompanyNameKey = "CompanyName";

        public const string CreatorNameKey = "CreatorName";

        public const string IsExecutedKey = "IsExecuted";

        public const string NameIdKey = "NameId";

        /// <summary>
        /// GalleryCode and CameraCode hold different values, so comparing a returned code against
        /// each tells the two cases apart.
        /// </summary>
        public const int GalleryCode = 102;

        public const int CameraCode = 101;

        /// <summary>
        /// This has the same value as CameraCode, so a check against either constant matches the
        /// same code.
        /// </summary>
        public const int Camera = 101;

        /// <summary>
        /// Its string differs from WorkOrderIdKey's, so the two IDs are stored under separate
        /// names.
        /// </summary>
        public const string localWorkOrderIdKey = "localWorkOrderId";

        /// <summary>
        /// This value and those of the next two constants end in Key, unlike most values here, so
        /// lookups must go through the constant and not a retyped name.
        /// </summary>
        public const string DirectoryOrWorkOrderIdKey = "DirectoryOrWorkOrderIdKey";

        public const string DirectoryIdKey = "DirectoryIdKey";

        public const string ChangePasswordFromProfilePageKey = "ChangePasswordFromProfilePageKey";

        public const string PageKey = "PageKey";

        public const string WorkOrderIdKey = "WorkOrderId";

        public const string RolesKey = "Roles";

        public const string CreatedByIdKey = "CreatedById";

        // LOGIN
        public const string LoginPageKey = "LoginPage";

        public const string ShowAlertDialogKey = "ShowAlertDialog";

        // FORGOT PASSWORD
        public const string ForgotPasswordPageKey = "ForgotPasswordPage";

        //Password
        public const string ChangePasswordPageKey = "ChangePasswordPage";


        //PROFILE
        public const string ViewProfilePageKey = "ViewProfilePage";

        public const string EditProfilePageKey = "EditProfilePage";

        public const string ProfilePageKey = "ProfilePage";

        public const string SendMailSavePageKey = "SendMailSavePage";

        public const string SendMailPageKey = "SendMailPage";

        // NOTES
        public const string DetailPageKey = "DetailPage";

        public const string AddNotesPageKey = "AddNotesPage";

        public const string WorkOrderLogsPageKey = "WorkOrderLogsPage";

        public const string EditNotesPageKey = "EditNotesPage";

        public const string DirectoryPageKey = "DirectoryPage";

        public const string WorkOrderPageKey = "WorkOrderPage";

        public const string NoteIdKey = "NoteId";

        public const string NotesDataKey = "NotesData";

        
        //NOTIFICATIONS
        public const string NotificationIdKey = "NotificationId";

        //SUBTASKS

        public const string TimeZoneKey = "TimeZone";

        public const string SubTaskInitialDataKey = "SubTaskInitialData";
    }

}
