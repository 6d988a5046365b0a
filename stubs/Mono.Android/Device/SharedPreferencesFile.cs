// Part of the Android stand-in's device: shared preferences, each kept in a JSON file
// <Device.DataFolder>/shared_prefs/<name>.json, so they last from one start of the app to the next.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Android.Content;

namespace DroidDevice
{
    internal class SharedPreferencesFile : Java.Lang.Object, ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferencesFile> open = new Dictionary<string, SharedPreferencesFile>();

        readonly string path;

        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        SharedPreferencesFile(string path)
        {
            this.path = path;
            if (!File.Exists(path))
            {
                return;
            }
            var stored = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path));
            foreach (var pair in stored)
            {
                values[pair.Key] = pair.Value.ValueKind switch
                {
                    JsonValueKind.True => true,
                    JsonValueKind.False => false,
                    JsonValueKind.Number => pair.Value.TryGetInt64(out long number) ? number : pair.Value.GetDouble(),
                    _ => (object)pair.Value.GetString()
                };
            }
        }

        internal static ISharedPreferences Open(string name)
        {
            string path = Path.Combine(Device.DataFolder, "shared_prefs", name + ".json");
            lock (open)
            {
                if (!open.TryGetValue(path, out var preferences))
                {
                    preferences = new SharedPreferencesFile(path);
                    open[path] = preferences;
                }
                return preferences;
            }
        }

        /// <summary>Forgets the files read so far, so that a new data folder or a new start reads them again.</summary>
        internal static void Forget()
        {
            lock (open)
            {
                open.Clear();
            }
        }

        public IDictionary<string, object> All => new Dictionary<string, object>(values);

        public bool Contains(string key) => values.ContainsKey(key);

        public string GetString(string key, string defValue) => values.TryGetValue(key, out object value) && value is string text ? text : defValue;

        public bool GetBoolean(string key, bool defValue) => values.TryGetValue(key, out object value) && value is bool flag ? flag : defValue;

        /// <summary>
        /// A stored value of another type gives defValue here, unlike Android, which throws
        /// ClassCastException.
        /// </summary>
        public int GetInt(string key, int defValue) => values.TryGetValue(key, out object value) && value is long number ? (int)number : defValue;

        public long GetLong(string key, long defValue) => values.TryGetValue(key, out object value) && value is long number ? number : defValue;

        /// <summary>
        /// Accepts long as well, since a whole-number float such as 2 is written to the JSON as 2
        /// and read back as long.
        /// </summary>
        public float GetFloat(string key, float defValue) => values.TryGetValue(key, out object value) && (value is double || value is long) ? Convert.ToSingle(value) : defValue;

        public ISharedPreferencesEditor Edit() => new Editor(this);

        void Save(bool clear, Dictionary<string, object> changes)
        {
            if (clear)
            {
                values.Clear();
            }
            foreach (var change in changes)
            {
                if (change.Value == null)
                {
                    values.Remove(change.Key);
                }
                else
                {
                    values[change.Key] = change.Value;
                }
            }
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(values));
        }

        class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferencesFile file;

            readonly Dictionary<string, object> changes = new Dictionary<string, object>();

            bool clear;

            public Editor(SharedPreferencesFile file)
            {
                this.file = file;
            }

            ISharedPreferencesEditor Put(string key, object value)
            {
                changes[key] = value;
                return this;
            }

            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);

            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);

            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, (long)value);

            public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);

            public ISharedPreferencesEditor PutFloat(string key, float value) => Put(key, (double)value);

            public ISharedPreferencesEditor Remove(string key) => Put(key, null);

            public ISharedPreferencesEditor Clear()
            {
                clear = true;
                return this;
            }

            /// <summary>
            /// Always returns true, and the editor keeps its changes and Clear flag afterwards, so
            /// a second Commit applies them again; Android's editor starts empty after each commit.
            /// </summary>
            public bool Commit()
            {
                lock (file)
                {
                    file.Save(clear, changes);
                }
                return true;
            }

            /// <summary>
            /// Writes the file before returning, unlike Android, where apply writes to disk in the
            /// background.
            /// </summary>
            public void Apply() => Commit();
        }
    }
}
