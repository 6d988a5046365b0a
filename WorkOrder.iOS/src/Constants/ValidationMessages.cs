namespace WorkOrder.iOS
{
    /// <summary>
    /// What the sub-task pop-up says of a missing unit or task.
    /// </summary>
    public static class ValidationMessages
    {
        public const string subtaskUnitRequiredMessage = "The unit is required.";
        public const string subtaskTaskDescriptionRequiredMessage = "The task is required.";
    }

    /// <summary>
    /// Titles of the sub-task pop-up.
    /// </summary>
    public static class WorkOrderResources
    {
        public const string AddEditSubtaskAddSubtaskTitleText = "Add Subtask";
        public const string AddEditSubtaskEditSubtaskTitleText = "Update Subtask";
    }
}
