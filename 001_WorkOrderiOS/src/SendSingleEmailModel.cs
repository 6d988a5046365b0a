namespace WorkOrder.iOS
{
    /// <summary>
    /// Every getter is private, so outside code can only set values.
    /// </summary>
    public class SendSingleEmailModel
    {
        public string SenderName { private get; set; }
        public string SenderEmail { private get; set; }
        public string Receiver { private get; set; }
        public string Subject { private get; set; }
        public string Body { private get; set; }
    }
}
