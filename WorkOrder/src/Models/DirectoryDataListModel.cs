namespace WorkOrder.Models
{
    /// <summary>
    /// One vendor row of the directory list.
    /// </summary>
    public class DirectoryDataListModel
    {
        public int VendorId { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string CellPhone { get; set; }
    }
}
