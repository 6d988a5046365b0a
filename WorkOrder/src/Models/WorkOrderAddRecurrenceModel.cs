using System;
using System.Collections.Generic;

namespace WorkOrder.Models
{
    /// <summary>
    /// The schedule sent with a new recurring work order; Frequency selects the weekly or the
    /// monthly fields. Unlike WorkOrderEditRecurrenceModel, RepeatEveryNMonth is sent as text.
    /// </summary>
    public class WorkOrderAddRecurrenceModel
    {
        public int Frequency { get; set; }
        public bool IsSunday { get; set; }
        public bool IsMonday { get; set; }
        public bool IsTuesday { get; set; }
        public bool IsWednesday { get; set; }
        public bool IsThursday { get; set; }
        public bool IsFriday { get; set; }
        public bool IsSaturday { get; set; }
        public int? RepeatEveryNWeek { get; set; }
        public List<int> RepeatEveryMonthOn { get; set; }
        public string RepeatEveryNMonth { get; set; }
        public DateTime? TerminateOn { get; set; }
        public bool IsProcessed { get; set; }
    }
}
