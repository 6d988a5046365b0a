namespace WorkOrder.iOS
{
    public static partial class Settings
    {
        /// <summary>
        /// The Key of the vendor-type filter's "All" row; 0 is also the type filter that asks the server for every type.
        /// </summary>
        public const int SelectAllVendorTypeIds = 0;

        /// <summary>
        /// Where a picked photo is kept until it is sent.
        /// </summary>
        public static string DownloadedFilePath => System.IO.Path.Combine(System.IO.Path.GetTempPath(), "WorkOrderiOS");
    }
}
