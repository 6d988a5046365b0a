/*
 * Supplies the fixed C3 left menu: seven top-level VMMenu entries, each a label and a /C3/ page
 * URL with no icon, built once in the constructor.
 */
using WorkOrder.Model.Abstract;
using System.Collections.Generic;

namespace WorkOrder.Model.Spec.C3
{
    public class C3_LeftMenu : IMenu
    {
        List<VMMenu> Menu;
        public C3_LeftMenu()
        {
            Menu = new List<VMMenu>
            {
                new VMMenu("基本信息", "/C3/Info", ""),
                new VMMenu("分组管理", "/C3/DevicesGroup", ""),
                new VMMenu("设备管理", "/C3/DevicesCommGroup", ""),
                new VMMenu("任务管理", "/C3/TaskMgtList", ""),
                new VMMenu("任务模版", "/C3/TaskMgtTemplateList", ""),
                new VMMenu("修改密码", "/C3/SetPwd", ""),
                new VMMenu("系统日志", "/C3/SystemLog", ""),
            };
        }
        /// <summary>
        /// Returns the same list instance on each call, so changes one caller makes to it are seen
        /// by later callers of this object.
        /// </summary>
        public List<VMMenu> GetLeftMenu()
        {
            return Menu;
        }
    }
}
