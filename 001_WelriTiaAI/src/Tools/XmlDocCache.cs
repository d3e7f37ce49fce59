using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace WelriTia.AI.Tools
{
    /// <summary>One member of a documented type.</summary>
    internal record TypeMemberDoc(string Name, MemberType Type, MemberDoc Doc);

    /// <summary>The XML documentation of a member; text that is not documented is empty.</summary>
    internal record MemberDoc(string Summary, IReadOnlyList<ParameterDoc> Parameters, string Returns, string Remarks)
    {
        public static readonly MemberDoc Empty = new("", Array.Empty<ParameterDoc>(), "", "");
    }

    internal record ParameterDoc(string Name, string Description);

    /// <summary>
    /// Index of the scripting API that lookup_api_documentation answers from: the public types of the
    /// TOMWrapper assembly and the script host, read by reflection, with the summaries, parameters,
    /// returns and remarks of the XML documentation file that sits beside each assembly when there is one.
    /// </summary>
    internal sealed class XmlDocCache
    {
        private const string ScriptHostTypeName = "WelriTia.Shared.Scripting.ScriptHost, WelriTia.Shared";

        private static readonly Lazy<XmlDocCache> s_instance = new(() => new XmlDocCache(ScriptingAssemblyTypes()));

        /// <summary>The index of the scripting API, built on first use.</summary>
        public static XmlDocCache Instance => s_instance.Value;

        private readonly List<TypeDoc> _types = new();
        private readonly Dictionary<TypeDoc, Type> _runtimeTypes = new();
        private readonly Dictionary<Type, TypeDoc> _docsByType = new();
        private readonly List<MethodInfo> _extensionMethods = new();
        private readonly Dictionary<string, XElement> _xmlDocs = new(StringComparer.Ordinal);
        private readonly List<string> _loadFailures = new();

        /// <summary>Documentation files that could not be read, with the reason.</summary>
        public IReadOnlyList<string> LoadFailures => _loadFailures;

        internal XmlDocCache(IEnumerable<Type> types)
        {
            var typeList = types.Where(t => t is { IsPublic: true }).Distinct().ToList();
            foreach (var assembly in typeList.Select(t => t.Assembly).Distinct())
                LoadXmlDocs(assembly);

            foreach (var type in typeList)
            {
                var tick = type.Name.IndexOf('`');
                var doc = new TypeDoc(type.FullName, tick < 0 ? type.Name : type.Name.Substring(0, tick));
                var typeXml = XmlDoc("T:" + type.FullName);
                doc.Summary = typeXml.Summary;
                doc.Remarks = typeXml.Remarks;
                doc.Members.AddRange(ReadMembers(type));
                _types.Add(doc);
                _runtimeTypes[doc] = type;
                _docsByType[type] = doc;
                if (type.IsAbstract && type.IsSealed && type.IsDefined(typeof(ExtensionAttribute), false))
                    _extensionMethods.AddRange(type.GetMethods(BindingFlags.Public | BindingFlags.Static)
                        .Where(m => m.IsDefined(typeof(ExtensionAttribute), false)));
            }
        }

        /// <summary>
        /// The public types of the TOMWrapper assembly, and the script host that scripts run against when
        /// its assembly is loaded.
        /// </summary>
        private static IEnumerable<Type> ScriptingAssemblyTypes()
        {
            var scriptHost = Type.GetType(ScriptHostTypeName, throwOnError: false);
            return ExportedTypes(typeof(TOMWrapper.Model).Assembly)
                .Concat(scriptHost is null ? Array.Empty<Type>() : new[] { scriptHost });
        }

        private static IEnumerable<Type> ExportedTypes(Assembly assembly)
        {
            try { return assembly.GetExportedTypes(); }
            catch (ReflectionTypeLoadException ex) { return ex.Types.Where(t => t is not null); }
        }

        /// <summary>Finds a type by full name, else by short name; case is ignored.</summary>
        public TypeDoc FindType(string typeName)
        {
            var name = typeName.Trim();
            return _types.FirstOrDefault(t => t.FullName.Equals(name, StringComparison.OrdinalIgnoreCase))
                ?? _types.FirstOrDefault(t => t.ShortName.Equals(name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Types whose short name contains the query or is contained in it, closest length first.</summary>
        public IEnumerable<TypeDoc> SearchTypes(string query)
        {
            var q = query.Trim();
            return _types
                .Where(t => t.ShortName.IndexOf(q, StringComparison.OrdinalIgnoreCase) >= 0
                    || q.IndexOf(t.ShortName, StringComparison.OrdinalIgnoreCase) >= 0)
                .OrderBy(t => Math.Abs(t.ShortName.Length - q.Length))
                .ThenBy(t => t.ShortName, StringComparer.Ordinal);
        }

        /// <summary>
        /// Finds a member of the type or, failing that, of its documented base types; null when neither the
        /// type nor the member is known.
        /// </summary>
        public MemberLookup FindMember(string typeName, string memberName)
        {
            var type = FindType(typeName);
            if (type is null) return null;
            var own = type.Members.FirstOrDefault(m => m.Name.Equals(memberName, StringComparison.OrdinalIgnoreCase));
            if (own is not null) return new MemberLookup(own, type, false);
            return GetInheritedMembers(type).FirstOrDefault(m => m.Member.Name.Equals(memberName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Members of the documented base types that the type does not declare itself, nearest base first.
        /// </summary>
        public IEnumerable<MemberLookup> GetInheritedMembers(TypeDoc type)
        {
            var seen = new HashSet<string>(type.Members.Select(m => m.Name), StringComparer.Ordinal);
            for (var baseType = _runtimeTypes[type].BaseType; baseType is not null; baseType = baseType.BaseType)
            {
                if (baseType.IsGenericType && !_docsByType.ContainsKey(baseType))
                    baseType = baseType.GetGenericTypeDefinition();
                if (!_docsByType.TryGetValue(baseType, out var baseDoc)) continue;
                foreach (var member in baseDoc.Members)
                    if (seen.Add(member.Name))
                        yield return new MemberLookup(member, baseDoc, true);
            }
        }

        /// <summary>Extension methods whose receiver accepts the type.</summary>
        public IEnumerable<ExtensionMethodEntry> GetExtensionMethodsFor(TypeDoc type)
        {
            var runtimeType = _runtimeTypes[type];
            foreach (var method in _extensionMethods)
            {
                var receiver = method.GetParameters()[0].ParameterType;
                var applies = receiver.IsGenericParameter
                    ? receiver.GetGenericParameterConstraints() is { Length: > 0 } constraints && constraints.All(c => c.IsAssignableFrom(runtimeType))
                    : receiver.IsAssignableFrom(runtimeType);
                if (applies)
                    yield return new ExtensionMethodEntry(method, XmlDoc(MethodDocId(method)));
            }
        }

        private IEnumerable<TypeMemberDoc> ReadMembers(Type type)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            var prefix = type.FullName + ".";
            foreach (var property in type.GetProperties(flags).GroupBy(p => p.Name))
                yield return new TypeMemberDoc(property.Key, MemberType.Property, XmlDoc("P:" + prefix + property.Key));
            // Overloads are listed once, with the documentation of the first one documented.
            foreach (var method in type.GetMethods(flags).Where(m => !m.IsSpecialName).GroupBy(m => m.Name))
                yield return new TypeMemberDoc(method.Key, MemberType.Method,
                    method.Select(m => XmlDoc(MethodDocId(m))).FirstOrDefault(d => d != MemberDoc.Empty) ?? MemberDoc.Empty);
            foreach (var field in type.GetFields(flags).Where(f => !f.IsSpecialName))
                yield return new TypeMemberDoc(field.Name, MemberType.Field, XmlDoc("F:" + prefix + field.Name));
            foreach (var evt in type.GetEvents(flags))
                yield return new TypeMemberDoc(evt.Name, MemberType.Event, XmlDoc("E:" + prefix + evt.Name));
        }

        /// <summary>The documentation id of a method: M:Namespace.Type.Name(ParamType,...).</summary>
        private static string MethodDocId(MethodInfo method)
        {
            var parameters = method.GetParameters();
            var id = "M:" + method.DeclaringType?.FullName + "." + method.Name;
            if (method.IsGenericMethod) id += "``" + method.GetGenericArguments().Length;
            return parameters.Length == 0 ? id : id + "(" + string.Join(",", parameters.Select(p => DocTypeName(p.ParameterType))) + ")";
        }

        private static string DocTypeName(Type type)
        {
            if (type.IsByRef) return DocTypeName(type.GetElementType()) + "@";
            if (type.IsArray) return DocTypeName(type.GetElementType()) + "[]";
            if (type.IsGenericParameter) return (type.DeclaringMethod is null ? "`" : "``") + type.GenericParameterPosition;
            if (type.IsGenericType)
            {
                var definition = type.GetGenericTypeDefinition().FullName;
                return definition.Substring(0, definition.IndexOf('`')) + "{" + string.Join(",", type.GetGenericArguments().Select(DocTypeName)) + "}";
            }
            return type.FullName?.Replace('+', '.') ?? type.Name;
        }

        private void LoadXmlDocs(Assembly assembly)
        {
            string file;
            try { file = Path.ChangeExtension(assembly.Location, ".xml"); }
            catch (Exception) { return; }
            if (string.IsNullOrEmpty(file) || !File.Exists(file)) return;
            try
            {
                foreach (var member in XDocument.Load(file).Descendants("member"))
                    if (member.Attribute("name")?.Value is { } name)
                        _xmlDocs[name] = member;
            }
            catch (Exception ex)
            {
                _loadFailures.Add($"{Path.GetFileName(file)}: {ex.Message}");
            }
        }

        private MemberDoc XmlDoc(string id)
        {
            if (!_xmlDocs.TryGetValue(id, out var member)) return MemberDoc.Empty;
            return new MemberDoc(
                Text(member.Element("summary")),
                member.Elements("param").Select(p => new ParameterDoc(p.Attribute("name")?.Value ?? "", Text(p))).ToList(),
                Text(member.Element("returns")),
                Text(member.Element("remarks")));
        }

        /// <summary>An element's text on one line; a cref or name reference reads as its last name part.</summary>
        private static string Text(XElement element)
        {
            if (element is null) return "";
            var parts = element.Nodes().Select(n => n switch
            {
                XText text => text.Value,
                XElement { Name.LocalName: "see" or "seealso" or "paramref" or "typeparamref" } reference =>
                    (reference.Attribute("cref") ?? reference.Attribute("name") ?? reference.Attribute("langword"))?.Value.Split('.', ':').Last() ?? reference.Value,
                XElement other => other.Value,
                _ => "",
            });
            return string.Join(" ", string.Concat(parts).Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
        }
    }
}
