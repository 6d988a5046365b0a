/*
 * Holds the user-facing message texts. The top level has permission, connectivity and login
 * notices, confirmation prompts, operation errors and dialog button labels, and the nested
 * ValidationAlert class has the field validation texts. Every member is a const string, so its
 * value is copied into the code that uses it at compile time, and assemblies that reference it
 * must be rebuilt to see an edit.
 */
namespace WorkOrder.Constants
{
    public static class Messages
    {
        #region Permission & Other messages

        /// <summary>
        /// Constants inside the region and after it behave the same; the region only groups them in
        /// the editor.
        /// </summary>
        public const string NotAuthorizedMessage = "Sorry, you are not authorized to perform this operation.";

        public const string DefaultLoadingMessage = "Loading...";

        public const string NoInternetConnectionMessage = "No Internet connection.";

        public const string LoginFailMessage = "Invalid email address or password.";

        public const string NetworkUnreachableMessage = "Server not reachable.";

        public const string DataSyncFailedMessage = "Data Sync Failed.";

        public const string ConfirmationPopupMessage = "The changes made will be lost. Do you want to proceed?";

        public const string MarkAllAsReadConfirmationPopupMessage = "Are you sure you want to mark\u00A0all notifications as read?";

        /// <summary>
        /// The limit of 5 is literal text, so it has to be edited here by hand if the number of
        /// allowed photos changes.
        /// </summary>
        public const string MaxAddPhotoLimitReachedErrorMessage = "Maximum 5 photos can be added.";

        #endregion

        public const string CannotRefreshWorkOrderListMessage = "Refresh failed due to no internet";

        public const string RequiredFieldEmptyOrInvalidErrorMessage = "Fill all the required fields properly.";

        public const string AssigneeAndFollowUpAssigneeSameErrorMessage = "Follower can't be same as the assignee.";

        public const string NoteRequiredMessage = "Note is required.";

        public const string SubtaskRequiredMessage = "Subtask is required.";

        public const string WorkOrderCannotBeDeletedMessage = "Work order cannot be deleted.";

        public const string WorkOrderDetailNullMessage = "Operation cannot be performed. Work order details not loaded successfully.";

        public const string VendorDetailNullMessage = "Operation cannot be performed. Vendor details not loaded successfully.";

        public const string SomethingWentWrong = "Something went wrong, please try again.";

        public const string ImageUploadFailed = "Work order created, some images might not be uploaded.";

        public const string LinkAlreadyUsedMessage = "The link has been already used.";

        public const string ExitTheApplication = "Are you sure you want to exit the application?";

        /// <summary>
        /// CancelKey holds the same text as AppConstants.NegativeButtonText, but the two are
        /// separate constants.
        /// </summary>
        public const string CancelKey = "Cancel";

        public const string YesKey = "Yes";

        public const string FacilityDeactivatedMessage = "Action cannot be performed as facility is deactivated.";

        public const string WorkOrderDeletedMessage = "Work Order has been deleted.";

        public const string VendorDeletedMessage = "Vendor has been deleted.";

        public const string InvalidCurrentPasswordMessage = "Entered current password is wrong. Please enter correct current password.";

        public const string ConfirmDeleteNotificationMessage = "Are you sure you want to delete?";

        /// <summary>
        /// Because this class is nested, its members are reached as Messages.ValidationAlert
        /// followed by the member name.
        /// </summary>
        public static class ValidationAlert
        {
            public const string EmptyEmailMessage = "Email address cannot be empty.";

            public const string InvalidEmailMessage = "Please enter a valid email address.";

            /// <summary>
            /// The 50 is only text; this class sets no length limit itself.
            /// </summary>
            public const string EmailLengthExceedMessage = "Email cannot be more than 50 characters.";

            public const string EmptyPasswordMessage = "Password field can't be empty.";

            public const string EmptyNewPasswordMessage = "New Password field can't be empty.";

            public const string EmptyConfirmPasswordMessage = "Confirm password field can't be empty.";

            /// <summary>
            /// The bounds 8 and 20 are only text here, like the other numeric limits in these
            /// messages.
            /// </summary>
            public const string InvalidPasswordMessage = "Password length should be between 8 to 20 characters.";

            public const string PasswordNotSameMessage = "New Password and Confirm Password doesn't match..!";

            public const string WorkOrderNotesLengthMessage = "Maximum 300 characters are allowed.";

            /// <summary>
            /// The work order texts from here through WorkOrderStatusRequiredMessage start with a
            /// circled x character; the other validation texts do not.
            /// </summary>
            public const string WorkOrderTitleRequiredMessage = "ⓧ The title is required.";

            public const string WorkOrderTitleInvalidMessage = "ⓧ Invalid format.";

            public const string WorkOrderTitleLengthMessage = "ⓧ Maximum 100 characters are allowed.";

            public const string WorkOrderDescriptionRequiredMessage = "ⓧ The description is required.";

            public const string WorkOrderDescriptionInvalidMessage = "ⓧ Invalid format.";

            public const string WorkOrderFacilityRequiredMessage = "ⓧ Facility name is required.";

            public const string WorkOrderUnitRequiredMessage = "ⓧ The unit name is required.";

            public const string WorkOrderPriorityRequiredMessage = "ⓧ Priority is required.";

            public const string WorkOrderStatusRequiredMessage = "ⓧ Status is required.";

            public const string PhoneNumberNotValidMessage = "Phone number is not valid.";

            public const string PreferredTimezoneNotValidMessage = "Time zone is required.";
        }
    }
}
