namespace WorkOrder.Core.Helpers
{
    /// <summary>
    /// The overlays the vendor detail screen keeps while it shows them.
    /// </summary>
    public static class ServiceConstants
    {
        public static WorkOrder.iOS.NoInternetView NoInternetConnectionView { get; set; }
        public static WorkOrder.iOS.SomethingWentWrongView SomethingWentWrongView { get; set; }
    }
}
