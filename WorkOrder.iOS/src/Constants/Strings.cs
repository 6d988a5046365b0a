/*
 * Holds general alert and password texts. Several are compile-time copies of the core's Messages
 * constants, so those must stay const for this to build.
 */
using WorkOrder.Constants;

namespace WorkOrder.Resources
{
    /// <summary>
    /// Texts the screens show.
    /// </summary>
    public static partial class Strings
    {
        public const string Cancel = Messages.CancelKey;
        public const string PasswordChangedLabel = "Your password has been changed.";
        public const string PasswordNotChangedLabel = Messages.LinkAlreadyUsedMessage;
        public const string NetworkErrorTitle = "Something went wrong";
        public const string GeneralAlertMessage = Messages.SomethingWentWrong;
        /// <summary>
        /// TryAgainLabelText and InternetErrorText share the text "Try Again".
        /// </summary>
        public const string TryAgainLabelText = "Try Again";
        public const string NoInternetTitle = "No internet connection";
        public const string NoInternetMessage = "Whoops! Looks like you’re not connected to the internet. Please check your connection and try again.";
        public const string InternetErrorText = "Try Again";
    }
}
