/*
 * Writes a JSON property only when its override flag is set, so an unchanged property is left out
 * of the output entirely instead of being written with its current value. Each overload makes the
 * same check and differs only in how the value goes out: as a string, as an int, as an enum name,
 * or as JSON text that was serialized beforehand.
 */
using Newtonsoft.Json;
using System;

namespace WelriTia.Shared.AdvancedRefresh
{
    internal static class JsonWriterExtensions
    {
        public static void WriteOverride(this JsonWriter writer, bool changed, string propertyName, string overriddenValue)
        {
            if (!changed)
            {
                return;
            }

            writer.WritePropertyName(propertyName);
            writer.WriteValue(overriddenValue);
        }

        public static void WriteOverrideJson(this JsonWriter writer, bool changed, string propertyName, string overriddenValueJson)
        {
            if (!changed)
            {
                return;
            }

            writer.WritePropertyName(propertyName);
            // A null JSON text is written as a JSON null, so a changed property can be cleared.
            // Any other text is inserted as it is, without parsing, and must already be valid
            // JSON.
            if (overriddenValueJson == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteRawValue(overriddenValueJson);
            }
        }

        public static void WriteOverride(this JsonWriter writer, bool changed, string propertyName, int overriddenValue)
        {
            if (!changed)
            {
                return;
            }

            writer.WritePropertyName(propertyName);
            writer.WriteValue(overriddenValue);
        }

        public static void WriteOverride<T>(this JsonWriter writer, bool changed, string propertyName, T overriddenValue) where T : Enum
        {
            if (!changed)
            {
                return;
            }

            writer.WritePropertyName(propertyName);
            // Written by name, the form the FromJson readers parse back.
            writer.WriteValue(overriddenValue.ToString());
        }
    }
}
