using System;

namespace WorkOrder.Models
{
    /// <summary>
    /// A note on a vendor, as listed.
    /// </summary>
    public class DirectoryGetNotesModel
    {
        public int Id { get; set; }
        public string Note { get; set; }
        public string CreatedByName { get; set; }
        public DateTime CreatedOn { get; set; }
    }
}
