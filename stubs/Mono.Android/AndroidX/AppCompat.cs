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

        /// <summary>The toolbar shows the activity's title and options menu, which the device prints with the screen.</summary>
        public void SetSupportActionBar(Widget.Toolbar toolbar)
        {
            SupportActionBar = new ActionBar();
        }
    }

    public class ActionBar : Java.Lang.Object
    {
        internal ActionBar()
        {
        }

        public void SetDisplayShowTitleEnabled(bool showTitle)
        {
        }
    }

    public class AlertDialog : Dialog
    {
        AlertDialog(Context context) : base(context)
        {
        }

        public void SetMessage(string message) => MessageText = message;

        public void SetView(View view) => SetContentView(view);

        public class Builder : Android.App.AlertDialogBuilder<AlertDialog, Builder>
        {
            public Builder(Context context) : base(context)
            {
            }

            public Builder(Context context, int themeResId) : base(context)
            {
            }

            protected override AlertDialog NewDialog(Context context) => new AlertDialog(context);
        }
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class AppCompatEditText : EditText
    {
        public AppCompatEditText(Context context) : base(context)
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

    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context)
        {
        }

        public class NavigationClickEventArgs : EventArgs
        {
        }

        public event EventHandler<NavigationClickEventArgs> NavigationClick;

        public string Title { get; set; }

        /// <summary>A tap on the toolbar is a tap on its navigation (back) button.</summary>
        public override bool PerformClick()
        {
            NavigationClick?.Invoke(this, new NavigationClickEventArgs());
            return base.PerformClick();
        }

        internal override string Describe() => Title == null ? null : "\"" + Title + "\"";
    }

    public class SearchView : LinearLayout
    {
        IOnCloseListener closeListener;

        View.IOnClickListener searchClickListener;

        public SearchView(Context context) : base(context)
        {
        }

        public interface IOnCloseListener
        {
            bool OnClose();
        }

        public class QueryTextSubmitEventArgs : EventArgs
        {
            public QueryTextSubmitEventArgs(string query)
            {
                Query = query;
            }

            public string Query { get; }
        }

        public event EventHandler<QueryTextSubmitEventArgs> QueryTextSubmit;

        public string Query { get; private set; } = "";

        public string QueryHint { get; set; }

        public int MaxWidth { get; set; }

        internal bool Iconified { get; private set; } = true;

        public void SetOnCloseListener(IOnCloseListener listener) => closeListener = listener;

        public void SetOnSearchClickListener(View.IOnClickListener listener) => searchClickListener = listener;

        /// <summary>The device's search: the search icon opens the field, then the text is typed and submitted.</summary>
        internal void Search(string text)
        {
            Expand();
            Query = text;
            QueryTextSubmit?.Invoke(this, new QueryTextSubmitEventArgs(Query));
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
            Query = "";
            bool keptOpen = closeListener != null && closeListener.OnClose();
            if (!keptOpen)
            {
                Iconified = true;
            }
        }

        internal override string Describe() => Iconified ? "(closed)" : "\"" + Query + "\"";
    }
}
