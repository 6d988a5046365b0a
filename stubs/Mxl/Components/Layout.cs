// Stands in for the UI library's layout components (MxContainer, MxRow, MxCol, cards, toolbar, lists,
// spacers, MContainer/MRow, MBanner, MsTable, MImage): each renders one plain HTML element around its content.
using System.Collections.Generic;
using BlazorComponent;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Mxl.Web.Components
{
    /// <summary>One element with a CSS class, the caller's Class and Style, and the content.</summary>
    public abstract class MxElement : ComponentBase
    {
        [Parameter] public string Class { get; set; }
        [Parameter] public string Style { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> Attrs { get; set; }

        protected virtual string Tag => "div";
        protected abstract string Css { get; }
        protected virtual string ExtraStyle => null;

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, Tag);
            b.AddAttribute(1, "class", (Css + " " + Class).Trim());
            b.AddAttribute(2, "style", ExtraStyle + Style);
            BuildContent(b);
            b.CloseElement();
        }

        protected virtual void BuildContent(RenderTreeBuilder b) => b.AddContent(3, ChildContent);
    }

    public class MxContainer : MxElement
    {
        [Parameter] public bool Fluid { get; set; }
        protected override string Css => Fluid ? "mx-container fluid" : "mx-container";
    }

    public class MxRow : MxElement
    {
        [Parameter] public StringEnum<AlignTypes> Align { get; set; }
        [Parameter] public StringEnum<JustifyTypes> Justify { get; set; }
        [Parameter] public bool Dense { get; set; }
        protected override string Css => "mx-row" + (Dense ? " dense" : "") + (Align != null ? " align-" + Align.Value.ToLower() : "") + (Justify != null ? " justify-" + Justify.Value.ToLower() : "");
    }

    public class MxCol : MxElement
    {
        [Parameter] public StringNumber Cols { get; set; }
        [Parameter] public StringNumber Md { get; set; }
        [Parameter] public StringNumber Sm { get; set; }
        protected override string Css => "mx-col";
        /// <summary>
        /// Uses one fixed width, taken from Md, else Cols, else Sm, whatever the screen width; in
        /// the library, Sm and Md apply only from small and medium screens up. Example: Md 6 gives
        /// flex:0 0 50% and max-width:50%, and Cols 4 alone gives 33.33%.
        /// </summary>
        protected override string ExtraStyle => (Md ?? Cols ?? Sm) is { } n ? $"flex:0 0 {double.Parse(n.ToString()) * 100 / 12:0.##}%;max-width:{double.Parse(n.ToString()) * 100 / 12:0.##}%;" : null;
    }

    public class MxCard : MxElement
    {
        [Parameter] public string Color { get; set; }
        [Parameter] public bool Dark { get; set; }
        [Parameter] public StringNumber Elevation { get; set; }
        [Parameter] public bool Flat { get; set; }
        [Parameter] public bool Tile { get; set; }
        [Parameter] public bool NoGutters { get; set; }
        [Parameter] public StringNumber Height { get; set; }
        [Parameter] public StringNumber Width { get; set; }
        /// <summary>
        /// Elevation and Tile change nothing here, while in the library they set the shadow depth
        /// and square corners.
        /// </summary>
        protected override string Css => "mx-card " + Color + (Dark ? " dark" : "") + (Flat ? " flat" : "");
        protected override string ExtraStyle => (Height != null ? $"height:{Height.ToUnit()};" : "") + (Width != null ? $"width:{Width.ToUnit()};" : "");
    }

    public class MxCardText : MxElement { protected override string Css => "mx-card-text"; }
    public class MxCardTitle : MxElement { protected override string Css => "mx-card-title"; }
    public class MxCardActions : MxElement { protected override string Css => "mx-card-actions"; }
    public class MxSubheader : MxElement { protected override string Css => "mx-subheader"; }
    public class MxSpacer : MxElement { protected override string Css => "mx-spacer"; }
    public class MxDivider : MxElement { protected override string Tag => "hr"; protected override string Css => "mx-divider"; protected override void BuildContent(RenderTreeBuilder b) { } }

    public class MxToolbar : MxElement
    {
        [Parameter] public StringNumber Elevation { get; set; }
        protected override string Css => "mx-toolbar";
    }

    public class MxList : MxElement
    {
        [Parameter] public bool Dense { get; set; }
        protected override string Css => "mx-list";
    }

    public class MxListItem : MxElement
    {
        [Parameter] public bool Link { get; set; }
        [Parameter] public bool Disabled { get; set; }
        [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }
        protected override string Css => "mx-list-item" + (Disabled ? " disabled" : "");
        protected override void BuildContent(RenderTreeBuilder b)
        {
            if (!Disabled) b.AddAttribute(3, "onclick", OnClick);
            b.AddContent(4, ChildContent);
        }
    }

    public class MxListItemContent : MxElement { protected override string Css => "mx-list-item-content"; }
    public class MxListItemTitle : MxElement { protected override string Css => "mx-list-item-title"; }

    /// <summary>A table: the caller's thead/tbody go inside a scrolling box.</summary>
    public class MsTable : MxElement
    {
        [Parameter] public bool FixedHeader { get; set; }
        [Parameter] public StringNumber Height { get; set; }
        protected override string Css => "mx-table" + (FixedHeader ? " fixed-header" : "");
        protected override string ExtraStyle => Height != null ? $"height:{Height.ToUnit()};" : null;
        protected override void BuildContent(RenderTreeBuilder b)
        {
            b.OpenElement(3, "table");
            b.AddContent(4, ChildContent);
            b.CloseElement();
        }
    }
}

namespace Mxl.Blazor
{
    using Mxl.Web.Components;

    public class MContainer : MxContainer { }
    public class MRow : MxRow { }
    public class MSpacer : MxSpacer { }

    public class MBanner : MxElement
    {
        [Parameter] public bool SingleLine { get; set; }
        protected override string Css => "mx-banner";
    }

    public class MImage : MxElement
    {
        [Parameter] public string Src { get; set; }
        [Parameter] public StringNumber AspectRatio { get; set; }
        protected override string Tag => "img";
        protected override string Css => "mx-image";
        /// <summary>
        /// Only sets src; AspectRatio is ignored, unlike the library's image, which keeps its box
        /// at that ratio.
        /// </summary>
        protected override void BuildContent(RenderTreeBuilder b) => b.AddAttribute(3, "src", Src);
    }
}
