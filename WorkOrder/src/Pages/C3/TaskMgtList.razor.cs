using Mxl.Blazor;
using Mxl.Web.Components;
using Mxl.Web.Global;
using Mxl.Web.Services;
using BlazorComponent;
using RendarenHelper.Spec.C3;
using MiniExcelLibs;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using WorkOrder.Core;
using WorkOrder.Model;
using WorkOrder.Model.Spec;
using WorkOrder.Model.VM;
using WorkOrder.Services;
using WorkOrder.Shared;
using WorkOrder.Utils;
using WorkOrder.Components;
using RendarenHelper;
using System.Dynamic;

namespace WorkOrder.Pages.C3
{
    [Route("/C3/TaskMgtList")]
    public class TaskMgtList : ProComponentBase
    {
        #region 依赖注入服务
        /// <summary>
        /// Services come from dependency injection. TaskMgtSer stores and queries tasks.
        /// CommGroupSer supplies the device list whose PTTID values are checked on publish, close
        /// and import. SysLogSer both writes log lines and is read back as the store for running
        /// numbers under the item types TaskOperationNumber, TaskResponseCodeOperationNumber and
        /// TaskSerialNumber.
        /// </summary>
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
        #endregion

        #region 搜索模型
        /// <summary>
        /// Bound two-way to the filter inputs in BuildToolbar. Editing an input only changes this
        /// model; nothing is queried until OnSearch runs, either from the Search button or from a
        /// page or page-size change. LoadPagedData, which OnRefresh uses, calls GetList without the
        /// model, so after a refresh the table shows the unfiltered list while the inputs keep
        /// their values.
        /// </summary>
        public TaskMgtSearchModel searchModel { get; set; } = new TaskMgtSearchModel { };
        #endregion

        #region 数据列表
        /// <summary>
        /// dataList is the current page only: the table virtualizes it, row numbers come from
        /// positions in it, and publish and close look up the ticked id in it. Each load replaces
        /// it with a new list rather than changing it in place. dataAllList is the whole unfiltered
        /// list; OnInitializedAsync, LoadPagedData, OnAdd and OnExport reload it, and OnSaveSysLog
        /// searches it by serial number.
        /// </summary>
        public List<C3_TaskMgt> dataList = new List<C3_TaskMgt>();
        public List<C3_TaskMgt> dataAllList = new List<C3_TaskMgt>();

        /// <summary>
        /// Choices for the progress filter. Labels go through T for display. The Value strings are
        /// what the select writes into searchModel.TaskProjgressVal, and they do not change when
        /// the language changes. How those strings are matched against a task's progress is up to
        /// TaskMgtSer.GetList.
        /// </summary>
        public List<SelectItem> projgressItems = new List<SelectItem>
        {
            new ("无状态","0"),
            new ("Received","1"),
            new ("Accepted","2"),
            new ("Completed","4"),
            new ("Cancelled","7"),
            new ("Rejected","8"),
            new ("下发失败","98"),
        };

        /// <summary>
        /// Ids of ticked rows. Only OnInitializedAsync and OnRefresh clear the list, and paging,
        /// searching and deleting leave it as it is, so it can hold ids of rows that are not on the
        /// current page. Batch delete uses every id in it, while publish and close resolve ids only
        /// against dataList.
        /// </summary>
        List<int> checkedId = new List<int>();
        #endregion
        #region 分页改变方法
        /// <summary>
        /// The page number is 1-based. The page size is kept as text because the page-size select
        /// binds string values: PageSize parses it, and PageSizeString hands it to the select
        /// unchanged.
        /// </summary>
        private int _currentPage = 1;
        private string _pageSize = "20";

        /// <summary>
        /// 当前页码属性
        /// </summary>
        public int CurrentPage
        {
            get => _currentPage;
            set
            {
                // Any change of page starts a search through OnPageChanged. That search is not
                // awaited, and callers that also search directly run it a second time.
                if (_currentPage != value)
                {
                    _currentPage = value;
                    OnPageChanged();
                }
            }
        }

        /// <summary>
        /// 每页显示数量属性（整数）
        /// </summary>
        public int PageSize
        {
            // _pageSize always holds one of the selector values, so int.Parse here does not see
            // other text.
            get => int.Parse(_pageSize);
            set
            {
                string newPageSize = value.ToString(); // 将int转换为string
                if (_pageSize != newPageSize)
                {
                    _pageSize = newPageSize;
                    // Setting the page to 1 starts a search only when the page was not already 1.
                    // OnSearch below covers the case where it was.
                    CurrentPage = 1; // 重置到第一页
                    OnSearch();
                }
            }
        }

        /// <summary>
        /// 每页显示数量属性字符串类型
        /// </summary>
        public string PageSizeString
        {
            get => _pageSize;
            set
            {
                // Because the text is compared, picking the size that is already selected changes
                // nothing and starts no search.
                if (_pageSize != value)
                {
                    _pageSize = value;
                    // This is the path the page-size selector uses. The page goes back to 1 so
                    // that skip never points past the new last page.
                    CurrentPage = 1; // 重置到第一页
                    OnSearch();
                }
            }
        }

        /// <summary>
        /// 总记录数
        /// </summary>
        public int TotalItems
        {
            // Set from the count of whichever list was loaded last: the filtered result in
            // OnSearch, or the unfiltered list in OnInitializedAsync and LoadPagedData. TotalPages
            // and the pager text are derived from it.
            get => _totalItems;
            set
            {
                _totalItems = value;
            }
        }

        /// <summary>
        /// 总页数
        /// </summary>
        public int TotalPages => (int)Math.Ceiling((double)TotalItems / PageSize);

        /// <summary>
        /// 当前页数据
        /// </summary>
        private List<C3_TaskMgt> _pagedDataList = new List<C3_TaskMgt>();

        /// <summary>
        /// 页码改变事件
        /// </summary>
        private async Task OnPageChanged()
        {
            // Searching with the current searchModel keeps the toolbar filter applied while the
            // user moves between pages.
            await OnSearch();
        }

        /// <summary>
        /// 每页数量改变事件
        /// </summary>
        private async Task OnPageSizeChanged(int newPageSize)
        {
            // When the size actually changes, the PageSize setter has already reset the page to 1
            // and searched before the next two lines run. When it is the same size, only these
            // lines act.
            PageSize = newPageSize;
            CurrentPage = 1;
            await OnSearch();
        }

        /// <summary>
        /// 跳转到第一页
        /// </summary>
        private async Task OnFirstPage()
        {
            // These bounds are the same ones BuildPager uses to disable the first and previous
            // buttons, CurrentPage <= 1.
            if (CurrentPage > 1)
            {
                CurrentPage = 1;
                await OnSearch();
            }
        }

        /// <summary>
        /// 跳转到上一页
        /// </summary>
        private async Task OnPreviousPage()
        {
            if (CurrentPage > 1)
            {
                CurrentPage--;
                await OnSearch();
            }
        }

        /// <summary>
        /// 跳转到下一页
        /// </summary>
        private async Task OnNextPage()
        {
            // TotalPages rounds up. With 45 items and 20 per page it is 3, so next stops at page
            // 3. With no items it is 0, so neither next nor last moves the page.
            if (CurrentPage < TotalPages)
            {
                CurrentPage++;
                await OnSearch();
            }
        }

        /// <summary>
        /// 跳转到最后一页
        /// </summary>
        private async Task OnLastPage()
        {
            if (CurrentPage < TotalPages)
            {
                CurrentPage = TotalPages;
                await OnSearch();
            }
        }
        #endregion

        #region 页面布局
        /// <summary>
        /// The whole page is built by hand with RenderTreeBuilder. Sequence numbers are literals
        /// tied to each call site so the renderer can match frames across renders, and within one
        /// fragment they rise in source order. That is why the toolbar uses 13 to 103, the table
        /// and its rows 113 to 226, the pager 227 to 304 and the progress dialog 306 to 329. A new
        /// element needs an unused number that fits this order.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The script measures the toolbar widths 300 ms after it is called, and it runs again
            // on every window resize. The ids btnSearch, btnAdd, buttonContainer2 and
            // buttondivcontainer2 must match the ones set in BuildToolbar.
            builder.AddMarkupContent(0, "<script>\r\n    // 调整按钮容器样式, 根据容器宽度调整按钮位置\r\n    function adjustButtonContainerStyle2() {\r\n        setTimeout(() => {\r\n        const container2 = document.getElementById('buttonContainer2');\r\n        const btnS = document.getElementById('btnSearch');\r\n        const btnA = document.getElementById('btnAdd');\r\n        const divcontainer2 = document.getElementById('buttondivcontainer2');\r\n        if (container2) {\r\n            let divWidth = 940;\r\n            if(divcontainer2)\r\n            {\r\n                divWidth = divcontainer2.offsetWidth;\r\n            }\r\n            const width = container2.offsetWidth;\r\n            console.log('divWidth：',divWidth);\r\n            console.log('width：',width);\r\n            if ((divWidth-650) <= 500) {\r\n                container2.style=\"margin-top:5px;float:inline-end\";\r\n            } \r\n            else {\r\n                container2.style=\"margin-top:5px;float:inline-left\";\r\n            }\r\n        }\r\n        let winWidth = divcontainer2.offsetWidth;\r\n        if(btnS)\r\n        {\r\n            if(winWidth < 950)\r\n            {\r\n                btnS.style=\"margin-top:5px;\";\r\n            }\r\n            else\r\n            {\r\n                btnS.style=\"margin-top:0px;\";\r\n            }\r\n        }\r\n        if(btnA)\r\n        {\r\n            if(winWidth < 1010)\r\n            {\r\n                btnA.style=\"margin-top:5px;\";\r\n            }\r\n            else\r\n            {\r\n                btnA.style=\"margin-top:0px;\";\r\n            }\r\n        }\r\n        }, 300); // 延迟100毫秒确保DOM元素加载完成\r\n    }\r\n    // 监听窗口大小变化，重新调整样式\r\n    window.addEventListener('resize', function() {\r\n        setTimeout(adjustButtonContainerStyle2, 100);\r\n    });\r\n</script>\r\n");
            builder.AddMarkupContent(1, "<style>    \r\n    .pagination {\r\n        display: flex;\r\n        justify-content: space-between;\r\n        align-items: center;\r\n        margin-top: 15px;\r\n        padding: 10px 0;\r\n        border-top: 1px solid #e0e0e0;\r\n    }\r\n    \r\n    .page-info {\r\n        font-size: 14px;\r\n        color: #666;\r\n    }\r\n    \r\n    .page-size-selector {\r\n        display: flex;\r\n        align-items: center;\r\n    }\r\n    \r\n    .page-navigation {\r\n        display: flex;\r\n        gap: 5px;\r\n    }\r\n    \r\n    .page-button {\r\n        min-width: 30px;\r\n        padding: 5px 10px;\r\n        margin: 0 2px;\r\n    }\r\n</style>\r\n");
            // The layout is a single card with two text sections. The first holds the toolbar in a
            // full-width column, and the second holds the table followed by the pager.
            builder.OpenComponent<MxCard>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(cardBuilder =>
            {
                cardBuilder.OpenComponent<MxCardText>(4);
                cardBuilder.AddAttribute(5, "ChildContent", (RenderFragment)(textBuilder =>
                {
                    textBuilder.OpenComponent<MxRow>(6);
                    textBuilder.AddComponentParameter(7, "Dense", true);
                    textBuilder.AddAttribute(8, "ChildContent", (RenderFragment)(rowBuilder =>
                    {
                        rowBuilder.OpenComponent<MxCol>(9);
                        rowBuilder.AddComponentParameter(10, "Md", (StringNumber)12);
                        rowBuilder.AddComponentParameter(11, "Sm", (StringNumber)12);
                        // The method group is converted to a RenderFragment, so the toolbar is
                        // rebuilt each time this column renders and reads searchModel and
                        // isPublishDisabled as they are at that moment.
                        rowBuilder.AddAttribute(12, "ChildContent", (RenderFragment)BuildToolbar);
                        rowBuilder.CloseComponent();
                    }));
                    textBuilder.CloseComponent();
                }));
                cardBuilder.CloseComponent();
                cardBuilder.AddMarkupContent(104, "\r\n    ");
                cardBuilder.OpenComponent<MxCardText>(105);
                cardBuilder.AddAttribute(106, "ChildContent", (RenderFragment)(textBuilder =>
                {
                    textBuilder.OpenComponent<MxRow>(107);
                    textBuilder.AddComponentParameter(108, "Dense", true);
                    textBuilder.AddAttribute(109, "ChildContent", (RenderFragment)(rowBuilder =>
                    {
                        rowBuilder.OpenComponent<MxCol>(110);
                        rowBuilder.AddComponentParameter(111, "Cols", (StringNumber)12);
                        rowBuilder.AddAttribute(112, "ChildContent", (RenderFragment)(colBuilder =>
                        {
                            // Table and pager share this column fragment. The pager comes after
                            // the table in the same builder, so its sequence numbers start above
                            // the table's.
                            BuildTaskTable(colBuilder);
                            BuildPager(colBuilder);
                        }));
                        rowBuilder.CloseComponent();
                    }));
                    textBuilder.CloseComponent();
                }));
                cardBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(305, "\r\n\r\n");
            // The progress dialog and the two child components sit outside the card, at the top
            // level of the page, so they are rendered whether or not the table has rows.
            BuildProgressDialog(builder);
            builder.AddMarkupContent(330, "\r\n");
            builder.OpenComponent<PassWordDlg>(331);
            // The reference captures set passwordDlg and taskmgtadd once these components have
            // rendered. OnAdd, OnEdit, OnReStart and Connect call methods on taskmgtadd, so they
            // depend on the page having rendered at least once.
            builder.AddComponentReferenceCapture(332, value => passwordDlg = (PassWordDlg)value);
            builder.CloseComponent();
            builder.AddMarkupContent(333, "\r\n");
            builder.OpenComponent<TaskMgtAdd>(334);
            builder.AddComponentReferenceCapture(335, value => taskmgtadd = (TaskMgtAdd)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// 搜索栏与操作按钮
        /// </summary>
        private void BuildToolbar(RenderTreeBuilder builder)
        {
            // The outer div and the inner buttonContainer2 div carry the ids that the layout
            // script measures. The filter inputs, Search and Add sit directly in the outer div,
            // and the five action buttons sit in the inner one.
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "dflex flex-row");
            builder.AddAttribute(15, "id", "buttondivcontainer2");

            builder.OpenComponent<MxInput<string>>(16);
            builder.AddComponentParameter(17, "Type", "text");
            builder.AddComponentParameter(18, "Label", T("任务名称"));
            builder.AddComponentParameter(19, "Dense", true);
            builder.AddComponentParameter(20, "SingleLine", true);
            builder.AddComponentParameter(21, "Class", "d-inline-flex");
            builder.AddComponentParameter(22, "Outlined", true);
            builder.AddComponentParameter(23, "Style", "max-width:200px;min-width:200px;");
            builder.AddComponentParameter(24, "Value", searchModel.TaskName);
            // Each change writes straight into searchModel.TaskName. ValueExpression names the
            // bound field for the input component.
            builder.AddComponentParameter(25, "ValueChanged", EventCallback.Factory.Create<string>(this, value => searchModel.TaskName = value));
            builder.AddComponentParameter(26, "ValueExpression", (Expression<Func<string>>)(() => searchModel.TaskName));
            builder.CloseComponent();
            builder.AddMarkupContent(27, "\r\n                    ");

            builder.OpenComponent<MxSubheader>(28);
            builder.AddComponentParameter(29, "Style", "overflow:visible");
            builder.AddComponentParameter(30, "Class", "d-inline-flex");
            builder.AddAttribute(31, "ChildContent", (RenderFragment)(subheaderBuilder =>
            {
                subheaderBuilder.OpenComponent<MxSelect<SelectItem, string, string>>(32);
                subheaderBuilder.AddComponentParameter(33, "Items", (IList<SelectItem>)projgressItems);
                subheaderBuilder.AddComponentParameter(34, "Label", T("进度"));
                // Item labels are translated through T, while the values stay the raw strings from
                // projgressItems.
                subheaderBuilder.AddComponentParameter(35, "ItemText", new Func<SelectItem, string>(u => T(u.Label)));
                subheaderBuilder.AddComponentParameter(36, "ItemValue", new Func<SelectItem, string>(u => u.Value));
                subheaderBuilder.AddComponentParameter(37, "Clearable", true);
                subheaderBuilder.AddComponentParameter(38, "Style", "max-width:200px;min-width:200px;");
                subheaderBuilder.AddComponentParameter(39, "Value", searchModel.TaskProjgressVal);
                subheaderBuilder.AddComponentParameter(40, "ValueChanged", EventCallback.Factory.Create<string>(this, value => searchModel.TaskProjgressVal = value));
                subheaderBuilder.AddComponentParameter(41, "ValueExpression", (Expression<Func<string>>)(() => searchModel.TaskProjgressVal));
                subheaderBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(42, "\r\n                    ");

            builder.OpenElement(43, "div");
            builder.AddAttribute(44, "Style", "display: inline-flex;overflow:visible;white-space:normal");
            builder.AddAttribute(45, "class", "d-inline-flex");
            // The two pickers write searchModel.StartTime and EndTime directly. Nothing here
            // checks that the start is before the end, and the values take effect only when
            // OnSearch passes the model to GetList.
            builder.OpenComponent<CustomDateTimePicker<DateTime?>>(46);
            builder.AddComponentParameter(47, "Style", "margin-left: 0px;padding: 5px 5px;font-size:14px;width: 200px;");
            builder.AddComponentParameter(48, "Value", searchModel.StartTime);
            builder.AddComponentParameter(49, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => searchModel.StartTime = value));
            builder.CloseComponent();
            builder.AddMarkupContent(50, "\r\n                        <hr style=\"width:18px;margin: 25px 5px 0px 5px\">\r\n                        ");
            builder.OpenComponent<CustomDateTimePicker<DateTime?>>(51);
            builder.AddComponentParameter(52, "Style", "margin-left: 0px;padding: 5px 5px;font-size:14px;width: 200px;");
            builder.AddComponentParameter(53, "Value", searchModel.EndTime);
            builder.AddComponentParameter(54, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => searchModel.EndTime = value));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(55, "\r\n                    ");

            builder.OpenComponent<MxButton>(56);
            builder.AddComponentParameter(57, "Color", "primary");
            builder.AddComponentParameter(58, "Id", "btnSearch");
            // The handler is the parameterless OnSearch. The search keeps the current page number,
            // so skip is computed from the page the user is on when clicking.
            builder.AddComponentParameter(59, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnSearch));
            builder.AddAttribute(60, "ChildContent", (RenderFragment)(b => b.AddContent(61, T("Search"))));
            builder.CloseComponent();
            builder.AddMarkupContent(62, "\r\n                    ");

            builder.OpenComponent<MxButton>(63);
            builder.AddComponentParameter(64, "Color", "primary");
            builder.AddComponentParameter(65, "Id", "btnAdd");
            builder.AddComponentParameter(66, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnAdd));
            builder.AddAttribute(67, "ChildContent", (RenderFragment)(b => b.AddContent(68, T("Add"))));
            builder.CloseComponent();
            builder.AddMarkupContent(69, "\r\n                    ");

            builder.OpenElement(70, "div");
            builder.AddAttribute(71, "class", "dflex");
            builder.AddAttribute(72, "id", "buttonContainer2");

            builder.OpenComponent<MxButton>(73);
            builder.AddComponentParameter(74, "Color", "primary");
            // Publish and close both use isPublishDisabled, which is set by the PTTID check in
            // OnInitializedAsync and again in AdjustButtonContainerStyle. Batch delete, export and
            // clear have no Disabled parameter.
            builder.AddComponentParameter(75, "Disabled", isPublishDisabled);
            builder.AddComponentParameter(76, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnPublishTask));
            builder.AddAttribute(77, "ChildContent", (RenderFragment)(b => b.AddContent(78, T("发布任务"))));
            builder.CloseComponent();
            builder.AddMarkupContent(79, "\r\n                        ");

            builder.OpenComponent<MxButton>(80);
            builder.AddComponentParameter(81, "Color", "primary");
            builder.AddComponentParameter(82, "Disabled", isPublishDisabled);
            builder.AddComponentParameter(83, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnCancelTask));
            builder.AddAttribute(84, "ChildContent", (RenderFragment)(b => b.AddContent(85, T("关闭任务"))));
            builder.CloseComponent();
            builder.AddMarkupContent(86, "\r\n                        ");

            builder.OpenComponent<MxButton>(87);
            builder.AddComponentParameter(88, "Color", "primary");
            // Batch delete acts on checkedId at once, with no confirmation prompt, unlike single
            // delete and clear.
            builder.AddComponentParameter(89, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnBatchDel));
            builder.AddAttribute(90, "ChildContent", (RenderFragment)(b => b.AddContent(91, T("批量删除"))));
            builder.CloseComponent();
            builder.AddMarkupContent(92, "\r\n                        ");

            builder.OpenComponent<MxButton>(93);
            builder.AddComponentParameter(94, "Color", "primary");
            builder.AddComponentParameter(95, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnExport));
            builder.AddAttribute(96, "ChildContent", (RenderFragment)(b => b.AddContent(97, T("导出"))));
            builder.CloseComponent();
            builder.AddMarkupContent(98, "\r\n                        ");

            builder.OpenComponent<MxButton>(99);
            builder.AddComponentParameter(100, "Color", "primary");
            // Clear goes through OnClearConfirm, so the removal happens only after the user
            // confirms.
            builder.AddComponentParameter(101, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClearConfirm));
            builder.AddAttribute(102, "ChildContent", (RenderFragment)(b => b.AddContent(103, T("清空"))));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// 任务列表
        /// </summary>
        private void BuildTaskTable(RenderTreeBuilder builder)
        {
            // FixedHeader together with a fixed height of 650 keeps the header row in place while
            // the body scrolls inside the table.
            builder.OpenComponent<MsTable>(113);
            builder.AddComponentParameter(114, "FixedHeader", true);
            builder.AddComponentParameter(115, "Class", "cpstable1");
            builder.AddComponentParameter(116, "Height", (StringNumber)650);
            builder.AddAttribute(117, "ChildContent", (RenderFragment)(tableBuilder =>
            {
                tableBuilder.OpenElement(118, "thead");
                tableBuilder.OpenElement(119, "tr");
                // The first header cell is empty and stands above the checkbox column of each row.
                tableBuilder.AddMarkupContent(120, "<th></th>\r\n                        ");
                tableBuilder.OpenElement(121, "th");
                tableBuilder.AddContent(122, T("Index"));
                tableBuilder.CloseElement();
                tableBuilder.AddMarkupContent(123, "\r\n                        ");
                tableBuilder.OpenElement(124, "th");
                tableBuilder.AddAttribute(125, "class", "text-left");
                tableBuilder.AddContent(126, T("任务名称"));
                tableBuilder.CloseElement();
                tableBuilder.AddMarkupContent(127, "\r\n                        ");
                tableBuilder.OpenElement(128, "th");
                tableBuilder.AddAttribute(129, "class", "text-left");
                tableBuilder.AddContent(130, T("任务序列号"));
                tableBuilder.CloseElement();
                tableBuilder.AddMarkupContent(131, "\r\n                        ");
                tableBuilder.OpenElement(132, "th");
                tableBuilder.AddAttribute(133, "class", "text-left");
                tableBuilder.AddContent(134, T("PTTID"));
                tableBuilder.CloseElement();
                tableBuilder.AddMarkupContent(135, "\r\n                        ");
                tableBuilder.OpenElement(136, "th");
                tableBuilder.AddAttribute(137, "class", "text-left");
                tableBuilder.AddContent(138, T("执行设备名称"));
                tableBuilder.CloseElement();
                tableBuilder.AddMarkupContent(139, "\r\n                        ");
                tableBuilder.OpenElement(140, "th");
                tableBuilder.AddAttribute(141, "class", "text-left");
                tableBuilder.AddContent(142, T("任务开始时间"));
                tableBuilder.CloseElement();
                tableBuilder.AddMarkupContent(143, "\r\n                        ");
                tableBuilder.OpenElement(144, "th");
                tableBuilder.AddAttribute(145, "class", "text-left");
                tableBuilder.AddContent(146, T("任务结束时间"));
                tableBuilder.CloseElement();
                tableBuilder.AddMarkupContent(147, "\r\n                        ");
                tableBuilder.OpenElement(148, "th");
                tableBuilder.AddAttribute(149, "class", "text-left");
                tableBuilder.AddContent(150, T("进度"));
                tableBuilder.CloseElement();
                tableBuilder.AddMarkupContent(151, "  \r\n                        ");
                tableBuilder.OpenElement(152, "th");
                tableBuilder.AddAttribute(153, "class", "text-left");
                // The last header cell spans ten columns and heads the cells that come after the
                // progress cell in each row.
                tableBuilder.AddAttribute(154, "colspan", "10");
                tableBuilder.AddContent(155, T("操作列"));
                tableBuilder.CloseElement();
                tableBuilder.CloseElement();
                tableBuilder.CloseElement();
                tableBuilder.AddMarkupContent(156, "\r\n                    ");
                tableBuilder.OpenElement(157, "tbody");
                // Virtualize takes the list object itself. OnSearch and LoadPagedData assign a new
                // list to dataList, and the next render passes that new collection here.
                tableBuilder.OpenComponent<Virtualize<C3_TaskMgt>>(158);
                tableBuilder.AddComponentParameter(159, "Items", (ICollection<C3_TaskMgt>)dataList);
                tableBuilder.AddComponentParameter(160, "ItemSize", 48f);
                // Virtualize renders only the rows that are visible. ItemSize 48 should stay close
                // to the real row height in pixels so that scrolling lands on the right rows.
                tableBuilder.AddComponentParameter(161, "ChildContent", (RenderFragment<C3_TaskMgt>)(item => rowBuilder => BuildTaskRow(rowBuilder, item)));
                tableBuilder.CloseComponent();
                tableBuilder.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// 任务行
        /// </summary>
        private void BuildTaskRow(RenderTreeBuilder builder, C3_TaskMgt item)
        {
            // The row number counts across pages. For example, on page 3 with 20 rows per page,
            // the fifth row of dataList shows (3-1)*20+4+1 = 45.
            int rowIndex = (CurrentPage - 1) * PageSize + dataList.IndexOf(item) + 1;
            builder.OpenElement(162, "tr");

            builder.OpenElement(163, "td");
            builder.OpenComponent<MxCheckbox<bool>>(164);
            builder.AddComponentParameter(165, "Small", true);
            // The handler gets the row id captured from item. Because the callback has this page
            // as its receiver, Blazor re-renders the page after OnCheckBoxChange, and Value is
            // then read back from checkedId.
            builder.AddComponentParameter(166, "OnChange", EventCallback.Factory.Create<bool>(this, e => OnCheckBoxChange(e, item.Id)));
            // The checked state comes from checkedId, so a checkbox stays consistent when
            // virtualization re-renders its row.
            builder.AddComponentParameter(167, "Value", checkedId.Contains(item.Id));
            builder.AddComponentParameter(168, "Label", "");
            builder.AddComponentParameter(169, "HideDetails", (StringBoolean)true);
            builder.AddComponentParameter(170, "Color", "primary");
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(171, "\r\n                                ");

            builder.OpenElement(172, "td");
            builder.AddContent(173, rowIndex);
            builder.CloseElement();
            builder.AddMarkupContent(174, "\r\n                                ");
            builder.OpenElement(175, "td");
            builder.AddContent(176, item.TaskName);
            builder.CloseElement();
            builder.AddMarkupContent(177, "\r\n                                ");
            builder.OpenElement(178, "td");
            builder.AddContent(179, item.SerialNumber);
            builder.CloseElement();
            builder.AddMarkupContent(180, "\r\n                                ");
            builder.OpenElement(181, "td");
            builder.AddContent(182, item.PTTID);
            builder.CloseElement();
            builder.AddMarkupContent(183, "\r\n                                ");
            builder.OpenElement(184, "td");
            builder.AddContent(185, item.ExecEquipmentName);
            builder.CloseElement();
            builder.AddMarkupContent(186, "\r\n                                ");
            builder.OpenElement(187, "td");
            builder.AddContent(188, item.StartTimeStr);
            builder.CloseElement();
            builder.AddMarkupContent(189, "\r\n                                ");
            builder.OpenElement(190, "td");
            builder.AddContent(191, item.EndTimeStr);
            builder.CloseElement();
            builder.AddMarkupContent(192, "\r\n                                ");

            builder.OpenElement(193, "td");
            // Received, Accepted, Completed, Cancelled and Rejected map to fixed English keys. Any
            // other value, including 待下发, 下发中 and 下发失败, uses the enum name passed through T. In
            // every case the text goes through T again when it is added to the cell.
            string progressText = "";
            if (item.TaskProjgress == TaskProgressEnum.Received)
            {
                progressText = "Received";
            }
            else if (item.TaskProjgress == TaskProgressEnum.Accepted)
            {
                progressText = "Accepted";
            }
            else if (item.TaskProjgress == TaskProgressEnum.Completed)
            {
                progressText = "Completed";
            }
            else if (item.TaskProjgress == TaskProgressEnum.Cancelled)
            {
                progressText = "Cancelled";
            }
            else if (item.TaskProjgress == TaskProgressEnum.Rejected)
            {
                progressText = "Rejected";
            }
            else
            {
                progressText = T(item.TaskProjgress.ToString());
            }
            builder.AddContent(194, T(progressText));
            builder.CloseElement();
            builder.AddMarkupContent(195, "\r\n                                ");

            builder.OpenElement(196, "td");
            // TransmittiEquipment is shown as it is stored. No code in this class sets it.
            builder.AddContent(197, item.TransmittiEquipment);
            builder.CloseElement();
            builder.AddMarkupContent(198, "\r\n                                ");

            builder.OpenElement(199, "td");
            builder.AddAttribute(200, "style", "width: 440px;");
            bool editDisabled = true;
            bool deleteDisabled = true;
            bool restartDisabled = true;
            // Edit is allowed only before a task has been sent. Delete is allowed in every listed
            // state. ReStart is allowed only in finished or failed states.
            if (!item.TaskProjgress.HasValue || item.TaskProjgress == TaskProgressEnum.待下发)
            {
                editDisabled = false;
                deleteDisabled = false;
            }
            if (item.TaskProjgress == TaskProgressEnum.Completed || item.TaskProjgress == TaskProgressEnum.Cancelled
                || item.TaskProjgress == TaskProgressEnum.Rejected || item.TaskProjgress == TaskProgressEnum.下发失败)
            {
                restartDisabled = false;
                deleteDisabled = false;
            }
            if (item.TaskProjgress == TaskProgressEnum.Received || item.TaskProjgress == TaskProgressEnum.Accepted)
            {
                deleteDisabled = false;
            }

            // A state that matches none of the three checks above, such as 下发中, leaves Edit,
            // Delete and ReStart all disabled, so a task that is being sent cannot be edited,
            // deleted or restarted from its row. 保存模板 has no Disabled parameter.
            builder.OpenComponent<MxButton>(201);
            builder.AddComponentParameter(202, "Color", "primary");
            builder.AddComponentParameter(203, "Disabled", editDisabled);
            // Each lambda captures its own item, so a row's buttons act on that row's task. Edit
            // passes only the id to taskmgtadd, the same way OnReStart does for completed or
            // cancelled tasks.
            builder.AddComponentParameter(204, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnEdit(item.Id)));
            builder.AddAttribute(205, "ChildContent", (RenderFragment)(b => b.AddContent(206, T("Edit"))));
            builder.CloseComponent();
            builder.AddMarkupContent(207, "&nbsp;\r\n                                    ");

            builder.OpenComponent<MxButton>(208);
            builder.AddComponentParameter(209, "Color", "primary");
            builder.AddComponentParameter(210, "Disabled", deleteDisabled);
            // Delete passes the whole item, because OnDelete removes the task by id and then uses
            // its name in the log line.
            builder.AddComponentParameter(211, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnDeleteConfirm(item)));
            builder.AddAttribute(212, "ChildContent", (RenderFragment)(b => b.AddContent(213, T("Delete"))));
            builder.CloseComponent();
            builder.AddMarkupContent(214, "&nbsp;\r\n                                    ");

            builder.OpenComponent<MxButton>(215);
            builder.AddComponentParameter(216, "Color", "primary");
            builder.AddComponentParameter(217, "Disabled", restartDisabled);
            builder.AddComponentParameter(218, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnReStart(item)));
            builder.AddAttribute(219, "ChildContent", (RenderFragment)(b => b.AddContent(220, T("ReStart"))));
            builder.CloseComponent();
            builder.AddMarkupContent(221, "&nbsp;\r\n                                    ");

            builder.OpenComponent<MxButton>(222);
            builder.AddComponentParameter(223, "Color", "primary");
            // Saving a template copies the task by id through OnTemplate, and the button is
            // offered in every state.
            builder.AddComponentParameter(224, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnTemplate(item.Id)));
            builder.AddAttribute(225, "ChildContent", (RenderFragment)(b => b.AddContent(226, T("保存模板"))));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// 分页栏
        /// </summary>
        private void BuildPager(RenderTreeBuilder builder)
        {
            // The pager holds the size select, the counts and four navigation buttons, and it is
            // floated to the right under the table.
            builder.AddMarkupContent(227, "\r\n                \r\n                ");
            builder.OpenElement(228, "div");
            builder.AddAttribute(229, "class", "d-flex justify-content-between align-items-center mt-3");
            builder.AddAttribute(230, "style", "float:right;    line-height: 40px");

            builder.OpenElement(231, "div");
            builder.AddAttribute(232, "class", "d-flex align-items-center");
            builder.OpenElement(233, "span");
            builder.AddAttribute(234, "class", "me-2");
            builder.AddContent(235, T("每页显示"));
            builder.CloseElement();
            builder.AddMarkupContent(236, "\r\n                            ");
            builder.OpenComponent<MxSelect<SelectItem, string, string>>(237);
            // A new option list is made on each render, with the same digit string as label and
            // value. The initial _pageSize of "20" is one of them, so the select starts on 20.
            builder.AddComponentParameter(238, "Items", (IList<SelectItem>)new List<SelectItem>
            {
                new ("10", "10"),
                new ("20", "20"),
                new ("50", "50"),
                new ("100", "100"),
            });
            builder.AddComponentParameter(239, "ItemText", new Func<SelectItem, string>(u => u.Label));
            builder.AddComponentParameter(240, "ItemValue", new Func<SelectItem, string>(u => u.Value));
            builder.AddComponentParameter(241, "Style", "width: 65px;");
            builder.AddComponentParameter(242, "Value", PageSizeString);
            builder.AddComponentParameter(243, "ValueChanged", EventCallback.Factory.Create<string>(this, value => PageSizeString = value));
            builder.AddComponentParameter(244, "ValueExpression", (Expression<Func<string>>)(() => PageSizeString));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(245, "\r\n\r\n                        ");

            builder.OpenElement(246, "div");
            builder.AddAttribute(247, "class", "d-flex align-items-center");
            builder.AddAttribute(248, "style", "margin-right:10px;");
            builder.OpenElement(249, "span");
            builder.AddContent(250, ",");
            // With 45 records, 20 per page and page 1, the text reads: a total of 45 records,
            // current page 1, a total of 3 pages. The leading comma is part of the text and
            // follows the size select.
            builder.AddContent(251, T("A total of"));
            builder.AddContent(252, " ");
            builder.AddContent(253, TotalItems);
            builder.AddContent(254, " ");
            builder.AddContent(255, T("record"));
            builder.AddMarkupContent(256, "，");
            builder.AddContent(257, T("当前页"));
            builder.AddMarkupContent(258, "：");
            builder.OpenElement(259, "b");
            builder.AddContent(260, CurrentPage);
            builder.CloseElement();
            builder.AddMarkupContent(261, "，");
            builder.AddContent(262, T("A total of"));
            builder.AddContent(263, " ");
            builder.OpenElement(264, "b");
            builder.AddContent(265, TotalPages);
            builder.CloseElement();
            builder.AddContent(266, " ");
            builder.AddContent(267, T("Pages"));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(268, "\r\n\r\n                        ");

            builder.OpenElement(269, "div");
            builder.AddAttribute(270, "class", "d-flex");

            builder.OpenComponent<MxButton>(271);
            builder.AddComponentParameter(272, "Color", "primary");
            builder.AddComponentParameter(273, "Size", "small");
            builder.AddComponentParameter(274, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnFirstPage));
            // With no records TotalPages is 0. Next and last are then disabled by CurrentPage >=
            // TotalPages, and first and previous by CurrentPage <= 1, so all four are disabled.
            builder.AddComponentParameter(275, "Disabled", CurrentPage <= 1);
            builder.AddAttribute(276, "ChildContent", (RenderFragment)(b => b.AddContent(277, T("首页"))));
            builder.CloseComponent();
            builder.AddMarkupContent(278, "\r\n                            ");

            builder.OpenComponent<MxButton>(279);
            builder.AddComponentParameter(280, "Color", "primary");
            builder.AddComponentParameter(281, "Size", "small");
            builder.AddComponentParameter(282, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnPreviousPage));
            builder.AddComponentParameter(283, "Disabled", CurrentPage <= 1);
            builder.AddComponentParameter(284, "Class", "ms-1");
            builder.AddAttribute(285, "ChildContent", (RenderFragment)(b => b.AddContent(286, T("上一页"))));
            builder.CloseComponent();
            builder.AddMarkupContent(287, "\r\n                            ");

            builder.OpenComponent<MxButton>(288);
            builder.AddComponentParameter(289, "Color", "primary");
            builder.AddComponentParameter(290, "Size", "small");
            builder.AddComponentParameter(291, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnNextPage));
            builder.AddComponentParameter(292, "Disabled", CurrentPage >= TotalPages);
            builder.AddComponentParameter(293, "Class", "ms-1");
            builder.AddAttribute(294, "ChildContent", (RenderFragment)(b => b.AddContent(295, T("下一页"))));
            builder.CloseComponent();
            builder.AddMarkupContent(296, "\r\n                            ");

            builder.OpenComponent<MxButton>(297);
            builder.AddComponentParameter(298, "Color", "primary");
            builder.AddComponentParameter(299, "Size", "small");
            builder.AddComponentParameter(300, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnLastPage));
            builder.AddComponentParameter(301, "Disabled", CurrentPage >= TotalPages);
            builder.AddComponentParameter(302, "Class", "ms-1");
            builder.AddAttribute(303, "ChildContent", (RenderFragment)(b => b.AddContent(304, T("末页"))));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// 进度条弹窗
        /// </summary>
        private void BuildProgressDialog(RenderTreeBuilder builder)
        {
            // The dialog's open state is progDlg. ShowPrg sets it to true, and the publish and
            // close paths set it back to false inside InvokeAsync when a send ends, fails or times
            // out.
            builder.OpenComponent<MxDialog>(306);
            // Persistent keeps the dialog open when the user clicks outside it. Only the code
            // paths that set progDlg to false close it.
            builder.AddComponentParameter(307, "Persistent", true);
            builder.AddComponentParameter(308, "Width", (StringNumber)300);
            builder.AddComponentParameter(309, "Value", progDlg);
            builder.AddComponentParameter(310, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => progDlg = value));
            builder.AddAttribute(311, "ChildContent", (RenderFragment)(dialogBuilder =>
            {
                dialogBuilder.OpenComponent<MxCard>(312);
                dialogBuilder.AddComponentParameter(313, "Color", "primary");
                dialogBuilder.AddComponentParameter(314, "Dark", true);
                dialogBuilder.AddAttribute(315, "ChildContent", (RenderFragment)(cardBuilder =>
                {
                    cardBuilder.OpenComponent<MxCardText>(316);
                    cardBuilder.AddAttribute(317, "ChildContent", (RenderFragment)(textBuilder =>
                    {
                        textBuilder.AddContent(318, ProgressTip);
                        textBuilder.AddMarkupContent(319, "\r\n            ");
                        textBuilder.OpenComponent<MxProgress>(320);
                        textBuilder.AddComponentParameter(321, "Color", "blue-grey");
                        textBuilder.AddComponentParameter(322, "Class", "mb-0");
                        textBuilder.AddComponentParameter(323, "Height", (StringNumber)20);
                        textBuilder.AddComponentParameter(324, "Style", " pointer-events: none;");
                        // Progress is a whole percentage computed in ShowReadProgress and
                        // ShowCancelProgress. The bar's content shows the same value with a
                        // percent sign, and pointer-events none keeps clicks from reaching the
                        // bar.
                        textBuilder.AddComponentParameter(325, "Value", Progress);
                        textBuilder.AddComponentParameter(326, "ValueChanged", EventCallback.Factory.Create<double>(this, value => Progress = value));
                        textBuilder.AddAttribute(327, "ChildContent", (RenderFragment<double>)(context => progressBuilder =>
                        {
                            progressBuilder.OpenElement(328, "strong");
                            progressBuilder.AddContent(329, $"{context}%");
                            progressBuilder.CloseElement();
                        }));
                        textBuilder.CloseComponent();
                    }));
                    cardBuilder.CloseComponent();
                }));
                dialogBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
        #endregion

        /// <summary>
        /// Startup runs in this order. It clears the ticked ids, calls OnDisposeData3 on the task
        /// service and waits 200 ms, then works out whether publish and close are allowed. It then
        /// loads the first page and, last, binds the progress callback.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            checkedId.Clear();
            TaskMgtSer.OnDisposeData3();
            Task.Delay(200).Wait();

            isPublishDisabled = true;
            // The PTTID is read from C3_Table first, with the basic-info record as a fallback. The
            // publish and close buttons are enabled only when it equals "0100".
            BasicInfo_PTTID = RendarenHelper.Comm.SpecListening.C3_Table["C3_BasicInfo_PTTID"] as string;
            RendarenHelper.Comm.SpecListening.C3_Table2.TryGetValue("C3_BasicInfo", out var basicData);
            var basic = basicData as C3_BasicInfo;
            if (string.IsNullOrEmpty(BasicInfo_PTTID))
            {
                if (basic != null)
                {
                    BasicInfo_PTTID = basic.PTTID ?? "";
                }
            }

            if (BasicInfo_PTTID == "0100")
            {
                isPublishDisabled = false;
            }

            // The first load uses GetList without the search model and sorts the same way as
            // OnSearch. CurrentPage is 1 and PageSize is 20 at this point, so skip is 0 and at
            // most 20 rows are taken.
            var data = TaskMgtSer.GetList();
            dataAllList = data.ToList();
            if (data != null)
            {
                TotalItems = data.Count();
                // 计算要跳过的记录数
                var skip = (CurrentPage - 1) * PageSize;
                // 获取当前页的数据
                dataList = data
                    .OrderByDescending(it => it.OpetationTime)
                    .ThenBy(it => it.SerialNumber)
                    .ThenByDescending(it => it.Id)
                    .Skip(skip)
                    .Take(PageSize)
                    .ToList();
            }
            try
            {
                // Com and Spec are the same session keys that Connect reads before opening the
                // port.
                var com = await SessionStorageSer.GetItem<string>("Com");
                var spec = await SessionStorageSer.GetItem<string>("Spec");
                // This registers ShowReadProgress as the progress callback for the stored port and
                // spec. If it fails, the page still loads, only without that callback.
                RendarenService.BindUpdateProgressFunc(com, spec, ShowReadProgress);
            }
            catch (Exception)
            {

            }

            await base.OnInitializedAsync();
        }


        /// <summary>
        /// Only the first render adjusts the layout, and the 200 ms wait comes before the script
        /// call. The PTTID check inside AdjustButtonContainerStyle changes isPublishDisabled
        /// without calling StateHasChanged, so the buttons reflect it on the page's next render.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // 渲染后调整样式
                await Task.Delay(200); // 确保DOM元素已加载

                await AdjustButtonContainerStyle();
            }
            await base.OnAfterRenderAsync(firstRender);
        }

        /// <summary>
        /// The script call and the PTTID check share one try block. When the script call throws,
        /// the check is skipped and isPublishDisabled keeps the value set during initialization.
        /// </summary>
        private async Task AdjustButtonContainerStyle()
        {

            try
            {
                await JS.InvokeVoidAsync("adjustButtonContainerStyle2");
                // The PTTID check is repeated after the first render, because the spec tables may
                // be filled after initialization.
                await Task.Run(() =>
                {
                    isPublishDisabled = true;
                    BasicInfo_PTTID = RendarenHelper.Comm.SpecListening.C3_Table["C3_BasicInfo_PTTID"] as string;
                    RendarenHelper.Comm.SpecListening.C3_Table2.TryGetValue("C3_BasicInfo", out var basicData);
                    var basic = basicData as C3_BasicInfo;
                    if (string.IsNullOrEmpty(BasicInfo_PTTID))
                    {
                        if (basic != null)
                        {
                            BasicInfo_PTTID = basic.PTTID ?? "";
                        }
                    }
                    if (BasicInfo_PTTID == "0100")
                    {
                        isPublishDisabled = false;
                    }
                });
            }
            catch (Exception)
            {

            }

        }


        /// <summary>
        /// Waits 100 ms and then runs the layout script and the PTTID check again, the same work
        /// that follows the first render.
        /// </summary>
        public async Task OnLanguageChanged()
        {
            await Task.Delay(100);
            await AdjustButtonContainerStyle();
        }


        /// <summary>
        /// progDlg opens the progress dialog, Progress is the bar's percentage and ProgressTip its
        /// caption. The background task started by ShowPrg and the device callbacks write them, and
        /// each render reads them.
        /// </summary>
        public bool progDlg { get; set; }
        private double Progress { get; set; }
        private string ProgressTip { get; set; }
        private PassWordDlg passwordDlg { get; set; }
        /// <summary>
        /// Set by the reference capture in BuildRenderTree. Besides opening the form, Connect calls
        /// its GetTaskNo to get a new serial number.
        /// </summary>
        public TaskMgtAdd taskmgtadd { get; set; }
        [Inject] private IJSRuntime JS { get; set; } = null!;
        /// <summary>
        /// Written by the PTTID check in OnInitializedAsync and AdjustButtonContainerStyle. Within
        /// this class it is read only to set isPublishDisabled.
        /// </summary>
        public string BasicInfo_PTTID { get; set; }


        /// <summary>
        /// 搜索
        /// </summary>
        private async Task OnSearch()
        {
            // GetList with the model gives the filtered set, and TotalItems counts it before
            // paging. For example, 45 matches on page 3 with 20 per page gives skip 40, and Take
            // keeps the last 5 rows. StateHasChanged goes through InvokeAsync, so this method can
            // also be reached from code running off the render thread.
            var searchData = TaskMgtSer.GetList(searchModel);
            TotalItems = searchData.Count();

            // 计算要跳过的记录数
            var skip = (CurrentPage - 1) * PageSize;

            // 获取当前页的数据
            dataList = searchData
                .OrderByDescending(it => it.OpetationTime)
                .ThenBy(it => it.SerialNumber)
                .ThenByDescending(it => it.Id)
                .Skip(skip)
                .Take(PageSize)
                .ToList();
            // 触发重新渲染
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// 加载分页数据
        /// </summary>
        private void LoadPagedData()
        {
            // Used only by OnRefresh. It keeps CurrentPage as it is and reloads without the search
            // model. It updates dataAllList and TotalItems and slices the page in the same order
            // as OnSearch, but it does not render; OnRefresh does that after it returns.
            var allData = TaskMgtSer.GetList();
            dataAllList = allData.ToList();
            TotalItems = allData.Count();

            // 计算要跳过的记录数
            var skip = (CurrentPage - 1) * PageSize;

            // 获取当前页的数据
            dataList = allData
                .OrderByDescending(it => it.OpetationTime)
                .ThenBy(it => it.SerialNumber)
                .ThenByDescending(it => it.Id)
                .Skip(skip)
                .Take(PageSize)
                .ToList();
        }

        /// <summary>
        /// 刷新数据
        /// </summary>
        public async Task OnRefresh()
        {
            // The selection is cleared on every reload, so ids from before the reload cannot
            // remain checked.
            await Task.Delay(200);
            // 清空已选择的项目
            checkedId.Clear();
            // 重新加载数据
            LoadPagedData();
            // 触发重新渲染
            await InvokeAsync(StateHasChanged);

            StateHasChanged();
        }

        private async Task SyncTaskStatus()
        {
        }
        /// <summary>
        /// 新增
        /// </summary>
        private async Task OnAdd()
        {

            // The full list is reloaded first, so the daily limit counts tasks saved since the
            // page last loaded. For example, a serial number whose first six characters equal
            // today's yyMMdd text and whose last four are 0123 adds 123 to the list. Once the
            // highest such number is 9000 or more, no form opens.
            var allData = TaskMgtSer.GetList();
            dataAllList = allData.ToList();

            var nowdata = DateTime.Now.Date;
            string nowdataStr = nowdata.ToString("yyMMdd");

            if (allData.Count > 0)
            {
                // Today's serial numbers are 10 characters: the date as yyMMdd followed by a
                // four-digit counter. The last four digits are parsed, and entries shorter than
                // four characters or from other days are skipped.
                var tempSerialNumberList = allData.Where(it => !string.IsNullOrEmpty(it.SerialNumber)
                                                            && it.SerialNumber.Length >= 4
                                                            && it.SerialNumber.Remove(it.SerialNumber.Length - 4, 4) == nowdataStr)
                                                  .Select(it => int.Parse((it.SerialNumber ?? "0000").Substring(it.SerialNumber.Length - 4, 4)))
                                                  .ToList();
                if (tempSerialNumberList.Count > 0)
                {
                    // No new task is allowed once today's counter is above 8999.
                    if (tempSerialNumberList.Max() > 8999)
                    {
                        await ShowMsgInfo(T("今日新增工单已达最大数量"), AlertTypes.Success);
                        return;
                    }
                }


            }
            // The add path resets Id to 0, whereas OnEdit and OnReStart set the row's id.
            // OnSaveSuccess is assigned each time the form opens, so a save reported through it
            // runs OnRefresh on this page, which clears the ticked rows and reloads.
            taskmgtadd.Id = 0;
            taskmgtadd.ShowAddForm();
            taskmgtadd.OnSaveSuccess = EventCallback.Factory.Create(this, OnRefresh);
        }

        private void OnEdit(int Id)
        {
            taskmgtadd.Id = Id;
            taskmgtadd.OnSaveSuccess = EventCallback.Factory.Create(this, OnRefresh);
            taskmgtadd.ShowAddForm();
        }


        private async Task OnReStart(C3_TaskMgt context)
        {
            // Failed or rejected tasks are reset to no progress and saved again, so they can be
            // published afresh. Completed or cancelled tasks open the edit form instead.
            if (context.TaskProjgress == TaskProgressEnum.下发失败 || context.TaskProjgress == TaskProgressEnum.Rejected)
            {
                // Clearing TaskProjgress puts the task back in the state where Edit is enabled and
                // publishing is accepted. The serial number stays, so the next publish keeps it
                // instead of assigning a new one. The new OpetationTime moves the task to the top
                // of the sorted list.
                context.TaskProjgress = null;
                context.TaskProjgressVal = "";
                context.OpetationTime = DateTime.Now;
                TaskMgtSer.OnSave(context);
                await OnRefresh();
            }
            else if (context.TaskProjgress == TaskProgressEnum.Completed || context.TaskProjgress == TaskProgressEnum.Cancelled)
            {
                taskmgtadd.Id = context.Id;
                taskmgtadd.OnSaveSuccess = EventCallback.Factory.Create(this, OnRefresh);
                taskmgtadd.ShowAddForm();
            }

        }

        /// <summary>
        /// 删除确认弹窗
        /// </summary>
        private async Task OnDeleteConfirm(C3_TaskMgt context)
        {
            // When the prompt result is false, nothing is deleted and the list is not reloaded.
            if (await PopupService.ConfirmAsync(T("Delete"), T("确定要删除吗？"), AlertTypes.None))
                await OnDelete(context);
        }

        /// <summary>
        /// 删除
        /// </summary>
        private async Task OnDelete(C3_TaskMgt context)
        {
            // The task is removed by id. Its name is logged only when Delete reports success, and
            // OnSearch then reloads with the current filter and page whether or not the delete
            // worked.
            var id = context.Id;
            if (TaskMgtSer.Delete(id))
            {
                SysLogSer.Info(T("Delete"), T("任务名称") + "【" + context.TaskName + "】");
                await ShowMsgInfo(T("删除成功"), AlertTypes.Success);

            }
            else
            {
                await ShowMsgInfo(T("删除失败"), AlertTypes.Error);
            }

            await OnSearch();
        }

        /// <summary>
        /// 批量删除
        /// </summary>
        private async Task OnBatchDel()
        {

            // Every id in checkedId goes to BatchDelete, including ids ticked on other pages. The
            // list is searched again after either outcome, and checkedId itself is not cleared
            // here.
            if (checkedId != null && checkedId.Count > 0)
            {
                if (TaskMgtSer.BatchDelete(checkedId))
                {
                    await ShowMsgInfo(T("批量删除成功"), AlertTypes.Success);

                }
                else
                {
                    await ShowMsgInfo(T("批量删除失败"), AlertTypes.Error);
                }
                await OnSearch();

            }
            else
            {
                await ShowMsgInfo(T("请选择要删除的项"), AlertTypes.Error);
            }
        }


        private async Task OnClearConfirm()
        {
            // Only a confirmed prompt leads to OnClear.
            if (await PopupService.ConfirmAsync(T("清空"), T("确定要清空列表吗？"), AlertTypes.None))
                await OnClear();


        }

        /// <summary>
        /// 清空
        /// </summary>
        private async Task OnClear()
        {

            // The parameterless Delete overload is used for clearing; it is the same call OnImport
            // makes when replacing the list. Its result picks the message, and OnSearch reloads
            // either way.
            if (TaskMgtSer.Delete())
            {
                await ShowMsgInfo(T("删除成功"), AlertTypes.Success);

            }
            else
            {
                await ShowMsgInfo(T("删除失败"), AlertTypes.Error);
            }
            await OnSearch();

        }

        /// <summary>
        /// A template takes only the task's name and description plus a new priority. If GetItem
        /// finds no task, nothing is saved and no message is shown.
        /// </summary>
        private async Task OnTemplate(int Id)
        {
            var taskMgt = TaskMgtSer.GetItem(Id);
            var tempMaxRow = TemplateTaskMgtSer.GetList();

            // The template priority is one more than the largest existing priority. With no
            // templates, tempRow is 1, so the first template gets 2.
            var tempRow = tempMaxRow.Count > 0 ? tempMaxRow.Max(it => it.Priority) : 1;
            var item = new C3_TaskMgtTemplate();
            if (taskMgt != null)
            {
                item.TaskName = taskMgt.TaskName;
                item.Description = taskMgt.Description;
                item.Priority = tempRow + 1;
                if (TemplateTaskMgtSer.OnSave(item))
                {
                    await ShowMsgInfo(T("设置成功"), AlertTypes.Success);

                }
                else
                {
                    await ShowMsgInfo(T("设置失败"), AlertTypes.Error);
                }
            }
        }
        private int _totalItems;

        public int PublishTaskCount { get; set; }
        public bool isPublishDisabled { get; set; }
        /// <summary>
        /// Shared by three parts of the code. Connect creates a new source for each send after the
        /// port opens, the ReturnStatus branches of both callbacks cancel it, and
        /// PublishTaskStatusInform checks IsCancellationRequested once per second. It is null until
        /// the first port open.
        /// </summary>
        private CancellationTokenSource? _cancellationTokenSource;
        /// <summary>
        /// isOpenWait keeps PublishTaskStatusInform looping: Fail sets it, and Success or
        /// ReturnStatus clear it. isShowSuccessMgt decides whether that method shows the success
        /// message once the loop ends.
        /// </summary>
        public bool isOpenWait { get; set; }
        public bool isShowSuccessMgt { get; set; }
        /// <summary>
        /// The checks run in this order: some row ticked, no more than one, start time not before
        /// the current minute, the row found on the current page, the PTTID check, and the progress
        /// check. ShowPrg starts the background send only when all of them pass. Each failed check
        /// shows a message and returns.
        /// </summary>
        private async Task OnPublishTask()
        {


            PublishTaskCount = 0;
            // The device list is loaded before the checks and used only by the PTTID check below.
            var data = CommGroupSer.GetList();

            // The dispose-data entry is removed before each operation. The Success and
            // ReturnStatus handlers read this entry, and removing it keeps them from picking up a
            // task left over from an earlier run.
            RendarenHelper.Comm.SpecListening.C3_Table.Remove("C3_TaskMgtDisposeData");

            if (checkedId.Count > 0)
            {
                if (checkedId.Count > 1)
                {
                    await ShowMsgInfo(T("系统当前只允许同时处理一个任务"), AlertTypes.Error);
                    return;
                }
                // The time is cut to the whole minute, so a start time earlier in the current
                // minute still counts as not earlier than now.
                var nowMinute = new DateTime(DateTime.Now.Year,DateTime.Now.Month,DateTime.Now.Day,DateTime.Now.Hour,DateTime.Now.Minute,0);
                // The selection is resolved against dataList, which holds only the current page.
                if (dataList.Where(it => checkedId.Contains(it.Id)).Any(it => it.StartTime < nowMinute))
                {
                    await ShowMsgInfo(T("任务开始时间不能早于当前时间"), AlertTypes.Error);
                    return;
                }
                // Exactly one id is checked at this point, because the guard above allows no more
                // than one task at a time.
                var tempItem = dataList.Where(it => checkedId.Contains(it.Id)).FirstOrDefault();
                // tempItem is null when the ticked id belongs to a row that is not on the current
                // page. That gives the same message as having nothing ticked.
                if (tempItem == null)
                {
                    await ShowMsgInfo(T("请选择要发布的任务"), AlertTypes.Error);
                    return;
                }

                // This rejects only an empty PTTID that also matches no device. A non-empty PTTID
                // passes without being looked up.
                if (string.IsNullOrEmpty(tempItem.PTTID) && !data.Any(it => it.PTTID == tempItem.PTTID))
                {

                    await ShowMsgInfo($"{T("PTTID")} {T("不存在")}", AlertTypes.Error);
                    return;
                }

                var tempTaskStr = "";
                if (tempItem.TaskProjgress == TaskProgressEnum.Received)
                {
                    tempTaskStr = "Received";
                }
                else if (tempItem.TaskProjgress == TaskProgressEnum.Accepted)
                {
                    tempTaskStr = "Accepted";
                }
                else if (tempItem.TaskProjgress == TaskProgressEnum.Completed)
                {
                    tempTaskStr = "Completed";
                }
                else if (tempItem.TaskProjgress == TaskProgressEnum.Cancelled)
                {
                    tempTaskStr = "Cancelled";
                }
                else if (tempItem.TaskProjgress == TaskProgressEnum.Rejected)
                {
                    tempTaskStr = "Rejected";
                }
                else
                {
                    tempTaskStr = T(tempItem.TaskProjgress.ToString());
                }

                // A task can be published only when its progress is null, 待下发, Cancelled or
                // another state not listed here. Received, Accepted, Completed, Rejected and 下发失败
                // are refused.
                if (tempItem.TaskProjgress == TaskProgressEnum.Received || tempItem.TaskProjgress == TaskProgressEnum.Accepted
                || tempItem.TaskProjgress == TaskProgressEnum.Completed || tempItem.TaskProjgress == TaskProgressEnum.Rejected || tempItem.TaskProjgress == TaskProgressEnum.下发失败)
                {
                    // The message names the state from tempTaskStr. For example, a Completed task
                    // is refused with the translated Completed text inside the message.
                    await ShowMsgInfo($"{T("发布失败")}，{T("无法发布")}{T(tempTaskStr)}{T("任务")}", AlertTypes.Error);
                    return;
                }
                // ShowPrg returns at once, so this handler finishes while the send continues in
                // the background.
                ShowPrg(new List<C3_TaskMgt>() { tempItem }, "Publish");
            }
            else
            {
                await ShowMsgInfo(T("请选择要发布的任务"), AlertTypes.Error);
            }


        }
        /// <summary>
        /// Follows the checks in OnPublishTask without the start-time check, and ends through an
        /// if/else chain instead of early returns. The state test is the other way round: only a
        /// Received or Accepted task is sent, with type Cancel.
        /// </summary>
        private async Task OnCancelTask()
        {
            PublishTaskCount = 0;
            var data = CommGroupSer.GetList();

            RendarenHelper.Comm.SpecListening.C3_Table.Remove("C3_TaskMgtDisposeData");

            if (checkedId.Count > 0)
            {
                if (checkedId.Count > 1)
                {
                    await ShowMsgInfo(T("系统当前只允许同时处理一个任务"), AlertTypes.Error);
                }
                else
                {
                    var item = dataList.Where(it => checkedId.Contains(it.Id)).FirstOrDefault();
                    if (item == null)
                    {
                        await ShowMsgInfo(T("请选择要关闭的任务"), AlertTypes.Error);
                    }
                    else if (string.IsNullOrEmpty(item.PTTID) && !data.Any(it => it.PTTID == item.PTTID))
                    {
                        await ShowMsgInfo($"{T("PTTID")} {T("不存在")}", AlertTypes.Error);
                    }
                    else
                    {
                        var tempTaskStr = "";
                        if (item.TaskProjgress == TaskProgressEnum.Received)
                        {
                            tempTaskStr = "Received";
                        }
                        else if (item.TaskProjgress == TaskProgressEnum.Accepted)
                        {
                            tempTaskStr = "Accepted";
                        }
                        else if (item.TaskProjgress == TaskProgressEnum.Completed)
                        {
                            tempTaskStr = "Completed";
                        }
                        else if (item.TaskProjgress == TaskProgressEnum.Cancelled)
                        {
                            tempTaskStr = "Cancelled";
                        }
                        else if (item.TaskProjgress == TaskProgressEnum.Rejected)
                        {
                            tempTaskStr = "Rejected";
                        }
                        else
                        {
                            tempTaskStr = T(item.TaskProjgress.ToString());
                        }

                        // A task can be closed only while it is Received or Accepted.
                        if (item.TaskProjgress == TaskProgressEnum.Received || item.TaskProjgress == TaskProgressEnum.Accepted)
                        {
                            ShowPrg(new List<C3_TaskMgt>(1) { item }, "Cancel");
                        }
                        else
                        {
                            await ShowMsgInfo($"{T("关闭失败")}，{T("无法关闭")}{T(tempTaskStr)}{T("任务")}", AlertTypes.Error);
                        }
                    }
                }



            }
            else
            {
                await ShowMsgInfo(T("请选择要关闭的任务"), AlertTypes.Error);
            }


        }
        /// <summary>
        /// Any type other than "Publish" gets the closing caption, while Connect acts only on
        /// "Publish" and "Cancel".
        /// </summary>
        private void ShowPrg(List<C3_TaskMgt> items, string type)
        {
            if (type == "Publish")
            {
                ProgressTip = T("发布任务");
            }
            else
            {
                ProgressTip = T("关闭任务");
            }
            // Progress is reset to 0 before the dialog opens, so the bar does not start from the
            // previous run's value.
            Progress = 0;
            progDlg = true;
            // The device work runs off the render thread, so every UI update inside it goes
            // through InvokeAsync. The task is not awaited: the click handler returns at once
            // while the progress dialog stays open.
            Task.Run(async () =>
            {
                // 直接更新进度条
                await InvokeAsync(() =>
                {
                    StateHasChanged(); // 当需要触发重新渲染时
                });
                await Connect(items, type);
            });
        }

        /// <summary>
        /// 连接设备并发布或关闭任务
        /// </summary>
        private async Task Connect(List<C3_TaskMgt> items, string type)
        {
            // Runs on a thread-pool task started by ShowPrg, so every change to progDlg is wrapped
            // in InvokeAsync. Missing session values, a port that does not open, and any exception
            // that reaches the outer catch all end the same way: the dialog closes and ConnectFail
            // is shown.
            var com = await SessionStorageSer.GetItem<string>("Com");
            var spec = await SessionStorageSer.GetItem<string>("Spec");
            if (!string.IsNullOrEmpty(com) && !string.IsNullOrEmpty(spec))
            {
                try
                {
                    // The operation number is the largest value logged under TaskOperationNumber
                    // plus one. With logged values 3 and 7 the next one is 8; with none logged it
                    // is 1. An entry that int.Parse cannot read throws, and the catch below
                    // reports ConnectFail.
                    var tempOperationNumRows = SysLogSer.GetList().Where(d => d.ItemType == "TaskOperationNumber"
                    && !string.IsNullOrEmpty(d.ItemDesciption)).Select(it => int.Parse(it.ItemDesciption ?? "1")).ToList();
                    var tempOperationNum = 1;
                    if (tempOperationNumRows != null && tempOperationNumRows.Count > 0)
                    {
                        tempOperationNum = tempOperationNumRows.Max() + 1;
                    }

                    // The two stored passwords are handed to PasswordUtil.GetPwd before the port
                    // is opened.
                    var pwd_read = await SessionStorageSer.GetItem<string>("Pwd_FreqRead");
                    var pwd_write = await SessionStorageSer.GetItem<string>("Pwd_FreqWrite");
                    PasswordUtil.GetPwd(pwd_read, pwd_write, false);

                    // When OpenPort returns false, no send is tried: the dialog closes and
                    // ConnectFail is shown.
                    if (RendarenService.OpenPort(com, spec))
                    {
                        // A fresh token source is made for each operation, because ReturnStatus
                        // cancels it to end the wait loop.
                        _cancellationTokenSource = new CancellationTokenSource();
                        if (type == "Publish")
                        {
                            ProgressTip = T("发布任务");
                            await InvokeAsync(() =>
                            {
                                StateHasChanged();
                            });
                            if (items.Count > 0)
                            {
                                // Seconds are dropped, so a task publishes with a start time on
                                // the current minute.
                                var nowMinute = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, 0);
                                // GetTaskNo on the add form supplies the candidate serial number.
                                // It is fetched before the end-time check and used only if the
                                // task has no serial number yet.
                                var taskNo = taskmgtadd.GetTaskNo();
                                var tempTask = items.First();
                                // The start time is forced to now below, which can move it past
                                // the end time. The end time is checked here, before anything is
                                // changed, saved or sent.
                                if (nowMinute >= tempTask.EndTime)
                                {
                                    await InvokeAsync(() =>
                                    {
                                        progDlg = false;
                                        StateHasChanged();
                                    });
                                    await ShowMsgInfo($"{T("任务开始时间")} {T("不能大于结束时间")}", AlertTypes.Error);
                                    return;
                                }
                                // A serial number is assigned only to a task that has never been
                                // published and has no serial number yet. A republished task keeps
                                // its old number.
                                if (tempTask.TaskProjgress == null && string.IsNullOrEmpty(tempTask.SerialNumber))
                                {
                                    tempTask.SerialNumber = taskNo;
                                    SysLogSer.Info("TaskSerialNumber", taskNo ?? "");
                                }
                                // The task is saved as 下发中 before the send starts. The callbacks
                                // then find it in that state and move it on.
                                tempTask.TaskProjgress = TaskProgressEnum.下发中;
                                tempTask.OpetationTime = DateTime.Now;
                                // For example, a task set to start in three hours is sent with the
                                // current minute as its start. The save just below stores that
                                // same value.
                                tempTask.StartTime = nowMinute;
                                try
                                {
                                    // If the save throws, the error is ignored and the send still
                                    // goes ahead.
                                    TaskMgtSer.OnSave(tempTask);
                                }
                                catch (Exception)
                                {

                                }
                                // ShowReadProgress is passed as the callback, so the Success,
                                // Fail, Progress and ReturnStatus events of this send arrive
                                // there. This path does not close the dialog itself; those events
                                // do.
                                RendarenService.PublishTask(com, spec, ShowReadProgress, tempTask, PublishTaskType.Publish, tempOperationNum);
                                // The used number is logged after PublishTask, so the next publish
                                // or cancel takes the following number.
                                SysLogSer.Info("TaskOperationNumber", tempOperationNum.ToString());
                                await Task.Delay(200);
                                SysLogSer.Info(T("发布任务"), $"{T("发布任务")}：{T("任务名称")}【{tempTask.TaskName}】");
                            }
                        }
                        else if (type == "Cancel")
                        {
                            ProgressTip = T("关闭任务");
                            await InvokeAsync(() =>
                            {
                                StateHasChanged();
                            });
                            if (items.Count > 0)
                            {
                                // Only OpetationTime changes before the save, and TaskProjgress
                                // stays Received or Accepted until a callback reports the result.
                                // Here the task is logged before the 200 ms wait and the operation
                                // number after it, the reverse of the publish path.
                                var cancelTask = items.First();
                                cancelTask.OpetationTime = DateTime.Now;
                                try
                                {
                                    TaskMgtSer.OnSave(cancelTask);
                                }
                                catch (Exception)
                                {

                                }
                                // ShowCancelProgress is passed as the callback for this send.
                                RendarenService.PublishTask(com, spec, ShowCancelProgress, cancelTask, PublishTaskType.Cancel, tempOperationNum);
                                SysLogSer.Info(T("关闭任务"), $"{T("关闭任务")}：{T("任务名称")}【{cancelTask.TaskName}】");
                                await Task.Delay(200);
                                SysLogSer.Info("TaskOperationNumber", tempOperationNum.ToString());
                            }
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
                catch (Exception)
                {
                    await InvokeAsync(() =>
                    {
                        progDlg = false;
                        StateHasChanged();
                    });
                    await ShowMsgInfo(T("ConnectFail"), AlertTypes.Error);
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
        /// This is the progress callback for publishing. status is one of Success, Fail, Progress
        /// or ReturnStatus, and p out of t is the transfer position.
        /// </summary>
        public async Task ShowReadProgress(string status, int p, int t, int operationId)
        {
            switch (status)
            {
                // Success closes the dialog first and then clears both wait flags. A wait loop
                // started by an earlier Fail therefore exits at its next check and, with
                // isShowSuccessMgt false, shows no second message.
                case "Success":

                    await InvokeAsync(() =>
                    {
                        progDlg = false;
                        StateHasChanged();
                    });

                    isOpenWait = false;
                    isShowSuccessMgt = false;

                    // 取消等待
                    await ShowMsgInfo(T("发布成功"), AlertTypes.Success);
                        // The result is read from C3_Table first. C3_Table2 is used when C3_Table
                        // has no such entry.
                        var obj = RendarenHelper.Comm.SpecListening.C3_Table["C3_TaskMgtDisposeData"] as C3_TaskMgt;
                        if (obj == null)
                        {
                            RendarenHelper.Comm.SpecListening.C3_Table2.TryGetValue("C3_TaskMgtDisposeData", out var b);
                            obj = b as C3_TaskMgt;
                        }



                        // The stored task is handed to OnDisposeData. After a 200 ms wait, the
                        // success line is logged, the reply frame is sent and the list is
                        // reloaded, in that order.
                        TaskMgtSer.OnDisposeData(obj);
                        await Task.Delay(200);


                        // With an explicit progress text, OnSaveSysLog logs the line without
                        // comparing or saving the task's state.
                        await OnSaveSysLog(obj, "任务进度", "发布成功");
                        await OnResponseCode(obj);
                        await OnRefresh();




                    break;
                case "Fail":

                    // Fail sets both flags before the wait starts. The message shown when the loop
                    // ends then depends on which callback cleared isOpenWait. The Task.Run is
                    // awaited, so this callback returns only when the wait is over, up to about
                    // six seconds later.
                    isOpenWait = true;
                    isShowSuccessMgt = true;
                    // 取消等待
                    await Task.Run(() => PublishTaskStatusInform("发布成功", "发布失败"));


                    break;
                case "Progress":
                    if (p > 0)
                    {
                        // Percent shown in the bar, rounded to a whole number. For example p = 1
                        // and t = 3 gives 33.33, which becomes 33. Only p is checked before
                        // dividing, so callers must pass a non-zero t.
                        Progress = Math.Ceiling(Math.Round((double)p / t * 100));
                        await InvokeAsync(() =>
                        {
                            StateHasChanged();
                        });
                    }
                    break;
                // This is a status reply from the device. It stops the wait, saves the reported
                // progress, answers with a response code and reloads the list.
                case "ReturnStatus":

                    isOpenWait = false;
                    isShowSuccessMgt = true;
                    try
                    {
                        _cancellationTokenSource?.Cancel();
                    }
                    catch (Exception)
                    {

                    }


                    var taskdata1 = RendarenHelper.Comm.SpecListening.C3_Table["C3_TaskMgtDisposeData"] as C3_TaskMgt;
                    if (taskdata1 == null)
                    {
                        RendarenHelper.Comm.SpecListening.C3_Table2.TryGetValue("C3_TaskMgtDisposeData", out var b);
                        taskdata1 = b as C3_TaskMgt;
                    }
                    // Without a progress text, OnSaveSysLog saves and logs the reported state only
                    // when it differs from the stored task's.
                    await OnSaveSysLog(taskdata1, "任务进度");

                    // The reply frame takes TaskType and the serial number from taskdata1, and the
                    // PTTID from the stored task found by that serial number.
                    await OnResponseCode(taskdata1);

                    await OnRefresh();


                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Every exception in here is swallowed, whether it comes from parsing a logged number, the
        /// PTTID or the serial number, or from SendData. The callers go on to refresh whether or
        /// not a reply went out.
        /// </summary>
        private async Task OnResponseCode(C3_TaskMgt obj)
        {
            try
            {
                // The next response-code operation number is one more than the largest already
                // logged under TaskResponseCodeOperationNumber. It starts at 1 when none is
                // logged. The number is logged only after SendData, so a send that throws does not
                // use up a number.
                var tempOperationNumRows = SysLogSer.GetList().Where(items => items.ItemType == "TaskResponseCodeOperationNumber"
                && !string.IsNullOrEmpty(items.ItemDesciption)).Select(it => int.Parse(it.ItemDesciption ?? "1")).ToList();
                var tempOperationNum = 1;
                if (tempOperationNumRows != null && tempOperationNumRows.Count > 0)
                {
                    tempOperationNum = tempOperationNumRows.Max() + 1;
                }
                if (obj != null)
                {
                    // A response code is sent only for tasks whose TaskType is greater than zero,
                    // and only when the serial number resolves to a stored task.
                    if (obj.TaskType > 0)
                    {
                        var spec = await SessionStorageSer.GetItem<string>("Spec");

                        // 发送答复码
                        var taskSerialNumber = obj.SerialNumber;

                        if (taskSerialNumber != null)
                        {
                            // The stored task is looked up by serial number. A null obj or a
                            // serial number with no stored match sends nothing.
                            var taskmgt = TaskMgtSer.GetItemFromTaskNo(taskSerialNumber);
                            if (taskmgt != null)
                            {
                                var tempOperationNumStr = DataConvertUtil.Int32ToDoubleStr(tempOperationNum, 2);
                                // The operation number field is written as "00", then a one-byte
                                // count of how many bytes the value takes, then the value itself.
                                var tempOperationNumLength = "00" + DataConvertUtil.Int32ToDoubleStr(tempOperationNumStr.Length / 2, 2) + tempOperationNumStr;
                                // If the stored PTTID is null, "0000" is parsed instead, so this
                                // field becomes zero rather than throwing.
                                string tempPTTID = DataConvertUtil.Int32ToDoubleStr(int.Parse(taskmgt.PTTID ?? "0000"), 4);
                                string tempExcuteDeviceID = "0100";
                                string tempH = DataConvertUtil.ASCIItoHEX("BDTP");
                                string tempOrderTypeLength = DataConvertUtil.Int32ToDoubleStr(19, 4);
                                // long.Parse turns the serial number text into a number before it
                                // is written. Text with non-digit characters throws and ends in
                                // the catch below.
                                string tempSerialNumber = DataConvertUtil.LongToDoubleStr(long.Parse(taskSerialNumber ?? "00"), 2);

                                // The frame is hex text. It starts with the header that ASCIItoHEX
                                // produces from "BDTP", followed by the literal fields and
                                // tempOrderTypeLength. Then come the PTTID field, the
                                // execute-device field from the literal "0100", the
                                // operation-number field and the serial-number field, in that
                                // order.
                                string tempStr = $"{tempH}0001{tempOrderTypeLength}0001{tempPTTID}{DataConvertUtil.Int32ToDoubleStr(int.Parse(tempExcuteDeviceID), 4)}F6{tempOperationNumLength}0104{tempSerialNumber}0201FF";

                                // The CRC is computed over tempStr.Length / 2 bytes, because every
                                // byte is two hex characters. "FF" is appended after the CRC, and
                                // the frame is padded with 'F' to 256 characters, which is 128
                                // bytes.
                                RendarenService.SendData((tempStr + CRCUtil.CalculateCRC16_BigEndian(tempStr, (short)(tempStr.Length / 2), 2) + "FF").PadRight(256, 'F'), spec);
                                SysLogSer.Info("TaskResponseCodeOperationNumber", tempOperationNum.ToString());
                            }
                        }

                    }

                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This is the same state machine as ShowReadProgress, used for cancelling. The list is
        /// refreshed through a RefreshTask dispatch instead of OnRefresh.
        /// </summary>
        private async Task ShowCancelProgress(string status, int p, int t, int operationId)
        {
            switch (status)
            {


                // Success mirrors the publish case, except that the message is the close text and
                // the task goes to OnDisposeData2.
                case "Success":

                    await InvokeAsync(() =>
                    {
                        progDlg = false;
                        StateHasChanged();
                    });

                    isOpenWait = false;
                    isShowSuccessMgt = false;
                    // 取消等待
                    await ShowMsgInfo(T("关闭成功"), AlertTypes.Success);

                    var obj = RendarenHelper.Comm.SpecListening.C3_Table["C3_TaskMgtDisposeData"] as C3_TaskMgt;
                    if (obj == null)
                    {
                        RendarenHelper.Comm.SpecListening.C3_Table2.TryGetValue("C3_TaskMgtDisposeData", out var b);
                        obj = b as C3_TaskMgt;
                    }
                    TaskMgtSer.OnDisposeData2(obj);
                    await Task.Delay(200);
                    await OnSaveSysLog(obj, "任务进度", "关闭成功");
                    await OnResponseCode(obj);
                    // This page is not reloaded here. A RefreshTask message is dispatched through
                    // DispatchService instead.
                    DispatchService.Dispatch(new DispatchEntry<VMMsgData>
                    {
                        Entry = new VMMsgData(MsgType.RefreshTask)
                    });


                    break;
                case "Fail":

                    isOpenWait = true;
                    await Task.Run(() => PublishTaskStatusInform("关闭成功", "关闭失败"));


                    break;
                case "Progress":
                    if (p > 0)
                    {
                        Progress = Math.Ceiling(Math.Round((double)p / t * 100));
                        await InvokeAsync(() =>
                        {
                            StateHasChanged();
                        });
                    }
                    break;
                case "ReturnStatus":

                    isOpenWait = false;

                    isShowSuccessMgt = false;
                    try
                    {
                        _cancellationTokenSource?.Cancel();
                    }
                    catch (Exception)
                    {

                    }
                    var taskdata1 = RendarenHelper.Comm.SpecListening.C3_Table["C3_TaskMgtDisposeData"] as C3_TaskMgt;
                    if (taskdata1 == null)
                    {
                        RendarenHelper.Comm.SpecListening.C3_Table2.TryGetValue("C3_TaskMgtDisposeData", out var b);
                        taskdata1 = b as C3_TaskMgt;
                    }

                    await OnSaveSysLog(taskdata1, "任务进度");


                    await OnResponseCode(taskdata1);

                    DispatchService.Dispatch(new DispatchEntry<VMMsgData>
                    {
                        Entry = new VMMsgData(MsgType.RefreshTask)
                    });
                        break;
                default:
                    break;
            }
        }

        public async Task PublishTaskStatusInform(string successMsg = "发布成功", string failMsg = "发布失败")
        {
            // waitTime sets both the length of the progress ramp and the timeout. PublishFailTime
            // counts the passes, one per second.
            int waitTime = 5;
            int PublishFailTime = 0;
            // The loop runs only while isOpenWait is true. The Fail callback sets it to true. The
            // Success and ReturnStatus callbacks set it back to false, which ends the wait early.
            while (isOpenWait)
            {
                // When the wait runs out, the boot-up flag is set, a failure entry is written
                // through OnDisposeData3, the dialog is closed and the list is reloaded.
                if (PublishFailTime > waitTime)
                {
                    RendarenHelper.Comm.SpecListening.isModelBootUp = true;
                    var tempObj = $"{T("任务名称")}【task.TaskName】，{T("执行设备名称")}：task.ExecEquipmentName，{T("PTTID")}：task.PTTID，{T("进度")}：{T(failMsg)}";
                    TaskMgtSer.OnDisposeData3(T("任务进度"), tempObj);

                    await Task.Delay(200);

                    await ShowMsgInfo(T(failMsg), AlertTypes.Error);
                    await InvokeAsync(() =>
                    {
                        progDlg = false;
                        StateHasChanged();
                    });
                    await OnRefresh();
                    return;
                }
                else
                {
                    if (_cancellationTokenSource != null)
                    {
                        // ReturnStatus calls Cancel on this source. That is how a reply from the
                        // device stops the timeout loop before the failure branch is reached.
                        if (_cancellationTokenSource.Token.IsCancellationRequested)
                        {
                            RendarenHelper.Comm.SpecListening.isModelBootUp = true;
                            var tempObj = $"{T("任务名称")}【task.TaskName】，{T("执行设备名称")}：task.ExecEquipmentName，{T("PTTID")}：task.PTTID，{T("进度")}：{T(failMsg)}";
                            TaskMgtSer.OnDisposeData3(T("任务进度"), tempObj);
                            await InvokeAsync(() =>
                            {
                                progDlg = false;
                                StateHasChanged();
                            });
                            await Task.Delay(200);
                            await OnRefresh();
                            return;
                        }
                        else
                        {
                            // While waiting for the device's answer the bar moves from 80 toward
                            // 100 in steps of 20 / waitTime. With waitTime = 5 the ticks show 80,
                            // 84, 88, 92, 96 and 100, one second apart. The seventh pass sees
                            // PublishFailTime = 6 > 5 and reports failure, so the wait lasts about
                            // six seconds.
                            await ShowReadProgress("Progress", (int)(80 + (20.0 / waitTime) * PublishFailTime), 100, 1);
                            PublishFailTime += 1;
                            await Task.Delay(1000);
                        }
                    }
                    else
                    {
                        // There is no token source only before any port has opened. In that case
                        // the loop ends only by timeout or by isOpenWait being cleared.
                        await ShowReadProgress("Progress", (int)(80 + (20.0 / waitTime) * PublishFailTime), 100, 1);
                        PublishFailTime += 1;
                        await Task.Delay(1000);
                    }
                }
            }
            // The success message here depends on the flags set by the callbacks. The publish Fail
            // path sets isShowSuccessMgt to true. The cancel Fail path leaves it as the last
            // callback set it.
            if (isShowSuccessMgt)
            {
                RendarenHelper.Comm.SpecListening.isModelBootUp = true;
                await ShowMsgInfo(T(successMsg), AlertTypes.Success);
                await InvokeAsync(() =>
                {
                    progDlg = false;
                    StateHasChanged();
                });
            }
        }
        private async Task OnSaveSysLog(C3_TaskMgt item, string titleStr, string taskProgressStr = "")
        {
            // The task is matched by serial number in dataAllList. A task that is missing from
            // dataAllList, or has no matching serial number, writes no log.
            var task = dataAllList.FirstOrDefault(it => it.SerialNumber == item.SerialNumber);
            if (task != null)
            {
                if (!string.IsNullOrEmpty(taskProgressStr))
                {
                    // An explicit progress text logs the line every time and leaves the stored
                    // task unchanged.
                    SysLogSer.Info(T(titleStr), $"{T("任务名称")}【{task.TaskName}】，{T("执行设备名称")}：{task.ExecEquipmentName}，{T("PTTID")}：{task.PTTID}，{T("进度")}：{T(taskProgressStr)}");

                }
                else
                {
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
                    else
                    {
                        // For a null progress, ToString gives an empty string, so the log shows an
                        // empty progress.
                        taskProgressStr = item.TaskProjgress.ToString();
                    }
                    // Progress is saved and logged only when it differs from the stored value, so
                    // repeated status replies do not create duplicate log lines.
                    if (item.TaskProjgress != task.TaskProjgress)
                    {
                        // The match from dataAllList takes the new progress and is saved. Its
                        // other fields are as they were at the last load of dataAllList.
                        task.TaskProjgress = item.TaskProjgress;
                        TaskMgtSer.OnSave(task);
                        await Task.Delay(200);
                        SysLogSer.Info(T(titleStr), $"{T("任务名称")}【{task.TaskName}】，{T("执行设备名称")}：{task.ExecEquipmentName}，{T("PTTID")}：{task.PTTID}，{T("进度")}：{T(taskProgressStr)}");
                    }

                }


            }
            await Task.CompletedTask;
        }
        public void OnCheckBoxChange(bool e, int Id)
        {
            if (e)
            {
                // Checking an id twice does not add a duplicate, and unchecking an id that is
                // absent does nothing.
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
        /// <summary>
        /// 导出Excel
        /// </summary>
        public async Task<bool> OnExport()
        {
            // Exports the whole unfiltered list, not the search result or the current page. Any
            // exception returns false without a message.
            try
            {
                var data = TaskMgtSer.GetList();
                dataAllList = data.ToList();

                if (data != null && data.Count > 0)
                {
                    // This uses the same ordering as the on-screen list, so the sheet rows match
                    // the table order.
                    var tempData = data.OrderByDescending(it => it.OpetationTime).ThenBy(it => it.SerialNumber).ThenByDescending(it => it.Id).ToList();
                    // Each task becomes an ExpandoObject used as a dictionary. Its keys become the
                    // header row, because SaveAs is called with printHeader true, in the order
                    // they are set here.
                    List<dynamic> ExportData = tempData.Select(item => new ExpandoObject() as IDictionary<string, object>).Select((item, index) =>
                    {
                        item["TaskName"] = tempData[index].TaskName;
                        item["Description"] = tempData[index].Description;
                        item["SerialNumber"] = tempData[index].SerialNumber;
                        item["PTTID"] = tempData[index].PTTID;
                        item["StartTime"] = tempData[index].StartTimeStr;
                        item["EndTime"] = tempData[index].EndTimeStr;
                        // Progress is written as translated text from GetTaskStatusStr. OnImport
                        // reads no progress from a sheet.
                        item["Progress"] = T(GetTaskStatusStr(tempData[index].TaskProjgress));
                        return (dynamic)item;
                    }).ToList();


                    // 存储路径
                    string tempSaveFileName = DateTime.Now.ToString("yyyyMMddHHmmssffff") + "TaskExportFile.xlsx";

                    // The suggested file name starts with a timestamp down to ten-thousandths of a
                    // second. An empty or null path from the save dialog ends the export with
                    // false and no message.
                    var fileName = await FileService.SaveExcelFile(tempSaveFileName);

                    if (string.IsNullOrEmpty(fileName))
                    {
                        return false;
                    }

                    // Any file at the chosen path is deleted first, so SaveAs writes a fresh
                    // workbook there.
                    if (File.Exists(fileName))
                    {
                        File.Delete(fileName);
                    }


                    // TableStyles None and AutoFilter false write a plain sheet named Sheet1,
                    // without table styling or filter buttons.
                    MiniExcel.SaveAs(Path.Combine(fileName),
                        ExportData,
                        true,
                        "Sheet1",
                        ExcelType.UNKNOWN,
                        new MiniExcelLibs.OpenXml.OpenXmlConfiguration()
                        {
                            TableStyles = MiniExcelLibs.OpenXml.TableStyles.None,
                            AutoFilter = false
                        }
                    );




                    // A successful export also runs OnRefresh, which clears the ticked rows.
                    await OnRefresh();
                    return true;
                }
                else
                {
                    await ShowMsgInfo(T("无数据"), AlertTypes.Error);
                }
                await OnRefresh();
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private async Task OnImportConfirm()
        {
            // The answer to the prompt decides between replacing the list and appending to it.
            // Declining still imports, as an append.
            var isClearData = await PopupService.ConfirmAsync(T("数据清理"), T("确定要清空列表吗？"), AlertTypes.None);
            await OnImport(isClearData);
        }

        /// <summary>
        /// Reads TaskMgtDto rows, keeps those that pass the checks in the loop, and saves them as
        /// new tasks with no serial number and no progress. Each new task therefore starts in the
        /// state where Edit is enabled. isClearData decides whether existing tasks are removed
        /// first.
        /// </summary>
        public async Task<bool> OnImport(bool isClearData = false)
        {
            try
            {
                var fileName = await FileService.SelectExcelFile();
                if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
                {
                    await ShowMsgInfo(T("请选择有效的Excel文件"), AlertTypes.Error);
                    return false;
                }

                // Every row of the first sheet is read into memory before any check runs.
                var data = MiniExcel.Query<TaskMgtDto>(fileName).ToList();
                int maxOperationId = 1;
                var nowdata = DateTime.Now.Date;
                string nowdataStr = nowdata.ToString("yyMMdd");
                var taskDatas = TaskMgtSer.GetList();

                var deviceList = CommGroupSer.GetList();
                GroupSer.GetList();
                // TaskSerialNumber entries are the ones Connect logs when it assigns a serial
                // number on first publish.
                var sysLogData = SysLogSer.GetList().Where(it => it.ItemType == "TaskSerialNumber").ToList();
                if (!isClearData)
                {
                    if (taskDatas.Count > 0)
                    {
                        try
                        {
                            // This is the same today-counter scan as in OnAdd, but without the
                            // length guard. A short or empty serial number throws, and the catch
                            // leaves maxOperationId at 1.
                            var tempSerialNumberList = taskDatas.Where(it => it.SerialNumber.Remove(it.SerialNumber.Length - 4, 4) == nowdataStr)
                                                          .Select(it => int.Parse((it.SerialNumber ?? "0000").Substring(it.SerialNumber.Length - 4, 4)))
                                                          .ToList();
                            if (tempSerialNumberList != null && tempSerialNumberList.Count > 0)
                            {
                                maxOperationId = tempSerialNumberList.Max() + 1;
                            }
                        }
                        catch
                        {

                        }
                    }
                    else
                    {
                        // When the table holds no tasks, the counter is taken from the logged
                        // TaskSerialNumber entries instead.
                        if (sysLogData.Count > 0)
                        {
                            try
                            {
                                var tempSerialNumberList = sysLogData.Where(it => !string.IsNullOrEmpty(it.ItemDesciption) && it.ItemDesciption.Remove(it.ItemDesciption.Length - 4, 4) == nowdataStr)
                                                              .Select(it => int.Parse((it.ItemDesciption ?? "0000").Substring(it.ItemDesciption.Length - 4, 4)))
                                                              .ToList();
                                if (tempSerialNumberList != null && tempSerialNumberList.Count > 0)
                                {
                                    maxOperationId = tempSerialNumberList.Max() + 1;
                                }
                            }
                            catch
                            {

                            }
                        }
                    }
                }


                List<C3_TaskMgt> insertData = new List<C3_TaskMgt>();

                // Rows are checked in this order: both dates parse, the end is not before the
                // start, a name is present, the serial number has 10 characters, the PTTID has 4,
                // the name survives the character filter, and the PTTID belongs to a known device.
                // A row that fails any check is skipped without a message.
                foreach (var row in data)
                {
                    // Cells go through ToString and TryParse, so a row whose date cells cannot be
                    // parsed is skipped rather than failing the whole import.
                    var validStartTime = DateTime.TryParse(row.StartTime.ToString(), out var tempStartDate);
                    var validEndTime = DateTime.TryParse(row.EndTime.ToString(), out var tempEndDate);
                    if (validStartTime && validEndTime)
                    {
                        // Equal start and end times pass. Only an end strictly before the start
                        // drops the row.
                        if (tempEndDate < tempStartDate)
                        {
                            continue;
                        }
                        if (string.IsNullOrEmpty(row.TaskName))
                        {
                            continue;
                        }
                        // A row is kept only if its serial number is exactly 10 characters and its
                        // PTTID exactly 4. The serial number from the sheet is not stored on the
                        // new task.
                        if ((row.SerialNumber ?? "").Length != 10)
                        {
                            continue;
                        }
                        if ((row.PTTID ?? "").Length != 4)
                        {
                            continue;
                        }
                        // Only characters up to 127 are kept, and the name is cut to 14
                        // characters. A name made entirely of other characters ends up empty and
                        // is skipped.
                        var tempTaskName = new string(row.TaskName.Where(c => c <= 127).ToArray());
                        // For example, "Pump check 任务 01" keeps "Pump check  01", which is 14
                        // characters, so nothing is cut. A 20-character ASCII name keeps its first
                        // 14.
                        if (tempTaskName.Length > 14)
                        {
                            tempTaskName = tempTaskName.Substring(0, 14);
                        }
                        if (string.IsNullOrEmpty(tempTaskName))
                        {
                            continue;
                        }
                        string tempDescription = string.Empty;
                        if (!string.IsNullOrEmpty(row.Description))
                        {
                            // The description gets the same filter, cut to 85 characters. It may
                            // end up empty.
                            tempDescription = new string(row.Description.Where(c => c <= 127).ToArray());
                            if (tempDescription.Length > 85)
                            {
                                tempDescription = tempDescription.Substring(0, 85);
                            }
                        }


                        // Matching is exact string equality, so "0012" and "12" are different
                        // PTTIDs.
                        var checkPttID = deviceList.Select(d => d.PTTID).ToHashSet();
                        // Only rows whose PTTID matches a known device are imported. The device
                        // name is copied from that device.
                        if (!string.IsNullOrEmpty(row.PTTID) && checkPttID.Contains(row.PTTID))
                        {
                            // When several devices share the PTTID, the first one gives the name.
                            var devName = deviceList.FirstOrDefault(it => it.PTTID == row.PTTID).EquipmentName;

                            insertData.Add(new C3_TaskMgt()
                            {
                                TaskName = tempTaskName,
                                Description = tempDescription,
                                PTTID = row.PTTID,
                                ExecEquipmentName = devName,
                                StartTime = tempStartDate,
                                EndTime = tempEndDate,
                            });
                            maxOperationId += 1;
                        }

                    }




                }

                // When no row was kept, the import stops here with a message and returns false.
                if (insertData.Count == 0)
                {

                    await ShowMsgInfo(T("无有效数据导入"), AlertTypes.Error);
                    return false;
                }
                // Existing tasks are deleted only after at least one valid row was found, so an
                // import with no usable rows leaves the list as it was.
                if (isClearData)
                {
                    TaskMgtSer.Delete();
                }


                // The import counts as successful only when the batch save reports more than zero
                // rows.
                if (TaskMgtSer.OnBatchSave(insertData) > 0)
                {
                    await ShowMsgInfo(T("导入成功"), AlertTypes.Success);
                    await OnRefresh();
                    return true;

                }
                else
                {
                    await ShowMsgInfo(T("导入失败"), AlertTypes.Error);
                    return false;
                }

            }
            catch (Exception)
            {
                await ShowMsgInfo(T("导入失败"), AlertTypes.Error);
                return false;
            }
        }

        /// <summary>
        /// Same mapping as the progress cell in BuildTaskRow, but without translation. OnExport
        /// passes the result through T.
        /// </summary>
        private static string GetTaskStatusStr(TaskProgressEnum? item)
        {
            var tempHandleType = string.Empty;
            if (item == TaskProgressEnum.Received)
            {
                tempHandleType = "Received";
            }
            else if (item == TaskProgressEnum.Accepted)
            {
                tempHandleType = "Accepted";
            }
            else if (item == TaskProgressEnum.Completed)
            {
                tempHandleType = "Completed";
            }
            else if (item == TaskProgressEnum.Cancelled)
            {
                tempHandleType = "Cancelled";
            }
            else if (item == TaskProgressEnum.Rejected)
            {
                tempHandleType = "Rejected";
            }
            else
            {
                // For a null progress this returns an empty string, because a null nullable value
                // formats as empty.
                tempHandleType = item.ToString();
            }

            return tempHandleType;
        }

        public async Task ShowMsgInfo(string content, AlertTypes type, int timeout = 1000, bool closeable = true)
        {
            // These are queued snackbars. The default timeout is 1000 ms, and messages can be
            // closed by the user.
            await PopupService.EnqueueSnackbarAsync(content, type, closeable, timeout);
        }
    }
}
