namespace WorkOrder.Droid.Models
{
    /// <summary>
    /// One choice of a drop-down list; the row shows its Name.
    /// </summary>
    public class DropdownModel
    {
        public string Name { get; set; }
    }
}
