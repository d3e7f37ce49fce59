/*
 * Converts between objects in a metric view graph and text paths such as
 * MetricView.Joins['x'].Fields, in both directions. FindPath searches depth first through public
 * instance properties by reflection, adding each property name and, for named items in
 * collections, a quoted key with its quotes escaped. GetByPath splits a path into segments with
 * ParsePath and follows them from the root, matching collection items by their Name property. A
 * missing property, a null value, a missing item or a malformed path raises an exception instead
 * of returning null.
 */
namespace WelriTia.SemanticBridge.Platforms.Databricks.MetricView.Extensions;

using System.Linq;
using WelriTia.SemanticBridge.Platforms.Databricks.Exceptions;
using WelriTia.SemanticBridge.Platforms.Databricks.Interfaces;
using WelriTia.SemanticBridge.Platforms.Databricks.MetricView.Serialization.Yaml;

internal static class PathExtensions
{
    /// <summary>
    /// Example: MetricView.Joins['a'] loses its prefix to become Joins['a'], reads the root's Joins
    /// property, then takes the item whose Name prints as a.
    /// </summary>
    public static object GetByPath(this View root, string path)
    {
        if (string.IsNullOrWhiteSpace(path)) throw new ArgumentException(Strings.PathExtensions_GetByPath_Path_must_not_be_null_or_empty_, nameof(path));

        // accept absolute ("MetricView....") or relative
        if (path == "MetricView")
            return root;

        // Only the exact MetricView. prefix is removed, and any other path is read as relative to
        // the root.
        string relative =
            path.StartsWith("MetricView.") ? path[("MetricView.".Length)..] :
            path;

        object? current = root;

        foreach (var segment in ParsePath(relative))
        {
            switch (segment.Type)
            {
                case PathSegmentType.Property:
                    // Properties are looked up by exact name, and a null value stops the walk,
                    // since later segments would have nothing to read.
                    var prop = current.GetType().GetProperty(segment.Name)
                               ?? throw new MetricViewPathNotFoundException(string.Format(Strings.PathExtensions_GetByPath_Property___0___not_found_on_type___1___, segment.Name, current.GetType().Name));
                    current = prop.GetValue(current)
                              ?? throw new MetricViewPathNotFoundException(string.Format(Strings.PathExtensions_GetByPath_Property___0___on___1___is_null_, segment.Name, current.GetType().Name));
                    break;

                case PathSegmentType.DictionaryKey:
                    // A key only works on a collection of visitable items, and the first item
                    // whose Name text equals the key wins, so duplicate names resolve to the
                    // earliest one.
                    if (current is IEnumerable<IMetricViewVisitable> enumerable)
                    {
                        current = enumerable
                            .FirstOrDefault(x => x.GetType().GetProperty("Name")?.GetValue(x)?.ToString() == segment.Name)
                            ?? throw new MetricViewPathNotFoundException(string.Format(Strings.PathExtensions_GetByPath_No_item_with_Name___0___found_in_collection_, segment.Name));
                    }
                    else
                    {
                        throw new MetricViewPathNotFoundException(string.Format(Strings.PathExtensions_GetByPath_Attempted_dictionary_key_lookup_on_non_collection_type___0___, current.GetType().Name));
                    }
                    break;

                default:
                    throw new MetricViewPathNotFoundException(string.Format(Strings.PathExtensions_GetByPath_Unknown_path_segment_type___0_, segment.Type));
            }
        }

        return current;
    }

    /// <summary>
    /// Splits a path into property and ['key'] segments. A key runs up to the next unescaped single
    /// quote, and the \' escape that FindPath writes is read back as a quote. Characters that are not
    /// letters, '[' or '.' are rejected as malformed.
    /// </summary>
    private static List<PathSegment> ParsePath(string path)
    {
        var result = new List<PathSegment>();
        int i = 0;
        while (i < path.Length)
        {
            // A pass that consumes no character is detected by comparing against this position,
            // which stops the loop from spinning forever on an unexpected character.
            int before = i;
            if (char.IsLetter(path[i]))
            {
                // A property name starts with a letter and runs over letters, digits and
                // underscores.
                int start = i;
                while (i < path.Length && (char.IsLetterOrDigit(path[i]) || path[i] == '_')) i++;
                string propName = path[start..i];
                result.Add(new(PathSegmentType.Property, propName));
            }
            if (i < path.Length && path[i] == '[')
            {
                i++; // skip '['
                if (i >= path.Length || path[i] != '\'') throw new MetricViewPathMalformedException(string.Format(Strings.PathExtensions_ParsePath_Expected_single_quote_after_____in_path___0_, path));
                i++; // skip opening quote
                int start = i;
                while (i < path.Length && path[i] != '\'') i += (path[i] == '\\' && i + 1 < path.Length && path[i + 1] == '\'') ? 2 : 1;
                if (i >= path.Length) throw new MetricViewPathMalformedException(string.Format(Strings.PathExtensions_ParsePath_Unterminated_quoted_key_in_path___0_, path));
                string key = path[start..i].Replace("\\'", "'");
                i++; // skip closing quote
                if (i >= path.Length || path[i] != ']') throw new MetricViewPathMalformedException(string.Format(Strings.PathExtensions_ParsePath_Expected_closing_bracket_after_quoted_key_in_path___0_, path));
                i++; // skip ']'
                result.Add(new(PathSegmentType.DictionaryKey, key));
            }
            // The dot is optional, so Joins['x']Fields parses the same as Joins['x'].Fields, and a
            // trailing dot is consumed without adding a segment.
            if (i < path.Length && path[i] == '.') i++; // skip dot
            if (i == before) throw new MetricViewPathMalformedException($"Unexpected character '{path[i]}' at position {i} in path '{path}'.");
        }
        return result;
    }

    /// <summary>
    /// Builds the dotted path of node by searching from the root. The root itself maps to
    /// MetricView, and a node that cannot be reached from the root throws, so callers never receive
    /// null.
    /// </summary>
    public static string? Path(this IMetricViewVisitable node, View root)
    {
        if (node == root)
            return "MetricView";

        return FindPath(root, node, currentPath: "MetricView") ?? throw new MetricViewPathNotFoundException(Strings.PathExtensions_Path_Node_not_found_in_MetricView_graph_);
    }

    /// <summary>
    /// Nodes are matched by reference, and the first match found on the way down is returned. A
    /// null result means the target is not under current.
    /// </summary>
    private static string? FindPath(object current, IMetricViewVisitable target, string? currentPath = "MetricView")
    {
        if (current == target)
            return currentPath ?? "MetricView";

        var properties = current.GetType().GetProperties(
            System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);

        foreach (var property in properties)
        {
            var value = property.GetValue(current);
            if (value == null)
                continue;

            // Handle collections
            if (value is System.Collections.IEnumerable enumerable && value is not string)
            {
                // Strings are kept out of this branch because they enumerate characters. Within a
                // collection, only visitable items are descended into.
                foreach (var item in enumerable)
                {
                    if (item is IMetricViewVisitable visitableItem)
                    {
                        string? name = item.GetType().GetProperty("Name")?.GetValue(item)?.ToString();
                        // Example: an item named it's under Joins gives MetricView.Joins['it\'s'].
                        // An item with no Name property, or a null Name, adds only the property
                        // name.
                        string nameSegment = name == null ? "" : $"['{EscapeName(name)}']";
                        string itemPath = currentPath == null ? $"{property.Name}{nameSegment}" : $"{currentPath}.{property.Name}{nameSegment}";
                        var foundPath = FindPath(item, target, itemPath);
                        if (foundPath != null)
                            return foundPath;
                    }
                }
            }
            else if (value is IMetricViewVisitable visitableValue)
            {
                // A single visitable value extends the path with its property name alone, without
                // a key.
                string p = currentPath == null ? property.Name: $"{currentPath}.{property.Name}";
                var foundPath = FindPath(value, target, p);
                if (foundPath != null)
                    return foundPath;
            }
        }
        return null;
    }

    private static string EscapeName(string name) => name.Replace("'", "\\'");

    private enum PathSegmentType { Property, DictionaryKey }
    private record PathSegment(PathSegmentType Type, string Name);
}
