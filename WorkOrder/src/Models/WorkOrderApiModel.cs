/*
 * Models returned for work orders: the filters a list was queried with, the full detail of one
 * work order, and a paged list of rows. Status and priority appear as AppConstants enums in the
 * filter model but as plain ints in the detail and row models.
 */
using System;
using System.Collections.Generic;
using WorkOrder.Constants;

namespace WorkOrder.Models
{
    /// <summary>
    /// Echoes the filters applied to a list. The id lists hold int?, so an entry can be null.
    /// </summary>
    public class WorkOrderAppliedFilterResultModel
    {
        public List<AppConstants.WorkOrderStatus> StatusFilters { get; set; }
        public List<AppConstants.WorkOrderPriority> PriorityFilters { get; set; }
        public List<int?> CategoryIdFilters { get; set; }
        public List<int?> FacilityIdFilters { get; set; }
        public List<int?> UnitIdFilters { get; set; }
        /// <summary>
        /// Assignee and creator filters are string ids, unlike the numeric ids above.
        /// </summary>
        public List<string> AssigneeIdFilters { get; set; }
        public List<string> CreatedByIdFilters { get; set; }
    }
    
    /// <summary>
    /// Full view of one work order, including notification flags, watchers, photos, one note, its
    /// activity log and recurrence settings.
    /// </summary>
    public class WorkOrderDetailModel
    {
        public int Id { get; set; }
        public int? UnitId { get; set; }
        public string UnitName { get; set; }
        public int FacilityId { get; set; }
        public string FacilityName { get; set; }
        public string CompanyName { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public string FollowUpAssigneeId { get; set; }
        public string FollowUpAssigneeName { get; set; }
        public string FollowUpInstruction { get; set; }
        /// <summary>
        /// Nullable, so each notification flag may be absent from the response.
        /// </summary>
        public bool? SendReadReceiptEmailNotifications { get; set; }
        public bool? SendReadReceiptInAppNotifications { get; set; }
        public bool? SendEmailNotificationsToWatchers { get; set; }
        public bool? SendInAppNotificationsToWatchers { get; set; }
        /// <summary>
        /// Separate from the Status property below; both are plain ints.
        /// </summary>
        public int WorkOrderStatus { get; set; }
        public int WorkOrderPriority { get; set; }
        public int? WorkOrderCategoryId { get; set; }
        public string WorkOrderCategoryName { get; set; }
        public string AssignedToId { get; set; }
        public string AssignedToName { get; set; }
        public bool CreatedAutomatically { get; set; }
        public string CreatedById { get; set; }
        /// <summary>
        /// Null when no due date is set.
        /// </summary>
        public DateTime? DueDate { get; set; }
        public int Status { get; set; }       
        /// <summary>
        /// Watchers are referenced by string ids, matching WatchersIds in WorkOrderAddApiModel.
        /// </summary>
        public List<string> WatchersIds { get; set; }
        /// <summary>
        /// Photos come back as PhotoApiModel, not the SendAddedPhoto items used when adding.
        /// </summary>
        public List<PhotoApiModel> Photos { get; set; }
        public NoteApiModel Note { get; set; }
        public WorkOrderLog ActivityLog { get; set; }
        public bool IsRecurring { get; set; }
        /// <summary>
        /// Edit-shaped recurrence, whereas adding uses WorkOrderAddRecurrenceModel.
        /// </summary>
        public WorkOrderEditRecurrenceModel WorkOrderRecurrence { get; set; }
        public bool IsUnitImported { get; set; }
        public string StoredgeUnitDetailURL { get; set; }
    }

    /// <summary>
    /// One page of work orders, in the same paged shape as DirectoryApiModel.
    /// </summary>
    public class WorkOrderApiModel
    {
        public string Draw { get; set; }
        public int RecordsTotal { get; set; }
        public int recordsFiltered { get; set; }
        public List<WorkOrderList> Data { get; set; }
        public string Error { get; set; }
    }

    /// <summary>
    /// One work order row. WorkOrderStatus and WorkOrderPriority index AppConstants.StatusList
    /// and PriorityList; ClosedOn is UTC.
    /// </summary>
    public class WorkOrderList
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string FacilityName { get; set; }
        public string UnitName { get; set; }
        public string AssignedToName { get; set; }
        public string CreatedBy { get; set; }
        public int WorkOrderStatus { get; set; }
        public int WorkOrderPriority { get; set; }
        public DateTime? ClosedOn { get; set; }
    }
}
