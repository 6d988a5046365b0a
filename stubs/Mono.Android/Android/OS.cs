// Stands in for Android.OS of Xamarin.Android: the Bundle of extras.
using System;
using System.Collections.Generic;

namespace Android.OS
{
    public partial class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Bundle()
        {
        }

        public Bundle(Bundle other)
        {
            PutAll(other);
        }

        public void PutAll(Bundle other)
        {
            foreach (var pair in other.values)
            {
                values[pair.Key] = pair.Value;
            }
        }

        public void PutString(string key, string value) => values[key] = value;

        public void PutInt(string key, int value) => values[key] = value;

        public void PutBoolean(string key, bool value) => values[key] = value;

        public void Remove(string key) => values.Remove(key);

        public object Get(string key) => values.TryGetValue(key, out object value) ? value : null;

        /// <summary>
        /// Any stored value comes back as its text, an int included. Android gives null for an
        /// entry that is not a string.
        /// </summary>
        public string GetString(string key) => Get(key)?.ToString();

        public string GetString(string key, string defaultValue) => GetString(key) ?? defaultValue;

        public bool GetBoolean(string key, bool defaultValue = false) => values.TryGetValue(key, out object value) && value is bool flag ? flag : defaultValue;
    }
}
