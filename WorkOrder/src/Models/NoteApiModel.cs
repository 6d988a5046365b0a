using System;

namespace WorkOrder.Models
{
    /// <summary>
    /// A note on a work order, as listed.
    /// </summary>
    public class NoteApiModel
    {
        public int Id { get; set; }
        public string Note { get; set; }
        public string CreatedByName { get; set; }
        public DateTime CreatedOn { get; set; }
    }
}
