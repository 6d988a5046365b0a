/*
 * Holds a note for editing. UpdatedOnDateTime yields UpdatedOn, or CreatedOn when that is null,
 * with its kind reset to Unspecified.
 */
using System;

namespace WorkOrder.Models
{
    public class DirectoryGetNotesToEditModel
    {
        public int Id { get; set; }
        public string Note { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public DateTime UpdatedOnDateTime => DateTime.SpecifyKind(UpdatedOn ?? CreatedOn, DateTimeKind.Unspecified);
    }
}
