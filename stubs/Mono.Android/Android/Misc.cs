// Stands in for the smaller namespaces of Xamarin.Android that the app names: Android.Util,
// Android.Database (a cursor over a picked file), Android.Provider (MediaStore), Android.Media
// (ExifInterface), Android.OS.Environment, the framework's Android.Resource ids, and the namespaces
// the app only names in `using` lines.
using System.Collections.Generic;

namespace Android.Util
{
    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; set; } = 1080;

        public int HeightPixels { get; set; } = 1920;
    }
}

namespace Android.OS
{
    public static class Environment
    {
        public const string DirectoryPictures = "Pictures";
    }
}

namespace Android.Database
{
    public interface ICursor : System.IDisposable
    {
        int Count { get; }

        bool MoveToFirst();

        int GetColumnIndexOrThrow(string columnName);

        string GetString(int columnIndex);

        void Close();
    }
}

namespace Android.Content
{
    /// <summary>Answers a query for a picked file's columns: one row, its path under "_data".</summary>
    public class ContentResolver : Java.Lang.Object
    {
        public Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder) => new FileCursor(uri.Path);

        class FileCursor : Java.Lang.Object, Android.Database.ICursor
        {
            readonly string path;

            public FileCursor(string path)
            {
                this.path = path;
            }

            public int Count => 1;

            public bool MoveToFirst() => true;

            public int GetColumnIndexOrThrow(string columnName) => columnName == Android.Provider.MediaStore.Images.Media.InterfaceConsts.Data ? 0 : throw new System.ArgumentException(columnName);

            public string GetString(int columnIndex) => path;

            public void Close()
            {
            }
        }
    }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";

        public const string ExtraOutput = "output";

        public static class Images
        {
            public static class Media
            {
                public static class InterfaceConsts
                {
                    public const string Data = "_data";
                }
            }
        }
    }
}

namespace Android.Media
{
    /// <summary>The stand-in reads no EXIF tags: every image counts as upright.</summary>
    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";

        public ExifInterface(string filename)
        {
        }

        public int GetAttributeInt(string tag, int defaultValue) => defaultValue;
    }
}

namespace Android
{
    /// <summary>The framework's own resources that the app names (ids as in framework-res).</summary>
    public static class Resource
    {
        public static class Layout
        {
            public const int SimpleSpinnerDropDownItem = 17367049;
        }

        public static class Id
        {
            public const int Text1 = 16908308;
        }
    }
}

// Namespaces the app names only in `using` lines: each holds one type of the real namespace.
namespace Android.Opengl
{
    public static class GLES20
    {
    }
}

namespace Android.Renderscripts
{
    public class RenderScript : Java.Lang.Object
    {
    }
}

namespace Android.Webkit
{
    public class WebView : Android.Views.View
    {
        public WebView(Android.Content.Context context) : base(context)
        {
        }
    }
}

namespace Android.Locations
{
    public class Location : Java.Lang.Object
    {
    }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
    }
}

namespace Android.Bluetooth
{
    public class BluetoothAdapter : Java.Lang.Object
    {
    }
}

namespace Microsoft.AppCenter.Analytics
{
    /// <summary>Stands in for App Center analytics, which the app names only in `using` lines.</summary>
    public static class Analytics
    {
    }
}

namespace Microsoft.AppCenter.Crashes
{
    /// <summary>Stands in for App Center crash reports, which the app names only in `using` lines.</summary>
    public static class Crashes
    {
    }
}
