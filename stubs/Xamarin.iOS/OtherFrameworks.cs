// Stands in for the smaller iOS libraries the app names: SystemConfiguration (network reachability, which answers
// from the device's online switch), UserNotifications (permission is granted), MessageUI (this device has no mail
// account) and MobileCoreServices (type identifiers).
using System;
using System.Threading.Tasks;
using Foundation;
using iOSDevice;
using UIKit;

namespace SystemConfiguration
{
    [Flags]
    public enum NetworkReachabilityFlags : uint
    {
        Reachable = 2,
        ConnectionRequired = 4,
        IsDirect = 131072
    }

    public enum StatusCode
    {
        OK = 0
    }

    public delegate void Notification(NetworkReachabilityFlags flags);

    /// <summary>Reachable (over Wi-Fi) while Phone.Online is on, not reachable while it is off.</summary>
    public class NetworkReachability : IDisposable
    {
        public NetworkReachability(string host)
        {
            Host = host;
        }

        public NetworkReachability(System.Net.IPAddress address)
        {
            Host = address?.ToString();
        }

        public NetworkReachability(System.Net.IPAddress localAddress, System.Net.IPAddress remoteAddress)
        {
            Host = remoteAddress?.ToString();
        }

        public string Host { get; }

        public bool TryGetFlags(out NetworkReachabilityFlags flags)
        {
            flags = Phone.Online ? NetworkReachabilityFlags.Reachable | NetworkReachabilityFlags.IsDirect : 0;
            return true;
        }

        public void Dispose()
        {
        }
    }
}

namespace UserNotifications
{
    [Flags]
    public enum UNAuthorizationOptions : ulong
    {
        None = 0,
        Badge = 1,
        Sound = 2,
        Alert = 4
    }

    public class UNUserNotificationCenter : NSObject
    {
        public static UNUserNotificationCenter Current { get; } = new UNUserNotificationCenter();

        public NSObject Delegate { get; set; }

        /// <summary>The user allows notifications.</summary>
        public void RequestAuthorization(UNAuthorizationOptions options, Action<bool, NSError> completionHandler)
        {
            completionHandler?.Invoke(true, null);
        }
    }
}

namespace MessageUI
{
    public enum MFMailComposeResult
    {
        Cancelled
    }

    public class MFComposeResultEventArgs : EventArgs
    {
        public MFMailComposeResult Result { get; }
        public NSError Error { get; }
    }

    /// <summary>This device has no mail account: CanSendMail is false, as on a phone without one.</summary>
    public class MFMailComposeViewController : UINavigationController
    {
        public string Subject { get; private set; }
        public string Body { get; private set; }

        public event EventHandler<MFComposeResultEventArgs> Finished;
    }
}

namespace MobileCoreServices
{
    public static class UTType
    {
        public static NSString Image { get; } = new NSString("public.image");
    }
}
