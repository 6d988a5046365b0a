using WorkOrder.Utils;

namespace RendarenHelper.Abstract
{
    /// <summary>
    /// CPS操作接口
    /// C3_C4复用是同一个SDK
    /// </summary>
    public interface IRendaren
    {
        /// <summary>
        /// 更新状态提示
        /// </summary>
        Func<string, int, int, Task> UpdateProgress { get; set; }
        /// <summary>
        /// Task-publish progress callback that takes one more integer argument than UpdateProgress.
        /// </summary>
        Func<string, int, int, int, Task> PublishUpdateProgress { get; set; }

        #region Read Write Open Save

        /// <summary>
        /// 内容信息读取
        /// </summary>
        void Read(string com);
        /// <summary>
        /// 内容信息写入
        /// </summary>
        void Write(string com);
        /// <summary>
        /// 任务发送
        /// </summary>
        /// <param name="com"></param>
        /// <param name="item"></param>
        /// <param name="publishTaskType"></param>
        /// <param name="operationId"></param>
        void PublishTask(string com, WorkOrder.Model.Spec.C3_TaskMgt item, Spec.C3.PublishTaskType publishTaskType, int operationId);

        /// <summary>
        /// 单步配置写入
        /// </summary>
        void WriteIndividualModel(string com, SerialOperationStreamUtil.SerialStepType step);

        /// <summary>
        /// 单步配置写入
        /// </summary>
        void WriteIndividualModel(string com, List<SerialOperationStreamUtil.SerialStepType> step);

        /// <summary>
        /// 单步配置读取
        /// dataCode:2表示全部
        /// </summary>
        void ReadIndividualModel(string com, SerialOperationStreamUtil.SerialStepType step, int dataCode = 2);
        /// <summary>
        /// 多步配置读取
        /// </summary>
        void ReadPartModel(string com, List<SerialOperationStreamUtil.SerialStepType> step);

        /// <summary>
        /// 握手
        /// </summary>
        /// <returns></returns>
        ZentaRo.Model.Common.ReturnResult Handshake(string com, string pwd);
        /// <summary>
        /// 打开端口
        /// </summary>
        /// <returns></returns>
        bool OpenPort(string port);
        /// <summary>
        /// 关闭端口
        /// </summary>
        /// <returns></returns>
        void ClosePort();
        /// <summary>
        /// 关闭端口
        /// </summary>
        /// <returns></returns>
        void CloseConnectPort();

        /// <summary>
        /// 保存json文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        bool Save(string filePath);
        /// <summary>
        /// 读取json文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        Task<bool> Open(string filePath);

        //下载专用
        /// <summary>
        /// 生成idata.bin文件 [保存]
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        bool GenerateBinFile(string filePath);

        /// <summary>
        /// 读取json文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        bool ReadJsonFile(string filePath);

        /// <summary>
        /// 初始化串口流
        /// </summary>
        void InitSerialOperationStream();

        /// <summary>
        /// 初始化串口下载流
        /// </summary>
        void InitSerialDownloadStream()
        {

        }

        /// <summary>
        /// 获取发送数据起始帧
        /// </summary>
        /// <returns></returns>
        byte GetYmodemSTX()
        {
            return 0x01;
        }

        /// <summary>
        /// 获取每包数据大小
        /// </summary>
        /// <returns></returns>
        int GetYmodemDataSize()
        {
            return 128;
        }

        /// <summary>
        /// 获取发送数据的波特率
        /// </summary>
        /// <returns></returns>
        int GetBaudRate()
        {
            // Matches the baud rate SpecListening sets on the shared port.
            return 115200;
        }

        /// <summary>
        /// 进入下载模式
        /// </summary>
        void GotoDownload(string com, Func<Task> readyToUpdate, Func<string, Task> deviceFeedback)
        {
        }

        /// <summary>
        /// 设备反馈数据
        /// </summary>
        /// <param name="text"></param>
        void SendData(string text)
        {

        }

        #endregion
    }


}
