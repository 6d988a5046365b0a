/*
 * Holds one sub-task of a work order. State uses the SubTaskState type while Status is a plain
 * int, and IsTaskExpanded is a separate settable flag.
 */
using WorkOrder.Constants;

namespace WorkOrder.Models.ServerResponses
{
    public class WorkOrderSubTask
    {
        public int Id { get; set; }
        public SubTaskState State { get; set; }
        public int Status { get; set; }
        public string Task { get; set; }
        public int UnitId { get; set; }
        public string UnitName { get; set; }
        public int WorkOrderId { get; set; }

        public bool IsTaskExpanded { get; set; }
    }
}
