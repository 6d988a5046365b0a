/*
 * Shows a single-line banner of devices connected earlier, read from local storage, as buttons
 * that each send a connect request for their device. A final button clears that history.
 * OnInitializedAsync fills recentList from the "UserRecentDevice" key, and BuildRenderTree reads
 * the list on every render. Reconnect passes a device's Com and Spec to the dispatch service as a
 * Connect message. ClearHistory deletes the stored key, empties the list and forces a re-render.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Platform.Storage;
using BlazorComponent;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.FileProviders;
using Mxl.Blazor;
using Mxl.Blazor.Themes;
using Mxl.Web;
using Mxl.Web.Global;
using Mxl.Web.Services;
using Mxl.Web.Util;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WorkOrder.Model.VM;
using WorkOrder.Services;
using static System.Net.Mime.MediaTypeNames;

namespace WorkOrder.Pages
{
    /// <summary>
    /// Home page: a single-line banner with a button for each recent device (recentList), which
    /// connects to it again, and one that clears the list.
    /// </summary>
    [Route("/")]
    public class Index : ProComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<MBanner>(0);
            __builder.AddComponentParameter(1, "SingleLine", true);
            __builder.AddAttribute(2, "ChildContent", (RenderFragment)(__builder2 =>
            {
                // The recent devices, each a button that connects to it again.
                foreach (var device in recentList)
                {
                    __builder2.OpenComponent<Mxl.Web.Components.MxButton>(3);
                    __builder2.AddComponentParameter(4, "Color", "primary");
                    // The foreach variable is a fresh variable on each iteration, so every lambda
                    // captures its own device and each button reconnects to the device it is
                    // labelled with.
                    __builder2.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => Reconnect(device)));
                    // The button label puts Spec first, then Com, separated by a space.
                    __builder2.AddAttribute(6, "ChildContent", (RenderFragment)(__builder3 => __builder3.AddContent(7, $"{device.Spec} {device.Com}")));
                    __builder2.CloseComponent();
                }
                // The clear button is rendered only when there is at least one entry, so an empty
                // history shows a banner with no buttons.
                if (recentList.Count > 0)
                {
                    __builder2.OpenComponent<Mxl.Web.Components.MxButton>(8);
                    __builder2.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ClearHistory));
                    __builder2.AddAttribute(10, "ChildContent", (RenderFragment)(__builder3 => __builder3.AddContent(11, T("清空"))));
                    __builder2.CloseComponent();
                }
            }));
            __builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            // The devices connected before, as the connect dialog stores them.
            var recent = await LocalStorageSer.GetItem<List<VMRecentDevice>>("UserRecentDevice");
            // A missing key comes back as null, and the null-coalescing fallback then leaves an
            // empty list. Otherwise each stored entry is reduced to its (Com, Spec) pair.
            recentList = recent?.Select(it => it.ComAndSpec).ToList() ?? new();
        }
        /// <summary>
        /// Starts empty rather than null, so a render that runs before OnInitializedAsync finishes
        /// iterates nothing instead of throwing.
        /// </summary>
        List<(string Com, string Spec)> recentList = new();

        /// <summary>
        /// Only publishes a Connect message carrying the device's Com and Spec; the connection
        /// itself is made by whatever handles that dispatch.
        /// </summary>
        private async Task Reconnect((string Com, string Spec) device)
        {
            DispatchService.Dispatch(new DispatchEntry<VMMsgData>()
            {
                Entry = new(Model.VM.MsgType.Connect) { Com = device.Com, Spec = device.Spec }
            });
        }
        private async Task ClearHistory()
        {
            // The stored key is removed before the in-memory list, so a later page load does not
            // bring back entries the user has just cleared.
            await LocalStorageSer.RemoveItem("UserRecentDevice");
            recentList.Clear();
            // InvokeAsync runs StateHasChanged on the component's dispatcher, so the banner
            // re-renders without the removed buttons.
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Of the injected services below, this page uses only DispatchService and LocalStorageSer.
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
