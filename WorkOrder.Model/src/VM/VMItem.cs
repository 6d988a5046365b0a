/*
 * View-model types: combo box and channel option items with nullable ids, names, values or status
 * flags, a zone holding its channel options, a label/value pair, and the message kinds and payload
 * passed between parts of the app. MsgType gives several names to the same nine values, so
 * comparing messages compares numbers, not names. VMMsgData pairs one MsgType, fixed at
 * construction, with optional Data, Com and Spec strings.
 */
using LiteDB;
using System.Collections.Generic;

namespace WorkOrder.Model.VM
{
    public class ComBoboxType
    {
        public int? Id { get; set; }
        public string? Name { get; set; }
    }

    /// <summary>
    /// Same shape as ComBoboxType plus a string Value; CTCSS_DCSDecComBoboxType below holds its
    /// Value as a decimal instead.
    /// </summary>
    public class CTCSS_DCSComBoboxType
    {
        public int? Id { get; set; }
        public string? Name { get; set; }
        public string? Value { get; set; }
    }
    public class CTCSS_DCSDecComBoboxType
    {
        public int? Id { get; set; }
        public string? Name { get; set; }
        public decimal? Value { get; set; }
    }
    public class ScanChannelType
    {
        public int? Id { get; set; }
        public string? Name { get; set; }
        public bool? Status { get; set; }
    }
    public class AreaChannelType
    {
        public int? Id { get; set; }
        public string? Name { get; set; }
        public bool? Status { get; set; }
    }

    public class SpecifyZoneType
    {
        public int? Id { get; set; }
        public string? Name { get; set; }
        public List<ComBoboxType>? SpecifyChannelList { get; set; }
    }

    public class VMItem
    {
        public string? Label { get; set; }
        public string? Value { get; set; }
        public VMItem(string label, string value) { Label = label; Value = value; }
    }

    /// <summary>
    /// Each alias below equals one of the nine values above, so Refresh == RefreshPage is true. Two
    /// aliases of one value can't both be case labels in one switch. ToString on value 2 gives only
    /// one of its five names.
    /// </summary>
    public enum MsgType
    {
        /// <summary>
        /// 连接设备成功
        /// </summary>
        ConnectSuccess = 0,
        /// <summary>
        /// 刷新LeftMenu
        /// </summary>
        RefreshProjectLeftMenu = 1,
        /// <summary>
        /// 刷新按钮
        /// </summary>
        RefreshPage = 2,
        /// <summary>
        /// 连接设备
        /// </summary>
        ConnectDevice = 3,
        /// <summary>
        /// 断开设备
        /// </summary>
        DisconnectDevice = 4,
        /// <summary>
        /// 刷新Com和Spec
        /// </summary>
        SelectSpec = 5,
        /// <summary>
        /// 登录成功
        /// </summary>
        LoginSuccess = 6,
        /// <summary>
        /// 退出登录
        /// </summary>
        LogOut = 7,
        /// <summary>
        /// Spec set, no effect.
        /// </summary>
        SetSpec = 8,

        // The same messages under the names their senders and handlers use.
        ConnEnable = ConnectSuccess,
        Loaded = ConnectSuccess,
        LoadRendarenSucc = ConnectSuccess,
        DashboardChanged = ConnectSuccess,
        Def = RefreshPage,
        OnLangChanged = RefreshPage,
        Refresh = RefreshPage,
        RefreshTask = RefreshPage,
        Connect = ConnectDevice,
        OnLogin = ConnectDevice,
        BarClick = ConnectDevice,
        DisConnect = DisconnectDevice,
        Unloaded = DisconnectDevice,
        OnClosePort = DisconnectDevice,
        NewRendaren = SelectSpec,
        IsLoginSucess = LoginSuccess,
        Logout = LogOut,
    }
    /// <summary>
    /// Only the message kind is required; Data, Com and Spec stay null until set.
    /// </summary>
    public class VMMsgData
    {
        public VMMsgData(MsgType mt) {
            this.MsgType = mt;
        }

        public string? Data { get; set; }
        public string? Com { get; set; }
        public string? Spec { get; set; }
        public MsgType MsgType { get; set; }
    }
    public class VMRecentDevice
    {
        public string? Key { get; set; }
        /// <summary>
        /// Unnamed tuple, read as Item1 and Item2; a new instance holds (null, null).
        /// </summary>
        public (string, string) ComAndSpec { get; set; }
    }

}
