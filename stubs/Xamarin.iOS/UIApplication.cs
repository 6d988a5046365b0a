// Stands in for Xamarin.iOS's UIApplication: Main makes the app delegate, calls FinishedLaunching and runs the console
// device on the one UI thread; OpenUrl prints the URL that the phone would hand to another app (tel:, mailto:, https:).
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using iOSDevice;
using ObjCRuntime;

namespace UIKit
{
    public class UIApplication : UIResponder
    {
        public static UIApplication SharedApplication { get; internal set; } = new UIApplication();

        public virtual UIApplicationDelegate Delegate { get; set; }
        public virtual UIWindow KeyWindow { get; internal set; }
        public virtual bool StatusBarHidden { get; set; }

        /// <summary>As in Xamarin.iOS's debug builds: UIKit used off the UI thread throws (the device counts it as a crash).</summary>
        public static bool CheckForIllegalCrossThreadCalls { get; set; } = true;

        public static void EnsureUIThread()
        {
            if (CheckForIllegalCrossThreadCalls && MainLoop.Current.IsRunning && !MainLoop.Current.IsUIThread)
            {
                throw MainLoop.Current.Crashed(new UIKitThreadAccessException());
            }
        }

        /// <summary>Another app would open the URL: the device prints it and keeps it in Phone.OpenedUrls.</summary>
        public virtual bool OpenUrl(NSUrl url)
        {
            if (url == null)
            {
                return false;
            }
            Phone.HandOver(url.AbsoluteString);
            return true;
        }

        public virtual void OpenUrl(NSUrl url, NSDictionary options, Action<bool> completion)
        {
            var opened = OpenUrl(url);
            completion?.Invoke(opened);
        }

        public virtual bool CanOpenUrl(NSUrl url) => url != null && !string.IsNullOrEmpty(url.Scheme);

        /// <summary>The device's user allows notifications, as UNUserNotificationCenter.RequestAuthorization answers.</summary>
        public virtual bool IsRegisteredForRemoteNotifications => true;

        /// <summary>Sent to the first responder: resignFirstResponder ends editing, as the keyboard's hiding does.</summary>
        public virtual bool SendAction(Selector action, NSObject target, NSObject sender, UIEvent forEvent)
        {
            if (action?.Name == "resignFirstResponder")
            {
                Phone.FirstResponder?.ResignFirstResponder();
                return true;
            }
            return false;
        }

        /// <summary>Makes the delegate of that [Register] name and runs the console device until stdin ends or "quit".</summary>
        public static void Main(string[] args, string principalClassName, string delegateClassName)
        {
            DeviceConsole.Run(Loader.FindType(delegateClassName), args, Console.In, Console.Out);
        }

        public static void Main(string[] args, Type principalClass, Type delegateClass)
        {
            DeviceConsole.Run(delegateClass, args, Console.In, Console.Out);
        }

        public static void Main(string[] args)
        {
            Main(args, null, "AppDelegate");
        }
    }

    public class UIKitThreadAccessException : Exception
    {
        public UIKitThreadAccessException() : base("UIKit Consistency error: you are calling a UIKit method that can only be invoked from the UI thread.")
        {
        }
    }

    public class UIEvent : NSObject
    {
    }

    public class UIApplicationDelegate : UIResponder
    {
        public UIApplicationDelegate()
        {
        }

        public UIApplicationDelegate(IntPtr handle) : base(handle)
        {
        }

        public virtual UIWindow Window { get; set; }

        public virtual bool FinishedLaunching(UIApplication application, NSDictionary launchOptions) => true;

        public virtual void FinishedLaunching(UIApplication application)
        {
        }

        public virtual bool WillFinishLaunching(UIApplication application, NSDictionary launchOptions) => true;

        public virtual bool OpenUrl(UIApplication app, NSUrl url, NSDictionary options) => false;

        public virtual bool OpenUrl(UIApplication application, NSUrl url, string sourceApplication, NSObject annotation) => false;

        public virtual bool HandleOpenURL(UIApplication application, NSUrl url) => false;
    }
}
