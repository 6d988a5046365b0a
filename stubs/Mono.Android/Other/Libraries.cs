// Stands in for the Flexbox and Picasso bindings of Xamarin.Android. FlexboxLayout is a plain view
// group (the app spells it Android.Flexbox); Picasso loads nothing: images show as blanks, the
// ImageView keeps the placeholder resource it was given.
using Android.Content;
using Android.Graphics;
using Android.Widget;

namespace Android.Flexbox
{
    public class FlexboxLayout : Android.Views.ViewGroup
    {
        public FlexboxLayout(Context context) : base(context)
        {
        }
    }
}

namespace Com.Google.Android.Flexbox
{
    public class FlexboxLayout : global::Android.Flexbox.FlexboxLayout
    {
        public FlexboxLayout(Context context) : base(context)
        {
        }
    }
}

namespace Square.Picasso
{
    public enum MemoryPolicy
    {
        NoCache = 1,
        NoStore = 2
    }

    public interface ITransformation
    {
        Bitmap Transform(Bitmap source);

        string Key { get; }
    }

    public class Picasso : Java.Lang.Object
    {
        static readonly Picasso instance = new Picasso();

        public interface IListener
        {
            void OnImageLoadFailed(Picasso picasso, Android.Net.Uri uri, Java.Lang.Exception exception);
        }

        public bool LoggingEnabled { get; set; }

        public static Picasso With(Context context) => instance;

        public RequestCreator Load(Android.Net.Uri uri) => new RequestCreator();

        public RequestCreator Load(string path) => new RequestCreator();

        public RequestCreator Load(Java.IO.File file) => new RequestCreator();

        public RequestCreator Load(int resourceId) => new RequestCreator();
    }

    public class RequestCreator : Java.Lang.Object
    {
        int placeholderResId;

        public RequestCreator Placeholder(int placeholderResId)
        {
            this.placeholderResId = placeholderResId;
            return this;
        }

        public RequestCreator Error(int errorResId) => this;

        public RequestCreator Resize(int targetWidth, int targetHeight) => this;

        public RequestCreator Fit() => this;

        public RequestCreator CenterCrop() => this;

        /// <summary>
        /// The transformation is never called here; Picasso applies it to the loaded bitmap.
        /// </summary>
        public RequestCreator Transform(ITransformation transformation) => this;

        public RequestCreator MemoryPolicy(MemoryPolicy policy, params MemoryPolicy[] additional) => this;

        public RequestCreator Tag(Java.Lang.Object tag) => this;

        /// <summary>
        /// Sets at most the placeholder and fetches nothing; Picasso goes on to load the image into
        /// the view.
        /// </summary>
        public void Into(ImageView target)
        {
            if (placeholderResId != 0)
            {
                target.SetImageResource(placeholderResId);
            }
        }
    }
}
