/*
 * Request body for creating a work order. It carries the location, title and description, and
 * priority and status as plain ints. It also holds the assignee and category as id-and-name pairs,
 * notification flags, watchers and photos, and optional recurrence and follow-up details.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using WorkOrder.Constants;

namespace WorkOrder.Models
{
    public class WorkOrderAddApiModel
    {
        /// <summary>
        /// Nullable, unlike FacilityId and CompanyId, which are always sent with a value.
        /// </summary>
        public int? UnitId { get; set; }
        public string UnitName { get; set; }
        public int FacilityId { get; set; }
        public string FacilityName { get; set; }
        public int CompanyId { get; set; }
        public string CompanyName { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public int WorkOrderPriority { get; set; }
        public int WorkOrderStatus { get; set; }
        public string AssignedToId { get; set; }
        public string AssignedToName { get; set; }
        /// <summary>
        /// A string here, whereas WorkOrderDetailModel holds the category id as int?.
        /// </summary>
        public string WorkOrderCategoryId { get; set; }
        public string WorkOrderCategoryName { get; set; }
        public bool CreatedAutomatically { get; set; }
        public DateTime? DueDate { get; set; }
        public bool SendReadReceiptEmailNotifications { get; set; }
        public bool SendReadReceiptInAppNotifications { get; set; }
        public bool SendEmailNotificationsToWatchers { get; set; }
        public bool SendInAppNotificationsToWatchers { get; set; }
        public List<string> WatchersIds { get; set; }
        /// <summary>
        /// Uses SendAddedPhoto items, not the AddPhoto shape with its JSON property names.
        /// </summary>
        public IList<SendAddedPhoto> Photos { get; set; }
        public bool IsRecurring { get; set; }
        public WorkOrderAddRecurrenceModel WorkOrderRecurrence { get; set; } 
        public string FollowUpAssigneeId { get; set; }
        public string FollowUpInstruction { get; set; }
        public string FollowUpAssigneeName { get; set; }
    }
}
