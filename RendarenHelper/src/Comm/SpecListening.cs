/*
 * Decodes the framed serial traffic of a radio device over one static SerialOperationStreamUtil
 * shared by every instance. Handshake sends a framed request and waits for HandleConnectEvent to
 * move the shared feedback status. HandleReciverTaskStatusListeningEvent checks each frame's CRC
 * and stitches the payloads of multi-packet replies into Allbytes. It also raises heartbeat and
 * step-finished flags in the static tables. When the last packet arrives, one of the two
 * PublishTask_HandleReciverEvent methods parses Allbytes into a C3_TaskMgt stored under
 * "C3_TaskMgtDisposeData" and then fires PublishUpdateProgress.
 */
using System.Collections;
using System.Collections.Concurrent;
using System.Security.Cryptography;
using WorkOrder.Model.Spec;
using WorkOrder.Utils;

namespace RendarenHelper.Comm
{
    /// <summary>
    /// All connection and reply state lives in static members, so every instance reads and writes
    /// the same serial link, tables and buffer; callers poll the tables and IsFinish instead of
    /// getting return values.
    /// </summary>
    public class SpecListening
    {
        /// <summary>
        /// Created once by the first constructor call; ClosePort and CloseConnectPort check it for
        /// null, but the other methods assume it exists.
        /// </summary>
        public static SerialOperationStreamUtil serial;


        /// <summary>
        /// Set to true whenever a heartbeat or a completed multi-packet reply is received.
        /// </summary>
        public static bool isModelBootUp { get; set; } = true;

        /// <summary>
        /// 是否错误密码
        /// </summary>
        public static bool IsErrorPwd { get; set; }

        /// <summary>
        /// 任务类型
        /// </summary>
        public static Spec.C3.PublishTaskType CurrentTaskType { get; set; }

        /// <summary>
        /// 监听发送任务（型号启动包）接受数据完成
        /// </summary>
        public static Hashtable C3_Table = new Hashtable();
        /// <summary>
        /// 监听发送任务（型号启动包）接受数据完成
        /// </summary>
        public static ConcurrentDictionary<string, object> C3_Table2 = new ConcurrentDictionary<string, object>();        
        /// <summary>
        /// 用于存储每个步骤完成状态的字典
        /// </summary>
        public static Dictionary<string, bool> C3_StepFinishStatus = new Dictionary<string, bool>();


        /// <summary>
        /// Reassembly buffer for multi-packet replies: packet n (1-based) is copied to offset
        /// (n-1)*110. This class never clears it, so bytes from an earlier, longer reply stay past
        /// the end of a shorter one.
        /// </summary>
        public static byte[] Allbytes { get; set; } = new byte[65472];

        public Func<string, int, int, Task> UpdateProgress { get; set; }
        /// <summary>
        /// Invoked without awaiting, with ("ReturnStatus", 1, 1, 1), once a task reply has been
        /// parsed; UpdateProgress is not called anywhere in this class.
        /// </summary>
        public Func<string, int, int, int, Task> PublishUpdateProgress { get; set; }


        /// <summary>
        /// Only the first instance builds the shared serial object and binds the four receive
        /// handlers to its own methods. Instances created later reuse that object, so incoming
        /// frames always reach the first instance and its PublishUpdateProgress delegate.
        /// </summary>
        public SpecListening()
        {
            if (serial == null)
            {
                serial = new SerialOperationStreamUtil();
                serial.BaudRate = 115200;

                serial.ConnectFunc = HandleConnectEvent;
                serial.ReciverTaskStatusListeningFunc = HandleReciverTaskStatusListeningEvent;
                serial.ReciverFeedbackFunc = HandleReciverFeedbackEvent;
                serial.ReciverTaskFeedbackFunc = HandleReciverTaskFeedbackEvent;
            }
        }

        /// <summary>
        /// 打开端口
        /// </summary>
        /// <returns></returns>
        public virtual bool OpenPort(string port)
        {
            if (serial.SerialOpen(port))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 关闭端口
        /// </summary>
        /// <returns></returns>
        public virtual void ClosePort()
        {
            // Resets only the shared status and leaves the port open; CloseConnectPort also closes
            // it.
            if (serial != null)
            {
                serial.serialStatus = SerialOperationStreamUtil.SerialStatus.None;
            }
        }
        public virtual void CloseConnectPort()
        {
            if (serial != null)
            {
                serial.serialStatus = SerialOperationStreamUtil.SerialStatus.None;
                serial.SerialClose();
            }
        }

        /// <summary>
        /// 握手
        /// </summary>
        /// <param name="com"></param>
        /// <param name="pwd"></param>
        /// <returns></returns>
        public virtual ZentaRo.Model.Common.ReturnResult Handshake(string com, string pwd = "00")
        {
            // Any exception is logged and reported as "Fail", so callers never see a throw from
            // here.
            try
            {
                if (serial != null && serial.SerialOpen(com))
                {
                    // A heartbeat already seen by the receive handler counts as a live session, so
                    // success is returned without sending a new handshake.
                    if (C3_Table["C3_HeartBeatData"] is bool isHeart && isHeart)
                    {
                        return new ZentaRo.Model.Common.ReturnResult { Success = true, Msg = "Success" };
                    }

                    serial.serialStatus = SerialOperationStreamUtil.SerialStatus.None;

                    var isSuccess = false;
                    var i = 0;
                    IsErrorPwd = false;
                    //对讲机能一直握手
                    serial.serialFeedbackStatus = SerialOperationStreamUtil.SerialFeedbackStatus.Handshake;

                    // Each attempt can block about one second in HandShakeDone plus one more
                    // second of delay, so five attempts take up to about ten seconds. Only
                    // HandshakeSuccess, HandshakeFail or the fifth attempt stop the loop, and
                    // isSuccess keeps the result of the last attempt made.
                    while (serial.serialFeedbackStatus != SerialOperationStreamUtil.SerialFeedbackStatus.HandshakeSuccess && serial.serialFeedbackStatus != SerialOperationStreamUtil.SerialFeedbackStatus.HandshakeFail && i < 5)
                    {
                        isSuccess = StartHandshake(pwd);
                        i++;
                        Task.Delay(1000).Wait();
                    }

                    // IsErrorPwd takes priority over isSuccess, so a refusal reported through
                    // HandleConnectEvent yields "Handle_IsErrorPwd".
                    return new ZentaRo.Model.Common.ReturnResult { Success = isSuccess, Msg = IsErrorPwd ? "Handle_IsErrorPwd" : isSuccess ? "Success" : "Fail" };
                }

                return new ZentaRo.Model.Common.ReturnResult { Success = false, Msg = "Fail" };
            }
            catch (Exception ex)
            {
                LogsUtil.Info("握手异常:" + ex.ToString());
                return new ZentaRo.Model.Common.ReturnResult { Success = false, Msg = "Fail" };
            }
        }

        /// <summary>
        /// 开始握手
        /// </summary>
        /// <param name="pwd"></param>
        /// <returns></returns>
        public virtual bool StartHandshake(string pwd)
        {
            // The request is the hex text of the magic header, a length field, a fixed block, a
            // 32-byte type block and the password hex, then a CRC16 and a closing FF byte.
            string MagicData = DataConvertUtil.ASCIItoHEX("RDTP") + "0100000000000000";
            string typeData = DataConvertUtil.ASCIItoHEX("C3").PadRight(64, '0');
            // typeData is padded to 64 hex digits, so the length is 64/2+15 = 47 = 0x2F, which
            // IntToLEStr writes low byte first as "2F00".
            string v = IntToLEStr(typeData.Length / 2 + 15, 2) + "000000000100" + typeData;
            string data = MagicData + v + pwd;
            serial.serialStatus = SerialOperationStreamUtil.SerialStatus.ModifyBaudRateComplete;


            serial.serialFeedbackStatus = SerialOperationStreamUtil.SerialFeedbackStatus.Handshake;
            // The CRC covers data.Length/2 bytes, which is the byte count of the hex text, and it
            // is computed before the FF end byte is appended.
            var dataStr = data + CRCUtil.CalculateCRC16(data, (short)(data.Length / 2), 2) + "FF";
            serial.DataSend(dataStr);
            // Sending does not wait for a reply; HandShakeDone polls the status that
            // HandleConnectEvent changes on the receive side.
            if (HandShakeDone())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 连接事件
        /// </summary>
        /// <param name="Isconnect"></param>
        /// <returns></returns>
        public virtual async Task HandleConnectEvent(bool Isconnect)
        {
            // A successful connect sets NoneH, which is the value HandShakeDone waits for to
            // report success.
            if (Isconnect)
            {
                //对讲机能一直握手
                serial.serialFeedbackStatus = SerialOperationStreamUtil.SerialFeedbackStatus.NoneH;
            }
            else
            {
                // A refused handshake ends the attempts with the wrong-password message.
                IsErrorPwd = true;
                serial.serialFeedbackStatus = SerialOperationStreamUtil.SerialFeedbackStatus.HandshakeFail;
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// 握手是否完成
        /// </summary>
        /// <returns></returns>
        public virtual bool HandShakeDone()
        {
            // Polls every 100 ms. i runs from 2 to 11 with one delay per step, so it gives up
            // after ten delays (about one second) and returns false. It returns true only when the
            // status is NoneH and false on HandshakeFail.
            var i = 1;
            while (serial.serialFeedbackStatus != SerialOperationStreamUtil.SerialFeedbackStatus.NoneH && serial.serialFeedbackStatus != SerialOperationStreamUtil.SerialFeedbackStatus.HandshakeFail)
            {
                i++;
                Task.Delay(100).Wait();
                if (i > 10) return false;
            }

            if (serial.serialFeedbackStatus == SerialOperationStreamUtil.SerialFeedbackStatus.NoneH)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 监听发送任务（型号启动包）接收事件
        /// </summary>
        /// <param name="byteData"></param>
        /// <returns></returns>
        public virtual async Task HandleReciverTaskStatusListeningEvent(byte[] byteData)
        {
            try
            {
                // A frame shorter than 15 bytes, including an empty one, throws on the index-14
                // reads below and ends in the catch, which flags a communication anomaly.
                var ChatData = byteData.ToArray();

                // A frame that fails the BDTP CRC check is dropped with no status change. A
                // non-final packet sets IsFinish and falls through, but the later branches need
                // other values at index 14, so none of them match it.
                if (ChatData.Length > 0 && ChatData[14] == 0xF6)//高级数据结构体
                {
                    if (!BDTP_PageDataCrc16Ver(ChatData, 128)) return;
                    serial.packageIndex = ChatData[8];
                    serial.totalpackage = ChatData[9];
                    serial.packageIndex += 1;

                    // The big-endian length at bytes 6–7 counts 7 bytes ahead of the payload,
                    // which starts at index 15. For example, 0x00,0x20 gives 32, so 25 payload
                    // bytes are taken from index 15.
                    int datalen = ChatData[7] + ChatData[6] * 256;
                    var ss = ChatData.Skip(15)
                        .Take(datalen - 7)
                        .ToArray();

                    // Stores only payloads of 1 to 110 bytes that pass the space check; a packet
                    // outside this range is not stored, but it still counts toward the completion
                    // test below.
                    if (ss.Length > 0 && ss.Length <= 110 && ss.Length <= Allbytes.Length - (serial.packageIndex - 1) * 128)
                    {
                        ss.CopyTo(Allbytes, (serial.packageIndex - 1) * 110);//分帧拼接
                        LogsUtil.Info($"【发送任务】_接收数据包数序号{serial.packageIndex}");
                    }
                    // Byte 8 is the zero-based packet index and byte 9 the packet count, so with a
                    // count of 3 the reply completes on the packet whose byte 8 is 2.
                    if (serial.packageIndex == serial.totalpackage)
                    {
                        serial.serialStatus = SerialOperationStreamUtil.SerialStatus.ListeningComplete;
                        serial.IsFinish = true;
                        isModelBootUp = true;
                        // This path leaves the port status as ListeningComplete, because
                        // PublishTask_HandleReciverEvent2 does not call ClosePort.
                        PublishTask_HandleReciverEvent2();
                        return;
                    }

                    serial.IsFinish = true;
                }


                // Same reassembly as the 0xF6 branch, but on the final packet IsFinish is set to
                // false and the parser that ends with ClosePort is used.
                if (ChatData.Length > 0 && ChatData[14] == 0x06)//任务完成标志
                {
                    if (!BDTP_PageDataCrc16Ver(ChatData, 128)) return;
                    serial.packageIndex = ChatData[8];
                    serial.totalpackage = ChatData[9];
                    serial.packageIndex += 1;

                    int datalen = ChatData[7] + ChatData[6] * 256;
                    var ss = ChatData.Skip(15)
                        .Take(datalen - 7)
                        .ToArray();
                    LogsUtil.Info("【发送任务】_接收数据" + DataConvertUtil.ByteToHexStr(ss));

                    if (ss.Length > 0 && ss.Length <= 110 && ss.Length <= Allbytes.Length - (serial.packageIndex - 1) * 128)
                    {
                        ss.CopyTo(Allbytes, (serial.packageIndex - 1) * 110);//分帧拼接
                        LogsUtil.Info($"【发送任务】_接收数据包数序号{serial.packageIndex}");
                    }
                    if (serial.packageIndex == serial.totalpackage)
                    {
                        serial.serialStatus = SerialOperationStreamUtil.SerialStatus.ListeningComplete;
                        serial.IsFinish = false;
                        isModelBootUp = true;
                        PublishTask_HandleReciverEvent();
                        return;
                    }

                    serial.IsFinish = true;
                    return;
                }
                // Heartbeat frames are exactly matched on fixed bytes and a trailing 0xFF at index
                // 24. The step-finished branches are else-branches of this length test, so they
                // only handle frames shorter than 25 bytes.
                if (ChatData.Length >= 25)
                {
                    if (ChatData[0] == 0x52 &&
                    ChatData[1] == 0x44 && ChatData[2] == 0x54 &&
                    ChatData[3] == 0x50 && ChatData[12] == 0x08 && ChatData[24] == 0xFF)
                    {
                        // The two heartbeat variants differ at byte 20 and in bytes 22–23, which
                        // is where RDTP_PageDataCrc16Ver reads the CRC of a 25-byte frame. Either
                        // variant makes the next Handshake call return success at once.
                        if (ChatData[14] == 0x70 && ChatData[15] == 0x01 && ChatData[20] == 0x00 && ChatData[21] == 0x00 && ChatData[22] == 0xD7 && ChatData[23] == 0x7A)
                        {
                            C3_Table["C3_HeartBeatData"] = true;
                            isModelBootUp = true;
                        }
                        if (ChatData[14] == 0x70 && ChatData[15] == 0x01 && ChatData[20] == 0x01 && ChatData[21] == 0x00 && ChatData[22] == 0xD6 && ChatData[23] == 0xEA)
                        {
                            C3_Table["C3_HeartBeatData"] = true;
                            isModelBootUp = true;
                        }
                    }
                }
                //循环框数据控制字
                else if (ChatData[14] == 0x1F && ChatData[15] == 0x01)
                {
                    // The key is built from the decimal value of byte 14, so this branch writes
                    // "31_IsFinish", the 0x2D branch "45_IsFinish" and the 0x2C branch
                    // "44_IsFinish".
                    serial.IsFinish = true;
                    int DataCode = ChatData[14];
                    //使用当前 IsFinish 属性
                    C3_StepFinishStatus[$"{DataCode}_IsFinish"] = true;
                    serial.serialStatus = SerialOperationStreamUtil.SerialStatus.CompleteDataTransferCompletion;
                    return;
                }
                else if (ChatData[14] == 0x2D && ChatData[15] == 0x01)
                {
                    serial.IsFinish = true;
                    int DataCode = ChatData[14];
                    //使用当前 IsFinish 属性
                    C3_StepFinishStatus[$"{DataCode}_IsFinish"] = true;
                    serial.serialStatus = SerialOperationStreamUtil.SerialStatus.CompleteDataTransferCompletion;
                    return;
                }
                else if (ChatData[14] == 0x2C && ChatData[15] == 0x01)
                {
                    serial.IsFinish = true;
                    int DataCode = ChatData[14];
                    //使用当前 IsFinish 属性
                    C3_StepFinishStatus[$"{DataCode}_IsFinish"] = true;
                    serial.serialStatus = SerialOperationStreamUtil.SerialStatus.CompleteDataTransferCompletion;
                    return;
                }

            }
            catch (Exception ex)
            {
                // Parsing errors are reported only through the shared status and the log, never to
                // the caller of the delegate.
                serial.serialStatus = SerialOperationStreamUtil.SerialStatus.HandleCommunicationAnomalies;
                LogsUtil.Info(ex.ToString());
            }

            await Task.CompletedTask;
        }

        #region 发送任务        

        /// <summary>
        /// 发送任务，对讲机反馈数据处理
        /// </summary>
        public virtual void PublishTask_HandleReciverEvent()
        {

            try
            {
                // Removing the old entry first keeps the Hashtable Add below from throwing on a
                // duplicate key.
                C3_Table.Remove("C3_TaskMgtDisposeData");
                if (Allbytes.Length > 0)
                {
                    var temp = new C3_TaskMgt();
                    //响应状态
                    string t = DataConvertUtil.BytesToStr(Allbytes, 0, 1);
                    // Allbytes is read as length-prefixed fields: byte 1 is the length of the
                    // version field that starts at 2. The serial-number length sits at status+3
                    // and its bytes start at status+4; the return-status length sits at
                    // status+pack1Len+5. For example, with status=2 and pack1Len=4, the serial is
                    // bytes 6–9, its length byte 5, and the return status starts at 12.
                    int status = Allbytes[1];
                    int taskVsersion = Convert.ToInt32(DataConvertUtil.ByteToHexStr(Allbytes.Skip(2).Take(status).ToArray()).Replace(" ", ""), 16);
                    //返回序列号号
                    int pack1Len = Allbytes[status + 3];
                    var serialNumberBytes = DataConvertUtil.ByteToHexStr(Allbytes.Skip(status + 4).Take(pack1Len).ToArray());
                    int returnStatusDataLen = Allbytes[status + pack1Len + 5];
                    // The hex text of the return-status bytes is parsed as a decimal number; text
                    // that is not a decimal number throws, skips the table update and goes
                    // straight to the finally block.
                    int returnStatus = Int32.Parse(DataConvertUtil.ByteToHexStr(Allbytes.Skip(status + pack1Len + 6).Take(returnStatusDataLen).ToArray()));

                    //任务进度
                    TaskProgressEnum taskProgress = TaskProgressEnum.表示接受任务正在执行任务;

                    // Codes 1 to 4 each select a specific progress value; any other code keeps the
                    // default set above.
                    if (returnStatus == 1)
                    {
                        taskProgress = TaskProgressEnum.表示任务被DMO中继进行转发;
                    }
                    else if (returnStatus == 2)
                    {
                        taskProgress = TaskProgressEnum.表示任务被终端设备不支持DMO无法执行该任务;
                    }
                    else if (returnStatus == 3)
                    {
                        taskProgress = TaskProgressEnum.表示DMO中继无法识别请求的ID类型;
                    }
                    else if (returnStatus == 4)
                    {
                        taskProgress = TaskProgressEnum.等待任务响应超时;
                    }

                    temp.SerialNumber = DataConvertUtil.Str16toStr10_BigInt(serialNumberBytes.Replace(" ", "")).ToString();
                    temp.TaskProjgress = taskProgress;
                    temp.TaskType = returnStatus;

                    // The result is written to both the Hashtable and the concurrent dictionary
                    // under the same key, so readers of either table see it.
                    C3_Table.Add("C3_TaskMgtDisposeData", temp);

                    C3_Table2.AddOrUpdate("C3_TaskMgtDisposeData", temp, (key, oldValue) => temp);
                }
            }
            catch (Exception ex)
            {
                LogsUtil.Info(ex.ToString());
            }
            finally
            {
                // Runs even when parsing failed, so listeners are notified in every case and must
                // check the tables for a result.
                _ = PublishUpdateProgress?.Invoke("ReturnStatus", 1, 1, 1);

                ClosePort();
            }
        }

        /// <summary>
        /// 发送任务，对讲机反馈数据处理
        /// </summary>
        public virtual void PublishTask_HandleReciverEvent2()
        {

            try
            {
                C3_Table.Remove("C3_TaskMgtDisposeData");
                if (Allbytes.Length > 0)
                {
                    var temp = new C3_TaskMgt();
                    //响应状态
                    string t = DataConvertUtil.BytesToStr(Allbytes, 0, 1);
                    int status = Allbytes[1];
                    int taskVsersion = Convert.ToInt32(DataConvertUtil.ByteToHexStr(Allbytes.Skip(2).Take(status).ToArray()).Replace(" ", ""), 16);
                    //返回序列号
                    int pack1Len = Allbytes[status + 3];
                    var serialNumberBytes = DataConvertUtil.ByteToHexStr(Allbytes.Skip(status + 4).Take(pack1Len).ToArray());
                    int returnStatusDataLen = Allbytes[status + pack1Len + 5];
                    // Only the first byte of the return-status field is read here, and the
                    // progress is decided from CurrentTaskType rather than from this reply.
                    byte progress = Allbytes[status + pack1Len + 6];
                    var completeStatusBytes = Allbytes.Skip(status + 4).Take(pack1Len).ToArray();
                    string statusStr = BitConverter.ToUInt32(completeStatusBytes, 0).ToString().Replace(" ", "");

                    temp.SerialNumber = DataConvertUtil.Str16toStr10_BigInt(serialNumberBytes.Replace(" ", "")).ToString();
                    temp.TaskProjgress = TaskProgressEnum.表示接受任务正在执行任务;
                    //取消任务
                    if (CurrentTaskType == Spec.C3.PublishTaskType.CancelTask)
                    {
                        temp.TaskProjgress = TaskProgressEnum.表示任务被DMO中继进行转发;
                    }
                    //发送任务
                    else if (CurrentTaskType == Spec.C3.PublishTaskType.NewTask)
                    {
                        temp.TaskProjgress = TaskProgressEnum.表示接受任务正在执行任务;
                    }
                    // A value of 254 overrides the choice made from the task type and marks the
                    // task as failed.
                    if (progress == 254)//超出范围
                    {
                        temp.TaskProjgress = TaskProgressEnum.任务失败或者执行失败_Err;
                    }

                    C3_Table.Add("C3_TaskMgtDisposeData", temp);

                    C3_Table2.AddOrUpdate("C3_TaskMgtDisposeData", temp, (key, oldValue) => temp);
                }
            }
            catch (Exception ex)
            {
                LogsUtil.Info(ex.ToString());
            }
            finally
            {
                _ = PublishUpdateProgress?.Invoke("ReturnStatus", 1, 1, 1);
            }
        }

        #endregion

        private string GetStr()
        {
            return "";
        }

        /// <summary>
        /// 回告反馈事件
        /// </summary>
        /// <param name="byteData"></param>
        /// <returns></returns>
        public virtual async Task HandleReciverFeedbackEvent(byte[] byteData)
        {
            await Task.CompletedTask;
        }
        /// <summary>
        /// 任务反馈事件
        /// </summary>
        /// <param name="byteData"></param>
        /// <returns></returns>
        public virtual async Task HandleReciverTaskFeedbackEvent(byte[] byteData)
        {
            await Task.CompletedTask;
        }
        /// <summary>
        /// int类型转小端序列字符串
        /// </summary>
        /// <param name="index"></param>
        /// <param name="resultLength"></param>
        /// <returns></returns>
        public virtual string IntToLEStr(int index, int resultLength)
        {
            // Only the low 16 bits are used and the bytes are swapped; resultLength is not read.
            // For example, 47 becomes "002F" and then "2F00".
            var i = index.ToString("X").PadLeft(4, '0');
            i = i.Substring(2, 2) + i.Substring(0, 2);
            return i;
        }

        public static bool RDTP_PageDataCrc16Ver(byte[] currentPageByte)
        {
            return RDTP_PageDataCrc16Ver(currentPageByte, 128);
        }

        public static bool BDTP_PageDataCrc16Ver(byte[] currentPageByte)
        {
            return BDTP_PageDataCrc16Ver(currentPageByte, 128);
        }

        /// <summary>
        /// TAI处理帧CRC校验
        /// </summary>
        /// <param name="currentPageByte"></param>
        /// <returns></returns>
        public static bool RDTP_PageDataCrc16Ver(byte[] currentPageByte, int pageLength)
        {
            // Frames up to 13 bytes are rejected. The CRC is the two bytes before the final byte
            // and covers everything before them.
            if (currentPageByte.Length > 13)
            {
                // The data length is byte 12 minus 6 (0 if byte 12 is 6 or less) plus byte 13
                // pages. For example, byte 12 = 8 and byte 13 = 0 give 2, which requires at least
                // 25 bytes.
                int a = currentPageByte[12] > 6 ? currentPageByte[12] - 6 : 0;
                int dataLength = a + currentPageByte[13] * pageLength;
                if (currentPageByte.Length - 23 >= dataLength)
                {
                    var crcCode = currentPageByte.Skip(currentPageByte.Length - 3).Take(2).ToArray();
                    var crcdata = currentPageByte.Take(currentPageByte.Length - 3).ToArray();
                    var computedCrcCode = CRCUtil.CalculateCRC16(DataConvertUtil.ByteToHexStr(crcdata).Replace(" ", ""), (short)crcdata.Length, 2);



                    if (!DataConvertUtil.ByteToHexStr(crcCode).Replace(" ", "").Equals(computedCrcCode))
                    {

                        return false;

                    }
                }
                else
                    return false;
            }
            else
                return false;
            return true;
        }

        /// <summary>
        /// BDTP文件帧CRC校验
        /// </summary>
        /// <param name="currentPageByte"></param>
        /// <param name="pageLength"></param>
        /// <returns></returns>
        public static bool BDTP_PageDataCrc16Ver(byte[] currentPageByte, int pageLength)
        {
            if (currentPageByte.Length >= 17)
            {
                // Big-endian length from bytes 6–7; the frame must hold 8 header bytes, that many
                // data bytes and 2 CRC bytes.
                var dataLength = currentPageByte[7] + currentPageByte[6] * 256;
                if (currentPageByte.Length - 10 >= dataLength)
                {
                    // The CRC is read right after the data, not at the end of the frame, so
                    // trailing bytes past dataLength+10 are ignored. For example, a length of 32
                    // checks bytes 0–39 against bytes 40–41.
                    var crcCode = currentPageByte.Skip(dataLength + 8).Take(2).ToArray();
                    var crcdata = currentPageByte.Take(dataLength + 8).ToArray();
                    var computedCrcCode = CRCUtil.CalculateCRC16_BigEndian(DataConvertUtil.ByteToHexStr(crcdata).Replace(" ", ""), (short)crcdata.Length, 2);

                    if (!DataConvertUtil.ByteToHexStr(crcCode).Replace(" ", "").Equals(computedCrcCode))
                    {

                        return false;

                    }
                }
                else
                    return false;
            }
            else
                return false;
            return true;
        }

        /// <summary>
        /// 去除数据区后多余的填充数据（0xFF）并保留结束帧
        /// </summary>
        /// <param name="data">原始数据</param>
        /// <returns>去除多余填充数据并保留结束帧后的数据</returns>
        public static byte[] RemovePaddingAndKeepEndFrame(byte[] data)
        {
            // 找到数据区最后一个非 0xFF 的位置
            int lastNonPaddingIndex = data.Length - 1;
            // Every trailing 0xFF is treated as padding, including a real data byte of 0xFF at the
            // end.
            while (lastNonPaddingIndex >= 0 && data[lastNonPaddingIndex] == 0xFF)
            {
                lastNonPaddingIndex--;
            }

            // 截取数据区中的非填充部分
            // 如果 lastNonPaddingIndex 小于 0，表示数据区全部是填充数据
            if (lastNonPaddingIndex >= 0)
            {
                // For example, {01 02 FF FF} gives lastNonPaddingIndex 1 and the result {01 02
                // FF}; an empty or all-0xFF input falls through to the single {FF} below.
                byte[] result = new byte[lastNonPaddingIndex + 2]; // 结果长度为非填充部分 + 1 字节结束帧
                Array.Copy(data, result, lastNonPaddingIndex + 1); // 复制非填充数据部分
                result[lastNonPaddingIndex + 1] = 0xFF; // 添加结束帧

                return result;
            }

            return new byte[] { 0xFF }; // 如果都是填充数据，则只返回结束帧
        }
    }
}
