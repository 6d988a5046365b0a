// Stands in for AndroidX.Core (Content, Content.Resources, View), AndroidX.CardView and
// AndroidX.DrawerLayout of Xamarin.Android: colours and drawables by resource id, and the card layout.
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics.Drawables;

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static ColorStateList GetColorStateList(Context context, int id) => ColorStateList.ValueOf(context.Resources.GetColor(id));
    }
}

namespace AndroidX.Core.Content.Resources
{
    public static class ResourcesCompat
    {
        public static Drawable GetDrawable(Android.Content.Res.Resources res, int id, Android.Content.Res.Resources.Theme theme) => res.GetDrawable(id);
    }
}

namespace AndroidX.Core.View
{
    /// <summary>The app names this namespace only in a `using` line.</summary>
    public static class ViewCompat
    {
    }
}

namespace AndroidX.CardView.Widget
{
    public class CardView : Android.Widget.FrameLayout
    {
        public CardView(Context context) : base(context)
        {
        }

        public void SetCardBackgroundColor(Android.Graphics.Color color) => SetBackgroundColor(color);
    }
}

namespace AndroidX.DrawerLayout.Widget
{
    public class DrawerLayout : Android.Views.ViewGroup
    {
        public DrawerLayout(Context context) : base(context)
        {
        }
    }
}
