/*
 * Notification settings for one work order. The two read-receipt flags are nullable and may be
 * absent, while the watcher flags default to false.
 */
namespace WorkOrder.Models
{
    public class SetNotificationPrefrences
    {
        public int WorkOrderId { get; set; }
        public bool? SendReadReceiptEmailNotifications { get; set; }
        public bool? SendReadReceiptInAppNotifications { get; set; }
        public bool SendEmailNotificationsToWatchers { get; set; }
        public bool SendInAppNotificationsToWatchers { get; set; }
    }
}
