using WorkOrder.iOS.Helpers;

namespace WorkOrder.iOS.Models
{
    /// <summary>
    /// Only setters are public; values cannot be read outside this class.
    /// </summary>
    public class DropdownModel
    {
        public string Id {private get; set; }
        public string Name {private get; set;}
    }

    public class CategoryDropdownModel
    {
        public string Id { private get; set; }
        public string Name { private get; set; }
        public bool IsUnrentable { private get; set; } = false;
    }


}
