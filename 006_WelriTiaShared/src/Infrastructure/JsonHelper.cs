/*
 * Shared serializer settings: camelCase property names, case-insensitive matching when reading,
 * and null properties left out when writing. The cluster resolver and the artifact parsing use
 * these settings.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace WelriTia.Shared.Infrastructure;

internal static class JsonHelper
{
    public static JsonSerializerOptions DefaultSerializerOptions { get; } = new JsonSerializerOptions
    {
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
        PropertyNameCaseInsensitive = true,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
    };
}
