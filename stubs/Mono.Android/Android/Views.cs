// Stands in for Android.Views and Android.Views.InputMethods of Xamarin.Android: views that keep their
// state and raise their events, view groups, the layout inflater (which builds views from the app's
// Resources/layout XML), options menus from Resources/menu, touch events, windows and the keyboard.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    [Flags]
    public enum SoftInput
    {
        StateUnspecified = 0,
        StateHidden = 2,
        StateAlwaysHidden = 3,
        AdjustResize = 16,
        AdjustPan = 32
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
        Outside = 4
    }

    public interface IViewParent
    {
    }

    public interface IBinder
    {
    }

    public class MotionEvent : Java.Lang.Object
    {
        public MotionEvent(MotionEventActions action)
        {
            Action = action;
        }

        public MotionEventActions Action { get; }
    }

    public class View : Java.Lang.Object, IBinder
    {
        public const int NoId = -1;

        IOnTouchListener touchListener;

        public View(Context context)
        {
            Context = context;
        }

        public interface IOnClickListener
        {
            void OnClick(View v);
        }

        public interface IOnTouchListener
        {
            bool OnTouch(View v, MotionEvent e);
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            public bool Handled { get; set; }

            public MotionEvent Event { get; }
        }

        public event EventHandler Click;

        public event EventHandler<TouchEventArgs> Touch;

        public Context Context { get; }

        public int Id { get; set; } = NoId;

        public Java.Lang.Object Tag { get; set; }

        public virtual ViewStates Visibility { get; set; }

        public virtual bool Enabled { get; set; } = true;

        public bool Clickable { get; set; }

        public bool Focusable { get; set; }

        public bool Selected { get; set; }

        public bool Pressed { get; set; }

        public bool HasOnClickListeners => Click != null;

        public float Alpha { get; set; } = 1;

        public IViewParent Parent { get; internal set; }

        /// <summary>
        /// The view itself, never null. On Android the token is null until the view is attached to
        /// a window.
        /// </summary>
        public IBinder WindowToken => this;

        public Drawable Background { get; set; }

        public Android.Content.Res.ColorStateList BackgroundTintList { get; set; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        /// <summary>
        /// Fixed sizes whatever the layout. On Android, Width and Height are 0 until the view has
        /// been laid out.
        /// </summary>
        public int Width => 1080;

        public int Height => 100;

        internal bool HasTouchHandlers => Touch != null || touchListener != null;

        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);

        public void SetBackgroundResource(int resid) => Background = new Drawable(resid);

        public void SetBackgroundDrawable(Drawable background) => Background = background;

        /// <summary>The device lays nothing out, so sizes change nothing it shows.</summary>
        public void SetMinimumHeight(int minHeight)
        {
        }

        public void SetMinimumWidth(int minWidth)
        {
        }

        public void SetOnTouchListener(IOnTouchListener listener) => touchListener = listener;

        public virtual bool PerformClick()
        {
            // A disabled view refuses here, and the result is true even with no handler. Android's
            // PerformClick calls the listener whatever Enabled is and returns whether a listener
            // was set.
            if (!Enabled)
            {
                return false;
            }
            OnClicking();
            Click?.Invoke(this, EventArgs.Empty);
            return true;
        }

        /// <summary>What a view does itself before its click handlers run (a check box toggles).</summary>
        internal virtual void OnClicking()
        {
        }

        /// <summary>
        /// A finger down and up, as the device's tap gives it: touch handlers first, then the click; a disabled view takes none.
        /// A view that is neither clickable nor focusable and has no handlers leaves the tap to its parent (in a list, the row's item click).
        /// </summary>
        internal void Tap()
        {
            if (!Enabled)
            {
                return;
            }
            if (!Clickable && !Focusable && !HasOnClickListeners && !HasTouchHandlers && Parent is View parent)
            {
                if (parent is Android.Widget.ExpandableListView expandable)
                {
                    expandable.TapExpandableRow(expandable.IndexOfChild(this));
                }
                else if (parent is Android.Widget.ListView list)
                {
                    list.TapRow(list.IndexOfChild(this));
                }
                else
                {
                    parent.Tap();
                }
                return;
            }
            bool handled = false;
            foreach (var action in new[] { MotionEventActions.Down, MotionEventActions.Up })
            {
                var motionEvent = new MotionEvent(action);
                if (touchListener != null && touchListener.OnTouch(this, motionEvent))
                {
                    handled = true;
                }
                if (Touch != null)
                {
                    var args = new TouchEventArgs(true, motionEvent);
                    Touch(this, args);
                    handled |= args.Handled;
                }
            }
            RequestFocus();
            if (!handled)
            {
                PerformClick();
            }
        }

        /// <summary>The view becomes its activity's CurrentFocus.</summary>
        public bool RequestFocus()
        {
            if (Context is Android.App.Activity activity)
            {
                activity.CurrentFocus = this;
            }
            // Always true, and focus is taken even by a view that is not focusable or is disabled.
            // Android refuses such a view and returns false.
            return true;
        }

        public void ClearFocus()
        {
            if (Context is Android.App.Activity activity && activity.CurrentFocus == this)
            {
                activity.CurrentFocus = null;
            }
        }

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public virtual View FindViewById(int id) => Id == id ? this : null;

        public bool Post(Action action)
        {
            DroidDevice.MainLoop.Post(action);
            return true;
        }

        /// <summary>The state the device prints after the view's id and type.</summary>
        internal virtual string Describe() => null;
    }

    public class ViewGroup : View, IViewParent
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            /// <summary>The device lays nothing out, so margins change nothing it shows.</summary>
            public void SetMargins(int left, int top, int right, int bottom)
            {
            }
        }

        public int ChildCount => children.Count;

        internal IReadOnlyList<View> Children => children;

        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;

        public int IndexOfChild(View child) => children.IndexOf(child);

        public virtual void AddView(View child) => AddView(child, -1);

        public virtual void AddView(View child, int index)
        {
            // A child that already has a parent is moved here. Android throws instead, asking for
            // the child to be removed from its parent first.
            if (child.Parent is ViewGroup oldParent)
            {
                oldParent.RemoveView(child);
            }
            child.Parent = this;
            // An index past the end appends here. Android appends only for -1 and throws for an
            // index greater than the child count.
            if (index < 0 || index > children.Count)
            {
                children.Add(child);
            }
            else
            {
                children.Insert(index, child);
            }
        }

        public void AddView(View child, LayoutParams layoutParams)
        {
            child.LayoutParameters = layoutParams;
            AddView(child);
        }

        public void RemoveView(View child)
        {
            if (children.Remove(child))
            {
                child.Parent = null;
            }
        }

        public void RemoveViewAt(int index) => RemoveView(children[index]);

        public void RemoveAllViews()
        {
            foreach (var child in children)
            {
                child.Parent = null;
            }
            children.Clear();
        }

        public override View FindViewById(int id)
        {
            if (Id == id)
            {
                return this;
            }
            foreach (var child in children)
            {
                var found = child.FindViewById(id);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        LayoutInflater(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public static LayoutInflater FromContext(Context context) => From(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            View view = DroidDevice.LayoutBuilder.Inflate(Context, resource);
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }
    }

    public interface IMenuItem
    {
        int ItemId { get; }

        int GroupId { get; }

        Java.Lang.ICharSequence TitleFormatted { get; }

        bool IsVisible { get; }

        bool IsEnabled { get; }

        bool IsChecked { get; }

        View ActionView { get; }

        Drawable Icon { get; }

        IMenuItem SetTitle(string title);

        IMenuItem SetVisible(bool visible);

        IMenuItem SetEnabled(bool enabled);

        IMenuItem SetChecked(bool isChecked);

        IMenuItem SetIcon(int iconRes);

        IMenuItem SetIcon(Drawable icon);

        IMenuItem SetActionView(View view);
    }

    public interface IMenu
    {
        int Size();

        IMenuItem GetItem(int index);

        IMenuItem FindItem(int id);

        IMenuItem Add(string title);

        IMenuItem Add(int groupId, int itemId, int order, string title);

        void RemoveItem(int id);

        void Clear();
    }

    public class MenuInflater : Java.Lang.Object
    {
        readonly Context context;

        public MenuInflater(Context context)
        {
            this.context = context;
        }

        /// <summary>Adds the items of Resources/menu/&lt;name&gt;.xml to the menu.</summary>
        public void Inflate(int menuRes, IMenu menu) => DroidDevice.LayoutBuilder.InflateMenu(context, menuRes, menu);
    }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(MatchParent, MatchParent)
        {
        }

        public int CopyFrom(WindowManagerLayoutParams other)
        {
            Width = other.Width;
            Height = other.Height;
            // Only the width and height are copied, and the result is always 0. Android copies
            // every field and returns a mask of what changed.
            return 0;
        }
    }

    public class Display : Java.Lang.Object
    {
        public void GetMetrics(Android.Util.DisplayMetrics outMetrics)
        {
            // A fixed 1080 by 1920 screen, not the size of a real display.
            outMetrics.WidthPixels = 1080;
            outMetrics.HeightPixels = 1920;
        }

        public int Width => 1080;

        public int Height => 1920;
    }

    public interface IWindowManager
    {
        Display DefaultDisplay { get; }
    }

    class WindowManagerImplementation : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display();
    }

    public class Window : Java.Lang.Object
    {
        public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams();

        public void SetBackgroundDrawable(Drawable drawable)
        {
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
        NotAlways = 2
    }

    /// <summary>The soft keyboard: the device has none, so showing and hiding change nothing.</summary>
    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) => true;
    }
}
