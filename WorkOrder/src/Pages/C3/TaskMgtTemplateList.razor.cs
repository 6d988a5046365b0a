/*
 * Serves the /C3/TaskMgtTemplateList page. It lists task templates from TemplateTaskMgtSer in a
 * table with a name search box, an Add button, and per-row Edit, Delete and apply buttons. Two
 * dialog components are rendered below the card, and their instances are captured into
 * taskmgtTempadd and taskmgtadd. The handlers set properties on these instances and then call
 * ShowAddForm. The template dialog is given OnRefresh as its OnSaveSuccess callback, and deletions
 * also end with OnRefresh. dataList is the shared state that the render reads and that
 * initialization, search and refresh replace.
 */
using BlazorComponent;
using Mxl.Blazor;
using Mxl.Utils;
using Mxl.Web.Components;
using Mxl.Web.Models;
using WorkOrder.Model.VM;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.FileProviders;
using Mxl.Web.Global;
using Mxl.Web.Layout;
using Mxl.Web.Services;
using Mxl.Web.Utils;
using System.Linq.Expressions;
using Toolbelt.Blazor.HotKeys2;
using WorkOrder.Model.Spec;
using WorkOrder.Services;


namespace WorkOrder.Pages.C3;

/// <summary>
/// 模版任务管理列表
/// </summary>
[Route("/C3/TaskMgtTemplateList")]
public class TaskMgtTemplateList:ProComponentBase
{
    #region Inject属性注入
    [Inject] private ManualValidationService ValidationSer { get; set; }
    [Inject] private GroupServices GroupSer { get; set; }
    [Inject] private SystemLogServices SysLogSer { get; set; }
    [Inject] private CommGroupServices CommGroupSer { get; set; }
    [Inject] private PasswordServices PwdSer { get; set; }
    [Inject] private TemplateTaskMgtServices TemplateTaskMgtSer { get; set; }
    [Inject] private TaskMgtServices TaskMgtSer { get; set; }
    [Inject] private UserService UserSer { get; set; }
    [Inject] private AvaloniaFileService FileService { get; set; }
    [Inject] private IPopupService PopupService { get; set; }
    [Inject] private IDispatchService<VMMsgData> DispatchService { get; set; }
    [Inject] private NavigationManager NavMan { get; set; }
    [Inject] private ISessionStorageService SessionStorageSer { get; set; }
    [Inject] private ILocalStorageService LocalStorageSer { get; set; }

    /// <summary>
    /// Bound two-way to the task-name input and passed whole to GetList when Search is clicked.
    /// Typing alone triggers no query.
    /// </summary>
    public TemplateTaskMgtSearchModel searchModel { get; set; } = new();
    /// <summary>
    /// Filled by the reference capture in BuildRenderTree and stays null until the first render.
    /// The button handlers can only fire after that render, so they find it set.
    /// </summary>
    public TaskMgtTemplateAdd taskmgtTempadd { get; set; }
    public TaskMgtAdd taskmgtadd { get; set; }
    #endregion
    /// <summary>
    /// Each entry becomes one table row. The first column is its position counted from 1, not its
    /// Id.
    /// </summary>
    public List<C3_TaskMgtTemplate> dataList = new List<C3_TaskMgtTemplate>();
    /// <summary>
    /// Changed only by OnCheckBoxChange, which keeps each Id at most once. It is reset to an empty
    /// list on initialization.
    /// </summary>
    private List<int> checkedId = new List<int>(); // 已勾选的记录ID列表

    #region 页面布局
    /// <summary>
    /// Builds one MxCard with two MxCardText sections: a search row with input and buttons, then
    /// the template table. The two dialog components follow as siblings of the card.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MxCard>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(cardBuilder =>
        {
            // 搜索栏
            cardBuilder.OpenComponent<MxCardText>(2);
            cardBuilder.AddAttribute(3, "ChildContent", (RenderFragment)(textBuilder =>
            {
                textBuilder.OpenComponent<MxRow>(4);
                textBuilder.AddComponentParameter(5, "Dense", true);
                textBuilder.AddAttribute(6, "ChildContent", (RenderFragment)(rowBuilder =>
                {
                    rowBuilder.OpenComponent<MxCol>(7);
                    rowBuilder.AddComponentParameter(8, "Md", (StringNumber)12);
                    rowBuilder.AddComponentParameter(9, "Sm", (StringNumber)12);
                    rowBuilder.AddAttribute(10, "ChildContent", (RenderFragment)(colBuilder =>
                    {
                        colBuilder.OpenElement(11, "div");
                        colBuilder.AddAttribute(12, "class", "dflex flex-row");

                        colBuilder.OpenComponent<MxInput<string>>(13);
                        colBuilder.AddComponentParameter(14, "Type", "text");
                        colBuilder.AddComponentParameter(15, "Label", T("任务名称"));
                        colBuilder.AddComponentParameter(16, "Dense", true);
                        colBuilder.AddComponentParameter(17, "SingleLine", true);
                        colBuilder.AddComponentParameter(18, "Class", "d-inline-flex");
                        colBuilder.AddComponentParameter(19, "Outlined", true);
                        colBuilder.AddComponentParameter(20, "Style", "max-width:200px;min-width:200px;");
                        colBuilder.AddComponentParameter(21, "Value", searchModel.TaskName);
                        // This Value/ValueChanged/ValueExpression trio is the hand-written form of
                        // @bind-Value. ValueChanged only stores the text in searchModel.TaskName.
                        colBuilder.AddComponentParameter(22, "ValueChanged",
                            EventCallback.Factory.Create<string>(this, new Action<string>(value => searchModel.TaskName = value)));
                        colBuilder.AddComponentParameter(23, "ValueExpression",
                            (Expression<Func<string>>)(() => searchModel.TaskName));
                        colBuilder.CloseComponent();

                        colBuilder.OpenComponent<MxButton>(25);
                        colBuilder.AddComponentParameter(26, "Color", "primary");
                        // Search runs OnSearch, which replaces dataList with the filtered result.
                        colBuilder.AddComponentParameter(27, "OnClick",
                            EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(OnSearch)));
                        colBuilder.AddAttribute(28, "ChildContent", (RenderFragment)(btnBuilder => btnBuilder.AddContent(29, T("Search"))));
                        colBuilder.CloseComponent();

                        colBuilder.OpenComponent<MxButton>(31);
                        colBuilder.AddComponentParameter(32, "Color", "primary");
                        colBuilder.AddComponentParameter(33, "OnClick",
                            EventCallback.Factory.Create<MouseEventArgs>(this, new Action(OnAdd)));
                        colBuilder.AddAttribute(34, "ChildContent", (RenderFragment)(btnBuilder => btnBuilder.AddContent(35, T("Add"))));
                        colBuilder.CloseComponent();

                        colBuilder.CloseElement();
                    }));
                    rowBuilder.CloseComponent();
                }));
                textBuilder.CloseComponent();
            }));
            cardBuilder.CloseComponent();

            // 数据表格
            cardBuilder.OpenComponent<MxCardText>(37);
            cardBuilder.AddAttribute(38, "ChildContent", (RenderFragment)(textBuilder =>
            {
                textBuilder.OpenComponent<MxRow>(39);
                textBuilder.AddComponentParameter(40, "Dense", true);
                textBuilder.AddAttribute(41, "ChildContent", (RenderFragment)(rowBuilder =>
                {
                    rowBuilder.OpenComponent<MxCol>(42);
                    rowBuilder.AddComponentParameter(43, "Cols", (StringNumber)12);
                    rowBuilder.AddAttribute(44, "ChildContent", (RenderFragment)(colBuilder =>
                    {
                        colBuilder.OpenComponent<MsTable>(45);
                        colBuilder.AddComponentParameter(46, "FixedHeader", true);
                        colBuilder.AddComponentParameter(47, "Class", "cpstable1");
                        colBuilder.AddAttribute(48, "ChildContent", (RenderFragment)(tableBuilder =>
                        {
                            tableBuilder.OpenElement(49, "thead");
                            tableBuilder.OpenElement(50, "tr");
                            tableBuilder.OpenElement(51, "th");
                            tableBuilder.AddContent(52, T("Index"));
                            tableBuilder.CloseElement();
                            tableBuilder.OpenElement(54, "th");
                            tableBuilder.AddAttribute(55, "class", "text-left");
                            tableBuilder.AddContent(56, T("任务名称"));
                            tableBuilder.CloseElement();
                            tableBuilder.OpenElement(58, "th");
                            tableBuilder.AddAttribute(59, "class", "text-left");
                            tableBuilder.AddContent(60, T("任务详情"));
                            tableBuilder.CloseElement();
                            tableBuilder.OpenElement(62, "th");
                            tableBuilder.AddAttribute(63, "class", "text-left");
                            // The header cell spans three columns, although each row puts its
                            // three buttons in a single cell.
                            tableBuilder.AddAttribute(64, "colspan", "3");
                            tableBuilder.AddContent(65, T("操作列"));
                            tableBuilder.CloseElement();
                            tableBuilder.CloseElement();
                            tableBuilder.CloseElement();

                            tableBuilder.OpenElement(67, "tbody");
                            // Row numbering restarts at 1 on every render, so it follows the
                            // current order of dataList.
                            int index = 1;
                            // Every row reuses the same sequence numbers and sets no key, so the
                            // renderer matches rows by position when dataList changes.
                            foreach (var item in dataList)
                            {
                                tableBuilder.OpenElement(68, "tr");
                                tableBuilder.OpenElement(69, "td");
                                tableBuilder.AddContent(70, index);
                                tableBuilder.CloseElement();
                                tableBuilder.OpenElement(72, "td");
                                tableBuilder.AddContent(73, item.TaskName);
                                tableBuilder.CloseElement();
                                tableBuilder.OpenElement(75, "td");
                                tableBuilder.AddContent(76, item.Description);
                                tableBuilder.CloseElement();

                                tableBuilder.OpenElement(78, "td");
                                tableBuilder.OpenComponent<MxButton>(79);
                                tableBuilder.AddComponentParameter(80, "Color", "primary");
                                tableBuilder.AddComponentParameter(81, "OnClick",
                                    EventCallback.Factory.Create<MouseEventArgs>(this, new Action(() => OnEdit(item.Id))));
                                tableBuilder.AddAttribute(82, "ChildContent", (RenderFragment)(btnBuilder => btnBuilder.AddContent(83, T("Edit"))));
                                tableBuilder.CloseComponent();
                                tableBuilder.AddMarkupContent(84, "&nbsp;");
                                tableBuilder.OpenComponent<MxButton>(85);
                                tableBuilder.AddComponentParameter(86, "Color", "primary");
                                tableBuilder.AddComponentParameter(87, "OnClick",
                                    EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(() => OnDeleteConfirm(item.Id))));
                                tableBuilder.AddAttribute(88, "ChildContent", (RenderFragment)(btnBuilder => btnBuilder.AddContent(89, T("Delete"))));
                                tableBuilder.CloseComponent();
                                tableBuilder.AddMarkupContent(90, "&nbsp;");
                                tableBuilder.OpenComponent<MxButton>(91);
                                tableBuilder.AddComponentParameter(92, "Color", "primary");
                                tableBuilder.AddComponentParameter(93, "OnClick",
                                    EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(() => OnSetting(item.Id))));
                                tableBuilder.AddAttribute(94, "ChildContent", (RenderFragment)(btnBuilder => btnBuilder.AddContent(95, T("应用"))));
                                tableBuilder.CloseComponent();
                                tableBuilder.AddMarkupContent(96, "&nbsp;");
                                tableBuilder.CloseElement();

                                tableBuilder.CloseElement();
                                index++;
                            }
                            tableBuilder.CloseElement();
                        }));
                        colBuilder.CloseComponent();
                    }));
                    rowBuilder.CloseComponent();
                }));
                textBuilder.CloseComponent();
            }));
            cardBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        // The dialogs stay in the render tree all the time, so the handlers can open them through
        // the captured references.
        builder.OpenComponent<TaskMgtTemplateAdd>(98);
        builder.AddComponentReferenceCapture(99, value => taskmgtTempadd = (TaskMgtTemplateAdd)value);
        builder.CloseComponent();

        builder.OpenComponent<TaskMgtAdd>(101);
        builder.AddComponentReferenceCapture(102, value => taskmgtadd = (TaskMgtAdd)value);
        builder.CloseComponent();
    }
    #endregion

    #region 初始化
    /// <summary>
    /// All work here is synchronous. The full list is sorted ascending by Priority before being
    /// stored, and the base method's task is returned.
    /// </summary>
    protected override Task OnInitializedAsync()
    {
        checkedId = new List<int>();
        var item = TemplateTaskMgtSer.GetList().OrderBy(it => it.Priority);
        if (item != null)
        {
            dataList = item.ToList();
        }

        return base.OnInitializedAsync();
    }
    #endregion
    #region 操作

    /// <summary>
    /// 搜索按钮操作
    /// </summary>
    private async Task OnSearch()
    {
        // Keeps the order GetList(searchModel) returns. No Priority sort is applied, unlike the
        // initial load and OnRefresh. StateHasChanged queues the re-render.
        dataList = TemplateTaskMgtSer.GetList(searchModel);
        StateHasChanged();
    }

    /// <summary>
    /// 刷新数据
    /// </summary>
    public async Task OnRefresh()
    {
        // Reloads the unfiltered list sorted by Priority, so a search filter is dropped after any
        // save or delete. It is public so it can be wrapped as the dialogs' EventCallback.
        dataList = TemplateTaskMgtSer.GetList().OrderBy(it=> it.Priority).ToList();
        StateHasChanged();
    }

    /// <summary>
    /// 新增操作
    /// </summary>
    public void OnAdd()
    {
        // 新增操作
        EventCallback successCall = new EventCallback(this, new Func<Task>(OnRefresh));
        // The callback is attached before the form opens, so the dialog can invoke it after a
        // successful save.
        taskmgtTempadd.OnSaveSuccess = successCall;
        taskmgtTempadd.ShowAddForm();
    }

    private void OnEdit(int Id)
    {
        // Id is set before ShowAddForm so the dialog works on this template rather than a new one.
        taskmgtTempadd.Id = Id;
        // The EventCallback has this page as its receiver, so invoking it from the dialog runs
        // OnRefresh and re-renders this page.
        EventCallback successCall = new EventCallback(this, new Func<Task>(OnRefresh));
        taskmgtTempadd.OnSaveSuccess = successCall;
        taskmgtTempadd.ShowAddForm();
    }

    private async Task OnDeleteConfirm(int Id)
    {
        // Only a confirmed dialog leads to deletion. Cancelling leaves the list untouched and
        // skips the refresh.
        var result = await PopupService.ConfirmAsync(T("Delete"), T("确定要删除吗？"));
        if (result)
        {
            await OnDelete(Id);
        }
    }

    private async Task OnDelete(int Id)
    {
        // Delete reports success as a bool, which picks the success or error snackbar. The list is
        // reloaded in both cases.
        if (TemplateTaskMgtSer.Delete(Id))
        {
            await ShowMsgInfo(T("删除成功"), AlertTypes.Success);
        }
        else
        {
            await ShowMsgInfo(T("删除失败"), AlertTypes.Error);
        }
        await OnRefresh();
    }

    private async Task OnSetting(int Id)
    {
        // Loads the template and prepares a new C3_TaskMgt, which will receive only the template's
        // name and description.
        var temp = TemplateTaskMgtSer.GetItem(Id);
        var addmodel = new C3_TaskMgt();
        //工单序号处理
        List<C3_TaskMgt>? conditions = TaskMgtSer.GetList();
        if (conditions.Count > 0)
        {
            try
            {
                DateTime now = DateTime.Now.Date;
                string nowdataStr = now.ToString("yyMMdd");
                var serialNumberList = conditions.Where(it => it.SerialNumber.Remove(it.SerialNumber.Length - 4, 4) == nowdataStr)
               .Select(it => int.Parse((it.SerialNumber ?? "0000").Substring(it.SerialNumber.Length - 4, 4))).ToList();
                if (serialNumberList != null && serialNumberList.Count > 0)
                {
                    int max = serialNumberList.Max();
                }
            }
            catch { }
        }
        // If the template is not found, no dialog opens, but the list is still refreshed.
        if (temp != null)
        {
            addmodel.TaskName = temp.TaskName;
            addmodel.Description = temp.Description;
            // The prefilled model is handed over through tempObj before ShowAddForm, so the task
            // dialog opens with the template's name and description.
            taskmgtadd.tempObj = addmodel;
            taskmgtadd.ShowAddForm();
        }
        await OnRefresh();
    }

    /// <summary>
    /// 复选框点击事件
    /// </summary>
    public void OnCheckBoxChange(bool e, int Id)
    {
        // Checking adds the Id only if absent, and unchecking removes it only if present, so
        // repeated events leave the list unchanged.
        if (e)
        {
            if (!checkedId.Contains(Id))
            {
                checkedId.Add(Id);
            }
        }
        else
        {
            if (checkedId.Contains(Id))
            {
                checkedId.Remove(Id);
            }
        }
    }

    #region 系统操作
    /// <summary>
    /// Queues a snackbar through PopupService. Note that the arguments are passed with closeable
    /// before timeout, which differs from this method's own parameter order.
    /// </summary>
    public async Task ShowMsgInfo(string content, AlertTypes type, int timeout = 1000, bool closeable = true)
    {
        await PopupService.EnqueueSnackbarAsync(content, type, closeable, timeout);
    }
    #endregion
    #endregion
}
