/*
 * Shows the system log newest first, hides the entry types in noShowTypes, and lets the user clear
 * the log. OnInitializedAsync and OnRefresh build dataList the same way from SysLogSer.GetList().
 * OnDelete clears the log through SysLogSer, writes back the latest TaskSerialNumber entry,
 * reports the result through ShowMsgInfo and then reloads through OnRefresh.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VMData = Mxl.Web.Services.IDispatchService<WorkOrder.Model.VM.VMMsgData>;
using Microsoft.AspNetCore.Components;
using Mxl.Blazor;
using Mxl.Web.Components;
using Mxl.Web.Enum;
using Mxl.Web.Global;
using WorkOrder.Model.VM;
using WorkOrder.Model.Spec;
using System.Reflection.PortableExecutable;
using WorkOrder.Services;
namespace WorkOrder.Pages.C3
{
    [Route("/C3/SystemLog")]
    public partial class SystemLog : ProComponentBase
    {
        public List<C3_SystemLog> dataList = new List<C3_SystemLog>();
        /// <summary>
        /// A null ItemType is compared as an empty string, so entries with no type are never hidden
        /// by this list.
        /// </summary>
        public List<string> noShowTypes=new List<string>{ "TaskSerialNumber", "TaskOperationNumber", "TaskResponseCodeOperationNumber" };
        protected override Task OnInitializedAsync()
        { 
            var rst = SysLogSer.GetList();
            if (rst != null)
            {
                // Where keeps the sorted order, so the filtered list stays newest first.
                dataList = rst.OrderByDescending(it=> it.UpdateTime).Where(it => !noShowTypes.Contains(it.ItemType??"")).ToList();
            }          
            return base.OnInitializedAsync();
        }
        private async Task OnDelete()
        {
            // The newest serial-number description is read before Delete so it can be written back
            // afterwards; it is null when the log holds no TaskSerialNumber entry.
            string? levelName = SysLogSer.GetList().Where(it => it.ItemType == "TaskSerialNumber" && it.ItemType != "TaskOperationNumber").OrderByDescending(it => it.UpdateTime).Select(it => it.ItemDesciption).FirstOrDefault();
            if (SysLogSer.Delete())
            {
                // This runs only when Delete reports success, so a TaskSerialNumber entry is kept
                // through the clear. If none existed, one is created with an empty description.
                SysLogSer.Info("TaskSerialNumber", levelName??"");
                await ShowMsgInfo(T("删除成功"), BlazorComponent.AlertTypes.Success);
            }
            else
            {
                await ShowMsgInfo(T("删除失败"), BlazorComponent.AlertTypes.Error);
            }
            // The list reloads after both success and failure, so the page matches the store even
            // when the delete fails.
            await OnRefresh();
        }
        public async Task OnRefresh()
        {
            dataList = SysLogSer.GetList().OrderByDescending(it => it.UpdateTime).Where(it => !noShowTypes.Contains(it.ItemType??"")).ToList();
            StateHasChanged();
        }
        public async Task ShowMsgInfo(string content, BlazorComponent.AlertTypes type, int timeout = 1000, bool closeable = true)
        {

            // The service takes closeable before timeout, so the arguments are passed in a
            // different order than this method declares them.
            await PopupService.EnqueueSnackbarAsync(content, type, closeable, timeout);
        }
    }
}
