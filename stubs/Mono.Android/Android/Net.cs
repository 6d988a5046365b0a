// Stands in for Android.Net of Xamarin.Android: Uri, and the connectivity service whose state the
// device switches (offline/online).
namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;

        Uri(string text)
        {
            this.text = text;
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);

        public string Scheme => text.Contains("://") ? text.Substring(0, text.IndexOf("://")) : null;

        public string Path => Scheme == null ? text : new System.Uri(text).LocalPath;

        public override string ToString() => text;
    }

    public class NetworkInfo : Java.Lang.Object
    {
        public bool IsConnected => DroidDevice.Device.Online;
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        /// <summary>Null while the device is offline, as on a phone with no network.</summary>
        public NetworkInfo ActiveNetworkInfo => DroidDevice.Device.Online ? new NetworkInfo() : null;
    }
}
