// Stands in for the UI library's MxTreeview: nested lists of items; a click on a node with children opens
// or closes it (OpenOnClick), a click on a leaf makes it the active one (Activatable, OnActiveUpdate).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BlazorComponent;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Mxl.Web.Components
{
    public class MxTreeview<TItem, TKey> : MxElement
    {
        [Parameter] public List<TItem> Items { get; set; }
        [Parameter] public Func<TItem, TKey> ItemKey { get; set; }
        [Parameter] public Func<TItem, string> ItemText { get; set; }
        [Parameter] public Func<TItem, List<TItem>> ItemChildren { get; set; }
        [Parameter] public bool Activatable { get; set; }
        [Parameter] public bool OpenOnClick { get; set; }
        [Parameter] public List<TKey> Open { get; set; }
        [Parameter] public EventCallback<List<TKey>> OpenChanged { get; set; }
        [Parameter] public List<TKey> Active { get; set; }
        [Parameter] public EventCallback<List<TKey>> ActiveChanged { get; set; }
        [Parameter] public Action<List<TItem>> OnActiveUpdate { get; set; }
        [Parameter] public RenderFragment<TreeviewItem<TItem>> PrependContent { get; set; }
        protected override string Css => "mx-treeview";

        protected override void BuildContent(RenderTreeBuilder b) => Nodes(b, Items);

        private void Nodes(RenderTreeBuilder b, List<TItem> items)
        {
            b.OpenElement(0, "ul");
            foreach (var item in items ?? new List<TItem>())
            {
                var key = ItemKey(item);
                var children = ItemChildren?.Invoke(item);
                bool hasChildren = children != null && children.Count > 0;
                bool open = Open?.Contains(key) == true;
                bool active = Active?.Contains(key) == true;
                b.OpenElement(1, "li");
                b.SetKey(item);
                b.OpenElement(2, "div");
                b.AddAttribute(3, "class", "mx-treeview-node" + (active ? " active" : ""));
                b.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Click(item, key, hasChildren)));
                b.AddContent(5, PrependContent?.Invoke(new TreeviewItem<TItem> { Item = item, Open = open, Active = active, Leaf = !hasChildren }));
                b.OpenElement(6, "span");
                b.AddAttribute(7, "class", "mx-treeview-label");
                b.AddContent(8, ItemText != null ? ItemText(item) : item?.ToString());
                b.CloseElement();
                b.CloseElement();
                if (hasChildren && open)
                    Nodes(b, children);
                b.CloseElement();
            }
            b.CloseElement();
        }

        private async Task Click(TItem item, TKey key, bool hasChildren)
        {
            if (hasChildren && OpenOnClick)
            {
                var open = new List<TKey>(Open ?? new List<TKey>());
                if (!open.Remove(key)) open.Add(key);
                Open = open;
                await OpenChanged.InvokeAsync(open);
            }
            else if (Activatable)
            {
                // Clicking the active leaf again keeps it active in this stub; the library's
                // treeview toggles it off.
                Active = new List<TKey> { key };
                await ActiveChanged.InvokeAsync(Active);
                OnActiveUpdate?.Invoke(new List<TItem> { item });
            }
        }
    }
}
