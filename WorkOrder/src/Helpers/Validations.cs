/*
 * Checks form input. Login-style checks return bool with the error in an out parameter; work-order
 * and profile checks return the error text directly, with an empty string meaning valid. The
 * hard-coded limits in messages mirror the constants, so changing one means changing both.
 */
using System.Text.RegularExpressions;

namespace WorkOrder.Helpers
{
    public static class Validations
    {
        public const int emailLength = 50;
        const string descriptionRegex = "[a-zA-Z0-9-./_ ]";
        const string phoneNumberRegex = "[0-9+]";
        const int titleLength = 100;

        public static bool TryValidateEmail(string emailAddress, out string message)
        {
            var regex = new Regex("^.+@.+\\..+$");
            if (string.IsNullOrWhiteSpace(emailAddress))
            {
                message = "Email address cannot be empty.";
                return false;
            }
            // Length and pattern are checked on the trimmed address, so surrounding spaces neither
            // count nor fail the match.
            if (emailAddress.Trim().Length > emailLength)
            {
                message = "Email cannot be more than 50 characters.";
                return false;
            }

            if (!regex.IsMatch(emailAddress.Trim()))
            {
                message = "Please enter a valid email address.";
                return false;
            }

            message = string.Empty;
            return true;
        }
        public static bool TryValidatePassword(string password, out string message)
        {
            if (string.IsNullOrWhiteSpace(password))
            {
                message = "Password field can't be empty.";
                return false;
            }

            // Bounds are inclusive (8 and 20 pass) and apply to the untrimmed string, so spaces
            // count.
            if (password.Length < 8 || password.Length > 20)
            {
                message = "Password length should be between 8 to 20 characters.";
                return false;
            }
            message = string.Empty;
            return true;
        }
        /// <summary>
        /// Same rules as TryValidatePassword; only the empty-field message differs.
        /// </summary>
        public static bool TryValidateResetPassword(string password, out string message)
        {
            if (string.IsNullOrWhiteSpace(password))
            {
                message = "New Password field can't be empty.";
                return false;
            }
            if (password.Length < 8 || password.Length > 20)
            {
                message = "Password length should be between 8 to 20 characters.";
                return false;
            }
            message = string.Empty;
            return true;
        }

        public static string TryValidateWorkOrderTitle(string titleTextFieldValue)
        {
            // Only the exact empty string counts as missing; a whitespace-only title passes. This
            // and the checks below compare against string.Empty, unlike
            // TryValidatePreferredTimezone, which also treats null as missing.
            if (titleTextFieldValue == string.Empty)
                return "ⓧ The title is required.";

            // 101 characters fail, 100 pass.
            if (titleTextFieldValue.Length > titleLength)
                return "ⓧ Maximum 100 characters are allowed.";

            return string.Empty;
        }

        public static string TryValidateWorkOrderDescriptionNotes(string notesTextFieldValue)
        {
            return notesTextFieldValue == string.Empty ? "Fill all the required fields properly." : string.Empty;
        }

        public static string TryValidateWorkOrderDescription(string descriptionTextFieldValue)
        {
            return descriptionTextFieldValue == string.Empty ? "ⓧ The description is required." : string.Empty;
        }

        public static string TryValidateWorkOrderFacility(string titleTextFieldValue)
        {
            return titleTextFieldValue == string.Empty ? "ⓧ Facility name is required." : string.Empty;
        }

        public static string TryValidateWorkOrderUnit(string titleTextFieldValue)
        {
            return titleTextFieldValue == string.Empty ? "ⓧ The unit name is required." : string.Empty;
        }

        public static string TryValidateWorkOrderPriority(string titleTextFieldValue)
        {
            return titleTextFieldValue == string.Empty ? "ⓧ Priority is required." : string.Empty;
        }

        public static string TryValidateWorkOrderStatus(string titleTextFieldValue)
        {
            return titleTextFieldValue == string.Empty ? "ⓧ Status is required." : string.Empty;
        }

        public static string TryValidatePhoneNumber(string phoneNumber)
        {
            // Trimmed length must be 7 to 13, and each character must match [0-9+], since the
            // match count must equal the length. "12345678" passes; "555-1234" has 7 matches for 8
            // characters and fails.
            return phoneNumber.Trim().Length < 7 
                || phoneNumber.Trim().Length > 13
                || Regex.Matches(phoneNumber.Trim(), phoneNumberRegex).Count < phoneNumber.Trim().Length ? "Phone number is not valid." : string.Empty;
        }
        public static string TryValidatePreferredTimezone(string timezone)
        {
            return string.IsNullOrEmpty(timezone) ? "Time zone is required." : string.Empty;
        }
    }

   
}
