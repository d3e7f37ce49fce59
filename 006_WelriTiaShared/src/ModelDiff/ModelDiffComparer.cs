/*
 * Computes a tree of differences between two tabular models, or two metadata objects, by
 * serializing each side to BIM JSON and walking both JSON trees together. CompareModels and
 * CompareObjects serialize with the stored options and pass the text to CompareBim, which parses
 * it and hands the roots to CompareToken. CompareObject and CompareArray then recurse into each
 * other, appending one DiffNode per property or array item to the caller's list and returning the
 * OR of the Diff flags found below. Object properties are paired by name. Array items are paired
 * first by lineageTag, then by an identity property such as name, and finally by position. Along
 * the walk, a BimTokenType is derived for each node from its parent's type and either the property
 * name or the item's "type" field.
 */
using Dax.Analyzer.Util;
using Microsoft.AnalysisServices.Tabular;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelriTia.Shared.ModelDiff
{
    /// <summary>
    /// Compares tabular model metadata serialized as JSON and builds a tree of differences.
    /// </summary>
    public class ModelDiffComparer
    {
        // JTokenType.Undefined is omitted as of right now, as it is not relevant for BIM files
        public static bool IsPrimitive(JTokenType type) => type == JTokenType.Integer || type == JTokenType.Float || type == JTokenType.String ||
            type == JTokenType.Boolean || type == JTokenType.Null || type == JTokenType.Date || type == JTokenType.Raw || type == JTokenType.Guid || type == JTokenType.Uri || type == JTokenType.TimeSpan || type == JTokenType.Bytes;

        /// <summary>
        /// Serializer settings used by the parameterless constructor. Inferred objects and
        /// properties, timestamps and restricted information are all written out, so they take part
        /// in the comparison. Multiline strings are not split, so each expression stays a single
        /// string primitive and is compared as a whole.
        /// </summary>
        public static readonly SerializeOptions DefaultSerializeOptions = new SerializeOptions()
        {
            IgnoreInferredObjects = false,
            IgnoreInferredProperties = false,
            IgnoreTimestamps = false,
            IncludeRestrictedInformation = true,
            SplitMultilineStrings = false
        };

        /// <summary>
        /// IdentityOf tries these property names in this order to key array items. The order
        /// decides which key wins when an item has several, so reordering the list changes which
        /// items CompareArray pairs up.
        /// </summary>
        static readonly string[] IdentityProperties = [
            "name",
            "memberName",
            "memberId",
            "folder",
            "property",
            "groupingColumn"
        ];

        public ModelDiffComparer() : this(DefaultSerializeOptions)
        {
        }
        public ModelDiffComparer(SerializeOptions serializeOptions)
        {
            // These options are read only when CompareModels or CompareObjects serialize TOM
            // objects; CompareBim takes JSON text and never uses them.
            this.serializeOptions = serializeOptions;
        }

        private readonly SerializeOptions serializeOptions;

        /// <summary>
        /// Both databases are serialized with the stored options and compared from the Database
        /// level, so type inference starts at the root and reaches model, tables, columns and the
        /// rest.
        /// </summary>
        public ModelDiffResult CompareModels(Database d1, Database d2)
        {
            var json1 = JsonSerializer.SerializeDatabase(d1, serializeOptions);
            var json2 = JsonSerializer.SerializeDatabase(d2, serializeOptions);

            return CompareBim(json1, json2, BimTokenType.Database);

        }

        /// <summary>
        /// Both objects are serialized first, and then the types derived for each are checked. The
        /// comparison starts from the first object's type, so child properties and items can be
        /// typed below it.
        /// </summary>
        public ModelDiffResult CompareObjects(MetadataObject obj1, MetadataObject obj2)
        {
            var json1 = JsonSerializer.SerializeObject(obj1, serializeOptions);
            var json2 = JsonSerializer.SerializeObject(obj2, serializeOptions);

            var type1 = GetBimTokenType(obj1);
            var type2 = GetBimTokenType(obj2);

            // The check compares derived types, not ObjectType, so a data column against a
            // calculated column throws. Two objects that both map to null, such as two tables that
            // are neither calculated nor calculation groups, pass the check and are compared with
            // no type.
            if (type1 != type2) throw new ArgumentException("Metadata objects are of different types.");

            return CompareBim(json1, json2, type1);

        }

        /// <summary>
        /// Parses both strings, and JToken.Parse throws on malformed JSON. The type names what the
        /// roots are so types can be derived down the tree. Passing null leaves nodes untyped,
        /// apart from annotations and extendedProperties collections and their items, which are
        /// recognised under any parent.
        /// </summary>
        public ModelDiffResult CompareBim(string s1, string s2, BimTokenType? type = BimTokenType.Database)
        {
            var result = new ModelDiffResult();

            var j1 = JToken.Parse(s1);
            var j2 = JToken.Parse(s2);

            // The top-level nodes go straight into RootNodes, and OverallDiff receives the OR of
            // the flags reported by the root comparison.
            result.OverallDiff = CompareToken(j1, j2, result.RootNodes, type);

            return result;
        }

        /// <summary>
        /// Dispatches on the roots, which must be both objects or both arrays. Anything else, such
        /// as a primitive root or an object against an array, throws ArgumentException before any
        /// node is added.
        /// </summary>
        private Diff CompareToken(JToken j1, JToken j2, List<DiffNode> parentNodes, BimTokenType? parentType)
        {
            // Both tokens need to be objects, or both need to be arrays
            if (j1.Type == JTokenType.Object && j2.Type == JTokenType.Object)
            {
                return CompareObject((JObject)j1, (JObject)j2, parentNodes, parentType);
            }
            else if (j1.Type == JTokenType.Array && j2.Type == JTokenType.Array)
            {
                return CompareArray((JArray)j1, (JArray)j2, parentNodes, parentType);
            }
            else
                throw new ArgumentException("JSON tokens need to be either an object or an array.");
        }

        /// <summary>
        /// Walks j1's properties first, pairing each one with the same-named property of j2, then
        /// reports j2's leftovers as added. Either side may be null; this is how a whole deleted or
        /// added subtree is expanded into nodes marked Deleted or Added. Each property yields
        /// exactly one DiffNode appended to parentNodes.
        /// </summary>
        private Diff CompareObject(JObject j1, JObject j2, List<DiffNode> parentNodes, BimTokenType? parentType)
        {
            // Flags are OR-ed into this value, so an object with one changed value and one removed
            // property returns Modified | Deleted.
            Diff overallDiff = Diff.None;

            // Keep track of which properties in j2 we have already visited
            var visitedProperties = new HashSet<string>(j1?.Count ?? 0);

            // For each property in j1, check if it was changed, deleted, is a jobject/number, a jarray, etc
            if (j1 != null) foreach (var prop in j1.Properties())
            {
                // Attempt to find the same property in j2
                var prop2 = j2?.Property(prop.Name);

                // LeftName is set for every j1 property. RightName is filled in below only when a
                // counterpart of a compatible kind is found.
                var diffNode = new DiffNode() { LeftName = prop.Name };
                var diffInfo = new NodeDiffInfo() { LeftJToken = prop.Value, RightJToken = prop2?.Value };

                // Leaf values are compared after ToNativeObject. So 5 and 5.0 differ, as int
                // against float, while 1.0 and 1.00000001 are equal because both round to the same
                // float.
                if (IsPrimitive(prop.Value.Type))
                {
                    // Primitive property, either value is changed or the property is deleted
                    var p1 = ToNativeObject(prop.Value);
                    diffNode.LeftValue = p1?.ToString();
                    diffInfo.LeftPrimitive = p1;
                    // A counterpart that holds an object or array is not paired. This property is
                    // reported Deleted, and because it is never marked visited, the j2 property is
                    // reported Added in the second loop.
                    if (prop2 != null && IsPrimitive(prop2.Value.Type))
                    {
                        diffNode.RightName = prop2.Name;
                        var p2 = ToNativeObject(prop2.Value);
                        diffNode.RightValue = p2?.ToString();
                        diffInfo.RightPrimitive = p2;
                        // object.Equals handles nulls, so two JSON nulls match, while null against
                        // a value counts as Modified.
                        if (!object.Equals(p1, p2))
                        {
                            diffInfo.Diff = Diff.Modified;
                            overallDiff |= Diff.Modified;
                        }
                        // Only paired properties are recorded here; any j2 property missing from
                        // this set is treated as added later.
                        visitedProperties.Add(prop.Name);
                    }
                    else
                    {
                        diffInfo.Diff = Diff.Deleted;
                        overallDiff |= Diff.Deleted;
                    }
                }
                else if (prop.Value.Type == JTokenType.Object)
                {
                    // Pairs only when the counterpart is also an object. The child's type comes
                    // from the property name under parentType; for example, "model" under Database
                    // gives Model.
                    if (prop2 != null && prop2.Value.Type == prop.Value.Type)
                    {
                        diffNode.RightName = prop2.Name;
                        var type = GetPropertyBimTokenType(prop, parentType);
                        // Child nodes go into this node's Children and their combined flags become
                        // ChildDiff, while this node's own Diff is not assigned. A changed nested
                        // value therefore shows as ChildDiff on every ancestor rather than as
                        // Modified.
                        var diff = CompareObject((JObject)prop.Value, (JObject)prop2.Value, diffNode.Children, type);
                        diffInfo.ChildDiff = diff;
                        diffInfo.Type = type;
                        overallDiff |= diff;
                        visitedProperties.Add(prop.Name);
                    }
                    else
                    {
                        var type = GetPropertyBimTokenType(prop, parentType);
                        // Recursing with a null right side still builds the full subtree under
                        // this node, with each property marked Deleted. Only Deleted is OR-ed into
                        // the parent's flags.
                        var diff = CompareObject((JObject)prop.Value, null, diffNode.Children, type);
                        diffInfo.Diff = Diff.Deleted;
                        diffInfo.ChildDiff = diff;
                        diffInfo.Type = type;
                        overallDiff |= Diff.Deleted;
                    }
                }
                else if (prop.Value.Type == JTokenType.Array)
                {
                    if (prop2 != null && prop2.Value.Type == prop.Value.Type)
                    {
                        diffNode.RightName = prop2.Name;
                        var type = GetPropertyBimTokenType(prop, parentType);
                        // CompareArray pairs items by lineageTag or identity before falling back
                        // to position, so items that merely moved within the array are still
                        // compared with their counterparts.
                        var diff = CompareArray((JArray)prop.Value, (JArray)prop2.Value, diffNode.Children, type);
                        diffInfo.ChildDiff = diff;
                        diffInfo.Type = type;
                        overallDiff |= diff;
                        visitedProperties.Add(prop.Name);
                    }
                    else
                    {
                        var type = GetPropertyBimTokenType(prop, parentType);
                        var diff = CompareArray((JArray)prop.Value, null, diffNode.Children, type);
                        diffInfo.Diff = Diff.Deleted;
                        diffInfo.ChildDiff = diff;
                        diffInfo.Type = type;
                        overallDiff |= Diff.Deleted;
                    }
                }
                // The node is appended whether or not anything differs, so the tree mirrors every
                // property of j1, including unchanged ones.
                diffNode.DiffInfo = diffInfo;
                parentNodes.Add(diffNode);
            };
            // Finally, look in j2 for any properties that were not visited:
            if (j2 != null) foreach (var prop in j2.Properties().Where(p => !visitedProperties.Contains(p.Name)))
            {
                // Second pass over j2's properties that were never paired, including ones that
                // exist in j1 with a different kind of value. Each of these becomes a node with
                // LeftJToken null, marked Added.
                var diffNode = new DiffNode() { RightName = prop.Name };
                var diffInfo = new NodeDiffInfo() { LeftJToken = null, RightJToken = prop.Value, };

                if (IsPrimitive(prop.Value.Type))
                {
                    // Primitive property, was added in j2
                    diffNode.RightValue = ToNativeObject(prop.Value)?.ToString();
                    diffInfo.Diff = Diff.Added;
                    overallDiff |= Diff.Added;
                }
                else if (prop.Value.Type == JTokenType.Object)
                {
                    var type = GetPropertyBimTokenType(prop, parentType);
                    // Recursing with a null left side expands the added subtree so that each of
                    // its properties appears as Added.
                    var diff = CompareObject(null, (JObject)prop.Value, diffNode.Children, type);

                    diffInfo.Diff = Diff.Added;
                    diffInfo.ChildDiff = diff;
                    diffInfo.Type = type;
                    overallDiff |= Diff.Added;
                }
                else if (prop.Value.Type == JTokenType.Array)
                {
                    var type = GetPropertyBimTokenType(prop, parentType);
                    var diff = CompareArray(null, (JArray)prop.Value, diffNode.Children, type);
                    diffInfo.Diff = Diff.Added;
                    diffInfo.ChildDiff = diff;
                    diffInfo.Type = type;
                    overallDiff |= Diff.Added;
                }
                diffNode.DiffInfo = diffInfo;
                parentNodes.Add(diffNode);
            }
            return overallDiff;
        }

        /// <summary>
        /// Finds the first identity-like property (name, memberName, memberId, folder, property, groupingColumn) that the item has.
        /// </summary>
        private static string IdentityOf(JObject item)
        {
            // Takes the first name in IdentityProperties order whose value is a string. For
            // example, {"memberName":"A","name":"B"} yields "B", and a numeric name is skipped in
            // favour of the next candidate. Null means the item can be paired only by lineageTag
            // or position.
            foreach (var propName in IdentityProperties)
            {
                var p = item.Property(propName);
                if (p != null && p.Value.Type == JTokenType.String) return (string)p.Value;
            }
            return null;
        }

        private Diff CompareArray(JArray j1, JArray j2, List<DiffNode> parentNodes, BimTokenType? parentType)
        {
            Diff overallDiff = Diff.None;

            // Build position-independent lookups for arrays of objects using unique properties, i.e. "lineageTag" or one of the identity properties
            var lineageTags1 = new Dictionary<string, JObject>(j1?.Count ?? 0);
            // Only JObject items are indexed. TryAdd keeps the first item for a duplicate key, so
            // a second item named "Sales" is not in the map and, unless its lineageTag pairs it,
            // ends up in the positional pass.
            var uniqueNames1 = new Dictionary<string, JObject>(j1?.Count ?? 0);
            if (j1 != null) foreach (var child in j1.Children<JObject>())
            {
                var tProp = child.Property("lineageTag");
                if (tProp != null) lineageTags1.TryAdd((string)tProp, child);

                var nameKey = IdentityOf(child);
                if (nameKey != null) uniqueNames1.TryAdd(nameKey, child);
            }
            var lineageTags2 = new Dictionary<string, JObject>(j2?.Count ?? 0);
            var uniqueNames2 = new Dictionary<string, JObject>(j2?.Count ?? 0);
            // The right-hand array is indexed the same way; a null array leaves both maps empty.
            if (j2 != null) foreach (var child in j2.Children<JObject>())
            {
                var tProp = child.Property("lineageTag");
                if (tProp != null) lineageTags2.TryAdd((string)tProp, child);

                var nameKey = IdentityOf(child);
                if (nameKey != null) uniqueNames2.TryAdd(nameKey, child);
            }

            // Keep track of visited items. The algorithm below compares objects with the same lineage tag,
            // or with the same name (as a fallback) - in any order. They're later compared nameless and ordinal-less.
            var visitedItems1 = new HashSet<JObject>(lineageTags1.Count);
            // These sets hold the items already paired or reported. The positional pass at the end
            // takes only the items missing from them.
            var visitedItems2 = new HashSet<JObject>(j2?.Count ?? 0);

            // First pass: items whose lineageTag appears on both sides are paired even if they
            // were renamed or moved. Left tags with no match wait for the name pass, and
            // right-only tags get no node here.
            foreach (var kv1 in lineageTags1)
            {
                var lineageTag = kv1.Key;
                var child1 = kv1.Value;

                // First, match using lineage tag
                if (lineageTags2.TryGetValue(lineageTag, out var child2))
                {
                    var diffNode = new DiffNode();

                    // The children are still of the same type, but might have been renamed
                    var nameProp1 = child1.Property("name");
                    // Names are read from each side separately, so a renamed item shows a
                    // different LeftName and RightName, and its children include the modified name
                    // value.
                    if (nameProp1 != null) diffNode.LeftName = (string)nameProp1.Value;

                    // A missing ordinal defaults to 0 on either side. A move within the array
                    // alone adds no flag; only a change of the ordinal property itself shows up,
                    // as a modified child.
                    var ordProp1 = child1.Property("ordinal");
                    var ordinal1 = 0;
                    if (ordProp1 != null) ordinal1 = (int)ordProp1.Value;

                    var nameProp2 = child2.Property("name");
                    if (nameProp2 != null) diffNode.RightName = (string)nameProp2.Value;

                    var ordProp2 = child2.Property("ordinal");
                    var ordinal2 = 0;
                    if (ordProp2 != null) ordinal2 = (int)ordProp2.Value;

                    // Recurse into the child object:
                    var type = GetObjectBimTokenType(child1, parentType);
                    // The item's type comes from the array's collection type. For example, an item
                    // of Columns with "type":"calculated" becomes CalculatedColumn.
                    var diff = CompareObject(child1, child2, diffNode.Children, type);

                    diffNode.DiffInfo = new NodeDiffInfo()
                    {
                        LeftJToken = child1,
                        RightJToken = child2,
                        ChildDiff = diff,
                        Type = type,
                        OrdinalLeft = ordinal1,
                        OrdinalRight = ordinal2,
                    };

                    overallDiff |= diff;

                    visitedItems1.Add(child1);
                    visitedItems2.Add(child2);

                    parentNodes.Add(diffNode);
                }
            }

            // Next, match using name-like property (fallback for left-over items without lineage tags)
            foreach (var kv1 in uniqueNames1.Where((kv) => !visitedItems1.Contains(kv.Value)))
            {
                // Second pass: left items not paired by lineageTag but holding an identity are
                // matched with the same identity on the right. An unmatched item is reported
                // Deleted, with its subtree expanded.
                var nameKey = kv1.Key;
                var child1 = kv1.Value;
                // LeftName holds the identity value, which may come from memberName, folder or
                // another identity property, not only from name.
                var diffNode = new DiffNode() { LeftName = nameKey };
                var ordProp1 = child1.Property("ordinal");
                var ordinal1 = 0;
                if (ordProp1 != null) ordinal1 = (int)ordProp1.Value;

                // This pass keys on the identity text, so a renamed item without a lineageTag
                // shows up as one Deleted item and one Added item.
                if (uniqueNames2.TryGetValue(nameKey, out var child2))
                {
                    diffNode.RightName = nameKey;

                    var ordProp2 = child2.Property("ordinal");
                    var ordinal2 = 0;
                    if (ordProp2 != null) ordinal2 = (int)ordProp2.Value;

                    // Recurse into the child object:
                    var type = GetObjectBimTokenType(child1, parentType);
                    var diff = CompareObject(child1, child2, diffNode.Children, type);

                    diffNode.DiffInfo = new NodeDiffInfo()
                    {
                        LeftJToken = child1,
                        RightJToken = child2,
                        ChildDiff = diff,
                        Type = type,
                        OrdinalLeft = ordinal1,
                        OrdinalRight = ordinal2,
                    };

                    overallDiff |= diff;

                    visitedItems1.Add(child1);
                    visitedItems2.Add(child2);
                }
                else
                {
                    // child1 was deleted:
                    var type = GetObjectBimTokenType(child1, parentType);
                    var diff = CompareObject(child1, null, diffNode.Children, type);

                    diffNode.DiffInfo = new NodeDiffInfo()
                    {
                        LeftJToken = child1,
                        Diff = Diff.Deleted,
                        ChildDiff = diff,
                        Type = type,
                        OrdinalLeft = ordinal1,
                    };

                    overallDiff |= Diff.Deleted;
                    visitedItems1.Add(child1);
                }
                // One node is appended per left item here, whether it was matched or deleted.
                parentNodes.Add(diffNode);
            }

            // Finally, look in j2 for any child objects not visited:
            foreach (var kv2 in uniqueNames2.Where((kv) => !visitedItems2.Contains(kv.Value)))
            {
                // Third pass: right items with an identity that neither earlier pass paired are
                // reported Added. Right items already paired by lineageTag or name are skipped
                // through visitedItems2.
                var nameKey = kv2.Key;
                var child2 = kv2.Value;
                var diffNode = new DiffNode() { RightName = nameKey };
                var ordProp2 = child2.Property("ordinal");
                var ordinal2 = 0;
                if (ordProp2 != null) ordinal2 = (int)ordProp2.Value;

                // child2 was added:
                var type = GetObjectBimTokenType(child2, parentType);
                var diff = CompareObject(null, child2, diffNode.Children, type);

                diffNode.DiffInfo = new NodeDiffInfo()
                {
                    RightJToken = child2,
                    Diff = Diff.Added,
                    ChildDiff = diff,
                    Type = type,
                    OrdinalRight = ordinal2
                };

                overallDiff |= Diff.Added;
                visitedItems2.Add(child2);

                parentNodes.Add(diffNode);
            }

            // Items that didn't have a name or lineage tag are compared based on index:

            var tokensA = j1 != null ? j1.Children().Where(x => !visitedItems1.Contains(x)).ToArray() : Array.Empty<JToken>();
            // Whatever remains is compared by its position among the leftovers, not by its
            // original index. This covers primitives, nested arrays, objects with neither
            // lineageTag nor identity, and duplicate keys. For example, left [{"name":"A"},7]
            // against right [8] reports A as Deleted and compares 7 with 8.
            var tokensB = j2 != null ? j2.Children().Where(x => !visitedItems2.Contains(x)).ToArray() : Array.Empty<JToken>();

            // Then, compare leftover token based on their index in the array.
            for (int i = 0, j = 0; i < tokensA.Length || j < tokensB.Length;)
            {
                // i and j advance together until one list runs out, after which the shorter side
                // reads as null. Surplus items on the longer side therefore become Added or
                // Deleted.
                var token1 = i < tokensA.Length ? tokensA[i] : null;
                var token2 = j < tokensB.Length ? tokensB[j] : null;
                var diffNode = new DiffNode();
                var diffInfo = new NodeDiffInfo() { LeftJToken = token1, RightJToken = token2 };
                // This branch is taken when both sides are leaves, or when one side is missing and
                // the other is a leaf.
                if ((token1 == null || IsPrimitive(token1.Type)) && (token2 == null || IsPrimitive(token2.Type)))
                {
                    // Primitive array
                    var p1 = token1 != null ? ToNativeObject(token1) : null;
                    var p2 = token2 != null ? ToNativeObject(token2) : null;
                    diffNode.LeftValue = p1?.ToString();
                    diffNode.RightValue = p2?.ToString();
                    diffInfo.LeftPrimitive = p1;
                    diffInfo.RightPrimitive = p2;
                    if (!object.Equals(p1, p2))
                    {
                        // Example: leftovers [1,2,3] against [1,3] give None for 1 against 1,
                        // Modified for 2 against 3, and Deleted for the trailing 3, because
                        // pairing is by position.
                        var diff = (token1 == null && token2 != null ? Diff.Added : (token1 != null && token2 == null ? Diff.Deleted : (token1 != null && token2 != null ? Diff.Modified : Diff.None)));
                        diffInfo.Diff = diff;
                        overallDiff |= diff;
                    }
                }
                else if (token1 == null || token2 == null)
                {
                    // An object or array without a partner is reported Added or Deleted. Only an
                    // object side is expanded into children; a nested array is reported without
                    // children.
                    var diff = token1 == null ? Diff.Added : Diff.Deleted;
                    if (token1 != null && token1 is JObject || token2 != null && token2 is JObject)
                    {
                        diffInfo.ChildDiff = CompareObject(token1 as JObject, token2 as JObject, diffNode.Children, null);
                    }

                    diffInfo.Diff = diff;
                    overallDiff |= diff;
                }
                else if (token1.Type == JTokenType.Object && token2.Type == JTokenType.Object)
                {
                    // Positional pairs pass null as the type, so these items and their descendants
                    // get no BimTokenType, apart from annotation and extendedProperties
                    // collections.
                    var diff = CompareObject((JObject)token1, (JObject)token2, diffNode.Children, null);
                    diffInfo.ChildDiff = diff;
                    overallDiff |= diff;
                }
                else if (token1.Type == JTokenType.Array && token2.Type == JTokenType.Array)
                {
                    var diff = CompareArray((JArray)token1, (JArray)token2, diffNode.Children, null);
                    diffInfo.ChildDiff = diff;
                    overallDiff |= diff;
                }

                diffNode.DiffInfo = diffInfo;

                parentNodes.Add(diffNode);

                // Each index advances only while it is in range, which keeps the shorter side at
                // its end so that its token reads as null.
                if (i < tokensA.Length) i++;
                if (j < tokensB.Length) j++;
            }

            return overallDiff;
        }

        /// <summary>
        /// Integers become int, or stay wider when outside the int range, and floats become float,
        /// so floats compare at single precision.
        /// Date, Guid, Uri, TimeSpan, Bytes and Raw compare by their string form. Any non-primitive
        /// throws InvalidCastException.
        /// </summary>
        public static object ToNativeObject(JToken token)
        {
            // A missing token and a JSON null both return null, so callers cannot tell them apart.
            // For example, 2147483647 becomes an int while 2147483648 keeps its long value.
            if (token == null) return null;
            return token.Type switch
            {
                JTokenType.Null => null,
                JTokenType.Boolean => (bool)token,
                JTokenType.Integer => ((JValue)token).Value is long l && l >= int.MinValue && l <= int.MaxValue ? (int)l : ((JValue)token).Value,
                JTokenType.Float => (float)token,
                JTokenType.String => (string)token,
                JTokenType.Date or JTokenType.Raw or JTokenType.Guid or JTokenType.Uri or JTokenType.TimeSpan or JTokenType.Bytes => (string)token,
                _ => throw new InvalidCastException($"Cannot convert token of type {token.Type} to primitive type.")
            };
        }
        /// <summary>
        /// Maps a TOM object to a BimTokenType, using the table, column, partition source, data
        /// source or extended property subtype where one applies. Object types not listed return
        /// null.
        /// </summary>
        public static BimTokenType? GetBimTokenType(MetadataObject obj)
        {
            switch (obj.ObjectType)
            {
                case ObjectType.Model: return BimTokenType.Model;
                case ObjectType.Table:
                    var t = (Microsoft.AnalysisServices.Tabular.Table)obj;
                    if (CalculatedTableHelper.IsCalculatedTable(t)) return BimTokenType.CalculatedTable;
                    if (CalculatedTableHelper.IsCalculationGroup(t)) return BimTokenType.CalculationGroupTable;
                    // Tables that are neither calculated nor calculation groups break out here and
                    // return null, as does any subtype missing from the inner switches below.
                    break;
                case ObjectType.Column:
                    var c = (Microsoft.AnalysisServices.Tabular.Column)obj;
                    switch (c.Type)
                    {
                        case ColumnType.Data: return BimTokenType.DataColumn;
                        case ColumnType.Calculated: return BimTokenType.CalculatedColumn;
                        case ColumnType.RowNumber: return BimTokenType.RowNumberColumn;
                        case ColumnType.CalculatedTableColumn: return BimTokenType.CalculatedTableColumn;
                    }
                    break;
                case ObjectType.Partition:
                    var p = (Partition)obj;
                    switch (p.SourceType)
                    {
                        case PartitionSourceType.Query: return BimTokenType.QueryPartitionSource;
                        case PartitionSourceType.Calculated: return BimTokenType.CalculatedPartitionSource;
                        case PartitionSourceType.None: return BimTokenType.NonePartitionSource;
                        case PartitionSourceType.M: return BimTokenType.MPartitionSource;
                        case PartitionSourceType.Entity: return BimTokenType.EntityPartitionSource;
                        case PartitionSourceType.PolicyRange: return BimTokenType.PolicyRangePartitionSource;
                        case PartitionSourceType.CalculationGroup: return BimTokenType.CalculationGroupPartitionSource;
                        case PartitionSourceType.Inferred: return BimTokenType.InferredPartitionSource;
                    }
                    break;
                case ObjectType.Measure: return BimTokenType.Measure;
                case ObjectType.KPI: return BimTokenType.Kpi;
                case ObjectType.Hierarchy: return BimTokenType.Hierarchy;
                case ObjectType.Level: return BimTokenType.Level;
                case ObjectType.DataSource:
                    var d = (Microsoft.AnalysisServices.Tabular.DataSource)obj;
                    switch(d.Type) { 
                        case DataSourceType.Provider: return BimTokenType.ProviderDataSource;
                        case DataSourceType.Structured: return BimTokenType.StructuredDataSource;
                    }
                    break;
                case ObjectType.ExtendedProperty:
                    var ep = (ExtendedProperty)obj;
                    switch(ep.Type) {
                        case ExtendedPropertyType.String: return BimTokenType.StringExtendedProperty;
                        case ExtendedPropertyType.Json: return BimTokenType.JsonExtendedProperty;
                    }
                    break;
                case ObjectType.Annotation: return BimTokenType.Annotation;
                case ObjectType.CalculationGroup: return BimTokenType.CalculationGroup;
                case ObjectType.CalculationItem: return BimTokenType.CalculationItem;
                case ObjectType.Relationship: return BimTokenType.Relationship;
                case ObjectType.Calendar: return BimTokenType.Calendar;
                case ObjectType.Culture: return BimTokenType.Culture;
                case ObjectType.Perspective: return BimTokenType.Perspective;
                case ObjectType.Role: return BimTokenType.Role;
                case ObjectType.Expression: return BimTokenType.NamedExpression;
                case ObjectType.Function: return BimTokenType.Function;

                case ObjectType.Database: return BimTokenType.Database;
            }
            return null;
        }
        /// <summary>
        /// Gives the type of the value held by a property under parentType, mostly collection types
        /// such as Tables under Model. For example, "columns" under CalculatedTable gives Columns,
        /// while "columns" under Model gives null.
        /// </summary>
        public static BimTokenType? GetPropertyBimTokenType(JProperty property, BimTokenType? parentType)
        {
            BimTokenType? type = null;
            if (parentType != null) type = parentType.Value switch
            {
                BimTokenType.Database => property.Name == "model" ? BimTokenType.Model : null,
                BimTokenType.Model => property.Name switch
                {
                    "dataSources" => BimTokenType.DataSources,
                    "tables" => BimTokenType.Tables,
                    "relationships" => BimTokenType.Relationships,
                    "cultures" => BimTokenType.Cultures,
                    "perspectives" => BimTokenType.Perspectives,
                    "roles" => BimTokenType.Roles,
                    "expressions" => BimTokenType.NamedExpressions,
                    "functions" => BimTokenType.Functions,
                    _ => null
                },
                BimTokenType.Table => property.Name switch
                {
                    "columns" => BimTokenType.Columns,
                    "partitions" => BimTokenType.Partitions,
                    "measures" => BimTokenType.Measures,
                    "hierarchies" => BimTokenType.Hierarchies,
                    "calendars" => BimTokenType.Calendars,
                    "calculationGroup" => BimTokenType.CalculationGroup,
                    _ => null
                },
                BimTokenType.CalculatedTable => property.Name switch
                {
                    "columns" => BimTokenType.Columns,
                    "partitions" => BimTokenType.Partitions,
                    "measures" => BimTokenType.Measures,
                    "hierarchies" => BimTokenType.Hierarchies,
                    "calendars" => BimTokenType.Calendars,
                    "calculationGroup" => BimTokenType.CalculationGroup,
                    _ => null
                },
                BimTokenType.CalculationGroupTable => property.Name switch
                {
                    "columns" => BimTokenType.Columns,
                    "partitions" => BimTokenType.Partitions,
                    "measures" => BimTokenType.Measures,
                    "hierarchies" => BimTokenType.Hierarchies,
                    "calendars" => BimTokenType.Calendars,
                    "calculationGroup" => BimTokenType.CalculationGroup,
                    _ => null
                },
                BimTokenType.Partition => property.Name == "source" ? BimTokenType.PartitionSource : null,
                BimTokenType.Measure => property.Name == "kpi" ? BimTokenType.Kpi : null,
                BimTokenType.Hierarchy => property.Name == "levels" ? BimTokenType.Levels : null,
                BimTokenType.CalculationGroup => property.Name == "calculationItems" ? BimTokenType.CalculationItems : null,
                BimTokenType.Role => property.Name == "tablePermissions" ? BimTokenType.TablePermissions : null,

                _ => null
            };
            // Any parent, including null, falls back to recognising annotations and
            // extendedProperties, so these collections are typed even in untyped parts of the
            // tree.
            return type ?? property.Name switch
            {
                "extendedProperties" => BimTokenType.ExtendedProperties,
                "annotations" => BimTokenType.Annotations,
                _ => null
            };
        }
        /// <summary>
        /// Gives the type of an array item from its array's collection type, reading the item's
        /// "type" field where a collection can hold several kinds. A null parentType or a null item
        /// yields null.
        /// </summary>
        public static BimTokenType? GetObjectBimTokenType(JObject obj, BimTokenType? parentType)
        {
            if (parentType == null || obj == null) return null;

            // Version 2 JSON format supports a "type" field
            string type = null;
            // GetValue returns null for a missing field, which ToNativeObject passes through as
            // null. A "type" that holds an object or array makes ToNativeObject throw, and a
            // non-string leaf is ignored.
            if(ToNativeObject(obj.GetValue("type")) is string type2) type = type2;

            // A missing or unrecognised type falls to the default branch. So a column without
            // "type" is a DataColumn, a data source without it is a ProviderDataSource, and an
            // extended property without it is a StringExtendedProperty.
            if (parentType != null) return parentType.Value switch
            {
                BimTokenType.Annotations => BimTokenType.Annotation,
                BimTokenType.ExtendedProperties => type == "json" ? BimTokenType.JsonExtendedProperty : BimTokenType.StringExtendedProperty,
                BimTokenType.DataSources => type == "structured" ? BimTokenType.StructuredDataSource : BimTokenType.ProviderDataSource,
                BimTokenType.Tables => GetTableType(obj),
                BimTokenType.Columns => type switch
                {
                    "calculated" => BimTokenType.CalculatedColumn,
                    "rowNumber" => BimTokenType.RowNumberColumn,
                    "calculatedTableColumn" => BimTokenType.CalculatedTableColumn,
                    _ => BimTokenType.DataColumn
                },
                BimTokenType.Partitions => BimTokenType.Partition,
                BimTokenType.PartitionSource => type switch
                {
                    "query" => BimTokenType.QueryPartitionSource,
                    "calculated" => BimTokenType.CalculatedPartitionSource,
                    "m" => BimTokenType.MPartitionSource,
                    "entity" => BimTokenType.EntityPartitionSource,
                    "policyRange" => BimTokenType.PolicyRangePartitionSource,
                    "calculationGroup" => BimTokenType.CalculationGroupPartitionSource,
                    "inferred" => BimTokenType.InferredPartitionSource,
                    _ => BimTokenType.NonePartitionSource
                },
                BimTokenType.Measures => (BimTokenType.Measure),
                BimTokenType.Hierarchies => (BimTokenType.Hierarchy),
                BimTokenType.Levels => (BimTokenType.Level),
                BimTokenType.Calendars => (BimTokenType.Calendar),
                BimTokenType.CalculationItems => (BimTokenType.CalculationItem),
                BimTokenType.Relationships => (BimTokenType.Relationship),
                BimTokenType.Cultures => (BimTokenType.Culture),
                BimTokenType.Perspectives => (BimTokenType.Perspective),
                BimTokenType.Roles => (BimTokenType.Role),
                BimTokenType.TablePermissions => (BimTokenType.TablePermission),
                BimTokenType.NamedExpressions => (BimTokenType.NamedExpression),
                BimTokenType.Functions => (BimTokenType.Function),

                _ => null
            };

            return null;
        }

        /// <summary>
        /// Classifies a table item by its partitions. Exactly one partition whose source has type
        /// "calculated" or "calculationGroup" makes it a CalculatedTable or CalculationGroupTable.
        /// Two partitions, no partitions array, or any other source type give Table.
        /// </summary>
        private static BimTokenType GetTableType(JObject obj)
        {
            if(obj.GetValue("partitions") is JArray partitions && partitions.Count == 1)
            {
                if (partitions[0] is JObject singlePartition)
                {
                    if (singlePartition.GetValue("source") is JObject source)
                    {
                        // The string conversion of a missing value gives null, which skips the
                        // switch and falls through to Table.
                        string type = (string)source.GetValue("type");
                        if(type is not null)
                        {
                            switch (type)
                            {
                                case "calculated":
                                    return BimTokenType.CalculatedTable;
                                case "calculationGroup":
                                    return BimTokenType.CalculationGroupTable;
                            }
                        }
                    }
                }
            }
            return BimTokenType.Table;
        }
    }
}
