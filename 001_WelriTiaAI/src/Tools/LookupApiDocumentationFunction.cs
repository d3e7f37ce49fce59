/*
 * Answers scripting API documentation queries from the XmlDocCache index and returns markdown.
 * InvokeCoreAsync reads type_name and the optional member_name and passes them to Lookup, turning
 * any exception into an error result. Lookup first tries a declared or inherited member, then
 * extension methods that apply to the type, and otherwise a listing of the whole type. Every miss
 * goes through NotFound, which appends any documentation load failures. The Format helpers build
 * the markdown, using reflection for extension method signatures and TruncateSummary for one-line
 * summaries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.AI;
using WelriTia.AI.Mcp;

namespace WelriTia.AI.Tools
{
    /// <summary>
    /// Looks up WelriTia scripting API documentation for a type or member. Available to both the
    /// in-app agent and the MCP server.
    /// </summary>
    internal sealed class LookupApiDocumentationFunction : TabularToolFunction
    {
        public override string Name => "lookup_api_documentation";
        public override bool ExposeOverMcp => true;
        public override IReadOnlyList<McpToolRequirement> Requirements => System.Array.Empty<McpToolRequirement>();

        public override string Description =>
            "Looks up WelriTia scripting API documentation: properties, methods and signatures " +
            "of Model, Table, Measure, Column, ScriptHost and other TOMWrapper types.";

        /// <summary>
        /// Only type_name is required; supplying member_name switches Lookup from a whole-type
        /// listing to a single-member answer.
        /// </summary>
        private static readonly JsonElement _schema = JsonDocument.Parse(@"{
  ""type"": ""object"",
  ""properties"": {
    ""type_name"": {
      ""type"": ""string"",
      ""description"": ""Short or fully qualified type name, e.g. 'Table'""
    },
    ""member_name"": {
      ""type"": ""string"",
      ""description"": ""Optional member name; omit for all members""
    }
  },
  ""required"": [""type_name""]
}").RootElement;

        public override JsonElement JsonSchema => _schema;
        public override JsonElement? ReturnJsonSchema => null;

        protected override ValueTask<object> InvokeCoreAsync(AIFunctionArguments arguments, CancellationToken cancellationToken)
        {
            // A missing, null or whitespace type_name is rejected before the cache is touched; the
            // value is read through ToString, so a non-string argument is used as its text.
            var typeName = arguments.TryGetValue("type_name", out var t) ? t?.ToString() : null;
            if (string.IsNullOrWhiteSpace(typeName))
                return ValueTask.FromResult<object>(ToolResult.Error("Error: type_name is required."));
            string memberName = null;
            // member_name is optional; an absent or null value leaves it null, and Lookup also
            // treats a blank one as absent.
            if (arguments.TryGetValue("member_name", out var mName))
                memberName = mName?.ToString();

            try
            {
                // The catch turns any exception from getting the cache instance or from the lookup
                // into an error result, so nothing escapes the tool.
                return ValueTask.FromResult<object>(Lookup(XmlDocCache.Instance, typeName, memberName));
            }
            catch (Exception ex)
            {
                return ValueTask.FromResult<object>(ToolResult.Error($"Error: The API documentation lookup failed while loading the documentation index: {ex.GetType().Name}: {ex.Message}"));
            }
        }

        /// <summary>
        /// Resolves a documentation request against the index.
        /// </summary>
        internal static ToolOutcome Lookup(XmlDocCache cache, string typeName, string memberName)
        {
            // A non-blank memberName takes the member branch and never falls back to the
            // whole-type listing; a blank one goes straight to the type branch.
            if (!string.IsNullOrWhiteSpace(memberName))
            {
                // Look up specific member on the type
                var member = cache.FindMember(typeName, memberName);
                // The lookup result also carries whether the member was inherited and which type
                // declares it, and FormatMemberDoc prints both.
                if (member is object)
                {
                    return ToolResult.Success(FormatMemberDoc(typeName, member));
                }

                // Not a member of the type itself: it may be an extension method declared elsewhere than
                // its receiver's wrapper type (e.g. Perspective.AddObjects lives in an extension options
                // class, not on Perspective). GetExtensionMethodsFor finds those, which is why the type
                // resolution is deferred to here rather than done up front.
                var parentType = cache.FindType(typeName);
                if (parentType == null)
                    return NotFound(cache, $"Type '{typeName}' not found. Try searching for common types like Model, Table, Measure, Column, or ScriptHost.");

                // Candidates are matched by name ignoring case and sorted by parameter count, so
                // overloads appear shortest first: overloads with 2 and 3 parameters print in that
                // order.
                var extensions = cache.GetExtensionMethodsFor(parentType)
                    .Where(e => e.Method.Name.Equals(memberName, StringComparison.OrdinalIgnoreCase))
                    .OrderBy(e => e.Method.GetParameters().Length)
                    .ToList();
                if (extensions.Count > 0)
                    return ToolResult.Success(FormatExtensionMemberDoc(parentType.ShortName, memberName, extensions));

                return NotFound(cache, $"Member '{memberName}' not found on type '{parentType.ShortName}'. Use lookup_api_documentation with just the type_name to see all available members.");
            }

            // Look up type
            var type = cache.FindType(typeName);
            // With no exact match, up to five SearchTypes results are offered as suggestions; the
            // generic hint about common types appears only when the search finds none.
            if (type == null)
            {
                // Try fuzzy search
                var suggestions = cache.SearchTypes(typeName).Take(5).ToList();
                if (suggestions.Any())
                {
                    var suggestionList = string.Join(", ", suggestions.Select(t => t.ShortName));
                    return NotFound(cache, $"Type '{typeName}' not found. Did you mean: {suggestionList}?");
                }
                return NotFound(cache, $"Type '{typeName}' not found. Try common types like Model, Table, Measure, Column, or ScriptHost.");
            }

            return ToolResult.Success(FormatTypeDoc(type));
        }

        // A failed documentation load makes the index incomplete, so note that when the miss may just be a
        // member whose docs could not be read.
        private static ToolOutcome NotFound(XmlDocCache cache, string message)
        {
            // Any recorded load failure is appended to every not-found message, joined by
            // semicolons, so the caller can tell a real miss from a gap in the index.
            if (cache.LoadFailures.Count > 0)
                message += " Note: the documentation index is incomplete because a documentation file could not be read (" +
                           string.Join("; ", cache.LoadFailures) + ").";
            return ToolResult.Error(message);
        }

        /// <summary>
        /// Sections come in a fixed order: header, summary, remarks, properties, methods, fields,
        /// events, inherited members and extension methods. Each section is left out when it is
        /// empty, and the members in it are sorted by name.
        /// </summary>
        private static string FormatTypeDoc(TypeDoc type)
        {
            var sb = new StringBuilder();

            sb.AppendLine($"## {type.ShortName}");
            sb.AppendLine($"Full name: `{type.FullName}`");
            sb.AppendLine();

            if (!string.IsNullOrEmpty(type.Summary))
            {
                sb.AppendLine(type.Summary);
                sb.AppendLine();
            }

            if (!string.IsNullOrEmpty(type.Remarks))
            {
                sb.AppendLine($"*{type.Remarks}*");
                sb.AppendLine();
            }

            // List properties
            var properties = type.Members.Where(m => m.Type == MemberType.Property).OrderBy(m => m.Name).ToList();
            if (properties.Any())
            {
                sb.AppendLine("### Properties");
                // At most 50 properties are listed, followed by a count of the rest. For example,
                // 63 properties give 50 lines plus a line reading and 13 more properties.
                foreach (var prop in properties.Take(50))
                {
                    var summary = TruncateSummary(prop.Doc.Summary, 100);
                    sb.AppendLine($"- `{prop.Name}`: {summary}");
                }
                if (properties.Count > 50)
                    sb.AppendLine($"- ... and {properties.Count - 50} more properties");
                sb.AppendLine();
            }

            // List methods
            var methods = type.Members.Where(m => m.Type == MemberType.Method).OrderBy(m => m.Name).ToList();
            if (methods.Any())
            {
                sb.AppendLine("### Methods");
                // Method names starting with get_, set_ or # are left out of the listed lines, and
                // the listing stops after 50 of the remaining methods.
                foreach (var method in methods.Where(m => !m.Name.StartsWith("get_") && !m.Name.StartsWith("set_") && !m.Name.StartsWith("#")).Take(50))
                {
                    var summary = TruncateSummary(method.Doc.Summary, 100);
                    sb.AppendLine($"- `{method.Name}`: {summary}");
                }
                if (methods.Count > 50)
                    sb.AppendLine($"- ... and {methods.Count - 50} more methods");
                sb.AppendLine();
            }

            // List fields
            var fields = type.Members.Where(m => m.Type == MemberType.Field).OrderBy(m => m.Name).ToList();
            if (fields.Any())
            {
                sb.AppendLine("### Fields");
                // Fields and events are capped at 20 lines each and carry no count of the
                // remainder.
                foreach (var field in fields.Take(20))
                {
                    var summary = TruncateSummary(field.Doc.Summary, 100);
                    sb.AppendLine($"- `{field.Name}`: {summary}");
                }
                sb.AppendLine();
            }

            // List events
            var events = type.Members.Where(m => m.Type == MemberType.Event).OrderBy(m => m.Name).ToList();
            if (events.Any())
            {
                sb.AppendLine("### Events");
                foreach (var evt in events.Take(20))
                {
                    var summary = TruncateSummary(evt.Doc.Summary, 100);
                    sb.AppendLine($"- `{evt.Name}`: {summary}");
                }
                sb.AppendLine();
            }

            // Inherited members (from base classes)
            var inherited = XmlDocCache.Instance.GetInheritedMembers(type)
                .Where(m => !m.Member.Name.StartsWith("get_") && !m.Member.Name.StartsWith("set_"))
                .OrderBy(m => m.Member.Type != MemberType.Property ? 1 : 0)
                .ThenBy(m => m.Member.Name)
                .ToList();
            if (inherited.Any())
            {
                sb.AppendLine("### Inherited members");
                foreach (var m in inherited.Take(50))
                {
                    var summary = TruncateSummary(m.Member.Doc.Summary, 100);
                    sb.AppendLine($"- `{m.Member.Name}`: {summary} *(from {m.DeclaringType.ShortName})*");
                }
                if (inherited.Count > 50)
                    sb.AppendLine($"- ... and {inherited.Count - 50} more inherited members");
                sb.AppendLine();
            }

            // Extension methods (declared elsewhere but enabled on this type via the type hierarchy)
            var extensions = XmlDocCache.Instance.GetExtensionMethodsFor(type)
                .OrderBy(e => e.Method.Name)
                .ThenBy(e => e.Method.GetParameters().Length)
                .ToList();
            if (extensions.Any())
            {
                sb.AppendLine("### Extension methods");
                foreach (var e in extensions.Take(50))
                {
                    var sig = FormatExtensionSignature(e.Method);
                    // Doc may be null for an extension method, so the summary falls back to an
                    // empty string, which TruncateSummary prints as (no description).
                    var summary = TruncateSummary(e.Doc?.Summary ?? "", 100);
                    var declaring = e.Method.DeclaringType?.Name ?? "";
                    sb.AppendLine($"- `{sig}`: {summary} *(from {declaring})*");
                }
                if (extensions.Count > 50)
                    sb.AppendLine($"- ... and {extensions.Count - 50} more extension methods");
                sb.AppendLine();
            }

            return sb.ToString();
        }

        /// <summary>
        /// Writes one section per overload under a heading that names the distinct declaring
        /// classes. Parameter types and names come from reflection, and their descriptions come
        /// from the XML doc entry with the exact same parameter name.
        /// </summary>
        private static string FormatExtensionMemberDoc(string typeShortName, string memberName, IReadOnlyList<ExtensionMethodEntry> overloads)
        {
            var sb = new StringBuilder();
            var sourceClasses = string.Join(", ", overloads.Select(o => o.Method.DeclaringType?.Name ?? "").Distinct());
            sb.AppendLine($"## {typeShortName}.{memberName}");
            sb.AppendLine($"Type: Extension method (from {sourceClasses})");
            sb.AppendLine();

            foreach (var member in overloads)
            {
                sb.AppendLine($"### {FormatExtensionSignature(member.Method)}");
                if (!string.IsNullOrEmpty(member.Doc?.Summary))
                {
                    sb.AppendLine(member.Doc.Summary);
                    sb.AppendLine();
                }

                // Parameters (skip receiver at index 0)
                var parms = member.Method.GetParameters();
                // Index 0 is the extension receiver, so a method whose only parameter is the
                // receiver prints no Parameters block.
                if (parms.Length > 1)
                {
                    sb.AppendLine("Parameters:");
                    for (int i = 1; i < parms.Length; i++)
                    {
                        var p = parms[i];
                        // A parameter without a matching doc entry, or any parameter when Doc is
                        // null, prints only its name and friendly type.
                        var desc = member.Doc?.Parameters.FirstOrDefault(x => x.Name == p.Name)?.Description;
                        sb.AppendLine(string.IsNullOrEmpty(desc) ? $"- `{p.Name}` ({FriendlyTypeName(p.ParameterType)})" : $"- `{p.Name}` ({FriendlyTypeName(p.ParameterType)}): {desc}");
                    }
                    sb.AppendLine();
                }

                if (!string.IsNullOrEmpty(member.Doc?.Returns))
                {
                    sb.AppendLine($"**Returns**: {member.Doc.Returns}");
                    sb.AppendLine();
                }

                if (!string.IsNullOrEmpty(member.Doc?.Remarks))
                {
                    sb.AppendLine($"*{member.Doc.Remarks}*");
                    sb.AppendLine();
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// The receiver is dropped from the signature: a method Foo whose parameters are the
        /// receiver, string name and int count renders as Foo(string name, int count).
        /// </summary>
        private static string FormatExtensionSignature(System.Reflection.MethodInfo method)
        {
            var sb = new StringBuilder(method.Name);
            sb.Append('(');
            var parms = method.GetParameters();
            // Skip first parameter (receiver)
            for (int i = 1; i < parms.Length; i++)
            {
                if (i > 1) sb.Append(", ");
                sb.Append(FriendlyTypeName(parms[i].ParameterType)).Append(' ').Append(parms[i].Name);
            }
            sb.Append(')');
            return sb.ToString();
        }

        private static string FriendlyTypeName(Type t)
        {
            // Common primitives map to C# keywords; any other non-generic type uses its bare
            // reflection Name, without namespace.
            if (t == typeof(string)) return "string";
            if (t == typeof(int)) return "int";
            if (t == typeof(long)) return "long";
            if (t == typeof(bool)) return "bool";
            if (t == typeof(double)) return "double";
            if (t == typeof(float)) return "float";
            if (t == typeof(object)) return "object";
            if (t == typeof(void)) return "void";
            if (t.IsGenericType)
            {
                // The backtick arity suffix is cut and the type arguments are rendered
                // recursively: List`1 of string becomes List<string>, and a dictionary from string
                // to a list of int becomes Dictionary<string, List<int>>.
                var name = t.Name;
                var tick = name.IndexOf('`');
                if (tick >= 0) name = name.Substring(0, tick);
                var args = string.Join(", ", t.GetGenericArguments().Select(FriendlyTypeName));
                return $"{name}<{args}>";
            }
            return t.Name;
        }

        /// <summary>
        /// Unlike the extension path, parameters here come only from the XML doc entries, and the
        /// heading uses the type name exactly as the caller wrote it rather than the resolved short
        /// name.
        /// </summary>
        private static string FormatMemberDoc(string typeName, MemberLookup lookup)
        {
            var member = lookup.Member;
            var sb = new StringBuilder();

            var memberTypeLabel = member.Type switch
            {
                MemberType.Property => "Property",
                MemberType.Method => "Method",
                MemberType.Field => "Field",
                MemberType.Event => "Event",
                _ => "Member"
            };

            sb.AppendLine($"## {typeName}.{member.Name}");
            // Inherited members name the base type that declares them, taken from the lookup
            // rather than from the requested type.
            sb.AppendLine(lookup.Inherited
                ? $"Type: {memberTypeLabel} (inherited from {lookup.DeclaringType.ShortName})"
                : $"Type: {memberTypeLabel}");
            sb.AppendLine();

            if (!string.IsNullOrEmpty(member.Doc.Summary))
            {
                sb.AppendLine(member.Doc.Summary);
                sb.AppendLine();
            }

            if (member.Doc.Parameters.Any())
            {
                sb.AppendLine("### Parameters");
                foreach (var param in member.Doc.Parameters)
                    sb.AppendLine($"- `{param.Name}`: {param.Description}");
                sb.AppendLine();
            }

            if (!string.IsNullOrEmpty(member.Doc.Returns))
            {
                sb.AppendLine($"**Returns**: {member.Doc.Returns}");
                sb.AppendLine();
            }

            if (!string.IsNullOrEmpty(member.Doc.Remarks))
            {
                sb.AppendLine($"*{member.Doc.Remarks}*");
                sb.AppendLine();
            }

            return sb.ToString();
        }

        private static string TruncateSummary(string? summary, int maxLength)
        {
            // Null or empty text becomes (no description), and longer text is cut so that the
            // result, ellipsis included, is exactly maxLength long. For example, a 150-character
            // summary with maxLength 100 keeps its first 97 characters and adds three dots.
            if (string.IsNullOrEmpty(summary))
                return "(no description)";
            if (summary.Length <= maxLength)
                return summary;
            return summary.Substring(0, maxLength - 3) + "...";
        }
    }
}
