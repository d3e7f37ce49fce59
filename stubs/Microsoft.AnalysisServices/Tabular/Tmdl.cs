// Stand-in for Microsoft.AnalysisServices.Tabular.TmdlSerializer and the options of
// Microsoft.AnalysisServices.Tabular.Serialization / .Tmdl (TOM): writes one object and what it
// holds as TMDL text (an indented "keyword Name" tree of properties, expressions after "=").
// It walks the same object shape as the JSON serializer, so it writes what a .bim holds.
using System;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using Microsoft.AnalysisServices.Tabular.Serialization;

namespace Microsoft.AnalysisServices.Tabular.Serialization
{
    public enum NewLineStyle { Default = 0, WindowsStyle = 1, UnixStyle = 2 }

    public class MetadataSerializationOptions
    {
        public NewLineStyle NewLineStyle { get; set; }
        public Tmdl.TmdlCasingStyle CasingStyle { get; set; }
        public Tmdl.TmdlExpressionTrimStyle ExpressionTrimStyle { get; set; }
        public string IndentationString { get; set; } = "\t";
        public bool IncludeChildren { get; set; } = true;
        /// <summary>
        /// Nothing in this stub reads this flag, so it changes no output, while TOM uses it to
        /// decide whether restricted values such as credentials are written.
        /// </summary>
        public bool IncludeRestrictedInformation { get; set; }
    }
}

namespace Microsoft.AnalysisServices.Tabular.Tmdl
{
    public enum TmdlCasingStyle { CamelCase = 0, PascalCase = 1, LowerCase = 2 }

    public enum TmdlExpressionTrimStyle { NoTrim = 0, TrimTrailingWhitespaces = 1, TrimLeadingCommonWhitespaces = 2 }
}

namespace Microsoft.AnalysisServices.Tabular
{
    public static class TmdlSerializer
    {
        public static string SerializeObject(MetadataObject obj, bool qualifyObject = true) =>
            SerializeObject(obj, new MetadataSerializationOptions(), qualifyObject);

        /// <summary>The object as a TMDL document; qualifyObject adds "ref" lines naming its parents.</summary>
        public static string SerializeObject(MetadataObject obj, MetadataSerializationOptions options, bool qualifyObject)
        {
            options ??= new MetadataSerializationOptions();
            var sb = new StringBuilder();
            if (qualifyObject)
                for (var p = obj.Parent; p is NamedMetadataObject np && !(p is Model); p = p.Parent)
                    sb.Insert(0, $"ref {Keyword(Singular(p), options)} {Quote(np.Name)}\n");
            var json = JsonSerializer.Write(obj, new SerializeOptions { SplitMultilineStrings = false, IgnoreChildren = !options.IncludeChildren });
            WriteNode(sb, Singular(obj), json, 0, options);
            var text = sb.ToString();
            var newline = options.NewLineStyle == NewLineStyle.WindowsStyle || (options.NewLineStyle == NewLineStyle.Default && Environment.NewLine == "\r\n") ? "\r\n" : "\n";
            return newline == "\n" ? text : text.Replace("\n", newline);
        }

        private static string Singular(MetadataObject obj) => obj switch
        {
            Table _ => "table", Column _ => "column", Measure _ => "measure", Partition _ => "partition",
            Relationship _ => "relationship", Hierarchy _ => "hierarchy", Level _ => "level", ModelRole _ => "role",
            Perspective _ => "perspective", Culture _ => "cultureInfo", NamedExpression _ => "expression",
            DataSource _ => "dataSource", CalculationItem _ => "calculationItem", CalculationGroup _ => "calculationGroup",
            Function _ => "function", Calendar _ => "calendar", QueryGroup _ => "queryGroup", Annotation _ => "annotation",
            ExtendedProperty _ => "extendedProperty", TablePermission _ => "tablePermission", KPI _ => "kpi",
            Database _ => "database", Model _ => "model",
            _ => JsonSerializer.CamelCase(obj.ObjectType.ToString()),
        };

        private static string Keyword(string camel, MetadataSerializationOptions o) => o.CasingStyle switch
        {
            Tmdl.TmdlCasingStyle.PascalCase => char.ToUpperInvariant(camel[0]) + camel.Substring(1),
            Tmdl.TmdlCasingStyle.LowerCase => camel.ToLowerInvariant(),
            _ => camel,
        };

        private static string Quote(string name) =>
            name != null && name.All(c => char.IsLetterOrDigit(c) || c == '_') && name.Length > 0 ? name : "'" + (name ?? "").Replace("'", "''") + "'";

        private static void WriteNode(StringBuilder sb, string keyword, JObject json, int depth, MetadataSerializationOptions o)
        {
            var indent = string.Concat(Enumerable.Repeat(o.IndentationString, depth));
            var inner = indent + o.IndentationString;
            var header = indent + Keyword(keyword, o);
            if (json["name"] != null) header += " " + Quote((string)json["name"]);
            var expression = (string)json["expression"];
            if (expression != null) header += expression.Contains('\n') ? " =\n" + Indent(expression, inner + o.IndentationString, o) : " = " + expression;
            sb.Append(header).Append('\n');
            foreach (var prop in json.Properties())
            {
                if (prop.Name == "name" || prop.Name == "expression") continue;
                switch (prop.Value)
                {
                    case JArray array when array.All(i => i is JObject):
                        var itemKeyword = prop.Name.EndsWith("ies") ? prop.Name.Substring(0, prop.Name.Length - 3) + "y" : prop.Name.TrimEnd('s');
                        foreach (JObject item in array) WriteNode(sb, itemKeyword, item, depth + 1, o);
                        break;
                    case JObject child when prop.Name != "connectionDetails" && prop.Name != "credential" && prop.Name != "content" && prop.Name != "translations":
                        WriteNode(sb, prop.Name, child, depth + 1, o);
                        break;
                    default:
                        var text = prop.Value.Type == JTokenType.String ? (string)prop.Value : prop.Value.ToString(Newtonsoft.Json.Formatting.None);
                        if (prop.Value.Type == JTokenType.Boolean && (bool)prop.Value) sb.Append(inner).Append(Keyword(prop.Name, o)).Append('\n');
                        else if (text.Contains('\n')) sb.Append(inner).Append(Keyword(prop.Name, o)).Append(" =\n").Append(Indent(text, inner + o.IndentationString, o)).Append('\n');
                        else sb.Append(inner).Append(Keyword(prop.Name, o)).Append(": ").Append(text).Append('\n');
                        break;
                }
            }
            sb.Append('\n');
        }

        private static string Indent(string text, string indent, MetadataSerializationOptions o)
        {
            var lines = text.Replace("\r\n", "\n").Split('\n');
            // Every trim style other than NoTrim only trims line ends here, so
            // TrimLeadingCommonWhitespaces keeps the shared leading indentation that TOM would
            // remove.
            if (o.ExpressionTrimStyle != Tmdl.TmdlExpressionTrimStyle.NoTrim) lines = lines.Select(l => l.TrimEnd()).ToArray();
            return string.Join("\n", lines.Select(l => indent + l));
        }
    }
}
