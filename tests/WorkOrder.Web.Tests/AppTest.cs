using System.Reactive.Linq;
using AngleSharp.Dom;
using BlazorComponent.I18n;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using WorkOrder;
using WorkOrder.BlazorView;
using WorkOrder.ViewModels;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WorkOrder.Web.Tests;

/// <summary>
/// The browser's sessionStorage and localStorage, as the storage services reach them; other script
/// calls do nothing.
/// </summary>
public class BrowserStorage : IJSRuntime
{
    public Dictionary<string, string> Session { get; } = new();
    public Dictionary<string, string> Local { get; } = new();
    public Func<Action, Task> Dispatch { get; set; }

    public ValueTask<TValue> InvokeAsync<TValue>(string identifier, object[] args) => InvokeAsync<TValue>(identifier, default, args);

    /// <summary>Answers after a turn, as the browser's answer comes back over the connection.</summary>
    public async ValueTask<TValue> InvokeAsync<TValue>(string identifier, CancellationToken cancellationToken, object[] args)
    {
        await Task.Yield();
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
        else store.Remove(key);
        return default;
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

    protected void Start() => Cut = Ctx.Render<App>();

    /// <summary>Starts the program and logs in with the app password.</summary>
    protected void Login(string password = "12345678")
    {
        Start();
        Cut.WaitForElement(".mx-modal input").Input(password);
        Click(".mx-modal button", "OK");
        if (password == "12345678")
            Cut.WaitForAssertion(() => Assert.EndsWith("/C3/Info", Nav.Uri));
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
        Ctx.Dispose();
        try { Directory.Delete(Dir, true); } catch (IOException) { }
    }
}
