/*
 * Describes a work order recurrence schedule. It holds seven weekday flags, nullable weekly and
 * monthly intervals, a list of month days, start and end dates, a frequency code and a processed
 * flag.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace WorkOrder.Models
{
    public class WorkOrderEditRecurrenceModel
    {
        public int Id { get; set; }
        public int WorkOrderId { get; set; }
        public bool IsSunday { get; set; }
        public bool IsMonday { get; set; }
        public bool IsTuesday { get; set; }
        public bool IsWednesday { get; set; }
        public bool IsThursday { get; set; }
        public bool IsFriday { get; set; }
        public bool IsSaturday { get; set; }
        public int? RepeatEveryNWeek { get; set; }
        /// <summary>
        /// Month days are held as a list, so one schedule can name several days.
        /// </summary>
        public List<int> RepeatEveryMonthOn { get; set; }

        public int? RepeatEveryNMonth { get; set; }
        public DateTime? StartOn { get; set; }
        public DateTime? TerminateOn { get; set; }
        public int Frequency { get; set; }
        public bool IsProcessed { get; set; }
    }
}
