using WorkOrder.Constants;

namespace WorkOrder.iOS
{
    /// <summary>
    /// Alert texts of the password screens.
    /// </summary>
    public static class ValidationMessagesiOS
    {
        public const string WarningMessage = "Warning";
        public const string EnterValidNewPassword = Messages.ValidationAlert.EmptyNewPasswordMessage;
        public const string EnterValidConfirmPassword = Messages.ValidationAlert.EmptyConfirmPasswordMessage;
        public const string InValidPasswordMessage = "Password should be 8 to 20 characters long and hold an upper-case letter, a lower-case letter and a digit.";
        public const string InValidConfirmPasswordMessage = "Confirm password should be 8 to 20 characters long and hold an upper-case letter, a lower-case letter and a digit.";
        public const string PasswordMismatch = Messages.ValidationAlert.PasswordNotSameMessage;
    }

    /// <summary>
    /// Password lengths, as the core's Validations check them.
    /// </summary>
    public static class PasswordConstraints
    {
        public const int MinimumCharactersForPassword = 8;
        public const int MinimumCharactersForConfirmPassword = 8;
        public const int MaximumCharactersForPassword = 20;
    }

    public static class AppFonts
    {
        public const string RobotoRegular = "Roboto-Regular";
        public const string RobotoBold = "Roboto-Bold";
    }

    public static class RegExpression
    {
        /// <summary>
        /// True when the password holds an upper-case letter, a lower-case letter and a digit.
        /// </summary>
        public static bool ValidatePassworddWithUpperCase(string password)
        {
            return System.Text.RegularExpressions.Regex.IsMatch(password, "^(?=.*[A-Z])(?=.*[a-z])(?=.*[0-9]).+$");
        }
    }
}
