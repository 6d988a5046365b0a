/*
 * Drives one serial port through a static SerialPortStream that every instance shares. SerialOpen
 * configures the port as 8 data bits, no parity, one stop bit at BaudRate, and attaches the
 * receive handler. Writes go out through DataSend, SendText, SendHex or SendBytes. Received bytes
 * build up in resultBytes until a frame is complete, then the whole batch goes to a callback
 * chosen by serialStatus. Callers must therefore set serialStatus before sending for the reply to
 * reach the right callback.
 */
using System;

using RJCP.IO.Ports;

namespace WorkOrder.Utils;

/// <summary>
/// 串口操作负责通信层面的异步响应接收
/// </summary>
public class SerialOperationStreamUtil
{
    /// <summary>
    /// Invoked with true or false from the handshake states; the other three callbacks receive the
    /// raw reply bytes.
    /// </summary>
    public Func<bool, Task>? ConnectFunc;
    public Func<byte[], Task>? ReciverFeedbackFunc;
    public Func<byte[], Task>? ReciverTaskFeedbackFunc;
    public Func<byte[], Task>? ReciverTaskStatusListeningFunc;


    /// <summary>
    /// 串口是否处于准备状态
    /// 可以进行写数据相关操作
    /// </summary>
    public Func<Task>? DeviceIsReadyUpdate { get; set; }


    /// <summary>
    /// 对下位返回信息，进行异步等待反馈
    /// </summary>
    /// <returns></returns>
    public Func<string, Task>? DeviceFeedback { get; set; }

    /// <summary>
    /// 串口实例
    /// </summary>
    public static SerialPortStream? stream;

    /// <summary>
    /// The aliases reuse the first three values, so a value compares equal under each of its names,
    /// for example Handshake == NoResponse.
    /// </summary>
    public enum SerialFeedbackStatus
    {
        Normal,
        NoResponse,
        Wrong,

        // The same states under the names the handshake uses.
        Handshake = NoResponse,
        HandshakeSuccess = Normal,
        NoneH = Normal,
        Idle = Normal,
        HandshakeFail = Wrong
    }

    public bool IsFinish = false;
    public bool IsSingleFinish = false;
    public int packageSingleIndex = 0;
    public int packageIndex = 0;
    public int BaudRate { get; set; } = 115200;
    public string PortName { get; set; } = "";
    public int totalpackage = 2;

    /// <summary>
    /// Each value is a command code, and every alias reuses one of the four codes.
    /// </summary>
    public enum SerialStepType
    {
        BasicInfo = 0x2c,
        ContactGroupList = 0x2D,
        ContactList = 0x1F,
        FixedInfo=0x03,

        // The same steps under the names the readers and writers use; no new codes, since Read
        // reads every code.
        基本配置 = BasicInfo,
        组列表 = ContactGroupList,
        工服 = ContactList,
        固定信息 = FixedInfo,
        Read_Basic = BasicInfo,
        Read_Model = FixedInfo,
        Read_C1_Basic = BasicInfo,
        Read_C4_Export = FixedInfo,
        SetPTTID = BasicInfo,
        SetIndividualModel = ContactList,
        WriteOther = ContactGroupList
    }

    public enum SerialStatus
    {
        ReadDone = 0,
        WriteDone,
        HandShakeDone,
        Reading,
        Writing,
        HandShake,
        None,
        Publish,
        PublishDone,
        PublishError,
        Cancel,
        CancelDone,

        // The same states under the names the device classes set, so the receive switch routes
        // each of them.
        Transfering = Reading,
        Idle = ReadDone,
        Downloading = Writing,
        Success = WriteDone,
        CompleteDataTransferCompletion = WriteDone,
        ModifyBaudRateComplete = HandShake,
        DownloadTasking = Publish,
        DownloadTaskingSuccess = PublishDone,
        DownloadTaskFail = PublishError,
        ListeningComplete = None,
        HandleCommunicationAnomalies = None
    }

    public SerialFeedbackStatus serialFeedbackStatus = SerialFeedbackStatus.Normal;

    /// <summary>
    /// Selects the callback for the next complete reply. None, the starting value, routes replies
    /// to ReciverTaskStatusListeningFunc, and SerialOpen resets it to None when it opens a closed
    /// port.
    /// </summary>
    public SerialStatus serialStatus = SerialStatus.None;

    //发送接收公用
    public Queue<byte> resultBytes { get; set; } = [];

    private byte[] Buff = new byte[4096];

    public SerialOperationStreamUtil()
    {
        // Replaces the static stream, so every instance then works on the stream created last.
        stream = new SerialPortStream();
    }

    //串口检测
    public static List<string> SerialCheck()
    {
        // Works only once an instance has created the static stream.
        var results = new List<string>();
        results.AddRange(stream.GetPortNames());
        return results;
    }

    //串口Open
    public bool SerialOpen(string port)
    {
        // An already open port is returned as it is, so a new port or BaudRate takes effect only
        // after SerialClose.
        if (stream != null)
            if (stream.IsOpen)
                return true;

            else
            {
                try
                {
                    serialStatus = SerialStatus.None;
                    // A reply cut off by the last close is not taken as the start of the next one.
                    resultBytes.Clear();
                    // Any exception from closing is ignored, so configuration always goes ahead.
                    stream.Close();
                }
                catch (Exception)
                {
                }

                stream.PortName = port;
                stream.BaudRate = BaudRate;
                stream.StopBits = RJCP.IO.Ports.StopBits.One;
                stream.DataBits = 8;
                stream.Parity = RJCP.IO.Ports.Parity.None;
                // A Read waits at most 200 ms.
                stream.ReadTimeout = 200;
                stream.Handshake = RJCP.IO.Ports.Handshake.None;
                stream.Encoding = System.Text.Encoding.GetEncoding("utf-8");
                // Handlers are attached on every open attempt; those of an earlier open are taken
                // off first, so each reply is handled once.
                stream.ErrorReceived -= Sp_ErrorReceived;
                stream.DataReceived -= Sp_DataReceived;
                stream.PinChanged -= Sp_PortChanged;
                stream.ErrorReceived += Sp_ErrorReceived;
                //接收
                stream.DataReceived += Sp_DataReceived;
                stream.PinChanged += Sp_PortChanged;
                try
                {
                    stream.Open();
                    // RTS is raised only after Open succeeds.
                    stream.RtsEnable = true;
                    LogsUtil.Info("打开串口" + PortName);
                    return true;
                }
                catch (Exception)
                {
                    LogsUtil.Info("串口" + PortName + "打开失败,串口处于关闭状态");
                    return false;
                }
            }
        else
        {
            // Reached only when the static stream is null.
            LogsUtil.Info("串口" + PortName + "打开失败,串口不存在");
            return false;
        }
    }

    private void Sp_ErrorReceived(object sender, SerialErrorReceivedEventArgs e)
    {
    }

    //串口关闭
    public void SerialClose()
    {
        if (stream != null && stream.IsOpen)
        {
            stream.Close();
            LogsUtil.Info("关闭串口" + PortName);
        }
        else
        {
            LogsUtil.Info("串口" + PortName + "关闭失败,串口处于关闭状态");
        }
    }

    /// <summary>
    /// Runs on the serial library's event thread. A reply may arrive in several chunks: the bytes
    /// are kept until the frame they start with is whole, then what has come is passed on as one
    /// reply.
    /// </summary>
    public void Sp_DataReceived(object sender, SerialDataReceivedEventArgs e)
    {
        // One read runs per event, up to ReadBufferSize bytes. A failed read drops this event and
        // leaves earlier bytes queued.
        var buffer = new byte[stream.ReadBufferSize];
        int recCounter = 0;
        try
        {
            recCounter = stream.Read(buffer, 0, buffer.Length);
        }
        catch (Exception)
        {
            return;
        }

        for (int i = 0; i < recCounter; i++)
        {
            resultBytes.Enqueue(buffer[i]);
        }

        // An RDTP frame is 17 bytes longer than the length in its bytes 12-13 (little-endian), a
        // BDTP frame is 128 bytes; bytes that start neither are passed on as they come.
        var received = resultBytes.ToArray();
        var magic = System.Text.Encoding.ASCII.GetString(received, 0, Math.Min(4, received.Length));
        var frameLength = 0;
        // RDTP with 10 00 in bytes 12-13 waits for 16 + 17 = 33 bytes, and with fewer than 14
        // bytes it waits for 14 so the length can be read. A prefix such as "RD" waits for 4
        // bytes, and any other bytes give 0 and pass at once. An empty queue also waits, since
        // "RDTP" starts with "".
        if (magic == "RDTP")
            frameLength = received.Length < 14 ? 14 : received[12] + received[13] * 256 + 17;
        else if (magic == "BDTP")
            frameLength = 128;
        else if ("RDTP".StartsWith(magic, StringComparison.Ordinal) || "BDTP".StartsWith(magic, StringComparison.Ordinal))
            frameLength = 4;
        if (received.Length < frameLength)
        {
            return;
        }

        // Everything queued is taken, so bytes past the frame's end travel with this reply rather
        // than starting the next one.
        var bytes1 = new byte[received.Length];
        for (int i = 0; i < bytes1.Length; i++)
        {
            bytes1[i] = resultBytes.Dequeue();
        }

        resultBytes.Clear();
        LogsUtil.Info("接收数据" + Utils.DataConvertUtil.ByteToHexStr(bytes1));
        // The Task each callback returns is discarded, so this handler neither waits for it nor
        // sees its exceptions.
        switch (serialStatus)
        {
            case SerialStatus.HandShake:
                //握手成功，切换速率
                if (bytes1.Length >= 24)
                {
                    // A handshake reply needs at least 24 bytes with 00 01 in bytes 14-15. Any
                    // other reply in this state reaches no callback.
                    if (bytes1[14] == 0x00 && bytes1[15] == 0x01 && bytes1[20] != 0x01)
                    {
                        ConnectFunc?.Invoke(true);
                    }
                    // 0x01 at [20]: the device refuses the password.
                    else if (bytes1[14] == 0x00 && bytes1[15] == 0x01)
                    {
                        ConnectFunc?.Invoke(false);
                    }
                }

                break;
            case SerialStatus.HandShakeDone:
                // Once the handshake is done, any complete reply reports the connection as up.
                ConnectFunc?.Invoke(true);
                break;
            case SerialStatus.Reading:
                ReciverFeedbackFunc?.Invoke(bytes1);
                LogsUtil.Info(Utils.DataConvertUtil.ByteToHexStr(bytes1));
                break;
            case SerialStatus.Writing:
                ReciverFeedbackFunc?.Invoke(bytes1);
                LogsUtil.Info(Utils.DataConvertUtil.ByteToHexStr(bytes1));
                break;
            // Replies in the done states and in None, including ones the device sends unprompted,
            // go to the status-listening callback.
            case SerialStatus.ReadDone:
                ReciverTaskStatusListeningFunc?.Invoke(bytes1);
                LogsUtil.Info(Utils.DataConvertUtil.ByteToHexStr(bytes1));
                break;
            case SerialStatus.WriteDone:
                ReciverTaskStatusListeningFunc?.Invoke(bytes1);
                LogsUtil.Info(Utils.DataConvertUtil.ByteToHexStr(bytes1));
                break;
            // Only Publish and its alias DownloadTasking route to ReciverTaskFeedbackFunc.
            case SerialStatus.Publish:
                ReciverTaskFeedbackFunc?.Invoke(bytes1);
                LogsUtil.Info(Utils.DataConvertUtil.ByteToHexStr(bytes1));
                break;
            case SerialStatus.PublishDone:
                ReciverTaskStatusListeningFunc?.Invoke(bytes1);
                LogsUtil.Info(Utils.DataConvertUtil.ByteToHexStr(bytes1));
                break;
            case SerialStatus.PublishError:
                ReciverTaskStatusListeningFunc?.Invoke(bytes1);
                LogsUtil.Info("发布任务，异常回传信息" + Utils.DataConvertUtil.ByteToHexStr(bytes1));
                break;
            case SerialStatus.None:
                ReciverTaskStatusListeningFunc?.Invoke(bytes1);
                LogsUtil.Info("自发回传信息接收" + Utils.DataConvertUtil.ByteToHexStr(bytes1));
                break;
            // Cancel and CancelDone land here, and their replies are dropped.
            default:
                break;
        }
    }

    public void Sp_PortChanged(object sender, SerialPinChangedEventArgs e)
    {
    }

    //串口数据发送
    public bool DataSend(string data)
    {
        try
        {
            if (stream != null && stream.IsOpen)
            {
                // Spaces in data are ignored and each pair of hex digits is sent as a byte. A bad
                // hex digit throws into the catch below, which returns false.
                SendHex(data);
                LogsUtil.Info("发送数据成功,数据:" + data);
                return true;
            }
            else
            {
                LogsUtil.Info("发送数据失败,串口处于关闭状态,数据:" + data);
                return false;
            }
        }
        catch (Exception e)
        {
            LogsUtil.Info("发送数据失败,数据:" + data + "\r\n 报错内容:" + e.ToString());
            return false;
        }
    }

    //模拟Serial Assist发送文本
    public bool SendText(string data)
    {
        try
        {
            // Writes the text's UTF-8 bytes as they are. Any error, a missing or closed port
            // included, returns false.
            byte[] buffer = System.Text.Encoding.GetEncoding("UTF-8").GetBytes(data);
            stream.Write(buffer, 0, buffer.Length);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    //模拟Serial Assist发送Hex
    public static void SendHex(string data)
    {
        // Unlike DataSend, this checks nothing and lets exceptions reach the caller.
        var buffer = DataConvertUtil.ToUTF16(data);
        stream.Write(buffer, 0, buffer.Length);
    }

    /// <summary>
    /// 发送byte[] Buff
    /// </summary>
    public static async Task SendBytes(byte[] byts)
    {
        // The write is synchronous, so the returned task is already complete.
        stream.Write(byts, 0, byts.Length);
        await Task.CompletedTask;
    }
}
