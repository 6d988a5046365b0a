/*
 * Holds the id and name of the picker item models. Code reads and writes Id, and DropdownModel
 * shows Name as Display.
 */
using WorkOrder.iOS.Helpers;

namespace WorkOrder.iOS.Models
{
    public partial class DropdownModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    public partial class CategoryDropdownModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// This stays false unless a caller sets it.
        /// </summary>
        public bool IsUnrentable { get; set; } = false;
        public string Description { get; set; }
    }


}
