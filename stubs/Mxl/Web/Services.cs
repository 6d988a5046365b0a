// Stands in for the UI library's non-visual services: registration (AddMxlBlazor, AddI18n, Locale, icon
// options), GlobalConfig, ProComponentBase with T(), the dispatch service, and the template services
// CookieStorage, PortService and DataService that the program registers without calling.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using BlazorComponent.I18n;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Mxl.Web.Services;

namespace Mxl.Blazor
{
    public class Locale
    {
        public Locale(string current, string fallback) { Current = current; Fallback = fallback; }
        public string Current { get; }
        public string Fallback { get; }
    }

    public enum IconSet { FA6Svg }

    public class FontAwesome6Aliases
    {
        public Func<string, string> CssFormatter { get; set; }
    }

    public class MxlOptions
    {
        public Locale Locale { get; set; }
        public IconSet IconSet { get; private set; }
        public FontAwesome6Aliases Aliases { get; private set; }
        public void ConfigureIcons(IconSet set, Action<FontAwesome6Aliases> aliases)
        {
            IconSet = set;
            Aliases = new FontAwesome6Aliases();
            aliases?.Invoke(Aliases);
        }
    }

    public class MxlBuilder
    {
        private readonly I18nStore _store;
        public MxlBuilder(IServiceCollection services, I18nStore store) { Services = services; _store = store; }
        public IServiceCollection Services { get; }

        public MxlBuilder AddI18n(params (string Locale, Dictionary<string, string> Map)[] locales)
        {
            foreach (var (locale, map) in locales)
                _store.Locales[locale] = map ?? new Dictionary<string, string>();
            return this;
        }
    }

    public static class MxlServiceCollectionExtensions
    {
        public static MxlBuilder AddMxlBlazor(this IServiceCollection services, Action<MxlOptions> configure = null)
        {
            var opts = new MxlOptions();
            configure?.Invoke(opts);
            var store = new I18nStore();
            if (opts.Locale != null) { store.Current = opts.Locale.Current; store.Fallback = opts.Locale.Fallback; }
            // The program starts in the configured language; GlobalConfig.Culture changes it later.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo(store.Current);
            services.AddSingleton(opts);
            services.AddSingleton(store);
            services.AddScoped<I18n>();
            services.AddScoped<IPopupService, PopupService>();
            return new MxlBuilder(services, store);
        }
    }
}

namespace Mxl.Web.Global
{
    public class GlobalConfig
    {
        private readonly I18n _i18n;
        public GlobalConfig(I18n i18n) => _i18n = i18n;

        /// <summary>The circuit's UI culture: T() and the culture of the current thread follow it.</summary>
        public CultureInfo Culture
        {
            get => _i18n.Culture;
            set
            {
                _i18n.SetCulture(value);
                CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = value;
                CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = value;
            }
        }
    }

    public class CookieStorage { }

    /// <summary>Base of the program's components: T() translates through I18n; a change of the cascaded
    /// culture name re-renders the component.</summary>
    public abstract class ProComponentBase : ComponentBase
    {
        [Inject] protected I18n I18n { get; set; }
        [CascadingParameter(Name = "CultureName")] public string CultureName { get; set; }

        public string T(string key) => I18n.T(key);
    }
}

namespace Mxl.Web.Services
{
    public class DispatchEntry<T>
    {
        public T Entry { get; set; }
    }

    public interface IDispatchService<T>
    {
        void Dispatch(DispatchEntry<T> entry);
        void Subscribe(Func<DispatchEntry<T>, Task> handler);
    }

    /// <summary>Hands each dispatched entry to every subscriber, without waiting for them.</summary>
    public class DefaultDispatchService<T> : IDispatchService<T>
    {
        private readonly List<Func<DispatchEntry<T>, Task>> _handlers = new();

        public void Subscribe(Func<DispatchEntry<T>, Task> handler)
        {
            lock (_handlers) _handlers.Add(handler);
        }

        public void Dispatch(DispatchEntry<T> entry)
        {
            Func<DispatchEntry<T>, Task>[] handlers;
            lock (_handlers) handlers = _handlers.ToArray();
            foreach (var h in handlers)
                _ = Run(h, entry);
        }

        private static async Task Run(Func<DispatchEntry<T>, Task> handler, DispatchEntry<T> entry)
        {
            try { await handler(entry); }
            catch (Exception e) { Console.Error.WriteLine(e); }
        }
    }

    public class PortService { }
    public class DataService { }
}
