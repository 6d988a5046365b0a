/*
 * Shows a modal for picking one of the serial ports found on the machine, connects to the chosen
 * device, then keeps that connection under watch. Clicking OK saves the port to session storage
 * under "Com" and starts OnConnect. OnConnect runs the handshake and a partial model read on a
 * worker thread while a persistent progress dialog is open. When ShowReadProgress receives
 * "Success", it navigates to "/C3/Info", starts the once-per-second heartbeat loop and binds
 * UpdateTaskStatus, which sends a reply frame for each reported task. The connect path and the
 * heartbeat loop share state through the session keys "Com", "Spec", "IsConnected" and
 * "IsLoginSuccess", and through the static SpecListening tables and its isModelBootUp flag.
 */
using BlazorComponent;
using RendarenHelper.Comm;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Mxl.Blazor;
using Mxl.Blazor.Presets;
using Mxl.Web.Components;
using Mxl.Web.Global;
using Mxl.Web.Services;
using System.Linq.Expressions;
using WorkOrder.Core;
using WorkOrder.Services;
using WorkOrder.Model.Spec;
using WorkOrder.Model.VM;
using WorkOrder.Utils;

namespace WorkOrder.Shared
{
    /// <summary>
    /// The modal starts hidden. A parent opens it through ShowDlg, and can stop the background
    /// heartbeat loop with StopHeartBeatAsync.
    /// </summary>
    public class SelectPort : ProComponentBase
    {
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
        private IPopupService PopupService { get; set; }

        [Inject]
        private IDispatchService<VMMsgData> DispatchService { get; set; }

        [Inject]
        private NavigationManager NavMan { get; set; }

        /// <summary>
        /// Session storage carries the selected port, the device spec and the connection flags
        /// between this component and the rest of the pages.
        /// </summary>
        [Inject]
        private ISessionStorageService SessionStorageSer { get; set; }

        /// <summary>
        /// Local storage keeps the recent-device list, which outlives the session.
        /// </summary>
        [Inject]
        private ILocalStorageService LocalStorageSer { get; set; }

        /// <summary>
        /// Builds the markup by hand: a port-selection modal, followed by a separate progress
        /// dialog. Each sequence number is a fixed constant tied to its call site, and Blazor diffs
        /// renders by these numbers, so they must not be computed or reused across different call
        /// sites.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "text-center");
            builder.OpenComponent<PModal>(2);
            builder.AddComponentParameter(3, "Width", (StringNumber)400);
            builder.AddComponentParameter(4, "CancelText", T("Cancel"));
            builder.AddComponentParameter(5, "Title", T("ComPort"));
            builder.AddComponentParameter(6, "SaveText", "OK");
            // Both handlers are wrapped as Func<Task>, so the modal's event arguments are dropped.
            builder.AddComponentParameter(7, "OnSave", EventCallback.Factory.Create<ModalActionEventArgs>(this, new Func<Task>(OnSave)));
            builder.AddComponentParameter(8, "OnCancel", EventCallback.Factory.Create<ModalActionEventArgs>(this, new Func<Task>(OnCancel)));
            builder.AddComponentParameter(9, "Value", portDialog);
            // Two-way binding: when the modal closes itself, portDialog is written back so the
            // next render keeps it closed.
            builder.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { portDialog = value; }));
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(modal =>
            {
                modal.OpenComponent<MxCard>(12);
                modal.AddComponentParameter(13, "Elevation", (StringNumber)0);
                modal.AddAttribute(14, "ChildContent", (RenderFragment)(card =>
                {
                    card.OpenComponent<MxCardText>(15);
                    card.AddAttribute(16, "ChildContent", (RenderFragment)(cardText =>
                    {
                        cardText.OpenComponent<MxContainer>(17);
                        cardText.AddAttribute(18, "ChildContent", (RenderFragment)(container =>
                        {
                            container.OpenComponent<MxRow>(19);
                            container.AddAttribute(20, "ChildContent", (RenderFragment)(row =>
                            {
                                row.OpenComponent<MxCol>(21);
                                row.AddComponentParameter(22, "Sm", (StringNumber)12);
                                row.AddComponentParameter(23, "Md", (StringNumber)12);
                                row.AddAttribute(24, "ChildContent", (RenderFragment)(col =>
                                {
                                    col.OpenElement(25, "div");
                                    col.AddAttribute(26, "class", "d-flex flex-row");
                                    col.OpenComponent<MxSelect<VMItem, string, string>>(27);
                                    // Each VMItem carries the port name as both label and value,
                                    // so ComPort receives the bare port name.
                                    col.AddComponentParameter(28, "Items", comList);
                                    col.AddComponentParameter(29, "ItemText", new Func<VMItem, string>(u => u.Label));
                                    col.AddComponentParameter(30, "ItemValue", new Func<VMItem, string>(u => u.Value));
                                    col.AddComponentParameter(31, "Label", T("Port"));
                                    col.AddComponentParameter(32, "Dense", true);
                                    col.AddComponentParameter(33, "Value", ComPort);
                                    col.AddComponentParameter(34, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { ComPort = value; }));
                                    // ValueExpression lets the select identify the bound ComPort
                                    // property alongside the Value/ValueChanged pair.
                                    col.AddComponentParameter(35, "ValueExpression", (Expression<Func<string>>)(() => ComPort));
                                    col.CloseComponent();
                                    col.OpenComponent<MButton>(37);
                                    col.AddComponentParameter(38, "Icon", true);
                                    col.AddComponentParameter(39, "Color", "green");
                                    // The refresh button only rebuilds comList; the current
                                    // ComPort selection is kept even if that port has disappeared.
                                    col.AddComponentParameter(40, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RefreshPort()));
                                    col.AddAttribute(41, "ChildContent", (RenderFragment)(button =>
                                    {
                                        button.OpenComponent<MxIcon>(42);
                                        button.AddAttribute(43, "ChildContent", (RenderFragment)(icon =>
                                        {
                                            icon.AddContent(44, "iconfont mx-refresh");
                                        }));
                                        button.CloseComponent();
                                    }));
                                    col.CloseComponent();
                                    col.CloseElement();
                                }));
                                row.CloseComponent();
                            }));
                            container.CloseComponent();
                        }));
                        cardText.CloseComponent();
                    }));
                    card.CloseComponent();
                }));
                modal.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.OpenComponent<MxDialog>(46);
            // Persistent keeps clicks outside the dialog from closing it while the handshake or
            // model read is still running; only code paths that set progDlg to false close it.
            builder.AddComponentParameter(47, "Persistent", true);
            builder.AddComponentParameter(48, "Width", (StringNumber)300);
            builder.AddComponentParameter(49, "Value", progDlg);
            builder.AddComponentParameter(50, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { progDlg = value; }));
            builder.AddAttribute(51, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<MxCard>(52);
                dialog.AddComponentParameter(53, "Color", "primary");
                dialog.AddComponentParameter(54, "Dark", true);
                dialog.AddAttribute(55, "ChildContent", (RenderFragment)(card =>
                {
                    card.OpenComponent<MxCardText>(56);
                    card.AddAttribute(57, "ChildContent", (RenderFragment)(cardText =>
                    {
                        cardText.AddContent(58, ProgressTip);
                        cardText.OpenComponent<MxProgress>(60);
                        cardText.AddComponentParameter(61, "Color", "blue-grey");
                        cardText.AddComponentParameter(62, "Class", "mb-0");
                        cardText.AddComponentParameter(63, "Height", (StringNumber)20);
                        cardText.AddComponentParameter(64, "Value", Progress);
                        cardText.AddComponentParameter(65, "ValueChanged", EventCallback.Factory.Create<double>(this, value => { Progress = value; }));
                        // The bar's content receives its current value, so a value of 40 renders
                        // "40%".
                        cardText.AddAttribute(66, "ChildContent", (RenderFragment<double>)(context => progress =>
                        {
                            progress.OpenElement(67, "strong");
                            progress.AddContent(68, $"{context}%");
                            progress.CloseElement();
                        }));
                        cardText.CloseComponent();
                    }));
                    card.CloseComponent();
                }));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// 端口对话框是否显示
        /// </summary>
        private bool portDialog { get; set; }

        /// <summary>
        /// 选择串口
        /// </summary>
        private string ComPort { get; set; }

        /// <summary>
        /// 串口列表
        /// </summary>
        private IList<VMItem> comList = new List<VMItem>();

        /// <summary>
        /// Rebuilds the port list, then preselects the port saved by the last OK. If nothing was
        /// saved, that is null and nothing is selected. Rendering goes through InvokeAsync, so
        /// callers on other threads can use it.
        /// </summary>
        public async Task ShowDlg()
        {
            GetPortList();
            ComPort = await SessionStorageSer.GetItem<string>("Com");
            portDialog = true;
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Created lazily in GetPortList. Port detection itself goes through the static
        /// SerialCheck.
        /// </summary>
        private SerialOperationStreamUtil serial;

        /// <summary>
        /// 确定
        /// </summary>
        private async Task OnSave()
        {
            // The port is saved before OnConnect starts. OnConnect is not awaited, so the modal
            // closes and re-renders while the handshake continues in the background.
            await SessionStorageSer.SetItem("Com", ComPort);
            portDialog = false;
            OnConnect(ComPort);
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// 取消
        /// </summary>
        private async Task OnCancel()
        {
            // Cancel closes the modal without touching ComPort or the saved "Com" value.
            portDialog = false;
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// 刷新端口
        /// </summary>
        private async void RefreshPort()
        {
            GetPortList();
        }

        /// <summary>
        /// 匹配转换
        /// </summary>
        public void GetPortList()
        {
            // The list is cleared and rebuilt on each call. When no ports are detected it stays
            // empty and the select offers nothing.
            comList.Clear();
            if (serial == null)
            {
                serial = new SerialOperationStreamUtil();
            }
            foreach (var item in SerialOperationStreamUtil.SerialCheck())
            {
                comList.Add(new VMItem(item, item));
            }
        }

        public bool progDlg { get; set; }

        private double Progress { get; set; }

        private string ProgressTip { get; set; }

        /// <summary>
        /// Connects to the given port. The handshake runs inside Task.Run so its blocking work
        /// stays off the render thread. Failures inside it surface at the await and land in the
        /// catch below.
        /// </summary>
        private async Task OnConnect(string com)
        {
            // An empty selection only shows an error; the progress dialog is never opened.
            if (string.IsNullOrEmpty(com))
            {
                await ShowMsgInfo(T("请选择端口"), AlertTypes.Error, 1000);
                return;
            }

            // Spec can be null if no page has stored it. The handshake and read calls still
            // receive the value as it is.
            string? spec = await SessionStorageSer.GetItem<string>("Spec");
            string strPwd = PasswordUtil.GetPwd();

            ProgressTip = T("IsConnecting");
            Progress = 0;
            // The dialog flag is set before the worker starts, and the first render inside the
            // worker makes the dialog visible.
            progDlg = true;
            try
            {
            await Task.Run(async () =>
            {
                await InvokeAsync(() => StateHasChanged());
                var con = RendarenService.HandShake(com: com, spec: spec, pwd: strPwd);
                if (con is not null && con.Success)
                {
                    // The heartbeat loop polls these two flags on every tick; it only sends
                    // heartbeats while both are true.
                    await SessionStorageSer.SetItem("IsConnected", true);

                    await SessionStorageSer.SetItem("IsLoginSuccess", true);
                    await SessionStorageSer.SetItem("Com", com);
                    // The device joins the recent devices that the home page lists, once.
                    var recentDevice = await LocalStorageSer.GetItem<List<VMRecentDevice>>("UserRecentDevice") ?? new List<VMRecentDevice>();
                    // The key is the port and spec joined, e.g. "COM3" and "A1" give "COM3A1". A
                    // repeat connection to the same pair adds nothing, but the list is still
                    // written back.
                    if (!recentDevice.Any(u => u.Key == com + spec))
                        recentDevice.Add(new VMRecentDevice() { Key = com + spec, ComAndSpec = (com, spec) });
                    await LocalStorageSer.SetItem("UserRecentDevice", recentDevice);
                    // Only the basic and export steps are read. The outcome arrives through
                    // ShowReadProgress, which closes the progress dialog.
                    RendarenService.ReadPartModel(com, spec, ShowReadProgress, new List<SerialOperationStreamUtil.SerialStepType>
                    {
                        SerialOperationStreamUtil.SerialStepType.Read_C1_Basic,
                        SerialOperationStreamUtil.SerialStepType.Read_C4_Export
                    });
                    var bootUpObj = SpecListening.C3_Table["C3_BasicInfo_PTTID"];
                }
                else
                {
                    // When the handshake returns null or reports failure, the dialog is closed on
                    // the render thread before the warning is queued.
                    await InvokeAsync(() =>
                    {
                        progDlg = false;
                        StateHasChanged();
                    });
                    await ShowMsgInfo(T("ConnectFail"), AlertTypes.Warning, 1000);
                }
            });
            }
            catch (Exception)
            {
                // Any exception from the handshake, storage or read call ends here, closes the
                // dialog and shows an error instead of a warning.
                await InvokeAsync(() =>
                {
                    progDlg = false;
                    StateHasChanged();
                });
                await ShowMsgInfo(T("ConnectFail"), AlertTypes.Error, 1000);
            }
        }

        /// <summary>
        /// Only "Success" and "Fail" are handled. Any other status leaves the progress dialog open,
        /// and the p and t arguments are not read.
        /// </summary>
        private async Task ShowReadProgress(string status, int p, int t) {
            switch (status)
            {
                case "Success":
                    await InvokeAsync(() =>
                    {
                        progDlg = false;
                        StateHasChanged();
                    });
                    await ShowMsgInfo(T("ConnectSuccess"), AlertTypes.Success, 1000);
                    // Navigation comes before the heartbeat starts, so the loop runs while the
                    // info page is showing.
                    NavMan.NavigateTo("/C3/Info", false, false);
                    await StartHeartBeatAsync();
                    // 绑定任务状态更新事件
                    try{
                        // 从会话存储中读取规格型号
                        var spec = await SessionStorageSer.GetItem<string>("Spec");
                        // The callback is bound to the ComPort field rather than the saved "Com"
                        // value. A failure here is swallowed so the Loaded dispatch below still
                        // happens.
                        RendarenService.BindUpdateProgressFunc(ComPort, spec , UpdateTaskStatus);
                    }catch(Exception){
                        
                    }
                    // Loaded tells subscribers of the dispatch service that a device is now
                    // available.
                    DispatchService.Dispatch(new DispatchEntry<VMMsgData>
                    {
                        Entry = new VMMsgData(MsgType.Loaded)
                    });
                    break;
                case "Fail":
                    await InvokeAsync(() =>
                    {
                        progDlg = false;
                        StateHasChanged();
                    });
                    await ShowMsgInfo(T("ConnectFail"), AlertTypes.Error, 1000);
                    break;
            }
        }

        /// <summary>
        /// Callback for the task channel. Only the "ReturnStatus" status does anything; p, t and
        /// operationId are not read.
        /// </summary>
        public async Task UpdateTaskStatus(string status, int p, int t,int operationId){
            if(status == "ReturnStatus"){
                // The report is looked up in C3_Table first and in C3_Table2 as a fallback.
                // DisposeData can still be null here, and then the report is neither logged nor
                // acknowledged.
                C3_TaskMgt DisposeData = SpecListening.C3_Table["C3_TaskMgtDisposeData"] as C3_TaskMgt;
                if(DisposeData == null){
                    SpecListening.C3_Table2.TryGetValue("C3_TaskMgtDisposeData",out var resultData);
                    DisposeData = resultData as C3_TaskMgt;
                }
                // task状态完成
                if (DisposeData != null)
                {
                    // The log entry gets an empty progress string, so OnSaveSysLog derives the
                    // progress text from the task's own state.
                    await OnSaveSysLog(DisposeData, "任务进度", "");
                }
                await OnResponseCode(DisposeData);
                // Loaded is dispatched after every "ReturnStatus", even when no task data was
                // found.
                DispatchService.Dispatch(new DispatchEntry<VMMsgData> { Entry = new(MsgType.Loaded) });
            }
        }

        /// <summary>
        /// 反馈UI边界盘
        ///  52 44 54 50 00 01 00 00 00 00 00 00 14 F6 66 00 84 00 00 02 01 00 06 00 01 01 C0 AF FF
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private async Task OnResponseCode(C3_TaskMgt obj)
        {
            // Builds one reply frame for a reported task and sends it. Any parse or send error is
            // swallowed, so no frame goes out and nothing is shown.
            try
            {
                // A null report, or a TaskType of zero or below, sends nothing.
                if (obj != null && obj.TaskType > 0)
                {
                    var spec = await SessionStorageSer.GetItem<string>("Spec");
                    var sn = obj.SerialNumber;
                    if (sn != null)
                    {
                        // The report is matched to a stored task by its serial number. With no
                        // match, nothing is sent.
                        var item = TaskMgtSer.GetItemFromTaskNo(sn);
                        if (item != null)
                        {
                            // A null PTTID becomes "0000", which parses as 0. A non-numeric PTTID
                            // throws, and the catch drops the frame.
                            string? obj_PTTID = DataConvertUtil.Int32ToDoubleStr(Int32.Parse(item.PTTID ?? "0000"), 4);
                            string? Control_ID = "0100";
                            string? UI_Boundary_disk_code = DataConvertUtil.ASCIItoHEX("BDTP");
                            string? Command_ID = DataConvertUtil.Int32ToDoubleStr(19, 4);
                            // The serial number must parse as a 64-bit integer; otherwise the
                            // frame is dropped the same way.
                            string? Map_ID = DataConvertUtil.LongToDoubleStr(Int64.Parse(sn ?? "00"), 2);
                            // The fields are concatenated as hex text in a fixed order. The
                            // literal segments between them are copied unchanged.
                            string? sendCode = UI_Boundary_disk_code + "0001" + Command_ID + "0001" + obj_PTTID + DataConvertUtil.Int32ToDoubleStr(Int32.Parse(Control_ID), 4) + "F60001010104" + Map_ID + "0201FF";
                            // The CRC is computed over the frame's byte count, which is half its
                            // hex length (60 hex characters give 30 bytes). The CRC is appended,
                            // followed by "FF".
                            string? sendCodeCrc = sendCode + CRCUtil.CalculateCRC16_BigEndian(sendCode, (short)(sendCode.Length / 2), 2) + "FF";
                            // The frame is padded with 'F' to 256 hex characters, which is 128
                            // bytes. A longer frame is left as it is.
                            string? cmd = sendCodeCrc.PadRight(256, 'F');
                            RendarenService.SendData(cmd, spec);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes a system-log entry for a reported task, matched by serial number against the
        /// stored task list. Tasks that are not found, or that have no name, are skipped.
        /// </summary>
        private async Task OnSaveSysLog(C3_TaskMgt item, string titleStr, string taskProgressStr = "")
        {

            var task = TaskMgtSer.GetList().FirstOrDefault(it => it.SerialNumber == item.SerialNumber);
            if (task != null && !string.IsNullOrEmpty(task.TaskName))
            {
                // A caller-supplied progress string is logged as given, and the stored task is
                // left unchanged.
                if (!string.IsNullOrEmpty(taskProgressStr))
                {
                    SysLogSer.Info(T(titleStr), $"{T("任务名称")}【{task.TaskName}】{T(taskProgressStr)}，{T("执行设备名称")}：{task.ExecEquipmentName}，{T("PTTID")}：{task.PTTID}");
                }
                else
                {
                    // The reported progress is mapped to a fixed word. Any other value keeps the
                    // empty string, which is then passed to T in the log.
                    if (item.TaskProjgress == TaskProgressEnum.Received)
                    {
                        taskProgressStr = "Received";
                    }
                    else if (item.TaskProjgress == TaskProgressEnum.Accepted)
                    {
                        taskProgressStr = "Accepted";
                    }
                    else if (item.TaskProjgress == TaskProgressEnum.Completed)
                    {
                        taskProgressStr = "Completed";
                    }
                    else if (item.TaskProjgress == TaskProgressEnum.Cancelled)
                    {
                        taskProgressStr = "Cancelled";
                    }
                    else if (item.TaskProjgress == TaskProgressEnum.Rejected)
                    {
                        taskProgressStr = "Rejected";
                    }
                    // The stored task is saved only when the reported progress differs from it,
                    // followed by a 200 ms pause before logging.
                    if (item.TaskProjgress != task.TaskProjgress)
                    {
                        task.TaskProjgress = item.TaskProjgress;
                        TaskMgtSer.OnSave(task);
                        await Task.Delay(200);
                    }
                    SysLogSer.Info(T(titleStr), $"{T("任务名称")}【{task.TaskName}】，{T("执行设备名称")}：{task.ExecEquipmentName}，{T("PTTID")}：{task.PTTID}，{T("进度")}：{T(taskProgressStr)}");
                }
            }
            await Task.CompletedTask;

        }

        /// <summary>
        /// At most one heartbeat loop is tracked. This source cancels it and the task below is the
        /// running loop.
        /// </summary>
        private CancellationTokenSource? _heartBeatCancellationTokenSource;
        private Task? _heartBeatTask;

        /// <summary>
        /// Starts the heartbeat loop. If one is already running, it is cancelled and awaited first
        /// so two loops never send at once. Only cancellation is swallowed; other exceptions from
        /// the old loop propagate to the caller.
        /// </summary>
        public async Task StartHeartBeatAsync()
        {
            if (_heartBeatCancellationTokenSource != null)
            {
                _heartBeatCancellationTokenSource.Cancel();
                try
                {
                    await _heartBeatTask!;
                }
                catch (OperationCanceledException)
                {
                    // 忽略异常
                }
            }

            _heartBeatCancellationTokenSource = new CancellationTokenSource();
            var cancellationToken = _heartBeatCancellationTokenSource.Token;

            // Passing the token to Task.Run means the loop never starts if the token is already
            // cancelled.
            _heartBeatTask = Task.Run(async () =>
            {
                await HeartBagSendCode(cancellationToken);
            }, cancellationToken);
        }

        /// <summary>
        /// Stops the loop and disposes its token source. Clearing the field makes the next
        /// StartHeartBeatAsync skip its cancel step. Calling it when nothing runs does nothing.
        /// </summary>
        public async Task StopHeartBeatAsync()
        {
            if (_heartBeatCancellationTokenSource != null)
            {
                _heartBeatCancellationTokenSource.Cancel();
                try
                {
                    await _heartBeatTask!;
                }
                catch (OperationCanceledException)
                {
                    // 忽略异常
                }
                finally
                {
                    _heartBeatCancellationTokenSource.Dispose();
                    _heartBeatCancellationTokenSource = null;
                }
            }
        }

        /// <summary>
        /// Runs once a second until cancelled. It sends heartbeats while connected and counts
        /// missed replies and vanished ports. When a limit is reached, it closes the port and
        /// dispatches Unloaded.
        /// </summary>
        public async Task HeartBagSendCode(CancellationToken cancellationToken = default)
        {
            string? spec = await SessionStorageSer.GetItem<string>("Spec");
            string strPwd = PasswordUtil.GetPwd();
            var com = await SessionStorageSer.GetItem<string>("Com") ?? ComPort;
            // When isModelBootUp is already set, one extra frame built from these fields is sent
            // before the loop begins.
            if (SpecListening.isModelBootUp)
            {
                string sendCode = $"{DataConvertUtil.ASCIItoHEX("RDTP")}{DataConvertUtil.Int32ToDoubleStr(1, 2)}00{DataConvertUtil.Int32ToDoubleStr(1, 4)}{DataConvertUtil.Int32ToDoubleStr(0, 4)}{DataConvertUtil.Int32ToDoubleStr(8, 4)}{DataConvertUtil.Int32ToDoubleStr(112, 4)}{DataConvertUtil.Int32ToDoubleStr(0, 4)}{DataConvertUtil.Int32ToDoubleStr(1, 2)}{DataConvertUtil.Int32ToDoubleStr(0, 4)}{DataConvertUtil.Int32ToDoubleStr(0, 8)}{DataConvertUtil.Int32ToDoubleStr(199, 2)}{DataConvertUtil.Int32ToDoubleStr(186, 2)}FF";
                RendarenService.SendData(sendCode, spec);
            }

            // errCount counts consecutive missed replies, and openSuccess (15) is the limit for
            // both missed replies and non-booted ticks. heartBeatSuccCount counts ticks where the
            // port is missing from the detected list. Run is cleared after the first port-loss
            // disconnect.
            int errCount = 0;
            int openSuccess = 15;
            int heartBeatSuccCount = 0;
            bool Run = true;
            int txRxLossCount = 0;
            string serial = spec;
            while (!cancellationToken.IsCancellationRequested)
            {

                // The flags and port name are reread every tick, so changes made by other pages
                // take effect within a second.
                var isConnected = await SessionStorageSer.GetItem<bool>("IsConnected");
                var isLogined = await SessionStorageSer.GetItem<bool>("IsLoginSuccess");
                var comName = await SessionStorageSer.GetItem<string>("Com") ?? ComPort;
                var isModelBoot = SpecListening.isModelBootUp;

                if (isConnected && isLogined)
                {
                    // 在此操作端口
                    if (isModelBoot)
                    {
                        txRxLossCount = 0;
                        try
                        {
                            // If sending throws, the reply flag is forced to false, so the tick
                            // counts as a miss.
                            RendarenService.SendData($"52445450010000000000000008007000000001000000C7BAFF", serial);
                        }
                        catch (Exception)
                        {
                            SpecListening.C3_Table["C3_HeartBeatData"] = false;
                        }

                        var obj = SpecListening.C3_Table["C3_HeartBeatData"];
                        // Only a boolean true counts as a reply. It is reset to false after each
                        // success, so the next tick needs a fresh reply.
                        var result = obj is bool b && b;
                        // Fifteen misses in a row bring errCount from 0 to 15. On the sixteenth
                        // tick the check 15 < 15 fails, and the loop disconnects and resets the
                        // count. The loop itself keeps running.
                        if (errCount < openSuccess)
                        {
                            if (result)
                            {
                                errCount = 0;
                                // 发送成功, 将变量设值为false
                                SpecListening.C3_Table["C3_HeartBeatData"] = false;
                            }
                            else
                            {
                                errCount++;
                            }
                        }
                        else
                        {
                            errCount = 0;
                            SpecListening.isModelBootUp = true;
                            // 15次没有收到回复, 断开连接
                            await ShowMsgInfo(T("端口未连接"), AlertTypes.Error, 1000);
                            RendarenService.ClosePort(serial);
                            DispatchService.Dispatch(new DispatchEntry<VMMsgData> { Entry = new(MsgType.Unloaded) });
                        }
                    }
                    else
                    {
                        // While not booted, no heartbeat is sent. After 16 such ticks (more than
                        // 15), isModelBootUp is forced on, so heartbeats start.
                        txRxLossCount++;
                        if (txRxLossCount > openSuccess)
                        {
                            txRxLossCount = 0;
                            SpecListening.isModelBootUp = true;
                        }
                    }
                }
                else
                {
                    // When not connected or not logged in, a port missing from the detected list
                    // counts once per tick.
                    if (!SerialOperationStreamUtil.SerialCheck().Contains(comName))
                    {
                        heartBeatSuccCount++;
                    }
                }


                // A second check applies while booted until the first port-loss disconnect. When
                // connected, an unplugged port gives 1 then 2 on consecutive ticks. When
                // disconnected and booted, both checks can add 1 in the same tick.
                if (isModelBoot && Run)
                {
                    if (!SerialOperationStreamUtil.SerialCheck().Contains(comName))
                    {
                        heartBeatSuccCount++;
                    }
                }
                // Two port-missing counts trigger the disconnect. After it, Run stays false for
                // the rest of this loop.
                if (heartBeatSuccCount > 1)
                {
                    Run = false;
                    SpecListening.isModelBootUp = true;
                    heartBeatSuccCount = 0;
                    errCount = 0;
                    // 显示 SnackBar 消息
                    await ShowMsgInfo(T("端口未连接"), AlertTypes.Error, 1000);
                    RendarenService.ClosePort(serial);
                    DispatchService.Dispatch(new DispatchEntry<VMMsgData> { Entry = new(MsgType.Unloaded) });
                }


                // 等待1秒
                try
                {
                    // Cancelling during the wait throws here and ends the loop at once, without
                    // waiting for the next condition check.
                    await Task.Delay(1000, cancellationToken);
                }
                catch (OperationCanceledException)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Queues a snackbar rather than showing it immediately. The timeout is in milliseconds,
        /// and the default is 1000.
        /// </summary>
        public async Task ShowMsgInfo(string content, AlertTypes type, int timeout = 1000, bool closeable = true)
        {
            await PopupService.EnqueueSnackbarAsync(content, type, closeable, timeout);
        }
    }
}
