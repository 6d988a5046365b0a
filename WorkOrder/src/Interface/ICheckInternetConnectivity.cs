/*
 * Declares one parameterless method that reports connectivity as a bool.
 */
namespace WorkOrder.Interface
{
    public interface ICheckInternetConnectivity
    {
        bool CheckInternetConnection();
    }
}
