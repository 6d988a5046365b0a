namespace RendarenHelper.Spec.C3
{
    /// <summary>
    /// The task action being published. SpecListening reads only CancelTask and NewTask to pick the
    /// progress it reports.
    /// </summary>
    public enum PublishTaskType
    {
        /// <summary>
        /// 新建任务
        /// </summary>
        NewTask,
        /// <summary>
        /// 取消任务
        /// </summary>
        CancelTask,
        /// <summary>
        /// 接受
        /// </summary>
        AcceptTask,
        /// <summary>
        /// 拒绝
        /// </summary>
        RefuseTask,
        /// <summary>
        /// 完成
        /// </summary>
        ComplateTask,

        // The same actions under the names the task list uses; the ordinal goes on the wire.
        Publish = NewTask,
        Cancel = CancelTask
    }



}
