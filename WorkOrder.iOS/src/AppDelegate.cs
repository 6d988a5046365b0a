/*
 * Builds the launch window and opens the reset-password screen from incoming links. The static
 * managers are created once and shared by the view controllers through AppDelegate. OpenUrl reads
 * window, which FinishedLaunching sets.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Foundation;
using UIKit;
using WorkOrder.Helpers;
using WorkOrder.iOS.Helpers;
using WorkOrder.iOS.ViewControllers;
using WorkOrder.Managers;

namespace WorkOrder.iOS
{
	[Register("AppDelegate")]
	public partial class AppDelegate : UIApplicationDelegate
	{
		UIWindow window;
		/// <summary>
		/// Searched for anywhere in the absolute URL, so the scheme and host in front of it do not
		/// matter.
		/// </summary>
		private const string ResetPasswordURL = "app.example/account/reset/";

		/// <summary>
		/// Static and readonly, so each manager is one instance for the whole app.
		/// </summary>
		public readonly static SharedPreferences SharedPreferences = new SharedPreferences();
		public readonly static LoginManager LoginManager = new LoginManager();
		public readonly static WorkOrderManager WorkOrderManager = new WorkOrderManager();
		public readonly static DirectoryManager DirectoryManager = new DirectoryManager();
		public readonly static NotificationManager NotificationManager = new NotificationManager();
		public readonly static ActivityLogManager ActivityLogManager = new ActivityLogManager();
		public readonly static ProfileManager ProfileManager = new ProfileManager();

		[MethodImpl(MethodImplOptions.NoInlining)]
		public AppDelegate()
		{
		}

		public override UIWindow Window
		{
			get
			{
				return window;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				window = value;
			}
		}

		/// <summary>
		/// Makes the window with Home and the stored token for a user who signed in with Remember me, else with the
		/// login screen in a navigation controller.
		/// </summary>
		public override bool FinishedLaunching(UIApplication application, NSDictionary launchOptions)
		{
			window = new UIWindow(UIScreen.MainScreen.Bounds);
			// Both conditions are needed: RememberMe with an empty stored token still falls
			// through to the login screen.
			if (SharedPreferences.RememberMe && !string.IsNullOrEmpty(SharedPreferences.JwtToken))
			{
				AppSecurity.Token = SharedPreferences.JwtToken;
				window.RootViewController = UIStoryboard.FromName("Main", null).InstantiateViewController("Home");
			}
			else
			{
				var loginViewController = UIStoryboard.FromName("LoginSignupStoryboard", null).InstantiateViewController("LoginViewController");
				// Wrapping login in a navigation controller lets OpenUrl push the reset screen
				// onto it.
				window.RootViewController = new UINavigationController(loginViewController);
			}
			window.MakeKeyAndVisible();
			return true;
		}

		/// <summary>
		/// Opens the reset-password screen for the link the server mails, such as
		/// https://app.example/account/reset/?key=KEY&amp;secret=SECRET.
		/// </summary>
		public override bool OpenUrl(UIApplication app, NSUrl url, NSDictionary options)
		{
			string link = url.AbsoluteString;
			int start = link.IndexOf(ResetPasswordURL);
			if (start < 0)
			{
				return false;
			}

			var values = new Dictionary<string, string>();
			// Example: "...reset/?key=K&secret=S" leaves "?key=K&secret=S", then "key=K&secret=S"
			// after the trim, then "key=K" and "secret=S" after the split.
			foreach (string pair in link.Substring(start + ResetPasswordURL.Length).TrimStart('?').Split('&'))
			{
				// A limit of 2 keeps any later '=' in the value, so "secret=a=b" gives "a=b".
				// Pairs without '=' are skipped, and a repeated key keeps its last value.
				string[] keyValue = pair.Split(new[] { '=' }, 2);
				if (keyValue.Length == 2)
				{
					values[keyValue[0]] = System.Uri.UnescapeDataString(keyValue[1]);
				}
			}
			// Without both values the link is not handled and false is returned.
			if (!values.ContainsKey("key") || !values.ContainsKey("secret"))
			{
				return false;
			}

			var resetPasswordViewController = (ResetPasswordViewController)UIStoryboard.FromName("LoginSignupStoryboard", null).InstantiateViewController("ResetPasswordViewController");
			resetPasswordViewController.Key = values["key"];
			resetPasswordViewController.Secret = values["secret"];
			resetPasswordViewController.IsResetByEmail = false;
			// A navigation root (the login path) gets a push. Any other root, such as Home,
			// presents the screen modally inside its own navigation controller.
			if (window.RootViewController is UINavigationController navigationController)
			{
				navigationController.PushViewController(resetPasswordViewController, true);
			}
			else
			{
				window.RootViewController.PresentViewController(new UINavigationController(resetPasswordViewController), true, null);
			}
			return true;
		}
	}
}
