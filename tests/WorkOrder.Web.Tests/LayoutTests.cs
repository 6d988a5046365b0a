/*
 * Covers the layout around the pages: login and its refusals, password reset and change, logout,
 * language switching, the navigation tree, saving and opening a configuration, About, Exit, and
 * the recent-devices list on the index page. Most tests act through toolbar menus and modal
 * buttons by their key's text. They read session and local storage from Browser, the app's
 * IJSRuntime. Some steer timing through its Calling hook, which runs before each script call is
 * answered. One test instead starts the web host on a free loopback port to time Exit while a page
 * connection is open.
 */
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Reactive;
using System.Text;
using Microsoft.Extensions.Hosting;
using Microsoft.JSInterop;
using Mxl.Web.Global;
using RendarenHelper.Comm;
using Toolbelt.Blazor.HotKeys2;
using WorkOrder.BlazorView;
using WorkOrder.Core;
using WorkOrder.Model.Spec;
using WorkOrder.Services;
using WorkOrder.ViewModels;

namespace WorkOrder.Web.Tests;

public class LayoutTests : AppTest
{
    [Fact]
    public void Login_with_the_app_password_opens_device_info_and_the_tree()
    {
        Login();
        Cut.WaitForAssertion(() => Assert.EndsWith("/C3/Info", Nav.Uri));
        Cut.WaitForAssertion(() => Assert.Contains(Cut.FindAll(".mx-treeview-label"), e => e.TextContent == "Task Management"));
        // A successful login is kept in session storage as the text true.
        Assert.Equal("true", Browser.Session["IsLoginSuccess"]);
        Assert.Empty(Cut.FindAll(".mx-modal"));
    }

    [Fact]
    public void A_wrong_password_is_refused_and_logged()
    {
        // A password other than the default skips Login's wait for a refresh, so the modal is
        // still there to check.
        Login("87654321");
        Cut.WaitForAssertion(() => Assert.Contains("Wrong password", Snackbars()));
        Assert.NotEmpty(Cut.FindAll(".mx-modal"));
        Assert.False(Browser.Session.ContainsKey("IsLoginSuccess"));
        Assert.Contains(Get<SystemLogServices>().GetList(), l => l.ItemDesciption == "Wrong password");
    }

    [Fact]
    public void Reset_password_brings_back_the_default()
    {
        // The password is changed before the start, so the reset has something to undo.
        Get<PasswordServices>().Save("C3", "12345678", "24682468");
        Start();
        Click(".mx-modal button", "重置密码");
        Confirm();
        Cut.WaitForAssertion(() => Assert.Equal("12345678", Get<PasswordServices>().GetPasswordStr("C3")));
        Cut.Find(".mx-modal input").Input("12345678");
        Click(".mx-modal button", "OK");
        Cut.WaitForAssertion(() => Assert.EndsWith("/C3/Info", Nav.Uri));
    }

    [Fact]
    public void Set_password_refuses_a_wrong_old_one_or_confirmation_and_the_new_one_logs_in()
    {
        Login();
        Open("修改密码");
        void SetPwd(string old, string password, string confirm)
        {
            var inputs = Cut.WaitForElements("input[type=password]");
            inputs[0].Input(old);
            Cut.FindAll("input[type=password]")[1].Input(password);
            Cut.FindAll("input[type=password]")[2].Input(confirm);
            Click("button", "Save");
        }
        // First a wrong old password, then a new one shorter than 6 characters, then a mismatched
        // confirmation. None of them may change the stored password.
        SetPwd("11111111", "24682468", "24682468");
        Cut.WaitForAssertion(() => Assert.Contains(T("密码错误"), Snackbars()));
        SetPwd("12345678", "2468", "2468");
        Cut.WaitForAssertion(() => Assert.Contains(T("密码长度不能小于6位"), Snackbars()));
        SetPwd("12345678", "24682468", "24682460");
        Cut.WaitForAssertion(() => Assert.Contains(T("两次输入的密码不一致"), Snackbars()));
        Assert.Equal("12345678", Get<PasswordServices>().GetPasswordStr("C3"));
        SetPwd("12345678", "24682468", "24682468");
        Cut.WaitForAssertion(() => Assert.Equal("24682468", Get<PasswordServices>().GetPasswordStr("C3")));
        // Logging out and in again shows that the login dialog uses the new password, not only
        // that it was stored.
        Menu("Operation", "退出登录");
        Menu("Operation", "登录");
        Cut.WaitForElement(".mx-modal input").Input("24682468");
        Click(".mx-modal button", "OK");
        Cut.WaitForAssertion(() => Assert.EndsWith("/C3/Info", Nav.Uri));
    }

    [Fact]
    public void Logout_shows_the_login_button_again()
    {
        Login();
        Cut.WaitForAssertion(() => Assert.NotEmpty(Cut.FindAll(".mx-treeview-label")));
        Menu("Operation", "退出登录");
        Cut.WaitForAssertion(() => Assert.Empty(Cut.FindAll(".mx-treeview-label")));
        // Logout writes false rather than removing the key.
        Assert.Equal("false", Browser.Session["IsLoginSuccess"]);
        Menu("Operation", "登录");
        Cut.WaitForAssertion(() => Assert.NotEmpty(Cut.FindAll(".mx-modal")));
    }

    [Fact]
    public void Language_switch_sets_the_culture_and_refreshes_the_page()
    {
        Login();
        Cut.WaitForAssertion(() => Assert.EndsWith("/C3/Info", Nav.Uri));
        Menu("Language", new CultureInfo("de-DE").NativeName);
        Cut.WaitForAssertion(() => Assert.Equal("de-DE", Get<GlobalConfig>().Culture.Name));
        // ReturnUrl is stored as a JSON string, so its quotes are trimmed before comparing.
        Cut.WaitForAssertion(() => Assert.Equal("/C3/Info", Browser.Session["ReturnUrl"].Trim('"')));
        Cut.WaitForAssertion(() => Assert.EndsWith("/C3/Info", Nav.Uri));
    }

    [Fact]
    public void A_language_switch_as_the_login_refreshes_the_page_ends_on_device_info_in_that_language()
    {
        Start();
        Cut.WaitForElement(".mx-modal input").Input("12345678");
        Click(".mx-toolbar button", "Language");
        // The language is picked as the login's refresh, on /Trans, reads the page to go back to.
        var picked = false;
        // The picked flag limits the switch to the first read of ReturnUrl, which comes during the
        // login's own refresh.
        Browser.Calling = (call, key) =>
        {
            if (call == "sessionStorage.getItem" && (string)key == "ReturnUrl" && !picked)
            {
                picked = true;
                Cut.FindAll(".mx-menu-content .mx-list-item").First(i => i.TextContent.Trim() == new CultureInfo("zh-CN").NativeName).Click();
            }
            return Task.CompletedTask;
        };
        Click(".mx-modal button", "OK");
        // Two refreshes are expected, the login's and the language switch's, and the page must end
        // on device info.
        Cut.WaitForAssertion(() => Assert.Equal((2, "/C3/Info"), (Refreshes, new Uri(Nav.Uri).AbsolutePath)));
        // The toolbar shows the zh-CN text that the next test also expects for that culture.
        Cut.WaitForAssertion(() => Assert.Contains(Cut.FindAll(".mx-toolbar button"), e => e.TextContent.Trim() == "操作"));
    }

    [Fact]
    public void Language_switch_shows_the_tree_and_the_toolbar_in_that_language()
    {
        Login();
        // Going back to zh-CN after en-US checks that the switch works in both directions and more
        // than once.
        foreach (var (culture, tree, toolbar) in new[] { ("zh-CN", "分组管理", "操作"), ("en-US", "Group Management", "Operation"), ("zh-CN", "分组管理", "操作") })
        {
            Menu("Language", new CultureInfo(culture).NativeName);
            Cut.WaitForAssertion(() => Assert.Contains(Cut.FindAll(".mx-treeview-label"), e => e.TextContent == tree));
            Cut.WaitForAssertion(() => Assert.Contains(Cut.FindAll(".mx-toolbar button"), e => e.TextContent.Trim() == toolbar));
        }
    }

    [Fact]
    public void The_tree_opens_each_page()
    {
        Login();
        Open("分组管理");
        Cut.WaitForAssertion(() => Assert.Contains("/C3/DevicesGroup", Nav.Uri));
        Open("系统日志");
        Cut.WaitForAssertion(() => Assert.Contains("/C3/SystemLog", Nav.Uri));
        Cut.WaitForAssertion(() => Assert.Contains(Rows(), r => r.Contains("Logged in")));
    }

    [Fact]
    public void Device_info_shows_the_model()
    {
        Login();
        Cut.WaitForAssertion(() => Assert.Contains(Cut.FindAll("input"), i => i.GetAttribute("value") == "C3"));
    }

    [Fact]
    public void After_a_reload_the_toolbar_names_the_model()
    {
        // Session values as a reload finds them after a login. Spec holds the model as a JSON
        // string.
        Browser.Session["IsLoginSuccess"] = "true";
        Browser.Session["Spec"] = "\"C3\"";
        Start();
        Cut.WaitForAssertion(() => Assert.Contains(Cut.FindAll(".mx-toolbar button"), b => b.TextContent.Trim() == "C3"));
    }

    [Fact]
    public void Open_brings_a_saved_configuration_back_to_device_info()
    {
        Login();
        try
        {
            // What Save writes after a connect: the PTT id, and the device list of the device page.
            SpecListening.C3_Table["C3_BasicInfo_PTTID"] = "0205";
            SpecListening.C3_Table["C3_DevCommGroupData"] = new List<C3_DevicesCommGroup> { new() { GroupID = "01", EquipmentName = "Radio5", PTTID = "0205" } };
            // The configuration is saved to a file in AvaloniaFileService.Folder. The tables are
            // then cleared, so only opening the file can fill them again.
            Assert.True(RendarenService.Save(Path.Combine(AvaloniaFileService.Folder, "C3_20261213_120000.json"), "C3"));
            SpecListening.C3_Table.Clear();
            SpecListening.C3_Table2.Clear();
            // Ctrl+O
            var keys = Assert.IsType<DotNetObjectReference<HotKeysContext>>(Browser.HotKeys.Last()).Value;
            // The last hot-key context the page registered takes the key press, as Ctrl+O.
            Cut.InvokeAsync(() => keys.OnKeyDown((int)ModCode.Ctrl, "KeyO"));
            Cut.WaitForAssertion(() => Assert.Contains(T("ReadSuccessfully"), Snackbars()));
            // Expects the device name, the PTT ID and the name of group 01, in the order their
            // inputs appear.
            Cut.WaitForAssertion(() => Assert.Equal(new[] { "Radio5", "0205", "Supervisor" }, Cut.FindAll("input").Select(i => i.GetAttribute("value")).Where(v => v is "Radio5" or "0205" or "Supervisor")));
        }
        finally
        {
            // The tables are static, so they are cleared even when the test fails.
            SpecListening.C3_Table.Clear();
            SpecListening.C3_Table2.Clear();
        }
    }

    [Fact]
    public void About_opens_and_closes()
    {
        Start();
        Click(".mx-toolbar button", "About");
        Cut.WaitForAssertion(() => Assert.Contains("Quaravio Rendaren 1.0", Cut.Find(".mx-dialog").TextContent));
        Click(".mx-dialog button", "OK");
        Cut.WaitForAssertion(() => Assert.Empty(Cut.FindAll(".mx-dialog:not(.mx-modal)")));
    }

    [Fact]
    public void Exit_goes_through_the_main_window_exit_interaction()
    {
        var exited = false;
        // The handler only records the call and answers it, so the test process keeps running.
        Window.ExitInteraction.RegisterHandler(ctx => { exited = true; ctx.SetOutput(Unit.Default); });
        Start();
        Menu("Operation", "Exit");
        Cut.WaitForAssertion(() => Assert.True(exited));
    }

    [Fact]
    public async Task Exit_ends_the_program_within_seconds_while_a_page_is_open()
    {
        // The program's name, which the test host would otherwise give the host.
        Environment.SetEnvironmentVariable("ASPNETCORE_APPLICATIONNAME", "WorkOrder.Web");
        var window = new MainWindowViewModel();
        // A listener on port 0 gets a free port from the system. It is stopped so the host can
        // bind to that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var app = Program.Build($"http://127.0.0.1:{port}", window);
        await app.StartAsync();
        // A page open in the browser keeps its connection.
        using var page = new ClientWebSocket();
        await page.ConnectAsync(new Uri($"ws://127.0.0.1:{port}/_blazor"), CancellationToken.None);
        // The handshake record ends with the 0x1E separator that SignalR puts after each message.
        // It keeps the connection open as a browser page would.
        await page.SendAsync(Encoding.UTF8.GetBytes("{\"protocol\":\"blazorpack\",\"version\":1}\u001e"), WebSocketMessageType.Text, true, CancellationToken.None);
        var watch = Stopwatch.StartNew();
        // Operation > Exit runs on the page's own thread.
        await Ctx.Renderer.Dispatcher.InvokeAsync(() => new AppService(window).Exit());
        await app.WaitForShutdownAsync();
        await app.DisposeAsync();
        // Shutdown and dispose together must take at most 4 seconds despite the open connection.
        Assert.InRange(watch.Elapsed.TotalSeconds, 0, 4);
    }

    [Fact]
    public void Index_lists_the_recent_devices_and_clears_them()
    {
        // One recent device in the form the index page stores it: the key is port plus model, and
        // the pair holds the port and then the model. The banner shows them the other way round:
        // model, then port.
        Browser.Local["UserRecentDevice"] = "[{\"Key\":\"/dev/ttyS1C3\",\"ComAndSpec\":{\"Item1\":\"/dev/ttyS1\",\"Item2\":\"C3\"}}]";
        Start();
        Cut.WaitForAssertion(() => Assert.Contains(Cut.FindAll(".mx-banner button"), b => b.TextContent == "C3 /dev/ttyS1"));
        Click(".mx-banner button", "清空");
        Cut.WaitForAssertion(() => Assert.Empty(Cut.FindAll(".mx-banner button")));
        // Clearing removes the storage key and also the UserService records.
        Assert.False(Browser.Local.ContainsKey("UserRecentDevice"));
        Assert.Empty(Get<UserService>().GetAll());
    }

    [Fact]
    public void A_device_connected_from_the_toolbar_is_listed_on_the_index_page()
    {
        using var link = new RadioLink(Dir);
        Login();
        Connect(link);
        Assert.Contains(link.Port, Browser.Local["UserRecentDevice"]);
        var before = Refreshes;
        Disconnect();
        // Disconnecting returns to the device info page and refreshes it; then the home page.
        WaitForRefresh(before);
        // The home page is opened only after the refresh, so the list is read with the newly
        // connected port already stored.
        Cut.InvokeAsync(() => Nav.NavigateTo("/"));
        Cut.WaitForAssertion(() => Assert.Contains(Cut.FindAll(".mx-banner button"), b => b.TextContent == "C3 " + link.Port));
    }
}
