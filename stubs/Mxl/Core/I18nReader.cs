// Stands in for the UI library's BlazorComponent.I18n.I18nReader: reads an i18n JSON file into a
// flat key/value map; nested objects give keys joined with '.'.
using System.Collections.Generic;
using System.Text.Json;

namespace BlazorComponent.I18n
{
    public static class I18nReader
    {
        public static Dictionary<string, string> Read(string json)
        {
            var map = new Dictionary<string, string>();
            using var doc = JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
            Flatten(doc.RootElement, "", map);
            return map;
        }

        private static void Flatten(JsonElement element, string prefix, Dictionary<string, string> map)
        {
            if (element.ValueKind == JsonValueKind.Object)
            {
                foreach (var prop in element.EnumerateObject())
                {
                    Flatten(prop.Value, prefix.Length == 0 ? prop.Name : prefix + "." + prop.Name, map);
                }
            }
            else
            {
                map[prefix] = element.ValueKind == JsonValueKind.String ? element.GetString() : element.GetRawText();
            }
        }
    }
}
