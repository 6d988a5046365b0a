/*
 * Drives the task and template pages through the rendered UI and checks each result both on screen
 * and in the services behind it. Most tests go through LoginWithDevice, which stores group 02 with
 * device PTTID 0205, and the task form's device select is set to 0205 on every save.
 * SpecListening.C3_Table is static, so tests that put an entry in it remove it in a finally block,
 * as they do with the socat process they start. Publishing and device reports run on their own
 * timing, so these tests poll with WaitForAssertion or SpinWait.
 */
using System.Diagnostics;
using MiniExcelLibs;
using RendarenHelper.Comm;
using WorkOrder.Core;
using WorkOrder.Model.Spec;
using WorkOrder.Services;

namespace WorkOrder.Web.Tests;

public class TaskTests : AppTest
{
    /// <summary>Logs in with group 02 and its device 0205 on file, and opens a page.</summary>
    private void LoginWithDevice(string page)
    {
        // Both records are stored before Login and Open. PTTID 0205, which SaveTaskForm and the
        // seeded tasks use, exists only because of this comm group record.
        Get<GroupServices>().OnSave(new C3_DevicesGroup { GroupID = "02", GroupName = "Team2" });
        Get<CommGroupServices>().OnSave(new C3_DevicesCommGroup { GroupID = "02", GroupName = "Team2", EquipmentID = "05", EquipmentName = "Radio5", PTTID = "0205" });
        Login();
        Open(page);
    }

    private void SaveTaskForm(string name = null, string description = null)
    {
        // Waits for the modal inputs to render before typing: index 0 is the task name and index 1
        // the description. A null argument leaves that field as it is, so an edit can change only
        // the name and an applied template keeps its values.
        var inputs = Cut.WaitForElements(".mx-modal .mx-input input");
        if (name != null) inputs[0].Input(name);
        if (description != null) Cut.FindAll(".mx-modal .mx-input input")[1].Input(description);
        // The device is always set to 0205, so every task saved through this form gets that PTTID,
        // as the first test checks.
        Cut.Find(".mx-modal select").Change("0205");
        Click(".mx-modal button", "Save");
    }

    private void AddTask(string name)
    {
        Click("button", "Add");
        SaveTaskForm(name, "d " + name);
        // Waits until a row shows the name, so the save has reached the list before the caller
        // goes on.
        Cut.WaitForAssertion(() => Assert.Contains(Rows(), r => r.Contains(name)));
    }

    /// <summary>
    /// First throws while the row or a button whose text equals T(button) is missing.
    /// WaitForAssertion retries on that exception until both exist and the click goes through.
    /// </summary>
    private void RowButton(string row, string button) =>
        Cut.WaitForAssertion(() => Row(row).QuerySelectorAll("button").First(b => b.TextContent == T(button)).Click());

    /// <summary>
    /// Single throws on zero or several matches, so task names within a test must be distinct.
    /// </summary>
    private C3_TaskMgt Task(string name) => Get<TaskMgtServices>().GetList().Single(t => t.TaskName == name);

    [Fact]
    public void Tasks_add_edit_search_delete()
    {
        LoginWithDevice("任务管理");
        AddTask("Patrol");
        AddTask("Guard");
        Assert.Equal("0205", Task("Patrol").PTTID);
        Assert.Equal("Radio5", Task("Patrol").ExecEquipmentName);
        // Renames Guard to Watch. Only the name is passed, so the description stays.
        RowButton("Guard", "Edit");
        SaveTaskForm("Watch");
        Cut.WaitForAssertion(() => Assert.Contains(Rows(), r => r.Contains("Watch")));
        // Still two records after the edit, so editing updates the task in place rather than
        // adding one.
        Assert.Equal(2, Get<TaskMgtServices>().GetList().Count);
        // The first input in the card text area is the search box. Patrol leaves one row, and
        // searching with it cleared brings back both.
        Cut.FindAll(".mx-card-text .mx-input input")[0].Input("Patrol");
        Click("button", "Search");
        Cut.WaitForAssertion(() => Assert.Single(Rows()));
        Cut.FindAll(".mx-card-text .mx-input input")[0].Input("");
        Click("button", "Search");
        Cut.WaitForAssertion(() => Assert.Equal(2, Rows().Count));
        // Deletes Watch, accepts the confirmation, then expects one row in the grid and one record
        // in the store.
        RowButton("Watch", "Delete");
        Confirm();
        Cut.WaitForAssertion(() => Assert.Single(Rows()));
        Assert.Single(Get<TaskMgtServices>().GetList());
    }

    [Fact]
    public void A_task_saves_a_device_name_with_an_underscore_whole()
    {
        // Adds device 07, Radio_7, to group 02 next to the 05 that LoginWithDevice adds. The task
        // must store the group and device names with the underscore kept, not split at it.
        Get<CommGroupServices>().OnSave(new C3_DevicesCommGroup { GroupID = "02", GroupName = "Team2", EquipmentID = "07", EquipmentName = "Radio_7", PTTID = "0207" });
        LoginWithDevice("任务管理");
        Click("button", "Add");
        Cut.WaitForElements(".mx-modal .mx-input input")[0].Input("Patrol");
        Cut.Find(".mx-modal select").Change("0207");
        Click(".mx-modal button", "Save");
        Cut.WaitForAssertion(() => Assert.Equal(("Team2", "Radio_7"), (Task("Patrol").ExecGroupName, Task("Patrol").ExecEquipmentName)));
    }

    [Fact]
    public void Tasks_page_by_the_chosen_size()
    {
        // Twelve tasks show as one list at the default size. At size 10 they split into a page of
        // 10 and a page of 2.
        for (var i = 1; i <= 12; i++)
            Get<TaskMgtServices>().OnSave(new C3_TaskMgt { TaskName = $"T{i:00}", PTTID = "0205", StartTime = DateTime.Now, EndTime = DateTime.Now.AddDays(1) });
        LoginWithDevice("任务管理");
        Cut.WaitForAssertion(() => Assert.Equal(12, Rows().Count));
        // Finds the page-size select by an option text containing 50 and sets it to 10. It is
        // wrapped in WaitForAssertion because the select may not be rendered yet.
        Cut.WaitForAssertion(() => Cut.FindAll("select").First(s => s.TextContent.Contains("50")).Change("10"));
        Cut.WaitForAssertion(() => Assert.Equal(10, Rows().Count));
        // 下一页 moves to page two with the remaining 2 rows, and 首页 returns to the first 10.
        Click("button", "下一页");
        Cut.WaitForAssertion(() => Assert.Equal(2, Rows().Count));
        Click("button", "首页");
        Cut.WaitForAssertion(() => Assert.Equal(10, Rows().Count));
    }

    [Fact]
    public void Publishing_a_task_checked_on_another_page_asks_for_a_task()
    {
        for (var i = 1; i <= 12; i++)
            Get<TaskMgtServices>().OnSave(new C3_TaskMgt { TaskName = $"T{i:00}", PTTID = "0205", StartTime = DateTime.Now.AddHours(1), EndTime = DateTime.Now.AddDays(1) });
        // Console PTTID 0100 goes into the shared table for the publish path and is removed in
        // finally so it does not carry into other tests.
        SpecListening.C3_Table["C3_BasicInfo_PTTID"] = "0100";
        try
        {
            LoginWithDevice("任务管理");
            Cut.WaitForAssertion(() => Cut.FindAll("select").First(s => s.TextContent.Contains("50")).Change("10"));
            Cut.WaitForAssertion(() => Assert.Equal(10, Rows().Count));
            // Checks the first row on page one, then publishes from page two. The 请选择要发布的任务
            // snackbar shows that a box checked on another page does not count as a selection.
            Cut.Find("table tbody tr input[type=checkbox]").Change(true);
            Click("button", "下一页");
            Cut.WaitForAssertion(() => Assert.Equal(2, Rows().Count));
            Click("button", "发布任务");
            Cut.WaitForAssertion(() => Assert.Contains(T("请选择要发布的任务"), Snackbars()));
        }
        finally
        {
            SpecListening.C3_Table.Remove("C3_BasicInfo_PTTID");
        }
    }

    [Fact]
    public void Tasks_export_to_excel()
    {
        LoginWithDevice("任务管理");
        AddTask("Patrol");
        Click("button", "导出");
        var dir = Path.Combine(Dir, "files");
        // Assert.Single also fails if the files folder already holds another file with this
        // ending.
        Cut.WaitForAssertion(() => Assert.Single(Directory.GetFiles(dir, "*TaskExportFile.xlsx")));
        // Joins every cell value of every row MiniExcel reads back, so the name is found wherever
        // it sits in the sheet.
        var text = string.Join(" ", MiniExcel.Query(Directory.GetFiles(dir, "*TaskExportFile.xlsx")[0]).Cast<IDictionary<string, object>>().SelectMany(r => r.Values));
        Assert.Contains("Patrol", text);
    }

    [Fact]
    public void A_task_is_saved_as_template()
    {
        LoginWithDevice("任务管理");
        AddTask("Patrol");
        RowButton("Patrol", "保存模板");
        // Matches both the name and the description AddTask wrote, "d Patrol", so the template
        // copies both fields.
        Cut.WaitForAssertion(() => Assert.Contains(Get<TemplateTaskMgtServices>().GetList(), t => t.TaskName == "Patrol" && t.Description == "d Patrol"));
    }

    [Fact]
    public void Publishing_numbers_a_task_yyMMdd_and_one_past_todays_highest()
    {
        // Serials are yyMMdd followed by four digits. Today has 0007 and 0003 on file, and
        // yesterday has 0009. The expected next serial is today + 0008: the highest of today's
        // only, plus one, with yesterday's larger 0009 ignored.
        var today = DateTime.Now.ToString("yyMMdd");
        foreach (var no in new[] { today + "0007", today + "0003", DateTime.Now.AddDays(-1).ToString("yyMMdd") + "0009" })
            Get<TaskMgtServices>().OnSave(new C3_TaskMgt { TaskName = "T" + no, SerialNumber = no, PTTID = "0205", TaskProjgress = TaskProgressEnum.Completed });
        // A serial port with no radio behind it, and the console 0100 connected, as after a connect.
        var port = Path.Combine(Dir, "com");
        // socat links two pseudo-terminals at port0 and port. The using disposes the Process
        // object, and finally kills the process.
        using var socat = Process.Start("socat", $"pty,raw,echo=0,link={port}0 pty,raw,echo=0,link={port}");
        SpecListening.C3_Table["C3_BasicInfo_PTTID"] = "0100";
        try
        {
            LoginWithDevice("任务管理");
            // The session values are JSON-quoted strings naming the serial port and the C3 spec.
            Browser.Session["Com"] = $"\"{port}\"";
            Browser.Session["Spec"] = "\"C3\"";
            AddTask("Patrol");
            Row("Patrol").QuerySelector("input[type=checkbox]").Change(true);
            // Waits for socat to create the link, so the port exists before publishing.
            Cut.WaitForAssertion(() => Assert.True(File.Exists(port)));
            Click("button", "发布任务");
            // The serial number is stored while the publish is still waiting on the port, before
            // any reply could come.
            Cut.WaitForAssertion(() => Assert.Equal(today + "0008", Task("Patrol").SerialNumber));
            // With no device to answer, the publish gives up and marks the task interrupted; until
            // then its thread holds the port state the next tests use.
            Cut.WaitForAssertion(() => Assert.Equal(TaskProgressEnum.中断, Task("Patrol").TaskProjgress), TimeSpan.FromSeconds(40));
        }
        finally
        {
            SpecListening.C3_Table.Remove("C3_BasicInfo_PTTID");
            // The null-conditional skips closing when no service instance was created. The port is
            // closed before socat is killed.
            RendarenService.rendaren?.CloseConnectPort();
            socat.Kill();
        }
    }

    [Fact]
    public void A_device_report_is_acknowledged_only_for_a_task_on_file()
    {
        // A stored task with serial 2612130002. Only a report carrying this serial is expected to
        // be acknowledged.
        Get<TaskMgtServices>().OnSave(new C3_TaskMgt { TaskName = "Patrol", SerialNumber = "2612130002", PTTID = "0205", TaskProjgress = TaskProgressEnum.Accepted });
        using var link = new RadioLink(Dir);
        Login();
        Connect(link);
        // Drops the lines written while connecting, so the checks below see only what the reports
        // cause.
        lock (link.Log) link.Log.Clear();
        // The program reads a heartbeat reply and a report that come close together as one frame:
        // the device reports just after the program has taken a heartbeat reply.
        void Report(uint serial, byte status)
        {
            // Waits up to 5 seconds for the heartbeat flag. SpinUntil returns false on timeout,
            // and the report is then sent anyway.
            SpinWait.SpinUntil(() => SpecListening.C3_Table["C3_HeartBeatData"] is true, 5000);
            link.Radio.SendReport(serial, status);
        }
        // Serial 99 is not on file. After 3 seconds the log must hold neither an acknowledgement
        // nor that bad-checksum line.
        Report(99, 2);
        Thread.Sleep(3000);
        lock (link.Log) Assert.DoesNotContain(link.Log, l => l.Contains("ignored, bad checksum: 42445450") || l.Contains("acknowledged"));
        // Sent again if lost, as the device does when no answer comes.
        for (int i = 0; i < 3 && link.Radio.LastAckedReport != 2612130002; i++)
        {
            Report(2612130002, 3);
            SpinWait.SpinUntil(() => link.Radio.LastAckedReport == 2612130002, 5000);
        }
        Assert.Equal(2612130002u, link.Radio.LastAckedReport);
        Disconnect();
    }

    [Fact]
    public void Restart_makes_a_failed_task_ready_again()
    {
        // Stored directly as 下发失败 with a one-day window, so the row opens with Edit disabled.
        Get<TaskMgtServices>().OnSave(new C3_TaskMgt { TaskName = "Failed", PTTID = "0205", TaskProjgress = TaskProgressEnum.下发失败, StartTime = DateTime.Now, EndTime = DateTime.Now.AddDays(1) });
        LoginWithDevice("任务管理");
        Cut.WaitForAssertion(() => Assert.Contains(Rows(), r => r.Contains("Failed")));
        Assert.True(Row("Failed").QuerySelectorAll("button").First(b => b.TextContent == "Edit").HasAttribute("disabled"));
        RowButton("Failed", "ReStart");
        // ReStart clears the stored progress to null, and Edit is then enabled again.
        Cut.WaitForAssertion(() => Assert.Null(Task("Failed").TaskProjgress));
        Cut.WaitForAssertion(() => Assert.False(Row("Failed").QuerySelectorAll("button").First(b => b.TextContent == "Edit").HasAttribute("disabled")));
    }

    [Fact]
    public void Templates_add_edit_delete_and_apply_to_a_new_task()
    {
        LoginWithDevice("任务模版");
        Click("button", "Add");
        Cut.WaitForElements(".mx-modal .mx-input input")[0].Input("Night");
        Cut.FindAll(".mx-modal .mx-input input")[1].Input("Night round");
        Click(".mx-modal button", "Save");
        // The row text is expected to show the name and the description separated by a space.
        Cut.WaitForAssertion(() => Assert.Contains(Rows(), r => r.Contains("Night Night round")));
        RowButton("Night", "Edit");
        Cut.WaitForElements(".mx-modal .mx-input input")[1].Input("Late round");
        Click(".mx-modal button", "Save");
        Cut.WaitForAssertion(() => Assert.Contains(Rows(), r => r.Contains("Night Late round")));
        // No priority was chosen in the form, and the stored template has Priority 1.
        Assert.Equal(1, Get<TemplateTaskMgtServices>().GetList().Single().Priority);
        // 应用 opens the task form filled from the template. SaveTaskForm with no arguments keeps
        // the applied name and edited description and picks only device 0205.
        RowButton("Night", "应用");
        Cut.WaitForAssertion(() => Assert.Equal("Night", Cut.Find(".mx-modal .mx-input input").GetAttribute("value")));
        SaveTaskForm();
        Cut.WaitForAssertion(() => Assert.Equal("Late round", Task("Night").Description));
        // Only the template is deleted. The task made from it is not checked afterwards.
        RowButton("Night", "Delete");
        Confirm();
        Cut.WaitForAssertion(() => Assert.Empty(Get<TemplateTaskMgtServices>().GetList()));
    }
}
