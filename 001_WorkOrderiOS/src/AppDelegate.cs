using System.Runtime.CompilerServices;
using Foundation;
using UIKit;
using WorkOrder.iOS.Helpers;
using WorkOrder.Managers;

namespace WorkOrder.iOS
{
	/// <summary>
	/// The Register name is what the Objective-C runtime uses to find this delegate class.
	/// </summary>
	[Register("AppDelegate")]
	public class AppDelegate : UIApplicationDelegate
	{
		UIWindow window;
		private const string ResetPasswordURL = "app.example/account/reset/";

		/// <summary>
		/// These single shared instances are created once, when the type is first used, and view
		/// controllers reach them through AppDelegate rather than making their own.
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
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
	}
}
