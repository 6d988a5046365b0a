using System.Collections.Concurrent;
using System.Diagnostics;
using System.Reactive.Linq;
using AngleSharp.Dom;
using BlazorComponent.I18n;
using Bunit.Extensions.WaitForHelpers;
using C3Radio = C3Device.C3Radio;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using WorkOrder;
using RendarenHelper.Comm;
using WorkOrder.BlazorView;
using WorkOrder.Core;
using WorkOrder.ViewModels;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WorkOrder.Web.Tests;

/// <summary>
/// The browser's sessionStorage and localStorage, as the storage services reach them; other script
/// calls do nothing.
/// </summary>
public class BrowserStorage : IJSRuntime
{
    public ConcurrentDictionary<string, string> Session { get; } = new();
    public ConcurrentDictionary<string, string> Local { get; } = new();
    public Func<Action, Task> Dispatch { get; set; }
    /// <summary>Set when the page is closed: calls fail, as over a lost connection.</summary>
    public bool Closed { get; set; }
    /// <summary>The keyboard shortcut handlers the page was given (hotKeys2.add).</summary>
    public List<object> HotKeys { get; } = new();
    /// <summary>Told of each call as it is made (its identifier and key); the answer comes after the task it gives.</summary>
    public Func<string, object, Task> Calling { get; set; }

    public ValueTask<TValue> InvokeAsync<TValue>(string identifier, object[] args) => InvokeAsync<TValue>(identifier, default, args);

    /// <summary>Answers after a turn, as the browser's answer comes back over the connection.</summary>
    public async ValueTask<TValue> InvokeAsync<TValue>(string identifier, CancellationToken cancellationToken, object[] args)
    {
        if (Calling != null) await Calling(identifier, args.FirstOrDefault());
        await Task.Yield();
        if (Closed) throw new JSDisconnectedException("The page is closed.");
        if (identifier == "hotKeys2.add") HotKeys.Add(args[0]);
        if (identifier == "Blazor._internal.Virtualize.init")
        {
            // A list's box is in view and tall: the list shows its rows.
            var target = args[0].GetType().GetProperty("Value").GetValue(args[0]);
            _ = Task.Run(() => Dispatch(() => target.GetType().GetMethod("OnSpacerBeforeVisible").Invoke(target, new object[] { 0f, 0f, 5000f })));
        }
        var store = identifier.StartsWith("sessionStorage.") ? Session : identifier.StartsWith("localStorage.") ? Local : null;
        if (store == null) return default;
        var key = (string)args[0];
        if (identifier.EndsWith(".getItem")) return (TValue)(object)store.GetValueOrDefault(key);
        if (identifier.EndsWith(".setItem")) store[key] = (string)args[1];
        else store.TryRemove(key, out _);
        return default;
    }
}

/// <summary>
/// The C3 device stand-in on one end of a socat pseudo-terminal pair; the other end is the port
/// that WORKORDER_C3_PORT adds to the program's port list.
/// </summary>
public sealed class RadioLink : IDisposable
{
    public string Port { get; }
    public List<string> Log { get; } = new();
    public C3Radio Radio { get; }
    private readonly Process socat;

    public RadioLink(string dir)
    {
        Port = Path.Combine(dir, "app");
        var device = Path.Combine(dir, "dev");
        socat = Process.Start("socat", $"pty,raw,echo=0,link={device} pty,raw,echo=0,link={Port}");
        for (int i = 0; i < 50 && !(File.Exists(Port) && File.Exists(device)); i++) Thread.Sleep(100);
        // The device tables as the program starts them: no heartbeat seen yet.
        SpecListening.C3_Table.Clear();
        SpecListening.C3_Table2.Clear();
        if (SpecListening.serial != null) SpecListening.serial.serialStatus = WorkOrder.Utils.SerialOperationStreamUtil.SerialStatus.None;
        Radio = new C3Radio { Log = line => { lock (Log) Log.Add(line); } };
        Radio.Start(device);
        Environment.SetEnvironmentVariable("WORKORDER_C3_PORT", Port);
    }

    public void Dispose()
    {
        RendarenService.rendaren?.CloseConnectPort();
        Radio.Dispose();
        socat.Kill();
        socat.WaitForExit(2000);
        Environment.SetEnvironmentVariable("WORKORDER_C3_PORT", null);
    }
}

/// <summary>
/// The program as Program.Main joins it (its services, App with MainLayout and the pages), with its
/// data in a folder of its own, shown in a test renderer instead of a browser.
/// </summary>
public abstract class AppTest : IDisposable
{
    protected readonly BunitContext Ctx = new();
    protected readonly BrowserStorage Browser = new();
    protected readonly MainWindowViewModel Window = new();
    protected readonly string Dir = Directory.CreateTempSubdirectory("c3web").FullName;
    protected IRenderedComponent<App> Cut;

    /// <summary>The locales as the first start in this process read them: the program reads its
    /// i18n files once a process, and every test is a start of its own.</summary>
    private static Dictionary<string, Dictionary<string, string>> s_locales;

    protected AppTest()
    {
        BunitContext.DefaultWaitTimeout = TimeSpan.FromSeconds(10);
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Dir);
        Environment.SetEnvironmentVariable("WORKORDER_C3_FILES", Path.Combine(Dir, "files"));
        Program.AddServices(Ctx.Services, Window);
        var store = (I18nStore)Ctx.Services.Single(d => d.ServiceType == typeof(I18nStore)).ImplementationInstance;
        s_locales ??= new(store.Locales);
        foreach (var locale in s_locales)
            store.Locales[locale.Key] = locale.Value;
        Ctx.Services.AddSingleton<IJSRuntime>(Browser);
        Browser.Dispatch = a => Ctx.Renderer.Dispatcher.InvokeAsync(a);
        Ctx.JSInterop.Mode = JSRuntimeMode.Loose;
    }

    protected T Get<T>() => Ctx.Services.GetRequiredService<T>();
    protected NavigationManager Nav => Get<NavigationManager>();

    /// <summary>A key's text in the language the program shows now.</summary>
    protected string T(string key) => Get<I18n>().T(key);

    /// <summary>The refreshes of the page so far: each goes to /Trans and back.</summary>
    protected int Refreshes;

    protected void Start()
    {
        Nav.LocationChanged += (sender, e) => { if (e.Location.EndsWith("/Trans")) Interlocked.Increment(ref Refreshes); };
        Cut = Ctx.Render<App>();
    }

    /// <summary>Waits until the page has been refreshed since that count and is device info again, as
    /// the layout leaves it after a login, a connect or a disconnect.</summary>
    protected void WaitForRefresh(int before) =>
        Cut.WaitForAssertion(() => Assert.True(Refreshes > before && Nav.Uri.EndsWith("/C3/Info")), TimeSpan.FromSeconds(20));

    /// <summary>Starts the program and logs in with the app password.</summary>
    protected void Login(string password = "12345678")
    {
        Start();
        Cut.WaitForElement(".mx-modal input").Input(password);
        Click(".mx-modal button", "OK");
        if (password == "12345678")
            WaitForRefresh(0);
    }

    /// <summary>
    /// Connects to the device through the toolbar's port dialog, once more if the first connect's
    /// read fails, as a user tries again.
    /// </summary>
    protected void Connect(RadioLink link)
    {
        try
        {
            ConnectOnce(link);
        }
        catch (WaitForFailedException)
        {
            ConnectOnce(link);
        }
    }

    private void ConnectOnce(RadioLink link)
    {
        // The device items are enabled from the render after the login.
        Cut.WaitForAssertion(() =>
        {
            Click(".mx-toolbar button", "ConnDevice");
            Assert.Contains(Cut.FindAll(".mx-menu-content .mx-list-item:not(.disabled)"), e => e.TextContent.Trim() == T("Connect"));
        });
        Click(".mx-menu-content .mx-list-item", "Connect");
        Cut.WaitForElement(".mx-modal select").Change(link.Port);
        var before = Refreshes;
        Click(".mx-modal button", "OK");
        Cut.WaitForAssertion(() => Assert.Contains(T("ConnectSuccess"), Snackbars()), TimeSpan.FromSeconds(20));
        WaitForRefresh(before);
    }

    /// <summary>Disconnects through the toolbar, as a user ends a session with the device.</summary>
    protected void Disconnect()
    {
        Menu("ConnDevice", "Disconnect");
        Cut.WaitForAssertion(() => Assert.Contains(T("连接断开"), Cut.Find(".mx-toolbar").TextContent));
    }

    /// <summary>Clicks the element that shows that text (or key, in the language shown), again after the
    /// next render if the page re-rendered between finding it and clicking it.</summary>
    protected void Click(string css, string text) =>
        Cut.WaitForAssertion(() => Cut.FindAll(css).First(e => e.TextContent.Trim() == T(text)).Click());

    protected void Menu(string menu, string item)
    {
        Click(".mx-toolbar button", menu);
        Click(".mx-menu-content .mx-list-item", item);
    }

    /// <summary>Opens a page through the navigation tree.</summary>
    protected void Open(string treeItem)
    {
        Cut.WaitForAssertion(() => Assert.Contains(Cut.FindAll(".mx-treeview-label"), e => e.TextContent == T(treeItem)));
        Cut.WaitForAssertion(() => Cut.FindAll(".mx-treeview-node").First(e => e.TextContent.Trim() == T(treeItem)).Click());
    }

    protected IReadOnlyList<string> Rows() =>
        Cut.FindAll("table tbody tr").Select(r => string.Join(" ", r.QuerySelectorAll("td").Select(d => d.TextContent.Trim()).Where(t => t != ""))).Where(t => t != "").ToList();

    protected IElement Row(string text) => Cut.FindAll("table tbody tr").First(r => r.TextContent.Contains(text));

    protected void Confirm() => Click(".mx-confirm button", "OK");

    protected string Snackbars() => string.Join(";", Cut.FindAll(".mx-snackbar").Select(s => s.TextContent));

    public void Dispose()
    {
        Browser.Closed = true;
        Ctx.Dispose();
        try { Directory.Delete(Dir, true); } catch (IOException) { }
    }
}
