// Part of the Android stand-in's device: the app's resources at run time. Ids map to names by
// reflection on the app's Resource class (<manifest package>.Resource, nested Layout, Id, String...);
// the manifest, layouts, menus and values are read from the app's output folder
// (AndroidManifest.xml, Resources/layout/<name>.xml, Resources/menu/<name>.xml, Resources/values/*.xml).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace DroidDevice
{
    /// <summary>
    /// Builds id and name tables in both directions for each resource kind from the app's Resource
    /// class, keyed by the nested class name in lower case. String, colour and array values are
    /// read as XML at run time rather than from a compiled resource table.
    /// </summary>
    internal static class AppResources
    {
        internal static readonly XNamespace AndroidNamespace = "http://schemas.android.com/apk/res/android";

        static readonly Dictionary<string, Dictionary<int, string>> names = new Dictionary<string, Dictionary<int, string>>();

        static readonly Dictionary<string, Dictionary<string, int>> ids = new Dictionary<string, Dictionary<string, int>>();

        static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        static readonly Dictionary<string, string[]> arrays = new Dictionary<string, string[]>();

        internal static Assembly AppAssembly { get; private set; }

        internal static string Folder { get; private set; }

        internal static string PackageName { get; private set; } = "";

        internal static XDocument Manifest { get; private set; }

        internal static void Load(Assembly appAssembly)
        {
            AppAssembly = appAssembly;
            Folder = Path.GetDirectoryName(appAssembly.Location);
            Manifest = XDocument.Load(Path.Combine(Folder, "AndroidManifest.xml"));
            PackageName = (string)Manifest.Root.Attribute("package");
            names.Clear();
            ids.Clear();
            Type resource = appAssembly.GetType(PackageName + ".Resource") ?? throw new DeviceException("No class " + PackageName + ".Resource in " + appAssembly.GetName().Name);
            foreach (Type kind in resource.GetNestedTypes())
            {
                var byId = new Dictionary<int, string>();
                var byName = new Dictionary<string, int>();
                foreach (FieldInfo field in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(field => field.FieldType == typeof(int)))
                {
                    int id = (int)field.GetValue(null);
                    byId[id] = field.Name;
                    byName[field.Name] = id;
                }
                names[kind.Name.ToLowerInvariant()] = byId;
                ids[kind.Name.ToLowerInvariant()] = byName;
            }
            LoadValues();
        }

        static void LoadValues()
        {
            values.Clear();
            arrays.Clear();
            // Only the default values folder is read, so qualified folders such as values-de or
            // values-night are never chosen by locale or mode as Android would.
            string folder = Path.Combine(Folder, "Resources", "values");
            if (!Directory.Exists(folder))
            {
                return;
            }
            foreach (string file in Directory.GetFiles(folder, "*.xml"))
            {
                foreach (XElement element in XDocument.Load(file).Root.Elements())
                {
                    string name = (string)element.Attribute("name");
                    if (name == null)
                    {
                        continue;
                    }
                    if (element.Name.LocalName.EndsWith("-array"))
                    {
                        arrays[name] = element.Elements("item").Select(item => Unescape(item.Value)).ToArray();
                    }
                    else
                    {
                        values[element.Name.LocalName + "/" + name] = Unescape(element.Value);
                    }
                }
            }
        }

        static string Unescape(string text) => text.Replace("\\n", "\n").Replace("\\'", "'").Replace("\\\"", "\"");

        /// <summary>The name of a resource id of a kind (id, layout, string...), or its number when the app has none.</summary>
        internal static string NameOf(string kind, int id)
        {
            if (names.TryGetValue(kind, out var byId) && byId.TryGetValue(id, out string name))
            {
                return name;
            }
            if (kind == "id" && id == Android.Resource.Id.Text1)
            {
                return "text1";
            }
            // An unknown id gives hexadecimal text, e.g. 0x7f0a0001 for 2131361793, where
            // Android's getResourceName throws Resources.NotFoundException.
            return id == Android.Views.View.NoId ? null : "0x" + id.ToString("x8");
        }

        internal static int IdOf(string kind, string name)
        {
            if (ids.TryGetValue(kind, out var byName) && byName.TryGetValue(name, out int id))
            {
                return id;
            }
            throw new DeviceException("The app has no resource " + kind + "/" + name);
        }

        internal static bool TryIdOf(string kind, string name, out int id)
        {
            id = 0;
            return ids.TryGetValue(kind, out var byName) && byName.TryGetValue(name, out id);
        }

        /// <summary>A string or colour value by id, references (@string/x, @color/x) followed.</summary>
        internal static string GetValue(string kind, int id) => Resolve("@" + kind + "/" + NameOf(kind, id));

        /// <summary>
        /// An unknown array id gives an empty array instead of Android's
        /// Resources.NotFoundException.
        /// </summary>
        internal static string[] GetArray(int id) => arrays.TryGetValue(NameOf("array", id), out string[] items) ? items : new string[0];

        /// <summary>A layout attribute's value: a reference (@string/x) becomes its value, other text stays.</summary>
        internal static string Resolve(string text)
        {
            for (int depth = 0; text != null && text.StartsWith("@") && text.Contains("/") && depth < 10; depth++)
            {
                string key = text.Substring(1).Replace("+", "");
                if (!values.TryGetValue(key, out string value))
                {
                    throw new DeviceException("The app's Resources/values hold no " + key);
                }
                text = value;
            }
            return text;
        }

        internal static string LayoutFile(string folder, string name)
        {
            string path = Path.Combine(Folder, "Resources", folder, name + ".xml");
            if (File.Exists(path))
            {
                return path;
            }
            string directory = Path.Combine(Folder, "Resources", folder);
            string match = Directory.Exists(directory) ? Directory.GetFiles(directory, "*.xml").FirstOrDefault(file => string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase)) : null;
            return match ?? throw new DeviceException("No file Resources/" + folder + "/" + name + ".xml beside the app");
        }

        /// <summary>The activity type the manifest names for the MAIN/LAUNCHER intent filter.</summary>
        internal static Type LauncherActivity()
        {
            foreach (XElement activity in Manifest.Descendants("activity"))
            {
                bool main = activity.Descendants("action").Any(action => (string)action.Attribute(AndroidNamespace + "name") == "android.intent.action.MAIN");
                bool launcher = activity.Descendants("category").Any(category => (string)category.Attribute(AndroidNamespace + "name") == "android.intent.category.LAUNCHER");
                if (!main || !launcher)
                {
                    continue;
                }
                string name = (string)activity.Attribute(AndroidNamespace + "name");
                if (name.StartsWith("."))
                {
                    name = PackageName + name;
                }
                return AppAssembly.GetType(name) ?? throw new DeviceException("The manifest's launcher " + name + " is no class of the app");
            }
            throw new DeviceException("The manifest names no MAIN/LAUNCHER activity");
        }
    }
}
