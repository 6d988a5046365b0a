/*
 * Holds paging and filter settings for work order lists. Start and Limit page the results, and
 * single creator and assignee ids sit beside lists of ids. The status and priority filters use
 * AppConstants enums.
 */
using System.Collections.Generic;
using WorkOrder.Constants;
namespace WorkOrder.Models
{
    public class WorkOrderFilterModel
    {
        public int Start { get; set; }
        public int Limit { get; set; }
        public int CompanyId { get; set; }
        public string AssigneeId { get; set; }
        public string CreatorId { get; set; }

        public string FilterKey { get; set; } 
        /// <summary>
        /// The entries are int?, so these lists may carry null values.
        /// </summary>
        public List<int?> FacilityIds { get; set; }
        public List<int?> UnitIds { get; set; }
        public List<string> AssigneeIds { get; set; }
        public List<string> CreatorIds { get; set; }
        public List<AppConstants.WorkOrderStatus> StatusIds { get; set; }
        public List<AppConstants.WorkOrderPriority> PriorityIds { get; set; }
        public List<int?> WorkOrderCategoryIds { get; set; }
    }
}
