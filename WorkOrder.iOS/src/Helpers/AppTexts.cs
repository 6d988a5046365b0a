using UIKit;
using WorkOrder.Constants;

namespace WorkOrder.iOS.Helpers
{
    /// <summary>
    /// The server the sign-in screens check for reachability.
    /// </summary>
    public static class ConstantVariables
    {
        public static string Url => Reachability.localWifi;
    }

    /// <summary>
    /// Tags of the views inside the no-internet and something-went-wrong views.
    /// </summary>
    public static class ViewTags
    {
        public const int Error = 1001;
        public const int TryAgain = 1002;
    }

    public static class GlobalSettings
    {
        /// <summary>
        /// The pause before a Try again checks the connection again.
        /// </summary>
        public const int SimulateLongRunningDeviceOperationInMilliseconds = 0;
    }

    /// <summary>
    /// Texts of the sign-in screens.
    /// </summary>
    public static class I18N
    {
        public const string ConfimEmailAddress = Messages.ValidationAlert.EmptyEmailMessage;
        public const string ConfirmPasswordError = Messages.ValidationAlert.EmptyPasswordMessage;
        public const string LoginUnauthorizedError = Messages.LoginFailMessage;
        public const string CheckNetworkConnection = Messages.NoInternetConnectionMessage;
        public const string NoInternetError = "Whoops! Looks like you’re not connected to the internet. Please check your connection and try again.";
        public const string SomethingWentWrong = Messages.SomethingWentWrong;
    }

    public static class WorkOrderColors
    {
        public static readonly UIColor White = UIColor.White;
    }

    /// <summary>
    /// The state a field shows.
    /// </summary>
    public enum Status
    {
        Normal,
        Error
    }
}
