/*
 * Shows a password login dialog and, when the password matches, records the session and moves to
 * the device's info page. A parent calls ShowDlg first: it opens the modal, can set the port and
 * spec, clears earlier input and errors, and loads the stored password under the key "C3", saving
 * a built-in default if none is stored. OK or Enter runs OnSave, which checks the input and, on a
 * match, runs HandleOK. HandleOK writes the session flags, navigates, dispatches a login-success
 * message and closes the dialog. The modal's delete button resets the stored password after the
 * user confirms.
 */
using System.Threading.Tasks;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Mxl.Web.Global;
using Mxl.Web.Components;
using Mxl.Web.Services;
using WorkOrder.Model.VM;
using RendarenHelper.Comm;
using WorkOrder.Services;
using Mxl.Blazor;
using Mxl.Blazor.Presets;
using WorkOrder.Utils;
using BlazorComponent;
using MiniExcelLibs.OpenXml;
using System.Text.Json.Nodes;

namespace WorkOrder.Shared;

public class ConnectDevice2 : ProComponentBase
{
    private SpecListening serial;

    /// <summary>
    /// Bound two-way to the modal's Value, so setting it to false closes the dialog and the modal's
    /// own close writes back here.
    /// </summary>
    public bool dialog { get; set; }
    public bool showPassword { get; set; } = false;
    public string Com { get; set; }
    /// <summary>
    /// Used as both the session "Spec" value and the first path segment of the navigation target:
    /// Spec "C3" navigates to "/C3/Info".
    /// </summary>
    private string Spec { get; set; } = "C3";

    private bool ShowPg { get; set; }
    private string ProgressTip { get; set; }
    /// <summary>
    /// Rebuilt on every ShowDlg call; each rule returns true, or the message to show when the check
    /// fails.
    /// </summary>
    private IEnumerable<Func<string, StringBoolean>> Rules { get; set; }

    /// <summary>
    /// Bound to the password input; ShowDlg clears it and a wrong password clears it again.
    /// </summary>
    public string inputPwdstr = string.Empty;

    private double Progress { get; set; }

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
    [Inject] NavigationManager NavMan { get; set; }

    [Inject]
    private ISessionStorageService SessionStorageSer { get; set; }

    [Inject]
    private ILocalStorageService LocalStorageSer { get; set; }

    /// <summary>
    /// The password the input is compared with; ShowDlg replaces it from PwdSer and a confirmed
    /// reset reloads it.
    /// </summary>
    private string passwordStr="12345678";

    private IList<VMItem> comList = new List<VMItem>();

    /// <summary>
    /// Sequence numbers passed to the builder must stay constant between renders so Blazor can diff
    /// the tree, so keep them when editing the markup.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.AddMarkupContent(0, "<style>\r\n    .m-messages__message\r\n    {\r\n    font-size:14px !important;\r\n    line-height:20px;\r\n    }\r\n</style>\r\n\r\n");
        __builder.OpenComponent<PageTitle>(1);
        __builder.AddAttribute(2, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.AddMarkupContent(3, "直接输入密码登录");
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(4, "\r\n");
        __builder.OpenComponent<MxRow>(5);
        __builder.AddComponentParameter(6, "Justify", (StringEnum<JustifyTypes>)JustifyTypes.Center);
        __builder.AddAttribute(7, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<PModal>(8);
            __builder2.AddComponentParameter(9, "Title", T("登录"));
            __builder2.AddComponentParameter(10, "Persistent", true);
            // OK and the input's Enter key both route to OnSave, so the two paths validate the
            // same way.
            __builder2.AddComponentParameter(11, "OnSave", EventCallback.Factory.Create<ModalActionEventArgs>(this, OnSave));
            __builder2.AddComponentParameter(12, "CancelText", T("Cancel"));
            __builder2.AddComponentParameter(13, "SaveText", T("OK"));
            __builder2.AddComponentParameter(14, "OnCancel", EventCallback.Factory.Create<ModalActionEventArgs>(this, OnCancel));
            __builder2.AddComponentParameter(15, "MaxWidth", (StringNumber)450);
            __builder2.AddComponentParameter(16, "DeleteText", T("重置密码"));
            // The modal's delete button is relabelled as a password reset and opens a confirmation
            // through ShowConfirm.
            __builder2.AddComponentParameter(17, "OnDelete", EventCallback.Factory.Create<ModalActionEventArgs>(this, ShowConfirm));
            __builder2.AddComponentParameter(18, "Value", dialog);
            __builder2.AddComponentParameter(19, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool __value) => { dialog = __value; }));
            __builder2.AddAttribute(20, "ChildContent", (RenderFragment)(__builder3 =>
            {
                __builder3.OpenComponent<MxContainer>(21);
                __builder3.AddAttribute(22, "ChildContent", (RenderFragment)(__builder4 =>
                {
                    __builder4.OpenComponent<MxRow>(23);
                    __builder4.AddComponentParameter(24, "Class", "mt-5");
                    __builder4.AddAttribute(25, "ChildContent", (RenderFragment)(__builder5 =>
                    {
                        __builder5.OpenComponent<MxCol>(26);
                        __builder5.AddComponentParameter(27, "Sm", (StringNumber)12);
                        __builder5.AddComponentParameter(28, "Md", (StringNumber)8);
                        __builder5.AddAttribute(29, "ChildContent", (RenderFragment)(__builder6 =>
                        {
                            __builder6.OpenComponent<MxInput<string>>(30);
                            // The eye icon in the append slot flips showPassword, which switches
                            // the input between plain text and masked entry.
                            __builder6.AddComponentParameter(31, "Type", showPassword ? "text" : "password");
                            __builder6.AddComponentParameter(32, "Label", T("密码"));
                            __builder6.AddComponentParameter(33, "Dense", true);
                            __builder6.AddComponentParameter(34, "SingleLine", true);
                            __builder6.AddComponentParameter(35, "Placeholder", T("请输入密码"));
                            __builder6.AddComponentParameter(36, "FullWidth", true);
                            __builder6.AddComponentParameter(37, "OnEnter", EventCallback.Factory.Create(this, OnSave));
                            // The error key "inputLoginPwdstr" must match the key OnSave uses with
                            // AddError, or errors will not mark the input or fill the label below.
                            __builder6.AddComponentParameter(38, "Error", ValidationSer.HasErrors("inputLoginPwdstr"));
                            __builder6.AddComponentParameter(39, "OnAppendClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { showPassword = !showPassword; }));
                            __builder6.AddComponentParameter(40, "AppendIcon", showPassword ? "iconfont mx-eye-fill" : "iconfont mx-eyeslash-fill");
                            __builder6.AddComponentParameter(41, "Outlined", true);
                            __builder6.AddComponentParameter(42, "Style", "max-width:350px;min-width:350px;");
                            __builder6.AddComponentParameter(43, "Value", inputPwdstr);
                            __builder6.AddComponentParameter(44, "ValueChanged", EventCallback.Factory.Create<string>(this, (string __value) => { inputPwdstr = __value; }));
                            __builder6.AddComponentParameter(45, "ValueExpression", (Expression<Func<string>>)(() => inputPwdstr));
                            __builder6.CloseComponent();
                            __builder6.AddMarkupContent(46, "\r\n                        ");
                            __builder6.OpenElement(47, "lable");
                            __builder6.AddAttribute(48, "disabled", ValidationSer.HasErrors("inputLoginPwdstr"));
                            __builder6.AddAttribute(49, "style", "float: left;margin-top: 10px;width: 400px;font-size: 14px;color: red;");
                            __builder6.AddContent(50, ValidationSer.GetErrorMessage("inputLoginPwdstr"));
                            __builder6.CloseElement();
                        }));
                        __builder5.CloseComponent();
                    }));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    }

    private void OnCancel()
    {
        dialog = false;
    }

    /// <summary>
    /// Clears old errors first, then stops at the first failed check in a set order: empty, shorter
    /// than 6, not all digits. Only an input that passes all three is compared with the stored
    /// password. Example: "12345" fails the length check, and "12a456" passes it but fails the
    /// digit check.
    /// </summary>
    private async Task OnSave()
    {
        ValidationSer.ClearErrors();
        if (string.IsNullOrEmpty(inputPwdstr))
        {
            ValidationSer.AddError("inputLoginPwdstr", T("请输入密码"));
            return;
        }
        if (inputPwdstr.Length < 6)
        {
            ValidationSer.AddError("inputLoginPwdstr", T("密码长度不能小于6位"));
            return;
        }

        if (!System.Text.RegularExpressions.Regex.IsMatch(inputPwdstr, @"^[0-9]+$"))
        {
            ValidationSer.AddError("inputLoginPwdstr", T("请输入正确的数字"));
            return;
        }
        // Lowercasing has no effect on a digits-only input, so this comparison works as an exact
        // match.
        if(passwordStr.ToLower() == inputPwdstr.ToLower())
        {
           await HandleOK();
        }
        else
        {
           await ShowMsgInfo(T("密码错误"), AlertTypes.Warning, 1000);
           SysLogSer.Info(T("登录"), T("密码错误"));
           // Clearing the bound field empties the input, so the user must type the password again.
           inputPwdstr = string.Empty ;
        }
    }

    /// <summary>
    /// Com and Spec change only when both arguments are given; otherwise the values from the
    /// previous call remain.
    /// </summary>
    public void ShowDlg(string com=null, string spec=null)
    {
        dialog = true;
        if(com!=null&&spec!=null){
            Spec = spec;
            Com = com;
        }
        inputPwdstr = string.Empty;
        ValidationSer.ClearErrors();
        Rules = new List<Func<string, StringBoolean>>
        {
            (value) => value != null && System.Text.RegularExpressions.Regex.IsMatch(value, @"^[0-9]+$") ? true : T("请输入正确的数字"),
            (value) => value != null && value.Length >= 6 ? true : T("密码长度不能小于6位")
        };
        // The password key is always "C3", whatever Spec is, so every spec shares one stored
        // password.
        var savePwdStr = PwdSer.GetPasswordStr("C3");
        if(!string.IsNullOrEmpty(savePwdStr)){
            passwordStr = savePwdStr;
        }else{
            var pwdstr = "";
            var firstPwd = "12345678";
            // Saving the default under the same key lets later ShowDlg calls find a stored value.
            PwdSer.Save("C3", pwdstr,firstPwd);
            passwordStr = "12345678";
        }
        // Called explicitly so the modal opens when ShowDlg is invoked from outside the
        // component's own event handlers.
        StateHasChanged();
    }



    /// <summary>
    /// The session values are written before navigation, so the target page can read
    /// IsLoginSuccess, Spec and Com on load. The progress state is set and then cleared within this
    /// same call.
    /// </summary>
    private async Task HandleOK()
    {
        ShowPg = true;
        Progress = 0.00;
        ProgressTip = T("IsConnecting");
        await SessionStorageSer.SetItem("IsConnected", false);
        await SessionStorageSer.SetItem("IsLoginSuccess", true);
        await SessionStorageSer.SetItem("Spec", Spec);
        await SessionStorageSer.SetItem("Com", Com);
        await InvokeAsync(StateHasChanged);
        NavMan.NavigateTo($"/{Spec}/Info");
        // Other components subscribed to IDispatchService<VMMsgData> learn of the login through
        // this IsLoginSucess message.
        DispatchService.Dispatch(new DispatchEntry<VMMsgData>
        {
            Entry = new VMMsgData( MsgType.IsLoginSucess)
        });
        ResetProgress();
        SysLogSer.Info(T("登录"), T("登录成功"));
        dialog = false;
    }



    private void ResetProgress()
    {
        ShowPg = false;
        Progress = 0.00;
    }
    /// <summary>
    /// Awaits the user's answer from the confirm popup and passes it to HandleConfirmResult.
    /// </summary>
    private async Task ShowConfirm() => await HandleConfirmResult(await PopupService.ConfirmAsync(T("重置密码"), T("确定要重置密码吗？"), AlertTypes.None));

    private async Task HandleConfirmResult(bool confirmed)
    {
        if (confirmed)
        {
            // If InitPassword or GetPasswordStr throws, the exception is discarded, passwordStr
            // keeps its earlier value, and the success snackbar still shows.
            try { 
                PwdSer.InitPassword("C3"); passwordStr = PwdSer.GetPasswordStr("C3"); 
            }
            catch (Exception) { }

            await PopupService.EnqueueSnackbarAsync(T("重置密码成功")+"，"+T("显示默认密码请看说明书或联系quaravio"), AlertTypes.Info, true, 1000);
        }
        else
        {
            // Reached when the user cancels the confirmation; the stored password is left
            // unchanged.
            await PopupService.EnqueueSnackbarAsync(T("重置失败"), AlertTypes.Warning, true, 1000);
        }
    }

    /// <summary>
    /// Converts this method's argument order (content, type, timeout, closeable) to the popup
    /// service's order (content, type, closeable, timeout).
    /// </summary>
    public async Task ShowMsgInfo(string content, AlertTypes type, int timeout = 1000, bool closeable = true)
    {
        await PopupService.EnqueueSnackbarAsync(content,type,closeable, timeout);
    }
}
