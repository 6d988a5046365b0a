// Stands in for the UI library's BlazorComponent.I18n.I18n: the locale dictionaries registered by AddI18n,
// the current culture of a circuit, and T(key) with fallback to the second locale, then to the key.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace BlazorComponent.I18n
{
    public class I18nStore
    {
        public Dictionary<string, Dictionary<string, string>> Locales { get; } = new();
        public string Current { get; set; } = "en-US";
        public string Fallback { get; set; } = "en-US";
    }

    public class I18n
    {
        private readonly I18nStore _store;
        public I18n(I18nStore store)
        {
            _store = store;
            Culture = new CultureInfo(store.Current);
        }

        public CultureInfo Culture { get; private set; }
        public IEnumerable<CultureInfo> SupportedCultures => _store.Locales.Keys.Select(k => new CultureInfo(k));

        public void SetCulture(CultureInfo culture) => Culture = culture;

        public string T(string key)
        {
            if (key == null) return null;
            if (Find(Culture.Name, key, out var v) || Find(_store.Fallback, key, out v)) return v;
            return key;
        }

        private bool Find(string locale, string key, out string value)
        {
            value = null;
            return _store.Locales.TryGetValue(locale, out var map) && map.TryGetValue(key, out value) && !string.IsNullOrEmpty(value);
        }
    }
}
