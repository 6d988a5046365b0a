#pragma warning disable 1591

namespace WorkOrder.Pages.C3
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Components;
    using System.Net.Http;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.AspNetCore.Components.Web;
    using static Microsoft.AspNetCore.Components.Web.RenderMode;
    using Microsoft.AspNetCore.Components.Web.Virtualization;
    using Microsoft.JSInterop;
    using RendarenHelper;
    using Mxl.Blazor;
    using Mxl.Web;
    using WorkOrder;
    using WorkOrder.Shared;
    using BlazorComponent;
    using BlazorComponent.Web;
    using Mxl.Blazor.Presets;
    using Mxl.Web.Components;
    using WorkOrder.Model.Spec;

    [global::Microsoft.AspNetCore.Components.RouteAttribute("/C3/TaskMgtTemplateAdd")]
    [global::Microsoft.AspNetCore.Components.RouteAttribute("/C3/TaskMgtTemplateAdd/{Id:int}")]
    public class TaskMgtTemplateAdd : Mxl.Web.Global.ProComponentBase
    {
        #pragma warning disable 1998
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<Mxl.Blazor.Presets.PModal>(0);
            __builder.AddComponentParameter(1, "Title", (
                              T("任务模板管理")
            ));
            __builder.AddComponentParameter(2, "Persistent", (
                                                                       true
            ));
            __builder.AddComponentParameter(3, "OnSave", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Mxl.Blazor.Presets.ModalActionEventArgs>(this, new System.Func<System.Threading.Tasks.Task>(
                                                                                                OnSave
            )));
            __builder.AddComponentParameter(4, "CancelText", (
                               T("Cancel")
            ));
            __builder.AddComponentParameter(5, "SaveText", (
                                                     T("Save")
            ));
            __builder.AddComponentParameter(6, "OnCancel", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Mxl.Blazor.Presets.ModalActionEventArgs>(this, new System.Func<System.Threading.Tasks.Task>(
                                                                                      OnCancel
            )));
            __builder.AddComponentParameter(7, "MaxWidth", (
                                                                               (StringNumber)800
            ));
            __builder.AddComponentParameter(8, "Value", (
                   dialog
            ));
            __builder.AddComponentParameter(9, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => dialog = __value, 
                   dialog
            )));
            __builder.AddAttribute(10, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<Mxl.Web.Components.MxCard>(11);
                __builder2.AddComponentParameter(12, "Width", (
                   (StringNumber)500
                ));
                __builder2.AddAttribute(13, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<Mxl.Web.Components.MxRow>(14);
                    __builder3.AddComponentParameter(15, "Align", (
                     (StringEnum<AlignTypes>)AlignTypes.Center
                    ));
                    __builder3.AddAttribute(16, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<Mxl.Web.Components.MxCol>(17);
                        __builder4.AddComponentParameter(18, "Md", (
                     (StringNumber)4
                        ));
                        __builder4.AddComponentParameter(19, "Sm", (
                                  (StringNumber)6
                        ));
                        __builder4.AddAttribute(20, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<Mxl.Web.Components.MxSubheader>(21);
                            __builder5.AddComponentParameter(22, "Style", "justify-content: flex-end;white-space:nowrap");
                            __builder5.AddAttribute(23, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.AddContent(24, T("任务名称"));
                            }
                            ));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(25, "\r\n                ");
                        __builder4.OpenComponent<Mxl.Web.Components.MxCol>(26);
                        __builder4.AddComponentParameter(27, "Md", (
                     (StringNumber)8
                        ));
                        __builder4.AddComponentParameter(28, "Sm", (
                                  (StringNumber)6
                        ));
                        __builder4.AddAttribute(29, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<Mxl.Web.Components.MxSubheader>(30);
                            __builder5.AddComponentParameter(31, "Style", "overflow:visible");
                            __builder5.AddAttribute(32, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.OpenComponent<Mxl.Web.Components.MxTextField<string>>(33);
                                __builder6.AddComponentParameter(34, "Label", "");
                                __builder6.AddComponentParameter(35, "Type", "string");
                                __builder6.AddComponentParameter(36, "OnInput", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, 
                                                                                                             e => OnTaskNameValidate(e, FormObj)
                                ));
                                __builder6.AddComponentParameter(37, "Dense", 
                                             true
                                );
                                __builder6.AddComponentParameter(38, "SingleLine", 
                                                                        true
                                );
                                __builder6.AddComponentParameter(39, "Outlined", 
                                                                                                 true
                                );
                                __builder6.AddComponentParameter(40, "Style", "max-width:150px;min-width:150px;");
                                __builder6.AddComponentParameter(41, "Value", 
                                                                                                                                             FormObj.TaskName
                                );
                                __builder6.AddComponentParameter(42, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => FormObj.TaskName = __value, 
                                                                                                                                      FormObj.TaskName
                                )));
                                __builder6.AddComponentParameter(43, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<System.String>>)(() => 
                                                                                                                                                                            FormObj.TaskName
                                ));
                                __builder6.CloseComponent();
                            }
                            ));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(44, " \r\n             ");
                    __builder3.OpenComponent<Mxl.Web.Components.MxRow>(45);
                    __builder3.AddComponentParameter(46, "Align", (
                     (StringEnum<AlignTypes>)AlignTypes.Center
                    ));
                    __builder3.AddAttribute(47, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<Mxl.Web.Components.MxCol>(48);
                        __builder4.AddComponentParameter(49, "Md", (
                    (StringNumber)4
                        ));
                        __builder4.AddComponentParameter(50, "Sm", (
                             (StringNumber)6
                        ));
                        __builder4.AddAttribute(51, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<Mxl.Web.Components.MxSubheader>(52);
                            __builder5.AddComponentParameter(53, "Style", "justify-content: flex-end;white-space:nowrap");
                            __builder5.AddAttribute(54, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.AddContent(55, T("任务详情"));
                            }
                            ));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(56, "\r\n                ");
                        __builder4.OpenComponent<Mxl.Web.Components.MxCol>(57);
                        __builder4.AddComponentParameter(58, "Md", (
                     (StringNumber)8
                        ));
                        __builder4.AddComponentParameter(59, "Sm", (
                                  (StringNumber)6
                        ));
                        __builder4.AddAttribute(60, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<Mxl.Web.Components.MxSubheader>(61);
                            __builder5.AddComponentParameter(62, "Style", "overflow:visible");
                            __builder5.AddAttribute(63, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.OpenComponent<Mxl.Web.Components.MxInput<string>>(64);
                                __builder6.AddComponentParameter(65, "Label", "");
                                __builder6.AddComponentParameter(66, "Type", "string");
                                __builder6.AddComponentParameter(67, "OnInput", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, 
                                                                                                             e => OnTaskDescriptionValidate(e, FormObj)
                                ));
                                __builder6.AddComponentParameter(68, "Dense", 
                                             true
                                );
                                __builder6.AddComponentParameter(69, "Outlined", 
                                                              true
                                );
                                __builder6.AddComponentParameter(70, "Style", "width:300px; min-width:200px; max-width:500px; ");
                                __builder6.AddComponentParameter(71, "Value", 
                                                                                                                                   FormObj.Description
                                );
                                __builder6.AddComponentParameter(72, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => FormObj.Description = __value, 
                                                                                                                                                             FormObj.Description
                                )));
                                __builder6.AddComponentParameter(73, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<System.String>>)(() => 
                                                                                                                                                                                                   FormObj.Description
                                ));
                                __builder6.CloseComponent();
                            }
                            ));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
        }
        #pragma warning restore 1998
      
    [Parameter]public int Id{get;set;}
    bool dialog=false;
    [Parameter]
    public EventCallback OnSaveSuccess { get; set; }
    public C3_TaskMgtTemplate FormObj { get; set; } = new C3_TaskMgtTemplate();
    public void ShowAddForm()
    {
        dialog=true;
        FormObj=new C3_TaskMgtTemplate();
        var rows= TemplateTaskMgtSer.GetList();
        var nextprio=rows.Count>0?rows.Max(it=>it.Priority):0;
        if(Id!=0)
        {
        FormObj=TemplateTaskMgtSer.GetItem(Id);
        }
        if(Id==0) FormObj.Priority=nextprio+1;
        InvokeAsync(StateHasChanged);
    }

    async Task OnCancel()
    {
        dialog=false;
        await OnSaveSuccess.InvokeAsync();
    }
    async Task<bool> OnSave()
    {
        
        if(string.IsNullOrEmpty(FormObj.TaskName))
        {
            await ShowMsgInfo(T("任务名称")+T("不能为空"),AlertTypes.Error);
            return false;
        }
        if(string.IsNullOrEmpty(FormObj.Description))
        {
            await ShowMsgInfo(T("任务内容")+T("不能为空"),AlertTypes.Error);
            return false;
        }
        if(WorkOrder.Utils.DataConvertUtil.StringToUTF8(FormObj.TaskName).Length>14)
        {
            await ShowMsgInfo(T("任务名称")+T("最多只能输入14个字符"),AlertTypes.Error);
            return false;
        }
        if(WorkOrder.Utils.DataConvertUtil.StringToUTF8(FormObj.Description).Length>85)
        {
            await ShowMsgInfo(T("任务内容")+T("最多只能输入85个字符"),AlertTypes.Error);
            return false;
        }
        var isOk=TemplateTaskMgtSer.OnSave(FormObj);
        if(isOk){
            await ShowMsgInfo(T("保存成功"),AlertTypes.Success);
            dialog=false;
        }
        else{
            await ShowMsgInfo(T("保存失败"),AlertTypes.Error);
        }
        await OnSaveSuccess.InvokeAsync();
        await Task.CompletedTask;
        return true;
    }
    private void OnTaskNameValidate(string value,C3_TaskMgtTemplate item)
    {
        if (string.IsNullOrEmpty(value))
        {
            item.TaskName="";
            return;
        }
        char[] filteredCharArray = value.Where(c => c <= 127).ToArray();
        item.TaskName=new string(filteredCharArray);
    }
    private void OnTaskDescriptionValidate(string value,C3_TaskMgtTemplate item)
    {
        if (string.IsNullOrEmpty(value))
        {
            item.Description="";
            return;
        }
        char[] filteredCharArray = value.Where(c => c <= 127).ToArray();
        item.Description=new string(filteredCharArray);
    }
    public async Task ShowMsgInfo(string content, AlertTypes type, int timeout = 1000, bool closeable = true)
    {
        await PopupService.EnqueueSnackbarAsync(content, type, closeable, timeout);
    }
    [Inject] private WorkOrder.Services.ManualValidationService ValidationSer { get; set; }
    [Inject] private WorkOrder.Services.GroupServices GroupSer { get; set; }
    [Inject] private WorkOrder.Services.SystemLogServices SysLogSer { get; set; }
    [Inject] private WorkOrder.Services.CommGroupServices CommGroupSer { get; set; }
    [Inject] private WorkOrder.Services.PasswordServices PwdSer { get; set; }
    [Inject] private WorkOrder.Services.TemplateTaskMgtServices TemplateTaskMgtSer { get; set; }
    [Inject] private WorkOrder.Services.TaskMgtServices TaskMgtSer { get; set; }
    [Inject] private WorkOrder.Services.UserService UserSer { get; set; }
    [Inject] private WorkOrder.Services.AvaloniaFileService FileService { get; set; }
    [Inject] private IPopupService PopupService { get; set; }
    [Inject] private Mxl.Web.Services.IDispatchService<WorkOrder.Model.VM.VMMsgData> DispatchService { get; set; }
    [Inject] private NavigationManager NavMan { get; set; }
    [Inject] private WorkOrder.Services.ISessionStorageService SessionStorageSer { get; set; }
    [Inject] private WorkOrder.Services.ILocalStorageService LocalStorageSer { get; set; }

    }
}
#pragma warning restore 1591
