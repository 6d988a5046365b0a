/*
 * Holds one vendor type as an integer key and a value, plus a settable checked flag.
 */
namespace WorkOrder.Models.ServerResponses
{
    public class VendorTypeListModel
    {
        public int Key { get; set; }
        public string Value { get; set; }
        public bool IsChecked { get; set; }
    }
}
