/*
 * Helpers that name wrapper objects, build and resolve their paths, reach TOM collections through
 * reflection, and set how models are written to disk. GetObjectPath and ResolveObject are
 * inverses: the first writes "Collection[name]" segments with ']' doubled, and the second splits
 * them with SplitPath, which keeps '/' and doubled ']' inside brackets. Restore rebuilds an object
 * from JSON with ObjectSerializer and then WrapperFactory. The SerializeOptions and
 * TmdlSerializeOptions records carry the save settings. DisambiguateNames turns object names into
 * distinct file names.
 */
using System.Collections.Immutable;
using System.Reflection;
using WelriTia.TOMWrapper.Undo;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.TOMWrapper
{
    public static class TabularObjectHelper
    {
        /// <summary>"New Measure" style names: the type name with spaces before inner capitals.</summary>
        public static string GetTypeName(Type type) =>
            System.Text.RegularExpressions.Regex.Replace(type.Name, "(?<=[a-z])(?=[A-Z])", " ");

        /// <summary>The object's type name ("Calculated Column"), in plural and lower case on request.</summary>
        public static string GetTypeName(ITabularObject obj, bool plural = false, bool lowerCase = false)
        {
            // The regex adds a space wherever a lower-case letter is followed by an upper-case
            // one, so "CalculatedColumn" becomes "Calculated Column" and "KPI" is left as it is.
            var name = GetTypeName(obj.GetType());
            // A trailing "y" becomes "ies" and any other ending gets "s", so "Hierarchy" becomes
            // "Hierarchies" and "Measure" becomes "Measures".
            if (plural) name = name.EndsWith("y") ? name.Substring(0, name.Length - 1) + "ies" : name + "s";
            return lowerCase ? name.ToLowerInvariant() : name;
        }

        /// <summary>
        /// The C# / LINQ expression that reaches the object from the model, for example
        /// Model.Tables["Sales"].Measures["Amount"] (without the leading "Model" when rooted is false).
        /// </summary>
        public static string GetLinqPath(TabularObject obj, bool rooted = true)
        {
            string path;
            // A null object and the model itself both give the root. An object that is neither in
            // a collection nor a KPI also falls back to "Model". Backslashes and quotes in names
            // are escaped so the result is a valid C# string literal.
            if (obj == null || obj is Model) path = "Model";
            else if (obj.Collection != null)
                path = GetLinqPath(obj.Collection.Parent, true) + "." + obj.Collection.CollectionName + "[\"" + ((TabularNamedObject)obj).Name.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"]";
            else if (obj is KPI kpi) path = GetLinqPath(kpi.Measure, true) + ".KPI";
            else path = "Model";
            // Only a leading "Model." is stripped, so an object that resolves to the root stays
            // "Model" even when rooted is false.
            return rooted || !path.StartsWith("Model.") ? path : path.Substring("Model.".Length);
        }

        /// <summary>
        /// Named objects give their Name and other objects give their ObjectType as text. A null
        /// object gives null.
        /// </summary>
        public static string GetName(this ITabularObject obj) => obj is INamedObject n ? n.Name : obj?.ObjectType.ToString();

        /// <summary>Power BI Premium / Fabric and Azure AS servers are enterprise tier; the store stand-in is not.</summary>
        public static bool IsEnterpriseTier(Microsoft.AnalysisServices.Core.Server server) =>
            server != null && (server.ServerLocation == Microsoft.AnalysisServices.ServerLocation.Azure
                || server.Edition == Microsoft.AnalysisServices.ServerEdition.Enterprise);

        /// <summary>
        /// The object's place in the model: "Model", then one segment per level, "Collection[name]"
        /// for a collection item (']' doubled) and "Property" for an owned sub-object.
        /// </summary>
        public static string GetObjectPath(TabularObject obj)
        {
            // Each level adds a segment after a '/', for example
            // "Model/Tables[Sales]/Measures[Amount]".
            if (obj == null || obj is Model) return "Model";
            if (obj.Collection != null)
                return GetObjectPath(obj.Collection.Parent) + "/" + obj.Collection.CollectionName + "[" + ((TabularNamedObject)obj).Name.Replace("]", "]]") + "]";
            if (obj is KPI kpi) return GetObjectPath(kpi.Measure) + "/KPI";
            // Owned sub-objects take their owner's path plus the property name. ResolveObject
            // reads a segment like this back through the property of the same name.
            if (obj is DataCoverageDefinition dcd) return GetObjectPath(dcd.Partition) + "/DataCoverageDefinition";
            if (obj is TimeUnitColumnAssociation tu) return GetObjectPath(tu.Calendar) + "/TimeUnit[" + tu.TimeUnit + "]";
            // Objects that match no case resolve to the root.
            return "Model";
        }

        /// <summary>
        /// The first segment ("Model") is skipped without being checked, and the walk starts at the
        /// model. The result is null as soon as any property, collection or name on the way is not
        /// found.
        /// </summary>
        public static TabularObject ResolveObject(Model model, string path)
        {
            TabularObject current = model;
            var segments = SplitPath(path);
            foreach (var segment in segments.Skip(1))
            {
                if (current == null) return null;
                var bracket = segment.IndexOf('[');
                // A segment without '[' is read as a public property of the current object, found
                // by reflection. A value that is not a TabularObject ends the walk with null.
                if (bracket < 0) { current = current.GetType().GetProperty(segment)?.GetValue(current) as TabularObject; continue; }
                var collection = GetCollection(current, segment.Substring(0, bracket));
                // The name lies between the first '[' and the segment's last character. For
                // "Measures[x]]y]", the '[' is at 8 and the length is 14, so Substring(9, 4) gives
                // "x]]y", which becomes "x]y".
                var name = segment.Substring(bracket + 1, segment.Length - bracket - 2).Replace("]]", "]");
                // Names are matched ignoring case, and the first match wins.
                current = collection?.Cast<TabularNamedObject>().FirstOrDefault(o => string.Equals(o.Name, name, StringComparison.OrdinalIgnoreCase));
            }
            return current;
        }

        /// <summary>
        /// Splits on '/' only outside brackets and keeps each segment's text as written.
        /// "Model/Tables[a/b]/Measures[x]]y]" gives "Model", "Tables[a/b]" and "Measures[x]]y]".
        /// The path must not be null.
        /// </summary>
        private static List<string> SplitPath(string path)
        {
            var result = new List<string>();
            var sb = new System.Text.StringBuilder();
            bool inName = false;
            for (int i = 0; i < path.Length; i++)
            {
                var c = path[i];
                // Inside a name, "]]" is an escaped ']'. Both characters are copied and the second
                // is skipped, so the name is not closed early.
                if (inName && c == ']' && i + 1 < path.Length && path[i + 1] == ']') { sb.Append("]]"); i++; continue; }
                if (c == '[') inName = true;
                else if (c == ']') inName = false;
                if (c == '/' && !inName) { result.Add(sb.ToString()); sb.Clear(); continue; }
                sb.Append(c);
            }
            // The text after the last separator is the final segment. An empty path gives one
            // empty segment.
            result.Add(sb.ToString());
            return result;
        }

        /// <summary>
        /// Looks up the collection by its property name through reflection. It returns null when
        /// the property is missing or does not hold an ITabularObjectCollection.
        /// </summary>
        public static ITabularObjectCollection GetCollection(TabularObject parent, string collectionName) =>
            parent.GetType().GetProperty(collectionName)?.GetValue(parent) as ITabularObjectCollection;

        /// <summary>Puts an object back into a collection from its TOM JSON (a new TOM object and wrappers).</summary>
        internal static TabularObject Restore(ITabularObjectCollection collection, Type tomType, string json)
        {
            // The JSON is read with the compatibility level and mode of the collection's model,
            // through ObjectSerializer.
            var tom = (TOM.MetadataObject)Serialization.ObjectSerializer.DeserializeObject(tomType, json, collection.Handler.Model);
            // WrapLoose also wraps the new object's children and initializes it before it is
            // added.
            var obj = WrapperFactory.WrapLoose(tom, collection.Handler);
            collection.Add(obj);
            return obj;
        }

        /// <summary>Moves an item of a TOM collection to a position (the order the model keeps).</summary>
        internal static void MoveTo(ITabularObjectCollection collection, TabularObject obj, int index)
        {
            // The TOM collection is read from the wrapper collection's non-public TOM_Collection
            // property. It is looked up only when the TOM object has a parent.
            var tomCollection = obj.MetadataObject.Parent == null ? null : collection.GetType().GetProperty("TOM_Collection", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(collection);
            var move = tomCollection?.GetType().GetMethod("Move");
            var from = collection.IndexOf(obj);
            // Move runs only when it was found, the object is in the collection, the target index
            // is below Count and differs from the current index. Otherwise nothing happens.
            if (move != null && from >= 0 && index < collection.Count && from != index) move.Invoke(tomCollection, new object[] { from, index });
        }

        /// <summary>
        /// True only for a database in Power BI compatibility mode on a server whose location is
        /// Local.
        /// </summary>
        public static bool IsPBIDesktop(this TOM.Database database) =>
            database?.Server != null && database.CompatibilityMode == Microsoft.AnalysisServices.CompatibilityMode.PowerBI
            && database.Server.ServerLocation == Microsoft.AnalysisServices.ServerLocation.Local;

        /// <summary>
        /// A null server gives false.
        /// </summary>
        public static bool IsAzure(this Microsoft.AnalysisServices.Core.Server server) =>
            server != null && server.ServerLocation == Microsoft.AnalysisServices.ServerLocation.Azure;
    }

    /// <summary>
    /// The flag is set only for "1" exactly or "true" in any casing. " 1", "yes" or a missing
    /// annotation give false.
    /// </summary>
    internal static class AnnotationHelper
    {
        /// <summary>True when the object carries the annotation with the value "1" or "true".</summary>
        public static bool CheckFlag(TabularObject obj, string annotation) =>
            obj.GetAnnotation(annotation) is string v && (v == "1" || v.Equals("true", StringComparison.OrdinalIgnoreCase));
    }
}

namespace WelriTia.TOMWrapper.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Compares ordinally, ignoring case. Two nulls are equal, and a null and a non-null string
        /// are not.
        /// </summary>
        public static bool EqualsI(this string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    }
}

namespace WelriTia.TOMWrapper.Serialization
{
    public static class ObjectSerializer
    {
        /// <summary>A TOM object of type T from its TMSL JSON, its references resolved against the model.</summary>
        public static T DeserializeObject<T>(string json, Model model) where T : TOM.MetadataObject =>
            (T)DeserializeObject(typeof(T), json, model);

        /// <summary>
        /// The TOM JsonSerializer method is generic, so it is closed over the runtime type with
        /// MakeGenericMethod and called by reflection.
        /// </summary>
        public static TOM.MetadataObject DeserializeObject(Type type, string json, Model model)
        {
            var method = typeof(TOM.JsonSerializer).GetMethod(nameof(TOM.JsonSerializer.DeserializeObject)).MakeGenericMethod(type);
            // The second argument is passed as null. Without a model, compatibility level 0 and
            // CompatibilityMode.Unknown are used.
            return (TOM.MetadataObject)method.Invoke(null, new object[] { json, null, model?.Handler.CompatibilityLevel ?? 0, model?.Handler.Database.CompatibilityMode ?? Microsoft.AnalysisServices.CompatibilityMode.Unknown });
        }
    }

    public enum SaveFormat { ModelSchemaOnly, WelriTiaFolder, TMDL }

    /// <summary>How a model is written to disk: the levels split into files and the TMDL options.</summary>
    public sealed record SerializeOptions
    {
        /// <summary>
        /// Each read returns a new instance, so changes made through with-expressions never touch a
        /// shared default.
        /// </summary>
        public static SerializeOptions Default => new SerializeOptions();

        /// <summary>
        /// Every level that can be split into files. The default Levels set leaves out
        /// "Tables/Calculation Items" and "Functions".
        /// </summary>
        public static IReadOnlyList<string> AllLevels { get; } = new[]
        {
            "Data Sources", "Shared Expressions", "Perspectives", "Relationships", "Roles", "Tables", "Tables/Columns",
            "Tables/Hierarchies", "Tables/Measures", "Tables/Partitions", "Tables/Calculation Items", "Translations", "Functions",
        };

        public static IReadOnlyList<string> TmdlSplitLevels => TmdlObjectSplitter.Levels;

        /// <summary>
        /// The set compares ignoring case, so "tables/columns" counts as "Tables/Columns".
        /// </summary>
        public IImmutableSet<string> Levels { get; init; } = ImmutableHashSet.Create(StringComparer.OrdinalIgnoreCase, "Data Sources", "Shared Expressions", "Perspectives", "Relationships", "Roles", "Tables", "Tables/Columns", "Tables/Hierarchies", "Tables/Measures", "Tables/Partitions", "Translations");
        public bool TmdlApplySerializationDepth { get; init; }
        public TmdlSerializeOptions TmdlOptions { get; init; } = new TmdlSerializeOptions();
    }

    public enum SerializationEncoding { UTF8, UTF8BOM, Unicode }

    /// <summary>The options of TMDL output: casing, indentation, line endings, encoding and "ref" lines.</summary>
    public sealed record TmdlSerializeOptions
    {
        /// <summary>
        /// The init-only properties let callers derive variants with with-expressions.
        /// </summary>
        public bool IncludeRefs { get; init; } = true;
        /// <summary>
        /// Zero or a negative value means tab indentation (see ToMetadataSerializationOptions).
        /// </summary>
        public int SpacesIndentation { get; init; }
        public SerializationEncoding Encoding { get; init; } = SerializationEncoding.UTF8;
        public Microsoft.AnalysisServices.Tabular.Serialization.NewLineStyle NewLineStyle { get; init; }
        public Microsoft.AnalysisServices.Tabular.Tmdl.TmdlCasingStyle CasingStyle { get; init; }
        public Microsoft.AnalysisServices.Tabular.Tmdl.TmdlExpressionTrimStyle ExpressionTrimStyle { get; init; }
        public bool SerializeDefaults { get; init; }

        /// <summary>
        /// The default is UTF-8 without a byte order mark. Unicode is UTF-16 little-endian.
        /// </summary>
        public System.Text.Encoding GetEncoding() => Encoding switch
        {
            SerializationEncoding.UTF8BOM => new System.Text.UTF8Encoding(true),
            SerializationEncoding.Unicode => System.Text.Encoding.Unicode,
            _ => new System.Text.UTF8Encoding(false),
        };

        /// <summary>The line break, repeated <paramref name="count"/> times.</summary>
        public string GetNewLine(int count)
        {
            // A style other than Windows or Unix falls back to the running platform's line break.
            var nl = NewLineStyle switch
            {
                Microsoft.AnalysisServices.Tabular.Serialization.NewLineStyle.WindowsStyle => "\r\n",
                Microsoft.AnalysisServices.Tabular.Serialization.NewLineStyle.UnixStyle => "\n",
                _ => Environment.NewLine,
            };
            // A count of 0 gives an empty string, and Unix style with a count of 2 gives "\n\n". A
            // negative count makes Enumerable.Repeat throw.
            return string.Concat(Enumerable.Repeat(nl, count));
        }

        /// <summary>
        /// Only the line style, casing, expression trimming and indentation are carried over. An
        /// indentation of 4 gives four spaces, and 0 gives "\t".
        /// </summary>
        public Microsoft.AnalysisServices.Tabular.Serialization.MetadataSerializationOptions ToMetadataSerializationOptions() => new()
        {
            NewLineStyle = NewLineStyle,
            CasingStyle = CasingStyle,
            ExpressionTrimStyle = ExpressionTrimStyle,
            IndentationString = SpacesIndentation > 0 ? new string(' ', SpacesIndentation) : "\t",
        };
    }

    internal static class NameDisambiguation
    {
        /// <summary>
        /// File names for the given object names: characters a file name can't hold become '_', and
        /// names that then collide (ignoring case) get " (2)", " (3)"...
        /// </summary>
        public static IReadOnlyList<string> DisambiguateNames(this List<string> names, bool forFolders = false)
        {
            // Every character that Path.GetInvalidFileNameChars lists, which includes '/', is
            // replaced.
            var invalid = Path.GetInvalidFileNameChars();
            var used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var result = new List<string>();
            foreach (var name in names)
            {
                // For folders '.' is replaced as well, so "v1.2" becomes "v1_2".
                var clean = new string(name.Select(c => invalid.Contains(c) || (forFolders && c == '.') ? '_' : c).ToArray());
                var candidate = clean;
                // Tries the cleaned name first, then " (2)", " (3)" and so on until it finds one
                // not yet used, ignoring case. "Sales", "sales" and "Sales" give "Sales", "sales
                // (2)" and "Sales (3)".
                for (int i = 2; !used.Add(candidate); i++) candidate = $"{clean} ({i})";
                result.Add(candidate);
            }
            // The results keep the input's order and count, one file name for each input name.
            return result;
        }
    }
}
