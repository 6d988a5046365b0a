// Stands in for the UI library's overlays and app shell: MxApp (shows PopupService's snackbars and
// confirms), MxDialog, PModal (title, content, Delete/Cancel/Save), MxMenu (activator and content),
// MxProgress, MSplitter/MSplitterPane.
using System;
using System.Threading.Tasks;
using BlazorComponent;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Mxl.Blazor;

namespace Mxl.Web.Components
{
    public class MxApp : ComponentBase, IDisposable
    {
        [Inject] private IPopupService Popup { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }
        private PopupService Service => Popup as PopupService;

        protected override void OnInitialized()
        {
            if (Service != null) Service.Changed += Refresh;
        }

        private void Refresh() => _ = InvokeAsync(StateHasChanged);
        public void Dispose() { if (Service != null) Service.Changed -= Refresh; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "mx-app");
            b.AddContent(2, ChildContent);
            if (Service != null)
            {
                b.OpenElement(3, "div");
                b.AddAttribute(4, "class", "mx-snackbars");
                Snackbar[] bars;
                lock (Service.Snackbars) bars = Service.Snackbars.ToArray();
                foreach (var bar in bars)
                {
                    b.OpenElement(5, "div");
                    b.SetKey(bar);
                    b.AddAttribute(6, "class", "mx-snackbar " + bar.Type.ToString().ToLower());
                    b.AddContent(7, bar.Content);
                    if (bar.Closeable)
                    {
                        b.OpenElement(8, "button");
                        b.AddAttribute(9, "class", "mx-btn text");
                        b.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Service.Close(bar)));
                        b.AddContent(11, "×");
                        b.CloseElement();
                    }
                    b.CloseElement();
                }
                b.CloseElement();
                Confirm[] confirms;
                lock (Service.Confirms) confirms = Service.Confirms.ToArray();
                foreach (var c in confirms)
                {
                    b.OpenRegion(12);
                    Overlay.Card(b, "mx-confirm", null, null, c.Title, t => t.AddContent(0, c.Content), () =>
                    {
                        Overlay.Button(b, 5, "Cancel", "", EventCallback.Factory.Create<MouseEventArgs>(this, () => Service.Answer(c, false)));
                        Overlay.Button(b, 6, "OK", "primary", EventCallback.Factory.Create<MouseEventArgs>(this, () => Service.Answer(c, true)));
                    });
                    b.CloseRegion();
                }
            }
            b.CloseElement();
        }
    }

    internal static class Overlay
    {
        /// <summary>Opens the shade and the dialog box inside it (two elements; Close ends them).</summary>
        public static void Open(RenderTreeBuilder b, string css, string width, object shadeClick = null)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "mx-overlay");
            b.OpenElement(2, "div");
            b.AddAttribute(3, "class", "mx-shade");
            if (shadeClick != null) b.AddAttribute(4, "onclick", shadeClick);
            b.CloseElement();
            b.OpenElement(5, "div");
            b.AddAttribute(6, "class", "mx-dialog " + css);
            b.AddAttribute(7, "style", width != null ? $"max-width:{width};" : null);
        }

        public static void Close(RenderTreeBuilder b)
        {
            b.CloseElement();
            b.CloseElement();
        }

        public static void Title(RenderTreeBuilder b, string title)
        {
            b.OpenElement(50, "div");
            b.AddAttribute(51, "class", "mx-card-title");
            b.AddContent(52, title);
            b.CloseElement();
        }

        /// <summary>A whole dialog box: the title, the text, and the action buttons that actions adds.</summary>
        public static void Card(RenderTreeBuilder b, string css, string width, object shadeClick, string title, RenderFragment text, Action actions)
        {
            Open(b, css, width, shadeClick);
            Title(b, title);
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "mx-card-text");
            b.AddContent(2, text);
            b.CloseElement();
            b.OpenElement(3, "div");
            b.AddAttribute(4, "class", "mx-card-actions");
            actions();
            b.CloseElement();
            Close(b);
        }

        public static void Button(RenderTreeBuilder b, int seq, string text, string color, EventCallback<MouseEventArgs> click)
        {
            b.OpenRegion(seq);
            b.OpenComponent<MxButton>(0);
            b.AddAttribute(1, "Color", color);
            b.AddAttribute(2, "OnClick", click);
            b.AddAttribute(3, "ChildContent", (RenderFragment)(t => t.AddContent(0, text)));
            b.CloseComponent();
            b.CloseRegion();
        }
    }

    public class MxDialog : ComponentBase
    {
        [Parameter] public bool Value { get; set; }
        [Parameter] public EventCallback<bool> ValueChanged { get; set; }
        [Parameter] public bool Persistent { get; set; }
        [Parameter] public StringNumber Width { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            if (!Value) return;
            Overlay.Open(b, "", Width?.ToUnit(), Persistent ? null : EventCallback.Factory.Create<MouseEventArgs>(this, () => ValueChanged.InvokeAsync(false)));
            b.AddContent(0, ChildContent);
            Overlay.Close(b);
        }
    }

    public class MxMenu : ComponentBase
    {
        [Parameter] public bool OffsetY { get; set; }
        [Parameter] public RenderFragment<ActivatorProps> ActivatorContent { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }
        private bool _open;
        private ActivatorProps _props;

        protected override void OnInitialized()
        {
            _props = new ActivatorProps();
            _props.Attrs["onclick"] = EventCallback.Factory.Create<MouseEventArgs>(this, () => _open = !_open);
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "mx-menu");
            b.AddContent(2, ActivatorContent?.Invoke(_props));
            if (_open && ChildContent != null)
            {
                b.OpenElement(3, "div");
                b.AddAttribute(4, "class", "mx-shade clear");
                b.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _open = false));
                b.CloseElement();
                b.OpenElement(6, "div");
                b.AddAttribute(7, "class", "mx-menu-content");
                b.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _open = false));
                b.AddContent(9, ChildContent);
                b.CloseElement();
            }
            b.CloseElement();
        }
    }

    public class MxProgress : ComponentBase
    {
        [Parameter] public double Value { get; set; }
        [Parameter] public EventCallback<double> ValueChanged { get; set; }
        [Parameter] public string Color { get; set; }
        [Parameter] public StringNumber Height { get; set; }
        [Parameter] public string Class { get; set; }
        [Parameter] public string Style { get; set; }
        [Parameter] public RenderFragment<double> ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "mx-progress " + Class);
            b.AddAttribute(2, "style", (Height != null ? $"height:{Height.ToUnit()};" : "") + Style);
            b.OpenElement(3, "div");
            b.AddAttribute(4, "class", "mx-progress-bar " + Color);
            b.AddAttribute(5, "style", $"width:{Math.Clamp(Value, 0, 100).ToString(System.Globalization.CultureInfo.InvariantCulture)}%");
            b.CloseElement();
            b.OpenElement(6, "div");
            b.AddAttribute(7, "class", "mx-progress-label");
            b.AddContent(8, ChildContent?.Invoke(Value));
            b.CloseElement();
            b.CloseElement();
        }
    }
}

namespace Mxl.Blazor.Presets
{
    using Mxl.Web.Components;

    public class ModalActionEventArgs
    {
        public bool Cancelled { get; set; }
        public void Cancel() => Cancelled = true;
    }

    /// <summary>A modal with a title, the content, and Delete (when OnDelete is given), Cancel and Save.
    /// Cancel without an OnCancel closes it; the other actions leave closing to their handlers.</summary>
    public class PModal : ComponentBase
    {
        [Parameter] public bool Value { get; set; }
        [Parameter] public EventCallback<bool> ValueChanged { get; set; }
        [Parameter] public string Title { get; set; }
        [Parameter] public bool Persistent { get; set; }
        [Parameter] public StringNumber Width { get; set; }
        [Parameter] public StringNumber MaxWidth { get; set; }
        [Parameter] public string SaveText { get; set; } = "Save";
        [Parameter] public string CancelText { get; set; } = "Cancel";
        [Parameter] public string DeleteText { get; set; } = "Delete";
        [Parameter] public EventCallback<ModalActionEventArgs> OnSave { get; set; }
        [Parameter] public EventCallback<ModalActionEventArgs> OnCancel { get; set; }
        [Parameter] public EventCallback<ModalActionEventArgs> OnDelete { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            if (!Value) return;
            Overlay.Card(b, "mx-modal", (MaxWidth ?? Width)?.ToUnit(), Persistent ? null : EventCallback.Factory.Create<MouseEventArgs>(this, Cancel), Title, ChildContent, () =>
            {
                if (OnDelete.HasDelegate)
                    Overlay.Button(b, 5, DeleteText, "error", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnDelete.InvokeAsync(new ModalActionEventArgs())));
                Overlay.Button(b, 6, CancelText, "", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
                Overlay.Button(b, 7, SaveText, "primary", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnSave.InvokeAsync(new ModalActionEventArgs())));
            });
        }

        private async Task Cancel()
        {
            if (OnCancel.HasDelegate) await OnCancel.InvokeAsync(new ModalActionEventArgs());
            else await ValueChanged.InvokeAsync(false);
        }
    }
}

namespace Mxl.Blazor
{
    using Mxl.Web.Components;

    /// <summary>Panes side by side; the bar (BarContent) follows each pane that has a Size.</summary>
    public class MSplitter : MxElement
    {
        [Parameter] public int BarSize { get; set; } = 5;
        [Parameter] public RenderFragment BarContent { get; set; }
        protected override string Css => "mx-splitter";
        protected override void BuildContent(RenderTreeBuilder b)
        {
            b.OpenComponent<CascadingValue<MSplitter>>(3);
            b.AddAttribute(4, "Value", this);
            b.AddAttribute(5, "IsFixed", true);
            b.AddAttribute(6, "ChildContent", ChildContent);
            b.CloseComponent();
        }
    }

    public class MSplitterPane : MxElement
    {
        [CascadingParameter] public MSplitter Splitter { get; set; }
        [Parameter] public double? Size { get; set; }
        [Parameter] public double? Min { get; set; }
        [Parameter] public double? Max { get; set; }
        protected override string Css => "mx-splitter-pane";
        /// <summary>
        /// In this stub Size is fixed; dragging the bar does nothing, whereas the library's
        /// splitter lets the user resize panes that way.
        /// </summary>
        protected override string ExtraStyle => Size.HasValue ? $"flex:0 0 {Math.Clamp(Size.Value, Min ?? 0, Max ?? 100)}%;" : "flex:1 1 0;";

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            base.BuildRenderTree(b);
            if (Size.HasValue && Splitter != null)
            {
                b.OpenElement(10, "div");
                b.AddAttribute(11, "class", "mx-splitter-bar");
                b.AddAttribute(12, "style", $"width:{Splitter.BarSize + "px"}");
                b.AddContent(13, Splitter.BarContent);
                b.CloseElement();
            }
        }
    }
}
