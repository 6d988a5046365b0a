using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using RendarenHelper.Abstract;
using RendarenHelper.Spec.C3;
using WorkOrder.Model.Spec;

namespace WorkOrder.Core;

/// <summary>
/// Holds one static IRendaren shared by every instance and every static call, so a progress callback set
/// by one caller replaces any other's.
/// </summary>
public class RendarenService
{
    public static IRendaren rendaren { get; set; }
    public static Type type { get; set; }
    public string spec { get; set; } = "C3";

    public RendarenService()
    {
        if (type == null)
        {
            // With the default spec this resolves "RendarenHelper.Spec.C3Rendaren, RendarenHelper". The RendarenHelper
            // assembly must load, or CreateInstance receives null and throws.
            var dynClassType = Type.GetType($"RendarenHelper.Spec.{spec}Rendaren, RendarenHelper");
            // Only the first construction creates the device; later instances reuse it.
            if(rendaren==null)
                rendaren = Activator.CreateInstance(dynClassType) as IRendaren;
        }
    }

    /// <summary>
    /// 打开串口
    /// </summary>
    public static bool OpenPort(string com, string spec)
    {
        // Returns false instead of throwing when no RendarenService has been constructed yet. The com
        // and spec arguments are not used to choose a device.
        return rendaren != null ? rendaren.OpenPort(com) : false;
    }

    /// <summary>
    /// 绑定进度条函数
    /// </summary>
    public static void BindUpdateProgressFunc(string com, string spec, Func<string, int, int, int, Task> progress)
    {
        // Unlike OpenPort and HandShake, this and the following methods dereference rendaren directly,
        // so a RendarenService must have been constructed first.
        rendaren.PublishUpdateProgress = progress;
    }

    /// <summary>
    /// 握手
    /// </summary>
    public static ZentaRo.Model.Common.ReturnResult HandShake(string com, string spec,string pwd="")
    {
        if (rendaren != null)
        {
            return rendaren.Handshake(com,pwd);
        }
        else
        {
            return (new ZentaRo.Model.Common.ReturnResult() { Success = false, Msg = "Fail" });
        }
    }

    
    /// <summary>
    /// 实例化IRendaren
    /// </summary>
    public static IRendaren? NewRendaren(string spec)
    {
        // Builds a separate instance that is not stored in the shared rendaren. It returns null when
        // the spec name does not resolve.
        var dynClassType = Type.GetType($"RendarenHelper.Spec.{spec}Rendaren, RendarenHelper");
        
        if (dynClassType != null)
        {
            var instance = Activator.CreateInstance(dynClassType) as IRendaren;
            // The serial download stream is initialised here only. The constructor path does not
            // do this.
            instance.InitSerialDownloadStream();
            return instance;            
        }
        return default;
    }

    /// <summary>
    /// 写入
    /// </summary>
    public static void Write(string com, string spec, Func<string, int, int, Task> progress)
    {
        // Set the callback before starting, so this operation's progress goes to this caller.
        rendaren.UpdateProgress = progress;
        rendaren.Write(com);
    }
    /// <summary>
    /// 写入
    /// </summary>
    public static void WriteIndividualModel(string com, string spec, Func<string, int, int, Task> progress,WorkOrder.Utils.SerialOperationStreamUtil.SerialStepType step)
    {
        rendaren.UpdateProgress = progress;
        rendaren.WriteIndividualModel(com, step);
    }

    /// <summary>
    /// 写入
    /// </summary>
    public static void WriteIndividualModel(string com, string spec, Func<string, int, int, Task> progress, List<WorkOrder.Utils.SerialOperationStreamUtil.SerialStepType> stepItems)
    {
        rendaren.UpdateProgress = progress;
        rendaren.WriteIndividualModel(com, stepItems);
    }
    /// <summary>
    /// 读取
    /// </summary>
    public static void Read(string com, string spec, Func<string, int, int, Task> progress)
    {
        rendaren.UpdateProgress = progress;
        rendaren.Read(com);
    }
    /// <summary>
    /// 读取
    /// </summary>
    public static void ReadIndividualModel(string com, string spec, Func<string, int, int, Task> progress, WorkOrder.Utils.SerialOperationStreamUtil.SerialStepType step)
    {
        rendaren.UpdateProgress = progress;
        rendaren.ReadIndividualModel(com, step, 2);
    }

    /// <summary>
    /// 读取部分数据
    /// </summary>
    public static void ReadPartModel(string com,string spec,Func<string, int, int, Task> progress,List<WorkOrder.Utils.SerialOperationStreamUtil.SerialStepType> step)
    {
        rendaren.UpdateProgress = progress;
        rendaren.ReadPartModel(com, step);
    }

    /// <summary>
    /// C3特殊作业-发射(传递作业任务id)
    /// </summary>
    public static void PublishTask(string com, string spec,Func<string, int, int, int, Task>  progress, C3_TaskMgt item, PublishTaskType publishTaskType, int OperationId)
    {
        // Publishing reports through the four-int PublishUpdateProgress callback, not
        // UpdateProgress.
        rendaren.PublishUpdateProgress = progress;
        rendaren.PublishTask(com,item, publishTaskType, OperationId);
    }

    /// <summary>
    /// 保存输出
    /// </summary>
    public static bool Save(string filePath, string spec)
    {
        // A null or empty path returns false without touching the device.
        if (!string.IsNullOrEmpty(filePath))
        {
            if (rendaren.Save(filePath))
                return true;
        }
        return false;
    }

    /// <summary>
    /// 打开读取
    /// </summary>
    public static async Task<bool> Open(string filePath, string spec)
    {
        if (!string.IsNullOrEmpty(filePath))
        {
            if (await rendaren.Open(filePath))
                return true;
        }
        return false;
    }

    public static bool ReadJsonFile(string filePath, string spec)
    {
        if (!string.IsNullOrEmpty(filePath))
        {
            var res = rendaren.ReadJsonFile(filePath);
            if (res)
                return true;
        }
        return false;
    }

    public static bool GenerateBinFile(string filePath, string spec)
    {
        if (!string.IsNullOrEmpty(filePath))
        {
            var res = rendaren.GenerateBinFile(filePath);
            if (res)
                return true;
        }
        return false;
    }


    /// <summary>
    /// 发送数据
    /// </summary>
    public static void SendData(string text, string spec)
    {
        rendaren.SendData(text);
    }

    public static void ClosePort(string spec)
    {
        rendaren.CloseConnectPort();
    }
}
