/*
 * Lazily builds one shared set of Newtonsoft.Json settings for preferences and reuses it
 * afterwards: indented output, enums written as strings, and a custom RectangleJsonConverter.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using WelriTia.Shared.Json;

namespace WelriTia.Shared.Serialization;

internal static class JsonSerializerConfig
{
    private static JsonSerializerSettings preferencesSerializerSettingsCache;
    public static JsonSerializerSettings PreferencesSerializerSettings
    {
        get
        {
            return preferencesSerializerSettingsCache ??= new JsonSerializerSettings
            {
                Formatting = Formatting.Indented,
                Converters = [ new StringEnumConverter(),
                             new RectangleJsonConverter() ]
            };
        }
    }
}
