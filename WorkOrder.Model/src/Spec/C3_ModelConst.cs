/*
 * Data models for the C3 work-order screens: device basic info, device groups and group members,
 * tasks, task templates, task and system logs, and password change requests. C3_DevicesCommGroup
 * marks its key with LiteDB's BsonId and keeps IsEdit and IsChecked out of stored documents.
 * Several classes pair a DateTime? with a string property computed from it, and those string
 * setters are empty, so only the DateTime holds data. The Dto classes map properties to
 * spreadsheet headers through MiniExcel's ExcelColumnName, and TaskMgtDto's date strings also
 * parse back into their DateTime values.
 */
using LiteDB;
using MiniExcelLibs.Attributes;
using System;

namespace WorkOrder.Model.Spec
{
    public class C3_BasicInfo
    {
        public string MachineModel { get; set; }
        public string MachineSerialNumber { get; set; }
        public string Frequency { get; set; }

        public string PTTID { get; set; }
        /// <summary>
        /// 设备编号
        /// </summary>
        public string EquipmentID { get; set; }
        /// <summary>
        /// 设备别名
        /// </summary>
        public string EquipmentName { get; set; }
        /// <summary>
        ///  设备分组
        /// </summary>
        public string GroupID { get; set; }
        public string GroupName { get; set; }
        /// <summary>
        /// 权限级别 工單主管 管理員 員工
        /// </summary>
        public string PermissionLevel { get; set; }
        /// <summary>
        /// 设备当前版本
        /// </summary>
        public string Version { get; set; }
        /// <summary>
        /// 设备类型
        /// </summary>
        public string EquipmentType { get; set; }
    }
    public class C3_Channel
    {
    }

    public class C3_DevicesCommGroup
    {
        /// <summary>
        /// Id 
        /// </summary>
        [BsonId]
        public int Id { get; set; }
        public string GroupID { get; set; }
        public string GroupName { get; set; }
        /// <summary>
        /// 设备编号
        /// </summary>
        public string EquipmentID { get; set; }
        /// <summary>
        /// 设备别名
        /// </summary>
        public string EquipmentName { get; set; }
        public string PTTID { get; set; } = string.Empty;
        /// <summary>
        /// Both selected indexes are plain stored ints; nothing in this class ties them to GroupID
        /// or EquipmentID.
        /// </summary>
        public int SelectedIndex_GID { get; set; }
        public int SelectedIndex_EID { get; set; }
        /// <summary>
        ///  创建任务模板
        /// </summary>
        public bool IsCreateTask { get; set; }
        /// <summary>
        /// BsonIgnore keeps this edit flag and IsChecked below out of LiteDB documents, so both
        /// read back as false after a load.
        /// </summary>
        [BsonIgnore]
        public bool IsEdit { get; set; }
        [BsonIgnore]
        public bool IsChecked { get; set; }
    }
    /// <summary>
    /// Adds no members; it has exactly the properties of C3_DevicesCommGroup.
    /// </summary>
    public class DevicesCommGroupSearchModel : C3_DevicesCommGroup
    {

    }
    /// <summary>
    /// Has no BsonId attribute, but LiteDB's convention of using a property named Id as the key
    /// still applies if this class is stored. IsEdit here is not ignored, so it would be stored
    /// too.
    /// </summary>
    public class C3_DevicesGroup
    {
        /// <summary>
        /// Id 
        /// </summary>
        public int Id { get; set; }
        public string GroupID { get; set; }
        public string GroupName { get; set; }
        public bool IsEdit { get; set; }
        public int SelectedIndex_GID { get; set; }
    }
    public class DevicesGroupSearchModel : C3_DevicesGroup
    {

    }
    public class C3_FixedInfo
    {
        public string MachineModel { get; set; }
        public int SaleTerr { get; set; } = 99;
    }
    public class C3_LoginPassWord
    {
        public int Id { get; set; }
        public string? machineType { get; set; }
        public string? oldpassword { get; set; }
        public string? password { get; set; }
    }
    public class C3_SystemLog
    {
        public int Id { get; set; }
        public string? ItemType { get; set; }
        public string? ItemDesciption { get; set; }
        /// <summary>
        /// Formats UpdateTime to the second only when it is later than the 1900 cutoff, and returns
        /// an empty string otherwise, including for null. A DateTime.MinValue read from storage,
        /// for example, gives "". The empty setter discards any assigned value, so a serializer can
        /// write it without effect.
        /// </summary>
        public string UpdateTimeStr
        {
            get
            {
                if (UpdateTime != null && UpdateTime > DateTime.Parse("1900/1/1"))
                {
                    return (UpdateTime ?? DateTime.Now).ToString("yyyy-MM-dd HH:mm:ss");
                }
                else
                {
                    return string.Empty;
                }
            }
            set { }
        }
        public DateTime? UpdateTime { get; set; }
    }
    /// <summary>
    /// Keeps progress both as a nullable enum and as a string, and UpdateTime raw, with no
    /// formatted string property.
    /// </summary>
    public class C3_TaskLog
    {
        public string? TaskName { get; set; }
        public string? SerialNumber { get; set; }
        public string ETSN { get; set; }
        public string? TaskProjgressVal { get; set; }
        public TaskProgressEnum? TaskProjgress { get; set; }
        public DateTime? UpdateTime { get; set; }
    }
    public class C3_TaskMgt
    {
        /// <summary>
        /// Id 
        /// </summary>
        public int Id { get; set; }
        public string? TaskName { get; set; }
        public string? Description { get; set; }
        public string? SerialNumber { get; set; }
        public bool IsCheckGroup { get; set; } = false;
        public string? PTTID { get; set; }
        public string? ExecGroup { get; set; }
        public string? ExecGroupName { get; set; }
        public string? ExecEquipmentName { get; set; }
        public DateTime? StartTime { get; set; }

        /// <summary>
        /// Same rule as UpdateTimeStr but to the minute, so a time of 14:05:09 shows as 14:05;
        /// assigning to it does nothing.
        /// </summary>
        public string StartTimeStr
        {
            get
            {
                if (StartTime != null && StartTime > DateTime.Parse("1900/1/1"))
                {
                    return (StartTime ?? DateTime.Now).ToString("yyyy-MM-dd HH:mm");
                }
                else
                {
                    return string.Empty;
                }
            }
            set { }
        }
        public DateTime? EndTime { get; set; }
        /// <summary>
        /// Applies the same cutoff and format to EndTime, independently of StartTime; no check
        /// orders the two.
        /// </summary>
        public string EndTimeStr
        {
            get
            {
                if (EndTime != null && EndTime > DateTime.Parse("1900/1/1"))
                {
                    return (EndTime ?? DateTime.Now).ToString("yyyy-MM-dd HH:mm");
                }
                else
                {
                    return string.Empty;
                }
            }
            set { }
        }
        /// <summary>
        /// The enum state and the text in TaskProjgressVal are separate properties set
        /// independently; the text starts empty, not null.
        /// </summary>
        public TaskProgressEnum? TaskProjgress { get; set; }
        public string TaskProjgressVal { get; set; } = string.Empty;
        public string? TransmittiEquipment { get; set; }
        public int TaskType { get; set; }
        public DateTime? OpetationTime { get; set; }
    }
    public class TaskMgtSearchModel : C3_TaskMgt
    {

    }
    public class C3_TaskMgtTemplate
    {
        /// <summary>
        /// Id 
        /// </summary>
        public int Id { get; set; }
        public string? TaskName { get; set; }
        public string? Description { get; set; }
        public int Priority { get; set; }
    }
    /// <summary>
    /// Derives from C3_TaskMgt, so it carries the task fields such as StartTime, not
    /// C3_TaskMgtTemplate's Priority.
    /// </summary>
    public class TemplateTaskMgtSearchModel : C3_TaskMgt
    {
 
    }

    /// <summary>
    /// Column headers match the property names except IsCreateTask, which is read and written under
    /// "Is_CreateTask".
    /// </summary>
    public class DevicesCommGroupDto
    {
        [ExcelColumnName("GroupID")]
        public string GroupID { get; set; }
        [ExcelColumnName("GroupName")]
        public string GroupName { get; set; }
        [ExcelColumnName("EquipmentID")]
        /// <summary>
        /// 设备编号
        /// </summary>
        public string EquipmentID { get; set; }
        [ExcelColumnName("EquipmentName")]
        /// <summary>
        /// 设备别名
        /// </summary>
        public string EquipmentName { get; set; }
        [ExcelColumnName("PTTID")]
        public string PTTID { get; set; } = string.Empty;
        [ExcelColumnName("Is_CreateTask")]
        /// <summary>
        ///  创建任务模板
        /// </summary>
        public bool IsCreateTask { get; set; }
    }
    /// <summary>
    /// Headers contain spaces and GroupName maps to "Group Alias", so a sheet must use those exact
    /// texts.
    /// </summary>
    public class DevicesGroupDto
    {
        [ExcelColumnName("Group ID")]
        public string GroupID { get; set; }
        [ExcelColumnName("Group Alias")]
        public string GroupName { get; set; }
    }
    public class TaskMgtDto
    {
        [ExcelColumnName("TaskName")]
        public string? TaskName { get; set; }
        [ExcelColumnName("Description")]
        public string? Description { get; set; }
        [ExcelColumnName("SerialNumber")]
        public string? SerialNumber { get; set; }
        [ExcelColumnName("PTTID")]
        public string? PTTID { get; set; }
        /// <summary>
        /// Has no column attribute; the sheet value reaches it through StartTimeStr.
        /// </summary>
        public DateTime? StartTime { get; set; }
        /// <summary>
        /// The getter writes the date only, as yyyy-MM-dd, so any time of day is lost when written
        /// out and read back.
        /// </summary>
        [ExcelColumnName("StartTime")]
        public string StartTimeStr
        {
            get
            {
                if (StartTime != null && StartTime > DateTime.Parse("1900/1/1"))
                {
                    return ((DateTime)StartTime).ToString("yyyy-MM-dd");
                }
                else
                {
                    return string.Empty;
                }
            }
            // Parses with DateTime.TryParse under the current culture. Empty or unreadable text
            // leaves StartTime as it was instead of clearing it, so a blank cell never overwrites
            // a value already set.
            set
            {
                if (!string.IsNullOrEmpty(value) && DateTime.TryParse(value, out DateTime tmp))
                {
                    StartTime = tmp;
                }
            }
        }
        public DateTime? EndTime { get; set; }
        /// <summary>
        /// Mirrors StartTimeStr: date-only output and the same lenient parse, here into EndTime.
        /// </summary>
        [ExcelColumnName("EndTime")]
        public string EndTimeStr
        {
            get
            {
                if (EndTime != null && EndTime > DateTime.Parse("1900/1/1"))
                {
                    return ((DateTime)EndTime).ToString("yyyy-MM-dd");
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                if (!string.IsNullOrEmpty(value) && DateTime.TryParse(value, out DateTime tmp))
                {
                    EndTime = tmp;
                }
            }
        }
    }
}
