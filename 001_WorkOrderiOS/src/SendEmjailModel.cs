using System.Collections.Generic;

namespace WorkOrder.iOS
{
    public class SendEmailModel
    {
        /// <summary>
        /// Null when the screen's WorkOrderId is 0, else the number as text.
        /// </summary>
        public string WorkOrderId { private get; set; }
        public List<RecieverModel> Receivers { private get; set; }
        public string Subject { private get; set; }
        public string Body { private get; set; }
    }

    public class RecieverModel
    {
        public string Id { private get; set; }
        public string Email { private get; set; }
    }
}
