/*
 * Carries the fields for editing a work order: ids beside their display names, notification
 * switches, watcher ids, photos, and optional recurrence and follow-up details.
 */
using System;
using System.Collections.Generic;

namespace WorkOrder.Models
{
    public class WorkOrderEditApiModel
    {
        public int Id { get; set; }

        /// <summary>
        /// UnitId is nullable, so an order may have no unit, while Facilityid and Companyid are
        /// plain ints that always hold a value.
        /// </summary>
        public int? UnitId { get; set; }
        public string UnitName { get; set; }

        public int Facilityid { get; set; }
        public string Facilityname { get; set; }

        public int Companyid { get; set; }
        public string CompanyName { get; set; }

        public string Title { get; set; }
        public string Description { get; set; }
        public int WorkOrderPriority { get; set; }

        public int WorkOrderStatus { get; set; }

        public string AssignedToId { get; set; }
        public string AssignedToName { get; set; }

        public int? WorkOrderCategoryId { get; set; }
        public string WorkOrderCategoryName { get; set; }

        public bool CreatedAutomatically { get; set; }
        public string CreatedById { get; set; }

        /// <summary>
        /// DueDate starts as null, so an order without a due date needs no explicit assignment.
        /// </summary>
        public DateTime? DueDate { get; set; } = null;

        public bool SendReadReceiptEmailNotifications { get; set; }
        public bool SendReadReceiptInAppNotifications { get; set; }
        public bool SendEmailNotificationsToWatchers { get; set; }
        public bool SendInAppNotificationsToWatchers { get; set; }

        public List<string> WatchersIds { get; set; }

        public IList<SendAddedPhoto> Photos { get; set; }

        public bool IsRecurring { get; set; }
        /// <summary>
        /// IsRecurring is set independently of WorkOrderRecurrence, and the recurrence object may
        /// be null.
        /// </summary>
        public WorkOrderEditRecurrenceModel WorkOrderRecurrence { get; set; }

        public string FollowUpAssigneeId { get; set; }
        public string FollowUpInstruction { get; set; }
    }
}
