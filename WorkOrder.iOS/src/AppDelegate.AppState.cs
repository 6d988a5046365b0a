using Foundation;
using UIKit;
using WorkOrder.iOS.Helpers;

namespace WorkOrder.iOS
{
	/// <summary>
	/// What the work-order screens read of the app's state.
	/// </summary>
	public partial class AppDelegate
	{
		public static bool IsInternetConnectionAvailable => Reachability.IsInternetConnectionAvailable();

		public static bool hasInternet => Reachability.IsInternetConnectionAvailable();

		/// <summary>
		/// Set while the app was opened by a link to a work order.
		/// </summary>
		public static bool IsFromDeepLink { get; set; }

		/// <summary>
		/// What the link that opened the app carried.
		/// </summary>
		public static NSDictionary Items { get; set; }

		/// <summary>
		/// 1 when the last delete found its sub-task, else 0.
		/// </summary>
		public static int subTaskDeletedIndex { get; set; }

		public bool IsTryAgainClicked { get; set; }

		public string FromScreen { get; set; }

		public static UIViewController GetViewController(string storyboardName, string viewControllerId)
		{
			return UIStoryboard.FromName(storyboardName, null).InstantiateViewController(viewControllerId);
		}

		/// <summary>
		/// Shows the message with an OK button over the screen on top.
		/// </summary>
		public static void ShowErrorAlert(string message)
		{
			UIAlertHelpers.ShowAlertWithOk(Helper.GetTopController(), "", message);
		}
	}
}
