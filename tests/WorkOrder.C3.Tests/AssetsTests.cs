/*
 * Checks that each of the ten listed locale names gets a non-null result from
 * EmbededUtil.GetSpecifiedLocale.
 */
using WorkOrder.Utils;

namespace WorkOrder.C3.Tests;

public class AssetsTests
{
    [Fact]
    public void EveryLocaleTheProgramRegisters_IsAnEmbeddedI18nFile()
    {
        foreach (var locale in new[] { "zh-CN", "en-US", "zh-TW", "it-IT", "ru-RU", "fr-FR", "es-ES", "ja-JP", "pt-PT", "de-DE" })
        {
            Assert.NotNull(EmbededUtil.GetSpecifiedLocale(locale));
        }
    }
}
