/*
 * Acts as a redirect page: it renders nothing and, on initialization, reads three session-storage
 * values and navigates away. It goes to the stored return URL when the session is marked as
 * connected or logged in and that URL is non-empty. In every other case it goes to the root page.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Platform.Storage;
using BlazorComponent;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Mxl.Blazor;
using Mxl.Blazor.Themes;
using Mxl.Web;
using Mxl.Web.Global;
using Mxl.Web.Services;
using Mxl.Web.Util;
using System;
using System.Threading.Tasks;
using WorkOrder.Model.VM;
using WorkOrder.Services;
using WorkOrder.Utils;
using static BlazorComponent.CascadingValueNames;

namespace WorkOrder.Shared
{
    [Route("/Trans")]
    public class TrasitionPage : ProComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
        }

        [Parameter] public string oriPageUrl { get; set; }
        protected override async Task OnInitializedAsync()
        {
            string rtUrl = await SessionStorageSer.GetItem<string>("ReturnUrl");
            // Reading the flags as bool? means a missing key yields null, which GetValueOrDefault
            // then treats as false.
            var IsConnected = await SessionStorageSer.GetItem<bool?>("IsConnected");
            var isLoginSuccess = await SessionStorageSer.GetItem<bool?>("IsLoginSuccess");
            // Only when both flags are false or absent does the page go straight to the root.
            // Either flag being true is enough to honour the return URL.
            if (!IsConnected.GetValueOrDefault() && !isLoginSuccess.GetValueOrDefault())
            {
                NavMan.NavigateTo($"/", false, false);
            }
            else
            {
                if (!string.IsNullOrEmpty(rtUrl))
                {

                    // Here forceLoad and replace are both false, so navigation stays in-app and
                    // adds a new history entry.
                    NavMan.NavigateTo($"{rtUrl}", false, false);
                }
                else
                {

                    // A session that is connected or logged in but has a null or empty return URL
                    // also falls back to the root page.
                    NavMan.NavigateTo($"/", false, false);
                }
            }


        }

        /// <summary>
        /// Of the injected services below, this page uses only SessionStorageSer and NavMan.
        /// </summary>
        [Inject] private ManualValidationService ValidationSer { get; set; }
        [Inject] private GroupServices GroupSer { get; set; }
        [Inject] private SystemLogServices SysLogSer { get; set; }
        [Inject] private CommGroupServices CommGroupSer { get; set; }
        [Inject] private PasswordServices PwdSer { get; set; }
        [Inject] private TemplateTaskMgtServices TemplateTaskMgtSer { get; set; }
        [Inject] private TaskMgtServices TaskMgtSer { get; set; }
        [Inject] private UserService UserSer { get; set; }
        [Inject] private AvaloniaFileService FileService { get; set; }
        [Inject] private Mxl.Blazor.IPopupService PopupService { get; set; }
        [Inject] private IDispatchService<VMMsgData> DispatchService { get; set; }
        [Inject] private NavigationManager NavMan { get; set; }
        [Inject] private WorkOrder.Services.ISessionStorageService SessionStorageSer { get; set; }
        [Inject] private WorkOrder.Services.ILocalStorageService LocalStorageSer { get; set; }
    }
}
