// Stands in for Android.OS of Xamarin.Android: the Bundle of extras, the main Looper and Handler
// (both post to the device's one UI thread) and the build version.
using System;
using System.Collections.Generic;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Bundle()
        {
        }

        public Bundle(Bundle other)
        {
            PutAll(other);
        }

        public ICollection<string> KeySet() => values.Keys;

        public bool IsEmpty => values.Count == 0;

        public int Size() => values.Count;

        public bool ContainsKey(string key) => values.ContainsKey(key);

        public void PutAll(Bundle other)
        {
            foreach (var pair in other.values)
            {
                values[pair.Key] = pair.Value;
            }
        }

        public void PutString(string key, string value) => values[key] = value;

        public void PutInt(string key, int value) => values[key] = value;

        public void PutLong(string key, long value) => values[key] = value;

        public void PutBoolean(string key, bool value) => values[key] = value;

        public void PutBundle(string key, Bundle value) => values[key] = value;

        public void Remove(string key) => values.Remove(key);

        public object Get(string key) => values.TryGetValue(key, out object value) ? value : null;

        public string GetString(string key) => Get(key)?.ToString();

        public string GetString(string key, string defaultValue) => GetString(key) ?? defaultValue;

        public int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object value) && value is int number ? number : defaultValue;

        public long GetLong(string key, long defaultValue = 0) => values.TryGetValue(key, out object value) && (value is long || value is int) ? Convert.ToInt64(value) : defaultValue;

        public bool GetBoolean(string key, bool defaultValue = false) => values.TryGetValue(key, out object value) && value is bool flag ? flag : defaultValue;

        public Bundle GetBundle(string key) => Get(key) as Bundle;
    }

    public sealed class Looper : Java.Lang.Object
    {
        public static Looper MainLooper { get; } = new Looper();

        public static Looper MyLooper() => DroidDevice.MainLoop.IsOnUiThread ? MainLooper : null;
    }

    public class Handler : Java.Lang.Object
    {
        public Handler()
        {
        }

        public Handler(Looper looper)
        {
        }

        public bool Post(Action action)
        {
            DroidDevice.MainLoop.Post(action);
            return true;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            DroidDevice.MainLoop.PostDelayed(action, delayMillis);
            return true;
        }
    }

    public enum BuildVersionCodes
    {
        Lollipop = 21,
        M = 23,
        N = 24,
        O = 26,
        P = 28,
        Q = 29,
        R = 30
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.R;
        }
    }
}
