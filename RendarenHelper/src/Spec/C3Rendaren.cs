/*
 * Drives a device over a serial link. It reads and writes configuration lists as numbered packets,
 * decodes the replies into model objects, publishes and queries task orders in a second frame
 * format, and relays upgrade feedback text. Send methods open the port, build each frame as a hex
 * string closed by a CRC16 and "FF", send it through serial, then poll flags that the receive
 * handlers set when replies arrive. Replies are copied into the Allbytes buffer package by
 * package; after the last one, HandleReciverEvent decodes it into C3_Table and C3_Table2, from
 * which GetAllInfor rebuilds the bytes to write.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using WorkOrder.Utils;
using WorkOrder.Model.Spec;
using static WorkOrder.Utils.SerialOperationStreamUtil;
using BlazorComponent;
using RendarenHelper.Abstract;
using RendarenHelper.Comm;
using RendarenHelper.Spec.C3;
using System.Threading.Tasks;



namespace RendarenHelper.Spec;

/// <summary>
/// The state used here (serial, Allbytes, C3_Table, C3_Table2, C3_StepFinishStatus, isModelBootUp
/// and the progress callbacks) is not declared in this class. Both the send loops and the receive
/// handlers touch it, and that sharing is how a reply reaches the loop waiting for it. Two
/// operations running at once would overwrite each other's package counters and buffer.
/// </summary>
public class C3Rendaren : SpecListening, IRendaren
{

    #region 串口开启
    public void InitSerialOperationStream()
    {

    }
    #endregion

    #region  读写操作
    /// <summary>
    /// Requests every value of SerialStepType, in the ascending order Enum.GetValues returns them.
    /// Distinct drops a repeat when two enum names share one value.
    /// </summary>
    public void Read(string com)
    {
        List<SerialStepType> steps = Enum.GetValues(typeof(SerialStepType)).Cast<SerialStepType>().Distinct().ToList();
        ReadPartModel(com, steps);
    }

    /// <summary>
    /// Passes straight to ReadIndividualModel2 with the default data code of 2.
    /// </summary>
    public void ReadPartModel(string com, List<SerialStepType> serialStepTypes)
    {
        ReadIndividualModel2(com, serialStepTypes);
    }


    public void ReadIndividualModel(string com,SerialStepType step, int dataCode = 2)
    {

    }

    /// <summary>
    /// Reads each step in turn. For every package it sends a request frame and waits for the
    /// receive handler to raise serial.IsFinish when a matching reply arrives. A step that stays
    /// unanswered after five sends ends the whole read with the fail frame, a "Fail" report and the
    /// port closed. Steps already decoded stay in C3_Table2.
    /// </summary>
    public void ReadIndividualModel2(string com, List<SerialStepType> stepItems, int dataCode = 2)
    {
        if (serial.SerialOpen(com))
        {
            // Cleared for the duration of the read; each exit below sets it back to true.
            isModelBootUp = false;

            int currentIndex = 0;
            foreach (SerialStepType item in stepItems)
            {
                currentIndex++;
                // A fresh buffer per step keeps one step's packages apart from the last step's.
                // The receive handlers place package n at offset (n−1)×1024, so 65472 bytes hold
                // 63 full packages plus 960 bytes. A package that would run past the end is not
                // copied.
                Allbytes = new byte[65472];

                serial.packageIndex = 0;
                // Starts at one package. The receive handler overwrites serial.totalpackage with
                // the count in the device's reply, and the loop below re-reads it on each pass. A
                // reply announcing 3 packages therefore makes the loop go on to request packages 1
                // and 2.
                serial.totalpackage = 1;
                serial.serialStatus = SerialStatus.Transfering;

                // Step value as two lowercase hex digits, e.g. 31 becomes "1f" and 3 becomes "03".
                string type = Convert.ToString((int)item, 16).PadLeft(2, '0');
                for (int i = 0; i < serial.totalpackage; i++)
                {

                    serial.packageIndex = i;
                    string str = DataConvertUtil.ASCIItoHEX("RDTP");
                    // Request body: the step, the data code as two hex digits, and the package
                    // index from IntToLEStr. Each pass of the loop therefore asks for the next
                    // package of the same step.
                    string model = $"0800{type}{Convert.ToString(dataCode, 16).PadLeft(2, '0')}00000100{IntToLEStr(serial.packageIndex, 2)}";
                    string pre = str + "0100000000000000" + model;
                    // The CRC is computed over a fixed 22 bytes. That matches pre when IntToLEStr
                    // gives four hex digits: 4 bytes of tag, 8 of header and 10 of body. Changing
                    // the body length means changing this count.
                    string res = pre + CRCUtil.CalculateCRC16(pre,22, 2) + "FF";
                    // 发送数据
                    for (int j = 0; j < 5; j++)
                    {
                        // Each send waits up to 50 polls of 50 ms, 2.5 s. Five sends give up to
                        // 12.5 s per package before the read fails.
                        int countRes = 0;
                        serial.DataSend(res);
                        // 数据接收是线程处理
                        while (!serial.IsFinish && countRes < 50)
                        {
                            Task.Delay(50).Wait();
                            countRes++;
                        }
                        if (serial.IsFinish)
                        {
                            break;
                        }
                    }
                    // 响应超时处理
                    if (!serial.IsFinish)
                    {
                        isModelBootUp = true;
                        SendFailHandle();
                        UpdateProgress?.Invoke("Fail", 0, 0);
                        ClosePort();
                        return;
                    }
                    // Cleared so the next package's wait starts from false instead of seeing this
                    // reply.
                    serial.IsFinish = false;
                }

                // UI处理
                UpdateProgress?.Invoke("Progress", currentIndex, stepItems.Count + 1);

            }

            // 发送成功报文
            SendSuccessHandle();
            isModelBootUp = true;
            // The 900 ms and 100 ms pauses space out the success frame and the two final reports.
            // The caller sees "Progress" at the full count before "Success".
            Task.Delay(900).Wait();
            UpdateProgress?.Invoke("Progress", stepItems.Count + 1, stepItems.Count + 1);

            Task.Delay(100).Wait();
            UpdateProgress?.Invoke("Success", stepItems.Count + 1, stepItems.Count + 1);

            // 释放串口
            ClosePort();

        }
        else
        {
            // The port could not be opened: the flag is restored and "Fail" is reported with zero
            // counts.
            isModelBootUp = true;
            UpdateProgress?.Invoke("Fail", 0, 0);
            ClosePort();
        }
    }

    /// <summary>
    /// Writes the 工服 and 组列表 lists, in that order. 基本配置 is not in this list, so Write sends no time
    /// sync.
    /// </summary>
    public void Write(string com)
    {
        var typeItems = new List<SerialStepType>() { SerialStepType.工服,  SerialStepType.组列表 };
        WriteIndividualModel2(com, typeItems);
    }

    public void WriteIndividualModel(string com, SerialStepType step)
    {
        // Wraps one step in a list for WriteIndividualModel2.
        var stepItems = new List<SerialStepType>() { step };
        WriteIndividualModel2(com, stepItems);
    }

    public void WriteIndividualModel(string com, List<SerialStepType> stepItems)
    {
        WriteIndividualModel2(com, stepItems);
    }


    /// <summary>
    /// 独立操作
    /// </summary>
    /// <param name="com"></param>
    /// <param name="stepItems"></param>
    public void WriteIndividualModel2(string com, List<SerialStepType> stepItems)
    {

        // Writes each step. GetAllInfor builds the step's bytes, which go out in 512-byte
        // packages, and each package waits for the device's acknowledgment through
        // C3_StepFinishStatus. After the steps it sends the time sync (when 基本配置 is in the list)
        // and the success frame. It then waits up to about 5 s for the device's heartbeat frame to
        // set isModelBootUp before reporting "Success".
        if (serial.SerialOpen(com))
        {
            int currentIndex = 0;
            isModelBootUp = false;
            foreach (SerialStepType item in stepItems)
            {
                currentIndex++;
                Allbytes = new byte[65472];
                serial.packageIndex = 0;
                serial.serialStatus = SerialStatus.Downloading;
                string type= Convert.ToString((int)item, 16).PadLeft(2, '0');

                byte[] allbyte = GetAllInfor(item);
                // No payload means the step's data could not be encoded, and the write fails.
                if (allbyte == null)
                {
                    SendFailHandle();
                    UpdateProgress?.Invoke("Fail", 0, 0);
                    ClosePort();
                    return;
                }
                // An empty array means there is nothing to write for this step: no list is stored,
                // or GetAllInfor does not encode that step. The step is skipped with no progress
                // report, but currentIndex has already counted it.
                if (allbyte.Length == 0)
                {
                    continue;
                }
                // 可变数据长度
                int dataLen = 512;
                // 数据按512字节分包
                int totalpackage = (int)Math.Ceiling(Convert.ToDouble(allbyte.Length) / dataLen);
                serial.totalpackage = totalpackage;
                // 第几个
                int currentindex = (int)item;
                for (int i = 0; i < totalpackage; i++)
                {
                    // Reset before each package so an acknowledgment already recorded for the
                    // previous package does not confirm this one.
                    C3_StepFinishStatus[$"{currentindex}_IsFinish"] = false;
                    serial.serialStatus = SerialStatus.Downloading;
                    serial.packageIndex = i;
                    // This local hides the Allbytes field and holds just this package's slice.
                    // Package 3 of the 1701-byte example starts at 3×512 = 1536 and takes the last
                    // 165 bytes.
                    var Allbytes = allbyte.Skip(serial.packageIndex * dataLen).Take(dataLen).ToArray();
                    string str = DataConvertUtil.ASCIItoHEX("RDTP");

                    // Body: a length of the slice plus 6, the step value, a zero byte, this
                    // package's index and the total count, then the slice as hex with its spaces
                    // removed.
                    string model = $"{IntToLEStr((Allbytes.Length + 6), 2)}{DataConvertUtil.Int32ToDoubleStr((int)item, 2)}00{IntToLEStr(serial.packageIndex, 2)}{IntToLEStr(serial.totalpackage, 2)}{DataConvertUtil.ByteToHexStr(Allbytes).Replace(" ", "")}";
                    string pre = str + "0100000000000000" + model;
                    // Unlike the read request, the CRC here spans the whole of pre, pre.Length / 2
                    // bytes, because the body length varies with the slice.
                    string res = pre + CRCUtil.CalculateCRC16(pre, (short)(pre.Length / 2), 2) + "FF";
                    // 发送数据
                    serial.DataSend(res);

                    // The wait polls every 50 ms and resends the same frame at polls 20, 40, 60,
                    // 80 and 100, about once a second. It fails once the count passes 100, about 5
                    // s after the first send.
                    int contTimeOut = 0;
                    bool resFinish = false;
                    //serial.IsFinish 超时出来
                    while (!resFinish)
                    {
                        C3_StepFinishStatus.TryGetValue($"{currentindex}_IsFinish", out bool dat);
                        resFinish = dat;
                        if (contTimeOut > 100)
                        {
                            SendFailHandle();
                            UpdateProgress?.Invoke("Fail", 0, 0);
                            ClosePort();
                            return;
                        }
                        // 20 次未响应，重发一次
                        if (contTimeOut != 0 && contTimeOut % 20 == 0)
                        {
                            serial.DataSend(res);
                        }
                        contTimeOut += 1;
                        Task.Delay(50).Wait();
                    }



                    // A short pause after the acknowledgment before the next package. IsFinish is
                    // cleared because the acknowledgment handler also raises it.
                    Task.Delay(50).Wait();
                    serial.IsFinish = false;
                }

                // Per-step reports use the step count plus 3 as their total. The reports after the
                // loop switch to 100 per step plus 200: for 2 steps, 300/400 and finally 400/400.
                UpdateProgress?.Invoke("Progress", currentIndex, stepItems.Count + 3);

            }

            // Sends only when 基本配置 is among the steps just written.
            SyncTime(stepItems);
            // 写入对时
            Task.Delay(200).Wait();
            // 发送成功报文
            SendSuccessHandle();
            UpdateProgress?.Invoke("Progress", currentIndex * 100 + 100, stepItems.Count * 100 + 200);

            // 等待设备重连
            int contTimeout = 0;
            // Waits for the heartbeat branch of HandleReciverFeedbackEvent to set isModelBootUp.
            // After more than 100 polls (about 5 s) the loop sets the flag itself, so a device
            // that does not answer still ends in "Success". Every tenth poll moves progress on:
            // with 2 steps, from 300/400 by 10 at a time towards 400/400.
            while (!isModelBootUp)
            {
                if (contTimeout > 100)
                {
                    isModelBootUp = true;
                }
                Task.Delay(50).Wait();
                contTimeout++;
                if (contTimeout > 0 && contTimeout % 10 == 0)
                {
                    UpdateProgress?.Invoke("Progress", currentIndex * 100 + 100 + contTimeout, stepItems.Count * 100 + 200);
                }
            }

            UpdateProgress?.Invoke("Progress", currentIndex * 100 + 200, stepItems.Count * 100 + 200);
            Task.Delay(100).Wait();
            UpdateProgress?.Invoke("Success", stepItems.Count * 100 + 200, stepItems.Count * 100 + 200);
            // 释放串口
            ClosePort();

        }
        else
        {
            // The port could not be opened: nothing was sent, and "Fail" is reported with zero
            // counts.
            UpdateProgress?.Invoke("Fail", 0, 0);
            ClosePort();
        }

    }

    /// <summary>
    /// 对时
    /// </summary>
    /// <param name="stepItems"></param>
    private void SyncTime(List<SerialStepType> stepItems)
    {
        // Sets the device clock from the PC's local time. The year goes through IntToLEStr, then
        // month, day, hour, minute and second follow as two uppercase hex digits each; 14:05:30
        // gives "0E051E". Any exception is swallowed, so a failed sync does not stop the write it
        // follows.
        try
        {
            if (stepItems.Contains(SerialStepType.基本配置))
            {
                // 掩码+data code+宏内存的起始地址
                string model = "52445450" + "0100000000000000" + "0d00" + "6400000000" + "01";
                var dateTime = System.DateTime.Now;
                string hexTime = DataConvertUtil.IntToLEStr(dateTime.Year, 2)
                                + dateTime.Month.ToString("X2")
                                + dateTime.Day.ToString("X2")
                                + dateTime.Hour.ToString("X2")
                                + dateTime.Minute.ToString("X2")
                                + dateTime.Second.ToString("X2");
                string pre = model + hexTime;
                // The CRC covers the whole of pre, as in the write frames.
                string res = pre + CRCUtil.CalculateCRC16(pre, (short)(pre.Length / 2), 2) + "FF";
                serial.DataSend(res);
            }
        }
        catch (Exception)
        {

        }
    }

    /// <summary>
    /// Fixed frame telling the device the operation failed. Unlike the other frames, it is a
    /// constant string, not built or checksummed at run time.
    /// </summary>
    public void SendFailHandle()
    {
        serial.DataSend("52445450010000000000000008006d00000001000000072FFF");
    }

    /// <summary>
    /// Fixed frame telling the device a read or write completed; like the fail frame, it is a
    /// constant string.
    /// </summary>
    public void SendSuccessHandle()
    {
        serial.DataSend("52445450010000000000000008006d0000000100010006BFFF");
    }



    /// <summary>
    /// 保存Json
    /// </summary>
    /// <param name="filePath"></param>
    /// <returns></returns>
    public bool Save(string filePath)
    {
        // Writes C3_Table as JSON, which Open reads back; C3_Table2 is not saved. Errors are
        // logged and give false.
        try
        {
            File.WriteAllText(filePath, JsonUtil.ToJson(C3_Table));
            return true;
        }
        catch (Exception ex)
        {
            LogsUtil.Info(ex.ToString());
            return false;
        }

    }

    /// <summary>
    /// 打开Json
    /// </summary>
    /// <param name="filePath"></param>
    /// <returns></returns>
    public Task<bool> Open(string filePath)
    {
        try
        {
            // Reads back what Save writes: the entries of C3_Table, each under its key with the
            // type the program keeps there.
            var saved = JsonUtil.JsonToObj<Dictionary<string, Newtonsoft.Json.Linq.JToken>>(File.ReadAllText(filePath));
            if (saved == null)
            {
                return Task.FromResult(false);
            }
            // Clearing first means keys missing from the file do not survive from the previous
            // C3_Table. C3_Table2 is only overwritten key by key.
            C3_Table.Clear();
            foreach (var entry in saved)
            {
                // Each known key is turned back into the type the rest of the class casts it to; a
                // C3_DevCommGroupData entry becomes the List<C3_DevicesCommGroup> that GetAllInfor
                // reads. An unknown key falls back to object.
                C3_Table[entry.Key] = entry.Key switch
                {
                    nameof(C3Enum.C3_DevDisposeData) or nameof(C3Enum.C3_DevCommGroupData) => entry.Value.ToObject<List<C3_DevicesCommGroup>>(),
                    nameof(C3Enum.C3_GroupDisposeData) or nameof(C3Enum.C3_DevGroupData) => entry.Value.ToObject<List<C3_DevicesGroup>>(),
                    nameof(C3Enum.C3_DevDataItem) => entry.Value.ToObject<C3_DevicesCommGroup>(),
                    nameof(C3Enum.C3_BasicInfo) => entry.Value.ToObject<C3_BasicInfo>(),
                    nameof(C3Enum.C3_FixedInfo) => entry.Value.ToObject<C3_FixedInfo>(),
                    "C3_TaskMgtDisposeData" => entry.Value.ToObject<C3_TaskMgt>(),
                    _ => entry.Value.ToObject<object>()
                };
                // The pages read the same entries from C3_Table2.
                C3_Table2[entry.Key] = C3_Table[entry.Key];
            }
            // Info reads the basic info: the saved PTT id, with the group and name of the saved
            // device of that id, as the device page fills it.
            var pttId = C3_Table[nameof(C3Enum.C3_BasicInfo_PTTID)] as string;
            // device is null when no saved device has that PTT id, which leaves GroupID and
            // EquipmentName null in the basic info below.
            var device = (C3_Table[nameof(C3Enum.C3_DevCommGroupData)] as List<C3_DevicesCommGroup>)?.FirstOrDefault(d => d.PTTID == pttId);
            // Without a saved PTT id, the basic info in C3_Table2 is left as it was.
            if (!string.IsNullOrEmpty(pttId))
            {
                C3_Table2[nameof(C3Enum.C3_BasicInfo)] = new C3_BasicInfo { PTTID = pttId, GroupID = device?.GroupID, EquipmentName = device?.EquipmentName };
            }
            // The file is read synchronously and the result wrapped in a completed Task.
            return Task.FromResult(true);
        }
        catch (Exception ex)
        {
            LogsUtil.Info(ex.ToString());
            return Task.FromResult(false);
        }

    }


    private bool GetCommissioningData()
    {
        try
        {
            return true;
        }
        catch
        {
            return false;
        }
    }


    private bool CreateBinFile()
    {
        try
        {
            return false;
        }
        catch (Exception ex)
        {
            LogsUtil.Info(ex.ToString());
            return false;
        }
    }

    private void InitFactoryData()
    {

    }

    public bool GenerateBinFile(string filePath)
    {
        try
        {
            // Writes the Allbytes buffer to the file only when CreateBinFile returns true;
            // otherwise it returns false without opening the file.
            if (CreateBinFile())
            {
                using (FileStream fs = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.Write))
                {
                    fs.Write(Allbytes, 0, Allbytes.Length);
                    fs.Close();
                }
                return true;
            }
            else
            {
                return false;
            }

        }
        catch (Exception ex)
        {
            LogsUtil.Info(ex.ToString());
            return false;
        }
    }

    public bool ReadJsonFile(string filePath)
    {
        try
        {
            return true;
        }
        catch (Exception ex)
        {
            LogsUtil.Info(ex.ToString());
            return false;
        }

    }

    #endregion

    #region  页面绑定转数据处理

    public C3_Channel GetValueIndex(C3_Channel channel)
    {
        return channel;
    }

    public C3_Channel SetValueIndex(C3_Channel channel)
    {
        return channel;
    }

    /// <summary>
    /// Maps one numbering to another: 1–3 stay as they are, 5→4, 15→5, 20→6, 21→7, 28→8, 29→9 and
    /// 30→10, while 31 and 32 swap order as 12 and 11. Any other value gives 0.
    /// </summary>
    public int GetSkCode(int num)
    {
        switch (num)
        {
            case 1:
                return 1;
            case 2:
                return 2;
            case 3:
                return 3;
            case 5:
                return 4;
            case 15:
                return 5;
            case 20:
                return 6;
            case 21:
                return 7;
            case 28:
                return 8;
            case 29:
                return 9;
            case 30:
                return 10;
            case 31:
                return 12;
            case 32:
                return 11;

            default:
                return 0;
        }
    }

    /// <summary>
    /// Inverse of GetSkCode: SetSkCode(GetSkCode(x)) returns x for each mapped x, e.g. 31→12→31. 0
    /// and unmapped values give 0.
    /// </summary>
    public int SetSkCode(int num)
    {
        switch (num)
        {
            case 1:
                return 1;
            case 2:
                return 2;
            case 3:
                return 3;
            case 4:
                return 5;
            case 5:
                return 15;
            case 6:
                return 20;
            case 7:
                return 21;
            case 8:
                return 28;
            case 9:
                return 29;
            case 10:
                return 30;
            case 11:
                return 32;
            case 12:
                return 31;
            default:
                return 0;
        }
    }

    #endregion

    #region 串口
    /// <summary>
    /// Dispatches each received frame on bytes 14 and 15. Branches with byte 15 = 0x03 carry list
    /// data and copy it into Allbytes. Branches with byte 15 = 0x01 and code 31, 44 or 45 mark a
    /// written package as acknowledged. A frame of 25 bytes or more matching one of the heartbeat
    /// patterns sets isModelBootUp. A frame too short for the indexes read throws, and the
    /// exception is only logged.
    /// </summary>
    public override async Task HandleReciverFeedbackEvent(byte[] e)
    {
        try
        {
            byte[] byteData = e.ToArray();

             //write操作应答，是一个包应答
            if (byteData[14] == 0x01 && byteData[15] == 0x03)
            {
                serial.IsFinish = true;
                // The package index is little-endian in bytes 16–17 and the total in bytes 18–19.
                // Adding 1 makes the index 1-based, so package 0 lands at offset 0 and package 2
                // at offset 2048.
                serial.packageIndex = byteData[16] + byteData[17] * 256;
                serial.totalpackage = byteData[18] + byteData[19] * 256;
                serial.packageIndex += 1;
                var len = byteData.Length;
                // The payload runs from byte 20 and leaves out the last 3 bytes, matching the two
                // CRC bytes and the "FF" that close the frames this class sends. A 1047-byte frame
                // carries 1024 bytes.
                var signalbytes = byteData.Skip(20).Take(len - 23).ToArray();
                LogsUtil.Info("接收数据"+ DataConvertUtil.ByteToHexStr(signalbytes));
                // Copied only when the payload is 1 to 1024 bytes and fits the room left after its
                // offset. Otherwise the data is dropped, but the index and total are still taken
                // from the frame.
                if (signalbytes.Length > 0 && signalbytes.Length <= 1024 && signalbytes.Length <= Allbytes.Length - (serial.packageIndex - 1) * 1024)
                {
                    signalbytes.CopyTo(Allbytes, (serial.packageIndex - 1) * 1024);
                    LogsUtil.Info($"接收数据包数序号{serial.packageIndex}");
                }
                // On the last package (index now equal to total), the status goes idle and the
                // buffer is decoded.
                if (Allbytes != null && serial.packageIndex == serial.totalpackage)
                {
                    serial.serialStatus = SerialStatus.Idle;
                    HandleReciverEvent();
                }
            }
            // 读操作响应
            else if (byteData[14] == 0x00 && byteData[15] == 0x01)
            {
                // Reply to a read request: only the feedback status changes.
                serial.serialFeedbackStatus = SerialFeedbackStatus.Idle;
            }

            // 按产品定义通道属性
            else if (byteData[14] == 31 && byteData[15] == 0x03)
            {
                // A frame failing the CRC check is ignored entirely. IsFinish stays false, so the
                // read loop sends the request again.
                var crc = RDTP_PageDataCrc16Ver(byteData);
                if (!crc)
                {
                    return;
                }
                serial.packageIndex = byteData[16] + byteData[17] * 256;
                serial.totalpackage = byteData[18] + byteData[19] * 256;
                serial.packageIndex += 1;
                var len = byteData.Length;
                var signalbytes = byteData.Skip(20).Take(len - 23).ToArray();
                LogsUtil.Info("【联系人列表】_接收数据"+DataConvertUtil.ByteToHexStr(signalbytes));
                if (signalbytes.Length > 0 && signalbytes.Length <= 1024 && signalbytes.Length <= Allbytes.Length - (serial.packageIndex - 1) * 1024)
                {
                    signalbytes.CopyTo(Allbytes, (serial.packageIndex - 1) * 1024);
                    LogsUtil.Info($"【联系人列表】_接收数据包数序号{serial.packageIndex}");
                }
                if (Allbytes != null && serial.packageIndex == serial.totalpackage)
                {
                    serial.serialStatus = SerialStatus.Idle;
                    HandleReciverEvent(SerialStepType.工服);
                }              
              // Raised here after the copy and the decoding above, so the read loop moves on with
              // this step already stored.
              serial.IsFinish = true;
            }
            else if (byteData[14] == 45 && byteData[15] == 0x03)
            {
                var crc = RDTP_PageDataCrc16Ver(byteData);
                if (!crc)
                {
                    return;
                }
                serial.IsFinish = true;
                serial.packageIndex = byteData[16] + byteData[17] * 256;
                serial.totalpackage = byteData[18] + byteData[19] * 256;
                serial.packageIndex += 1;
                var len = byteData.Length;
                var signalbytes = byteData.Skip(20).Take(len - 23).ToArray();
                LogsUtil.Info("【联系组列表】_接收数据" + DataConvertUtil.ByteToHexStr(signalbytes));
                if (signalbytes.Length > 0 && signalbytes.Length <= 1024 && signalbytes.Length <= Allbytes.Length - (serial.packageIndex - 1) * 1024)
                {
                    signalbytes.CopyTo(Allbytes, (serial.packageIndex - 1) * 1024);
                    LogsUtil.Info($"【联系组列表】_接收数据包数序号{serial.packageIndex}");
                }
                if (Allbytes != null && serial.packageIndex == serial.totalpackage)
                {
                    serial.serialStatus = SerialStatus.Idle;
                    HandleReciverEvent(SerialStepType.组列表);
                }
            }
            else if (byteData[14] == 44 && byteData[15] == 0x03)
            {
                var crc = RDTP_PageDataCrc16Ver(byteData);
                if (!crc)
                {
                    return;
                }
                serial.IsFinish = true;
                serial.packageIndex = byteData[16] + byteData[17] * 256;
                serial.totalpackage = byteData[18] + byteData[19] * 256;
                serial.packageIndex += 1;
                var len = byteData.Length;
                var signalbytes = byteData.Skip(20).Take(len - 23).ToArray();
                if (signalbytes.Length > 0 && signalbytes.Length <= 1024 && signalbytes.Length <= Allbytes.Length - (serial.packageIndex - 1) * 1024)
                {
                    signalbytes.CopyTo(Allbytes, (serial.packageIndex - 1) * 1024);
                    LogsUtil.Info($"【基本信息】_接收数据包数序号{serial.packageIndex}");
                    LogsUtil.Info("【基本信息】_接收数据" + DataConvertUtil.ByteToHexStr(signalbytes));
                }
                if (Allbytes != null && serial.packageIndex == serial.totalpackage)
                {
                    serial.serialStatus = SerialStatus.Idle;
                    // Same package handling as the branches above; a completed buffer is decoded
                    // as 基本配置.
                    HandleReciverEvent(SerialStepType.基本配置);
                }
            }
            else if (byteData[14] == 3 && byteData[15] == 0x03)
            {
                var crc = RDTP_PageDataCrc16Ver(byteData);
                if (!crc)
                {
                    return;
                }
                serial.IsFinish = true;
                serial.packageIndex = byteData[16] + byteData[17] * 256;
                serial.totalpackage = byteData[18] + byteData[19] * 256;
                serial.packageIndex += 1;
                var len = byteData.Length;
                var signalbytes = byteData.Skip(20).Take(len - 23).ToArray();
                if (signalbytes.Length > 0 && signalbytes.Length <= 1024 && signalbytes.Length <= Allbytes.Length - (serial.packageIndex - 1) * 1024)
                {
                    signalbytes.CopyTo(Allbytes, (serial.packageIndex - 1) * 1024);
                    LogsUtil.Info($"【固定信息】_接收数据包数序号{serial.packageIndex}");
                    LogsUtil.Info("【固定信息】_接收数据" + DataConvertUtil.ByteToHexStr(signalbytes));
                }
                if (Allbytes != null && serial.packageIndex == serial.totalpackage)
                {
                    serial.serialStatus = SerialStatus.Idle;
                    // Same package handling again; a completed buffer is decoded as 固定信息.
                    HandleReciverEvent(SerialStepType.固定信息);
                }

            }
        
            // 按产品定义修改通道属性
            else if (byteData[14] == 31 && byteData[15] == 0x01)
            {
                // 组内设置成功后5-20ms会向终端发送3次点名警告
                Task.Delay(200).Wait();

                serial.IsFinish = true;
                // The flag key is built from byte 14: 45 gives "45_IsFinish", the key the write
                // loop for step value 45 is polling.
                int currrentcode = byteData[14];
                C3_StepFinishStatus[$"{currrentcode}_IsFinish"] = true;
                serial.serialStatus = SerialStatus.Success;
            }
            else if (byteData[14] == 45 && byteData[15] == 0x01)
            {
                // 组内设置成功后5-20ms会向终端发送3次点名警告
                Task.Delay(200).Wait();
                serial.IsFinish = true;
                int currrentcode = byteData[14];
                C3_StepFinishStatus[$"{currrentcode}_IsFinish"] = true;
                serial.serialStatus = SerialStatus.Success;
            }
            else if (byteData[14] == 44 && byteData[15] == 0x01)
            {
                // 组内设置成功后5-20ms会向终端发送3次点名警告
                Task.Delay(200).Wait();
                serial.IsFinish = true;
                int currrentcode = byteData[14];
                C3_StepFinishStatus[$"{currrentcode}_IsFinish"] = true;
                serial.serialStatus = SerialStatus.Success;
            }
            else if (byteData.Length >= 25 )
            {
                // word
                if (byteData[0] == 'R' && byteData[1] == 'D' && byteData[2] == 'T' && byteData[3] == 'P'
                && byteData[12] == 0x08
                )
                {
                    // 单声道（特殊数据）
                    if (byteData[14] == 112 && byteData[15] == 0x01 && byteData[20] == 0x00 && byteData[21] == 0x00 && byteData[22]== 0xd7 && byteData[23] == 0x7a && byteData[24] == 0xff)
                    {
                        // Either of the two fixed reply patterns counts as the device's heartbeat.
                        // It is recorded in C3_Table and sets isModelBootUp, which ends the
                        // reconnect wait at the end of WriteIndividualModel2.
                        C3_Table[nameof(C3Enum.C3_HeartBeatData)] = true;
                        isModelBootUp = true;
                    }
                    // 双声道（特殊数据）
                    if (byteData[14] == 112 && byteData[15] == 0x01 && byteData[20] == 0x01 && byteData[21] == 0x00 && byteData[22]== 0xd6 && byteData[23] == 0xea && byteData[24] == 0xff)
                    {
                        C3_Table[nameof(C3Enum.C3_HeartBeatData)] = true;
                        isModelBootUp = true;
                    }
                }

            }
        }
        catch (Exception ex)
        {
            LogsUtil.Info(ex.ToString());
        }
        // Awaits a completed task only so the method can be async; all the work above, including
        // the 200 ms pauses, runs synchronously.
        await Task.CompletedTask;
    }



    /// <summary>
    /// Decoding for a reply with no step type: it only empties C3_Table.
    /// </summary>
    public void HandleReciverEvent()
    {
        try
        {
            C3_Table.Clear();
        }
        catch (Exception ex)
        {
            LogsUtil.Info(ex.ToString());
            return;
        }
    }

    /// <summary>
    /// Decodes the reassembled Allbytes for one step. C3_Table is emptied first, so after each
    /// decode it holds only that step's entry, while C3_Table2 keeps the entries of earlier steps
    /// through AddOrUpdate. 固定信息 goes into C3_Table2 alone.
    /// </summary>
    public void HandleReciverEvent(SerialStepType type)
    {
        try
        {
            C3_Table.Clear();



            //设备定义通道属性
            if (type == SerialStepType.工服)
            {

                C3_Table.Remove(nameof(C3Enum.C3_DevDisposeData));
                List<int> effectiveIndexItem = new List<int>();
                var tempInfo1 = new List<C3_DevicesCommGroup>();
                var resultDevicesData = new List<C3_DevicesCommGroup>();
                // Byte 0 is the record count, and a zero count gives an empty list. Bytes 1–100
                // hold index entries, then 100 records of 16 bytes start at byte 101: 14 name
                // bytes and a big-endian 2-byte ID.
                if (Allbytes[0] > 0)
                {
                    int playModeNum = 100;
                    Allbytes.Skip(1).Take(100).ToArray().ForEach(it => effectiveIndexItem.Add(it));
                    //页通道信息设备通道信息
                    for (int i = 0; i < playModeNum; i++)
                    {
                        var devLineTemp = new C3_DevicesCommGroup();
                        int iPos = 101 + i * 16;
                        devLineTemp.EquipmentName = DataConvertUtil.BytesToStr(Allbytes, iPos, 14);
                        //设备ID
                        int deviceID = Allbytes[iPos + 14] * 256 + Allbytes[iPos + 15];
                        // IDs are padded to four digits, and the last two digits become
                        // EquipmentID. Bytes 0x04 0xD2 give 1234, PTTID "1234" and EquipmentID
                        // "34".
                        devLineTemp.PTTID = deviceID.ToString().PadLeft(4, '0');
                        if (devLineTemp.PTTID.Length > 2)
                        {
                            devLineTemp.EquipmentID = devLineTemp.PTTID.Substring(devLineTemp.PTTID.Length - 2, 2);
                        }
                        devLineTemp.GroupName = string.Empty;
                        //联系组ID
                        string fullPTTID = devLineTemp.PTTID.PadLeft(10, '0');
                        devLineTemp.GroupID = fullPTTID.Substring(fullPTTID.Length - 4, 2);
                        tempInfo1.Add(devLineTemp);
                    }
                    int currentSelectedIndex = 0;
                    // Only the index entries up to the last non-zero one count, with repeats
                    // removed, so an all-zero table gives no devices. Each entry below 100 picks
                    // that record, and SelectedIndex_EID is its position in this list, which still
                    // advances past skipped entries. [0, 1, 255, 0…] selects records 0 and 1 at
                    // positions 0 and 1.
                    var maxEffectiveIndex = effectiveIndexItem.FindLastIndex(it => it != 0);
                    List<int> resultArray = maxEffectiveIndex >= 0 ? effectiveIndexItem.Take(maxEffectiveIndex + 1).Distinct().ToList() : new List<int>();
                    foreach (var index in resultArray)
                    {
                        if (index < 100)
                        {
                            var localItem = tempInfo1[index];
                            localItem.SelectedIndex_EID = currentSelectedIndex;
                            resultDevicesData.Add(localItem);
                        }
                        currentSelectedIndex++;
                    }
                }
                C3_Table.Add(nameof(C3Enum.C3_DevDisposeData), resultDevicesData);
                C3_Table2.AddOrUpdate(nameof(C3Enum.C3_DevDisposeData), resultDevicesData, (key, oldValue) =>
                {
                    return resultDevicesData;
                });
            }
            //联系组
            else if (type == SerialStepType.组列表)
            {
                C3_Table.Remove(nameof(C3Enum.C3_GroupDisposeData));
                List<int> effectiveIndexItem = new List<int>();
                var tempInfo1 = new List<C3_DevicesGroup>();
                var resultGroupData = new List<C3_DevicesGroup>();
                // Same layout as the device list, except that the record's ID is the single byte
                // 15 and byte 14 is not read.
                if (Allbytes[0] > 0)
                {
                    int playModeNum = 100;
                    Allbytes.Skip(1).Take(100).ToArray().ForEach(it => effectiveIndexItem.Add(it));
                    //页组名称下标列表组名称
                    for (int i = 0; i < playModeNum; i++)
                    {
                        var voiceGroupLineTemp = new C3_DevicesGroup();
                        int iPos = 101 + i * 16;
                        voiceGroupLineTemp.GroupName = DataConvertUtil.BytesToStr(Allbytes, iPos, 14);
                        voiceGroupLineTemp.GroupID = Allbytes[iPos + 15].ToString().PadLeft(2, '0');
                        tempInfo1.Add(voiceGroupLineTemp);
                    }

                    int currentSelectedIndex1 = 0;
                    var maxEffectiveIndex = effectiveIndexItem.FindLastIndex(it => it != 0);
                    List<int> resultArray = maxEffectiveIndex >= 0 ? effectiveIndexItem.Take(maxEffectiveIndex + 1).Distinct().ToList() : new List<int>();
                    foreach (var index in resultArray)
                    {
                        try
                        {
                            // Entries from 100 to 254 pass this test but lie beyond the 100
                            // decoded records, so the lookup throws and the catch below still
                            // advances the position. Groups whose ID parses to 0 are dropped. The
                            // rest are rewritten as two digits, so byte 7 becomes "07".
                            if (index < 255)
                            {
                                var localItem = tempInfo1[index];
                                int.TryParse(localItem.GroupID, out int codeInput3);
                                if (codeInput3 > 0)
                                {
                                    localItem.GroupID=$"{codeInput3.ToString("D2")}";
                                    localItem.SelectedIndex_GID = currentSelectedIndex1;
                                    resultGroupData.Add(localItem);
                                }
                            }
                            currentSelectedIndex1++;
                        }
                        catch
                        {
                            currentSelectedIndex1++;
                        }
                    }
                }
                C3_Table.Add(nameof(C3Enum.C3_GroupDisposeData), resultGroupData);
                C3_Table2.AddOrUpdate(nameof(C3Enum.C3_GroupDisposeData), resultGroupData, (key, oldValue) =>
                {
                    return resultGroupData;
                });
            }
            //基本信息
            else if (type == SerialStepType.基本配置)
            {
                // The PTT id is big-endian in bytes 2–3, so 0x04 0xD2 gives "1234". The group ID
                // is byte 5 and the name is bytes 12–25.
                int userID = Allbytes[3] + Allbytes[2] * 256;
                C3_Table.Remove(nameof(C3Enum.C3_BasicInfo_PTTID));
                var temp = new C3_BasicInfo();
                temp.PermissionLevel = $"{Allbytes[0]}";
                temp.PTTID = userID.ToString("D4");
                temp.PermissionLevel = $"{Allbytes[1]}";
                temp.GroupID = Allbytes[5].ToString().PadLeft(2, '0');
                temp.EquipmentName = DataConvertUtil.BytesToASCII(Allbytes, 12, 14);
                // The id is also kept as a string under C3_BasicInfo_PTTID, which Open and
                // PublishTask read back.
                C3_Table.Add(nameof(C3Enum.C3_BasicInfo_PTTID), $"{userID.ToString("D4")}");
                C3_Table2.AddOrUpdate(nameof(C3Enum.C3_BasicInfo), temp, (key, oldValue) =>
                {
                    return temp;
                });
            }
            //固定信息
            else if (type == SerialStepType.固定信息)
            {
                var temp = new C3_FixedInfo();
            
                // Only byte 59 is taken, as SaleTerr.
                if (Allbytes.Length > 59)
                {
                    temp.SaleTerr =Allbytes[59];
                }
                C3_Table2.AddOrUpdate(nameof(C3Enum.C3_FixedInfo), temp, (key, oldValue) =>
                {
                    return temp;
                });
            }
        }
        catch (Exception ex)
        {
            LogsUtil.Info(ex.ToString());
        }
    }


    /// <summary>
    /// 获取下位机数据（下发准备）
    /// </summary>
    /// <param name="step"></param>
    /// <returns></returns>
    public byte[] GetAllInfor(SerialStepType step)
    {
        // Builds the bytes WriteIndividualModel2 sends for one step, in the same layouts
        // HandleReciverEvent decodes. An empty array means nothing to send, and the step is
        // skipped. Null is returned only when an exception is caught, and it makes the write fail.
        try
        {
            if (step == SerialStepType.工服)
            {
                // Both tables must have the key. The list comes from C3_Table and falls back to
                // C3_Table2 when the C3_Table entry is null, not a device list, or empty.
                if (C3_Table == null || !C3_Table.ContainsKey(nameof(C3Enum.C3_DevCommGroupData)) || !C3_Table2.ContainsKey(nameof(C3Enum.C3_DevCommGroupData)))
                {
                    return Array.Empty<byte>();
                }
                var dat = C3_Table[nameof(C3Enum.C3_DevCommGroupData)] as List<C3_DevicesCommGroup>;
                if (dat == null || dat.Count <= 0)
                {
                    C3_Table2.TryGetValue(nameof(C3Enum.C3_DevCommGroupData), out object temp1);
                    dat = temp1 as List<C3_DevicesCommGroup>;
                    if (dat == null || dat.Count <= 0)
                    {
                        return Array.Empty<byte>();
                    }
                }

                // The size is 101 header bytes plus 16 per device, so 3 devices give 149 bytes.
                // Index entries past the count stay 0xFF, which the decoder skips as an entry of
                // 100 or more. More than 100 devices would index past indexArr, throwing and
                // failing the write.
                byte[] allbytes = new byte[dat.Count * 16 + 101];
                short effectiveItemLen = (short)dat.Count;
                byte[] effectiveItemLen2Bytes = BitConverter.GetBytes(effectiveItemLen);
                int curSelectedIndex = 0;
                //索引下标
                byte[] indexArr = Enumerable.Repeat((byte)0xFF, 100).ToArray();
                foreach (var item in dat)
                {
                    //设备索引
                    item.SelectedIndex_EID = curSelectedIndex;
                    // Positions are renumbered from 0 in list order, and SelectedIndex_EID is set
                    // on the stored objects themselves.
                    indexArr[curSelectedIndex] =(byte)curSelectedIndex;
                    //设备ID
                    var idByte = BitConverter.GetBytes((short)int.Parse(item.PTTID));
                    if (BitConverter.IsLittleEndian)
                    {
                        Array.Reverse(idByte);
                    }
                    // The name is copied up to 14 UTF-8 bytes, cut before a character that does
                    // not fit whole, so it stays within its field and never reaches the ID bytes
                    // or the next record.
                    byte[] eName2Bytes = Encoding.UTF8.GetBytes(item.EquipmentName ?? "");
                    Array.Copy(eName2Bytes, 0, allbytes, 101 + curSelectedIndex * 16, NameLength(eName2Bytes));
                    Array.Copy(idByte, 0, allbytes, 101 + curSelectedIndex * 16 + 14, 2);
                    curSelectedIndex++;
                }
                // Byte 0 takes only the first byte of the count, its low byte on a little-endian
                // machine, so 3 devices write 0x03.
                Array.Copy(effectiveItemLen2Bytes, 0, allbytes, 0, 1);
                Array.Copy(indexArr, 0, allbytes, 1, 100);
                return allbytes;
            }
            else if (step == SerialStepType.组列表)
            {
                if (C3_Table == null || !C3_Table.ContainsKey(nameof(C3Enum.C3_DevGroupData)) || !C3_Table2.ContainsKey(nameof(C3Enum.C3_DevGroupData)))
                {
                    return Array.Empty<byte>();
                }
                var dat0 = C3_Table[nameof(C3Enum.C3_DevGroupData)] as List<C3_DevicesGroup>;
                if (dat0 == null || dat0.Count <= 0)
                {
                    C3_Table2.TryGetValue(nameof(C3Enum.C3_DevGroupData), out object temp1);
                    dat0 = temp1 as List<C3_DevicesGroup>;
                    if (dat0 == null || dat0.Count <= 0)
                    {
                        return Array.Empty<byte>();
                    }
                }
                // ToList copies the list but not its items, so the SelectedIndex_GID set below
                // lands on the stored objects.
                var dat = dat0.ToList();
                byte[] allbytes = new byte[dat.Count * 16 + 101];
                short effectiveItemLen = (short)dat.Count;
                byte[] effectiveItemLen2Bytes = BitConverter.GetBytes(effectiveItemLen);
                int curSelectedIndex = 0;
                //索引下标
                byte[] indexArr = Enumerable.Repeat((byte)0xFF, 100).ToArray();
                foreach (var item in dat)
                {
                    //设备索引
                    item.SelectedIndex_GID = curSelectedIndex;
                    indexArr[curSelectedIndex] =(byte)curSelectedIndex;
                    //组ID
                    var idByte = BitConverter.GetBytes((short)int.Parse(item.GroupID));
                    byte[] eName2Bytes = Encoding.UTF8.GetBytes(item.GroupName ?? "");
                    Array.Copy(eName2Bytes, 0, allbytes, 101 + curSelectedIndex * 16, NameLength(eName2Bytes));
                    allbytes[101 + curSelectedIndex * 16+14] = 0xff;
                    Array.Copy(idByte, 0, allbytes, 101 + curSelectedIndex * 16 + 15, 1);
                    curSelectedIndex++;
                }
                allbytes[0] = (byte)dat.Count;
                Array.Copy(indexArr, 0, allbytes, 1, 100);
                return allbytes;
            }
            //基本配置
            else if (step == SerialStepType.基本配置)
            {
                // Basic info is a 62-byte block. It starts filled with 0xFF when the stored item
                // has an Id above 0, and is all zeros otherwise.
                if (C3_Table == null || !C3_Table.ContainsKey(nameof(C3Enum.C3_DevDataItem)))
                {
                    return Array.Empty<byte>();
                }
                var dat = C3_Table[nameof(C3Enum.C3_DevDataItem)] as C3_DevicesCommGroup;
                var allbytes=Enumerable.Repeat((byte)0xFF, 62).ToArray();
                if (dat!=null && dat.Id > 0)
                {
                    allbytes[0] = 1;
                    //当前页数第一个使能开关：0关闭 1开启 2固定
                    var enable= int.Parse(dat.GroupID??"2") == 1?1:dat.IsCreateTask == true? 0:2;
                    allbytes[1] = (byte)(enable);
                    var idByte = BitConverter.GetBytes((short)int.Parse(dat.PTTID));
                    if (BitConverter.IsLittleEndian)
                    {
                        Array.Reverse(idByte);
                    }
                    // Bytes 2–3 hold the PTT id big-endian, and byte 5 holds the group ID.
                    Array.Copy(idByte, 0, allbytes, 2, 2);
                    allbytes[5] = (byte)(int.Parse(dat.GroupID??"02"));
                    DataConvertUtil.StrToBytes(allbytes, "0000", 8);
                    // Bytes 10–11 hold the group ID again, in the machine's byte order without
                    // reversal (0x03 0x00 for "03" on a little-endian machine). The name follows
                    // at bytes 12–25.
                    Array.Copy(BitConverter.GetBytes((short)int.Parse(dat.GroupID??"02")),0,allbytes,10,2);
                    Array.Copy(DataConvertUtil.ASCIItoBytes(dat.EquipmentName??"", 14), 0, allbytes, 12, 14);
                }
                else
                {
                    allbytes = Enumerable.Repeat((byte)0x00, 62).ToArray();
                }
                return allbytes;
            }
            // Steps other than the three above have nothing to encode.
            return Array.Empty<byte>();
        }
        catch (Exception ex)
        {
            LogsUtil.Info(ex.ToString());
            return null;
        }
    }

    /// <summary>
    /// How many bytes of a UTF-8 name fit the 14-byte name field of a list record, cut before a
    /// character that would not fit whole.
    /// </summary>
    private static int NameLength(byte[] name)
    {
        // Example: 13 ASCII letters and one 3-byte character make 16 bytes. The cut at 14 falls on
        // a continuation byte, so length drops to 13, where the character's lead byte starts, and
        // the character is left out. When the whole name fits, the loop ends at once.
        int length = Math.Min(name.Length, 14);
        // A continuation byte (10xxxxxx) at the cut means a character would be split.
        while (length < name.Length && (name[length] & 0xC0) == 0x80)
        {
            length--;
        }
        return length;
    }
    #endregion

    #region  工单操作
    /// <summary>
    /// 下发任务
    /// </summary>
    /// <param name="com"></param>
    /// <param name="item"></param>
    public void PublishTask(string com, C3_TaskMgt item, PublishTaskType publishTaskType, int operationId)
    {
        // Publishes one task order. GetTaskInfo builds its TLV bytes, which go out in frames of a
        // second format padded to 128 bytes, each waiting for HandleReciverTaskFeedbackEvent to
        // raise serial.IsFinish. A reply that sets DownloadTaskingSuccess ends with "Success";
        // DownloadTaskFail or about 10 s of silence ends with "Fail". An empty task gives "Fail"
        // at once.
        if (serial.SerialOpen(com))
        {
            serial.packageIndex = 0;
            serial.serialStatus = SerialStatus.DownloadTasking;
            isModelBootUp = false;
            var TaskData = GetTaskInfo(item, publishTaskType, operationId);
            if (TaskData.Length != 0)
            {
                try
                {
                    string GroupID = "";
                    string AimPTTID = string.Empty;
                    // The frame is addressed either to a group, as "FF" followed by ExecGroup, or
                    // to a single PTT id padded to ten digits.
                    if (item.IsCheckGroup == true)
                    {
                        GroupID = "FF" + DataConvertUtil.Int32ToDoubleStr(int.Parse(item.ExecGroup??"0"), 2);
                    }
                    else
                    {
                        GroupID = DataConvertUtil.Int32ToDoubleStr(int.Parse((item.PTTID??"").PadLeft(10, '0')), 4) ?? "";
                    }
                    AimPTTID = C3_Table[nameof(C3Enum.C3_BasicInfo_PTTID)] as string;
                    if (string.IsNullOrEmpty(AimPTTID))
                    {
                        C3_Table2.TryGetValue(nameof(C3Enum.C3_BasicInfo), out object userID);
                        if (userID is C3_BasicInfo temp)
                        {
                            AimPTTID = temp.PTTID;
                        }
                    }
                    AimPTTID = string.IsNullOrEmpty(AimPTTID) ? "0100" : AimPTTID;
                    AimPTTID = "0100"; //设备ID暂定
                    string model = "06"; //联系组ID
                    int frameLen = 110;
                    // The package count uses the same 110-byte slice as the data, which leaves the
                    // 18 overhead bytes of each 128-byte frame. A 200-byte task gives
                    // ceil(200 / 110) = 2 packages, carrying 110 and 90 bytes.
                    int totalpackage = (int)Math.Ceiling(Convert.ToDouble(TaskData.Length) / frameLen);
                    serial.totalpackage = totalpackage;
                    for (int i = 0; i < totalpackage; i++)
                    {
                        serial.packageIndex = i;
                        // Cleared before sending, so a reply to an earlier frame does not count
                        // for this one.
                        serial.IsFinish = false; 
                        var Allbytes = TaskData.Skip(serial.packageIndex * frameLen).Take(frameLen).ToArray();
                        string str = DataConvertUtil.ASCIItoHEX("BDTP");
                        string datalen = IntToLEStr((Allbytes.Length + 7), 2);
                        string framelen = DataConvertUtil.Int32ToDoubleStr(Allbytes.Length + 7, 4) + DataConvertUtil.Int32ToDoubleStr(serial.packageIndex, 2) + DataConvertUtil.Int32ToDoubleStr(serial.totalpackage, 2);
                        string aimttid = GroupID + DataConvertUtil.Int32ToDoubleStr(int.Parse(AimPTTID), 4);
                        string datas = DataConvertUtil.ByteToHexStr(Allbytes).Replace(" ", "") ?? "";
                        string pre = $"{str}0001{framelen}{aimttid}{model}{datas}";
                        // This frame type uses the big-endian CRC variant, and the hex string is
                        // padded with 'F' to 256 characters, a 128-byte frame.
                        string res = (pre + CRCUtil.CalculateCRC16_BigEndian(pre, (short)(pre.Length / 2), 2) + "FF").PadRight(256, 'F');

                        serial.DataSend(res);

                        var contTimeOut = 0;
                        var waitContTimeOut = 200;
                        //serial.IsFinish 超时出来
                        while (!serial.IsFinish)
                        {
                            // Progress climbs toward 80 while waiting: every 20 polls it reports
                            // 80 × polls / 200, so 100 polls (5 s) show 40. Passing 200 polls,
                            // about 10 s, fails the publish.
                            if (contTimeOut > waitContTimeOut)
                            {
                                PublishUpdateProgress?.Invoke("Fail", 80, 100,operationId);
                                ClosePort();
                                return;
                            }
                            if (contTimeOut != 0 && contTimeOut % 20 == 0)
                            {
                                var tempnum = 80 / waitContTimeOut;
                                PublishUpdateProgress?.Invoke("Progress", (int)(80d / waitContTimeOut * contTimeOut), 100,operationId);
                            }
                            Task.Delay(50).Wait();
                            contTimeOut += 1;
                        }
                        serial.IsFinish = false;
                        // After a package is answered, the status set by the task handler decides
                        // whether to stop; any other status goes on to the next package.
                        if (serial.serialStatus == SerialStatus.DownloadTaskingSuccess)
                        {
                            PublishUpdateProgress?.Invoke("Success", 100, 100, operationId);
                            ClosePort();
                            return;
                        }
                        if (serial.serialStatus == SerialStatus.DownloadTaskFail)
                        {
                            PublishUpdateProgress?.Invoke("Fail", 80, 100, operationId);
                            ClosePort();
                            return;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception while building or sending reports "Fail" and closes the port,
                    // and the message is logged as an error.
                    isModelBootUp = true;
                    PublishUpdateProgress?.Invoke("Fail", 80, 100, operationId);
                    serial.IsFinish = false;
                    ClosePort();
                    LogsUtil.Error($"发布工单报错信息：" + ex.Message);
                }
            }
            else
            {
                isModelBootUp = true;
                PublishUpdateProgress?.Invoke("Fail", 80, 100, operationId);
                ClosePort();
                return;
            }
        }
        else
        {
            isModelBootUp = true;
            PublishUpdateProgress?.Invoke("Fail", 0, 0, operationId);
            ClosePort();
            return;
        }
    }


    /// <summary>
    /// 创建要下载的任务
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public byte[] GetTaskInfo(C3_TaskMgt item, PublishTaskType publishTaskType, int operationId)
    {
        // Encodes the task as TLV items: a tag, a length, then the value. The length is the
        // value's hex string length halved, so a value "0A1B" has length 2. Tags are 00 (operation
        // id), 01 (serial number), 02 (action type), 33 (end time), 34 (start time) and 15
        // (description). Without a SerialNumber, for other task types, or when a value fails to
        // parse, an empty array comes back, which PublishTask reports as "Fail".
        try
        {
            //任务下达
            if (!string.IsNullOrEmpty(item.SerialNumber))
            {
                switch (publishTaskType)
                {
                    //任务下达
                    case PublishTaskType.NewTask:
                    {
                        // CurrentTaskType is kept so PublishTask_HandleReciverEvent2 can tell the
                        // reply to a cancel from the reply to a new task.
                        CurrentTaskType=PublishTaskType.NewTask;
                        string OperationID = DataConvertUtil.Int32ToDoubleStr(operationId, 2);
                        string TaskID = DataConvertUtil.LongToDoubleStr(long.Parse(item.SerialNumber??"00") , 2);
                        string ActionType = DataConvertUtil.Int32ToDoubleStr((int)publishTaskType, 2);
                        // A missing end time defaults to three days after now, and a missing start
                        // time to now, both in UTC.
                        string EndTime = DataConvertUtil.LongToDoubleStr(DataConvertUtil.DisposeUnixStr(item.EndTime??DateTime.UtcNow.AddDays(3)), 2);
                        string EndTime10 = DataConvertUtil.Str16toStr10(EndTime);
                        string StatTime = DataConvertUtil.LongToDoubleStr(DataConvertUtil.DisposeUnixStr(item.StartTime??DateTime.UtcNow), 2);
                        string TLV_OperationID = "00" + DataConvertUtil.Int32ToDoubleStr(OperationID.Length / 2, 2) + OperationID;
                        string TLV_TaskID = "01" + DataConvertUtil.Int32ToDoubleStr(TaskID.Length / 2, 2) + TaskID;
                        string TLV_ActionType = "02" + DataConvertUtil.Int32ToDoubleStr(ActionType.Length / 2, 2) + ActionType;
                        string TLV_EndTime = "33" + DataConvertUtil.Int32ToDoubleStr(EndTime.Length / 2, 2) + EndTime;
                        string TLV_StatTime = "34" + DataConvertUtil.Int32ToDoubleStr(StatTime.Length / 2, 2) + StatTime;
                        var byteTaskDes = DataConvertUtil.StringToUTF8(item.Description??"");
                        // The description's length is its UTF-8 byte count, not its character
                        // count.
                        string TLV_TaskDes = "15" + DataConvertUtil.Int32ToDoubleStr(byteTaskDes.Length, 2) + DataConvertUtil.ByteToHexStr(byteTaskDes);
                        return DataConvertUtil.HexStrTobyte((TLV_OperationID + TLV_TaskID + TLV_ActionType + TLV_EndTime + TLV_StatTime + TLV_TaskDes + "").Replace(" ", ""));
                    }
                    //任务终止
                    case PublishTaskType.CancelTask:
                    {
                        CurrentTaskType = PublishTaskType.CancelTask;
                        string OperationID = DataConvertUtil.Int32ToDoubleStr(operationId, 2);
                        string TaskID = DataConvertUtil.LongToDoubleStr(long.Parse(item.SerialNumber ?? "00"), 2);
                        string ActionType = DataConvertUtil.Int32ToDoubleStr((int)publishTaskType, 2);
                        string EndTime = DataConvertUtil.LongToDoubleStr(DataConvertUtil.DisposeUnixStr(item.EndTime ?? DateTime.UtcNow.AddDays(3)), 2);
                        string EndTime10 = DataConvertUtil.Str16toStr10(EndTime);
                        string StatTime = DataConvertUtil.LongToDoubleStr(DataConvertUtil.DisposeUnixStr(item.StartTime ?? DateTime.UtcNow), 2);
                        string TLV_OperationID = "00" + DataConvertUtil.Int32ToDoubleStr(OperationID.Length / 2, 2) + OperationID;
                        string TLV_TaskID = "01" + DataConvertUtil.Int32ToDoubleStr(TaskID.Length / 2, 2) + TaskID;
                        string TLV_ActionType = "02" + DataConvertUtil.Int32ToDoubleStr(ActionType.Length / 2, 2) + ActionType;
                        string TLV_EndTime = "33" + DataConvertUtil.Int32ToDoubleStr(EndTime.Length / 2, 2) + EndTime;
                        string TLV_StatTime = "34" + DataConvertUtil.Int32ToDoubleStr(StatTime.Length / 2, 2) + StatTime;
                        var byteTaskDes = DataConvertUtil.StringToUTF8(item.Description ?? "");
                        string TLV_TaskDes = "15" + DataConvertUtil.Int32ToDoubleStr(byteTaskDes.Length, 2) + DataConvertUtil.ByteToHexStr(byteTaskDes);
                        return DataConvertUtil.HexStrTobyte((TLV_OperationID + TLV_TaskID + TLV_ActionType + TLV_EndTime + TLV_StatTime + TLV_TaskDes).Replace(" ", ""));
                    }
                }
            }
            return Array.Empty<byte>();
        }
        catch (Exception ex)
        {
            LogsUtil.Error($"发布任务【GetTaskInfo】报错（{DateTime.Now}）：" + ex.Message);
            return Array.Empty<byte>();
        }

    }


    public override async Task HandleReciverTaskFeedbackEvent(byte[] e)
    {

        try
        {
            // Handles replies to task frames: byte 14 = 0xF6 answers a published package, and 0x06
            // answers a status query. Both read the package index from byte 8 (made 1-based), the
            // total from byte 9, and a big-endian length from bytes 6–7. The payload starts at
            // byte 15 and is the length minus 7 bytes, so 0x00 0x20 (32) carries 25 bytes. Frames
            // failing the CRC check are ignored, and the publish loop keeps waiting.
            byte[] byteData = e.ToArray();
            if (byteData.Length != 0)
            {
                // 下发任务
                if (byteData[14] == 0xf6)
                {
                    var crc = BDTP_PageDataCrc16Ver(byteData);
                    if (!crc)
                    {
                        return;
                    }
                    serial.packageIndex = byteData[8];
                    serial.totalpackage = byteData[9];
                    serial.packageIndex += 1;
                    var len = byteData[7] + byteData[6] * 256;
                    var signalbytes = byteData.Skip(15).Take(len - 7).ToArray();

                    if (signalbytes.Length > 0 && signalbytes.Length <= 110 && signalbytes.Length <= Allbytes.Length - (serial.packageIndex - 1) * 128)
                    {
                        // Packages are placed 110 bytes apart, matching the 110-byte slices
                        // PublishTask sends.
                        signalbytes.CopyTo(Allbytes, (serial.packageIndex - 1) * 110);
                        LogsUtil.Info($"【发送任务】_接收数据包数序号{serial.packageIndex}");
                    }
                    // The payload is read as three TLV items. The first has its tag at 0, length L
                    // at 1 and value from 2. The second has its length M at L+3 and value from
                    // L+4. The third has its length at L+M+5, and its first value byte, the
                    // status, at L+M+6. With L = M = 4, the status is byte 14.
                    var byteStr = DataConvertUtil.BytesToStr(Allbytes, 0, 1);
                    int dataLen = Allbytes[1];
                    var taskID = Convert.ToInt32(DataConvertUtil.ByteToHexStr(Allbytes.Skip(2).Take(dataLen).ToArray()).Replace(" ", ""), 16);
                    int TLV_OperationID_dataLen = Allbytes[dataLen + 3];
                    var strinfo = DataConvertUtil.ByteToHexStr(Allbytes.Skip(dataLen + 4).Take(TLV_OperationID_dataLen).ToArray());
                    int TLV_TaskProgress_dataLen = Allbytes[dataLen + TLV_OperationID_dataLen + 5];
                    // The status byte decides the outcome: 0xFE marks the publish failed and wakes
                    // the waiting loop at once.
                    int currentStatus = Allbytes[dataLen + TLV_OperationID_dataLen + 6];
                    //孤儿任务上报
                    if (currentStatus == 0xfe)
                    {
                        //上传超时任务
                        serial.serialStatus = SerialStatus.DownloadTaskFail;
                        serial.IsFinish = true;
                        isModelBootUp = true;
                        return;
                    }
                    // On the last package the publish succeeds, and
                    // PublishTask_HandleReciverEvent2 decodes the reply. Earlier packages only
                    // raise IsFinish so the loop sends the next one.
                    if (serial.packageIndex == serial.totalpackage)
                    {
                        serial.serialStatus = SerialStatus.DownloadTaskingSuccess;
                        serial.IsFinish = true;
                        isModelBootUp = true;
                        PublishTask_HandleReciverEvent2();
                        return;
                    }
                    serial.IsFinish = true;
                }
                //工单状态查询
                if (byteData[14] == 0x06)
                {
                    var crc = BDTP_PageDataCrc16Ver(byteData);
                    if (!crc)
                    {
                        return;
                    }
                    serial.packageIndex = byteData[8];
                    serial.totalpackage = byteData[9];
                    serial.packageIndex += 1;
                    var len = byteData[7] + byteData[6] * 256;
                    var signalbytes = byteData.Skip(15).Take(len - 7).ToArray();

                    LogsUtil.Info("【发送任务】_接收数据" + DataConvertUtil.ByteToHexStr(signalbytes));
                    if (signalbytes.Length > 0 && signalbytes.Length <= 110 && signalbytes.Length <= Allbytes.Length - (serial.packageIndex - 1) * 128)
                    {
                        signalbytes.CopyTo(Allbytes, (serial.packageIndex - 1) * 110);

                        LogsUtil.Info($"【发送任务】_接收数据包数序号{serial.packageIndex}");
                    }
                    // A complete query reply is decoded by PublishTask_HandleReciverEvent, which
                    // also reports "ReturnStatus" and closes the port.
                    if (serial.packageIndex == serial.totalpackage)
                    {

                        serial.serialStatus = SerialStatus.DownloadTaskingSuccess;
                        serial.IsFinish = true;
                        isModelBootUp = true;
                        PublishTask_HandleReciverEvent();
                        return;
                    }
                    serial.IsFinish = true;
                }
               
            }
        }
        catch (Exception ex)
        {
            // An exception marks the task download as failed, but IsFinish is not raised, so
            // PublishTask still waits out its timeout.
            serial.serialStatus = SerialStatus.DownloadTaskFail;
            LogsUtil.Info(ex.ToString());
        }

        await Task.CompletedTask;
    }


    public override void PublishTask_HandleReciverEvent()
    {
        // Decodes a status-query reply with the TLV offsets used in
        // HandleReciverTaskFeedbackEvent. The status value's hex digits are read as a decimal
        // number, so byte 0x02 gives 2. 1 maps to 终止, 2 to 下达成功, 3 to 孤儿下达成功 and 4 to 超时上传;
        // anything else stays 未知.
        try
        {

            C3_Table.Remove("C3_TaskMgtDisposeData");
            if (Allbytes.Length != 0)
            {
                C3_TaskMgt temp = new();
                var byteStr = DataConvertUtil.BytesToStr(Allbytes, 0, 1);
                int dataLen = Allbytes[1];
                var taskID = Convert.ToInt32(DataConvertUtil.ByteToHexStr(Allbytes.Skip(2).Take(dataLen).ToArray()).Replace(" ", ""), 16);
                int TLV_OperationID_dataLen = Allbytes[dataLen + 3];
                var strinfo = DataConvertUtil.ByteToHexStr(Allbytes.Skip(dataLen + 4).Take(TLV_OperationID_dataLen).ToArray());
                int TLV_TaskProgress_dataLen = Allbytes[dataLen + TLV_OperationID_dataLen + 5];
                int currentStatus = Convert.ToInt32(DataConvertUtil.ByteToHexStr(Allbytes.Skip(dataLen + TLV_OperationID_dataLen + 6).Take(TLV_TaskProgress_dataLen).ToArray()));
                var taskProjgress = TaskProgressEnum.未知;
                if (currentStatus == 1)
                {
                    //终止下发任务
                    taskProjgress = TaskProgressEnum.终止;
                }
                else if (currentStatus == 2)
                {
                    //任务下达成功
                    taskProjgress = TaskProgressEnum.下达成功;
                }
                else if (currentStatus == 3)
                {
                    //孤儿任务上报成功
                    taskProjgress = TaskProgressEnum.孤儿下达成功;
                }
                else if (currentStatus == 4)
                {
                    //超时上传任务
                    taskProjgress = TaskProgressEnum.超时上传;
                }
                temp.SerialNumber = DataConvertUtil.Str16toStr10_BigInt(strinfo.Replace(" ", "")).ToString();
                temp.TaskProjgress = taskProjgress;
                temp.TaskType = currentStatus;
                C3_Table.Add("C3_TaskMgtDisposeData", temp);
                C3_Table2.AddOrUpdate("C3_TaskMgtDisposeData", temp, (key, oldValue) =>
                {
                    return temp;
                });
            }
            return;
        }
        catch (Exception ex)
        {
            LogsUtil.Info(ex.ToString());
            return;
        }
        finally
        {
            //单独处理只读取一帧 后续需要读取多帧可重新修改
            PublishUpdateProgress?.Invoke("ReturnStatus", 1, 1,1);
            // The finally block runs whether or not decoding succeeded, so a query reply always
            // ends with "ReturnStatus" and the port closed.
            ClosePort();
        }
    }

    public override void PublishTask_HandleReciverEvent2()
    {

        // Decodes the final reply to a publish with the same TLV offsets. The progress comes from
        // the CurrentTaskType set by GetTaskInfo: 终止 after a cancel, 未知 otherwise. The port is not
        // closed here; PublishTask does that once it sees DownloadTaskingSuccess.
        try
        {

            C3_Table.Remove("C3_TaskMgtDisposeData");
            if (Allbytes.Length != 0)
            {
                C3_TaskMgt temp = new();
                var byteStr = DataConvertUtil.BytesToStr(Allbytes, 0, 1);
                int dataLen = Allbytes[1];
                var taskID = Convert.ToInt32(DataConvertUtil.ByteToHexStr(Allbytes.Skip(2).Take(dataLen).ToArray()).Replace(" ", ""), 16);
                int TLV_OperationID_dataLen = Allbytes[dataLen + 3];
                var strinfo = DataConvertUtil.ByteToHexStr(Allbytes.Skip(dataLen + 4).Take(TLV_OperationID_dataLen).ToArray());
                int TLV_TaskProgress_dataLen = Allbytes[dataLen + TLV_OperationID_dataLen + 5];
                int currentStatus = Allbytes[dataLen + TLV_OperationID_dataLen + 6];
                string tempinfo = BitConverter.ToUInt32(Allbytes.Skip(dataLen + 4).Take(TLV_OperationID_dataLen).ToArray(), 0).ToString().Replace(" ", "");
                temp.SerialNumber = DataConvertUtil.Str16toStr10_BigInt(strinfo.Replace(" ", "")).ToString();
                temp.TaskProjgress = TaskProgressEnum.未知;

                
                if (CurrentTaskType==PublishTaskType.CancelTask)
                {
                    temp.TaskProjgress = TaskProgressEnum.终止;
                }
                else if (CurrentTaskType == PublishTaskType.NewTask)
                {
                    temp.TaskProjgress = TaskProgressEnum.未知;
                }
                
                C3_Table.Add("C3_TaskMgtDisposeData", temp);
                C3_Table2.AddOrUpdate("C3_TaskMgtDisposeData", temp, (key, oldValue) =>
                {
                    return temp;
                });
            }

        }
        catch (Exception ex)
        {
            LogsUtil.Info(ex.ToString());
        }
    }


    #endregion

    #region  升级操作



    public byte YmodemSTX { get; set; } = 0x02;
    public int YmodemDataSize { get; set; } = 1024;


    public void InitSerialDownloadStream()
    {
        // The serial helper is created at 115200 baud, with replies routed to
        // HandleReciverReadyDownloadEvent, only while serial is still null. An existing helper
        // keeps its own settings and callbacks.
        if (serial == null)
        {
            serial = new SerialOperationStreamUtil();
            serial.BaudRate = 115200;
            serial.ConnectFunc = HandleConnectEvent;

            serial.ReciverFeedbackFunc = HandleReciverReadyDownloadEvent;
        }
    }

    /// <summary>
    /// 主动触发升级相机准备接受数据
    /// </summary>
    /// <param name="com"></param>
    /// <param name="deviceIsReady"></param>
    /// <param name="deviceFeedback"></param>
    public void GotoDownload(string com, Func<Task> deviceIsReady, Func<string,Task> deviceFeedback)
    {
        try
        {
            // Stores the caller's callbacks on serial and sets the downloading status; nothing is
            // sent here. If the port does not open, nothing is stored and no callback is made.
            if (serial.SerialOpen(com))
            {
                serial.packageIndex = 0;
                serial.serialStatus = SerialStatus.Downloading;
                serial.DeviceIsReadyUpdate = deviceIsReady;
                serial.DeviceFeedback = deviceFeedback;
            }
        }
        catch (Exception ex)
        {
            LogsUtil.Info(ex.ToString());
        }
    }

    /// <summary>
    /// 主动触发升级相机准备接受数据
    /// </summary>
    /// <param name="e"></param>
    private async Task HandleReciverReadyDownloadEvent(byte[] e)
    {
        try
        {
            // The whole frame is turned into text and passed to DeviceFeedback. Text containing
            // the fixed marker line is held back 500 ms first.
            byte[] byteData = e.ToArray();
            // 返回数据
            var datastr = DataConvertUtil.BytesToStr(byteData, 0, byteData.Length);
            if (datastr.Contains("4========================================================"))
            {
                Task.Delay(500).Wait();
            }


            serial.DeviceFeedback?.Invoke(datastr);
        }
        catch (Exception ex)
        {
            LogsUtil.Info(ex.ToString());
        }
        await Task.CompletedTask;
    }

    /// <summary>
    /// 发送数据
    /// </summary>
    /// <param name="text"></param>
    public void SendData(string text)
    {
        try
        {
            // Sends the text as given; a failure is logged rather than thrown.
            serial.DataSend(text);
        }
        catch (Exception ex)
        {
            LogsUtil.Info(ex.ToString());
        }
    }

    #endregion
}
