/*
 * A Blazor modal form that creates, edits or re-saves a task record (C3_TaskMgt). A caller first
 * runs ShowAddForm, which loads the communication-group rows that fill both dropdowns and sets up
 * FormObj through InitAddForm before it opens the dialog. The render tree binds each input
 * straight to FormObj. OnSave checks the fields, copies the group and equipment names, saves
 * through TaskMgtSer and then calls OnSaveSuccess. OnCancel also calls OnSaveSuccess, so the
 * parent is told every time the dialog closes through its buttons.
 */
using BlazorComponent;
using Mxl.Blazor;
using Mxl.Blazor.Presets;
using Mxl.Web.Components;
using WorkOrder.Model.Spec;
using WorkOrder.Model.VM;
using WorkOrder.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using WorkOrder.Model;
using Mxl.Web.Global;
using WorkOrder.Utils;
using WorkOrder.Components;

namespace WorkOrder.Pages.C3
{
    [Route("/C3/TaskMgtAdd")]
    public class TaskMgtAdd : ProComponentBase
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
        private Mxl.Web.Services.IDispatchService<VMMsgData> DispatchService { get; set; }
        [Inject]
        private NavigationManager NavMan { get; set; }
        [Inject]
        private ISessionStorageService SessionStorageSer { get; set; }
        [Inject]
        private ILocalStorageService LocalStorageSer { get; set; }

        [Parameter]
        public int? Id { get; set; }

        [Parameter]
        public C3_TaskMgt? tempObj { get; set; }

        /// <summary>
        /// Text passed to the system log on a successful save; InitAddForm sets it to "编辑" when an
        /// existing record is loaded by Id.
        /// </summary>
        private string logType = "新建";
        /// <summary>
        /// Bound to the PModal "Value"; ShowAddForm sets it to true, and a successful save or a
        /// cancel sets it to false.
        /// </summary>
        private bool dialog = false;

        public C3_TaskMgt FormObj { get; set; } = new C3_TaskMgt();

        /// <summary>
        /// Label shown next to the PTTID select; it is set by SelectChanged or InitAddForm and
        /// split again in OnSave.
        /// </summary>
        private string PTTID_Description { get; set; } = string.Empty;

        /// <summary>
        /// Device rows from the last ShowAddForm. SelectChanged and OnSave look up PTTIDs in these
        /// rows.
        /// </summary>
        private List<C3_DevicesCommGroup> groupData = new();

        /// <summary>
        /// Starts with one placeholder whose value is empty; ShowAddForm replaces it only when at
        /// least one device row is loaded.
        /// </summary>
        private List<SelectItem> PTTID_Items { get; set; } = [new SelectItem("无数据", "")];

        private List<SelectItem> GroupItems { get; set; } = [new SelectItem("无数据", "")];

        /// <summary>
        /// The modal is persistent, so clicking outside it does not close it. It closes only when
        /// dialog is set to false.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<PModal>(0);
            __builder.AddComponentParameter(1, "Title", T("任务新增"));
            __builder.AddComponentParameter(2, "Persistent", true);
            __builder.AddComponentParameter(3, "OnSave", EventCallback.Factory.Create<ModalActionEventArgs>(this, (Func<Task>)OnSave));
            __builder.AddComponentParameter(4, "CancelText", T("Cancel"));
            __builder.AddComponentParameter(5, "SaveText", T("Save"));
            __builder.AddComponentParameter(6, "OnCancel", EventCallback.Factory.Create<ModalActionEventArgs>(this, (Func<Task>)OnCancel));
            __builder.AddComponentParameter(7, "MaxWidth", (StringNumber)800);
            __builder.AddComponentParameter(8, "Value", dialog);
            __builder.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool value) => { dialog = value; }));
            __builder.AddAttribute(10, "ChildContent", (RenderFragment)(cardBuilder =>
            {
                cardBuilder.OpenComponent<MxCard>(0);
                cardBuilder.AddComponentParameter(1, "Height", (StringNumber)800);
                cardBuilder.AddComponentParameter(2, "Width", (StringNumber)800);
                cardBuilder.AddAttribute(3, "ChildContent", (RenderFragment)BuildFormRows);
                cardBuilder.CloseComponent();
            }));
            __builder.CloseComponent();
        }

        /// <summary>
        /// The group row and the PTTID row use different region sequences (2 and 3), so switching
        /// IsCheckGroup replaces one row with the other rather than reusing the same row.
        /// </summary>
        private void BuildFormRows(RenderTreeBuilder builder)
        {
            AddFormRow(builder, 0, "任务名称", OverflowSubheader(b =>
            {
                b.OpenComponent<MxTextField<string>>(0);
                b.AddComponentParameter(1, "Label", "");
                b.AddComponentParameter(2, "Type", "string");
                // OnInput strips non-ASCII characters from the text as it is typed; ValueChanged
                // writes the bound value.
                b.AddComponentParameter(3, "OnInput", EventCallback.Factory.Create<string>(this, (string e) => OnTaskNameValidate(e, FormObj)));
                b.AddComponentParameter(4, "Dense", true);
                b.AddComponentParameter(5, "SingleLine", true);
                b.AddComponentParameter(6, "Outlined", true);
                b.AddComponentParameter(7, "Style", "max-width:150px;min-width:150px;");
                b.AddComponentParameter(8, "Value", FormObj.TaskName);
                b.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { FormObj.TaskName = value; }));
                b.AddComponentParameter(10, "ValueExpression", (Expression<Func<string>>)(() => FormObj.TaskName));
                b.CloseComponent();
            }));

            AddFormRow(builder, 1, "任务详情", OverflowSubheader(b =>
            {
                b.OpenComponent<MxInput<string>>(0);
                b.AddComponentParameter(1, "Label", "");
                b.AddComponentParameter(2, "Type", "string");
                b.AddComponentParameter(3, "OnInput", EventCallback.Factory.Create<string>(this, (string e) => OnTaskDescriptionValidate(e, FormObj)));
                b.AddComponentParameter(4, "Dense", true);
                b.AddComponentParameter(5, "Outlined", true);
                b.AddComponentParameter(6, "Style", "width:300px; min-width:200px; max-width:500px; ");
                b.AddComponentParameter(7, "Value", FormObj.Description);
                b.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { FormObj.Description = value; }));
                b.AddComponentParameter(9, "ValueExpression", (Expression<Func<string>>)(() => FormObj.Description));
                b.CloseComponent();
            }));

            // IsCheckGroup chooses the target: a group ID from GroupItems, or a single PTTID from
            // PTTID_Items. OnSave requires only the field that belongs to the chosen mode.
            if (FormObj.IsCheckGroup)
            {
                AddFormRow(builder, 2, "执行分组", OverflowSubheader(b =>
                {
                    b.OpenComponent<MxSelect<SelectItem, string, string>>(0);
                    b.AddComponentParameter(1, "Items", (IList<SelectItem>)GroupItems);
                    b.AddComponentParameter(2, "ItemText", (Func<SelectItem, string>)(u => u.Label));
                    b.AddComponentParameter(3, "ItemValue", (Func<SelectItem, string>)(u => u.Value));
                    b.AddComponentParameter(4, "Style", "max-width:150px;min-width:150px;");
                    b.AddComponentParameter(5, "Value", FormObj.ExecGroup);
                    b.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { FormObj.ExecGroup = value; }));
                    b.AddComponentParameter(7, "ValueExpression", (Expression<Func<string>>)(() => FormObj.ExecGroup));
                    b.CloseComponent();
                }));
            }
            else
            {
                AddFormRow(builder, 3, "PTTID", OverflowSubheader(b =>
                {
                    b.OpenComponent<MxSelect<SelectItem, string, string>>(0);
                    b.AddComponentParameter(1, "Items", (IList<SelectItem>)PTTID_Items);
                    b.AddComponentParameter(2, "ItemText", (Func<SelectItem, string>)(u => T(u.Label)));
                    b.AddComponentParameter(3, "ItemValue", (Func<SelectItem, string>)(u => u.Value));
                    b.AddComponentParameter(4, "Style", "max-width:150px;min-width:150px;");
                    // OnSelect refreshes PTTID_Description from groupData; ValueChanged stores
                    // only the PTTID string.
                    b.AddComponentParameter(5, "OnSelect", EventCallback.Factory.Create<(SelectItem, bool)>(this, SelectChanged));
                    b.AddComponentParameter(6, "Value", FormObj.PTTID);
                    b.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { FormObj.PTTID = value; }));
                    b.AddComponentParameter(8, "ValueExpression", (Expression<Func<string>>)(() => FormObj.PTTID));
                    b.CloseComponent();
                    b.OpenComponent<MxSubheader>(9);
                    b.AddComponentParameter(10, "Style", "justify-content: flex-end;white-space:nowrap");
                    // Shows "GroupName_EquipmentName" for the chosen PTTID; OnSave splits this
                    // text only when the PTTID has no device row.
                    b.AddAttribute(11, "ChildContent", (RenderFragment)(d => d.AddContent(0, PTTID_Description)));
                    b.CloseComponent();
                }));
            }

            AddFormRow(builder, 4, "任务开始时间", b =>
            {
                b.OpenElement(0, "div");
                b.AddAttribute(1, "class", "d-inline-flex");
                b.OpenComponent<CustomDateTimePicker<DateTime?>>(2);
                b.AddComponentParameter(3, "Value", FormObj.StartTime);
                b.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, (DateTime? value) => { FormObj.StartTime = value; }));
                b.CloseComponent();
                b.CloseElement();
            });

            AddFormRow(builder, 5, "任务结束时间", b =>
            {
                b.OpenElement(0, "div");
                b.AddAttribute(1, "class", "d-inline-flex");
                b.OpenComponent<CustomDateTimePicker<DateTime?>>(2);
                b.AddComponentParameter(3, "Value", FormObj.EndTime);
                b.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, (DateTime? value) => { FormObj.EndTime = value; }));
                b.CloseComponent();
                b.CloseElement();
            });
        }

        /// <summary>
        /// Lays out one label/content row. The label takes 4 of 12 columns on medium screens and
        /// half the width on small screens.
        /// </summary>
        private void AddFormRow(RenderTreeBuilder builder, int sequence, string label, RenderFragment content)
        {
            // The region gives each row its own sequence-number space, so every row can use 0–7
            // inside without clashing in the render diff.
            builder.OpenRegion(sequence);
            builder.OpenComponent<MxRow>(0);
            builder.AddComponentParameter(1, "Align", (StringEnum<AlignTypes>)AlignTypes.Center);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(rowBuilder =>
            {
                rowBuilder.OpenComponent<MxCol>(0);
                rowBuilder.AddComponentParameter(1, "Md", (StringNumber)4);
                rowBuilder.AddComponentParameter(2, "Sm", (StringNumber)6);
                rowBuilder.AddAttribute(3, "ChildContent", (RenderFragment)(labelBuilder =>
                {
                    labelBuilder.OpenComponent<MxSubheader>(0);
                    labelBuilder.AddComponentParameter(1, "Style", "justify-content: flex-end;white-space:nowrap");
                    labelBuilder.AddAttribute(2, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(0, T(label))));
                    labelBuilder.CloseComponent();
                }));
                rowBuilder.CloseComponent();
                rowBuilder.OpenComponent<MxCol>(4);
                rowBuilder.AddComponentParameter(5, "Md", (StringNumber)8);
                rowBuilder.AddComponentParameter(6, "Sm", (StringNumber)6);
                rowBuilder.AddAttribute(7, "ChildContent", content);
                rowBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Wraps an input in a subheader whose overflow is visible, so dropdown menus and outlines
        /// are not clipped.
        /// </summary>
        private static RenderFragment OverflowSubheader(RenderFragment inner) => builder =>
        {
            builder.OpenComponent<MxSubheader>(0);
            builder.AddComponentParameter(1, "Style", "overflow:visible");
            builder.AddAttribute(2, "ChildContent", inner);
            builder.CloseComponent();
        };

        private MxDatePicker p1 { get; set; }
        private MxDatePicker p2 { get; set; }


        private DateOnly Form_StartTime { get; set; }
        private DateOnly Form_EndTime { get; set; }
         
        /// <summary>
        /// Called when a PTTID is picked. The empty-valued placeholder clears the label. Any other
        /// value takes the first groupData row with that PTTID; for example, a row with GroupName
        /// "G1" and EquipmentName "E2" gives "G1_E2".
        /// </summary>
        public async Task SelectChanged((SelectItem, bool) selection)
        {
            if (!string.IsNullOrEmpty(selection.Item1.Value))
            {
                // First() throws if no row matches. Items come from groupData, so only the
                // placeholder lacks a row, and the empty check above catches it.
                C3_DevicesCommGroup? d = (from n in groupData
                                          where n.PTTID == selection.Item1.Value
                                          select n).First();

                PTTID_Description = d.GroupName + "_" + d.EquipmentName;
            }
            else
            {
                PTTID_Description = string.Empty;
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// Must run before the dialog is shown: it rebuilds the dropdown lists, fills FormObj and
        /// only then sets dialog and re-renders.
        /// </summary>
        public async Task ShowAddForm()
        {
            FormObj = new C3_TaskMgt();
            PTTID_Description = string.Empty;

            // Rows whose PTTID equals "0100" are left out of both dropdowns and of later lookups.
            groupData = CommGroupSer.GetList().Where(it => it.PTTID != "0100").ToList();
            if (groupData.Count() > 0)
            {
                // The lists are cleared only when rows exist. With no rows, the lists keep their
                // earlier contents, such as the placeholder.
                GroupItems.Clear(); PTTID_Items.Clear();
                groupData.ForEach(it =>
                {
                    GroupItems.Add(new SelectItem(it.GroupName, it.GroupID));
                });
                groupData.ToList().ForEach(it =>
                {
                    PTTID_Items.Add(new SelectItem(it.PTTID, it.PTTID));
                });
            }

            string tempSerialNumber = GetTaskNo();

            await this.InitAddForm(tempSerialNumber);

            this.dialog = true;

            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Builds a serial number: today's date as "yyMMdd" plus a 4-digit counter. The counter is
        /// one more than the highest counter found for today in task serials or in
        /// "TaskSerialNumber" log entries, and 1 if none is found.
        /// </summary>
        public string GetTaskNo()
        {
            int serialNumber = 1;

            List<C3_TaskMgt> list = TaskMgtSer.GetList();

            List<C3_SystemLog> logList;
            string nowdataStr = DateTime.Now.Date.ToString("yyMMdd");

            logList = SysLogSer.GetList().Where(it => it.ItemType == "TaskSerialNumber").ToList();

            if (list.Count > 0)
            {
                try
                {
                    // Keeps serials whose text, minus the last 4 characters, equals today's
                    // prefix, and parses those 4 characters. With serials prefix+"0003" and
                    // prefix+"0007", serialNumber becomes 8. A serial shorter than 4 characters or
                    // with a non-numeric suffix throws, and the catch leaves serialNumber as it
                    // was.
                    List<int>? i = list.Where(it => !string.IsNullOrEmpty(it.SerialNumber) && it.SerialNumber.Remove(it.SerialNumber.Length - 4, 4) == nowdataStr).Select(it => int.Parse((it.SerialNumber ?? "0000").Substring(it.SerialNumber.Length - 4, 4))).ToList();
                    if (i != null && i.Count > 0)
                    {
                        serialNumber = i.Max() + 1;
                    }
                }
                catch { }
            }

            if (logList.Count > 0)
            {
                try
                {
                    List<int>? j = logList.Where(it => !string.IsNullOrEmpty(it.ItemDesciption) && it.ItemDesciption.Remove(it.ItemDesciption.Length - 4, 4) == nowdataStr).Select(it => int.Parse((it.ItemDesciption ?? "0000").Substring(it.ItemDesciption.Length - 4, 4))).ToList();
                    if (j != null && j.Count > 0)
                    {
                        // Only a larger log counter moves the number forward. With a task-based 8,
                        // a log max of 9 gives 10, and a log max of 8 keeps 8.
                        serialNumber = j.Max() > serialNumber ? j.Max() + 1 : serialNumber;
                    }
                }
                catch { }
            }

            // D4 pads to four digits, so counter 8 gives prefix+"0008"; 10000 or more yields five
            // digits.
            return nowdataStr + serialNumber.ToString("D4");
        }
 
        /// <summary>
        /// Three sources in order: an existing record by a non-zero Id, then the tempObj parameter,
        /// then a blank task. The first two get default times only where theirs are null.
        /// </summary>
        public async Task InitAddForm(string tempSerialNumber)
        {
            if (Id != null && Id != 0)
            {
                // Builds the label from the stored names, since groupData may have no row for a
                // PTTID saved earlier.
                FormObj = TaskMgtSer.GetItem((int)Id);
                FormObj.StartTime = FormObj.StartTime != null ? FormObj.StartTime : DateTime.Now;
                FormObj.EndTime = FormObj.EndTime != null ? FormObj.EndTime : DateTime.Now.AddDays(3);
                this.PTTID_Description = FormObj.ExecGroupName + "_" + FormObj.ExecEquipmentName;
                logType = "编辑";
            }
            else
            {
                if (tempObj != null)
                {
                    // FormObj now refers to the same object as tempObj, so edits in the form
                    // change the caller's object.
                    FormObj = tempObj;
                    FormObj.StartTime = FormObj.StartTime != null ? FormObj.StartTime : DateTime.Now; ;
                    FormObj.EndTime = FormObj.EndTime != null ? FormObj.EndTime : DateTime.Now.AddDays(3);
                    this.PTTID_Description = tempObj.ExecGroupName + "_" + tempObj.ExecEquipmentName;
                }
                else
                {
                    // A new task starts 5 minutes from now and ends 3 days after that. This start
                    // passes OnSave's "not before the current minute" check if the user saves
                    // within those 5 minutes.
                    FormObj = new C3_TaskMgt();
                    FormObj.SerialNumber = string.Empty;
                    FormObj.StartTime = DateTime.Now.AddMinutes(5);
                    FormObj.EndTime = DateTime.Now.AddMinutes(5).AddDays(3);
                }
            }
        }

        /// <summary>
        /// Copies Form_StartTime into each date picker that is not null; null pickers are skipped.
        /// </summary>
        public async Task OnComponentsInit()
        {
            if (p1 != null)
            {
                p1.InitDate = Form_StartTime;
                p1.Value = Form_StartTime;
            }
            if (p2 != null)
            {
                p2.InitDate = Form_StartTime;
                p2.Value = Form_StartTime;
            }
        }
         
        /// <summary>
        /// Invoked after every save attempt and on cancel, whatever the outcome.
        /// </summary>
        [Parameter]
        public EventCallback OnSaveSuccess { get; set; }

        /// <summary>
        /// Drops the edited object before closing, so the next ShowAddForm starts fresh.
        /// </summary>
        private async Task OnCancel()
        {
            FormObj = new C3_TaskMgt();
            dialog = false;

            await this.OnSaveSuccess.InvokeAsync();
        }
        /// <summary>
        /// Returns false only when a check fails before saving, and true once a save has been
        /// tried, even if TaskMgtSer.OnSave reported failure.
        /// </summary>
        private async Task<bool> OnSave()
        {
            // The current time with seconds dropped: at 10:05:37 it is 10:05:00, so a start in the
            // current minute is still accepted.
            DateTime UpLoadTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, 00);

            if (string.IsNullOrEmpty(FormObj.TaskName))
            {
                await ShowMsgInfo(T("任务名称") + " " + T("不能为空"), AlertTypes.Error);
                return false;
            }
            else
            {
                if (FormObj.IsCheckGroup)
                {
                    if (string.IsNullOrEmpty(FormObj.ExecGroup))
                    {
                        await ShowMsgInfo(T("执行分组") + " " + T("不能为空"), AlertTypes.Error);
                        return false;
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(FormObj.PTTID))
                    {
                        await ShowMsgInfo(T("PTTID") + " " + T("不能为空"), AlertTypes.Error);
                        return false;
                    }
                }
            }

            //UTF-8
            if (DataConvertUtil.StringToUTF8(FormObj.TaskName).Length > 14)
            {
                await ShowMsgInfo(T("任务名称") + " " + T("最多只能输入14个字符"), AlertTypes.Error);
                return false;
            }
            // Both limits count the length of DataConvertUtil.StringToUTF8's result, not
            // characters: 14 for the name and 85 for the description. A null description counts as
            // empty.
            if (DataConvertUtil.StringToUTF8(FormObj.Description ?? "").Length > 85)
            {
                await ShowMsgInfo(T("任务详情") + " " + T("最多只能输入85个字符"), AlertTypes.Error);
                return false;
            }
            else if (FormObj.StartTime < UpLoadTime)
            {
                // A lifted comparison with a null StartTime is false, so a null start skips this
                // branch and is caught by the null check that follows.
                await ShowMsgInfo(T("任务开始时间") + " " + T("不能早于当前时间"), AlertTypes.Error);
                return false;
            }
            else if (FormObj.StartTime == null)
            {
                await ShowMsgInfo(T("任务开始时间") + " " + T("不能为空"), AlertTypes.Error);
                return false;
            }
            else if (FormObj.EndTime == null)
            {
                await ShowMsgInfo(T("任务结束时间") + " " + T("不能为空"), AlertTypes.Error);
                return false;
            }

            // Subtracts only whole seconds, so 10:05:37.250 becomes 10:05:00.250. The
            // equal-start/end check below works on these values.
            FormObj.StartTime = FormObj.StartTime.Value.AddSeconds(-FormObj.StartTime.Value.Second);
            FormObj.EndTime = FormObj.EndTime.Value.AddSeconds(-FormObj.EndTime.Value.Second);

            if (FormObj.StartTime >= FormObj.EndTime)
            {
                await ShowMsgInfo(T("任务开始时间") + " " + T("不能大于结束时间"), AlertTypes.Error);
                return false;
            }

            // PTTID_Description has the form "GroupName_EquipmentName". The names are taken from
            // the groupData row of the chosen PTTID when there is one, else from the text before
            // and after its first "_".
            C3_DevicesCommGroup? dev = FormObj.IsCheckGroup ? null : groupData.FirstOrDefault(it => it.PTTID == FormObj.PTTID);
            // Splits at the first "_" only: "A_B_C" gives ["A", "B_C"], and an empty label gives
            // [""], so the equipment name falls back to empty.
            List<String> result = PTTID_Description.Split("_", 2).ToList();
            FormObj.ExecGroupName = dev != null ? dev.GroupName : result[0].ToString();
            FormObj.ExecEquipmentName = dev != null ? dev.EquipmentName : (result.Count > 1 ? result[1].ToString() : string.Empty);

            FormObj.OpetationTime = DateTime.Now;

            // A task in 复测中 or 复测失败 is saved with Id 0, with no progress and an empty serial
            // number, rather than keeping its old identity.
            if (FormObj.TaskProjgress == TaskProgressEnum.复测中 || FormObj.TaskProjgress == TaskProgressEnum.复测失败)
            {
                FormObj.Id = 0;
                FormObj.TaskProjgress = null;
                FormObj.TaskProjgressVal = "";
                FormObj.SerialNumber = string.Empty;
            }

            if (TaskMgtSer.OnSave(FormObj))
            {
                await ShowMsgInfo(T("保存成功"), AlertTypes.Success);
                this.SysLogSer.Info(T(logType), T("任务名称") + "【" + FormObj.TaskName + "】");
                // The dialog closes only after a successful save; after a failure it stays open
                // with the user's input.
                dialog = false;
            }
            else
            {
                await ShowMsgInfo(T("保存失败"), AlertTypes.Error);
            }

            // Called after a failed save too, so the parent can refresh either way.
            await this.OnSaveSuccess.InvokeAsync();

            await Task.CompletedTask;

            return true;
        }

        /// <summary>
        /// Keeps only characters with code 0–127; for example "Ab中c" becomes "Abc". Empty or null
        /// input sets an empty string.
        /// </summary>
        private void OnTaskNameValidate(string value, C3_TaskMgt item)
        {
            if (string.IsNullOrEmpty(value))
            {
                item.TaskName = "";
                return;
            }

            // 假设你有一个名为`value`的字符串，我们将其中所有非ASCII字符过滤掉
            char[] validChars = value.Where(c => c <= 127).ToArray();

            // 以下是返回只包含英文和符号的字符串的示例代码：
            item.TaskName = new string(validChars);
        }

        /// <summary>
        /// Same ASCII filter as OnTaskNameValidate, applied to the description.
        /// </summary>
        private void OnTaskDescriptionValidate(string value, C3_TaskMgt item)
        {
            if (string.IsNullOrEmpty(value))
            {
                item.Description = "";
                return;
            }
  
            // 假设你有一个名为`value`的字符串，我们将其中所有非ASCII字符过滤掉
            char[] validChars = value.Where(c => c <= 127).ToArray();

            // 以下是返回只包含英文和符号的字符串的示例代码：
            item.Description = new string(validChars);
        }

        //使用LINQ的All方法来检查是否所有字符都处于期望的字符范围内。
        private bool IsEnglish(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                // The range 'A'..'z' also includes the six characters between 'Z' and 'a'; digits
                // fail, and spaces pass. Null or empty text returns true.
                return text.All(c => (c >= 'A' && c <= 'z') || c == ' ');
            }

            return true;
        }

        /// <summary>
        /// Shows a snackbar with the given type; by default it can be closed and lasts 1000 ms.
        /// </summary>
        public async Task ShowMsgInfo(string content, AlertTypes type, int timeout = 1000, bool closeable = true)
        {
            await PopupService.EnqueueSnackbarAsync(content, type, closeable, timeout);
        }
    }
}
