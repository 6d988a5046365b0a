/*
 * Runs each C3 device job through C3Rendaren against a C3Radio on the far end of a socat
 * pseudo-terminal pair, then checks what the radio holds and what the library put in its static
 * tables. DeviceLink is built once for the class and shared by all its tests: it starts socat,
 * opens the radio on the dev link and creates the library object that the tests point at the app
 * link. Each test instance rebinds both progress callbacks into a fresh list, and the last status
 * in it ("Success" or "Fail") is how a job's outcome is read. Data passes in and out through
 * SpecListening.C3_Table and C3_Table2, which Put fills the way the pages do. Blocking library
 * calls run under Within so that a stuck job fails instead of hanging.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using C3Device;
using RendarenHelper.Comm;
using RendarenHelper.Spec;
using RendarenHelper.Spec.C3;
using WorkOrder.Model.Spec;
using WorkOrder.Services;
using WorkOrder.Services.Data;
using WorkOrder.Utils;
using Xunit;
using static WorkOrder.Utils.SerialOperationStreamUtil;

namespace WorkOrder.C3Device.Tests;

/// <summary>
/// A pseudo-terminal pair made by socat: the device stand-in on one end, the program's C3Rendaren
/// (created by its type name, as RendarenService does) on the other.
/// </summary>
public sealed class DeviceLink : IDisposable
{
    /// <summary>
    /// The app end of the pair, which the library opens for every job.
    /// </summary>
    public string Port { get; }
    /// <summary>Prefix of the files the tests make (links, database, JSON), removed at the end.</summary>
    public string Stem { get; } = Path.Combine(Path.GetTempPath(), $"c3test-{Environment.ProcessId}");
    /// <summary>
    /// Log is set to do nothing, so the radio's messages are dropped.
    /// </summary>
    public C3Radio Radio { get; } = new() { Log = _ => { } };
    /// <summary>
    /// One instance serves every test in the class, so the test constructor rebinds its callbacks
    /// each time.
    /// </summary>
    public C3Rendaren Rendaren { get; }
    private readonly Process socat;

    public DeviceLink()
    {
        Port = Stem + "-app";
        // Both links are named from Stem, so Dispose can find and delete them along with the
        // test's database and JSON files.
        socat = Process.Start("socat", $"pty,raw,echo=0,link={Stem}-dev pty,raw,echo=0,link={Port}");
        // Polls up to 50 times at 100 ms, about five seconds, until socat has made both link
        // files.
        for (int i = 0; i < 50 && !(File.Exists(Port) && File.Exists(Stem + "-dev")); i++) Thread.Sleep(100);
        // The radio takes the dev end before any test makes the library open the app end.
        Radio.Start(Stem + "-dev");
        // Type.GetType with a "Type, Assembly" name loads the class from the RendarenHelper
        // assembly.
        Rendaren = (C3Rendaren)Activator.CreateInstance(Type.GetType("RendarenHelper.Spec.C3Rendaren, RendarenHelper"));
    }

    public void Dispose()
    {
        // The library's port is closed before the radio and socat go away.
        Rendaren.CloseConnectPort();
        Radio.Dispose();
        try
        {
            socat.Kill();
            socat.WaitForExit(2000);
        }
        catch (Exception) { }
        // Deletes every file in the temp folder whose name starts with the stem: for example
        // c3test-4242-app, c3test-4242-dev, c3test-4242.db and c3test-4242.json.
        foreach (var file in Directory.GetFiles(Path.GetDirectoryName(Stem), Path.GetFileName(Stem) + "*")) File.Delete(file);
    }
}

/// <summary>
/// One test per device job, calling C3Rendaren and SpecListening the way the pages do, against the
/// device stand-in. The library keeps its port and tables in statics, so these run in one class,
/// one after the other.
/// </summary>
public class DeviceJobTests : IClassFixture<DeviceLink>
{
    /// <summary>
    /// Sent as-is through SendData, both as the heartbeat and as the frame used to probe a closed
    /// port.
    /// </summary>
    private const string Heartbeat = "52445450010000000000000008007000000001000000C7BAFF";
    private readonly DeviceLink link;
    /// <summary>
    /// Every status passed to either callback. The list is locked because the callbacks run on
    /// Within's pool thread while the test reads it.
    /// </summary>
    private readonly List<string> progress = new();
    private C3Rendaren R => link.Rendaren;
    private C3Radio Radio => link.Radio;
    /// <summary>
    /// Null until the first status arrives. Tests compare it with "Success" or "Fail".
    /// </summary>
    private string Last { get { lock (progress) return progress.LastOrDefault(); } }

    /// <summary>
    /// xUnit makes a new instance for each test, so this resets the radio settings that some tests
    /// change. It also rebinds the callbacks that the task-report test replaces on the shared
    /// library object.
    /// </summary>
    public DeviceJobTests(DeviceLink link)
    {
        this.link = link;
        Radio.Silent = false;
        Radio.Password = "";
        R.UpdateProgress = (s, p, t) => Note(s);
        R.PublishUpdateProgress = (s, p, t, op) => Note(s);
    }

    /// <summary>
    /// Returns a completed task only to match the callbacks' return type.
    /// </summary>
    private Task Note(string status)
    {
        lock (progress) progress.Add(status);
        return Task.CompletedTask;
    }

    /// <summary>Runs a blocking library call with a bound, so that no test hangs.</summary>
    private static void Within(int seconds, Action job) =>
        Assert.True(Task.Run(job).Wait(TimeSpan.FromSeconds(seconds)), "the job did not end in time");

    /// <summary>
    /// Polls every 50 ms until the condition holds or the time runs out. The final call counts a
    /// condition that turns true right at the deadline.
    /// </summary>
    private static bool WaitFor(Func<bool> done, int ms = 4000)
    {
        var watch = Stopwatch.StartNew();
        while (!done() && watch.ElapsedMilliseconds < ms) Thread.Sleep(50);
        return done();
    }

    /// <summary>As the pages do before a write: the same value in both tables.</summary>
    private static void Put(string key, object value)
    {
        // Removing first means a value left by an earlier test is replaced rather than colliding
        // with Add.
        SpecListening.C3_Table.Remove(key);
        SpecListening.C3_Table.Add(key, value);
        // AddOrUpdate stores the value whether or not the key exists.
        SpecListening.C3_Table2.AddOrUpdate(key, value, (k, old) => value);
    }

    /// <summary>
    /// Built fresh on each call, so a test that edits the list leaves the others unchanged. The
    /// first device is in group 03, the second in group 01.
    /// </summary>
    private static List<C3_DevicesCommGroup> Devices() => new()
    {
        new() { Id = 1, PTTID = "0215", EquipmentID = "15", EquipmentName = "Unit7", GroupID = "03", IsCreateTask = true },
        new() { Id = 2, PTTID = "0100", EquipmentID = "00", EquipmentName = "Base", GroupID = "01" }
    };

    private static List<C3_DevicesGroup> Groups() => new()
    {
        new() { Id = 1, GroupID = "01", GroupName = "Alpha" },
        new() { Id = 2, GroupID = "03", GroupName = "Gamma" }
    };

    [Fact]
    public void Connect_HandshakesWithTheDevicePasswordAndReadsBasicAndFixedInfo()
    {
        // Clears the earlier results so the type checks below can only pass on values this connect
        // produced.
        SpecListening.C3_Table.Remove("C3_HeartBeatData");
        SpecListening.C3_Table2.TryRemove("C3_BasicInfo", out _);
        SpecListening.C3_Table2.TryRemove("C3_FixedInfo", out _);
        // A value in the radio's fixed info that must come back as SaleTerr. It is reset after the
        // job so later tests see 0.
        Radio.Fixed[59] = 2;
        ZentaRo.Model.Common.ReturnResult con = null;
        // SelectPort.OnConnect: handshake with PasswordUtil.GetPwd(), then the two connect steps.
        Within(60, () =>
        {
            // The two read steps run only after a successful handshake, as on the connect page.
            con = R.Handshake(link.Port, PasswordUtil.GetPwd());
            if (con.Success)
                R.ReadPartModel(link.Port, new List<SerialStepType> { SerialStepType.Read_C1_Basic, SerialStepType.Read_C4_Export });
        });
        Radio.Fixed[59] = 0;
        Assert.True(con.Success, con.Msg);
        Assert.Equal("Success", Last);
        var basic = Assert.IsType<C3_BasicInfo>(SpecListening.C3_Table2["C3_BasicInfo"]);
        // The PTT ID comes back zero-padded to four digits: 215 reads as "0215", and Basic[5] = 3
        // gives group "03".
        Assert.Equal(Radio.PttId.ToString("D4"), basic.PTTID);
        Assert.Equal(Radio.Basic[5].ToString("D2"), basic.GroupID);
        Assert.Equal(2, Assert.IsType<C3_FixedInfo>(SpecListening.C3_Table2["C3_FixedInfo"]).SaleTerr);
    }

    [Fact]
    public void WrongDevicePassword_IsRefused()
    {
        // The constructor clears this password again for the next test.
        Radio.Password = "1234";
        SpecListening.C3_Table.Remove("C3_HeartBeatData");
        ZentaRo.Model.Common.ReturnResult wrong = null, right = null;
        // The same read handshake is tried twice: an empty password, which the radio refuses, then
        // "1234", which it accepts.
        Within(60, () => wrong = R.Handshake(link.Port, PasswordUtil.GetPwd("", "", true)));
        Within(60, () => right = R.Handshake(link.Port, PasswordUtil.GetPwd("1234", "", true)));
        Assert.False(wrong.Success);
        Assert.Equal("Handle_IsErrorPwd", wrong.Msg);
        Assert.True(right.Success, right.Msg);
    }

    [Fact]
    public void Heartbeat_IsAnsweredUntilTheDeviceGoesSilent()
    {
        // Opens and then closes as SelectPort does after a connect. The test then relies on
        // SendData still reaching the radio and its reply still being handled.
        Assert.True(R.OpenPort(link.Port));
        R.ClosePort();
        // SelectPort's heartbeat loop: the fixed 0x70 frame, then C3_HeartBeatData tells a reply.
        SpecListening.C3_Table["C3_HeartBeatData"] = false;
        R.SendData(Heartbeat);
        // The "is true" pattern also rejects null and non-bool values, not only false.
        Assert.True(WaitFor(() => SpecListening.C3_Table["C3_HeartBeatData"] is true));

        // With the radio silent, no reply should set the flag in the 1.5 s wait.
        Radio.Silent = true;
        SpecListening.C3_Table["C3_HeartBeatData"] = false;
        R.SendData(Heartbeat);
        Thread.Sleep(1500);
        Assert.False(SpecListening.C3_Table["C3_HeartBeatData"] is true);
    }

    [Fact]
    public void Disconnect_ClosesThePortAndAllowsANewConnect()
    {
        Assert.True(R.OpenPort(link.Port));
        R.CloseConnectPort();
        // CloseConnectPort, unlike ClosePort, leaves the shared static stream closed and sending
        // refused.
        Assert.False(SerialOperationStreamUtil.stream.IsOpen);
        Assert.False(SpecListening.serial.DataSend(Heartbeat));
        Assert.True(R.OpenPort(link.Port));
    }

    [Fact]
    public void Write_SendsTheDeviceAndGroupLists_AndReadGetsThemBack()
    {
        // ToolBar.Write: the lists go into both tables, a write handshake, then Write (0x1F, 0x2D).
        Put("C3_DevCommGroupData", Devices());
        Put("C3_DevGroupData", Groups());
        Within(60, () =>
        {
            Assert.True(R.Handshake(link.Port, PasswordUtil.GetPwd("", "", false)).Success);
            // Per the comment above, Write sends both lists. Describe then shows the device as
            // "name PTTID" and the group as "name ID".
            R.Write(link.Port);
        });
        Assert.Equal("Success", Last);
        string held = Radio.Describe();
        Assert.Contains("Unit7 0215", held);
        Assert.Contains("Gamma 03", held);

        Within(60, () => R.Read(link.Port));
        Assert.Equal("Success", Last);
        var devices = Assert.IsType<List<C3_DevicesCommGroup>>(SpecListening.C3_Table2["C3_DevDisposeData"]);
        // The read-back lists keep the order in which they were written.
        Assert.Equal(new[] { "Unit7:0215", "Base:0100" }, devices.Select(d => d.EquipmentName + ":" + d.PTTID));
        var groups = Assert.IsType<List<C3_DevicesGroup>>(SpecListening.C3_Table2["C3_GroupDisposeData"]);
        Assert.Equal(new[] { "Alpha:01", "Gamma:03" }, groups.Select(g => g.GroupName + ":" + g.GroupID));
    }

    [Fact]
    public void Write_NamesLongerThanTheirField_AreCutToWholeCharacters()
    {
        // Six Chinese characters are 18 UTF-8 bytes; the record's name field holds 14.
        var devices = Devices();
        // Each character takes 3 bytes. Five would be 15, over the 14-byte field, so four whole
        // characters (12 bytes) remain.
        devices[1].EquipmentName = "北门仓库水泵";
        var groups = Groups();
        groups[1].GroupName = "北门仓库水泵";
        Put("C3_DevCommGroupData", devices);
        Put("C3_DevGroupData", groups);
        Within(60, () =>
        {
            Assert.True(R.Handshake(link.Port, PasswordUtil.GetPwd("", "", false)).Success);
            R.Write(link.Port);
        });
        Assert.Equal("Success", Last);
        string held = Radio.Describe();
        Assert.Contains("devices: Unit7 0215, 北门仓库 0100", held);
        Assert.Contains("groups: Alpha 01, 北门仓库 03", held);
    }

    [Fact]
    public void Write_MoreDevicesThanTheDeviceListHolds_Fails()
    {
        // The device list holds 100 records; the devices page counts only the rows its search shows.
        var devices = Enumerable.Range(200, 101).Select(i => new C3_DevicesCommGroup { Id = i, PTTID = i.ToString("D4"), EquipmentName = "Unit" + i, GroupID = "02" }).ToList();
        Put("C3_DevCommGroupData", devices);
        Put("C3_DevGroupData", Groups());
        Within(60, () =>
        {
            Assert.True(R.Handshake(link.Port, PasswordUtil.GetPwd("", "", false)).Success);
            R.Write(link.Port);
        });
        Assert.Equal("Fail", Last);
        // Checks the whole list, so a "Success" followed by a later failure also fails the test.
        lock (progress) Assert.DoesNotContain("Success", progress);
    }

    [Fact]
    public void Read_FromTheToolbar_FillsTheBasicInfo()
    {
        // Removed first so the type check cannot pass on info left by the connect test.
        SpecListening.C3_Table2.TryRemove("C3_BasicInfo", out _);
        // ToolBar.Read: a read handshake with the cleared passwords, then Read_Basic and Read_Model.
        Within(60, () =>
        {
            Assert.True(R.Handshake(link.Port, PasswordUtil.GetPwd("", "", true)).Success);
            SpecListening.isModelBootUp = true;
            R.ReadPartModel(link.Port, new List<SerialStepType> { SerialStepType.Read_Basic, SerialStepType.Read_Model });
        });
        Assert.Equal("Success", Last);
        var basic = Assert.IsType<C3_BasicInfo>(SpecListening.C3_Table2["C3_BasicInfo"]);
        Assert.Equal(Radio.PttId.ToString("D4"), basic.PTTID);
    }

    [Fact]
    public void ActivateAndDeactivate_WriteThePttIdAndSettings_WithTheClock()
    {
        // DevicesCommGroup.OnSetInfo then Connect("setPTTID"): OpenPort and the three steps.
        var item = Devices()[0];
        Put("C3_DevDataItem", item);
        Put("C3_DevCommGroupData", Devices());
        Put("C3_DevGroupData", Groups());
        Within(60, () =>
        {
            Assert.True(R.OpenPort(link.Port));
            R.WriteIndividualModel(link.Port, new List<SerialStepType> { SerialStepType.SetPTTID, SerialStepType.SetIndividualModel, SerialStepType.WriteOther });
        });
        Assert.Equal("Success", Last);
        // The PTT ID text "0215" arrives as the number 215, and group "03" as 3 in Basic[5].
        Assert.Equal(215, Radio.PttId);
        Assert.Equal(3, Radio.Basic[5]);
        Assert.Contains("name 'Unit7'", Radio.Describe());
        // A missing clock becomes DateTime.MinValue and falls outside the one-minute window.
        Assert.InRange(Radio.Clock ?? default, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));

        // OnNoActivate: an empty item ("cancelPTTID") writes cleared settings.
        Put("C3_DevDataItem", new C3_DevicesCommGroup());
        Within(60, () =>
        {
            Assert.True(R.OpenPort(link.Port));
            R.WriteIndividualModel(link.Port, SerialStepType.SetPTTID);
        });
        Assert.Equal("Success", Last);
        Assert.Equal(0, Radio.PttId);
    }

    [Fact]
    public void PublishAndClose_ReachTheDevice_AndItsAckEndsEach()
    {
        // Start is trimmed to whole seconds below: 12:05:07.4 becomes 12:05:07, so the exact
        // comparison with the radio's copy can match.
        var start = DateTime.Now.AddMinutes(5);
        var task = new C3_TaskMgt
        {
            TaskName = "Pump", SerialNumber = "2612130001", PTTID = "0215", Description = "Check the pump",
            StartTime = start.AddTicks(-(start.Ticks % TimeSpan.TicksPerSecond)), EndTime = start.AddDays(1)
        };
        Within(30, () => R.PublishTask(link.Port, task, PublishTaskType.Publish, 1));
        Assert.Equal("Success", Last);
        // Tasks is keyed by the serial number as a long. The record read here is checked again
        // after the close without a new lookup.
        var held = Radio.Tasks[2612130001];
        Assert.Equal(("Check the pump", "0215", "published"), (held.Description, held.Target, held.Status));
        Assert.Equal(task.StartTime, held.Start);
        Assert.Equal("2612130001", Assert.IsType<C3_TaskMgt>(SpecListening.C3_Table2["C3_TaskMgtDisposeData"]).SerialNumber);

        Within(30, () => R.PublishTask(link.Port, task, PublishTaskType.Cancel, 2));
        Assert.Equal("Success", Last);
        Assert.Equal("closed", held.Status);
    }

    [Fact]
    public void Close_OfATaskTheDeviceDoesNotHold_Fails()
    {
        // This serial number was never published, so the radio has nothing to close.
        var task = new C3_TaskMgt { TaskName = "Gone", SerialNumber = "2612139999", PTTID = "0215", EndTime = DateTime.Now.AddDays(1) };
        Within(30, () => R.PublishTask(link.Port, task, PublishTaskType.Cancel, 3));
        Assert.Equal("Fail", Last);
    }

    [Fact]
    public void TaskReport_FromTheDevice_IsSavedAndAcknowledged()
    {
        string db = link.Stem + ".db";
        // Deleted first so the LiteDB file starts empty, without tasks from an earlier run.
        File.Delete(db);
        using var context = new LiteDbContext(db, "test");
        var tasks = new TaskMgtServices(new TaskMgtRepository(context), new SystemLogServices(new SystemLogRepository(context)));
        // The saved record is what the report handler looks up by serial number and updates.
        tasks.OnSave(new C3_TaskMgt { TaskName = "Pump", SerialNumber = "2612130002", PTTID = "0215", EndTime = DateTime.Now.AddDays(1) });

        // SelectPort after a connect: the port listens, and BindUpdateProgressFunc binds
        // UpdateTaskStatus, which saves the reported progress and answers with an F6 ack.
        Assert.True(R.OpenPort(link.Port));
        R.ClosePort();
        C3_TaskMgt reported = null;
        // Replaces the constructor's callback on the shared library object. The next test's
        // constructor restores it.
        R.PublishUpdateProgress = (status, p, t, op) =>
        {
            // Only the "ReturnStatus" update carries a task report. Other statuses are ignored.
            if (status != "ReturnStatus") return Task.CompletedTask;
            reported = SpecListening.C3_Table["C3_TaskMgtDisposeData"] as C3_TaskMgt;
            var stored = tasks.GetItemFromTaskNo(reported.SerialNumber);
            stored.TaskProjgress = reported.TaskProjgress;
            tasks.OnSave(stored);
            // Built in the same BDTP shape as the device's frames: header, length 19, package, the
            // stored PTT ID, 100, then the F6 command with its TLV bytes and the reported serial
            // number.
            string ack = DataConvertUtil.ASCIItoHEX("BDTP") + "0001" + DataConvertUtil.Int32ToDoubleStr(19, 4) + "0001"
                + DataConvertUtil.Int32ToDoubleStr(int.Parse(stored.PTTID), 4) + DataConvertUtil.Int32ToDoubleStr(100, 4)
                + "F60001010104" + DataConvertUtil.LongToDoubleStr(long.Parse(reported.SerialNumber), 2) + "0201FF";
            // The big-endian CRC and FF close the frame, and padding to 256 hex digits makes it
            // 128 bytes.
            R.SendData((ack + CRCUtil.CalculateCRC16_BigEndian(ack, (short)(ack.Length / 2), 2) + "FF").PadRight(256, 'F'));
            return Task.CompletedTask;
        };
        // The second argument comes back below as the report's TaskType.
        Radio.SendReport(2612130002, 2);
        // The test passes only once the radio has received the ack for this serial number.
        Assert.True(WaitFor(() => Radio.LastAckedReport == 2612130002));
        Assert.Equal(("2612130002", 2), (reported.SerialNumber, reported.TaskType));
        Assert.NotNull(reported.TaskProjgress);
        Assert.Equal(reported.TaskProjgress, tasks.GetItemFromTaskNo("2612130002").TaskProjgress);
    }

    [Fact]
    public async Task Open_ReadsBackWhatSaveWrote()
    {
        string file = link.Stem + ".json";
        // Cleared so that only the keys put below go into the JSON file.
        SpecListening.C3_Table.Clear();
        Put("C3_BasicInfo_PTTID", "0215");
        Put("C3_DevCommGroupData", Devices());
        Put("C3_DevGroupData", Groups());
        Put("C3_DevDataItem", Devices()[0]);
        Assert.True(R.Save(file));
        // Put also filled C3_Table2, but only C3_Table is read back, so its values must come from
        // the file.
        SpecListening.C3_Table.Clear();

        Assert.True(await R.Open(file));
        Assert.Equal("0215", SpecListening.C3_Table["C3_BasicInfo_PTTID"]);
        var devices = Assert.IsType<List<C3_DevicesCommGroup>>(SpecListening.C3_Table["C3_DevCommGroupData"]);
        Assert.Equal(new[] { "Unit7", "Base" }, devices.Select(d => d.EquipmentName));
        Assert.Equal("Gamma", Assert.IsType<List<C3_DevicesGroup>>(SpecListening.C3_Table["C3_DevGroupData"])[1].GroupName);
        Assert.Equal("0215", Assert.IsType<C3_DevicesCommGroup>(SpecListening.C3_Table["C3_DevDataItem"]).PTTID);
        // A path that does not exist makes Open return false.
        Assert.False(await R.Open(file + ".missing"));
    }
}
