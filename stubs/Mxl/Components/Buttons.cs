// Stands in for the UI library's MxButton/MButton and MxIcon/MIcon. An icon's content is its CSS class
// (e.g. "iconfont mx-info"); the page's CSS draws the few that are shown.
using System.Linq;
using BlazorComponent;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.RenderTree;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Mxl.Web.Components
{
    public class MxButton : MxElement
    {
        [Parameter] public string Color { get; set; }
        [Parameter] public bool Text { get; set; }
        [Parameter] public bool Icon { get; set; }
        [Parameter] public bool Depressed { get; set; }
        [Parameter] public bool Disabled { get; set; }
        [Parameter] public string Size { get; set; }
        [Parameter] public string Id { get; set; }
        [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }
        protected override string Tag => "button";
        protected override string Css => "mx-btn " + Color + (Text ? " text" : "") + (Icon ? " icon" : "");
        /// <summary>
        /// Size and Depressed change nothing here; in the library they set the button's size and
        /// its flat, shadowless look.
        /// </summary>
        protected override void BuildContent(RenderTreeBuilder b)
        {
            b.AddAttribute(3, "type", "button");
            b.AddAttribute(4, "id", Id);
            b.AddAttribute(5, "disabled", Disabled);
            b.AddAttribute(6, "onclick", OnClick);
            b.AddContent(7, ChildContent);
        }
    }

    public class MxIcon : ComponentBase
    {
        [Parameter] public bool Small { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// Small changes nothing here, while the library's icon draws a smaller glyph.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "i");
            b.AddAttribute(1, "class", "mx-icon " + IconName());
            b.CloseElement();
        }

        /// <summary>The text that the content renders, i.e. the icon's class names.</summary>
        private string IconName()
        {
            if (ChildContent == null) return "";
            var tb = new RenderTreeBuilder();
            ChildContent(tb);
            var frames = tb.GetFrames();
            return string.Concat(frames.Array.Take(frames.Count).Select(f =>
                f.FrameType == RenderTreeFrameType.Text ? f.TextContent : f.FrameType == RenderTreeFrameType.Markup ? f.MarkupContent : "")).Trim();
        }
    }
}

namespace Mxl.Blazor
{
    public class MButton : Mxl.Web.Components.MxButton { }
    public class MIcon : Mxl.Web.Components.MxIcon { }
}
