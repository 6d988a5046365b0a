using System.Collections.Generic;
using System.Linq;
using BlazorComponent.I18n;
using WorkOrder.Model;

namespace WorkOrder.Services
{
    /// <summary>
    /// The languages the program offers: the locales registered with AddI18n.
    /// </summary>
    public class LangService
    {
        private readonly I18n _i18n;

        public LangService(I18n i18n) => _i18n = i18n;

        public IList<VMLang> GetSupportedLang() =>
            _i18n.SupportedCultures.Select(c => new VMLang { Code = c.Name, Name = c.NativeName }).ToList();
    }
}
