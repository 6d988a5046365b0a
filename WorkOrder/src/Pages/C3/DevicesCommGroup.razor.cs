/*
 * Manages the list of device communication entries, where each row pairs a two-digit group ID with
 * a two-digit equipment ID to form its PTTID. Rows are loaded from CommGroupSer and published to
 * other code through the string-keyed tables RendarenHelper.Comm.SpecListening.C3_Table and
 * C3_Table2. The active device's PTTID is read back from the "C3_BasicInfo_PTTID" key to protect
 * that row during deletes and imports. Rows can be edited inline, validated, saved, deleted,
 * imported from Excel and exported to Excel. Activating or deactivating a row stores it as
 * "C3_DevDataItem" and starts a background serial write with a progress dialog; on success the
 * shared basic info is updated and a Refresh message is dispatched.
 */
using BlazorComponent;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MiniExcelLibs;
using MiniExcelLibs.OpenXml;
using Mxl.Blazor;
using Mxl.Web.Global;
using Mxl.Web.Services;
using System.Dynamic;
using System.Linq.Expressions;
using WorkOrder.Core;
using WorkOrder.Model;
using WorkOrder.Model.Spec;
using WorkOrder.Model.VM;
using WorkOrder.Services;
using WorkOrder.Shared;
using WorkOrder.Utils;

namespace WorkOrder.Pages.C3
{
    [Route("/C3/DevicesCommGroup")]
    public partial class DevicesCommGroup : ProComponentBase
    {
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
        private IList<VMItem> comList = new List<VMItem>();

        //取消激活时用来同步基础信息中PTTID的变量
        public string Com { get; set; }
        /// <summary>
        /// PTTID of the currently active device, read from C3_Table["C3_BasicInfo_PTTID"]; batch
        /// delete, clear and import compare rows against it so the active row is kept.
        /// </summary>
        public string BasicInfo_PTTID { get; set; }

        private DevicesCommGroupSearchModel searchModel = new DevicesCommGroupSearchModel();
        /// <summary>
        /// Ids of the rows ticked for batch deletion; OnCheckBoxChange caps it at 100 entries and
        /// never stores the same Id twice.
        /// </summary>
        private List<int> checkedId = new();

        /// <summary>
        /// Rows shown in the table, always sorted by Id descending so the newest saved rows come
        /// first; OnAdd puts an unsaved row with Id 0 at index 0.
        /// </summary>
        private List<C3_DevicesCommGroup> dataList = new List<C3_DevicesCommGroup>();
        /// <summary>
        /// Full group list from GroupSer, used by OnGroupIDChanged to look up a group's name from
        /// its ID.
        /// </summary>
        private List<C3_DevicesGroup> groupList = new List<C3_DevicesGroup>();

        //需要用到的验证
        private IEnumerable<Func<string, StringBoolean>> GroupId_Rules { get; set; }

        /// <summary>
        /// 设备ID
        /// </summary>
        private IEnumerable<Func<string, StringBoolean>> EId_Rules { get; set; }

        [Inject] private IJSRuntime JS { get; set; }

        /// <summary>
        /// Group drop-down options labelled "Name(ID)", with group "01" left out so rows cannot be
        /// assigned to it from the selector.
        /// </summary>
        private List<SelectItem> _items = new();

        /// <summary>
        /// Loads the rows and publishes them under "C3_DevCommGroupData" so other code sees the
        /// same list, then reads the port name from session storage and the active PTTID from the
        /// shared table.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            checkedId = new List<int>();
            CommGroupSer.InitData();
            dataList = CommGroupSer.GetList().OrderByDescending(it => it.Id).ToList();
            // C3_Table's Add fails if the key already exists, so the old entry is removed first;
            // the same remove-then-add pattern is used wherever C3_Table is written.
            RendarenHelper.Comm.SpecListening.C3_Table.Remove("C3_DevCommGroupData");
            RendarenHelper.Comm.SpecListening.C3_Table.Add("C3_DevCommGroupData", dataList);
            Com = await SessionStorageSer.GetItem<string>("Com");
            BasicInfo_PTTID = RendarenHelper.Comm.SpecListening.C3_Table["C3_BasicInfo_PTTID"] as string;
            groupList = GroupSer.GetList();
            _items = groupList.Where(iterator => iterator.GroupID != "01").Select(it => new SelectItem(it.GroupName + "(" + it.GroupID + ")", it.GroupID)).ToList();

            await base.OnInitializedAsync();
        }

        private bool _hasAdjustedStyle = false;
        /// <summary>
        /// Runs the button layout script once, after the first render, when the page's elements
        /// exist in the DOM; the flag keeps it from running again.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender && !_hasAdjustedStyle)
            {
                _hasAdjustedStyle = true;
                await AdjustButtonContainerStyle();
            }
            await base.OnAfterRenderAsync(firstRender);
        }

        /// <summary>
        /// Calls the page's adjustButtonContainerStyle script; any JS interop error is caught so it
        /// does not stop rendering.
        /// </summary>
        private async Task AdjustButtonContainerStyle()
        {
            try
            {
                await JS.InvokeVoidAsync("adjustButtonContainerStyle");
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Reloads rows with the current search filters and picks up a newer active PTTID when one
        /// is set; a null value leaves the old one unchanged.
        /// </summary>
        private async Task OnSearch()
        {
            dataList = CommGroupSer.GetList(searchModel).OrderByDescending(it => it.Id).ToList();
            var _BasicInfo_PTTID = RendarenHelper.Comm.SpecListening.C3_Table["C3_BasicInfo_PTTID"] as string;
            if (_BasicInfo_PTTID != null)
            {
                BasicInfo_PTTID = _BasicInfo_PTTID.ToString();
            }
            StateHasChanged();
        }

        /// <summary>
        /// Rereads the active PTTID and the full unfiltered list, then re-renders; the background
        /// write in Connect calls this through InvokeAsync once it finishes.
        /// </summary>
        public async Task OnRefresh()
        {
            BasicInfo_PTTID = RendarenHelper.Comm.SpecListening.C3_Table["C3_BasicInfo_PTTID"] as string;
            dataList = CommGroupSer.GetList().OrderByDescending(it => it.Id).ToList();
            if (string.IsNullOrEmpty(BasicInfo_PTTID))
            {
                _ = Task.Run(async () =>
                {
                });
            }
            StateHasChanged();
        }

        /// <summary>
        /// Polls the shared table once a second for the active PTTID and re-renders when it is
        /// found. The loop stops after the count passes 10, so it runs at most 12 passes, about 12
        /// seconds. One more delay also runs after a successful read.
        /// </summary>
        public async Task GetPTTID()
        {
            var _temp = true;
            var _count = 0;
            while (_temp)
            {
                BasicInfo_PTTID = RendarenHelper.Comm.SpecListening.C3_Table["C3_BasicInfo_PTTID"] as string;
                if (!string.IsNullOrEmpty(BasicInfo_PTTID))
                {
                    _temp = false;
                    StateHasChanged();
                }

                if (_count > 10)
                {
                    _temp = false;
                }

                await Task.Delay(1000);
                _count++;
            }
        }


        /// <summary>
        /// Shows the write progress dialog; ShowPrg sets it and the success, fail and error paths
        /// clear it.
        /// </summary>
        public bool progDlg { get; set; } = false;

        /// <summary>
        /// Percentage from 0 to 100 shown in the progress dialog, set from ShowWriteProgress.
        /// </summary>
        private double Progress { get; set; }
        private string ProgressTip { get; set; }

        #region Data

        private PassWordDlg passwordDlg { get; set; } = default!;

        #endregion

        #region 批量选择/删除功能

        /// <summary>
        /// 是否全选
        /// </summary>
        private bool isCheckAll { get; set; }

        /// <summary>
        /// Handles one row's checkbox. Adding stops at 100 selected Ids and shows an error instead;
        /// unticking removes the Id if it is present.
        /// </summary>
        public void OnCheckBoxChange(bool e, int Id)
        {
            if (e)
            {
                if (checkedId.Count < 100)
                {
                    if (!checkedId.Contains(Id))
                    {
                        checkedId.Add(Id);
                    }
                }
                else
                {
                    ShowMsgInfo("最多只能选择100个", AlertTypes.Error);
                }
            }
            else
            {
                if (checkedId.Contains(Id))
                {
                    checkedId.Remove(Id);
                }
            }

            StateHasChanged();
        }

        /// <summary>
        /// Select-all handler. Every row is marked checked, but checkedId only gets rows outside
        /// group "01", so those rows show as ticked without being sent to batch delete.
        /// </summary>
        public void OnCheckBoxChange2(bool e)
        {
            if (e)
            {
                checkedId = dataList.Where(it=>it.GroupID!="01").Select(it => it.Id).ToList();

                dataList.ToList().ForEach(it => it.IsChecked = true);
            }
            else
            {
                checkedId.Clear();
                dataList.ToList().ForEach(it => it.IsChecked = false);
            }

            isCheckAll = e;

            StateHasChanged();
        }

        /// <summary>
        /// Syncs checkedId with a row's IsChecked flag after a bound checkbox changes; unlike
        /// OnCheckBoxChange it applies no 100-item limit.
        /// </summary>
        private void OnCheckBoxChangeAfter(C3_DevicesCommGroup item)
        {
            if (item.IsChecked)
            {
                if (!checkedId.Contains(item.Id))
                {
                    checkedId.Add(item.Id);
                }
            }
            else
            {
                if (checkedId.Contains(item.Id))
                {
                    checkedId.Remove(item.Id);
                }
            }

            StateHasChanged();
        }
        #endregion
        /// <summary>
        /// Activates the row by writing its PTTID and settings to the device through OnSetInfo.
        /// </summary>
        public async void OnActivate(C3_DevicesCommGroup item) { await OnSetInfo(item); }

        /// <summary>
        /// Deactivates by sending an empty item; OnSetInfo picks the cancelPTTID path when the
        /// item's Id is 0.
        /// </summary>
        public async void OnNoActivate(C3_DevicesCommGroup item)
        {
            item = new();
            await OnSetInfo(item);
        }
        /// <summary>
        /// Publishes the chosen item plus fresh device and group lists into both shared tables, so
        /// code that reads C3_Table or C3_Table2 sees the same data. It then clears the cached
        /// frequency passwords and starts the serial write. Id 0 means cancel and any other Id
        /// means set. When no port name or spec is in the session, only a warning is shown.
        /// </summary>
        public async Task OnSetInfo(C3_DevicesCommGroup item)
        {
            RendarenHelper.Comm.SpecListening.C3_Table.Remove("C3_DevDataItem");
            RendarenHelper.Comm.SpecListening.C3_Table.Add("C3_DevDataItem", item);
            RendarenHelper.Comm.SpecListening.C3_Table2.AddOrUpdate("C3_DevDataItem", item, (key, oldValue) => item);

            var tempDeviceList = CommGroupSer.GetList();
            RendarenHelper.Comm.SpecListening.C3_Table.Remove("C3_DevCommGroupData");
            RendarenHelper.Comm.SpecListening.C3_Table.Add("C3_DevCommGroupData", tempDeviceList);
            RendarenHelper.Comm.SpecListening.C3_Table2.AddOrUpdate("C3_DevCommGroupData", tempDeviceList, (key, oldValue) => tempDeviceList);
            // Short pause between publishing the device list and the group list before the group
            // data is written.
            await Task.Delay(200);
            var groupdataList1 = GroupSer.GetList();
            RendarenHelper.Comm.SpecListening.C3_Table.Remove("C3_DevGroupData");
            RendarenHelper.Comm.SpecListening.C3_Table.Add("C3_DevGroupData", groupdataList1);
            RendarenHelper.Comm.SpecListening.C3_Table2.AddOrUpdate("C3_DevGroupData", groupdataList1, (key, oldValue) => groupdataList1);

            var com = Com;
            var spec = await SessionStorageSer.GetItem<string>("Spec");
            // Empties the stored read and write passwords so Connect reads blank values and passes
            // them to PasswordUtil.GetPwd.
            SessionStorageSer.SetItem<string>("Pwd_FreqRead", "");
            SessionStorageSer.SetItem<string>("Pwd_FreqWrite", "");
            if (!string.IsNullOrEmpty(com) && !string.IsNullOrEmpty(spec))
            {
                if (item.Id == 0)
                {
                    ShowPrg("cancelPTTID");
                    return;
                }

                ShowPrg("setPTTID");
            }
            else
            {
                await ShowMsgInfo(T("端口未连接"), AlertTypes.Warning);
            }
        }

        /// <summary>
        /// After a successful write, copies the sent item into the shared basic info.
        /// PermissionLevel is "0" for group "01", "1" when IsCreateTask is set, and "2" otherwise;
        /// for example, group "03" with IsCreateTask false gives "2". A null item leaves everything
        /// unchanged.
        /// </summary>
        private void SyncBasicInfo(C3_DevicesCommGroup item)
        {
            try
            {
                if (item!=null)
                {
                    RendarenHelper.Comm.SpecListening.C3_Table["C3_BasicInfo_PTTID"] = item.PTTID;
                    RendarenHelper.Comm.SpecListening.C3_Table2.TryGetValue("C3_BasicInfo", out var _tempbasicInfo);
                    var temp_basicInfo = _tempbasicInfo as C3_BasicInfo;
                    temp_basicInfo.PTTID = item.PTTID;
                    temp_basicInfo.GroupID = item.GroupID;
                    temp_basicInfo.GroupName = item.GroupName;
                    temp_basicInfo.EquipmentID = item.EquipmentID;
                    temp_basicInfo.EquipmentName = item.EquipmentName;
                    temp_basicInfo.PermissionLevel = item.GroupID == "01" ? "0" : item.IsCreateTask ? "1" : "2";
                    RendarenHelper.Comm.SpecListening.C3_Table2.AddOrUpdate("C3_BasicInfo", temp_basicInfo, (key, oldValue) => temp_basicInfo);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Sends the local time to the device as a hex command: a fixed header, the year from
        /// DataConvertUtil.IntToLEStr, then month, day, hour, minute and second as two hex digits
        /// each (hour 13 gives "0D"), then a CRC16 and "FF".
        /// </summary>
        public async Task OnSyncTime()
        {
            try
            {
                var spec = await SessionStorageSer.GetItem<string>("Spec");
                var send_head = "5244545001000000000000000d00640000000001";
                var now = DateTime.Now;
                var send_time = DataConvertUtil.IntToLEStr(now.Year, 2) +
                                now.Month.ToString("X2") +
                                now.Day.ToString("X2") +
                                now.Hour.ToString("X2") +
                                now.Minute.ToString("X2") +
                                now.Second.ToString("X2");
                var sendCmd = send_head + send_time;
                // The command is a hex string with two characters per byte, so half its length is
                // the byte count passed to the CRC routine. Success is reported once SendData
                // returns without throwing.
                RendarenService.SendData(sendCmd + CRCUtil.CalculateCRC16(sendCmd, (short)((sendCmd).Length / 2), 2) + "FF", spec);
                await ShowMsgInfo(T("同步时间成功"), AlertTypes.Success);
            }
            catch (Exception ex)
            {
                await ShowMsgInfo(T("同步时间失败"), AlertTypes.Error);
            }
        }
        /// <summary>
        /// Starts a new inline row. It refuses at 100 rows, and allows only one unsaved row (Id 0)
        /// at a time, inserted at the top in edit mode.
        /// </summary>
        private async Task OnAdd()
        {
            if (dataList.Count >= 100)
            {
                await ShowMsgInfo(T("最多只能添加100个设备"), AlertTypes.Error);
                return;
            }

            if (dataList.Where(it => it.Id == 0).Count() > 0)
            {
                return;
            }

            var item = new C3_DevicesCommGroup();
            item.IsEdit = true;
            dataList.Insert(0, item);
            StateHasChanged();
        }

        /// <summary>
        /// A double click puts the row into inline edit mode; nothing is saved until OnVerify runs.
        /// </summary>
        private async Task OndbClick(C3_DevicesCommGroup item)
        {
            item.IsEdit = true;
            StateHasChanged();
        }

        /// <summary>
        /// Sets the group ID and copies the matching group's name from groupList; an empty
        /// selection changes only the ID.
        /// </summary>
        private void OnGroupIDChanged(string e, C3_DevicesCommGroup context)
        {
            context.GroupID = e;
            if (!string.IsNullOrEmpty(e))
            {
                context.GroupName = groupList.Where(it => it.GroupID == e).Select(it => it.GroupName).First();
            }
        }
        /// <summary>
        /// Clamps typed group IDs to two-digit text. Non-numeric input becomes "02" and values
        /// above 0x1D (29) become "29", so "35" turns into "29"; in-range numbers are left as
        /// typed.
        /// </summary>
        private void ValidateInput1(string e, C3_DevicesCommGroup item)
        {
            int minValue = 0x02;
            int maxValue = 0x1D;
            if (!string.IsNullOrEmpty(e))
            {
                if (!int.TryParse(e.ToString(), out int n))
                {
                    item.GroupID = minValue.ToString("D2");
                }
                else
                {
                    if (n < 0x00)
                    {
                        item.GroupID = minValue.ToString("D2");
                    }
                    else if (n > maxValue)
                    {
                        item.GroupID = maxValue.ToString("D2");
                    }
                }
            }
        }

        /// <summary>
        /// Clamps typed equipment IDs: spaces are stripped, non-numeric input becomes "00" and
        /// values above 0x63 (99) become "99", so "150" turns into "99". TryParse runs on the raw
        /// input, not the stripped value.
        /// </summary>
        private void ValidateInput2(string e, C3_DevicesCommGroup item)
        {
            var minValue = 0x00;
            var maxValue = 0x63;
            if (!string.IsNullOrEmpty(e))
            {
                item.EquipmentID = e.Replace(" ", "");
                if (!int.TryParse(e.ToString(), out int n))
                {
                    item.EquipmentID = minValue.ToString("D2");
                }
                else
                {
                    if (n < 0x00)
                    {
                        item.EquipmentID = minValue.ToString("D2");
                    }
                    else if (n > maxValue)
                    {
                        item.EquipmentID = maxValue.ToString("D2");
                    }
                }
            }
        }

        // 验证方法
        private void OnBlurInput1(C3_DevicesCommGroup item)
        {
            // On blur a group ID of 0 or below is replaced with "01"; non-numeric text is left for
            // OnVerify to reject or pad.
            if (int.TryParse(item.GroupID, out int value))
            {
                if (value <= 0)
                {
                    item.GroupID = "01";
                }
            }
        }
        /// <summary>
        /// On blur a numeric equipment ID is rewritten as two digits, so "7" becomes "07".
        /// </summary>
        private void OnBlurInput2(C3_DevicesCommGroup item)
        {
            if (int.TryParse(item.EquipmentID, out int value))
            {
                if (value < 0)
                {
                    item.EquipmentID = "00";
                }
                item.EquipmentID = value.ToString("D2");
            }
        }

        /// <summary>
        /// Keeps only characters with code 127 or below and cuts the result to 14 characters,
        /// matching the 14-character limit checked in OnVerify and used on import.
        /// </summary>
        private void OnEquipmentNameInput(string value, C3_DevicesCommGroup item)
        {
            if (string.IsNullOrEmpty(value))
            {
                item.EquipmentName = "";
                return;
            }

            char[] _char = value.Where(c => c <= 127).ToArray();

            if (_char.Length>14)
            {
                Array.Resize(ref _char, 14);
            }

            item.EquipmentName = new string(_char);

        }

        /// <summary>
        /// Validates an edited row before saving: group, equipment ID and name are required, and
        /// the name is limited to 14 characters. Both IDs are left-padded to two digits ("5"
        /// becomes "05"). The result must not match another row's group and equipment pair. Only
        /// when all checks pass is OnSave called and true returned.
        /// </summary>
        private async Task<bool> OnVerify(C3_DevicesCommGroup item)
        {
            item.IsEdit = true;
            // The row itself is left out so re-saving an unchanged row does not count as a
            // duplicate.
            var list = dataList.Where(it => it.Id != item.Id).ToList();
            if (string.IsNullOrEmpty(item.GroupID))
            {
                await ShowMsgInfo(T("请选择") + T("分组ID"), AlertTypes.Error);
                return false;
            }
            if (string.IsNullOrEmpty(item.EquipmentID))
            {
                await ShowMsgInfo(T("请填写") + T("设备ID"), AlertTypes.Error);

                return false;
            }

            if (string.IsNullOrEmpty(item.EquipmentName))
            {
                await ShowMsgInfo(T("请填写") + T("设备别名"), AlertTypes.Error);

                return false;
            }
            if (item.EquipmentName?.Length > 14)
            {
                await ShowMsgInfo(T("设备别名不能超过14个字符"), AlertTypes.Error);

                return false;
            }
            item.GroupID = item.GroupID.PadLeft(2, '0');
            item.EquipmentID = item.EquipmentID.PadLeft(2, '0');
            if (!string.IsNullOrEmpty(item.EquipmentID))
            {
                if (list.Where(it => item.EquipmentID == it.EquipmentID && it.GroupID == item.GroupID).Count() > 0)
                {
                    await ShowMsgInfo(T("分组内设备ID已存在"), AlertTypes.Error);

                    return false;
                }
            }
            else
            {
                await ShowMsgInfo(T("设备ID不能为空"), AlertTypes.Error);
                return false;
            }

            await OnSave(item);
            return true;
        }

        /// <summary>
        /// Saves a row: Id 0 builds a new model, while any other Id edits the existing instance in
        /// dataList. PTTID is the group ID followed by the equipment ID, so "03" and "07" give
        /// "0307". The list is then reloaded through OnSearch.
        /// </summary>
        private async Task OnSave(C3_DevicesCommGroup item)
        {
            var model = new C3_DevicesCommGroup();
            if (item.Id != 0)
            {
                model = dataList.Where(it => it.Id == item.Id).First();
            }
            model.GroupID = item.GroupID;
            model.GroupName = item.GroupName;
            model.EquipmentID = item.EquipmentID;
            model.EquipmentName = item.EquipmentName;
            model.PTTID = item.GroupID + item.EquipmentID;
            model.IsEdit = false;
            model.IsCreateTask = item.IsCreateTask;

            if (CommGroupSer.OnSave(model))
            {
                await ShowMsgInfo(T("保存成功"), AlertTypes.Success);
            }
            else
            {
                await ShowMsgInfo(T("保存失败"), AlertTypes.Error);
            }

            await OnSearch();
        }

        /// <summary>
        /// Asks for confirmation, then deletes a single row by Id.
        /// </summary>
        private async Task OnDeleteConfirm(int Id)
        {
            if (await PopupService.ConfirmAsync(T("Delete"), T("确定要删除吗？")))
            {
                await OnDelete(Id);
            }
        }

        /// <summary>
        /// Deletes one row in the store and reloads the table; the result is shown as a snackbar.
        /// </summary>
        private async Task OnDelete(int Id)
        {
            if (CommGroupSer.Delete(Id))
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
        /// 批量删除
        /// </summary>
        private async Task OnBatchDel()
        {
            if (checkedId != null && checkedId.Count > 0)
            {
                if (!string.IsNullOrEmpty(BasicInfo_PTTID))
                {
                    var _temp = 0;
                    try
                    {
                        _temp = dataList.Where(it => it.PTTID == BasicInfo_PTTID).Select(it => it.Id).First();
                    }
                    catch { }
                    if (_temp != 0 && checkedId.Contains(_temp))
                    {
                        await ShowMsgInfo(T("不能删除激活的设备"), AlertTypes.Error);
                        return;
                    }
                }

                // checkedId is not cleared here, so the same Ids stay selected after the reload.
                if (CommGroupSer.BatchDelete(checkedId))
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
        /// <summary>
        /// 清空弹窗
        /// </summary>
        /// <returns></returns>
        private async Task OnClearConfirm()
        {
            if (await PopupService.ConfirmAsync(T("清空"), T("确定要清空列表吗？")))
            {
                await OnDeleteAll();
            }
        }

        /// <summary>
        /// 清空
        /// </summary>
        /// <returns></returns>
        private async Task OnDeleteAll()
        {
            // Clears all rows but keeps the active device. Its row is found first, unless its
            // PTTID is "0100", and after the delete it is saved again with Id 0 so it is inserted
            // as a new record.
            var firstC3_DevicesCommGroup = dataList.FirstOrDefault(it => it.PTTID == BasicInfo_PTTID && it.PTTID != "0100");
            if (CommGroupSer.Delete())
            {
                if (firstC3_DevicesCommGroup != null)
                {
                    firstC3_DevicesCommGroup.Id = 0;
                    CommGroupSer.OnSave(firstC3_DevicesCommGroup);
                }
                await ShowMsgInfo(T("删除成功"), AlertTypes.Success);
            }
            else
            {
                await ShowMsgInfo(T("删除失败"), AlertTypes.Error);
            }

            await OnSearch();
        }

        #region 下发功能

        /// <summary>
        /// Opens the progress dialog and runs Connect on a thread-pool task so the page stays
        /// responsive. Connect therefore updates the UI only through InvokeAsync.
        /// </summary>
        private void ShowPrg(string type)
        {
            ProgressTip =T("IsConnecting");
            Progress = 0;
            progDlg = true;

            _ = Task.Run(async () =>
            {
                await Connect(type);
            });
        }

        /// <summary>
        /// Opens the serial port from the session's Com and Spec values and runs the write steps
        /// for the given type. cancelPTTID sends only SetPTTID; setPTTID also sends
        /// SetIndividualModel and WriteOther. Progress and the result arrive through
        /// ShowWriteProgress, and the list is refreshed once the write call returns.
        /// </summary>
        private async Task Connect(string type)
        {
            var com = await SessionStorageSer.GetItem<string>("Com");
            var spec = await SessionStorageSer.GetItem<string>("Spec");
            var isNeedPwd = await SessionStorageSer.GetItem<bool?>("IsNeedPwd");
            var IsRead = type == "read" ? true : false;
            if (!string.IsNullOrEmpty(com) && !string.IsNullOrEmpty(spec))
            {
                var pwd_read = await SessionStorageSer.GetItem<string>("Pwd_FreqRead");
                var pwd_write = await SessionStorageSer.GetItem<string>("Pwd_FreqWrite");

                // Only "read" counts as a read; both PTTID types pass false, so the write password
                // applies.
                PasswordUtil.GetPwd(pwd_read, pwd_write, IsRead);
                try
                {
                    if (RendarenService.OpenPort(com, spec))
                    {
                        if (type == "cancelPTTID")
                        {
                            ProgressTip = T("Setting");
                            await InvokeAsync(() =>
                            {
                                StateHasChanged();
                            });
                            RendarenService.WriteIndividualModel(com, spec, ShowWriteProgress, SerialOperationStreamUtil.SerialStepType.SetPTTID);
                        }
                        else if (type == "setPTTID")
                        {
                            ProgressTip = T("Setting");
                            await InvokeAsync(() =>
                            {
                                StateHasChanged();
                            });
                            var tempList = new List<SerialOperationStreamUtil.SerialStepType>
                            {
                                SerialOperationStreamUtil.SerialStepType.SetPTTID,
                                SerialOperationStreamUtil.SerialStepType.SetIndividualModel,
                                SerialOperationStreamUtil.SerialStepType.WriteOther
                            };
                           RendarenService.WriteIndividualModel(com, spec, ShowWriteProgress, tempList);
                        }
                    }
                    else
                    {
                        await ShowMsgInfo(T("ConnectFail"), AlertTypes.Error);
                    }

                    await InvokeAsync(OnRefresh);
                }
                catch (Exception)
                {
                    await InvokeAsync(() =>
                    {
                        progDlg = false;
                        StateHasChanged();
                    });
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
        /// Progress callback for WriteIndividualModel, called with a status, a step number p and a
        /// total t. "Success" closes the dialog, syncs basic info from the sent item and dispatches
        /// a Refresh message to other listeners. "Fail" resets progress and reports an error.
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
                    var spec = await SessionStorageSer.GetItem<string>("Spec");
                    // The item is read from C3_Table first, and C3_Table2 is used when that gives
                    // null; OnSetInfo writes it to both.
                    var sendItem = RendarenHelper.Comm.SpecListening.C3_Table["C3_DevDataItem"] as C3_DevicesCommGroup;
                    if (sendItem == null)
                    {
                        RendarenHelper.Comm.SpecListening.C3_Table2.TryGetValue("C3_DevDataItem",out var _tempitem);
                        sendItem =_tempitem as C3_DevicesCommGroup;
                    }
                    SyncBasicInfo(sendItem);
                    await ShowMsgInfo(T("WriteSuccess"), AlertTypes.Success);
                    DispatchService.Dispatch(new DispatchEntry<VMMsgData>()
                    {
                        Entry = new VMMsgData(MsgType.Refresh),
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
                        // Converts steps to a whole percentage, for example p=1 and t=3 gives
                        // 33.33, which rounds to 33. Calls with p of 0 are skipped, so t is never
                        // divided into 0.
                        Progress = Math.Ceiling(Math.Round((double)p / t * 100));
                        await InvokeAsync(() =>
                        {
                            StateHasChanged();
                        });
                    }
                    break;
            }
        }

        #endregion 下发功能

        #region 导入导出

        /// <summary>
        /// 导出Excel
        /// </summary>
        public async Task<bool> OnExport()
        {
            try
            {
                var data = CommGroupSer.GetList();
                if (data != null && data.Count > 0)
                {
                    var ImportData = data
                        .OrderByDescending(it => it.Id)
                        .Select(item =>
                        {
                            dynamic row = new ExpandoObject();
                            var dict = (IDictionary<string, object>)row;
                            // Null group fields become empty strings so those cells are written as
                            // blank text.
                            dict["GroupID"] = item.GroupID ?? "";
                            dict["GroupName"] = item.GroupName ?? "";
                            dict["EquipmentID"] = item.EquipmentID;
                            dict["EquipmentName"] = item.EquipmentName;
                            dict["PTTID"] = item.PTTID;
                            dict["Is_CreateTask"] = item.IsCreateTask;
                            return row;
                        })
                        .ToList<dynamic>();
                    var fileName = DateTime.Now.ToString("yyyyMMddHHmmssffff");
                    var fName = "Devices_ExportFile" + fileName + ".xlsx";

                    string saveExcelFile = await FileService.SaveExcelFile(fName);
                    if (string.IsNullOrEmpty(saveExcelFile))
                    {
                        return false;
                    }
                    // Any file already at the chosen path is removed first so the save writes a
                    // fresh file.
                    if (File.Exists(saveExcelFile))
                    {
                        File.Delete(saveExcelFile);
                    }
                    MiniExcel.SaveAs(
                        Path.Combine(saveExcelFile),
                        ImportData,
                        configuration: new OpenXmlConfiguration
                        {
                            TableStyles = TableStyles.None,
                            AutoFilter = false
                        }
                    );

                    await OnRefresh();
                    return true;
                }
                else
                {
                    await ShowMsgInfo(T("无数据"), AlertTypes.Error);
                    await OnRefresh();
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 导入Excel
        /// </summary>
        public async Task<bool> OnImport()
        {
            List<C3_DevicesCommGroup> backupList = null;
            try
            {
                var fName = await FileService.SelectExcelFile();
                if (string.IsNullOrEmpty(fName) || !File.Exists(fName))
                {
                    await ShowMsgInfo(T("请选择有效的Excel文件"), AlertTypes.Error);
                    return false;
                }
                var stream = MiniExcel.Query<DevicesCommGroupDto>(fName).Take(100).ToList();
                var tempList = new List<C3_DevicesCommGroup>();
                // Highest group number allowed: 29 when the shared fixed info has SaleTerr 1,
                // otherwise 15. If there is no fixed info, the default of 15 stays.
                var limitGroup = 15;
                RendarenHelper.Comm.SpecListening.C3_Table2.TryGetValue("C3_FixedInfo", out var _fixedInfo);
                var fixedInfo = _fixedInfo as C3_FixedInfo;
                if (fixedInfo != null)
                {
                    if (fixedInfo.SaleTerr == 1)
                    {
                        limitGroup = 29;
                    }
                    else
                    {
                        limitGroup = 15;
                    }
                }

                foreach (var item in stream)
                {

                    char[] gResult = (item.GroupName ?? "").Where(c => c <= 127).ToArray();
                    char[] eResult = (item.EquipmentName ?? "").Where(c => c <= 127).ToArray();
                    if (gResult.Length > 14)
                    {
                        Array.Resize(ref gResult, 14);
                    }
                    if (eResult.Length > 14)
                    {
                        Array.Resize(ref eResult, 14);
                    }
                    var GroupName = new string(gResult);
                    var EquipmentName = new string(eResult);

                    // A group ID that fails to parse leaves 0 and the row is rejected. A bad
                    // equipment ID also gives 0, which passes the 0 to 99 range check and becomes
                    // "00".
                    int.TryParse(item.GroupID, out var gInt);
                    if (gInt > 0 && gInt <= limitGroup)
                    {
                        int.TryParse(item.EquipmentID, out var eInt);
                        if (eInt >= 0 && eInt <= 99 && !string.IsNullOrEmpty(GroupName) && !string.IsNullOrEmpty(EquipmentName))
                        {
                            // IDs are rewritten as two digits, so a sheet row with group "3" and
                            // equipment "7" gives PTTID "0307". A later row with the same PTTID is
                            // dropped.
                            var groupId = gInt.ToString("D2");
                            var eId = eInt.ToString("D2");
                            if (!tempList.Any(it => it.PTTID == groupId + eId))
                            {
                                tempList.Add(new C3_DevicesCommGroup()
                                {
                                    GroupID = groupId,
                                    GroupName = GroupName,
                                    EquipmentID = eId,
                                    EquipmentName = EquipmentName,
                                    PTTID = groupId + eId,
                                    IsCreateTask = item.IsCreateTask,
                                });
                            }
                        }
                    }

                }
                if (tempList.Count == 0)
                {
                    await ShowMsgInfo(T("无有效数据导入"), AlertTypes.Error);
                    return false;
                }
                // The active device's row is reset to Id 0 so it is inserted again, and its
                // IsCreateTask is cleared before it goes at the front of the list.
                var firstC3_DevicesCommGroup = dataList.FirstOrDefault(it => it.PTTID == BasicInfo_PTTID);
                if (firstC3_DevicesCommGroup != null)
                {
                    firstC3_DevicesCommGroup.IsCreateTask = false;
                    firstC3_DevicesCommGroup.Id = 0;
                    firstC3_DevicesCommGroup.IsEdit = false;
                    tempList.Insert(0, firstC3_DevicesCommGroup);
                }

                // The existing rows are deleted before the batch save runs. They are kept in
                // backupList and saved again if the import fails.
                backupList = CommGroupSer.GetList().ToList();
                CommGroupSer.Delete();
                // Rows in the default group "01" and sheet rows whose PTTID matches the active one
                // are left out, and at most 99 rows are saved, so the list stays within the
                // 100-device limit.
                var temp = tempList.Where(it => it.GroupID != "01" && (it.PTTID != BasicInfo_PTTID || it == firstC3_DevicesCommGroup)).Take(99).ToList();
                var tempResult = CommGroupSer.OnBatchSave(temp);
                if (tempResult > 0)
                {
                    // More than 99 candidates means some rows were cut by the Take(99), so the
                    // success message also states the 100-device limit.
                    if (tempList.Count > 99)
                    {
                        await ShowMsgInfo(T("导入成功") + "," + T("最多只能添加100个设备"), AlertTypes.Success);
                    }
                    else
                    {
                        await ShowMsgInfo(T("导入成功"), AlertTypes.Success);
                    }


                    await OnRefresh();
                    return true;
                }
                else
                {
                    RestoreList(backupList);
                    await ShowMsgInfo(T("导入失败"), AlertTypes.Error);
                    return false;
                }
            }
            catch (Exception ex)
            {
                RestoreList(backupList);
                await ShowMsgInfo(T("导入失败"), AlertTypes.Error);

                return false;
            }
        }

        /// <summary>
        /// Puts the saved rows back after a failed import. Ids are zeroed so each row is inserted
        /// as a new record, every current row is deleted, and the list is batch-saved. Errors
        /// during the restore are caught and not reported.
        /// </summary>
        private void RestoreList(List<C3_DevicesCommGroup> list)
        {
            if (list == null) return;
            try
            {
                list.ForEach(it => it.Id = 0);
                CommGroupSer.BatchDelete(CommGroupSer.GetList().Select(it => it.Id).ToList());
                CommGroupSer.OnBatchSave(list);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shows a snackbar that is closeable and lasts one second by default; every message on
        /// this page goes through it.
        /// </summary>
        public async Task ShowMsgInfo(string content, AlertTypes type, int timeout = 1000, bool closeable = true)
        {
            await PopupService.EnqueueSnackbarAsync(content, type, closeable, timeout);
        }

        #endregion 导入导出
    }
}
