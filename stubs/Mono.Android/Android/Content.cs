// Stands in for Android.Content, Android.Content.PM and Android.Content.Res of Xamarin.Android:
// Context, Intent and its extras, shared preferences kept in a file, dialog callbacks, permissions,
// and the app's resources (strings, colours) read from its Resources/values XML.
using System;
using System.Collections.Generic;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string LayoutInflaterService = "layout_inflater";

        public const string InputMethodService = "input_method";

        public const string ConnectivityService = "connectivity";

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case LayoutInflaterService:
                    return LayoutInflater.From(this);
                case InputMethodService:
                    return new Android.Views.InputMethods.InputMethodManager();
                case ConnectivityService:
                    return new Android.Net.ConnectivityManager();
            }
            return null;
        }

        public virtual Resources Resources => Resources.Instance;

        public ContentResolver ContentResolver { get; } = new ContentResolver();

        public virtual string PackageName => DroidDevice.AppResources.PackageName;

        public string GetString(int resId) => Resources.GetString(resId);

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            return DroidDevice.SharedPreferencesFile.Open(name);
        }

        public virtual void StartActivity(Intent intent)
        {
            DroidDevice.ActivityStack.Start(intent, null, -1);
        }

        public void StartActivity(Type type)
        {
            StartActivity(new Intent(this, type));
        }

        /// <summary>
        /// The body is empty in this stub, so no receiver ever gets the intent. Android delivers it
        /// to every matching registered receiver.
        /// </summary>
        public virtual void SendBroadcast(Intent intent)
        {
        }
    }

    public partial class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";

        public const string ActionPick = "android.intent.action.PICK";

        public const string ActionMediaScannerScanFile = "android.intent.action.MEDIA_SCANNER_SCAN_FILE";

        Bundle extras;

        public Intent()
        {
        }

        public Intent(Context packageContext, Type type)
        {
            ComponentType = type;
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        /// <summary>The activity class this intent starts; null for an action the system answers.</summary>
        public Type ComponentType { get; set; }

        public string Action { get; set; }

        public Android.Net.Uri Data { get; set; }

        public string Type { get; set; }

        public Bundle Extras => extras;

        Bundle ExtrasToWrite => extras ?? (extras = new Bundle());

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            ExtrasToWrite.PutString(name, value);
            return this;
        }

        public Intent PutExtra(string name, int value)
        {
            ExtrasToWrite.PutInt(name, value);
            return this;
        }

        public Intent PutExtra(string name, bool value)
        {
            ExtrasToWrite.PutBoolean(name, value);
            return this;
        }

        public Intent PutExtra(string name, Android.Net.Uri value)
        {
            // The Uri is kept as its text, so GetStringExtra gives it back here. Android keeps it
            // as a Parcelable, and its GetStringExtra gives null for it.
            ExtrasToWrite.PutString(name, value?.ToString());
            return this;
        }

        public Intent PutExtras(Bundle extras)
        {
            ExtrasToWrite.PutAll(extras);
            return this;
        }

        public string GetStringExtra(string name) => extras?.GetString(name);
    }

    public enum FileCreationMode
    {
        Private = 0,
        Append = 32768
    }

    public interface ISharedPreferences
    {
        IDictionary<string, object> All { get; }

        bool Contains(string key);

        string GetString(string key, string defValue);

        bool GetBoolean(string key, bool defValue);

        int GetInt(string key, int defValue);

        long GetLong(string key, long defValue);

        float GetFloat(string key, float defValue);

        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);

        ISharedPreferencesEditor PutBoolean(string key, bool value);

        ISharedPreferencesEditor PutInt(string key, int value);

        ISharedPreferencesEditor PutLong(string key, long value);

        ISharedPreferencesEditor PutFloat(string key, float value);

        ISharedPreferencesEditor Remove(string key);

        ISharedPreferencesEditor Clear();

        bool Commit();

        void Apply();
    }

    public enum DialogButtonType
    {
        Positive = -1,
        Negative = -2,
        Neutral = -3
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Granted = 0,
        Denied = -1
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1
    }
}

namespace Android.Content.Res
{
    public class ColorStateList : Java.Lang.Object
    {
        public ColorStateList(Android.Graphics.Color color)
        {
            DefaultColor = color;
        }

        public Android.Graphics.Color DefaultColor { get; }

        public static ColorStateList ValueOf(Android.Graphics.Color color) => new ColorStateList(color);

        public override string ToString() => DefaultColor.ToString();
    }

    /// <summary>The app's resources: strings and colours from Resources/values, by their Resource ids.</summary>
    public class Resources : Java.Lang.Object
    {
        internal static Resources Instance { get; } = new Resources();

        public class Theme : Java.Lang.Object
        {
        }

        /// <summary>
        /// Each call gives new metrics with the stub's fixed 1080 by 1920 size, not the real
        /// screen's size as on Android.
        /// </summary>
        public Android.Util.DisplayMetrics DisplayMetrics => new Android.Util.DisplayMetrics();

        public string GetString(int id) => DroidDevice.AppResources.GetValue("string", id);

        public string GetString(int id, params object[] formatArgs) => string.Format(GetString(id), formatArgs);

        public Android.Graphics.Color GetColor(int id) => Android.Graphics.Color.ParseColor(DroidDevice.AppResources.GetValue("color", id));

        public Android.Graphics.Color GetColor(int id, Theme theme) => GetColor(id);

        /// <summary>
        /// No image is loaded here: the drawable only records the id. Android decodes the resource
        /// and throws for an id it does not know.
        /// </summary>
        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => new Android.Graphics.Drawables.Drawable(id);

        public Android.Graphics.Drawables.Drawable GetDrawable(int id, Theme theme) => GetDrawable(id);
    }
}
