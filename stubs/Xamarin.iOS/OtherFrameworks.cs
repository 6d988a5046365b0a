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
        TransientConnection = 1,
        Reachable = 2,
        ConnectionRequired = 4,
        ConnectionOnTraffic = 8,
        InterventionRequired = 16,
        ConnectionOnDemand = 32,
        IsLocalAddress = 65536,
        IsDirect = 131072,
        IsWWAN = 262144,
        ConnectionAutomatic = 8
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

        public StatusCode GetFlags(out NetworkReachabilityFlags flags)
        {
            TryGetFlags(out flags);
            return StatusCode.OK;
        }

        public StatusCode SetNotification(Notification callback) => StatusCode.OK;

        public bool Schedule() => true;

        public bool Schedule(CoreFoundation.CFRunLoop runLoop, string mode) => true;

        public void Dispose()
        {
        }
    }
}

namespace CoreFoundation
{
    public class CFRunLoop
    {
        public static CFRunLoop Current { get; } = new CFRunLoop();
        public static CFRunLoop Main { get; } = new CFRunLoop();
        public static string ModeDefault => "kCFRunLoopDefaultMode";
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
        Alert = 4,
        CarPlay = 8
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

        public Task<Tuple<bool, NSError>> RequestAuthorizationAsync(UNAuthorizationOptions options) => Task.FromResult(Tuple.Create(true, (NSError)null));
    }
}

namespace MessageUI
{
    public enum MFMailComposeResult
    {
        Cancelled,
        Saved,
        Sent,
        Failed
    }

    public class MFComposeResultEventArgs : EventArgs
    {
        public MFComposeResultEventArgs(MFMailComposeViewController controller, MFMailComposeResult result, NSError error)
        {
            Controller = controller;
            Result = result;
            Error = error;
        }

        public MFMailComposeViewController Controller { get; }
        public MFMailComposeResult Result { get; }
        public NSError Error { get; }
    }

    /// <summary>This device has no mail account: CanSendMail is false, as on a phone without one.</summary>
    public class MFMailComposeViewController : UINavigationController
    {
        public static bool CanSendMail => false;

        public string[] ToRecipients { get; private set; }
        public string Subject { get; private set; }
        public string Body { get; private set; }

        public event EventHandler<MFComposeResultEventArgs> Finished;

        public void SetToRecipients(string[] recipients)
        {
            ToRecipients = recipients;
        }

        public void SetCcRecipients(string[] recipients)
        {
        }

        public void SetSubject(string subject)
        {
            Subject = subject;
        }

        public void SetMessageBody(string body, bool isHtml)
        {
            Body = body;
        }
    }
}

namespace MobileCoreServices
{
    public static class UTType
    {
        public const string Image = "public.image";
        public const string Movie = "public.movie";
        public const string JPEG = "public.jpeg";
        public const string PNG = "public.png";
    }
}
