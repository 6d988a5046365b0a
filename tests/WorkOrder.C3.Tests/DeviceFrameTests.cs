/*
 * The tests play the radio on the far side of a pseudo-terminal pair against the one static
 * C3Rendaren. Each test starts a read, write, handshake or publish on a worker task and takes each
 * frame the program writes with dev.NextFrame. It checks the frame's bytes and checksum, then
 * answers with a frame built by PtyDevice.Rdtp or Bdtp. Results are read back from the
 * SpecListening tables and from the status strings the progress callbacks record. R and the tables
 * are static, so the constructor resets them and reopens the port before every test.
 */
using System.Text;
using RendarenHelper.Comm;
using RendarenHelper.Spec;
using RendarenHelper.Spec.C3;
using WorkOrder.Model.Spec;
using WorkOrder.Utils;
using static WorkOrder.Utils.SerialOperationStreamUtil;

namespace WorkOrder.C3.Tests;

/// <summary>
/// All classes in the "device" collection get the same PtyDevice instance, and xUnit does not run
/// tests of one collection in parallel.
/// </summary>
[CollectionDefinition("device")]
public class DeviceCollection : ICollectionFixture<PtyDevice> { }

/// <summary>
/// The frames C3Rendaren and SpecListening put on the serial line, and how they take the device's
/// replies, with the test as the device on the other end of a pseudo-terminal pair.
/// </summary>
[Collection("device")]
public class DeviceFrameTests
{
    // The serial link and its callbacks are static and bound to the first instance, as in the program.
    private static readonly C3Rendaren R = new C3Rendaren();
    private readonly PtyDevice dev;
    /// <summary>
    /// Holds the status strings from both progress callbacks. It is locked because the callbacks
    /// can run on the rendaren's threads while the test polls the list.
    /// </summary>
    private readonly List<string> progress = new();

    public DeviceFrameTests(PtyDevice dev)
    {
        this.dev = dev;
        // Both tables are static, so they are emptied to let each test see only what its own
        // exchange stored.
        SpecListening.C3_Table.Clear();
        SpecListening.C3_Table2.Clear();
        // Each callback keeps only the status string and ignores the other arguments; WaitFor
        // polls for these strings.
        R.UpdateProgress = (s, p, t) => { lock (progress) progress.Add(s); return Task.CompletedTask; };
        R.PublishUpdateProgress = (s, p, t, op) => { lock (progress) progress.Add(s); return Task.CompletedTask; };
        // The serial status is static and shared with every earlier test, so it is set back to
        // None before the port is opened again.
        SpecListening.serial.serialStatus = SerialStatus.None;
        Assert.True(R.OpenPort(dev.AppPort));
        dev.Drain();
    }

    /// <summary>
    /// This takes count bytes from start as uppercase hex. For example, bytes 0x03 and 0x02 at
    /// offsets 14 and 15 give "0302".
    /// </summary>
    private static string Hex(byte[] f, int start, int count) => string.Concat(f.Skip(start).Take(count).Select(b => b.ToString("X2")));

    /// <summary>
    /// This checks every 50 ms, so the default 8000 ms allows 160 checks. It needs an exact match,
    /// and on failure it lists every status seen.
    /// </summary>
    private void WaitFor(string status, int timeoutMs = 8000)
    {
        for (int i = 0; i < timeoutMs / 50; i++)
        {
            lock (progress) if (progress.Contains(status)) return;
            Thread.Sleep(50);
        }
        Assert.Fail($"no {status}; got {string.Join(",", progress)}");
    }

    /// <summary>
    /// This starts from length zero bytes and copies each part's decoded hex in at its byte offset,
    /// so a later part overwrites an earlier one where they overlap. Payload(64, (59, "01")) gives
    /// 128 hex digits, all zero except byte 59.
    /// </summary>
    private static string Payload(int length, params (int at, string hex)[] parts)
    {
        var bytes = new byte[length];
        foreach (var (at, hex) in parts) DataConvertUtil.HexStrTobyte(hex).CopyTo(bytes, at);
        return Convert.ToHexString(bytes);
    }

    /// <summary>
    /// Each ASCII character becomes two hex digits, so Name("Radio215") is 16 digits, 8 bytes.
    /// </summary>
    private static string Name(string s) => Convert.ToHexString(Encoding.ASCII.GetBytes(s));

    [Theory]
    [InlineData("52445450010000000000000008006d00000001000000", "072F")] // fail frame
    [InlineData("52445450010000000000000008006d00000001000100", "06BF")] // success frame
    [InlineData("524454500100000000000000080070010000010000 00", "D77A")] // heartbeat reply, mono
    [InlineData("52445450010000000000000008007001000001000100", "D6EA")] // heartbeat reply, stereo
    public void Checksum_MatchesTheCodesConstantFrames_AndTheCheckRejectsAFlippedByte(string body, string crc)
    {
        // The third case is written with a space inside the hex, which must not count toward the
        // length.
        body = body.Replace(" ", "");
        // The length is given in bytes, so 44 hex digits give 22.
        Assert.Equal(crc, CRCUtil.CalculateCRC16(body, (short)(body.Length / 2), 2));
        // The big-endian variant gives the same two bytes in the other order, e.g. "072F" becomes
        // "2F07".
        Assert.Equal(crc.Substring(2) + crc.Substring(0, 2), CRCUtil.CalculateCRC16_BigEndian(body, (short)(body.Length / 2), 2));
        // The whole frame is built as body, CRC and a trailing FF byte; flipping bit 0x10 of byte
        // 15, inside the body, must make the check fail.
        var frame = DataConvertUtil.HexStrTobyte(body + crc + "FF");
        Assert.True(SpecListening.RDTP_PageDataCrc16Ver(frame));
        frame[15] ^= 0x10;
        Assert.False(SpecListening.RDTP_PageDataCrc16Ver(frame));
    }

    [Fact]
    public void Handshake_SendsTypeModeAndPassword_AndOneAckEndsIt()
    {
        // Handshake blocks until the device replies, so it runs on a worker task while the test
        // reads and answers.
        var run = Task.Run(() => R.Handshake(dev.AppPort, PasswordUtil.GetPwd("1234", "", true)));
        var f = dev.NextFrame();
        // The 64 bytes are a 20-byte header, "C3" at 20 and 21, thirty zero bytes at 22 to 51, and
        // the password block from 52.
        Assert.Equal(64, f.Length);
        Assert.True(SpecListening.RDTP_PageDataCrc16Ver(f));
        Assert.Equal("5244545001000000000000002F00000000000100", Hex(f, 0, 20));
        Assert.Equal("C3", Encoding.ASCII.GetString(f, 20, 2));
        Assert.All(f.Skip(22).Take(30), b => Assert.Equal(0, b));
        Assert.Equal("00" + Name("1234") + "00000000", Hex(f, 52, 9));
        dev.Send(PtyDevice.Rdtp(0x00, 0x01, "000000000000"));
        var result = run.Result;
        Assert.True(result.Success);
        Assert.Equal("Success", result.Msg);
        // NextFrame waiting 500 ms must throw, showing no further frame was written.
        Assert.ThrowsAny<Exception>(() => dev.NextFrame(500)); // no second try after a success
    }

    [Fact]
    public void Handshake_AckArrivingInPieces_IsTakenWhole()
    {
        var run = Task.Run(() => R.Handshake(dev.AppPort, PasswordUtil.GetPwd("1234", "", true)));
        dev.NextFrame();
        // A serial port may hand one reply over in several reads: here part of the magic, the rest
        // of the header with the length, then the body.
        string ack = PtyDevice.Rdtp(0x00, 0x01, "000000000000");
        // The pieces are the first 3 bytes, the next 12 bytes, then the rest. The 100 ms pauses
        // make each piece arrive on its own.
        foreach (var piece in new[] { ack.Substring(0, 6), ack.Substring(6, 24), ack.Substring(30) })
        {
            dev.Send(piece);
            Thread.Sleep(100);
        }
        var result = run.Result;
        Assert.True(result.Success);
        Assert.Equal("Success", result.Msg);
        Assert.ThrowsAny<Exception>(() => dev.NextFrame(500)); // no second try after a success
    }

    [Fact]
    public void ConnectRead_AsksForBasicAndFixedInfo_AndParsesBoth()
    {
        var run = Task.Run(() => R.ReadPartModel(dev.AppPort, new List<SerialStepType> { SerialStepType.Read_C1_Basic, SerialStepType.Read_C4_Export }));
        var f = dev.NextFrame();
        // This checks the first 22 bytes: the header, the request for code 2C, then 00000100 and
        // two zero bytes.
        Assert.Equal("5244545001000000000000000800" + "2C02" + "00000100" + "0000", Hex(f, 0, 22));
        Assert.True(SpecListening.RDTP_PageDataCrc16Ver(f));
        dev.Send(PtyDevice.Rdtp(0x2C, 0x03, "00000100" + Payload(62, (0, "010100D70002"), (12, Name("Radio215") + "FFFFFF"))));

        f = dev.NextFrame();
        Assert.Equal("0302", Hex(f, 14, 2));
        dev.Send(PtyDevice.Rdtp(0x03, 0x03, "00000100" + Payload(64, (59, "01"))));

        // Once both replies are taken, the rendaren sends the success frame of the checksum
        // theory, with its trailing FF.
        Assert.Equal("52445450010000000000000008006D0000000100010006BFFF", Hex(dev.NextFrame(), 0, 25));
        WaitFor("Success");
        var basic = (C3_BasicInfo)SpecListening.C3_Table2[nameof(C3Enum.C3_BasicInfo)];
        Assert.Equal(("0215", "02", "Radio215", "1"), (basic.PTTID, basic.GroupID, basic.EquipmentName, basic.PermissionLevel));
        Assert.Equal(1, ((C3_FixedInfo)SpecListening.C3_Table2[nameof(C3Enum.C3_FixedInfo)]).SaleTerr);
        run.Wait();
    }

    [Fact]
    public void Read_DeviceAndGroupListsInTwoPackages_FollowsTheIndexTable()
    {
        var run = Task.Run(() => R.ReadPartModel(dev.AppPort, new List<SerialStepType> { SerialStepType.工服, SerialStepType.组列表 }));
        string filler = string.Concat(Enumerable.Repeat("FF", 97));
        // 1 + 3 + 97 bytes of index fill the first 101 bytes, so entries start at 101. 1701 bytes
        // are 3402 hex digits: package 0 carries the first 2048 digits (1024 bytes) and package 1
        // the other 1354 (677 bytes).
        string devices = Payload(1701, (0, "02" + "0001FF" + filler), (101, Name("Alpha")), (115, "00D7"), (117, Name("Bravo")), (131, "012D"));
        string groups = Payload(1701, (0, "03" + "000102" + filler), (101, Name("Field") + "000000000000000000FF02"),
            (117, Name("Office") + "0000000000000000FF03"), (133, Name("Nobody") + "0000000000000000FF00"));
        foreach (var (code, data) in new[] { (0x1F, devices), (0x2D, groups) })
        {
            for (int i = 0; i < 2; i++)
            {
                var f = dev.NextFrame();
                // Package i is asked for with i as a 2-byte little-endian number, e.g. i = 1 gives
                // "0100".
                Assert.Equal(code.ToString("X2") + "02" + "00000100" + DataConvertUtil.IntToLEStr(i, 2), Hex(f, 14, 8));
                string part = i == 0 ? data.Substring(0, 2048) : data.Substring(2048);
                dev.Send(PtyDevice.Rdtp(code, 0x03, DataConvertUtil.IntToLEStr(i, 2) + "0200" + part));
            }
        }
        dev.NextFrame(); // success frame
        WaitFor("Success");
        var devs = (List<C3_DevicesCommGroup>)SpecListening.C3_Table2[nameof(C3Enum.C3_DevDisposeData)];
        Assert.Equal(new[] { "Alpha|0215|15|02|0", "Bravo|0301|01|03|1" }, devs.Select(d => $"{d.EquipmentName}|{d.PTTID}|{d.EquipmentID}|{d.GroupID}|{d.SelectedIndex_EID}"));
        var grps = (List<C3_DevicesGroup>)SpecListening.C3_Table2[nameof(C3Enum.C3_GroupDisposeData)];
        // "Nobody" is in the payload, yet only two groups are expected, so that entry must not be
        // parsed into the group list.
        Assert.Equal(new[] { "Field|02", "Office|03" }, grps.Select(g => $"{g.GroupName}|{g.GroupID}"));
        run.Wait();
    }

    [Fact]
    public void Write_BasicConfigAndDeviceList_ThenClockAndSuccess()
    {
        var item = new C3_DevicesCommGroup { Id = 5, GroupID = "02", PTTID = "0215", EquipmentName = "Radio215", IsCreateTask = true };
        var list = new List<C3_DevicesCommGroup> { item, new C3_DevicesCommGroup { Id = 6, GroupID = "03", PTTID = "0301", EquipmentName = "Bravo" } };
        // The write steps read what to send from these table entries, so they are set before the
        // task starts.
        SpecListening.C3_Table[nameof(C3Enum.C3_DevDataItem)] = item;
        SpecListening.C3_Table[nameof(C3Enum.C3_DevCommGroupData)] = list;
        SpecListening.C3_Table2[nameof(C3Enum.C3_DevCommGroupData)] = list;
        var run = Task.Run(() => R.WriteIndividualModel(dev.AppPort, new List<SerialStepType> { SerialStepType.SetPTTID, SerialStepType.SetIndividualModel }));

        var f = dev.NextFrame();
        Assert.True(SpecListening.RDTP_PageDataCrc16Ver(f));
        Assert.Equal("4400" + "2C00" + "0000" + "0100", Hex(f, 12, 8));
        Assert.Equal("0100" + "00D7" + "FF02FFFF0000" + "0200" + Name("Radio215") + "FFFFFFFFFFFF", Hex(f, 20, 26));
        dev.Send(PtyDevice.Rdtp(0x2C, 0x01, "00000000"));

        f = dev.NextFrame();
        Assert.True(SpecListening.RDTP_PageDataCrc16Ver(f));
        Assert.Equal("8B00" + "1F00" + "0000" + "0100" + "02" + "0001FF", Hex(f, 12, 12));
        // Bravo's entry lies at offset 117 of the payload, which starts at byte 20 of the frame.
        Assert.Equal(Name("Bravo") + "000000000000000000" + "012D", Hex(f, 20 + 117, 16));
        dev.Send(PtyDevice.Rdtp(0x1F, 0x01, "00000000"));

        f = dev.NextFrame();
        var now = DateTime.Now;
        Assert.Equal(30, f.Length);
        Assert.True(SpecListening.RDTP_PageDataCrc16Ver(f));
        // The clock frame holds the year as a 2-byte little-endian number, then month and day as
        // one byte each.
        Assert.Equal("0D00" + "640000000001" + DataConvertUtil.IntToLEStr(now.Year, 2) + now.Month.ToString("X2") + now.Day.ToString("X2"), Hex(f, 12, 12));

        // The last frame ends like the success frame of the theory: CRC 06BF, then FF.
        Assert.Equal("06BFFF", Hex(dev.NextFrame(), 22, 3));
        // This is the mono heartbeat reply from the checksum theory, sent as the device's sign
        // that it is back.
        dev.Send("52445450010000000000000008007001000001000000D77AFF"); // heartbeat: the device is back
        WaitFor("Success", 3000);
        run.Wait();
    }

    /// <summary>
    /// The serial is decimal text printed as at least 8 uppercase hex digits. 2612130001 is too big
    /// for an int but below 2^32, so it fills exactly 8 digits.
    /// </summary>
    private static string SerialHex(string serial) => long.Parse(serial).ToString("X8");

    [Theory]
    [InlineData(PublishTaskType.NewTask, "00", TaskProgressEnum.Accepted)]
    [InlineData(PublishTaskType.CancelTask, "01", TaskProgressEnum.Received)]
    public void PublishAndCancel_SendTheTaskTlvs_AndTheDevicesF6AckEndsThem(PublishTaskType type, string action, TaskProgressEnum after)
    {
        var start = new DateTime(2026, 12, 13, 8, 0, 0);
        var task = new C3_TaskMgt { SerialNumber = "2612130001", PTTID = "0215", Description = "Check pump", StartTime = start, EndTime = start.AddHours(4) };
        var run = Task.Run(() => R.PublishTask(dev.AppPort, task, type, 7));

        var f = dev.NextFrame();
        Assert.True(SpecListening.BDTP_PageDataCrc16Ver(f));
        // This turns a local time into Unix seconds with the local offset at that moment, as 8 hex
        // digits.
        string unix(DateTime d) => new DateTimeOffset(d, TimeZoneInfo.Local.GetUtcOffset(d)).ToUnixTimeSeconds().ToString("X8");
        // The byte after 0001 is the 7 given to PublishTask (the FE test passes 8 and expects 08).
        // The action byte is 00 for a new task and 01 for a cancel.
        string tlv = "000107" + "0104" + SerialHex(task.SerialNumber) + "0201" + action + "3304" + unix(task.EndTime.Value) + "3404" + unix(start) + "150A" + Name("Check pump");
        // The length field counts the tlv bytes plus the 7 bytes after it (0001, 00D7, 0064, 06),
        // so the header is 15 bytes.
        Assert.Equal("424454500001" + (tlv.Length / 2 + 7).ToString("X4") + "0001" + "00D7" + "0064" + "06" + tlv, Hex(f, 0, 15 + tlv.Length / 2));
        // Three bytes after the tlv are skipped, and every byte after those must be FF.
        Assert.All(f.Skip(15 + tlv.Length / 2 + 3), b => Assert.Equal(0xFF, b));

        // The reply repeats the number and serial with 00; the Publish_DeviceAnswersFE test sends
        // FE there instead and expects "Fail".
        dev.Send(PtyDevice.Bdtp(0xF6, "000107" + "0104" + SerialHex(task.SerialNumber) + "020100"));
        WaitFor("Success");
        var result = (C3_TaskMgt)SpecListening.C3_Table["C3_TaskMgtDisposeData"];
        Assert.Equal(("2612130001", after), (result.SerialNumber, result.TaskProjgress.Value));
        run.Wait();
    }

    [Fact]
    public void Publish_DeviceAnswersFE_Fails()
    {
        var task = new C3_TaskMgt { SerialNumber = "2612130002", PTTID = "0215", Description = "x" };
        var run = Task.Run(() => R.PublishTask(dev.AppPort, task, PublishTaskType.NewTask, 8));
        dev.NextFrame();
        dev.Send(PtyDevice.Bdtp(0xF6, "000108" + "0104" + SerialHex(task.SerialNumber) + "0201FE"));
        WaitFor("Fail");
        Assert.DoesNotContain("Success", progress);
        run.Wait();
    }

    [Fact]
    public void TaskReport_WhileIdle_IsParsedAndReported_ABadChecksumIsNot()
    {
        string report = PtyDevice.Bdtp(0x06, "000101" + "0104" + SerialHex("2612130001") + "020104");
        // Hex digits 40 and 41, byte 20 of the frame, are replaced with AA, so the checksum no
        // longer matches.
        var bad = report.Substring(0, 40) + "AA" + report.Substring(42);
        var read = new ReadLog();
        // The logger is replaced so the test can tell when the program has read the bad frame.
        Serilog.Log.Logger = new Serilog.LoggerConfiguration().WriteTo.Sink(read).CreateLogger();
        dev.Send(bad);
        // The program passes on what has come as one frame: the good report is sent only once the bad one is read.
        Assert.True(SpinWait.SpinUntil(() => read.Has("接收数据" + DataConvertUtil.HexStrTobyte(bad).ByteToHexStr()), 8000), "the bad frame was not read");
        // CloseAndFlush puts a silent logger back in place of the test sink.
        Serilog.Log.CloseAndFlush();
        Thread.Sleep(500);
        // After half a second with no status, the bad frame is known to have produced no report.
        Assert.Empty(progress);

        dev.Send(report);
        WaitFor("ReturnStatus");
        var result = (C3_TaskMgt)SpecListening.C3_Table["C3_TaskMgtDisposeData"];
        Assert.Equal(("2612130001", TaskProgressEnum.Completed, 4), (result.SerialNumber, result.TaskProjgress.Value, result.TaskType));
    }

    /// <summary>The lines the program logs, to see what it has read from the line.</summary>
    private sealed class ReadLog : Serilog.Core.ILogEventSink
    {
        /// <summary>
        /// Locked because Emit runs on the program's threads while Has runs on the test's.
        /// </summary>
        private readonly List<string> lines = new();

        public void Emit(Serilog.Events.LogEvent logEvent)
        {
            lock (lines) lines.Add(logEvent.RenderMessage());
        }

        public bool Has(string line)
        {
            lock (lines) return lines.Contains(line);
        }
    }
}
