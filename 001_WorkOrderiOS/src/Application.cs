using System.Runtime.CompilerServices;
namespace WorkOrder.iOS {
	/// <summary>
	/// Main has an empty body, so it never starts UIApplication; NoInlining keeps it a separate
	/// method.
	/// </summary>
	public class Application {
		[MethodImpl(MethodImplOptions.NoInlining)]
		static void Main (string[] args)
		{
		}
	}
}
