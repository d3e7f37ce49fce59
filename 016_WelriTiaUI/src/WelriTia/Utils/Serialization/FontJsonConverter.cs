/*
 * Stores a Font in JSON as a single string holding name, size and style separated by semicolons,
 * with the size written in the invariant culture.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Globalization;
using WelriTia.UI.Resources;

namespace WelriTia.Utils.Serialization;

internal class FontJsonConverter : JsonConverter
{
    public override bool CanConvert(Type objectType)
    {
        return objectType == typeof(Font);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
    {
        try
        {
            var parts = ((string)reader.Value!).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 3) throw new JsonSerializationException(Strings.InvalidFontFormat);
            var fontFamily = parts[0];
            // Invariant parsing is tried first, then the current culture. A size such as "9,75"
            // therefore still parses when the current culture uses a decimal comma.
            var fontSize = float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var size)
                ? size
                : float.Parse(parts[1]);
            var fontStyle = (FontStyle)Enum.Parse(typeof(FontStyle), parts[2]);

            return new Font(fontFamily, fontSize, fontStyle);
        }
        catch
        {
            // Any failure, including a wrong number of parts, yields null instead of an exception.
            return null;
        }
    }

    [Localizable(false)]
    public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
    {
        var font = (Font)value!;

        var str = $"{font.Name};{font.Size.ToString(CultureInfo.InvariantCulture)};{font.Style}";
        writer.WriteValue(str);
    }
}
