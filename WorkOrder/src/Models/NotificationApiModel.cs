/*
 * One notification as a flat record: string ids, type, entity, content and action, a creation time
 * and a read flag.
 */
using System;

namespace WorkOrder.Models
{
    public class NotificationApiModel
    {
        public string Id { get; set; }
        public string NotificationType { get; set; }
        public string EntityId { get; set; }
        public DateTime CreatedOn { get; set; }
        public string Content { get; set; }
        public string Action { get; set; }
        public bool IsRead { get; set; }
    }
}
