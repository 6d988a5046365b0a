using WorkOrder.Constants;

namespace WorkOrder.Droid.Common
{
    /// <summary>
    /// The work-order states the app names under Common; they are the core's
    /// AppConstants.WorkOrderStatus values.
    /// </summary>
    public static class WorkOrderStatus
    {
        public const AppConstants.WorkOrderStatus Closed = AppConstants.WorkOrderStatus.Closed;
    }
}
