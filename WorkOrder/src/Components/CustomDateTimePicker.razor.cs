/*
 * Renders a datetime-local input, with an optional label, for a bound value of any type, and
 * reports edits back through ValueChanged. BuildRenderTree asks FormatValue for the input text.
 * FormatValue keeps the last value and its formatted text in two fields, so a render with an
 * unchanged value reuses the stored string. OnChange handles the browser's change event. It parses
 * the posted text into a DateTime for DateTime and DateTime? bindings, passes the raw text on for
 * string bindings, and sends default for every other type.
 */
using BlazorComponent;
using Mxl.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.FileProviders;
using Mxl.Web.Global;
using Mxl.Web.Layout;
using Mxl.Web.Services;
using Mxl.Web.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WorkOrder.Model.VM;
using WorkOrder.Services;

namespace WorkOrder.Components;

public partial class CustomDateTimePicker<TValue> : ComponentBase
{
    /// <summary>
    /// Holds the value seen by the previous FormatValue call and, with _cachedFormattedValue, forms
    /// a one-entry cache. It starts as default(TValue) while the cached text starts empty.
    /// </summary>
    private TValue _lastValue;

    #region 服务注入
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
    #endregion
    [Parameter]
    public TValue Value { get; set; }

    [Parameter]
    public EventCallback<TValue> ValueChanged { get; set; }

    [Parameter]
    public string Placeholder { get; set; } = "请选择时间";

    /// <summary>
    /// The default pattern matches the text a datetime-local input accepts: a value at hour 9,
    /// minute 5 renders as its date followed by "T09:05".
    /// </summary>
    [Parameter]
    public string Format { get; set; } = "yyyy-MM-ddTHH:mm";
    [Parameter] public string Label { get; set; } = "";

    [Parameter] public string Style { get; set; } = string.Empty;

    private string _cachedFormattedValue = string.Empty;

    /// <summary>
    /// The markup is an outer div, then the label when Label is neither null nor empty, then a
    /// relatively positioned div wrapping the input. Sequence numbers stay fixed whether or not the
    /// label is emitted.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "datetime-picker-container");
        if (!string.IsNullOrEmpty(Label))
        {
            builder.OpenElement(2, "label");
            builder.AddAttribute(3, "class", "form-label");
            builder.AddContent(4, Label);
            builder.CloseElement();
        }
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "style", "position: relative;display: inline-block; width: 100%;");
        builder.OpenElement(7, "input");
        builder.AddAttribute(8, "type", "datetime-local");
        builder.AddAttribute(9, "value", FormatValue(Value));
        // onchange fires when the browser commits a new value, not on each keystroke, so OnChange
        // runs once per committed edit.
        builder.AddAttribute(10, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, new Func<ChangeEventArgs, Task>(OnChange)));
        builder.AddAttribute(11, "class", "form-control datetime-picker");
        builder.AddAttribute(12, "style", Style);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// EqualityComparer&lt;TValue&gt;.Default compares the new value with the one from the previous
    /// call. Only a different value goes through FormatValueCore and replaces both cache fields.
    /// </summary>
    private string FormatValue(TValue value)
    {
        // 检查值是否真的改变(Bug9 性能优化)
        if (EqualityComparer<TValue>.Default.Equals(value, _lastValue))
        {
            return _cachedFormattedValue;
        }

        _lastValue = value;
        _cachedFormattedValue = FormatValueCore(value);
        return _cachedFormattedValue;
    }

    /// <summary>
    /// The input's text for a value: a date and time in Format, text as it is, empty for anything else.
    /// </summary>
    private string FormatValueCore(TValue value)
    {
        if (value is string text)
        {
            return text;
        }
        // Any value that cannot become a DateTime yields an empty input rather than an error.
        return TryConvertToDateTime(value)?.ToString(Format) ?? string.Empty;
    }

    /// <summary>
    /// Convert.ChangeType throws for null and for types with no DateTime conversion. The catch
    /// turns every such failure into null. A DateTime? holding a value is boxed as a plain
    /// DateTime, so it converts.
    /// </summary>
    private DateTime? TryConvertToDateTime(TValue value)
    {
        try
        {
            return (DateTime)Convert.ChangeType(value, typeof(DateTime));
        }
        catch
        {
            return null;
        }
    }

    private async Task OnChange(ChangeEventArgs e)
    {
        // e.Value may be null, and dateTimeString is then null too.
        var dateTimeString = e.Value?.ToString();

        // TValue is matched by exact type, so typeof(DateTime?) is the Nullable<DateTime> type and
        // a derived or wrapper type falls through to the last branch.
        if (typeof(TValue) == typeof(DateTime) || typeof(TValue) == typeof(DateTime?))
        {
            // Clearing the field posts an empty string, which fails TryParse. The binding then
            // receives default: null for DateTime? and DateTime.MinValue for DateTime.
            if (DateTime.TryParse(dateTimeString, out var parsedDate))
            {
                // The cast goes through object because a DateTime cannot be cast straight to an
                // open TValue. Unboxing a DateTime into DateTime? also works this way.
                await ValueChanged.InvokeAsync((TValue)(object)parsedDate);
            }
            else
            {
                await ValueChanged.InvokeAsync(default(TValue));
            }
        }
        else if (typeof(TValue) == typeof(string))
        {
            // 如果是字符串类型（用于displaytext）
            await ValueChanged.InvokeAsync((TValue)(object)dateTimeString);
        }
        else
        {
            // Every other TValue is reset to its default on each change.
            await ValueChanged.InvokeAsync(default(TValue));
        }
    }
}
