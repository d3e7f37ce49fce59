using WelriTia.AI.Mcp;
using Microsoft.Extensions.AI;
using System.Text;
using System.Text.Json;
using WelriTia.AI.Transcripts;

namespace WelriTia.AI.Tools;

internal static class AIFunctionArgumentExtensions
{
    /// <summary>
    /// The limit counts UTF-16 chars, not bytes. A 30000-char result keeps its first 24000 chars
    /// and then gets the marker and message appended, so the output exceeds the limit by that
    /// suffix.
    /// </summary>
    public const int MaxResultChars = 24000;

    public static string TruncateResult(this StringBuilder sb, string truncationMessage)
    {
        if (sb.Length <= MaxResultChars)
            return sb.ToString();

        return sb.ToString(0, MaxResultChars) + $"\n\n=== OUTPUT TRUNCATED ===\n{truncationMessage}";
    }

    public static string TruncateResult(this string result, string truncationMessage)
    {
        if (result.Length <= MaxResultChars)
            return result;

        return result.Substring(0, MaxResultChars) + $"\n\n=== OUTPUT TRUNCATED ===\n{truncationMessage}";
    }

    // Parses a boolean from AIFunctionArguments, tolerating bool and JsonElement representations.
    public static bool GetBoolArgument(this AIFunctionArguments arguments, string name, bool defaultValue)
    {
        // Any other representation, such as the string "true" or a number, falls back to
        // defaultValue.
        if (arguments.TryGetValue(name, out var value))
        {
            if (value is bool b) return b;
            if (value is JsonElement je && je.ValueKind == JsonValueKind.True) return true;
            if (value is JsonElement je2 && je2.ValueKind == JsonValueKind.False) return false;
        }
        return defaultValue;
    }

    // Strips DAX identifier quoting (surrounding single quotes, then surrounding square brackets)
    // so a model-object guard matches wrapped tokens such as 'My Table' or [Amount].
    public static string StripDaxQuoting(this string name)
    {
        // Quotes are removed before brackets, and only one layer of each, so "'[Amount]'" gives
        // "Amount" while "[[x]]" gives "[x]". A single character such as "'" is left unchanged.
        name = name.Trim();
        if (name.Length >= 2 && name[0] == '\'' && name[name.Length - 1] == '\'')
            name = name.Substring(1, name.Length - 2);
        if (name.Length >= 2 && name[0] == '[' && name[name.Length - 1] == ']')
            name = name.Substring(1, name.Length - 2);
        return name;
    }

    // Parses a string[] array argument and returns a HashSet of the unquoted values for fast
    // membership checks. 'Orders' and Orders yield the same entry so the caller can match
    // wrapped tokens against the raw candidate names directly.
    public static HashSet<string>? GetObjectNameArrayArgument(this AIFunctionArguments arguments, string name)
    {
        var values = arguments.GetStringArrayArgument(name);
        if (values is null)
            return null;

        // The set is case-insensitive, so "'orders'" and "Orders" collapse into one entry.
        var stripped = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        foreach (var value in values)
            stripped.Add(StripDaxQuoting(value));

        return stripped.Count > 0 ? stripped : null;
    }

    public static HashSet<string>? GetStringArrayArgument(this AIFunctionArguments arguments, string name)
    {
        // Accepts a JSON array or any non-string .NET enumerable. A plain string or any other JSON
        // kind yields null. Null and empty items are skipped, and a result with no usable items is
        // null, so callers never get an empty set.
        if (!arguments.TryGetValue(name, out var value) || value is null) return null;

        if (value is JsonElement je && je.ValueKind == JsonValueKind.Array)
        {
            var set = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var element in je.EnumerateArray())
            {
                var str = element.GetString();
                if (!string.IsNullOrEmpty(str))
                    set.Add(str);
            }
            return set.Count > 0 ? set : null;
        }

        if (value is System.Collections.IEnumerable enumerable and not string)
        {
            var set = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var item in enumerable)
            {
                var str = item?.ToString();
                if (!string.IsNullOrEmpty(str))
                    set.Add(str);
            }
            return set.Count > 0 ? set : null;
        }

        return null;
    }
}
