// Stands in for Google.Android.Material (TextField, Snackbar, Tabs) of Xamarin.Android: the text
// input layout and its field, the snackbar (printed like a toast), and tabs over a ViewPager.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Google.Android.Material.TextField
{
    public class TextInputLayout : LinearLayout
    {
        public TextInputLayout(Context context) : base(context)
        {
        }

        public string Hint { get; set; }

        public bool HintEnabled { get; set; } = true;

        public string Error { get; set; }

        public bool ErrorEnabled { get; set; }

        public EditText EditText
        {
            get
            {
                for (int index = 0; index < ChildCount; index++)
                {
                    if (GetChildAt(index) is EditText field)
                    {
                        return field;
                    }
                }
                return null;
            }
        }

        public void SetErrorTextColor(global::Android.Content.Res.ColorStateList color)
        {
        }

        internal override string Describe() => string.IsNullOrEmpty(Error) ? null : "error \"" + Error + "\"";
    }

    public class TextInputEditText : AndroidX.AppCompat.Widget.AppCompatEditText
    {
        public TextInputEditText(Context context) : base(context)
        {
        }
    }
}

namespace Google.Android.Material.Snackbar
{
    public class Snackbar : Java.Lang.Object
    {
        public const int LengthShort = -1;

        public const int LengthLong = 0;

        readonly string text;

        Snackbar(string text)
        {
            this.text = text;
        }

        public static Snackbar Make(View view, string text, int duration) => new Snackbar(text);

        public void Show() => DroidDevice.Device.AddToast(text);
    }
}

namespace Google.Android.Material.Tabs
{
    /// <summary>Tabs titled by a ViewPager's adapter; the device picks one with `pick`.</summary>
    public class TabLayout : HorizontalScrollView
    {
        AndroidX.ViewPager.Widget.ViewPager viewPager;

        public TabLayout(Context context) : base(context)
        {
        }

        public class Tab : Java.Lang.Object
        {
            internal Tab(int position, string text)
            {
                Position = position;
                Text = text;
            }

            public int Position { get; }

            public string Text { get; }
        }

        public class TabSelectedEventArgs : EventArgs
        {
            public TabSelectedEventArgs(Tab tab)
            {
                Tab = tab;
            }

            public Tab Tab { get; }
        }

        public event EventHandler<TabSelectedEventArgs> TabSelected;

        public int TabCount => viewPager?.Adapter?.Count ?? 0;

        public int SelectedTabPosition => viewPager?.CurrentItem ?? -1;

        public Tab GetTabAt(int index) => index < TabCount ? new Tab(index, viewPager.PageTitle(index)) : null;

        public void SetupWithViewPager(AndroidX.ViewPager.Widget.ViewPager pager) => viewPager = pager;

        internal void SelectTab(int position)
        {
            viewPager?.SetCurrentItem(position, true);
            TabSelected?.Invoke(this, new TabSelectedEventArgs(GetTabAt(position)));
        }

        internal override string Describe()
        {
            var titles = new List<string>();
            for (int index = 0; index < TabCount; index++)
            {
                titles.Add("[" + index + "] " + viewPager.PageTitle(index) + (index == SelectedTabPosition ? " *" : ""));
            }
            return string.Join("  ", titles);
        }
    }
}
