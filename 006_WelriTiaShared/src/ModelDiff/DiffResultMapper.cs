using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WelriTia.Shared.ModelDiff
{
    /// <summary>
    /// Converts a structural <see cref="ModelDiffResult"/> (metadata-level diff tree produced by
    /// the ModelDiff engine) into a flat <see cref="DiffResult"/> of
    /// <see cref="DiffChange"/> entries.
    /// </summary>
    public static class DiffResultMapper
    {
        /// <summary>
        /// Metadata-level token types that represent an object we want
        /// to report as its own <see cref="DiffChange"/> entry.
        /// </summary>
        public static readonly IReadOnlyDictionary<BimTokenType, string> ObjectLevelTypeLabels = new Dictionary<BimTokenType, string>
        {
            [BimTokenType.Table] = "Table",
            [BimTokenType.CalculatedTable] = "Table",
            [BimTokenType.CalculationGroupTable] = "Table",
            [BimTokenType.DataColumn] = "Column",
            [BimTokenType.CalculatedColumn] = "Column",
            [BimTokenType.RowNumberColumn] = "Column",
            [BimTokenType.CalculatedTableColumn] = "Column",
            [BimTokenType.Partition] = "Partition",
            [BimTokenType.Measure] = "Measure",
            [BimTokenType.Kpi] = "KPI",
            [BimTokenType.Hierarchy] = "Hierarchy",
            [BimTokenType.Level] = "Level",
            [BimTokenType.Calendar] = "Calendar",
            [BimTokenType.CalculationGroup] = "CalculationGroup",
            [BimTokenType.CalculationItem] = "CalculationItem",
            [BimTokenType.Relationship] = "Relationship",
            [BimTokenType.Culture] = "Culture",
            [BimTokenType.Perspective] = "Perspective",
            [BimTokenType.Role] = "Role",
            [BimTokenType.TablePermission] = "TablePermission",
            [BimTokenType.NamedExpression] = "Expression",
            [BimTokenType.Function] = "Function",
            [BimTokenType.ProviderDataSource] = "DataSource",
            [BimTokenType.StructuredDataSource] = "DataSource"
        };

        /// <summary>
        /// Metadata-level token types that are properties of their parent flagged as their own
        /// changed entity. The diff is reported against the parent object using the mapped
        /// property name (so a source swap on a partition appears as
        /// <c>Partition/&lt;name&gt;.source (modified)</c> rather than inventing a separate object).
        /// </summary>
        public static readonly IReadOnlyDictionary<BimTokenType, string> CollapseToParentLabels = new Dictionary<BimTokenType, string>
        {
            [BimTokenType.PartitionSource] = "source",
            [BimTokenType.QueryPartitionSource] = "source",
            [BimTokenType.CalculatedPartitionSource] = "source",
            [BimTokenType.NonePartitionSource] = "source",
            [BimTokenType.MPartitionSource] = "source",
            [BimTokenType.EntityPartitionSource] = "source",
            [BimTokenType.PolicyRangePartitionSource] = "source",
            [BimTokenType.CalculationGroupPartitionSource] = "source",
            [BimTokenType.InferredPartitionSource] = "source",
        };

        /// <summary>Metadata-level token types that are container pass-throughs - recursed into, not reported.</summary>
        public static readonly IReadOnlySet<BimTokenType> PassThroughTypes = new HashSet<BimTokenType>
        {
            BimTokenType.Database, BimTokenType.Model,
            BimTokenType.Tables, BimTokenType.Columns, BimTokenType.Partitions,
            BimTokenType.Measures, BimTokenType.Hierarchies, BimTokenType.Levels,
            BimTokenType.Calendars, BimTokenType.CalculationItems, BimTokenType.Relationships,
            BimTokenType.Cultures, BimTokenType.Perspectives, BimTokenType.Roles,
            BimTokenType.TablePermissions, BimTokenType.NamedExpressions, BimTokenType.Functions,
            BimTokenType.DataSources
        };

        /// <summary>Metadata-level token types that are skipped entirely (not reported, not recursed).</summary>
        public static readonly IReadOnlySet<BimTokenType> ExcludedTypes = new HashSet<BimTokenType>
        {
            BimTokenType.Annotations, BimTokenType.Annotation,
            BimTokenType.ExtendedProperties, BimTokenType.StringExtendedProperty, BimTokenType.JsonExtendedProperty
        };

        public static DiffResult Map(ModelDiffResult result)
        {
            var changes = new List<DiffChange>();
            // Every root starts with object type "Model" and an empty path, so top-level objects
            // get bare names as their paths.
            foreach (var root in result.RootNodes)
                Walk(root, "Model", "", changes);

            return new DiffResult(changes);
        }

        private static void Walk(
            DiffNode node,
            string currentObjectType,
            string currentPath,
            List<DiffChange> changes)
        {
            var diffInfo = node.DiffInfo;
            // ChildDiff summarises the node and its whole subtree, so a node whose ChildDiff is
            // None has nothing to report anywhere below it and is pruned early.
            if (diffInfo.ChildDiff == Diff.None)
                return;

            var type = diffInfo.Type;
            // Exclusion is checked before every classification so annotations and extended
            // properties never reach the leaf fallback and never appear as property changes of
            // their owner.
            if (type.HasValue && ExcludedTypes.Contains(type.Value))
                return;

            // Case 1: node is an object-level entity (Table, Column, Measure, ...) -> new object.
            if (type.HasValue && ObjectLevelTypeLabels.TryGetValue(type.Value, out var objectTypeLabel))
            {
                // A deleted node has no right-hand name, so the left name is used; "?" keeps the
                // path non-empty when neither side is named.
                string name = node.RightName ?? node.LeftName ?? "?";
                // Paths nest by slash, e.g. "" then "Sales" gives "Sales", and "Sales" then
                // "Amount" gives "Sales/Amount".
                string objectPath = Combine(currentPath, name);

                if (diffInfo.Diff.HasFlag(Diff.Added) || diffInfo.Diff.HasFlag(Diff.Deleted))
                {
                    // Added is tested first, so a node carrying both flags is reported as Added.
                    var action = diffInfo.Diff.HasFlag(Diff.Added) ? DiffAction.Added : DiffAction.Removed;
                    changes.Add(new DiffChange(action, objectTypeLabel, objectPath));
                    // Don't descend into added/deleted subtree - a deleted object reports only its own death.
                    return;
                }

                // Modified object parent: descend so property-level child nodes report against this object.
                foreach (var child in node.Children)
                    Walk(child, objectTypeLabel, objectPath, changes);
                return;
            }

            // Case 2: node is a property of its parent's "source" -> collapse to parent report.
            if (type.HasValue && CollapseToParentLabels.TryGetValue(type.Value, out var parentPropertyName))
            {
                // The change is filed under the enclosing object's type and path, and the source
                // subtree is not walked. A source with no object above it is reported as type
                // "Model" with an empty path.
                changes.Add(new DiffChange(DiffAction.Modified, currentObjectType, currentPath)
                {
                    Property = parentPropertyName,
                    OldValue = Summarize(diffInfo.LeftJToken),
                    NewValue = Summarize(diffInfo.RightJToken),
                });
                return;
            }

            // Case 3: pass-through containers - just recurse with unchanged context.
            if (type.HasValue && PassThroughTypes.Contains(type.Value))
            {
                foreach (var child in node.Children)
                    Walk(child, currentObjectType, currentPath, changes);
                return;
            }

            // Case 4: leaf or unclassified property node under a known parent - report as a property change.
            if (node.Children.Count > 0)
            {
                // Unclassified inner nodes do not extend the path, so nested property changes are
                // reported under the nearest object and named by the leaf alone.
                foreach (var child in node.Children)
                    Walk(child, currentObjectType, currentPath, changes);
                return;
            }

            // Diff is tested here rather than ChildDiff, so a leaf with ChildDiff set but Diff
            // None adds nothing.
            if (diffInfo.Diff != Diff.None)
            {
                changes.Add(new DiffChange(DiffAction.Modified, currentObjectType, currentPath)
                {
                    Property = node.LeftName ?? node.RightName,
                    OldValue = node.LeftValue,
                    NewValue = node.RightValue,
                });
            }
        }

        private static string Combine(string path, string name) =>
            string.IsNullOrEmpty(path) ? name : $"{path}/{name}";

        private static string? Summarize(JToken? token)
        {
            if (token is null || token.Type == JTokenType.Null) return null;
            // Surface the source expression (M / DAX) rather than the raw JSON so the diff is readable.
            if (token is JObject jObj)
            {
                // A source object with a "type" becomes "type: expression", e.g. type "m" with
                // expression ["let", "in x"] gives "m: let\nin x". With a type but no query or
                // expression only the type is returned.
                var type = jObj.Value<string>("type");
                // "query" takes precedence over "expression"; an array expression is one line per
                // element, joined with newlines.
                var expression = jObj.Value<string>("query")
                              ?? (jObj["expression"] is JArray arr
                                    ? string.Join("\n", arr.Select(l => (string)l!))
                                    : jObj.Value<string>("expression"));
                if (type != null) return expression != null ? $"{type}: {expression}" : type;
            }
            // Objects without a "type" and all non-object tokens fall back to compact JSON, so a
            // string value keeps its JSON quotes.
            return token.ToString(Formatting.None);
        }
    }
}
