// Part of the Android stand-in's device: the layout inflater's work. It builds a view tree from the
// app's Resources/layout XML (element names plain, like TextView, or full, like
// androidx.appcompat.widget.Toolbar; <include layout="@layout/x"/> too) and fills options menus from
// Resources/menu XML. The framework's own spinner and list rows are one TextView.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace DroidDevice
{
    /// <summary>
    /// Inflate maps a layout id to its file, and Build walks the XML recursively, creating each
    /// view through ViewType, applying its attributes and adding children to view groups. An
    /// include loads the named file and becomes that file's root. InflateMenu adds items to a Menu
    /// in document order.
    /// </summary>
    internal static class LayoutBuilder
    {
        static readonly XNamespace android = AppResources.AndroidNamespace;

        /// <summary>Element names whose class name alone doesn't tell the stand-in's class.</summary>
        static readonly Dictionary<string, Type> viewTypes = new Dictionary<string, Type>
        {
            ["com.google.android.flexbox.FlexboxLayout"] = typeof(Android.Flexbox.FlexboxLayout)
        };

        internal static View Inflate(Context context, int layoutId)
        {
            if (layoutId == Android.Resource.Layout.SimpleSpinnerDropDownItem)
            {
                return new TextView(context) { Id = Android.Resource.Id.Text1 };
            }
            return InflateByName(context, AppResources.NameOf("layout", layoutId));
        }

        static View InflateByName(Context context, string name)
        {
            XElement root = XDocument.Load(AppResources.LayoutFile("layout", name)).Root;
            return Build(context, root);
        }

        /// <summary>The stand-in's view class for an element: by its class name (TextView, androidx.appcompat.widget.Toolbar...).</summary>
        internal static Type ViewType(string elementName)
        {
            if (viewTypes.TryGetValue(elementName, out Type type))
            {
                return type;
            }
            string simpleName = elementName.Substring(elementName.LastIndexOf('.') + 1);
            type = typeof(View).Assembly.GetTypes().FirstOrDefault(candidate => candidate.Name == simpleName && typeof(View).IsAssignableFrom(candidate) && !candidate.IsAbstract);
            return type ?? AppResources.AppAssembly?.GetType(elementName);
        }

        static View Build(Context context, XElement element)
        {
            View view;
            if (element.Name.LocalName == "include")
            {
                view = InflateByName(context, ((string)element.Attribute("layout")).Substring("@layout/".Length));
            }
            else
            {
                string elementName = element.Name.LocalName == "view" ? (string)element.Attribute("class") : element.Name.LocalName;
                Type type = ViewType(elementName);
                if (type == null)
                {
                    // An unknown class becomes a FrameLayout or plain View here, where Android's
                    // inflater throws. A merge root also becomes a FrameLayout rather than adding
                    // its children to the parent.
                    type = element.HasElements || elementName == "merge" ? typeof(FrameLayout) : typeof(View);
                }
                view = (View)Activator.CreateInstance(type, context);
            }
            Apply(view, element);
            if (element.Name.LocalName != "include" && view is ViewGroup group)
            {
                // requestFocus elements are dropped, so no view takes focus from them as on
                // Android.
                foreach (XElement child in element.Elements().Where(child => child.Name.LocalName != "requestFocus"))
                {
                    group.AddView(Build(context, child));
                }
            }
            return view;
        }

        /// <summary>The attributes the stand-in keeps: id, text, hint, visibility, checked, enabled, clickable, focusable, tag, src.</summary>
        static void Apply(View view, XElement element)
        {
            string id = (string)element.Attribute(android + "id");
            if (id != null)
            {
                view.Id = AppResources.IdOf("id", id.Substring(id.IndexOf('/') + 1));
            }
            string visibility = (string)element.Attribute(android + "visibility");
            if (visibility != null)
            {
                view.Visibility = visibility == "gone" ? ViewStates.Gone : visibility == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            }
            string enabled = (string)element.Attribute(android + "enabled");
            if (enabled != null)
            {
                view.Enabled = enabled != "false";
            }
            string clickable = (string)element.Attribute(android + "clickable");
            if (clickable != null)
            {
                view.Clickable = clickable != "false";
            }
            string focusable = (string)element.Attribute(android + "focusable");
            if (focusable != null)
            {
                view.Focusable = focusable != "false";
            }
            string tag = (string)element.Attribute(android + "tag");
            if (tag != null)
            {
                view.Tag = AppResources.Resolve(tag);
            }
            string text = (string)element.Attribute(android + "text");
            string hint = (string)element.Attribute(android + "hint");
            if (view is TextView textView)
            {
                if (text != null)
                {
                    textView.Text = AppResources.Resolve(text);
                }
                if (hint != null)
                {
                    textView.Hint = AppResources.Resolve(hint);
                }
            }
            if (view is Google.Android.Material.TextField.TextInputLayout inputLayout && hint != null)
            {
                inputLayout.Hint = AppResources.Resolve(hint);
            }
            if (view is CompoundButton button && (string)element.Attribute(android + "checked") == "true")
            {
                button.Checked = true;
            }
            string source = (string)element.Attribute(android + "src");
            if (view is ImageView image && source != null && source.StartsWith("@drawable/") && AppResources.TryIdOf("drawable", source.Substring("@drawable/".Length), out int drawable))
            {
                image.SetImageResource(drawable);
            }
        }

        /// <summary>Adds the items of Resources/menu/&lt;name&gt;.xml (groups included) to the menu.</summary>
        internal static void InflateMenu(Context context, int menuId, IMenu menu)
        {
            XElement root = XDocument.Load(AppResources.LayoutFile("menu", AppResources.NameOf("menu", menuId))).Root;
            foreach (XElement item in root.Descendants("item"))
            {
                string id = (string)item.Attribute(android + "id");
                int itemId = id == null ? 0 : AppResources.IdOf("id", id.Substring(id.IndexOf('/') + 1));
                string title = (string)item.Attribute(android + "title");
                // Every item gets group 0, and enabled, icon and checkable are not read, unlike
                // Android's MenuInflater.
                IMenuItem menuItem = menu.Add(0, itemId, 0, title == null ? "" : AppResources.Resolve(title));
                menuItem.SetVisible((string)item.Attribute(android + "visible") != "false");
                string actionViewClass = (string)item.Attributes().FirstOrDefault(attribute => attribute.Name.LocalName == "actionViewClass");
                if (actionViewClass != null)
                {
                    Type type = ViewType(actionViewClass) ?? throw new DeviceException("No view class " + actionViewClass);
                    menuItem.SetActionView((View)Activator.CreateInstance(type, context));
                }
            }
        }
    }

    /// <summary>An options menu (or a toolbar's): its items in order.</summary>
    internal class Menu : Java.Lang.Object, IMenu
    {
        readonly Context context;

        readonly List<MenuItem> items = new List<MenuItem>();

        internal Menu(Context context)
        {
            this.context = context;
        }

        internal IReadOnlyList<MenuItem> Items => items;

        public int Size() => items.Count;

        public IMenuItem GetItem(int index) => items[index];

        public IMenuItem FindItem(int id) => items.FirstOrDefault(item => item.ItemId == id);

        public IMenuItem Add(string title) => Add(0, 0, 0, title);

        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            // The order argument is ignored: items stay in the order added, whereas Android sorts
            // them by order.
            var item = new MenuItem(groupId, itemId, title);
            items.Add(item);
            return item;
        }

        /// <summary>
        /// Removes every item with the id; Android's menu removes only the first.
        /// </summary>
        public void RemoveItem(int id) => items.RemoveAll(item => item.ItemId == id);

        public void Clear() => items.Clear();
    }

    internal class MenuItem : Java.Lang.Object, IMenuItem
    {
        string title;

        internal MenuItem(int groupId, int itemId, string title)
        {
            GroupId = groupId;
            ItemId = itemId;
            this.title = title;
        }

        public int ItemId { get; }

        public int GroupId { get; }

        public Java.Lang.ICharSequence TitleFormatted => new Java.Lang.String(title ?? "");

        public bool IsVisible { get; private set; } = true;

        public bool IsEnabled { get; private set; } = true;

        public bool IsChecked { get; private set; }

        public View ActionView { get; private set; }

        public Android.Graphics.Drawables.Drawable Icon { get; private set; }

        public IMenuItem SetTitle(string newTitle)
        {
            title = newTitle;
            return this;
        }

        public IMenuItem SetVisible(bool visible)
        {
            IsVisible = visible;
            return this;
        }

        public IMenuItem SetEnabled(bool enabled)
        {
            IsEnabled = enabled;
            return this;
        }

        public IMenuItem SetChecked(bool isChecked)
        {
            IsChecked = isChecked;
            return this;
        }

        public IMenuItem SetIcon(int iconRes)
        {
            Icon = new Android.Graphics.Drawables.Drawable(iconRes);
            return this;
        }

        public IMenuItem SetIcon(Android.Graphics.Drawables.Drawable icon)
        {
            Icon = icon;
            return this;
        }

        public IMenuItem SetActionView(View view)
        {
            ActionView = view;
            return this;
        }
    }
}
