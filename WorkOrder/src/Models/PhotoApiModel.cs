namespace WorkOrder.Models
{
    /// <summary>
    /// A photo attached to a work order.
    /// </summary>
    public class PhotoApiModel
    {
        public int Id { get; set; }
        public string FileName { get; set; }
        public string OriginalFileName { get; set; }
        public string FileUrl { get; set; }
    }
}
