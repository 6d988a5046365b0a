/*
 * Declares one method that reports an integer menu-items type.
 */
namespace WorkOrder.Droid.Fragments
{
    public interface IMenuItemsType
    {
        int GetMenuItemsType();
    }
}
