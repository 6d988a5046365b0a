// Stands in for the UI library's inputs: MxInput/MxTextField (with rules, append icon, enter), MxSelect,
// MxAutocomplete, MxCheckbox, MxFileInput and MxDatePicker, as plain HTML form controls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using BlazorComponent;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Mxl.Web.Components
{
    public abstract class MxField<TValue> : MxElement
    {
        [Parameter] public TValue Value { get; set; }
        [Parameter] public EventCallback<TValue> ValueChanged { get; set; }
        [Parameter] public Expression<Func<TValue>> ValueExpression { get; set; }
        [Parameter] public string Label { get; set; }
        [Parameter] public bool Disabled { get; set; }
        [Parameter] public bool Dense { get; set; }
        [Parameter] public bool Outlined { get; set; }
        [Parameter] public bool SingleLine { get; set; }
        [Parameter] public StringBoolean HideDetails { get; set; }
        protected override string Tag => "label";

        protected async Task SetValue(TValue value)
        {
            Value = value;
            await ValueChanged.InvokeAsync(value);
        }

        protected void Caption(RenderTreeBuilder b)
        {
            if (string.IsNullOrEmpty(Label)) return;
            b.OpenElement(10, "span");
            b.AddAttribute(11, "class", "mx-label");
            b.AddContent(12, Label);
            b.CloseElement();
        }
    }

    /// <summary>A text input: its value is set on each keystroke; the first failing rule's message and
    /// Error show it as wrong.</summary>
    public class MxInput<TValue> : MxField<TValue>
    {
        [Parameter] public string Type { get; set; } = "text";
        [Parameter] public string Placeholder { get; set; }
        [Parameter] public int MaxLength { get; set; }
        [Parameter] public bool FullWidth { get; set; }
        [Parameter] public bool Error { get; set; }
        [Parameter] public string AppendIcon { get; set; }
        [Parameter] public IEnumerable<Func<TValue, StringBoolean>> Rules { get; set; }
        [Parameter] public EventCallback<MouseEventArgs> OnAppendClick { get; set; }
        [Parameter] public EventCallback<string> OnInput { get; set; }
        [Parameter] public EventCallback<FocusEventArgs> OnBlur { get; set; }
        [Parameter] public EventCallback OnEnter { get; set; }

        private bool _touched;

        /// <summary>
        /// Rules show nothing until the first keystroke, and losing focus alone does not mark the
        /// field, unlike the library, which also validates a field after it loses focus.
        /// </summary>
        public string RuleMessage => _touched && Rules != null
            ? Rules.Select(r => r(Value)).FirstOrDefault(r => r != null && !r.IsT0)?.AsT1 : null;

        protected override string Css => "mx-input" + (Error || RuleMessage != null ? " error" : "") + (Disabled ? " disabled" : "");

        protected override void BuildContent(RenderTreeBuilder b)
        {
            Caption(b);
            b.OpenElement(19, "span");
            b.AddAttribute(19, "class", "mx-input-box");
            b.OpenElement(20, "input");
            b.AddAttribute(21, "type", Type);
            b.AddAttribute(22, "value", BindConverter.FormatValue(Value?.ToString()));
            b.AddAttribute(23, "placeholder", Placeholder);
            b.AddAttribute(24, "disabled", Disabled);
            if (MaxLength > 0) b.AddAttribute(25, "maxlength", MaxLength);
            b.AddAttribute(26, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, Input));
            b.AddAttribute(27, "onblur", EventCallback.Factory.Create<FocusEventArgs>(this, e => OnBlur.InvokeAsync(e)));
            b.AddAttribute(28, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this, e => e.Key == "Enter" ? OnEnter.InvokeAsync() : Task.CompletedTask));
            b.CloseElement();
            if (!string.IsNullOrEmpty(AppendIcon))
            {
                b.OpenElement(30, "i");
                b.AddAttribute(31, "class", "mx-icon append " + AppendIcon);
                b.AddAttribute(32, "onclick", OnAppendClick);
                b.CloseElement();
            }
            b.CloseElement();
            if (RuleMessage != null)
            {
                b.OpenElement(40, "span");
                b.AddAttribute(41, "class", "mx-message");
                b.AddContent(42, RuleMessage);
                b.CloseElement();
            }
        }

        private async Task Input(ChangeEventArgs e)
        {
            _touched = true;
            BindConverter.TryConvertTo<TValue>(e.Value?.ToString(), null, out var v);
            await SetValue(v);
            await OnInput.InvokeAsync(e.Value?.ToString());
        }
    }

    public class MxTextField<TValue> : MxInput<TValue> { }

    /// <summary>A drop-down list: the value is ItemValue of the chosen item.</summary>
    public class MxSelect<TItem, TItemValue, TValue> : MxField<TValue>
    {
        [Parameter] public IEnumerable<TItem> Items { get; set; }
        [Parameter] public Func<TItem, string> ItemText { get; set; }
        [Parameter] public Func<TItem, TItemValue> ItemValue { get; set; }
        [Parameter] public bool Clearable { get; set; }
        [Parameter] public bool InputIcon { get; set; }
        [Parameter] public EventCallback<TValue> OnChange { get; set; }
        [Parameter] public EventCallback<(TItem, bool)> OnSelect { get; set; }
        protected override string Css => "mx-select";

        private string Key(TItem item) => ItemValue != null ? ItemValue(item)?.ToString() : item?.ToString();

        protected override void BuildContent(RenderTreeBuilder b)
        {
            Caption(b);
            b.OpenElement(20, "select");
            b.AddAttribute(21, "disabled", Disabled);
            b.AddAttribute(22, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, Change));
            var current = Value?.ToString();
            // An empty option stands for clearing here, where the library's clearable field shows
            // a clear icon; the empty option also appears whenever there is no current value.
            if (Clearable || string.IsNullOrEmpty(current))
            {
                b.OpenElement(23, "option");
                b.AddAttribute(24, "value", "");
                b.CloseElement();
            }
            foreach (var item in Items ?? new List<TItem>())
            {
                b.OpenElement(25, "option");
                b.AddAttribute(26, "value", Key(item));
                b.AddAttribute(27, "selected", Key(item) == current);
                b.AddContent(28, ItemText != null ? ItemText(item) : item?.ToString());
                b.CloseElement();
            }
            b.CloseElement();
        }

        private async Task Change(ChangeEventArgs e)
        {
            var key = e.Value?.ToString();
            var item = (Items ?? new List<TItem>()).FirstOrDefault(i => Key(i) == key);
            TValue v = item != null && ItemValue != null ? (TValue)(object)ItemValue(item) : item != null ? (TValue)(object)item : default;
            await SetValue(v);
            await OnChange.InvokeAsync(v);
            if (item != null) await OnSelect.InvokeAsync((item, true));
        }
    }

    /// <summary>
    /// Typing does not filter the items here; this is the same drop-down as MxSelect, whereas an
    /// autocomplete narrows the list to what is typed.
    /// </summary>
    public class MxAutocomplete<TItem, TItemValue, TValue> : MxSelect<TItem, TItemValue, TValue> { }

    public class MxCheckbox<TValue> : MxField<TValue>
    {
        [Parameter] public bool Small { get; set; }
        [Parameter] public string Color { get; set; }
        [Parameter] public EventCallback<TValue> OnChange { get; set; }
        protected override string Css => "mx-checkbox";

        protected override void BuildContent(RenderTreeBuilder b)
        {
            b.OpenElement(20, "input");
            b.AddAttribute(21, "type", "checkbox");
            b.AddAttribute(22, "checked", Value is true);
            b.AddAttribute(23, "disabled", Disabled);
            b.AddAttribute(24, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, async e =>
            {
                var v = (TValue)(object)(e.Value is true);
                await SetValue(v);
                await OnChange.InvokeAsync(v);
            }));
            b.CloseElement();
            b.AddContent(25, Label);
        }
    }

    /// <summary>A file input; the chosen file becomes the value.</summary>
    public class MxFileInput<TValue> : MxField<TValue>
    {
        [Parameter] public string Accept { get; set; }
        [Parameter] public bool HideInput { get; set; }
        [Parameter] public StringNumber TruncateLength { get; set; }
        protected override string Css => "mx-file-input";

        /// <summary>
        /// HideInput and TruncateLength are ignored; the library uses them to hide the text field
        /// and to shorten long file names.
        /// </summary>
        protected override void BuildContent(RenderTreeBuilder b)
        {
            b.OpenComponent<InputFile>(20);
            b.AddAttribute(21, "accept", Accept);
            b.AddAttribute(22, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, e => SetValue((TValue)(object)e.File)));
            b.CloseComponent();
        }
    }

    public class MxDatePicker : ComponentBase
    {
        [Parameter] public DateOnly? InitDate { get; set; }
        [Parameter] public DateOnly? Value { get; set; }
        [Parameter] public EventCallback<DateOnly?> ValueChanged { get; set; }

        /// <summary>
        /// A native date field stands in for the library's calendar picker; InitDate shows only
        /// while Value is null, and an empty or unreadable date gives null.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "input");
            b.AddAttribute(1, "type", "date");
            b.AddAttribute(2, "value", (Value ?? InitDate)?.ToString("yyyy-MM-dd"));
            b.AddAttribute(3, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
                ValueChanged.InvokeAsync(DateOnly.TryParse(e.Value?.ToString(), out var d) ? d : null)));
            b.CloseElement();
        }
    }
}
