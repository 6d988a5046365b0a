using Android.Graphics;
using Android.Widget;

namespace WorkOrder.Droid.Helpers
{
    /// <summary>
    /// Greys out and disables the entry fields of the add-work-order form (and the spinner that
    /// fills each one) until the choice they depend on is made.
    /// </summary>
    public static class ViewDisableHelper
    {
        public static void EditTextFieldSetGrayColor(EditText editText)
        {
            editText.SetTextColor(Color.Gray);
            editText.SetHintTextColor(Color.Gray);
        }

        public static void EditTextFieldRemovGrayColor(EditText editText)
        {
            editText.SetTextColor(Color.Black);
            editText.SetHintTextColor(Color.DarkGray);
        }

        public static void EditTextFieldDisable(EditText editText, Spinner spinner)
        {
            editText.Enabled = false;
            if (spinner != null)
            {
                spinner.Enabled = false;
            }
        }

        public static void EditTextFieldEnable(EditText editText, Spinner spinner)
        {
            editText.Enabled = true;
            if (spinner != null)
            {
                spinner.Enabled = true;
            }
        }

        /// <summary>
        /// The drop-down arrow of a disabled field is shown faded.
        /// </summary>
        public static void EditTextFieldRightLeftGrayImageChange(EditText editText, Android.Content.Res.Resources resources)
        {
            editText.SetCompoundDrawablesWithIntrinsicBounds(0, 0, Resource.Drawable.down_arrow, 0);
        }

        public static void EditTextFieldResetRightLeftGrayImage(EditText editText, Android.Content.Res.Resources resources)
        {
            editText.SetCompoundDrawablesWithIntrinsicBounds(0, 0, Resource.Drawable.DownIcon, 0);
        }
    }
}
