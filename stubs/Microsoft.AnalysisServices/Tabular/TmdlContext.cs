// Stand-in for Microsoft.AnalysisServices.Tabular.Serialization.MetadataSerializationContext (TOM):
// reads TMDL documents (the indented "keyword Name = expression" tree that TmdlSerializer writes,
// with "createOrReplace" blocks and "ref" lines) into the same object shape a .bim holds, and then
// creates or replaces those objects in a model.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Microsoft.AnalysisServices.Tabular.Serialization
{
    public enum MetadataSerializationStyle { Tmdl = 1 }

    public sealed class MetadataSerializationContext
    {
        private sealed class Entry
        {
            public List<(string keyword, string name)> Path;
            public string Keyword;
            public Type Type;
            public JObject Json;
        }

        private sealed class Line
        {
            public int Level;
            public string Text;
            public string Raw;
        }

        private readonly List<Entry> entries = new List<Entry>();
        private List<Line> lines;
        private int pos;
        private string document;

        private MetadataSerializationContext() { }

        public static MetadataSerializationContext Create(MetadataSerializationStyle style) =>
            style == MetadataSerializationStyle.Tmdl ? new MetadataSerializationContext() : throw new NotSupportedException($"Serialization style {style} is not supported.");

        /// <summary>Reads one TMDL document; its objects are applied by <see cref="UpdateModel"/>.</summary>
        public void ReadFromDocument(string path, Stream stream)
        {
            string text;
            using (var reader = new StreamReader(stream, Encoding.UTF8, true, 4096, leaveOpen: true)) text = reader.ReadToEnd();
            document = path;
            var raw = text.Replace("\r\n", "\n").Split('\n');
            var spaceUnit = raw.Where(l => l.Trim().Length > 0 && l.StartsWith(" "))
                .Select(l => l.Length - l.TrimStart(' ').Length).DefaultIfEmpty(4).Min();
            lines = raw.Select(l =>
            {
                int tabs = 0, spaces = 0;
                foreach (var c in l) { if (c == '\t') tabs++; else if (c == ' ') spaces++; else break; }
                return new Line { Level = tabs + spaces / spaceUnit, Text = l.Trim(), Raw = l };
            }).ToList();
            pos = 0;
            ReadTopLevel(0, new List<(string, string)>());
        }

        /// <summary>Creates the objects read so far in the model, replacing those of the same name.</summary>
        public void UpdateModel(Model model)
        {
            foreach (var e in entries)
            {
                MetadataObject parent = model;
                foreach (var (keyword, name) in e.Path)
                {
                    if (IsModelKeyword(keyword)) { parent = model; continue; }
                    var coll = FindCollection(parent.GetType(), keyword)
                        ?? throw new InvalidOperationException($"'{keyword}' is not a child of {parent.ObjectType}.");
                    parent = Items(coll.GetValue(parent)).FirstOrDefault(i => Named(i, name))
                        ?? throw new InvalidOperationException($"The referenced {keyword} '{name}' does not exist in the model.");
                }
                if (e.Type == typeof(Model))
                {
                    var read = (Model)JsonSerializer.Read(e.Json, typeof(Model));
                    foreach (var jp in e.Json.Properties())
                    {
                        var p = typeof(Model).GetProperty(char.ToUpperInvariant(jp.Name[0]) + jp.Name.Substring(1));
                        if (p == null || jp.Name == "name") continue;
                        if (p.GetValue(read) is IMetadataObjectCollection items)
                            foreach (var item in items.Cast<MetadataObject>().ToList()) Replace(p.GetValue(model), Detach(items, item));
                        else if (p.CanWrite) p.SetValue(model, p.GetValue(read));
                    }
                    continue;
                }
                var obj = JsonSerializer.Read(e.Json, e.Type);
                var collection = FindCollection(parent.GetType(), e.Keyword);
                if (collection != null) Replace(collection.GetValue(parent), obj);
                else FindChild(parent.GetType(), e.Keyword).SetValue(parent, obj);
            }
            entries.Clear();
        }

        // ---- applying ----

        private static IEnumerable<MetadataObject> Items(object collection) => ((IMetadataObjectCollection)collection).Cast<MetadataObject>();

        private static bool Named(MetadataObject obj, string name) =>
            obj is NamedMetadataObject n && string.Equals(n.Name, name, StringComparison.OrdinalIgnoreCase);

        private static MetadataObject Detach(IMetadataObjectCollection collection, MetadataObject item)
        {
            collection.GetType().GetMethod("Remove", new[] { collection.ItemType }).Invoke(collection, new object[] { item });
            return item;
        }

        private static void Replace(object collection, MetadataObject obj)
        {
            var items = (IMetadataObjectCollection)collection;
            var existing = obj is NamedMetadataObject n ? Items(items).FirstOrDefault(i => Named(i, n.Name)) : null;
            if (existing != null) Detach(items, existing);
            items.AddObject(obj);
        }

        // ---- the object shape: which keyword names a collection or a child object ----

        private static bool IsModelKeyword(string keyword) => string.Equals(keyword, "model", StringComparison.OrdinalIgnoreCase);

        private static string JsonName(PropertyInfo p) =>
            p.GetCustomAttribute<JsonNameAttribute>(false)?.Name ?? JsonSerializer.CamelCase(p.Name);

        private static IEnumerable<PropertyInfo> Properties(Type type) =>
            type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(p => p.GetIndexParameters().Length == 0);

        private static PropertyInfo FindCollection(Type type, string keyword) =>
            Properties(type).FirstOrDefault(p => typeof(IMetadataObjectCollection).IsAssignableFrom(p.PropertyType) && Singulars(JsonName(p)).Contains(keyword, StringComparer.OrdinalIgnoreCase));

        private static IEnumerable<string> Singulars(string plural)
        {
            yield return plural.EndsWith("ies") ? plural.Substring(0, plural.Length - 3) + "y" : plural.TrimEnd('s');
            if (plural == "cultures") yield return "cultureInfo";
        }

        private static PropertyInfo FindChild(Type type, string keyword) =>
            Properties(type).FirstOrDefault(p => typeof(MetadataObject).IsAssignableFrom(p.PropertyType) && p.GetSetMethod() != null && string.Equals(JsonName(p), keyword, StringComparison.OrdinalIgnoreCase));

        private static Type ItemType(PropertyInfo collection)
        {
            for (var t = collection.PropertyType; t != null; t = t.BaseType)
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(MetadataObjectCollection<,>)) return t.GetGenericArguments()[0];
            return null;
        }

        /// <summary>The type of a keyword's object below a parent type (null when the keyword is a property).</summary>
        private static Type ChildType(Type parent, string keyword)
        {
            if (parent == null) return null;
            if (parent == typeof(Model) && IsModelKeyword(keyword)) return typeof(Model);
            var coll = FindCollection(parent, keyword);
            if (coll != null) return ItemType(coll);
            return FindChild(parent, keyword)?.PropertyType;
        }

        private static Type PathType(List<(string keyword, string name)> path)
        {
            Type t = typeof(Model);
            foreach (var (keyword, _) in path) t = IsModelKeyword(keyword) ? typeof(Model) : ChildType(t, keyword);
            return t;
        }

        // ---- reading ----

        private bool AtLevel(int level, out Line line)
        {
            while (pos < lines.Count && lines[pos].Text.Length == 0) pos++;
            line = pos < lines.Count ? lines[pos] : null;
            return line != null && line.Level >= level;
        }

        private Exception Error(string message) => new FormatException($"{document}({pos + 1}): {message}");

        private void ReadTopLevel(int level, List<(string, string)> path)
        {
            var refs = new List<(string, string)>(path);
            string description = null;
            while (AtLevel(level, out var line))
            {
                if (line.Level > level) throw Error("unexpected indentation");
                if (line.Text.StartsWith("///")) { description = Append(description, line.Text.Substring(3).Trim()); pos++; continue; }
                var (keyword, rest) = SplitKeyword(line.Text);
                if (keyword is "createOrReplace" or "create" or "alter") { pos++; ReadTopLevel(level + 1, refs); continue; }
                if (keyword == "ref")
                {
                    pos++;
                    var (refKeyword, refRest) = SplitKeyword(rest);
                    var (refName, _) = ReadName(refRest);
                    var refPath = new List<(string, string)>(refs) { (refKeyword, refName) };
                    if (AtLevel(level + 1, out var next) && next.Level > level) ReadTopLevel(level + 1, refPath);
                    else refs = refPath;
                    continue;
                }
                var type = ChildType(PathType(refs), keyword) ?? throw Error($"unknown object '{keyword}'");
                var json = ReadObject(line, level, keyword, rest, type);
                if (description != null) json["description"] = description;
                description = null;
                entries.Add(new Entry { Path = refs, Keyword = keyword, Type = type, Json = json });
                refs = new List<(string, string)>(path);
            }
        }

        private static string Append(string text, string line) => text == null ? line : text + "\n" + line;

        private static (string keyword, string rest) SplitKeyword(string text)
        {
            var i = 0;
            while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_')) i++;
            return (text.Substring(0, i), text.Substring(i).Trim());
        }

        /// <summary>A name, quoted ('It''s') or bare, and what follows it.</summary>
        private static (string name, string rest) ReadName(string text)
        {
            if (text.StartsWith("'"))
            {
                var sb = new StringBuilder();
                for (var i = 1; i < text.Length; i++)
                {
                    if (text[i] != '\'') { sb.Append(text[i]); continue; }
                    if (i + 1 < text.Length && text[i + 1] == '\'') { sb.Append('\''); i++; continue; }
                    return (sb.ToString(), text.Substring(i + 1).Trim());
                }
                return (sb.ToString(), "");
            }
            var eq = text.IndexOf('=');
            return eq < 0 ? (text.Trim(), "") : (text.Substring(0, eq).Trim(), text.Substring(eq).Trim());
        }

        /// <summary>An object line and the property and child lines below it.</summary>
        private JObject ReadObject(Line line, int level, string keyword, string rest, Type type)
        {
            pos++;
            var json = new JObject();
            if (rest.Length > 0 && rest[0] != '=')
            {
                var (name, after) = ReadName(rest);
                json["name"] = name;
                rest = after;
            }
            if (rest.StartsWith("="))
            {
                var valueName = typeof(Annotation).IsAssignableFrom(type) || typeof(ExtendedProperty).IsAssignableFrom(type) ? "value" : "expression";
                json[valueName] = ReadExpression(rest.Substring(1).Trim(), level + 2);
                if (typeof(Column).IsAssignableFrom(type)) json["type"] = "calculated";
            }
            ReadBody(json, level + 1, type);
            return json;
        }

        private void ReadBody(JObject json, int level, Type type)
        {
            string description = null;
            while (AtLevel(level, out var line))
            {
                if (line.Level > level) throw Error("unexpected indentation");
                if (line.Text.StartsWith("///")) { description = Append(description, line.Text.Substring(3).Trim()); pos++; continue; }
                var (keyword, rest) = SplitKeyword(line.Text);
                var childType = ChildType(type, keyword);
                if (childType != null && !rest.StartsWith(":"))
                {
                    var child = ReadObject(line, level, keyword, rest, childType);
                    if (description != null) child["description"] = description;
                    description = null;
                    var coll = FindCollection(type, keyword);
                    if (coll == null) { json[JsonName(FindChild(type, keyword))] = child; continue; }
                    var name = JsonName(coll);
                    if (!(json[name] is JArray array)) json[name] = array = new JArray();
                    array.Add(child);
                    continue;
                }
                pos++;
                var property = JsonSerializer.CamelCase(keyword);
                if (rest.StartsWith(":")) json[property] = Value(rest.Substring(1).Trim());
                else if (rest.StartsWith("=")) json[property] = ReadExpression(rest.Substring(1).Trim(), level + 1);
                else if (rest.Length == 0) json[property] = true;
                else throw Error($"cannot read '{line.Text}'");
            }
        }

        private static JToken Value(string text)
        {
            if (text.StartsWith("{") || text.StartsWith("["))
            {
                try { return JToken.Parse(text); }
                catch (JsonReaderException) { }
            }
            return text;
        }

        /// <summary>An expression: the rest of the line, a ``` fenced block, or the lines indented at least <paramref name="level"/>.</summary>
        private string ReadExpression(string first, int level)
        {
            var body = new List<string>();
            if (first.StartsWith("```"))
            {
                for (; pos < lines.Count && lines[pos].Text != "```"; pos++) body.Add(lines[pos].Raw);
                pos++;
            }
            else if (first.Length > 0) return first;
            else
                for (; pos < lines.Count && (lines[pos].Text.Length == 0 || lines[pos].Level >= level); pos++) body.Add(lines[pos].Raw);
            while (body.Count > 0 && body[body.Count - 1].Trim().Length == 0) body.RemoveAt(body.Count - 1);
            var indent = body.Where(l => l.Trim().Length > 0).Select(l => l.Length - l.TrimStart().Length).DefaultIfEmpty(0).Min();
            return string.Join("\n", body.Select(l => l.Length >= indent ? l.Substring(indent) : l.TrimStart()));
        }
    }
}
