/*
 * Renders the top toolbar as a hand-built Blazor render tree and carries out its commands: login,
 * logout and exit, device connect, disconnect, read and write, language switching, an About
 * button, and a status area for the current Spec. Most shared state lives in session storage under
 * the keys Spec, Com, IsConnected, IsLoginSuccess and the two password keys. The component copies
 * these into its own properties on init, after each render and in RefreshSpec, and the menus
 * decide what to show from those copies. Read and Write open a progress dialog and run
 * Connect(type) on a background task. Connect(type) handshakes through RendarenService and then
 * feeds ShowReadProgress or ShowWriteProgress, which close the dialog, navigate to the spec's Info
 * page and dispatch LoadRendarenSucc. The rest of the app learns of logins, language changes and
 * port closes through DispatchService messages, not direct calls.
 */
using BlazorComponent;
using RendarenHelper.Comm;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Mxl.Blazor;
using Mxl.Web.Components;
using Mxl.Web.Global;
using Mxl.Web.Services;
using System.Globalization;
using Toolbelt.Blazor.HotKeys2;
using WorkOrder.Core;
using WorkOrder.Model;
using WorkOrder.Model.Spec;
using WorkOrder.Model.VM;
using WorkOrder.Services;
using WorkOrder.Utils;

namespace WorkOrder.Shared
{
    /// <summary>
    /// Draws its markup in BuildRenderTree instead of a .razor template. It implements IDisposable
    /// so the Ctrl+O hotkey context created in OnInitializedAsync is released with the component.
    /// </summary>
    public class ToolBar : ProComponentBase, IDisposable
    {
        [Inject]
        LangService LangService { get; set; }
        [Inject]
        AppService AppService { get; set; }
        [Inject]
        private HotKeys HotKeys { get; set; }

        [Inject]
        private ManualValidationService ValidationSer { get; set; }
        [Inject]
        private GroupServices GroupSer { get; set; }
        [Inject]
        private SystemLogServices SysLogSer { get; set; }
        [Inject]
        private CommGroupServices CommGroupSer { get; set; }

        [Inject]
        private PasswordServices PwdSer { get; set; }

        [Inject]
        private TemplateTaskMgtServices TemplateTaskMgtSer { get; set; }
        [Inject]
        private TaskMgtServices TaskMgtSer { get; set; }
        [Inject]
        private UserService UserSer { get; set; }

        [Inject]
        private AvaloniaFileService FileService { get; set; }

        [Inject]
        IPopupService PopupService { get; set; }

        /// <summary>
        /// The bus for VMMsgData messages (OnLogin, Logout, OnLangChanged, LoadRendarenSucc,
        /// NewRendaren, OnClosePort) that other components react to.
        /// </summary>
        [Inject]
        private Mxl.Web.Services.IDispatchService<VMMsgData> DispatchService { get; set; }

        [Inject]
        private NavigationManager NavMan { get; set; }

        [Inject]
        private ISessionStorageService SessionStorageSer { get; set; }
        [Inject]
        private ILocalStorageService LocalStorageSer { get; set; }

        /// <summary>
        /// Raised by SwitchLanguage with the chosen CultureInfo. This component does not change
        /// CurrentCulture itself, so the parent has to apply it.
        /// </summary>
        [Parameter]
        public EventCallback<CultureInfo> OnLanguageChanged { get; set; }
        [Parameter]
        public Action ShowAbout { get; set; }
        [Parameter]
        public Action ShowPassWord { get; set; }
        [Parameter]
        public Action ShowPort { get; set; }
        /// <summary>
        /// Disables every item in the device menu. OnAfterRenderAsync recomputes it after each
        /// render from the session login flag.
        /// </summary>
        public bool IsDisabled { get; set; }
        /// <summary>
        /// Nullable copies of the session values "IsConnected" and "IsLoginSuccess"; null means the
        /// key was never set. The menus compare them with "== true", so null counts as not
        /// connected and not logged in.
        /// </summary>
        private bool? IsConnected { get; set; }
        private bool? IsLoginSuccess { get; set; }

        /// <summary>
        /// Serial port name; Read and Write push it back into session storage before they start.
        /// </summary>
        string? Com { get; set; }
        private string? Spec { get; set; }
        /// <summary>
        /// Text of the status-area model button. It is normally Spec, but reads "C63" when the
        /// C3_FixedInfo entry has SaleTerr 2.
        /// </summary>
        private string SpecShowName { get; set; }
        /// <summary>
        /// Two-way bound to the progress dialog's Value. ShowPrg sets it to true, and the progress
        /// callbacks or Connect's failure paths set it to false.
        /// </summary>
        public bool progDlg { get; set; }
        /// <summary>
        /// Percentage from 0 to 100 shown by the progress bar, written by the progress callbacks.
        /// </summary>
        double Progress { get; set; }

        private string ProgressTip { get; set; }
        /// <summary>
        /// Captured from the render tree, so it stays null until the first render has run.
        /// </summary>
        SelectPort selectPort { get; set; }

        IList<VMLang> LangList { get; set; }

        private MxFileInput<Microsoft.AspNetCore.Components.Forms.IBrowserFile> FileInput { get; set; }
        private string ProductImage { get; set; }

        HotKeysContext HotKeysContext;

        /// <summary>
        /// Sequence numbers must stay constant for each source position so the Blazor diff can
        /// match frames between renders. The helpers below wrap their output in regions so they can
        /// restart numbering at 0.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MxToolbar>(0);
            builder.AddAttribute(1, "Elevation", (StringNumber)0);
            builder.AddAttribute(2, "Style", "background:linear-gradient(to right, #C5D8F0, #DCEDF2);");
            // The toolbar content, in order: the Operation menu, the device menu, the language
            // menu, About, a spacer, and then the status area only while Spec is non-empty.
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(toolbar =>
            {
                RenderMenu(toolbar, 0, "iconfont mx-file", T("Operation"), true, false, items =>
                {
                    // These two conditions are exact opposites, so the Operation menu always shows
                    // exactly one of the login and logout items.
                    if (IsLoginSuccess != true || string.IsNullOrEmpty(Spec))
                        RenderListItem(items, 0, T("登录"), EventCallback.Factory.Create<MouseEventArgs>(this, Login));
                    if (IsLoginSuccess == true && !string.IsNullOrEmpty(Spec))
                        RenderListItem(items, 1, T("退出登录"), EventCallback.Factory.Create<MouseEventArgs>(this, LoginOut));
                    items.OpenComponent<MxDivider>(2);
                    items.CloseComponent();
                    RenderListItem(items, 3, T("Exit"), EventCallback.Factory.Create<MouseEventArgs>(this, Exit));
                });

                RenderMenu(toolbar, 1, "iconfont mx-operation", T("ConnDevice"), false, true, items =>
                {
                    // Shows Disconnect only when the copies say connected and both Spec and Com
                    // are set. If either string is missing, Connect is offered again even when
                    // IsConnected is true.
                    bool connected = IsConnected == true && !string.IsNullOrEmpty(Spec) && !string.IsNullOrEmpty(Com);
                    if (!connected)
                        RenderListItem(items, 0, T("Connect"), EventCallback.Factory.Create<MouseEventArgs>(this, () => Connect()), IsDisabled);
                    else
                        RenderListItem(items, 1, T("Disconnect"), EventCallback.Factory.Create<MouseEventArgs>(this, () => Disconnect()), IsDisabled);
                    RenderListItem(items, 2, T("Read"), EventCallback.Factory.Create<MouseEventArgs>(this, () => Read()), IsDisabled);
                    RenderListItem(items, 3, T("Write"), EventCallback.Factory.Create<MouseEventArgs>(this, () => Write()), IsDisabled);
                });

                RenderMenu(toolbar, 2, "iconfont mx-language", T("Language"), false, true, items =>
                {
                    // Highlights the entry whose Code equals CultureInfo.CurrentCulture.Name. Each
                    // lambda captures its own lang, so each item switches to its own code.
                    foreach (VMLang lang in LangList)
                    {
                        string style = lang.Code == CultureInfo.CurrentCulture.Name ? "background-color: #c7c7c7 !important" : "";
                        RenderListItem(items, 0, lang.Name, EventCallback.Factory.Create<MouseEventArgs>(this, () => SwitchLanguage(lang.Code)), style: style);
                    }
                });

                toolbar.OpenComponent<MxMenu>(3);
                toolbar.AddAttribute(4, "OffsetY", true);
                // Unlike RenderMenu, this About button does not spread context.Attrs, so clicking
                // it calls the ShowAbout parameter directly and no dropdown opens.
                toolbar.AddAttribute(5, "ActivatorContent", (RenderFragment<ActivatorProps>)(context => button =>
                {
                    button.OpenComponent<MxButton>(6);
                    button.AddAttribute(7, "Text", true);
                    button.AddAttribute(8, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowAbout));
                    button.AddAttribute(9, "ChildContent", (RenderFragment)(content =>
                    {
                        RenderIcon(content, 10, "iconfont mx-info");
                        content.AddContent(11, T("About"));
                    }));
                    button.CloseComponent();
                }));
                toolbar.CloseComponent();

                toolbar.OpenComponent<MSpacer>(12);
                toolbar.CloseComponent();

                if (!string.IsNullOrEmpty(Spec))
                {
                    toolbar.OpenComponent<MContainer>(13);
                    toolbar.AddAttribute(14, "ChildContent", (RenderFragment)(container =>
                    {
                        container.OpenComponent<MRow>(15);
                        container.AddAttribute(16, "Justify", (StringEnum<JustifyTypes>)JustifyTypes.End);
                        container.AddAttribute(17, "ChildContent", (RenderFragment)(row =>
                        {
                            // The text follows IsConnected, but the icon stays the same
                            // check-circle in both states.
                            string showText = IsConnected == true ? T("已连接") : T("连接断开");

                            row.OpenComponent<MxButton>(18);
                            row.AddAttribute(19, "Text", true);
                            row.AddAttribute(20, "ChildContent", (RenderFragment)(content =>
                            {
                                RenderIcon(content, 21, "iconfont tw-check-circle");
                                content.AddContent(22, " ");
                                content.AddContent(23, showText);
                            }));
                            row.CloseComponent();

                            row.OpenComponent<MxButton>(24);
                            row.AddAttribute(25, "Text", true);
                            // Opens the "/{Spec}/Info" page for the current spec.
                            row.AddAttribute(26, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowProductInfo()));
                            row.AddAttribute(27, "ChildContent", (RenderFragment)(content =>
                            {
                                RenderIcon(content, 28, "iconfont mx-talkie");
                                content.AddContent(29, SpecShowName);
                            }));
                            row.CloseComponent();
                        }));
                        container.CloseComponent();
                    }));
                    toolbar.CloseComponent();
                }
            }));
            builder.CloseComponent();

            // Persistent progress dialog, so clicking outside it does not close it; only the code
            // paths that set progDlg to false close it.
            builder.OpenComponent<MxDialog>(30);
            builder.AddAttribute(31, "Persistent", true);
            builder.AddAttribute(32, "Width", (StringNumber)300);
            builder.AddAttribute(33, "Value", progDlg);
            builder.AddAttribute(34, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool value) => progDlg = value));
            builder.AddAttribute(35, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<MxCard>(36);
                dialog.AddAttribute(37, "Color", "primary");
                dialog.AddAttribute(38, "Dark", true);
                dialog.AddAttribute(39, "ChildContent", (RenderFragment)(card =>
                {
                    card.OpenComponent<MxCardText>(40);
                    card.AddAttribute(41, "ChildContent", (RenderFragment)(text =>
                    {
                        text.AddContent(42, ProgressTip);
                        text.OpenComponent<MxProgress>(43);
                        text.AddAttribute(44, "Color", "blue-grey");
                        text.AddAttribute(45, "Class", "mb-0");
                        text.AddAttribute(46, "Height", (StringNumber)20);
                        text.AddAttribute(47, "Value", Progress);
                        text.AddAttribute(48, "ValueChanged", EventCallback.Factory.Create<double>(this, (double value) => Progress = value));
                        // The label shows the bar's value with a percent sign; for example, a
                        // Progress of 38 renders as "38%".
                        text.AddAttribute(49, "ChildContent", (RenderFragment<double>)(percent => label =>
                        {
                            label.OpenElement(50, "strong");
                            label.AddContent(51, $"{percent}%");
                            label.CloseElement();
                        }));
                        text.CloseComponent();
                    }));
                    card.CloseComponent();
                }));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();

            // A hidden JSON file input. The component reference is captured into FileInput, and
            // nothing is shown on the page.
            builder.OpenElement(52, "div");
            builder.AddAttribute(53, "style", "display:none");
            builder.OpenComponent<MxFileInput<IBrowserFile>>(54);
            builder.AddAttribute(55, "Accept", "*.json");
            builder.AddAttribute(56, "HideInput", true);
            builder.AddAttribute(57, "TruncateLength", (StringNumber)10);
            builder.AddComponentReferenceCapture(58, value => FileInput = (MxFileInput<IBrowserFile>)value);
            builder.CloseComponent();
            builder.CloseElement();

            // The port-selection dialog opened by Connect() and ChangeComPort. Its reference is
            // needed by StopHeartBeatAsync.
            builder.OpenComponent<SelectPort>(59);
            builder.AddComponentReferenceCapture(60, value => selectPort = (SelectPort)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Emits an MxMenu whose activator is a text button with an icon and a title. spaced adds a
        /// space between icon and title, and dense makes the inner MxList compact. The items
        /// fragment becomes the list's content, so callers number their items from 0 inside their
        /// own region.
        /// </summary>
        private void RenderMenu(RenderTreeBuilder builder, int sequence, string icon, string title, bool spaced, bool dense, RenderFragment items)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MxMenu>(0);
            builder.AddAttribute(1, "OffsetY", true);
            builder.AddAttribute(2, "ActivatorContent", (RenderFragment<ActivatorProps>)(context => button =>
            {
                button.OpenComponent<MxButton>(3);
                button.AddAttribute(4, "Text", true);
                // Spreads the activator attributes, which carry the click handling that opens the
                // menu. Without them the button would render but not open the dropdown.
                button.AddMultipleAttributes(5, context.Attrs);
                button.AddAttribute(6, "ChildContent", (RenderFragment)(content =>
                {
                    RenderIcon(content, 7, icon);
                    if (spaced)
                        content.AddContent(8, " ");
                    content.AddContent(9, title);
                }));
                button.CloseComponent();
            }));
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(list =>
            {
                list.OpenComponent<MxList>(11);
                if (dense)
                    list.AddAttribute(12, "Dense", true);
                list.AddAttribute(13, "ChildContent", items);
                list.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders one clickable list item. Disabled is set only when a value is given and Style
        /// only when non-null, so omitted arguments leave the component's defaults alone.
        /// </summary>
        private static void RenderListItem(RenderTreeBuilder builder, int sequence, string title, EventCallback<MouseEventArgs> onClick, bool? disabled = null, string? style = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MxListItem>(0);
            if (disabled.HasValue)
                builder.AddAttribute(1, "Disabled", disabled.Value);
            builder.AddAttribute(2, "Link", true);
            builder.AddAttribute(3, "OnClick", onClick);
            if (style != null)
                builder.AddAttribute(4, "Style", style);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MxListItemContent>(6);
                content.AddAttribute(7, "ChildContent", (RenderFragment)(itemTitle =>
                {
                    itemTitle.OpenComponent<MxListItemTitle>(8);
                    itemTitle.AddAttribute(9, "ChildContent", (RenderFragment)(text => text.AddContent(10, title)));
                    itemTitle.CloseComponent();
                }));
                content.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders an MxIcon whose child text is the icon class string, such as "iconfont mx-file".
        /// </summary>
        private static void RenderIcon(RenderTreeBuilder builder, int sequence, string icon)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MxIcon>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(content => content.AddContent(2, icon)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Registers Ctrl+O for OpenFile, but not while the focus is in a text input, another input
        /// or a textarea. OpenFile's task is discarded, so the hotkey does not wait for it. It also
        /// loads the language list and the session Spec and Com.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            this.HotKeysContext = this.HotKeys.CreateContext()
                .Add(ModCode.Ctrl, Code.O, () => { OpenFile(); }, exclude: Exclude.InputText | Exclude.InputNonText | Exclude.TextArea);

            LangList = LangService.GetSupportedLang();
            Spec = await SessionStorageSer.GetItem<string>("Spec");
            Com = await SessionStorageSer.GetItem<string>("Com");
            // Builds the image path from Spec; for example, a Spec of "X5" gives
            // "img/spec/X5.png".
            ProductImage = "img/spec/" + Spec + ".png";
            // The model button's name, as RefreshSpec works it out.
            SpecShowName = SpecListening.C3_Table2.TryGetValue("C3_FixedInfo", out object? t) && t is C3_FixedInfo { SaleTerr: 2 } ? "C63" : Spec;
            await Task.CompletedTask;
        }

        /// <summary>
        /// Refreshes the connection and login copies after every render, but does not call
        /// StateHasChanged, so a change here shows on the next render.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            IsConnected = await SessionStorageSer.GetItem<bool?>("IsConnected");
            IsLoginSuccess = await SessionStorageSer.GetItem<bool?>("IsLoginSuccess");
            // A non-null flag always parses, because bool.ToString gives "True" or "False". The
            // result is that IsDisabled is the inverse of the flag, and true when the flag is
            // missing.
            if (IsLoginSuccess != null && bool.TryParse(IsLoginSuccess.Value.ToString(), out bool isLoginSuccess))
                IsDisabled = !isLoginSuccess;
            else
                IsDisabled = true;

            await base.OnAfterRenderAsync(firstRender);
        }

        private async Task ShowProductInfo()
        {
            NavMan.NavigateTo("/" + Spec + "/Info", forceLoad: false);
            await Task.CompletedTask;
        }

        /// <summary>
        /// Public hook for other components after the spec, port or login state has changed in
        /// session storage. It re-reads all four keys, recomputes ProductImage and SpecShowName,
        /// and re-renders through InvokeAsync so it can be called from outside the renderer's
        /// context.
        /// </summary>
        public async Task RefreshSpec()
        {
            Spec = await SessionStorageSer.GetItem<string>("Spec");
            Com = await SessionStorageSer.GetItem<string>("Com");
            IsConnected = await SessionStorageSer.GetItem<bool?>("IsConnected");
            IsLoginSuccess = await SessionStorageSer.GetItem<bool?>("IsLoginSuccess");
            ProductImage = "img/spec/" + Spec + ".png";
            SpecShowName = Spec;
            SpecListening.C3_Table2.TryGetValue("C3_FixedInfo", out object? t);
            C3_FixedInfo? fixedInfo = t as C3_FixedInfo;
            if (fixedInfo != null && fixedInfo.SaleTerr == 2)
            {
                SpecShowName = "C63";
            }

            await InvokeAsync(StateHasChanged);

            // Re-raises the current culture without awaiting, so listeners redraw for the new spec
            // in the same language.
            _ = SwitchLanguage(CultureInfo.CurrentCulture.Name);
        }

        /// <summary>
        /// ÇĐ»»ÓďŃÔ
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private async Task SwitchLanguage(string name)
        {
            // new CultureInfo throws CultureNotFoundException for an unknown name. That would
            // happen before any message is dispatched.
            CultureInfo ci = new CultureInfo(name);
            // OnLangChanged is dispatched before the parent callback runs, so listeners get the
            // message while CurrentCulture still holds its old value, unless the parent has
            // already changed it.
            DispatchService.Dispatch(new DispatchEntry<VMMsgData>()
            {
                Entry = new VMMsgData(MsgType.OnLangChanged)
            });
            await this.OnLanguageChanged.InvokeAsync(ci);
        }

        /// <summary>
        /// ´ňżŞÎÄĽţ
        /// </summary>
        /// <returns></returns>
        private async Task OpenFile()
        {
            // An empty result, for example after a cancelled dialog, ends the method without any
            // message.
            string selectedJsonFile = await FileService.SelectJsonFile();
            if (!string.IsNullOrEmpty(selectedJsonFile))
            {
                string filename = Path.GetFileNameWithoutExtension(selectedJsonFile);
                // The spec is taken from the file name up to the first underscore. For example,
                // "X5_backup.json" gives the name "X5_backup", so Spec becomes "X5". A name
                // without "_", or one that starts with "_", is reported as ReadFail.
                if (!string.IsNullOrEmpty(filename) && filename.Contains("_"))
                {
                    Spec = filename[..filename.IndexOf("_")];
                    if (!string.IsNullOrEmpty(Spec))
                    {
                        bool result = await RendarenService.Open(selectedJsonFile, Spec);
                        if (result)
                        {
                            await ShowMsgInfo(T("ReadSuccessfully"), AlertTypes.Success);
                            // Marks the session as connected to the spec taken from the file, so
                            // the device menu shows Disconnect on the next render. The Info page
                            // and listeners are then pointed at the loaded data.
                            await SessionStorageSer.SetItem("Spec", Spec);
                            await SessionStorageSer.SetItem("IsConnected", true);
                            NavMan.NavigateTo("/" + Spec + "/Info", forceLoad: false);
                            DispatchService.Dispatch(new DispatchEntry<VMMsgData>()
                            {
                                Entry = new VMMsgData(MsgType.LoadRendarenSucc)
                            });
                            await InvokeAsync(StateHasChanged);
                        }
                        else
                        {
                            // Clears Spec so the status area and the login check no longer use the
                            // spec taken from the rejected file.
                            Spec = null;
                            await ShowMsgInfo(T("ReadFail"), AlertTypes.Error);
                        }
                    }
                    else
                    {
                        await ShowMsgInfo(T("ReadFail"), AlertTypes.Error);
                    }
                }
                else
                {
                    await ShowMsgInfo(T("ReadFail"), AlertTypes.Error);
                }
            }
        }

        /// <summary>
        /// Saves without a dialog to "&lt;current
        /// directory&gt;\&lt;Spec&gt;_&lt;yyyyMMdd_HHmmss&gt;.json". It writes nothing and shows no
        /// message when the session has no Spec.
        /// </summary>
        private async Task SaveFile()
        {
            Spec = await SessionStorageSer.GetItem<string>("Spec"); ;
            string selectedFile = Environment.CurrentDirectory + "\\" + $"{Spec}_{DateTime.Now.ToString("yyyyMMdd_HHmmss")}.json";
            string? specname = await SessionStorageSer.GetItem<string>("Spec");
            if (!string.IsNullOrEmpty(specname))
            {
                if (RendarenService.Save(selectedFile, specname))
                    await ShowMsgInfo(T("SaveSuccessfully"), AlertTypes.Success);
                else
                    await ShowMsgInfo(T("SaveFail"), AlertTypes.Error);
            }
        }

        private async Task SaveFileAs()
        {
            // Suggests a name such as "X5_<yyyyMMdd_HHmmss>.json" to the save dialog. An empty
            // returned path skips the save silently.
            string fileName = Spec + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".json";
            string selectedFile = await FileService.SaveJsonFile(fileName);
            string? specname = await SessionStorageSer.GetItem<string>("Spec");
            if (!string.IsNullOrEmpty(specname) && !string.IsNullOrEmpty(selectedFile))
            {
                if (RendarenService.Save(selectedFile, specname))
                    await ShowMsgInfo(T("SaveSuccessfully"), AlertTypes.Success);
                else
                    await ShowMsgInfo(T("SaveFail"), AlertTypes.Error);
            }
        }

        /// <summary>
        /// Two steps: the chosen JSON is first loaded through RendarenService.ReadJsonFile, and
        /// only after that succeeds is a .bin path requested and GenerateBinFile run. The file name
        /// uses the Spec property, while the service calls use the spec read from session storage.
        /// </summary>
        private async Task GenerateBinFile()
        {
            string selectedJsonFile = await FileService.SelectJsonFile();
            string? specname = await SessionStorageSer.GetItem<string>("Spec");
            if (!string.IsNullOrEmpty(specname) && !string.IsNullOrEmpty(selectedJsonFile))
            {
                if (RendarenService.ReadJsonFile(selectedJsonFile, specname))
                {
                    string fileName = Spec + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".bin";
                    string selectedFile = await FileService.SaveBinFile(fileName);
                    if (!string.IsNullOrEmpty(specname) && !string.IsNullOrEmpty(selectedFile))
                    {
                        if (RendarenService.GenerateBinFile(selectedFile, specname))
                            await ShowMsgInfo(T("CreateSuccessfully"), AlertTypes.Success);
                        else
                            await ShowMsgInfo(T("CreateFail"), AlertTypes.Error);
                    }
                }
                else
                {
                    await ShowMsgInfo(T("ReadFail"), AlertTypes.Error);
                }
            }
        }

        /// <summary>
        /// Returns true after queuing the success snackbar. The catch logs through LogsUtil.Info
        /// and reports SaveFail.
        /// </summary>
        private bool SaveConfig()
        {
            try
            {
                ShowMsgInfo(T("SaveSuccessfully"), AlertTypes.Success);
                return true;
            }
            catch (Exception ex)
            {
                LogsUtil.Info(ex.ToString());
                ShowMsgInfo(T("SaveFail"), AlertTypes.Error);
                return false;
            }
        }

        private void Exit()
        {
            AppService.Exit();
        }

        /// <summary>
        /// Only dispatches OnLogin. The menu switches to the logout item only after
        /// "IsLoginSuccess" changes in session storage and is read again.
        /// </summary>
        void Login()
        {
            this.DispatchService.Dispatch(new DispatchEntry<VMMsgData>()
            {
                Entry = new VMMsgData(MsgType.OnLogin)
            });
        }

        private void LoginOut()
        {
            this.DispatchService.Dispatch(new DispatchEntry<VMMsgData>()
            {
                Entry = new VMMsgData(MsgType.Logout)
            });
        }

        /// <summary>
        /// Sends the session spec with the message; it may be null when no spec is stored.
        /// </summary>
        private async Task NewRendaren()
        {
            string? spec = await SessionStorageSer.GetItem<string>("Spec");
            this.DispatchService.Dispatch(new DispatchEntry<VMMsgData>()
            {
                Entry = new VMMsgData(MsgType.NewRendaren)
                {
                    Spec = spec
                }
            });
        }

        public void Dispose()
        {
            HotKeysContext?.Dispose();
        }

        /// <summary>
        /// Only opens the port dialog. The ?. means nothing happens before the first render has
        /// captured selectPort.
        /// </summary>
        public async Task Connect()
        {
            selectPort?.ShowDlg();
        }

        /// <summary>Stops the heartbeat of the connection made from this toolbar's port dialog.</summary>
        public Task StopHeartBeatAsync() => selectPort.StopHeartBeatAsync();

        /// <summary>
        /// Closes the port for the session spec and dispatches OnClosePort. This method does not
        /// reset IsConnected itself.
        /// </summary>
        private async Task Disconnect()
        {
            string? spec = await SessionStorageSer.GetItem<string>("Spec");
            RendarenService.ClosePort(spec);
            DispatchService.Dispatch(new DispatchEntry<VMMsgData>
            {
                Entry = new VMMsgData(MsgType.OnClosePort)
            });
        }

        private async Task ChangeComPort()
        {
            selectPort?.ShowDlg();
        }

        /// <summary>
        /// Stores the current Com in session storage, because Connect(type) reads the port from
        /// there and not from the property.
        /// </summary>
        private async Task Read()
        {
            string? com = Com;
            await SessionStorageSer.SetItem<string>("Com", Com);
            string? spec = await SessionStorageSer.GetItem<string>("Spec");
            // Blanks the stored read and write passwords before each operation; Connect(type)
            // reads them back for PasswordUtil.GetPwd.
            SessionStorageSer.SetItem<string>("Pwd_FreqRead", "");
            SessionStorageSer.SetItem<string>("Pwd_FreqWrite", "");
            // With a port and a spec, the progress dialog opens. Otherwise Connect("Reading") runs
            // directly and, finding no port or spec, reports ConnectFail.
            if (!string.IsNullOrEmpty(com) && !string.IsNullOrEmpty(spec))
            {
                ShowPrg("Reading");
            }
            else
                Connect("Reading");
        }
        /// <summary>
        /// Đ´
        /// </summary>
        /// <returns></returns>
        private async Task Write()
        {
            //Ç°Ö»Čí¶ÔĘ±
            await OnSyncTime();
            List<C3_DevicesCommGroup> dataList = CommGroupSer.GetList();
            // Each group list is removed and then added so the Add never meets an existing key.
            // The same list is put into C3_Table2 with AddOrUpdate.
            SpecListening.C3_Table.Remove("C3_DevCommGroupData");
            SpecListening.C3_Table.Add("C3_DevCommGroupData", dataList);
            SpecListening.C3_Table2.AddOrUpdate("C3_DevCommGroupData", dataList, (key, oldValue) => dataList);

            List<C3_DevicesGroup> groupDataList = GroupSer.GetList();
            SpecListening.C3_Table.Remove("C3_DevGroupData");
            SpecListening.C3_Table.Add("C3_DevGroupData", groupDataList);
            SpecListening.C3_Table2.AddOrUpdate("C3_DevGroupData", groupDataList, (key, oldValue) => groupDataList);


            string? com = Com;
            await SessionStorageSer.SetItem<string>("Com", Com);
            string? spec = await SessionStorageSer.GetItem<string>("Spec");
            SessionStorageSer.SetItem<string>("Pwd_FreqRead", "");
            SessionStorageSer.SetItem<string>("Pwd_FreqWrite", "");
            if (!string.IsNullOrEmpty(com) && !string.IsNullOrEmpty(spec))
            {
                ShowPrg("Writing");
            }
            else
                Connect("Writing");
        }

        /// <summary>
        /// Resets the bar to 0, sets the tip and opens the dialog, then runs Connect(type) on the
        /// thread pool so the serial work does not hold up the UI. InvokeAsync brings the re-render
        /// back onto the renderer's context.
        /// </summary>
        private void ShowPrg(string type)
        {
            ProgressTip = T(type);
            Progress = 0;
            progDlg = true;

            Task.Run(async () =>
            {
                await InvokeAsync(StateHasChanged);
                await Connect(type);
            });

        }

        /// <summary>
        /// CPSŻÉ˛Ů×÷ŔŔ˝ÓżÚ
        /// </summary>
        /// <param name="type">˛Ů×÷ŔŕĐÍ,Reading,Writing </param>
        /// <returns></returns>
        private async Task Connect(string type)
        {
            // Reads port and spec from session storage rather than the properties. That is why
            // Read and Write save Com there first.
            string? com = await SessionStorageSer.GetItem<string>("Com");
            string? spec = await SessionStorageSer.GetItem<string>("Spec");
            bool? isNeedPwd = await SessionStorageSer.GetItem<bool?>("IsNeedPwd");
            // IsRead is true only for "Reading"; "Writing" and "setPTTID" both choose the write
            // password in GetPwd.
            bool IsRead = type == "Reading" ? true : false;
            if (!string.IsNullOrEmpty(com) && !string.IsNullOrEmpty(spec))
            {
                string? pwd_read = await SessionStorageSer.GetItem<string>("Pwd_FreqRead");
                string? pwd_write = await SessionStorageSer.GetItem<string>("Pwd_FreqWrite");
                string pwd = PasswordUtil.GetPwd(pwd_read, pwd_write, IsRead);
                try
                {
                    var handShakeResult = RendarenService.HandShake(com, spec, pwd);
                    if (handShakeResult != null && handShakeResult.Success)
                    {
                        // SpecListening.isModelBootUp is set before the operation starts, as soon
                        // as the handshake has succeeded.
                        SpecListening.isModelBootUp = true;
                        if (type == "Reading")
                        {
                            ProgressTip = T("Reading");
                            await InvokeAsync(StateHasChanged);
                            // A read covers only the Read_Basic and Read_Model steps.
                            // ReadPartModel reports back through ShowReadProgress, which closes
                            // the dialog.
                            var t = new List<SerialOperationStreamUtil.SerialStepType> {
                                SerialOperationStreamUtil.SerialStepType.Read_Basic, SerialOperationStreamUtil.SerialStepType.Read_Model,
                            };
                            RendarenService.ReadPartModel(com, spec, ShowReadProgress, t);
                        }
                        else if (type == "Writing")
                        {
                            ProgressTip = T("Writing");
                            await InvokeAsync(StateHasChanged);
                            RendarenService.Write(com, spec, ShowWriteProgress);
                        }
                        else if (type == "setPTTID")
                        {
                            ProgressTip = T("Setting");
                            await InvokeAsync(StateHasChanged);
                            // "setPTTID" uses the write path with ShowWriteProgress, passing the
                            // Read_Basic step type to WriteIndividualModel. A type other than the
                            // three handled here does nothing after the handshake and leaves the
                            // dialog open.
                            RendarenService.WriteIndividualModel(com, spec, ShowWriteProgress, SerialOperationStreamUtil.SerialStepType.Read_Basic);
                        }
                    }
                    else
                    {
                        // A failed or null handshake closes the dialog before the ConnectFail
                        // snackbar is queued.
                        await InvokeAsync(() =>
                        {
                            progDlg = false;
                            StateHasChanged();
                        });
                        await ShowMsgInfo(T("ConnectFail"), AlertTypes.Error);
                    }
                }
                catch(Exception ex)
                {
                    // An exception from the handshake or from starting the operation only closes
                    // the dialog; no message is shown.
                    await InvokeAsync(() =>
                    {
                        progDlg = false;
                        StateHasChanged();
                    });
                    //ŔŁ˝ŘŇěłŁŁ¬˛»˛éŐŇÔ­ŇňÁË
                }
            }
            else
            {
                await InvokeAsync(() =>
                {
                    progDlg = false;
                    StateHasChanged();
                });
                await ShowMsgInfo(T("ConnectFail"), AlertTypes.Error);
            }
        }

        /// <summary>
        /// Callback for RendarenService. The status is "Success", "Fail" or "Progress", p is the
        /// count done and t the total; any other status is ignored.
        /// </summary>
        private async Task ShowReadProgress(string status, int p, int t)
        {
            switch (status)
            {
                case "Success":
                    await InvokeAsync(() =>
                    {
                        progDlg = false;
                        StateHasChanged();
                    });
                    await ShowMsgInfo(T("ReadSuccessfully"), AlertTypes.Success);
                    // This local Spec hides the property and comes from session storage, so
                    // navigation uses the stored spec even if the property differs.
                    string Spec = await SessionStorageSer.GetItem<string>("Spec");
                    NavMan.NavigateTo("/" + Spec + "/Info", forceLoad: false);
                    DispatchService.Dispatch(new DispatchEntry<VMMsgData>()
                    {
                        Entry = new VMMsgData(MsgType.LoadRendarenSucc)
                    });
                    break;
                case "Fail":
                    Progress = 0;
                    await InvokeAsync(() =>
                    {
                        progDlg = false;
                        StateHasChanged();
                    });
                    await ShowMsgInfo(T("ReadFail"), AlertTypes.Error);
                    break;
                case "Progress":
                    // Only p > 0 updates the bar. Example: p = 3 and t = 8 give 37.5, which
                    // Math.Round rounds to even as 38, and Math.Ceiling leaves 38.
                    if (p > 0)
                    {
                        Progress = Math.Ceiling(Math.Round(p / (double)t * 100));
                        await InvokeAsync(() =>
                        {
                            StateHasChanged();
                        });
                    }
                    break;
            }
        }

        /// <summary>
        /// Same protocol as ShowReadProgress, but with write messages. On success it navigates to
        /// the same "/{Spec}/Info" page and dispatches LoadRendarenSucc.
        /// </summary>
        private async Task ShowWriteProgress(string status, int p, int t)
        {
            switch (status)
            {
                case "Success":
                    await InvokeAsync(() =>
                    {
                        progDlg = false;
                        StateHasChanged();
                    });
                    await ShowMsgInfo(T("WriteSuccess"), AlertTypes.Success);

                    string Spec = await SessionStorageSer.GetItem<string>("Spec");
                    NavMan.NavigateTo("/" + Spec + "/Info", forceLoad: false);
                    DispatchService.Dispatch(new DispatchEntry<VMMsgData>()
                    {
                        Entry = new VMMsgData(MsgType.LoadRendarenSucc)
                    });
                    break;
                case "Fail":
                    Progress = 0;
                    await InvokeAsync(() =>
                    {
                        progDlg = false;
                        StateHasChanged();
                    });
                    await ShowMsgInfo(T("WriteFail"), AlertTypes.Error);
                    break;
                case "Progress":
                    if (p > 0)
                    {
                        Progress = Math.Ceiling(Math.Round(p / (double)t * 100));
                        await InvokeAsync(() =>
                        {
                            StateHasChanged();
                        });
                    }
                    break;
            }
        }

        #region pc»ő»úĐŁŐćĘ±ĽäµÄ˛Ů×÷
        /// <summary>
        /// Sends the PC clock to the device through RendarenService.SendData for the session spec.
        /// The frame is built as hex text: a fixed prefix, then the date and time fields, then a
        /// checksum, then "FF".
        /// </summary>
        public async Task OnSyncTime()
        {
            try
            {
                string? spec = await SessionStorageSer.GetItem<string>("Spec");

                string pc_Tx = "5244545001000000000000000d00640000000001";
                DateTime ctime = DateTime.Now;
                // The year goes through IntToLEStr with length 2. The other fields are two
                // uppercase hex digits each, so month 12 becomes "0C" and second 59 becomes "3B".
                string dataInfo = DataConvertUtil.IntToLEStr(ctime.Year, 2) + ctime.Month.ToString("X2")
                         + ctime.Day.ToString("X2") + ctime.Hour.ToString("X2") + ctime.Minute.ToString("X2")
                         + ctime.Second.ToString("X2");
                string data = pc_Tx + dataInfo;
                // The checksum is computed over the whole hex text so far. The length argument is
                // the byte count, two hex characters per byte.
                string CRCStr = CRCUtil.CalculateCRC16(data, (short)(data.Length / 2), 2);
                string sendStr = data + CRCStr + "FF";
                RendarenService.SendData(sendStr, spec);
            }
            catch (Exception ex)
            {
                // Any exception while building or sending the frame is reported only as a
                // snackbar; the caller is not told.
                _ = ex;
                await ShowMsgInfo(T("同步时间失败"), AlertTypes.Error);
            }
        }
        #endregion
        /// <summary>
        /// Queues a snackbar through PopupService. By default it has a timeout of 1000 and can be
        /// closed by the user.
        /// </summary>
        public async Task ShowMsgInfo(string content, AlertTypes type, int timeout = 1000, bool closeable = true)
        {
            await PopupService.EnqueueSnackbarAsync(content, type, closeable, timeout);
        }
    }
}
