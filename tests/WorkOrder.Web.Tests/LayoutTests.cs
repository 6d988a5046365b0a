using System.Globalization;
using System.Reactive;
using Mxl.Web.Global;
using WorkOrder.Services;

namespace WorkOrder.Web.Tests;

public class LayoutTests : AppTest
{
    [Fact]
    public void Login_with_the_app_password_opens_device_info_and_the_tree()
    {
        Login();
        Cut.WaitForAssertion(() => Assert.EndsWith("/C3/Info", Nav.Uri));
        Cut.WaitForAssertion(() => Assert.Contains(Cut.FindAll(".mx-treeview-label"), e => e.TextContent == "Task Management"));
        Assert.Equal("true", Browser.Session["IsLoginSuccess"]);
        Assert.Empty(Cut.FindAll(".mx-modal"));
    }

    [Fact]
    public void A_wrong_password_is_refused_and_logged()
    {
        Login("87654321");
        Cut.WaitForAssertion(() => Assert.Contains("Wrong password", Snackbars()));
        Assert.NotEmpty(Cut.FindAll(".mx-modal"));
        Assert.False(Browser.Session.ContainsKey("IsLoginSuccess"));
        Assert.Contains(Get<SystemLogServices>().GetList(), l => l.ItemDesciption == "Wrong password");
    }

    [Fact]
    public void Reset_password_brings_back_the_default()
    {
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
    public void Logout_shows_the_login_button_again()
    {
        Login();
        Cut.WaitForAssertion(() => Assert.NotEmpty(Cut.FindAll(".mx-treeview-label")));
        Menu("Operation", "退出登录");
        Cut.WaitForAssertion(() => Assert.Empty(Cut.FindAll(".mx-treeview-label")));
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
        Cut.WaitForAssertion(() => Assert.Equal("/C3/Info", Browser.Session["ReturnUrl"].Trim('"')));
        Cut.WaitForAssertion(() => Assert.EndsWith("/C3/Info", Nav.Uri));
    }

    [Fact]
    public void Language_switch_shows_the_tree_and_the_toolbar_in_that_language()
    {
        Login();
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
        Window.ExitInteraction.RegisterHandler(ctx => { exited = true; ctx.SetOutput(Unit.Default); });
        Start();
        Menu("Operation", "Exit");
        Cut.WaitForAssertion(() => Assert.True(exited));
    }

    [Fact]
    public void Index_lists_the_recent_devices_and_clears_them()
    {
        Browser.Local["UserRecentDevice"] = "[{\"Key\":\"/dev/ttyS1C3\",\"ComAndSpec\":{\"Item1\":\"/dev/ttyS1\",\"Item2\":\"C3\"}}]";
        Start();
        Cut.WaitForAssertion(() => Assert.Contains(Cut.FindAll(".mx-banner button"), b => b.TextContent == "C3 /dev/ttyS1"));
        Click(".mx-banner button", "清空");
        Cut.WaitForAssertion(() => Assert.Empty(Cut.FindAll(".mx-banner button")));
        Assert.False(Browser.Local.ContainsKey("UserRecentDevice"));
    }
}
