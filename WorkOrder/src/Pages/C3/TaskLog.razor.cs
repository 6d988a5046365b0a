/*
 * Defines a page at /C3/TaskLog whose only action shows a success snackbar naming the clicked Id.
 * Its initialization adds nothing to the base component.
 */
using System;
using System.CodeDom.Compiler;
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
    [Route("/C3/TaskLog")]
    public partial class TaskLog : ProComponentBase
    {
        protected override Task OnInitializedAsync()
        {
            return base.OnInitializedAsync();
        }
        public async void Click(int Id)
        {
            // The Id is turned into text and passed through T before it is appended to the fixed
            // prefix.
            await ShowMsgInfo("You clicked on me：" + T($"{Id}"), BlazorComponent.AlertTypes.Success);
        }

        public async Task ShowMsgInfo(string content, BlazorComponent.AlertTypes type, int timeout = 1000, bool closeable = true)
        {

            await PopupService.EnqueueSnackbarAsync(content, type, closeable, timeout);
        }
    }
}
