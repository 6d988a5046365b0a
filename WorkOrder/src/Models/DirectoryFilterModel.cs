using WorkOrder.Constants;

namespace WorkOrder.Models
{
    public class DirectoryFilterModel
    {
        /// <summary>
        /// Start or page index
        /// </summary>
        public int Start { get; set; }
        /// <summary>
        /// no of records to fetch
        /// </summary>
        public int Limit { get; set; }
        /// <summary>
        /// Selected company id
        /// </summary>
        public int CompanyId { get; set; }
        /// <summary>
        /// search key by which to filter results (optional)
        /// </summary>
        public string FilterKey { get; set; }
        /// <summary>
        /// sort column
        /// </summary>
        public string SortBy { get; set; }
        /// <summary>
        /// sort direction
        /// </summary>
        public string SortDir { get; set; }
        /// <summary>
        /// vendor type to fetch
        /// </summary>
        public int VendorTypeId { get; set; }
    }
}
