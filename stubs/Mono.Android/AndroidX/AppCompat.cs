// Stands in for AndroidX.AppCompat (App and Widget) of Xamarin.Android: AppCompatActivity with its
// support action bar, the AppCompat AlertDialog, the AppCompat widgets, Toolbar and SearchView.
using System;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
    {
        public ActionBar SupportActionBar { get; private set; }

        internal Widget.Toolbar SupportToolbar { get; private set; }

        public void SetSupportActionBar(Widget.Toolbar toolbar)
        {
            SupportToolbar = toolbar;
            SupportActionBar = new ActionBar(toolbar);
        }

        public virtual bool OnSupportNavigateUp()
        {
            OnBackPressed();
            return true;
        }
    }

    public class ActionBar : Java.Lang.Object
    {
        readonly Widget.Toolbar toolbar;

        internal ActionBar(Widget.Toolbar toolbar)
        {
            this.toolbar = toolbar;
        }

        public string Title
        {
            get => toolbar?.Title;
            set
            {
                if (toolbar != null)
                {
                    toolbar.Title = value;
                }
            }
        }

        public bool IsShowing { get; private set; } = true;

        public void SetDisplayShowTitleEnabled(bool showTitle)
        {
        }

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp)
        {
        }

        public void SetDisplayShowHomeEnabled(bool showHome)
        {
        }

        public void SetHomeButtonEnabled(bool enabled)
        {
        }

        public void SetHomeAsUpIndicator(int resId)
        {
        }

        public void Hide() => IsShowing = false;

        public void Show() => IsShowing = true;
    }

    public class AppCompatDialog : Dialog
    {
        public AppCompatDialog(Context context) : base(context)
        {
        }
    }

    public class AlertDialog : AppCompatDialog
    {
        AlertDialog(Context context) : base(context)
        {
        }

        public void SetMessage(string message) => MessageText = message;

        public void SetView(View view) => SetContentView(view);

        public class Builder : Java.Lang.Object
        {
            readonly Context context;

            readonly Android.App.AlertParameters parameters = new Android.App.AlertParameters();

            public Builder(Context context)
            {
                this.context = context;
            }

            public Builder(Context context, int themeResId) : this(context)
            {
            }

            public Context Context => context;

            public Builder SetTitle(string title)
            {
                parameters.Title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                parameters.Message = message;
                return this;
            }

            public Builder SetView(View view)
            {
                parameters.View = view;
                return this;
            }

            public Builder SetCancelable(bool cancelable)
            {
                parameters.Cancelable = cancelable;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                parameters.SetButton((int)DialogButtonType.Positive, text, handler);
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                parameters.SetButton((int)DialogButtonType.Negative, text, handler);
                return this;
            }

            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                parameters.SetButton((int)DialogButtonType.Neutral, text, handler);
                return this;
            }

            public AlertDialog Create()
            {
                var dialog = new AlertDialog(context);
                parameters.ApplyTo(dialog);
                return dialog;
            }

            public AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }
        }
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class AppCompatTextView : TextView
    {
        public AppCompatTextView(Context context) : base(context)
        {
        }
    }

    public class AppCompatEditText : EditText
    {
        public AppCompatEditText(Context context) : base(context)
        {
        }
    }

    public class AppCompatButton : Button
    {
        public AppCompatButton(Context context) : base(context)
        {
        }
    }

    public class AppCompatImageView : ImageView
    {
        public AppCompatImageView(Context context) : base(context)
        {
        }
    }

    public class AppCompatCheckBox : CheckBox
    {
        public AppCompatCheckBox(Context context) : base(context)
        {
        }
    }

    public class AppCompatRadioButton : RadioButton
    {
        public AppCompatRadioButton(Context context) : base(context)
        {
        }
    }

    public class SwitchCompat : CompoundButton
    {
        public SwitchCompat(Context context) : base(context)
        {
        }
    }

    public class Toolbar : ViewGroup
    {
        IMenu menu;

        public Toolbar(Context context) : base(context)
        {
        }

        public class NavigationClickEventArgs : EventArgs
        {
        }

        public class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(IMenuItem item)
            {
                Item = item;
            }

            public IMenuItem Item { get; }

            public bool Handled { get; set; } = true;
        }

        public event EventHandler<NavigationClickEventArgs> NavigationClick;

        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

        public string Title { get; set; }

        public string Subtitle { get; set; }

        public IMenu Menu => menu ?? (menu = new DroidDevice.Menu(Context));

        public void SetNavigationIcon(int resId)
        {
        }

        public void SetTitleTextColor(Android.Graphics.Color color)
        {
        }

        public void InflateMenu(int resId) => new MenuInflater(Context).Inflate(resId, Menu);

        /// <summary>A tap on the toolbar is a tap on its navigation (back) button.</summary>
        public override bool PerformClick()
        {
            NavigationClick?.Invoke(this, new NavigationClickEventArgs());
            return base.PerformClick();
        }

        internal bool PerformMenuItemClick(IMenuItem item)
        {
            if (MenuItemClick == null)
            {
                return false;
            }
            MenuItemClick(this, new MenuItemClickEventArgs(item));
            return true;
        }

        internal override string Describe() => Title == null ? null : "\"" + Title + "\"";
    }

    public class SearchView : LinearLayout
    {
        IOnCloseListener closeListener;

        IOnQueryTextListener queryTextListener;

        View.IOnClickListener searchClickListener;

        public SearchView(Context context) : base(context)
        {
        }

        public interface IOnCloseListener
        {
            bool OnClose();
        }

        public interface IOnQueryTextListener
        {
            bool OnQueryTextChange(string newText);

            bool OnQueryTextSubmit(string query);
        }

        public class QueryTextSubmitEventArgs : EventArgs
        {
            public QueryTextSubmitEventArgs(string newText)
            {
                NewText = newText;
            }

            public string NewText { get; }

            public bool Handled { get; set; } = true;
        }

        public class QueryTextChangeEventArgs : EventArgs
        {
            public QueryTextChangeEventArgs(string newText)
            {
                NewText = newText;
            }

            public string NewText { get; }

            public bool Handled { get; set; } = true;
        }

        public class CloseEventArgs : EventArgs
        {
            public bool Handled { get; set; } = true;
        }

        public event EventHandler<QueryTextSubmitEventArgs> QueryTextSubmit;

        public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;

        public event EventHandler<CloseEventArgs> Close;

        public string Query { get; private set; } = "";

        public string QueryHint { get; set; }

        public int MaxWidth { get; set; }

        public bool Iconified { get; set; } = true;

        public void SetIconifiedByDefault(bool iconified) => Iconified = iconified;

        public void SetOnCloseListener(IOnCloseListener listener) => closeListener = listener;

        public void SetOnQueryTextListener(IOnQueryTextListener listener) => queryTextListener = listener;

        public void SetOnSearchClickListener(View.IOnClickListener listener) => searchClickListener = listener;

        public void OnActionViewExpanded() => Iconified = false;

        public void OnActionViewCollapsed() => Iconified = true;

        public void SetQuery(string query, bool submit)
        {
            if (query != Query)
            {
                Query = query ?? "";
                QueryTextChange?.Invoke(this, new QueryTextChangeEventArgs(Query));
                queryTextListener?.OnQueryTextChange(Query);
            }
            if (submit)
            {
                QueryTextSubmit?.Invoke(this, new QueryTextSubmitEventArgs(Query));
                queryTextListener?.OnQueryTextSubmit(Query);
            }
        }

        /// <summary>The device's search: the search icon opens the field, then the text is typed and submitted.</summary>
        internal void Search(string text)
        {
            Expand();
            SetQuery(text, true);
        }

        /// <summary>A tap on the search icon opens the field.</summary>
        internal void Expand()
        {
            if (Iconified)
            {
                Iconified = false;
                searchClickListener?.OnClick(this);
            }
        }

        /// <summary>The field's close button: clears the text, then closes it unless a listener keeps it open.</summary>
        internal void CloseSearch()
        {
            SetQuery("", false);
            bool keptOpen = false;
            if (Close != null)
            {
                var args = new CloseEventArgs();
                Close(this, args);
                keptOpen = !args.Handled;
            }
            if (closeListener != null)
            {
                keptOpen |= closeListener.OnClose();
            }
            if (!keptOpen)
            {
                Iconified = true;
            }
        }

        internal override string Describe() => Iconified ? "(closed)" : "\"" + Query + "\"";
    }
}
