/*
 * Builds the application shell in code. An MxApp cascades the current culture name and holds a
 * toolbar card, a resizable splitter with a navigation pane beside the routed page body, and a set
 * of dialogs rendered once next to them. Reference captures made during rendering keep handles to
 * the toolbar and dialogs, which the toolbar's callbacks and the message handler later call into.
 * Connection and login state start from session storage in OnInitializedAsync, and after that they
 * change only through dispatched messages. Notify turns those messages into flag updates, dialog
 * calls, session writes, navigation and re-renders. Logging out and disconnecting both go through
 * Disconnect, which stops the toolbar heartbeat and resets the shared SpecListening tables.
 */
using RendarenHelper.Comm;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Mxl.Blazor;
using Mxl.Web.Components;
using Mxl.Web.Global;
using Mxl.Web.Services;
using System.Collections.Concurrent;
using System.Globalization;
using WorkOrder.Model;
using WorkOrder.Model.Spec;
using WorkOrder.Model.VM;
using WorkOrder.Pages.C3;
using WorkOrder.Shared.Shared;
using WorkOrder.Services;

namespace WorkOrder.Shared
{
    /// <summary>
    /// 应用主布局
    /// </summary>
    public class MainLayout : LayoutComponentBase
    {
        [Inject] private GlobalConfig GlobalConfig { get; set; }
        [Inject] private GroupServices GroupSer { get; set; }
        [Inject] private ManualValidationService ValidationSer { get; set; }
        [Inject] private SystemLogServices SysLogSer { get; set; }
        [Inject] CommGroupServices CommGroupSer { get; set; }
        [Inject] PasswordServices PwdSer { get; set; }
        [Inject] TemplateTaskMgtServices TemplateTaskMgtSer { get; set; }
        [Inject] TaskMgtServices TaskMgtSer { get; set; }
        [Inject] UserService UserSer { get; set; }
        [Inject] AvaloniaFileService FileService { get; set; }
        [Inject] IPopupService PopupService { get; set; }
        [Inject] private IDispatchService<VMMsgData> DispatchService { get; set; }
        [Inject] NavigationManager NavMan { get; set; }
        [Inject] private ISessionStorageService SessionStorageSer { get; set; }
        [Inject] ILocalStorageService LocalStorageSer { get; set; }

        /// <summary>
        /// Read from session storage at init and afterwards set only by the ConnEnable and
        /// DisConnect messages; null means the session held no value.
        /// </summary>
        private bool? IsConnected { get; set; }
        /// <summary>
        /// Only the value true counts as logged in: null and false both render SideBar in the left
        /// pane and send ConnectDevice down the dialog path.
        /// </summary>
        private bool? IsLoginSuccess { get; set; }
        /// <summary>
        /// Captured only while the left pane shows SideBar, that is, while not logged in.
        /// </summary>
        private SideBar? sidebar { get; set; }
        private SidebarTree? sidebarTree { get; set; }
        /// <summary>
        /// The dialog references from here on are filled by reference captures in RenderDialogs,
        /// and toolbar's by RenderMainArea. Each stays null until the first render has built its
        /// component.
        /// </summary>
        private AboutDlg? aboutDlg { get; set; }
        private PassWordDlg? passwordDlg { get; set; }
        private PortDlg? portDlg { get; set; }
        private ConnectDevice? connDevice { get; set; }
        private ConnectDevice2? connDevice2 { get; set; }
        private SelectSpec? selectSpec { get; set; }
        private SelectPort? selectPort { get; set; }
        private ToolBar? toolbar { get; set; }
        public TaskMgtList taskMgtListPage { get; set; }

        /// <summary>
        /// 布局渲染
        /// </summary>
        /// <param name="builder"></param>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // MxApp is the outermost component. Its child content holds the cascading culture
            // wrapper around the main area, followed by the dialogs, so the dialogs sit inside
            // MxApp but outside the toolbar and splitter.
            builder.OpenComponent<MxApp>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(appBuilder =>
            {
                appBuilder.OpenComponent<CascadingValue<string>>(2);
                // The value is read from GlobalConfig on each render of this layout. Descendants
                // taking the cascading parameter named CultureName therefore see a new culture
                // only after the layout re-renders.
                appBuilder.AddAttribute(3, "Value", GlobalConfig.Culture.Name);
                appBuilder.AddAttribute(4, "Name", "CultureName");
                appBuilder.AddAttribute(5, "ChildContent", (RenderFragment)RenderMainArea);
                appBuilder.CloseComponent();

                // Sequence numbers in RenderDialogs start at 10, so they stay distinct from and
                // above the 2–5 used just above in this same fragment, which Blazor's diffing
                // relies on.
                RenderDialogs(appBuilder);
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// 渲染工具栏与主区域
        /// </summary>
        /// <param name="builder"></param>
        private void RenderMainArea(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MxCard>(0);
            builder.AddAttribute(1, "Color", "grey lighten-4");
            builder.AddAttribute(2, "Flat", true);
            builder.AddAttribute(3, "Tile", true);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(cardBuilder =>
            {
                cardBuilder.OpenComponent<ToolBar>(0);
                // Created with this layout as receiver, so the layout re-renders after the handler
                // runs and the cascading culture name updates. The other three callbacks are plain
                // Actions and cause no re-render of the layout.
                cardBuilder.AddAttribute(1, "OnLanguageChanged", EventCallback.Factory.Create<CultureInfo>(this, OnLanguageChanged));
                cardBuilder.AddAttribute(2, "ShowAbout", (Action)ShowAbout);
                cardBuilder.AddAttribute(3, "ShowPort", (Action)ShowPort);
                cardBuilder.AddAttribute(4, "ShowPassWord", (Action)ShowPassWord);
                cardBuilder.AddComponentReferenceCapture(5, value => toolbar = (ToolBar)value);
                cardBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            // A second card holds the splitter. Sequence 5 here belongs to this builder, not to
            // the toolbar fragment, which has its own numbering.
            builder.OpenComponent<MxCard>(5);
            builder.AddAttribute(6, "Class", "fill-height");
            builder.AddAttribute(7, "NoGutters", true);
            builder.AddAttribute(8, "ChildContent", (RenderFragment)RenderSplitter);
            builder.CloseComponent();
        }

        /// <summary>
        /// 渲染分栏
        /// </summary>
        /// <param name="builder"></param>
        private void RenderSplitter(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MSplitter>(0);
            builder.AddAttribute(1, "BarSize", 5);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(splitBuilder =>
            {
                splitBuilder.OpenComponent<MSplitterPane>(0);
                splitBuilder.AddAttribute(1, "Min", 15d);
                splitBuilder.AddAttribute(2, "Max", 25d);
                splitBuilder.AddAttribute(3, "Size", 40d);
                splitBuilder.AddAttribute(4, "Style", "height:calc(100vh - 49px); overflow-y:auto; background:linear-gradient(to bottom left, #C5D8F0, #D5E0EF);");
                splitBuilder.AddAttribute(5, "Class", " scrollbar lighten-2 d-flex align-start justify-center");
                splitBuilder.AddAttribute(6, "ChildContent", (RenderFragment)(paneBuilder =>
                {
                    // Login decides the left pane: true shows SidebarTree, and null or false shows
                    // SideBar. The distinct sequence numbers 0 and 1 make the diff replace one
                    // component with the other instead of reusing it.
                    if (IsLoginSuccess == true)
                    {
                        paneBuilder.OpenComponent<SidebarTree>(0);
                        paneBuilder.CloseComponent();
                    }
                    else
                    {
                        paneBuilder.OpenComponent<SideBar>(1);
                        paneBuilder.AddComponentReferenceCapture(2, value => sidebar = (SideBar)value);
                        paneBuilder.CloseComponent();
                    }
                }));
                splitBuilder.CloseComponent();

                splitBuilder.OpenComponent<MSplitterPane>(7);
                splitBuilder.AddAttribute(8, "Class", " white lighten-2 d-flex align-start justify-center");
                splitBuilder.AddAttribute(9, "ChildContent", (RenderFragment)(paneBuilder =>
                {
                    paneBuilder.OpenComponent<MxContainer>(0);
                    paneBuilder.AddAttribute(1, "Fluid", true);
                    paneBuilder.AddAttribute(2, "Style", " height:calc(100vh - 49px); overflow-y:auto;");
                    paneBuilder.AddAttribute(3, "Class", "scrollbar");
                    paneBuilder.AddAttribute(4, "ChildContent", (RenderFragment)(containerBuilder =>
                    {
                        // Body is the routed page, shown in the right-hand pane inside a scrolling
                        // fluid container.
                        containerBuilder.AddContent(0, Body);
                    }));
                    paneBuilder.CloseComponent();
                }));
                splitBuilder.CloseComponent();
            }));
            // BarContent draws a small icon on the splitter's drag bar.
            builder.AddAttribute(3, "BarContent", (RenderFragment)(barBuilder =>
            {
                barBuilder.OpenComponent<MIcon>(0);
                barBuilder.AddAttribute(1, "Small", true);
                barBuilder.AddAttribute(2, "ChildContent", (RenderFragment)(iconBuilder =>
                {
                    iconBuilder.AddContent(0, "iconfont mx-more");
                }));
                barBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// 渲染弹窗
        /// </summary>
        /// <param name="builder"></param>
        private void RenderDialogs(RenderTreeBuilder builder)
        {
            builder.OpenComponent<AboutDlg>(10);
            builder.AddComponentReferenceCapture(11, value => aboutDlg = (AboutDlg)value);
            builder.CloseComponent();

            builder.OpenComponent<PassWordDlg>(12);
            builder.AddComponentReferenceCapture(13, value => passwordDlg = (PassWordDlg)value);
            builder.CloseComponent();

            builder.OpenComponent<PortDlg>(14);
            builder.AddComponentReferenceCapture(15, value => portDlg = (PortDlg)value);
            builder.CloseComponent();

            builder.OpenComponent<ConnectDevice>(16);
            builder.AddComponentReferenceCapture(17, value => connDevice = (ConnectDevice)value);
            builder.CloseComponent();

            builder.OpenComponent<ConnectDevice2>(18);
            builder.AddComponentReferenceCapture(19, value => connDevice2 = (ConnectDevice2)value);
            builder.CloseComponent();

            builder.OpenComponent<SelectSpec>(20);
            builder.AddComponentReferenceCapture(21, value => selectSpec = (SelectSpec)value);
            builder.CloseComponent();

            builder.OpenComponent<SelectPort>(22);
            builder.AddComponentReferenceCapture(23, value => selectPort = (SelectPort)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// 切换语言
        /// </summary>
        /// <param name="culture"></param>
        private void OnLanguageChanged(CultureInfo culture)
        {
            // Only the config changes here. The re-render that the EventCallback triggers is what
            // pushes the new culture name through the cascading value.
            GlobalConfig.Culture = culture;
        }

        /// <summary>
        /// 显示关于弹窗
        /// </summary>
        private void ShowAbout()
        {
            // Uses the reference captured in RenderDialogs, so this call depends on the first
            // render having happened.
            aboutDlg.ShowAbout();
        }

        /// <summary>
        /// 显示密码弹窗
        /// </summary>
        private void ShowPassWord()
        {
            passwordDlg.ShowPassWord();
        }

        /// <summary>
        /// 显示串口弹窗
        /// </summary>
        private void ShowPort()
        {
            portDlg.ShowPort();
        }

        /// <summary>
        /// Handles a Connect message. When the condition below is not met (not logged in, or no
        /// port given), the connDevice2 dialog opens with the port and spec as received, even when
        /// the port is empty.
        /// </summary>
        private async Task ConnectDevice(string com, string spec)
        {
            // A recent device's port, once logged in, opens the toolbar's port dialog on it to connect again.
            if (IsLoginSuccess == true && !string.IsNullOrEmpty(com))
            {
                // The port is written to session storage before toolbar.Connect is awaited, so it
                // is already stored when the connect starts.
                await SessionStorageSer.SetItem("Com", com);
                await toolbar.Connect();
                return;
            }
            connDevice2.ShowDlg(com, spec);
        }
        private void SelectSpec(string spec)
        {
            selectSpec.ShowDlg(spec);
        }

        protected override async Task OnInitializedAsync()
        {
            // Both flags come back as null when the session holds nothing, and the rest of the
            // class treats null as not logged in.
            IsConnected = await SessionStorageSer.GetItem<bool?>("IsConnected");
            IsLoginSuccess = await SessionStorageSer.GetItem<bool?>("IsLoginSuccess");

            // From here on every dispatched VMMsgData reaches Notify, the only place after
            // initialisation that changes the two flags.
            DispatchService.Subscribe(Notify);
            var rendarenService = new WorkOrder.Core.RendarenService();

            // With no successful login stored, the connection dialog is requested with an empty
            // port and the spec "C3".
            if (IsLoginSuccess != true)
            {
                connDevice2.ShowDlg("", "C3");
            }
            await base.OnInitializedAsync();
        }

        private async Task Notify(DispatchEntry<VMMsgData> arg)
        {
            // Because of null-conditional access, a null message or a null entry matches no case
            // and the handler does nothing. SetSpec is received but ignored.
            switch (arg?.Entry?.MsgType)
            {
                case MsgType.ConnEnable:
                    {
                        // Only the in-memory flag changes here; the session key is not written in
                        // this case.
                        IsConnected = true;
                        await (toolbar?.RefreshSpec());
                        // InvokeAsync runs StateHasChanged on the component's dispatcher. This
                        // matters because the thread the dispatch service calls Notify on is not
                        // guaranteed to be the renderer's.
                        await InvokeAsync(StateHasChanged);

                        break;
                    }
                case MsgType.LoginSuccess:
                    {
                        // The re-render below switches the left pane from SideBar to SidebarTree.
                        IsLoginSuccess = true;
                        await (toolbar?.RefreshSpec());
                        await InvokeAsync(StateHasChanged);

                        break;
                    }
                case MsgType.SetSpec:
                    break;
                case MsgType.Def:
                    {
                        var url = new Uri(NavMan.Uri);
                        // Example: from "/C3/Info" with a query string, only "/C3/Info" is stored
                        // as ReturnUrl, because just AbsolutePath is saved, and the app then moves
                        // to "/Trans".
                        var returnURl = "/Trans";

                        // A refresh that comes while an earlier one is still on "/Trans" keeps the
                        // ReturnUrl that one saved.
                        if (url.AbsolutePath != returnURl)
                            await SessionStorageSer.SetItem<string>("ReturnUrl", url.AbsolutePath);
                        NavMan.NavigateTo(returnURl);
                        break;
                    }
                case MsgType.Connect:
                    {
                        // arg and Entry are non-null here, because a null in either would have
                        // matched no case.
                        await ConnectDevice(arg.Entry.Com, arg.Entry.Spec);
                        break;
                    }
                case MsgType.DisConnect:
                    {

                        // The flag is cleared before Disconnect and the toolbar refresh, so the
                        // re-render already shows the disconnected state. The final navigation
                        // then sends the user to "/C3/Info".
                        IsConnected = false;
                        await Disconnect();
                        await (toolbar?.RefreshSpec());
                        await InvokeAsync(StateHasChanged);

                        NavMan.NavigateTo("/C3/Info");
                        break;
                    }
                case MsgType.SelectSpec:
                    {
                        // Opens the spec dialog with the message's spec, re-renders, then returns
                        // to the root page.
                        SelectSpec(arg.Entry.Spec);

                        await InvokeAsync(StateHasChanged);

                        NavMan.NavigateTo("/");
                        break;
                    }

                case MsgType.LogOut:
                    {
                        // Logout first writes the session flags, then runs the same cleanup as a
                        // disconnect. No navigation happens here, and the re-render brings SideBar
                        // back into the left pane.
                        IsLoginSuccess = false;

                        await LogOutProcessing();
                        await Disconnect();
                        await (toolbar?.RefreshSpec());

                        await InvokeAsync(StateHasChanged);

                        break;
                    }
            }

            await Task.CompletedTask;
        }

        private async Task Disconnect()
        {
            // The heartbeat is stopped first: a pass under way still finds the port connected, so
            // it neither reports it missing nor disconnects a second time.
            // Any failure while stopping the heartbeat is swallowed, so Disconnect still
            // completes. In that case C3_HeartBeatData keeps its previous value, because the
            // assignment runs only after a successful stop.
            try
            {
                await toolbar.StopHeartBeatAsync();
                SpecListening.C3_Table["C3_HeartBeatData"] = false;
            }
            catch (Exception) { }
            // The session keys are reset so that a page reload starts disconnected and with no
            // stored port.
            await SessionStorageSer.SetItem("IsConnected", false);
            await SessionStorageSer.SetItem<string>("Com", "");
            // The shared tables are reset in place: the PTTID entry becomes empty, and
            // C3_BasicInfo and C3_FixedInfo are replaced by freshly constructed objects.
            SpecListening.C3_Table["C3_BasicInfo_PTTID"] = "";
            // The update function returns the same new object, so the entry ends up holding this
            // fresh instance whether or not the key existed. The cast requires C3_Table2 to be a
            // ConcurrentDictionary<string, object> at run time.
            var temp_basicInfo = new C3_BasicInfo();
            ((ConcurrentDictionary<string, object>)SpecListening.C3_Table2).AddOrUpdate("C3_BasicInfo", temp_basicInfo, (key, oldValue) => temp_basicInfo);
            var temp_fixedInfo = new C3_FixedInfo();
            ((ConcurrentDictionary<string, object>)SpecListening.C3_Table2).AddOrUpdate("C3_FixedInfo", temp_fixedInfo, (key, oldValue) => temp_fixedInfo);
        }
        private async Task LogOutProcessing()
        {
            // Stores the logged-out flag so that a reload renders SideBar again, and resets
            // ReturnUrl to "/".
            await SessionStorageSer.SetItem("IsLoginSuccess", false);
            await SessionStorageSer.SetItem("ReturnUrl", "/");
        }
    }
}
