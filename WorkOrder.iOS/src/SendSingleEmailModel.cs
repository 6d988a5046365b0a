/*
 * Carries the sender, the one receiver address, subject and body that SendSingleEmail hands to
 * DirectoryManager.
 */
namespace WorkOrder.iOS
{
    public class SendSingleEmailModel
    {
        public string SenderName { get; set; }
        public string SenderEmail { get; set; }
        public string Receiver { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
    }
}
