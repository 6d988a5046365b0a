/*
 * Label/value pair; both are set at construction and can change later.
 */
namespace WorkOrder.Model
{
    public class SelectItem
    {
        public string Label { get; set; }
        public string Value { get; set; }

        public SelectItem(string label, string value) { Label = label; Value = value; }
    }
}
