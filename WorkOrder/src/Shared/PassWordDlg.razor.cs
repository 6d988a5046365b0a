/*
 * Dialog component that edits one of two numeric passwords, the read one or the write one, and
 * keeps both in browser session storage. A parent holds a reference to it, sets IsRead to choose
 * the mode and calls ShowPassWord to open it. The render tree then binds a single masked text
 * field to the matching Model property. Saving writes both properties to session storage under the
 * keys Pwd_FreqRead and Pwd_FreqWrite, shows a snackbar, closes the dialog and reports back
 * through AfterOnSave or AfterOnSaveFunc. Model and the validation rules are created in
 * OnInitializedAsync, before the first render reads Model.
 */
using BlazorComponent;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Mxl.Blazor;
using Mxl.Blazor.Presets;
using Mxl.Web.Components;
using Mxl.Web.Extensions;
using Mxl.Web.Global;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using WorkOrder.Model.Password;
using WorkOrder.Model.VM;
using WorkOrder.Services;
using WorkOrder.Utils;

namespace WorkOrder.Shared
{
    public class PassWordDlg : ProComponentBase
    {
        #region 注入服务
        [Inject] ManualValidationService ValidationSer { get; set; }
        [Inject] GroupServices GroupSer { get; set; }
        [Inject] SystemLogServices SysLogSer { get; set; }
        [Inject] CommGroupServices CommGroupSer { get; set; }
        [Inject] PasswordServices PwdSer { get; set; }
        [Inject] TemplateTaskMgtServices TemplateTaskMgtSer { get; set; }
        [Inject] TaskMgtServices TaskMgtSer { get; set; }
        [Inject] UserService UserSer { get; set; }
        [Inject] AvaloniaFileService FileService { get; set; }
        [Inject] IPopupService PopupService { get; set; }
        [Inject] Mxl.Web.Services.IDispatchService<VMMsgData> DispatchService { get; set; }
        [Inject] NavigationManager NavMan { get; set; }
        [Inject] ISessionStorageService SessionStorageSer { get; set; }
        [Inject] ILocalStorageService LocalStorageSer { get; set; }

        #endregion

        /// <summary>
        /// Open state of the modal. It is passed as the modal's Value and changed by ValueChanged,
        /// ShowPassWord, OnSave and OnCancel.
        /// </summary>
        private bool dialog = false;
        /// <summary>
        /// Chooses which password the dialog edits: true for the read password, false for the write
        /// one. It drives the title, the label, the field binding and the flag handed to
        /// AfterOnSave, so set it before opening.
        /// </summary>
        public bool IsRead { get; set; } = true;


        /// <summary>
        /// Holds both passwords being edited. It is created in OnInitializedAsync and read directly
        /// by the render tree, so it must not be null when rendering.
        /// </summary>
        public WorkOrder.Model.Password.Password Model { get; set; }

        /// <summary>
        /// Toggles the input between plain text and masked password. Only showPassword is bound to the
        /// field.
        /// </summary>
        private bool showPassword { get; set; } = false;

        private bool show2 { get; set; } = false;

        private bool show3 { get; set; } = false;

        /// <summary>
        /// Validation rules handed to the text field. Each one returns true on success or a
        /// localized message on failure. They are built in OnInitializedAsync.
        /// </summary>
        IEnumerable<Func<string, StringBoolean>> Rules { get; set; }

        /// <summary>
        /// Callbacks run after a successful save. AfterOnSave receives IsRead, and AfterOnSaveFunc
        /// is used only when AfterOnSave is null.
        /// </summary>
        public Func<Task> AfterOnSaveFunc { get; set; }
        public Action<bool> AfterOnSave { get; set; }

        /// <summary>
        /// Builds the dialog markup by hand: a centered div with a PModal whose body nests a card,
        /// card text, a row, a label column of width 4 and an input column of width 8. Sequence
        /// numbers are fixed per source position, so the diff between renders stays stable.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "text-center");
            builder.OpenComponent<PModal>(2);
            builder.AddComponentParameter(3, "Width", (StringNumber)500);
            // Both the title and the label text follow IsRead.
            builder.AddComponentParameter(4, "Title", IsRead ? T("Read") : T("Write"));
            // The modal's save and cancel actions route to OnSave and OnCancel.
            builder.AddComponentParameter(5, "OnSave", EventCallback.Factory.Create<ModalActionEventArgs>(this, OnSave));
            builder.AddComponentParameter(6, "OnCancel", EventCallback.Factory.Create<ModalActionEventArgs>(this, OnCancel));
            builder.AddComponentParameter(7, "Value", dialog);
            // Keeps dialog in step when the modal changes its own open state.
            builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { dialog = value; }));
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(cardBuilder =>
            {
                cardBuilder.OpenComponent<MxCard>(10);
                cardBuilder.AddComponentParameter(11, "Elevation", (StringNumber)0);
                cardBuilder.AddAttribute(12, "ChildContent", (RenderFragment)(textBuilder =>
                {
                    textBuilder.OpenComponent<MxCardText>(13);
                    textBuilder.AddAttribute(14, "ChildContent", (RenderFragment)(rowBuilder =>
                    {
                        rowBuilder.OpenComponent<MxRow>(15);
                        rowBuilder.AddComponentParameter(16, "Align", (StringEnum<AlignTypes>)AlignTypes.Baseline);
                        rowBuilder.AddAttribute(17, "ChildContent", (RenderFragment)(colBuilder =>
                        {
                            colBuilder.OpenComponent<MxCol>(18);
                            colBuilder.AddComponentParameter(19, "Md", (StringNumber)4);
                            colBuilder.AddComponentParameter(20, "Sm", (StringNumber)4);
                            colBuilder.AddAttribute(21, "ChildContent", (RenderFragment)(labelBuilder =>
                            {
                                labelBuilder.OpenComponent<MxSubheader>(22);
                                labelBuilder.AddComponentParameter(23, "Style", "justify-content: flex-end;white-space:nowrap");
                                labelBuilder.AddAttribute(24, "ChildContent", (RenderFragment)(contentBuilder =>
                                {
                                    contentBuilder.AddContent(25, IsRead ? T("Pwd_FreqRead") : T("Pwd_FreqWrite"));
                                }));
                                labelBuilder.CloseComponent();
                            }));
                            colBuilder.CloseComponent();

                            colBuilder.OpenComponent<MxCol>(27);
                            colBuilder.AddComponentParameter(28, "Md", (StringNumber)8);
                            colBuilder.AddComponentParameter(29, "Sm", (StringNumber)8);
                            colBuilder.AddAttribute(30, "ChildContent", (RenderFragment)(fieldBuilder =>
                            {
                                fieldBuilder.OpenComponent<MxSubheader>(31);
                                fieldBuilder.AddComponentParameter(32, "Style", "overflow:visible");
                                fieldBuilder.AddAttribute(33, "ChildContent", (RenderFragment)(inputBuilder =>
                                {
                                    inputBuilder.OpenComponent<MxTextField<string>>(34);
                                    // Re-rendered on every toggle of showPassword. The append icon below
                                    // swaps together with the input type.
                                    inputBuilder.AddComponentParameter(35, "Type", showPassword ? "text" : "password");
                                    inputBuilder.AddComponentParameter(36, "Label", "");
                                    inputBuilder.AddComponentParameter(37, "Rules", Rules);
                                    inputBuilder.AddComponentParameter(38, "Dense", true);
                                    inputBuilder.AddComponentParameter(39, "SingleLine", true);
                                    // Clicking the append icon flips showPassword. The event
                                    // callback re-renders the component, which swaps both Type and
                                    // AppendIcon.
                                    inputBuilder.AddComponentParameter(40, "OnAppendClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { showPassword = !showPassword; }));
                                    inputBuilder.AddComponentParameter(41, "AppendIcon", showPassword ? "iconfont mx-eye-fill" : "iconfont mx-eyeslash-fill");
                                    inputBuilder.AddComponentParameter(42, "Outlined", true);
                                    inputBuilder.AddComponentParameter(43, "Style", "max-width:200px;min-width:200px;");
                                    // The field is bound to Pwd_FreqRead in read mode and to
                                    // Pwd_FreqWrite in write mode. SaveConfig stores both.
                                    inputBuilder.AddComponentParameter(44, "Value", IsRead ? Model.Pwd_FreqRead : Model.Pwd_FreqWrite);
                                    // Writes back to the same property that Value reads, chosen by
                                    // IsRead at the moment of the change.
                                    inputBuilder.AddComponentParameter(45, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { if (IsRead) Model.Pwd_FreqRead = value; else Model.Pwd_FreqWrite = value; }));
                                    // ValueExpression points at the same property as Value, so
                                    // validation is tied to the bound field in either mode.
                                    inputBuilder.AddComponentParameter(46, "ValueExpression", IsRead ? (Expression<Func<string>>)(() => Model.Pwd_FreqRead) : (Expression<Func<string>>)(() => Model.Pwd_FreqWrite));
                                    inputBuilder.CloseComponent();
                                }));
                                fieldBuilder.CloseComponent();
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
            builder.CloseElement();
        }

        /// <summary>
        /// Opens the dialog from outside. StateHasChanged is needed because a direct method call
        /// from a parent does not re-render this component by itself.
        /// </summary>
        public async void ShowPassWord()
        {
            dialog = true;
            StateHasChanged();
        }


        /// <summary>
        /// Runs on the modal's save action. If SaveConfig fails, it has already shown an error and
        /// the dialog stays open. On success the dialog closes and re-renders first, then one
        /// callback runs.
        /// </summary>
        private async Task OnSave()
        {
            if (await SaveConfig())
            {
                dialog = false;
                await InvokeAsync(StateHasChanged);
                if (AfterOnSave != null)
                    AfterOnSave(IsRead);
                else if (AfterOnSaveFunc != null)
                    AfterOnSaveFunc();
            }
        }
        /// <summary>
        /// Only closes the modal. Edits stay in Model and are not written to storage.
        /// </summary>
        private void OnCancel()
        {
            dialog = false;
        }

        /// <summary>
        /// The first rule fails on null or on any character other than digits and whitespace, so
        /// "12a4" gives InputIsNumber. The second fails on null or on more than 8 characters, so
        /// "123456789" gives Pwd_IsLessThan8. A value such as "1234" passes both.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            //初始化规则
            Rules = new List<Func<string, StringBoolean>>()
            {
                value=>  value == null || !Regex.IsMatch(value, @"^(?:[0-9\s]*)$") ? T("InputIsNumber") : true,
                value =>  value != null && value.Length <= 8? true : T("Pwd_IsLessThan8"),
            };

            // Assigned synchronously before any await, so BuildRenderTree does not meet a null
            // Model on the first render.
            Model = new WorkOrder.Model.Password.Password();
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Reads both passwords back from the same session storage keys that SaveConfig writes,
        /// then re-renders.
        /// </summary>
        private async Task RefreshData()
        {
            Model.Pwd_FreqRead = await SessionStorageSer.GetItem<string>("Pwd_FreqRead");
            Model.Pwd_FreqWrite = await SessionStorageSer.GetItem<string>("Pwd_FreqWrite");
            StateHasChanged();
        }

        /// <summary>
        /// Writes both passwords, not just the one shown, so the other mode's value is kept as
        /// well. Returns true after the success snackbar. Any exception from storage or the
        /// snackbar is logged and turned into false with an error message.
        /// </summary>
        private async Task<bool> SaveConfig()
        {
            try
            {
                await SessionStorageSer.SetItem<string>("Pwd_FreqRead", Model.Pwd_FreqRead);
                await SessionStorageSer.SetItem<string>("Pwd_FreqWrite", Model.Pwd_FreqWrite);
                await ShowMsgInfo(T("SaveSuccessfully"), AlertTypes.Success);
                return true;
            }
            catch (Exception e)
            {
                LogsUtil.Info(e.ToString());
                ShowMsgInfo(T("SaveFail"), AlertTypes.Error);
                return false;
            }
        }



        /// <summary>
        /// Queues a snackbar through the popup service, by default shown for 1000 and closeable.
        /// The arguments are passed in the order content, type, closeable, timeout, which differs
        /// from this method's own parameter order.
        /// </summary>
        public async Task ShowMsgInfo(string content, AlertTypes type, int timeout = 1000, bool closeable = true)
        {
            await PopupService.EnqueueSnackbarAsync(content, type, closeable, timeout);
        }
    }
}
