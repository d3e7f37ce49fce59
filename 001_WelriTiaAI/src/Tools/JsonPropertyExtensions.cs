using Newtonsoft.Json.Linq;

namespace WelriTia.AI.Tools;

internal static class JsonPropertyExtensions
{
    /// <summary>Removes every property named <paramref name="name"/> at any depth below <paramref name="container"/>.</summary>
    public static void RemovePropertiesByName(this JContainer container, string name)
    {
        foreach (var property in container.Descendants().OfType<JProperty>().Where(p => p.Name == name).ToList())
            property.Remove();
    }
}
