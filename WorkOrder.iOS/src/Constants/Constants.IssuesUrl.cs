namespace WorkOrder.iOS
{
    public static partial class Constants
    {
        /// <summary>
        /// Where a category's "url:HELP-n" link opens (the issue HELP-n on the work-order server).
        /// </summary>
        public static readonly string IssuesTabUrl = WorkOrder.Constants.APIConstants.BaseURL + "issues";
    }
}
