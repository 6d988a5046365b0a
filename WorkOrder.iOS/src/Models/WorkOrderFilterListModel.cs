using System;

namespace WorkOrder.iOS
{
    /// <summary>
    /// One row of the work-order filter: a choice (an id, or a user's id), its colour and whether
    /// it is checked. The first row of each section is its "All ..." row.
    /// </summary>
    public class WorkOrderFilterListModel
    {
        public int? Id { get; set; }
        public string UserId { get; set; }
        public string FilterListName { get; set; }
        public string Color { get; set; }
        public bool IsCheckMarkVisible { get; set; }
        public bool IsResettingElement { get; set; }
        public bool IsResetButtonClicked { get; set; }
        public Action<WorkOrderFilterListModel> OnClick { get; set; }
    }
}
