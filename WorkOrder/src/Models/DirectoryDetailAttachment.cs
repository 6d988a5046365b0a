namespace WorkOrder.Models
{
    /// <summary>
    /// A file attached to a vendor, shown as a thumbnail on the vendor's detail.
    /// </summary>
    public class DirectoryDetailAttachment
    {
        public string AttachmentUrl { get; set; }
        public string AttachmentThumbnailUrl { get; set; }
    }
}
