/*
 * Hides the soft keyboard by asking the activity's input method service to close input bound to
 * the focused view's window token.
 */
using Android.App;
using Android.Content;
using Android.Views.InputMethods;

namespace WorkOrder.Droid.Helpers
{
    public static class KeyboardHelper
    {
		public static void HideKeyboard(Activity activity)
		{
			InputMethodManager inputManager = (InputMethodManager)activity.GetSystemService(Context.InputMethodService);

			inputManager?.HideSoftInputFromWindow(activity?.CurrentFocus?.WindowToken, 0);
        }
	}
}
