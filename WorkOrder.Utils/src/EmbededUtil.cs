/*
 * Reads localisation JSON resources embedded in the assembly that holds AssetsAnchor.
 * GetSpecifiedLocale gets a resource's text through GetSpecifiedLocaleString, parses it with
 * I18nReader and caches the dictionary under its name.
 */
using System.Reflection;
using System.Text.RegularExpressions;
using Assets;
using BlazorComponent.I18n;

namespace WorkOrder.Utils;

public class EmbededUtil
{
    public static Assembly assembly = typeof(AssetsAnchor).GetTypeInfo().Assembly;

    public static Dictionary<string, string> GetRes()
    {
        // A resource named ending in "i18n.zh-CN.json" is keyed "zh-CN". Two resources with the
        // same key make ToDictionary throw.
        return assembly.GetManifestResourceNames()
            .Select(s => Regex.Match(s, @"^.*i18n\.(.+)\.json"))
            .Where(s => s.Success)
            .ToDictionary(s => s.Groups[1].Value, s => s.Value);
    }

    private static readonly Dictionary<string, Dictionary<string, string>> s_localeCaches = [];


    public static Dictionary<string, string>? GetSpecifiedLocale(string name)
    {
        string? localeString = GetSpecifiedLocaleString(name);

        if (string.IsNullOrEmpty(localeString)) return null;

        var localeDict = I18nReader.Read(localeString);
        s_localeCaches.Add(name, localeDict);
        return localeDict;
    }


    public static string? GetSpecifiedLocaleString(string name)
    {
        var res = GetRes();
        // A cached name yields an empty string, so GetSpecifiedLocale returns null for it after
        // the first call. An unknown name throws at res[name].
        if (s_localeCaches.TryGetValue(name, out var _)) return string.Empty;

        var embededRes = res[name];
        using var stream = assembly.GetManifestResourceStream(embededRes);
        if (stream == null)
        {
            return null;
        }
        using var reader = new StreamReader(stream);
        return reader.ReadToEnd();
    }
}
