/*
 * Shows one link per culture in I18n.SupportedCultures. Clicking a link passes that CultureInfo to
 * the parent through OnLanguageChanged. The component does not switch the culture itself, so
 * applying the choice is left to whoever handles the callback.
 */
using BlazorComponent.I18n;
using Microsoft.AspNetCore.Components;
using System.Globalization;
using WorkOrder.Model.VM;
using Mxl.Web.Services;
using WorkOrder.Services;
using Mxl.Web.Global;
using Mxl.Blazor;

namespace WorkOrder.Shared;

public class Language : ComponentBase
{
    [Inject] GlobalConfig GlobalConfig { get; set; }

    [Inject] I18n I18n { get; set; }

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
    private IDispatchService<VMMsgData> DispatchService { get; set; }
    [Inject] NavigationManager NavMan { get; set; }

    [Inject]
    private ISessionStorageService SessionStorageSer { get; set; }

    [Inject]
    private ILocalStorageService LocalStorageSer { get; set; }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");

        // C# gives each foreach iteration its own culture variable, so each click handler captures
        // the culture of its own link.
        foreach (var culture in I18n.SupportedCultures)
        {
            {
                __builder.OpenElement(1, "a");
                // A "#" href keeps the anchor clickable; the actual action runs from the onclick
                // handler.
                __builder.AddAttribute(2, "href", "#;");
                __builder.AddAttribute(3, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => SwitchLanguage(culture)));
                __builder.AddContent(4, culture.Name);
                __builder.CloseElement();
            }
        }

        __builder.CloseElement();
    }

    /// <summary>
    /// If the parent sets no handler, InvokeAsync on the default EventCallback completes without
    /// doing anything, so clicks have no effect.
    /// </summary>
    [Parameter]
    public EventCallback<CultureInfo> OnLanguageChanged { get; set; }

    /// <summary>
    /// Only forwards the chosen culture; the parent's handler decides what a language change does.
    /// </summary>
    private async Task SwitchLanguage(CultureInfo culture)
    {
        await OnLanguageChanged.InvokeAsync(culture);
    }
}
