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
        // The same states under the names their readers and writers use; the device reports
        // status n as state n.
        Received = 等待接受任务,
        Accepted = 进行中,
        Completed = 已完成,
        Cancelled = 已关闭,
        Rejected = 拒绝接受,
        终止 = 等待接受任务,
        表示任务被DMO中继进行转发 = 等待接受任务,
        下达成功 = 进行中,
        表示任务被终端设备不支持DMO无法执行该任务 = 进行中,
        未知 = 进行中,
        表示接受任务正在执行任务 = 进行中,
        孤儿下达成功 = 逾期进行中,
        表示DMO中继无法识别请求的ID类型 = 逾期进行中,
        超时上传 = 已完成,
        等待任务响应超时 = 已完成,
        复测中 = 已完成,
        复测失败 = 已关闭,
        待下发 = ReStart,
        下发中 = 发布中,
        中断 = 下发失败,
        任务失败或者执行失败_Err = 下发失败,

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
