/*
 * Defines an empty helper class whose only member is a constructor.
 */
namespace WorkOrder.Droid.Helpers
{
    class PermissionHelper
    {
        public PermissionHelper()
        {
        }
    }
}
