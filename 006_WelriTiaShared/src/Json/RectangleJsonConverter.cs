/*
 * Reads and writes a Rectangle as a JSON object of four integers; WriteJson and ReadJson use the
 * same keys, and reading tolerates a null token or missing members.
 */
using System;
using System.Drawing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WelriTia.Shared.Json
{
    /// <summary>
    /// Writes a rectangle (a saved window or panel position) as an object with its X, Y, Width
    /// and Height, and reads it back.
    /// </summary>
    internal sealed class RectangleJsonConverter : JsonConverter<Rectangle>
    {
        public override void WriteJson(JsonWriter writer, Rectangle value, JsonSerializer serializer)
        {
            // The keys come from nameof, so they always match the keys ReadJson looks up.
            writer.WriteStartObject();
            writer.WritePropertyName(nameof(Rectangle.X)); writer.WriteValue(value.X);
            writer.WritePropertyName(nameof(Rectangle.Y)); writer.WriteValue(value.Y);
            writer.WritePropertyName(nameof(Rectangle.Width)); writer.WriteValue(value.Width);
            writer.WritePropertyName(nameof(Rectangle.Height)); writer.WriteValue(value.Height);
            writer.WriteEndObject();
        }

        public override Rectangle ReadJson(JsonReader reader, Type objectType, Rectangle existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // A JSON null reads as Rectangle.Empty (all zeros) rather than failing.
            if (reader.TokenType == JsonToken.Null) return Rectangle.Empty;
            var o = JObject.Load(reader);
            // A missing or null member reads as 0, so {"X":5,"Width":10} gives X=5, Y=0, Width=10,
            // Height=0.
            return new Rectangle((int?)o[nameof(Rectangle.X)] ?? 0, (int?)o[nameof(Rectangle.Y)] ?? 0,
                (int?)o[nameof(Rectangle.Width)] ?? 0, (int?)o[nameof(Rectangle.Height)] ?? 0);
        }
    }
}
