using System.Runtime.CompilerServices;
namespace WorkOrder.iOS {
	/// <summary>
	/// Starts UIApplication with AppDelegate; NoInlining keeps it a separate method.
	/// </summary>
	public class Application {
		[MethodImpl(MethodImplOptions.NoInlining)]
		static void Main (string[] args)
		{
			UIKit.UIApplication.Main (args, null, typeof (AppDelegate));
		}
	}
}
