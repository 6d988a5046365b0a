/*
 * Holds work order activity history in three types. WorkOrderLog groups several field changes
 * under one author and time, and ActivityDetail is one field change. CompleteActivityLogItem holds
 * one change together with its author and times in a single flat record.
 */
using System;
using System.Collections.Generic;
using WorkOrder.Constants;

namespace WorkOrder.Models
{
    public class WorkOrderLog
    {
        public Guid Id { get; set; }
        public string CreatedByName { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime CurrentDateTime { get; set; }

        public List<ActivityDetail> ActivityDetails { get; set; }
        public string HtmlText { get; set; }

        public AppConstants.ActivityLogActionTypeEnum ActivityType { get; set; }
        /// <summary>
        /// SubTaskId is nullable, so an entry may have no sub-task.
        /// </summary>
        public int? SubTaskId { get; set; }
    }

    public class ActivityDetail
    {
        public string FieldName { get; set; }
        public string OldValue { get; set; }
        public string NewValue { get; set; }
        public string HtmlText { get; set; }
    }

    public class CompleteActivityLogItem
    {
        public string OldValue { get; set; }
        public string NewValue { get; set; }
        public string FieldName { get; set; }
        public string CreatedByName { get; set; }
        public string HtmlText { get; set; }
        public Guid Id { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime CurrentDateTime { get; set; }
    }
}
