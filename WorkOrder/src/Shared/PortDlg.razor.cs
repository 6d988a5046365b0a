/*
 * Simple About dialog: a modal card with a localized title, a fixed text line and an OK button. A
 * parent opens it by calling ShowPort. It closes when OK is clicked or when the dialog itself
 * reports a change of its Value. Unlike the password dialog, it has no model, no validation and
 * nothing to save.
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
using WorkOrder.Model.VM;
using WorkOrder.Services;
using WorkOrder.Utils;

namespace WorkOrder.Shared
{
    public class PortDlg : ProComponentBase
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
        /// Open state bound to the MxDialog Value. It is set by ShowPort, cleared by OK and kept in
        /// step through ValueChanged.
        /// </summary>
        private bool dialog = false;

        /// <summary>
        /// Builds the markup by hand: a centered div holding an MxDialog of width 500. Its card has
        /// a title, a line break, a text block and an actions row. Sequence numbers are fixed per
        /// source position, so re-renders diff against the same structure.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "text-center");
            builder.OpenComponent<MxDialog>(2);
            builder.AddComponentParameter(3, "Width", (StringNumber)500);
            builder.AddComponentParameter(4, "Value", dialog);
            // Keeps dialog in step when the MxDialog changes its own open state.
            builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { dialog = value; }));
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(cardBuilder =>
            {
                cardBuilder.OpenComponent<MxCard>(7);
                cardBuilder.AddAttribute(8, "ChildContent", (RenderFragment)(bodyBuilder =>
                {
                    bodyBuilder.OpenComponent<MxCardTitle>(9);
                    bodyBuilder.AddComponentParameter(10, "Class", "text-h5 grey lighten-2");
                    bodyBuilder.AddAttribute(11, "ChildContent", (RenderFragment)(titleBuilder =>
                    {
                        titleBuilder.AddContent(12, T("About"));
                    }));
                    bodyBuilder.CloseComponent();
                    // Raw markup inserted as-is to add space under the title.
                    bodyBuilder.AddMarkupContent(13, "<br>");

                    bodyBuilder.OpenComponent<MxCardText>(14);
                    bodyBuilder.AddAttribute(15, "ChildContent", (RenderFragment)(textBuilder =>
                    {
                        // AddMarkupContent renders this string as HTML rather than as escaped
                        // text.
                        textBuilder.AddMarkupContent(16, "Quaravio Rendaren 1.0");
                    }));
                    bodyBuilder.CloseComponent();

                    bodyBuilder.OpenComponent<MxCardActions>(18);
                    bodyBuilder.AddAttribute(19, "ChildContent", (RenderFragment)(actionsBuilder =>
                    {
                        // Spacer placed ahead of the button in the actions row.
                        actionsBuilder.OpenComponent<MxSpacer>(20);
                        actionsBuilder.CloseComponent();
                        actionsBuilder.OpenComponent<MxButton>(22);
                        actionsBuilder.AddComponentParameter(23, "Color", "primary");
                        actionsBuilder.AddComponentParameter(24, "Text", true);
                        // OK only clears dialog. The event callback then re-renders, and the false
                        // Value closes the dialog.
                        actionsBuilder.AddComponentParameter(25, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { dialog = false; }));
                        actionsBuilder.AddAttribute(26, "ChildContent", (RenderFragment)(buttonBuilder =>
                        {
                            buttonBuilder.AddContent(27, T("OK"));
                        }));
                        actionsBuilder.CloseComponent();
                    }));
                    bodyBuilder.CloseComponent();
                }));
                cardBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Opens the dialog. StateHasChanged is needed because a direct call from a parent does not
        /// re-render this component.
        /// </summary>
        public void ShowPort()
        {
            dialog = true;
            StateHasChanged();
        }
    }
}
