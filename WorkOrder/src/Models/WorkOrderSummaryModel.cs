/*
 * Compact summary of one work order: location ids and names, company, title, and status and
 * priority as ints. AssignedToId is a Guid? here, while the other work order models hold it as a
 * string.
 */
using System;

namespace WorkOrder.Models
{
    public class WorkOrderSummaryModel
    {
        public int Id { get; set; }
        public int? UnitId { get; set; }
        public string UnitName { get; set; }
        public int FacilityId { get; set; }
        public string FacilityName { get; set; }
        public int CompanyId { get; set; }
        public string CompanyName { get; set; }
        public string Title { get; set; }
        public int WorkOrderStatus { get; set; }
        public int WorkOrderPriority { get; set; }
        public Guid? AssignedToId { get; set; }
    }
}
