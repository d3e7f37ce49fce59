// Stands in for the Dax.Analyzer library: the function catalog, read from the data file the
// library ships (Catalog/DaxFunctions.txt, embedded in the assembly).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Dax.Analyzer.Util
{
    /// <summary>
    /// Parses an embedded text resource, one function per line, into metadata keyed by the
    /// DaxFunction enum, and does so lazily on first use; a case-insensitive name index and a
    /// (function, parameter name) to type map are then built from that dictionary on demand. A
    /// malformed non-comment line makes loading throw InvalidDataException. The classification
    /// queries look up that metadata and return false for a function missing from the catalog or
    /// for null metadata.
    /// </summary>
    public static class DaxMetadata
    {
        private static readonly Lazy<Dictionary<DaxFunction, FunctionMetadata>> functions = new(Load);

        /// <summary>Every built-in function, by its enum value.</summary>
        public static IReadOnlyDictionary<DaxFunction, FunctionMetadata> Functions => functions.Value;

        /// <summary>Every built-in function, by its name as written in DAX (looked up ignoring case).</summary>
        public static IReadOnlyDictionary<string, FunctionMetadata> FunctionNames => byName.Value;

        private static readonly Lazy<Dictionary<string, FunctionMetadata>> byName =
            new(() => Functions.Values.ToDictionary(f => f.Name, StringComparer.OrdinalIgnoreCase));

        public static bool TryGetMetadata(DaxFunction function, out FunctionMetadata metadata) => functions.Value.TryGetValue(function, out metadata);

        public static bool TryGetMetadata(string name, out FunctionMetadata metadata)
        {
            metadata = null;
            return name != null && byName.Value.TryGetValue(name, out metadata);
        }

        public static bool TryGetFunction(string name, out DaxFunction function)
        {
            var found = TryGetMetadata(name, out var metadata);
            function = found ? metadata.Token : DaxFunction.UNKNOWN;
            return found;
        }

        /// <summary>The DAX spelling of a function, such as BETA.DIST for BETA_DIST.</summary>
        public static string GetName(DaxFunction function) => TryGetMetadata(function, out var m) ? m.Name : function.ToString().Replace('_', '.');

        public static bool IsIterator(DaxFunction function) => TryGetMetadata(function, out var m) && m.IsIterator;

        /// <summary>An iterator that returns a scalar, such as SUMX or RANKX.</summary>
        public static bool IsScalarIterator(DaxFunction function) => TryGetMetadata(function, out var m) && m.IsIterator && m.Returns != ReturnValue.Table;

        /// <summary>A function that aggregates a column or an expression over a table (SUM, SUMX, COUNTROWS...).</summary>
        public static bool IsAggregator(DaxFunction function) =>
            TryGetMetadata(function, out var m) && m.Returns != ReturnValue.Table && m.Parameters.Length > 0 &&
            (m.Parameters[0].Type == "Table" && m.Parameters.Any(p => p.Iterator) || m.Parameters.Length == 1 && m.Parameters[0].Type == "ColumnRef" && m.Returns is ReturnValue.Numeric or ReturnValue.Integer or ReturnValue.Variant);

        /// <summary>A function that changes the filter context of its arguments.</summary>
        public static bool IsFilterFunction(DaxFunction function) =>
            TryGetMetadata(function, out var m) && m.Parameters.Any(p => p.Type == "Filter");

        public static bool ReturnsTable(DaxFunction function) => TryGetMetadata(function, out var m) && m.Returns == ReturnValue.Table;

        public static bool ReturnsScalar(DaxFunction function) => TryGetMetadata(function, out var m) && m.Returns != ReturnValue.Table && m.Returns != ReturnValue.Void;

        public static bool ReturnsDate(DaxFunction function) => TryGetMetadata(function, out var m) && m.Returns == ReturnValue.DateTime;

        public static bool ReturnsText(DaxFunction function) => TryGetMetadata(function, out var m) && m.Returns == ReturnValue.Text;

        public static bool ReturnsNumeric(DaxFunction function) => TryGetMetadata(function, out var m) && m.Returns is ReturnValue.Numeric or ReturnValue.Integer or ReturnValue.Currency;

        /// <summary>
        /// True when the function may be used in a boolean filter argument of CALCULATE (a scalar
        /// predicate): functions that need no filter context of their own and return a scalar.
        /// </summary>
        public static bool AllowedInScalarPredicate(DaxFunction function) =>
            TryGetMetadata(function, out var m) && m.Returns != ReturnValue.Table && m.Returns != ReturnValue.Void && !m.IsIterator &&
            !m.Parameters.Any(p => p.Type is "Filter" or "Table" or "TableRef" or "MeasureRef");

        // The same questions asked of a function's metadata, which user-defined functions (token UNKNOWN) also have.
        public static bool IsFilterFunction(FunctionMetadata m) => m != null && m.Parameters.Any(p => p.Type == "Filter");
        public static bool ReturnsTable(FunctionMetadata m) => m != null && m.ReturnsTable();
        public static bool ReturnsScalar(FunctionMetadata m) => m != null && m.Returns != ReturnValue.Table && m.Returns != ReturnValue.Void;
        public static bool ReturnsDate(FunctionMetadata m) => m != null && m.ReturnsDate();
        public static bool ReturnsText(FunctionMetadata m) => m != null && m.ReturnsText();
        public static bool ReturnsNumeric(FunctionMetadata m) => m != null && m.ReturnsNumeric();
        public static bool AllowedInScalarPredicate(FunctionMetadata m) =>
            m != null && m.Returns != ReturnValue.Table && m.Returns != ReturnValue.Void && !m.IsIterator &&
            !m.Parameters.Any(p => p.Type is "Filter" or "Table" or "TableRef" or "MeasureRef");

        /// <summary>True when a table name needs no quotes: a letter or '_' first, then letters, digits or '_', and not a keyword or function.</summary>
        public static bool IsValidUnquotedTableName(string name)
        {
            if (string.IsNullOrEmpty(name) || !(char.IsLetter(name[0]) || name[0] == '_')) return false;
            if (!name.All(c => char.IsLetterOrDigit(c) || c == '_')) return false;
            if (TryGetMetadata(name, out _)) return false;
            return !IsKeywordText(name);
        }

        private static bool IsKeywordText(string name)
        {
            var quoted = "'" + name.ToUpperInvariant() + "'";
            for (int t = 1; t <= Internal.DaxLexer.TOKEN_COMMENT_INLINE; t++)
                if (Internal.DaxLexer.DefaultVocabulary.GetLiteralName(t) == quoted) return true;
            return false;
        }

        /// <summary>The other syntaxes a function is documented with; the catalog holds one syntax a function.</summary>
        public static class Overloads
        {
            /// <summary>DATEADD over a column of dates.</summary>
            public static FunctionMetadata DateAdd => Functions[DaxFunction.DATEADD];

            /// <summary>DATEADD over a calendar: the first parameter names the calendar.</summary>
            public static FunctionMetadata DateAddCalendar { get; } = WithFirstParameter(DateAdd, "Calendar", "CalendarRef");

            private static FunctionMetadata WithFirstParameter(FunctionMetadata m, string name, string type)
            {
                var ps = m.Parameters.Select((p, i) => i > 0 ? p : new ParameterMetadata { Name = name, Type = type, Description = p.Description, Index = 0 }).ToArray();
                return new FunctionMetadata
                {
                    Name = m.Name, Token = m.Token, Description = m.Description, Returns = m.Returns, Parameters = ps,
                    ParameterGroups = new[] { new ParameterGroup { Parameters = ps } }, AsVersion = m.AsVersion,
                };
            }
        }

        /// <summary>(function, parameter name) to the parameter's catalog type.</summary>
        public static IReadOnlyDictionary<(DaxFunction, string), string> ParameterNameToTypeMap => parameterTypes.Value;

        private static readonly Lazy<Dictionary<(DaxFunction, string), string>> parameterTypes = new(() =>
        {
            var map = new Dictionary<(DaxFunction, string), string>();
            foreach (var f in Functions.Values)
                foreach (var p in f.Parameters)
                    map[(f.Token, p.Name)] = p.Type;
            return map;
        });

        private static readonly Regex LineFormat = new(@"^(?<name>[A-Z0-9_]+)\((?<params>.*)\)\s*->\s*(?<ret>\w+)\s*\|\s*(?<desc>.*)$");

        private static Dictionary<DaxFunction, FunctionMetadata> Load()
        {
            var result = new Dictionary<DaxFunction, FunctionMetadata>();
            using var stream = typeof(DaxMetadata).Assembly.GetManifestResourceStream("Dax.Analyzer.Catalog.DaxFunctions.txt");
            using var reader = new StreamReader(stream);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                if (line.Length == 0 || line[0] == '#') continue;
                var match = LineFormat.Match(line);
                if (!match.Success) throw new InvalidDataException("Bad catalog line: " + line);
                var enumName = match.Groups["name"].Value;
                var function = (DaxFunction)Enum.Parse(typeof(DaxFunction), enumName);
                var groups = new List<ParameterGroup>();
                var all = new List<ParameterMetadata>();
                var paramText = match.Groups["params"].Value.Trim();
                if (paramText.Length > 0)
                {
                    foreach (var groupText in paramText.Split(';'))
                    {
                        var group = new List<ParameterMetadata>();
                        foreach (var raw in groupText.Split(','))
                        {
                            var p = ParseParameter(raw.Trim());
                            p.Index = all.Count;
                            group.Add(p);
                            all.Add(p);
                        }
                        groups.Add(new ParameterGroup { Parameters = group.ToArray() });
                    }
                }
                result[function] = new FunctionMetadata
                {
                    Name = enumName.Replace('_', '.'),
                    Token = function,
                    Description = match.Groups["desc"].Value.Trim(),
                    Returns = (ReturnValue)Enum.Parse(typeof(ReturnValue), match.Groups["ret"].Value),
                    Parameters = all.ToArray(),
                    ParameterGroups = groups,
                    VisualCalculationOnly = function is DaxFunction.COLLAPSE or DaxFunction.LOOKUP or DaxFunction.ALLSELECTEDAPPLY
                        or DaxFunction.ALLSELECTEDREMOVE or DaxFunction.ALLSELECTEDREMOVECOLUMNS or DaxFunction.ALLSELECTEDRESTORE or DaxFunction.VISUAL,
                    IsVisibleInAutoComplete = !(function is DaxFunction.IF2 or DaxFunction.IF_EAGER or DaxFunction.GROUPCROSSAPPLY or DaxFunction.GROUPCROSSAPPLYTABLE
                        or DaxFunction.SHADOWCLONE or DaxFunction.SHADOWCLUSTER or DaxFunction.FILTERCLUSTER or DaxFunction.RELATEDTABLETOCROSSJOIN
                        or DaxFunction.SAMPLEAXISWITHLOCALMINMAX or DaxFunction.TOPNPERLEVEL or DaxFunction.TOMATRIX or DaxFunction.HASH or DaxFunction.TABLEOF),
                };
            }
            return result;
        }

        // "Name:Type", "[Name:Type]", "Name:Type...", "[Name:Type...]".
        private static ParameterMetadata ParseParameter(string text)
        {
            var optional = text.StartsWith("[") && text.EndsWith("]");
            if (optional) text = text.Substring(1, text.Length - 2);
            var repeatable = text.EndsWith("...");
            if (repeatable) text = text.Substring(0, text.Length - 3);
            var colon = text.IndexOf(':');
            var name = colon < 0 ? text : text.Substring(0, colon);
            var type = colon < 0 ? "Scalar" : text.Substring(colon + 1);
            return new ParameterMetadata
            {
                Name = name,
                Type = type,
                Optional = optional,
                Repeatable = repeatable,
                Iterator = type == "RowExpr",
                Description = type switch
                {
                    "RowExpr" => "An expression evaluated for each row of the table.",
                    "Filter" => "A boolean or table expression that filters the evaluation.",
                    "ColumnRef" => "A column reference.",
                    "TableRef" => "A table reference.",
                    "MeasureRef" => "A measure reference.",
                    "Keyword" => "A keyword option.",
                    "Table" => "A table expression.",
                    _ => "A " + type.ToLowerInvariant() + " value.",
                },
            };
        }
    }
}
