namespace WorkOrder.Model.Spec
{
    // 工單主管
    // 管理員
    // 員工
    public enum PermissionLevelEnum
    {
        工单主管 = 0,
        管理员 = 1,
        员工 = 2
    }
    /// <summary>
    /// Values 1 to 8 are the normal task lifecycle; 97 to 99 sit apart as publishing states, so
    /// stored numbers must not be renumbered.
    /// </summary>
    public enum TaskProgressEnum
    {
        等待接受任务 = 1,//Pending
        进行中 = 2,//In progress
        逾期进行中 = 3,//Overdue in progress
        已完成 = 4,//Completed
        逾期完成 = 5,//Overdue completed
        退回任务 = 6,//Back Task
        已关闭 = 7,//Close
        拒绝接受 = 8,//Refuse to Accept

        ReStart = 97,
        下发失败 = 98,
        发布中 = 99
    }
    public class SpecData
    {
    }
}
