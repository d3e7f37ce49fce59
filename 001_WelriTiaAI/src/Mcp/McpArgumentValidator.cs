/*
 * Checks MCP tool-call arguments against a small subset of JSON Schema and returns readable
 * violation messages instead of throwing, so an empty list means the call may proceed. Validate
 * first reports missing "required" names, then checks each supplied argument listed under
 * "properties" through ValidateValue, which switches on the schema "type", recurses into array
 * items and hands numbers to ValidateRange for "minimum" and "maximum". Values are matched by CLR
 * type, so arguments are expected in the shapes McpFunctionAdapter.ToClrValue produces: strings,
 * int, long or double, bool, and JsonElement for arrays and objects.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using Microsoft.Extensions.AI;

namespace WelriTia.AI.Mcp
{
    internal static class McpArgumentValidator
    {
        public static IReadOnlyList<string> Validate(JsonElement schema, AIFunctionArguments arguments)
        {
            var violations = new List<string>();
            // A schema that is not a JSON object, such as a default Undefined element, yields an
            // empty list, so nothing is checked.
            if (schema.ValueKind != JsonValueKind.Object) return violations;

            if (schema.TryGetProperty("required", out var required) && required.ValueKind == JsonValueKind.Array)
            {
                foreach (var p in required.EnumerateArray())
                {
                    string name = p.GetString();
                    // A key that is present but holds null counts as missing, and a null entry in
                    // "required" is skipped.
                    if (name != null && (!arguments.TryGetValue(name, out var value) || value == null))
                        violations.Add($"'{name}' is required.");
                }
            }

            if (!schema.TryGetProperty("properties", out var properties) || properties.ValueKind != JsonValueKind.Object)
                return violations;

            foreach (var prop in properties.EnumerateObject())
            {
                // Absent or null arguments were already reported above if required, so each gets
                // one message, not two; arguments not named under "properties" are never checked.
                if (!arguments.TryGetValue(prop.Name, out var value) || value == null) continue;
                ValidateValue(prop.Name, prop.Value, value, violations);
            }

            return violations;
        }

        private static void ValidateValue(string path, JsonElement schema, object value, List<string> violations)
        {
            // A missing or non-string "type", such as an array of types, leaves type null, which
            // matches no case, so the value passes unchecked.
            string type = schema.TryGetProperty("type", out var t) && t.ValueKind == JsonValueKind.String ? t.GetString() : null;
            switch (type)
            {
                case "string":
                    if (!(value is string s)) { violations.Add($"'{path}' must be a string."); return; }
                    if (schema.TryGetProperty("enum", out var enumValues) && enumValues.ValueKind == JsonValueKind.Array)
                    {
                        var allowed = enumValues.EnumerateArray().Where(e => e.ValueKind == JsonValueKind.String).Select(e => e.GetString()).ToList();
                        // Matching ignores case, so "ASC" passes an enum of ["asc"]; non-string
                        // enum entries are dropped before comparing.
                        if (!allowed.Contains(s, System.StringComparer.OrdinalIgnoreCase))
                            violations.Add($"'{path}' must be one of: {string.Join(", ", allowed)}.");
                    }
                    break;
                case "integer":
                    // ToClrValue turns a JSON number that fits neither int nor long into a double,
                    // which is rejected here.
                    if (!(value is int || value is long)) { violations.Add($"'{path}' must be an integer."); return; }
                    ValidateRange(path, schema, System.Convert.ToDouble(value, CultureInfo.InvariantCulture), violations);
                    break;
                case "number":
                    if (!(value is int || value is long || value is float || value is double || value is decimal)) { violations.Add($"'{path}' must be a number."); return; }
                    ValidateRange(path, schema, System.Convert.ToDouble(value, CultureInfo.InvariantCulture), violations);
                    break;
                case "boolean":
                    if (!(value is bool)) violations.Add($"'{path}' must be a boolean.");
                    break;
                case "array":
                    // Arrays are left as JsonElement by normalization, so a JsonElement of kind
                    // Array is the only accepted form.
                    if (!(value is JsonElement ja) || ja.ValueKind != JsonValueKind.Array) { violations.Add($"'{path}' must be an array."); return; }
                    if (schema.TryGetProperty("items", out var items) && items.ValueKind == JsonValueKind.Object)
                    {
                        int i = 0;
                        foreach (var element in ja.EnumerateArray())
                        {
                            object item = McpFunctionAdapter.ToClrValue(element);
                            // Null items are skipped; item paths read like "ids[2]" so messages
                            // point at the element.
                            if (item != null) ValidateValue($"{path}[{i}]", items, item, violations);
                            i++;
                        }
                    }
                    break;
                case "object":
                    // Only the kind is checked; the object's own properties are not validated.
                    if (!(value is JsonElement jo) || jo.ValueKind != JsonValueKind.Object)
                        violations.Add($"'{path}' must be an object.");
                    break;
            }
        }

        private static void ValidateRange(string path, JsonElement schema, double value, List<string> violations)
        {
            // GetRawText puts the bound in the message as written, e.g. minimum 1 and value 0 give
            // "'count' must be at least 1.".
            if (schema.TryGetProperty("minimum", out var min) && min.ValueKind == JsonValueKind.Number && value < min.GetDouble())
                violations.Add($"'{path}' must be at least {min.GetRawText()}.");
            if (schema.TryGetProperty("maximum", out var max) && max.ValueKind == JsonValueKind.Number && value > max.GetDouble())
                violations.Add($"'{path}' must be at most {max.GetRawText()}.");
        }
    }
}
