/*
 * Small view-model classes: a port name, a spec id and name, a language code and name, and VMMenu,
 * a node in a menu tree. VMMenu gives each child a Parent link and counts children in
 * ChildrenCount. AddChild and DeleteChild add and remove numbered children at run time, and only
 * AddChild changes ChildrenCount. So after a delete, ChildrenCount works as a numbering counter,
 * not a live count.
 */
using System.Collections.Generic;

namespace WorkOrder.Model
{
    public class PortModel
    {
        public string Name { get; set; }
    }
    public class SpecModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
    public class VMLang
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }
    public class VMMenu
    {
        public string Name { get; set; }
        public string PageUrl { get; set; }
        public string Icon { get; set; }
        public string UrlParam { get; set; }

        /// <summary>
        /// 菜單菜單：0=不啟用；1=啟用；2=啟用加選項
        /// </summary>
        public int ContextMenu { get; set; }
        public string NamePlus { get; set; }

        public int ChildrenCount { get; set; } = 0;
        public List<VMMenu> Children { get; set; }

        public VMMenu? Parent { get; set; }

        public string? DefaultName { get; set; }
        public string? DefaultPageUrl { get; set; }

        public VMMenu() { }
        public VMMenu(string name, string pageUrl, string icon, int contextmenu = 0, string nameplus = "", string urlparam = "")
        {
            Name = name;
            PageUrl = pageUrl;
            Icon = icon;
            UrlParam = urlparam;
            ContextMenu = contextmenu;
            NamePlus = nameplus;
        }
        /// <summary>
        /// Passes 0 to the other constructor and sets ContextMenu afterwards. Children stays null
        /// when the list given is null or empty, and each given child gets this node as Parent.
        /// </summary>
        public VMMenu(string name, string pageUrl, string icon, List<VMMenu> children, int contextmenu = 0) : this(name, pageUrl, icon, 0, "", "")
        {
            if (children != null && children.Count > 0)
            {
                if (Children == null)
                {
                    Children = new List<VMMenu>();
                }
                foreach (var item in children)
                {
                    item.Parent = this;
                    ChildrenCount++;
                    Children.Add(item);
                }
            }
            ContextMenu = contextmenu;
        }

        public void AddChild()
        {
            if (Children == null)
            {
                Children = new List<VMMenu>();
            }
            // Pre-increments, so a node built with two children gives its first added child "3" as
            // both NamePlus and UrlParam.
            var namePlus = (++this.ChildrenCount).ToString();
            var item = new VMMenu(DefaultName ?? "", DefaultPageUrl!, "", 2, namePlus, namePlus);
            item.Parent = this;
            Children.Add(item);
        }

        /// <summary>
        /// Works on item.Parent, not on this node, so that Parent must be set. It removes nothing
        /// when that parent has one child left, and otherwise removes every child with the same
        /// Name and NamePlus. ChildrenCount is not lowered, so later AddChild numbers keep rising.
        /// </summary>
        public void DeleteChild(VMMenu item)
        {
            if (item.Parent.Children.Count > 1)
            {
                item.Parent.Children.RemoveAll(u => u.Name == item.Name && u.NamePlus == item.NamePlus);
            }
        }
    }
}
