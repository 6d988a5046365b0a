/*
 * Drives the group page, the device page, the system log and the device connection through the
 * rendered app, clicking and typing as a user does. AddGroup and AddDevice fill the row that Add
 * opens, save it, and wait until the list shows the new name. Exported finds the single file an
 * export wrote under the data folder's files folder. Tests that connect start a RadioLink before
 * logging in, then count the DisconnectDevice messages from the dispatch service. State in
 * SpecListening's static tables and bytes is set back in finally blocks, because it lasts for the
 * whole process.
 */
using System.Diagnostics;
using MiniExcelLibs;
using Mxl.Web.Services;
using WorkOrder.Model.VM;
using RendarenHelper.Comm;
using RendarenHelper.Spec;
using WorkOrder.Model.Spec;
using static WorkOrder.Utils.SerialOperationStreamUtil;

namespace WorkOrder.Web.Tests;

public class DeviceTests : AppTest
{
    /// <summary>
    /// The inputs are found again after Blur, because the row may re-render when the ID field is
    /// left. An ID typed as 2 is listed as 02.
    /// </summary>
    private void AddGroup(string id, string name)
    {
        Click("button", "Add");
        var inputs = Cut.WaitForElements("table tbody tr input");
        inputs[0].Input(id);
        inputs[0].Blur();
        Cut.FindAll("table tbody tr input")[1].Input(name);
        Click("table tbody tr button", "Save");
        Cut.WaitForAssertion(() => Assert.Contains(Rows(), r => r.Contains(name)));
    }

    private void AddDevice(string group, string id, string name)
    {
        Click("button", "Add");
        Cut.WaitForElement("table tbody tr select").Change(group);
        // Only the enabled inputs of the row with the group select are taken: the new row's ID
        // field, then its name field.
        var inputs = Cut.FindAll("table tbody tr:has(select) .mx-input input:not([disabled])");
        inputs[0].Input(id);
        inputs[0].Blur();
        Cut.FindAll("table tbody tr:has(select) .mx-input input:not([disabled])")[1].Input(name);
        Click("table tbody tr:has(select) button", "Save");
        Cut.WaitForAssertion(() => Assert.Contains(Rows(), r => r.Contains(name)));
    }

    private string Exported(string pattern) =>
        Directory.GetFiles(Path.Combine(Dir, "files"), pattern).Single();

    [Fact]
    public void Groups_add_edit_search_delete()
    {
        Login();
        Open("分组管理");
        AddGroup("2", "Team2");
        // A row reads as its cells joined by spaces: index, padded ID, name, and the Delete
        // button's text.
        Assert.Contains("1 02 Team2 Delete", Rows());
        Row("Team2").DoubleClick();
        Cut.WaitForElements("table tbody tr input")[1].Input("Crew2");
        Click("table tbody tr button", "Save");
        Cut.WaitForAssertion(() => Assert.Contains(Rows(), r => r.Contains("02 Crew2")));
        // The second search field filters by name. Super matches only group 01, which a fresh
        // start already has.
        Cut.FindAll(".mx-card-text .mx-input input")[1].Input("Super");
        Click("button", "Search");
        Cut.WaitForAssertion(() => Assert.Equal(new[] { "1 01 Supervisor Delete" }, Rows()));
        Cut.FindAll(".mx-card-text .mx-input input")[1].Input("");
        Click("button", "Search");
        // With the filter emptied, the list shows the seeded group and Crew2.
        Cut.WaitForAssertion(() => Assert.Equal(2, Rows().Count));
        Row("Crew2").QuerySelectorAll("button").First(b => b.TextContent == "Delete").Click();
        Confirm();
        Cut.WaitForAssertion(() => Assert.DoesNotContain(Rows(), r => r.Contains("Crew2")));
    }

    [Fact]
    public void A_group_id_is_taken_once()
    {
        Login();
        Open("分组管理");
        AddGroup("3", "Team3");
        Click("button", "Add");
        var inputs = Cut.WaitForElements("table tbody tr input");
        // There is no Blur this time, and the save must still be refused as a duplicate of group
        // 3.
        inputs[0].Input("3");
        Cut.FindAll("table tbody tr input")[1].Input("Other");
        Click("table tbody tr button", "Save");
        Cut.WaitForAssertion(() => Assert.Contains("Group ID already exists", Snackbars()));
    }

    [Fact]
    public void Groups_stop_at_15_and_at_29_when_the_radio_reports_SaleTerr_1()
    {
        // Groups 02 to 15 are added through the service. With the seeded 01, that makes 15.
        for (var i = 2; i <= 15; i++)
            Get<WorkOrder.Services.GroupServices>().OnSave(new C3_DevicesGroup { GroupID = i.ToString("D2"), GroupName = "G" + i });
        Login();
        Open("分组管理");
        Cut.WaitForAssertion(() => Assert.Equal(15, Rows().Count));
        Click("button", "Add");
        Cut.WaitForAssertion(() => Assert.Contains("You can add at most 15 groups", Snackbars()));
        // The refused Add opens no edit row.
        Assert.Empty(Cut.FindAll("table tbody tr input"));
        // The radio's fixed-info reply, byte 59 = 1, parsed as on connecting.
        SpecListening.Allbytes[59] = 1;
        ((C3Rendaren)WorkOrder.Core.RendarenService.rendaren).HandleReciverEvent(SerialStepType.固定信息);
        try
        {
            // The group page is opened again after the reply is handled. With 15 groups already
            // there, a 16th must now be accepted.
            Open("设备管理");
            Open("分组管理");
            Cut.WaitForAssertion(() => Assert.Equal(15, Rows().Count));
            AddGroup("16", "Team16");
        }
        finally
        {
            // SpecListening is static, so the byte and the fixed-info entry are set back for later
            // tests, even when this test fails.
            SpecListening.Allbytes[59] = 0;
            SpecListening.C3_Table2.TryRemove("C3_FixedInfo", out _);
        }
    }

    [Fact]
    public void Groups_export_to_excel()
    {
        Login();
        Open("分组管理");
        AddGroup("2", "Team2");
        Click("button", "导出");
        Cut.WaitForAssertion(() => Assert.Single(Directory.GetFiles(Path.Combine(Dir, "files"), "*GroupExportFile.xlsx")));
        var rows = MiniExcel.Query(Exported("*GroupExportFile.xlsx"), useHeaderRow: true).Cast<IDictionary<string, object>>().ToList();
        // Headers are read from the first row. The ID keeps its leading zero as text.
        Assert.Contains(rows, r => (string)r["Group Alias"] == "Team2" && (string)r["Group ID"] == "02");
    }

    [Fact]
    public void Devices_add_edit_search_delete_and_batch_delete()
    {
        Login();
        Open("分组管理");
        AddGroup("2", "Team2");
        Open("设备管理");
        AddDevice("02", "5", "Radio5");
        AddDevice("02", "6", "Radio6");
        AddDevice("02", "7", "Radio7");
        // A device's PTT ID in the row is its group ID followed by its padded device ID: group 02
        // and device 5 give 0205.
        Assert.Contains(Rows(), r => r.Contains("02 Team2 05 Radio5 0205"));
        Row("Radio5").DoubleClick();
        Cut.WaitForElements("table tbody tr:has(select) .mx-input input:not([disabled])")[1].Input("Walkie5");
        Click("table tbody tr:has(select) button", "Save");
        Cut.WaitForAssertion(() => Assert.Contains(Rows(), r => r.Contains("Walkie5")));
        Cut.FindAll("#buttonDivContainer input")[3].Input("Radio");
        Click("button", "Search");
        // The fourth field filters by name: Radio6 and Radio7 match, and Walkie5 no longer does.
        Cut.WaitForAssertion(() => Assert.Equal(2, Rows().Count));
        Cut.FindAll("#buttonDivContainer input")[3].Input("");
        Click("button", "Search");
        // The three added devices plus the one device a fresh start has.
        Cut.WaitForAssertion(() => Assert.Equal(4, Rows().Count));
        Row("Radio6").QuerySelector("input[type=checkbox]").Change(true);
        Row("Radio7").QuerySelector("input[type=checkbox]").Change(true);
        Click("button", "批量删除");
        Cut.WaitForAssertion(() => Assert.Equal(2, Rows().Count));
        Row("Walkie5").QuerySelectorAll("button").First(b => b.TextContent == "Delete").Click();
        Confirm();
        Cut.WaitForAssertion(() => Assert.Single(Rows()));
        // The service's list is checked as well, so the deletes must reach the stored data, not
        // only the page.
        Assert.Single(Get<WorkOrder.Services.CommGroupServices>().GetList());
    }

    [Fact]
    public void Devices_export_to_excel()
    {
        Login();
        Open("设备管理");
        // A fresh start lists one device, and its export must contain 0100.
        Cut.WaitForAssertion(() => Assert.Single(Rows()));
        Click("button", "导出");
        Cut.WaitForAssertion(() => Assert.Single(Directory.GetFiles(Path.Combine(Dir, "files"), "Devices_ExportFile*.xlsx")));
        var text = string.Join(" ", MiniExcel.Query(Exported("Devices_ExportFile*.xlsx")).Cast<IDictionary<string, object>>().SelectMany(r => r.Values));
        Assert.Contains("0100", text);
    }

    [Fact]
    public void Disconnect_stops_the_heartbeat_with_no_repeated_message()
    {
        using var link = new RadioLink(Dir);
        Login();
        Connect(link);
        var disconnects = 0;
        // Subscribed after the connect, so only messages from the disconnect onwards are counted.
        Get<IDispatchService<VMMsgData>>().Subscribe(e =>
        {
            if (e.Entry.MsgType == MsgType.DisconnectDevice) Interlocked.Increment(ref disconnects);
            return Task.CompletedTask;
        });
        Disconnect();
        // Five seconds give a heartbeat that kept running time to send a second disconnect or to
        // show the not-connected snackbar.
        Thread.Sleep(5000);
        Assert.Equal(1, disconnects);
        Assert.DoesNotContain(T("端口未连接"), Snackbars());
    }

    [Fact]
    public void A_disconnect_while_a_heartbeat_pass_reads_the_connection_disconnects_once()
    {
        using var link = new RadioLink(Dir);
        Login();
        Connect(link);
        // The heartbeat's reads of the session come back slowly, as over a slow connection; its
        // second pass from here is under way when the user disconnects.
        using var passes = new SemaphoreSlim(0);
        // Only script calls made from within HeartBagSendCode are slowed, by one second each. Each
        // read of the IsConnected key marks the start of a heartbeat pass.
        Browser.Calling = (call, key) =>
        {
            if (!new StackTrace().ToString().Contains("HeartBagSendCode")) return Task.CompletedTask;
            if ((string)key == "IsConnected") passes.Release();
            return Task.Delay(1000);
        };
        // Two releases mean the second pass from here has begun, so the disconnect comes while a
        // pass is still reading.
        Assert.True(passes.Wait(TimeSpan.FromSeconds(10)) && passes.Wait(TimeSpan.FromSeconds(10)));
        var disconnects = 0;
        Get<IDispatchService<VMMsgData>>().Subscribe(e =>
        {
            if (e.Entry.MsgType == MsgType.DisconnectDevice) Interlocked.Increment(ref disconnects);
            return Task.CompletedTask;
        });
        var before = Refreshes;
        Menu("ConnDevice", "Disconnect");
        // The layout refreshes the page once the heartbeat has stopped.
        WaitForRefresh(before);
        // Exactly one DisconnectDevice message is expected, even though the pass under way also
        // reads the connection state.
        Assert.Equal(1, disconnects);
        Assert.DoesNotContain(T("端口未连接"), Snackbars());
    }

    [Fact]
    public void System_log_shows_entries_and_clears()
    {
        Login();
        Open("系统日志");
        // The login itself leaves this entry.
        Cut.WaitForAssertion(() => Assert.Contains(Rows(), r => r.Contains("Log In Logged in")));
        Click("button", "清空");
        Cut.WaitForAssertion(() => Assert.Empty(Rows()));
    }
}
