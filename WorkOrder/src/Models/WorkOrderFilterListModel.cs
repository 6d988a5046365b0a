namespace WorkOrder.Models
{
    /// <summary>
    /// One choice in the work order filters (category, facility, unit, user, status or priority).
    /// </summary>
    public class WorkOrderFilterListModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string LastName { get; set; }
        public bool IsChecked { get; set; }
        public bool IsUnrentable { get; set; }
    }
}
