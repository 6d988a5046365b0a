/*
 * Declares an empty class; it has no members to call.
 */
namespace WorkOrder.Utils;

public class SortUtil
{
}
