/*
 * Offers one get-only string property, Empty, whose getter returns null.
 */
namespace WorkOrder
{
	class clsEmpty
	{
		public string Empty { get { return null; } }
	}
}
