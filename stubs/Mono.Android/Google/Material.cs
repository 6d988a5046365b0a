// Stands in for Google.Android.Material (TextField, Snackbar) of Xamarin.Android: the text input
// layout and its field, and the snackbar, which the app names only in a `using static` line.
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

        public string Error { get; set; }

        public bool ErrorEnabled { get; set; }

        internal override string Describe()
        {
            string description = Hint == null ? null : "hint \"" + Hint + "\"";
            if (!string.IsNullOrEmpty(Error))
            {
                description = (description == null ? "" : description + " ") + "error \"" + Error + "\"";
            }
            return description;
        }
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
    /// <summary>The app names it only in a `using static` line.</summary>
    public class Snackbar : Java.Lang.Object
    {
    }
}
