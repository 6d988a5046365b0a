/*
 * Carry one e-mail to several recipients: a subject, a body, an optional work order, and the list
 * of recipients.
 */
using System.Collections.Generic;

namespace WorkOrder.iOS
{
    public class SendEmailModel
    {
        /// <summary>
        /// Null when the screen's work order id is 0.
        /// </summary>
        public string WorkOrderId { get; set; }
        public List<RecieverModel> Receivers { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
    }

    public class RecieverModel
    {
        public string Id { get; set; }
        public string Email { get; set; }
    }
}
