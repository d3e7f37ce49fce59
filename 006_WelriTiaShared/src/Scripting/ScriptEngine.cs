using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using WelriTia.Shared.Localization;
using WelriTia.Shared.Services;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Scripting;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis.Emit;
using Microsoft.CodeAnalysis.Scripting;
using Microsoft.CodeAnalysis.Scripting.Hosting;
using Microsoft.CodeAnalysis.Text;

namespace WelriTia.Shared.Scripting
{
    internal class ScriptEngine : IScriptEngine
    {
        #region Constants & Statics

        private Microsoft.CodeAnalysis.MetadataReference[] _defaultReferences;

        [System.ComponentModel.Localizable(false)]   // Compiler symbol, not UI text.
        internal const string DynamicSymbol = "dynamic";

        // Macro Actions files are stored in %APPDATA%, together with other user preferences
        private const string MacroActionsFileName = "MacroActions.json";
        private const string MacroActionsErrorLogFileName = "MacroActionsError.log";

        /// <summary>
        /// The policies which apply to the scripts compiled by this engine.
        /// </summary>
        private readonly IPolicies _policies;
        private readonly IPolicyEnforcement? _enforcement;

        /// <summary>
        /// Path to where macro actions will be saved, so as to persist them across instances of TE3.
        /// </summary>
        public static string MacroActionsJsonPath => Path.Combine(PreferencesService.TE3AppDataPath, MacroActionsFileName);
        
        /// <summary>
        /// Path to where macro actions compile error log is written.
        /// </summary>
        public static string MacroActionsErrorLogPath => Path.Combine(PreferencesService.TE3AppDataPath, MacroActionsErrorLogFileName);

        #endregion

        #region Script compilation and execution

        internal static CSharpParseOptions ModuleParseOptions => new CSharpParseOptions(LanguageVersion.Latest, preprocessorSymbols: ScriptConstants.GetPreprocessorSymbols());
        internal static CSharpParseOptions ScriptParseOptions => new CSharpParseOptions(LanguageVersion.Latest, kind: SourceCodeKind.Script, preprocessorSymbols: ScriptConstants.GetPreprocessorSymbols());

        [System.ComponentModel.Localizable(false)]   // Roslyn assembly names.
        internal static ImmutableList<string> DefaultUsings { get; } = ImmutableList.ToImmutableList(new[]
                                                                                                      { "System"
                                                                                                      , "System.Linq"
                                                                                                      , "System.Collections.Generic"
                                                                                                      , "Newtonsoft.Json"
                                                                                                      , "WelriTia"
                                                                                                      , "WelriTia.TOMWrapper"
                                                                                                      , "WelriTia.TOMWrapper.Utils"
                                                                                                      , "WelriTia.SemanticBridge"
                                                                                                      , "WelriTia.SemanticBridge.Platforms.Databricks"
                                                                                                      , "WelriTia.Shared"
                                                                                                      , "WelriTia.Shared.Scripting"
                                                                                                      , "WelriTia.Shared.Interaction"
                                                                                                      // The model's enums by the names the wrapper gives them (TOM's, behind its global aliases).
                                                                                                      , "AggregateFunction = Microsoft.AnalysisServices.Tabular.AggregateFunction"
                                                                                                      , "DataType = Microsoft.AnalysisServices.Tabular.DataType"
                                                                                                      , "ModeType = Microsoft.AnalysisServices.Tabular.ModeType"
                                                                                                      , "RefreshType = Microsoft.AnalysisServices.Tabular.RefreshType"
                                                                                                      , "RelationshipEndCardinality = Microsoft.AnalysisServices.Tabular.RelationshipEndCardinality"
                                                                                                      , "CrossFilteringBehavior = Microsoft.AnalysisServices.Tabular.CrossFilteringBehavior"
                                                                                                      , "ObjectState = Microsoft.AnalysisServices.Tabular.ObjectState"
                                                                                                      , "ExtendedPropertyType = Microsoft.AnalysisServices.Tabular.ExtendedPropertyType" });

        [System.ComponentModel.Localizable(false)]   // Full C# type names, not UI text.
        internal static ImmutableHashSet<string> SafeNamespaces { get; } = ImmutableHashSet.Create(
             "Antlr4.Runtime",
             "Antlr4.Runtime.Atn",
             "Antlr4.Runtime.Dfa",
             "Antlr4.Runtime.Misc",
             "Antlr4.Runtime.Sharpen",
             "Antlr4.Runtime.Tree",
             "Antlr4.Runtime.Tree.Pattern",
             "Antlr4.Runtime.Tree.Xpath",
             "Dax.Analyzer",
             "Dax.Analyzer.Ast",
             "Dax.Analyzer.Ast.Filters",
             "Dax.Analyzer.Ast.Visitor",
             "Dax.Analyzer.Internal",
             "Dax.Analyzer.Parser",
             "Dax.Analyzer.Properties",
             "Dax.Analyzer.Util",
             "Dax.Formatter",
             "Dax.Formatter.AnalysisServices",
             "Dax.Formatter.Client.Http",
             "Dax.Formatter.Models",
             "Dax.Formatter.Security",
             "Dax.Formatter.Serialization",
             "Dax.Metadata",
             "Dax.Metadata.JsonConverters",
             "Dax.Model.Extractor",
             "Dax.Model.Extractor.Data",
             "Dax.Tokenizer",
             "Dax.ViewVpaExport",
             "Dax.Vpax",
             "Dax.Vpax.Obfuscator",
             "Dax.Vpax.Obfuscator.Common",
             "Dax.Vpax.Tools",
             "DaxLib.Packaging",
             "DaxLib.Packaging.Converters",
             "SydeLor",
             "SydeLor.Commands",
             "SydeLor.Configuration",
             "SydeLor.Contracts",
             "SydeLor.Designer",
             "SydeLor.Features",
             "SydeLor.Features.AutoBrace",
             "SydeLor.Features.AutoComplete",
             "SydeLor.Features.Calltips",
             "SydeLor.Features.Formatting",
             "SydeLor.Features.Refactoring",
             "SydeLor.PopupControl",
             "SydeLor.Properties",
             "SydeLor.Utilities",
             "M.Analyzer",
             "M.Analyzer.Antlr",
             "M.Analyzer.DictionaryUtils",
             "M.Analyzer.Utils",
             "MEditor",
             "MEditor.EditorHelpers",
             "MEditor.EditorHelpers.Interfaces",
             "MEditor.Util",
             "Newtonsoft.Json",
             "Newtonsoft.Json.Bson",
             "Newtonsoft.Json.Converters",
             "Newtonsoft.Json.Linq",
             "Newtonsoft.Json.Linq.JsonPath",
             "Newtonsoft.Json.Schema",
             "Newtonsoft.Json.Serialization",
             "Newtonsoft.Json.Utilities",
             "NuGet.Versioning",
             "ScintillaNET",
             "System",
             "System.Buffers",
             "System.Buffers.Binary",
             "System.Buffers.Text",
             "System.Collections",
             "System.Collections.Concurrent",
             "System.Collections.Frozen",
             "System.Collections.Generic",
             "System.Collections.Immutable",
             "System.Collections.ObjectModel",
             "System.Collections.Specialized",
             "System.Globalization",
             "System.Linq",
             "System.Numerics",
             "System.Numerics.Hashing",
             "System.Runtime.Versioning",
             "System.Security",
             "System.Security.Cryptography",
             "System.Security.Cryptography.Asn1",
             "System.Security.Cryptography.Asn1.Pkcs12",
             "System.Security.Cryptography.Asn1.Pkcs7",
             "System.Security.Cryptography.Pkcs",
             "System.Security.Cryptography.X509Certificates",
             "System.Security.Cryptography.X509Certificates.Asn1",
             "System.Security.Cryptography.Xml",
             "System.Text",
             "System.Text.Encodings.Web",
             "System.Text.Json",
             "System.Text.Json.Nodes",
             "System.Text.Json.Schema",
             "System.Text.Json.Serialization",
             "System.Text.Json.Serialization.Metadata",
             "System.Text.RegularExpressions",
             "System.Text.RegularExpressions.Generated",
             "System.Text.RegularExpressions.Symbolic",
             "System.Text.Unicode",
             "System.Timers",
             "System.Xml",
             "WelriTia.Shared",
             "WelriTia.Shared.BPA",
             "WelriTia.Shared.Extensions",
             "WelriTia.Shared.Infrastructure",
             "WelriTia.Shared.Infrastructure.Fabric",
             "WelriTia.Shared.Infrastructure.Fabric.Datahub",
             "WelriTia.Shared.Infrastructure.Fabric.Models",
             "WelriTia.Shared.Infrastructure.Fabric.Transformers",
             "WelriTia.Shared.Interaction",
             "WelriTia.Shared.Localization",
             "WelriTia.Shared.Models",
             "WelriTia.Shared.Scripting",
             "WelriTia.Shared.Serialization",
             "WelriTia.Shared.Services",
             "WelriTia.Shared.Services.Connectivity",
             "WelriTia.Shared.Services.Connectivity.Databricks",
             "WelriTia.Shared.Services.Connectivity.Dataflows",
             "WelriTia.Shared.Services.Connectivity.Fabric",
             "WelriTia.Shared.Services.Connectivity.Models",
             "WelriTia.Shared.Services.Connectivity.Odbc",
             "WelriTia.Shared.Services.Connectivity.OleDb",
             "WelriTia.Shared.Services.Connectivity.Oracle",
             "WelriTia.Shared.Services.Connectivity.Snowflake",
             "WelriTia.Shared.Services.Connectivity.Sql",
             "WelriTia.Shared.Services.DaxOptimizer",
             "WelriTia.Shared.Services.Logging",
             "WelriTia.Shared.Services.TableImport",
             "WelriTia.Shared.Services.VbFormatStrings",
             "WelriTia.Shared.Services.VertiPaqAnalyzer",
             "WelriTia.Shared.Snapshot",
             "WelriTia.Shared.TextServices",
             "WelriTia.Shared.ViewModels",
             "WelriTia.Shared.ViewModels.DaxOptimizer",
             "WelriTia.TOMWrapper",
             "WelriTia.TOMWrapper.Linguistics",
             "WelriTia.TOMWrapper.PowerBI",
             "WelriTia.TOMWrapper.Serialization",
             "WelriTia.TOMWrapper.Tests",
             "WelriTia.TOMWrapper.Undo",
             "WelriTia.TOMWrapper.Utils",
             "WelriTia.Utils",
             "WelriTia.Utils.Serialization");

        /// <summary>
        /// These are types which are either unsafe in themselves, or which can be to build code which accesses unsafe members.
        /// </summary>
        [System.ComponentModel.Localizable(false)]   // Full C# type names, not UI text.
        internal static ImmutableHashSet<string> UnsafeTypes { get; } = ImmutableHashSet.Create(
            "Newtonsoft.Json.TypeNameHandling",
            "System.Activator",
            "System.AppDomain",
            "System.Environment",
            "System.Security.Cryptography.X509Certificates.X509Store",
            "System.Xml.XmlTextReader",
            "System.Xml.XmlTextWriter",
            "System.Xml.XmlUrlResolver"
        );

        /// <summary>
        /// These are members which can be used to build unsafe code. Their base types are not considered unsafe.
        /// </summary>
        [System.ComponentModel.Localizable(false)]   // Full C# member names, not UI text.
        internal static ImmutableHashSet<string> UnsafeMembers { get; } = ImmutableHashSet.Create(
            // Members which access files or load external types:
            "System.Type.GetType",
            "System.Type.GetTypeFromProgID",
            "System.Type.GetTypeFromCLSID",
            "System.Type.ReflectionOnlyGetType",
            "System.Type.InvokeMember",
            "System.Delegate.DynamicInvoke",
            "System.Delegate.CreateDelegate",
            "System.Xml.XmlDocument.Load",
            "System.Xml.XmlDocument.Save",
            "System.Xml.XmlReader.Create",
            "System.Xml.XmlWriter.Create",

            // Methods that access files or execute external commands:
            "WelriTia.Shared.Scripting.ScriptHost.SaveFile",
            "WelriTia.Shared.Scripting.ScriptHost.ExecuteCommand",
            "WelriTia.Shared.Scripting.ScriptBpa.ExportCsv"
        );

        /// <summary>
        /// These members are only considered unsafe when the accessed symbol is static.
        /// </summary>
        [System.ComponentModel.Localizable(false)]   // Full C# member names, not UI text.
        private static ImmutableHashSet<string> StaticOnlyUnsafeMembers { get; } = ImmutableHashSet.Create("System.Type.GetType");

        /// <summary>
        /// These are members which can be accessed without making a script refuse to run, if only
        /// unsafe scripts are blocked
        /// </summary>
        [System.ComponentModel.Localizable(false)]   // Full C# member name, not UI text.
        internal static ImmutableHashSet<string> SafeMembers { get; } = ImmutableHashSet.Create(
            "System.Reflection.MemberInfo.Name"
        );

        /// <summary>
        /// Examines a script for suspicious usings or "#r" load directives WITHOUT compiling it.
        /// A using is reported when it names an unsafe type, or a namespace which is neither safelisted nor
        /// underneath a safelisted namespace.
        /// </summary>
        public static QuickScriptSafetyResult QuickAnalyzeScriptSafety(string script)
        {
            // Nothing to analyze in an empty script
            if (string.IsNullOrWhiteSpace(script))
                return new QuickScriptSafetyResult(false, System.Array.Empty<string>());

            // Multiline makes ^ match at the start of every line, not only the start of the
            // script.
            const RegexOptions mlRx = RegexOptions.Multiline;

            // Only the directive-shaped lines match, so ordinary code can't trip this
            bool uncheckedRefs = System.Text.RegularExpressions.Regex.IsMatch(script, @"^\s*#r\s+", mlRx);

            var violations = new List<string>();

            // Only "using Name;" and "using static Name;" lines are matched; the group captures
            // the dotted name.
            foreach(System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(script, @"^\s*using\s+(?:static\s+)?([A-Za-z_][A-Za-z0-9_\.]*)\s*;", mlRx))
            {
                string ns = m.Groups[1].Value;

                // A using of a whole unsafe type (e.g. using static System.Activator;) is itself the unsafe surface
                if(UnsafeTypes.Contains(ns)) { if(!violations.Contains(ns)) violations.Add(ns); continue; }

                if(SafeNamespaces.Contains(ns)) continue;

                // Consider anything underneath a safelisted namespace to likewise be safe
                bool safe = false;
                var parts = ns.Split('.');
                string acc = "";
                foreach(var p in parts)
                {
                    // Each leading prefix of the name is tried in turn, so one safelisted ancestor
                    // is enough. For "Newtonsoft.Json.Foo" the checks are "Newtonsoft" (not
                    // listed), then "Newtonsoft.Json" (listed), and the loop stops there.
                    acc = acc == "" ? p : acc + "." + p;
                    if(SafeNamespaces.Contains(acc)) { safe = true; break; }
                }
                if(safe) continue;

                if(!violations.Contains(ns)) violations.Add(ns);
            }

            // Reference directives are reported separately, so the result can flag them with no
            // using violations.
            return new QuickScriptSafetyResult(uncheckedRefs, violations);
        }

        /// <summary>
        /// Checks the syntax of a script and attempts to precompile it into a delegate.
        /// <paramref name="analyzeSafety"/> returns a <see cref="ScriptAnalysisResult"/> which must be checked before executing the script. Analysis is forced
        /// on while unsafe scripts are blocked by policy, in which case a script which cannot be vetted is refused.
        /// </summary>
        public CompileInfo CompileScript(string script, bool analyzeSafety)
        {
            // Scripts are refused outright when the licence policy blocks them
            if (ScriptsRequireEnterpriseLicence)
                return CompileInfo.Refused(EnterpriseLicenceRefusal);

            ScriptRewriter rewriter = new ScriptRewriter();
            // Analysis is forced while the policy blocks unsafe scripts, whatever the caller
            // passed, so the refusal check below always has a result to look at after a successful
            // compile.
            var analyze = analyzeSafety || UnsafeScriptsBlocked;
            // The rewritten text, not the raw script, is what gets compiled and analysed, so
            // reported positions refer to the rewritten form.
            var info = InternalCompileScript(rewriter.AddLineNumbers(script), analyze);

            // A refusal happens only when an analysis result is present and reports the script
            // unsafe; a script that failed to compile returns with its error messages instead.
            if (UnsafeScriptsBlocked && info.AnalysisResult is { IsSafe: false } analysis)
                info.Refuse(ScriptPolicyMessages.ForScript(analysis));

            return info;
        }

        /// <summary>
        /// Compiles all defined macros into a single compilation unit, asynchronously.
        /// Any diagnostic messages returned from the macro module are stored in <see cref="MacroErrors"/> and written to
        /// the macro actions error log. See <see cref="AddMacroActions"/>
        /// </summary>
        public async Task CompileMacroActionsAsync(IEnumerable<MacroJson> macros)
        {
            // A null or empty list returns before anything is set, so MacroActionsCompileTime
            // keeps -1 and AddMacroActions keeps its previous value.
            if (macros == null || !macros.Any()) return;

            var sw = new System.Diagnostics.Stopwatch();
            sw.Start();

            (var info, var compiledModule) = await Task.Run(() => CompileMacroModule(macros.ToList())).ConfigureAwait(false);

            // Only errors count; warnings alone leave the macros usable.
            MacroCompilationFailed = info.HasErrors;
            
            if (MacroCompilationFailed)
            {
                Console.WriteLine("Could not compile Macro Actions.");
                // Each line reads like "(12,5) error: message".
                MacroErrors = info.Messages.Select(e => $"({e.Line},{e.Column}) {(e.IsWarning ? "warning" : "error")}: {e.Message}").ToList();
                MacroErrors.ForEach(Console.WriteLine);
                // A log write failure is only printed; the compile outcome stays as set above.
                try
                {
                    // Log compilation errors
                    File.WriteAllLines(MacroActionsErrorLogPath, MacroErrors.Concat(new[] { compiledModule }));
                }
                catch(Exception ex)
                {
                    Console.WriteLine($"Failed to write to file [{MacroActionsErrorLogPath}] {ex}");
                }
            }
            else
            {
                // Set only on success; after a failure this keeps any earlier value, which starts
                // as null.
                AddMacroActions = m => info.Execute(m);
            }

            sw.Stop();
            // The elapsed time includes the background compile and any error logging.
            MacroActionsCompileTime = sw.ElapsedMilliseconds;
        }

        /// <summary>
        /// Milliseconds it took to compile the macros
        /// </summary>
        public long MacroActionsCompileTime { get; private set; } = -1;

        /// <summary>
        /// Indicates whether the macro module failed compilation
        /// </summary>
        public bool MacroCompilationFailed { get; private set; }

        /// <summary>
        /// Messages (if any) which were generated on macro compilation
        /// </summary>
        public List<string> MacroErrors { get; private set; } = new List<string>();

        /// <summary>
        /// Macros excluded from the compilation unit by a policy (licence, or unsafe code in the macro with unsafe scripts blocked),
        /// so the remaining macros could still be defined. Always empty with the default permissive policies.
        /// </summary>
        public IReadOnlyList<BlockedMacro> BlockedMacros { get; private set; } = [];

        /// <summary>
        /// If <see cref="MacroCompilationFailed"/> is false, sets up and executes the macros defined in the compiled module.
        /// </summary>
        public Action<IMacroActionCreator> AddMacroActions { get; private set; }

        private static Assembly RuntimeBinderAssembly => typeof(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo).Assembly;

        /// <summary>
        /// References to all loaded (non-dynamic) assemblies and the runtime binder, created once.
        /// </summary>
        private MetadataReference[] GetDefaultReferences()
        {
            // Built on first use from the assemblies loaded at that moment; assemblies loaded
            // later are not added to the cached array.
            if (_defaultReferences == null)
            {
                // The runtime binder is appended so code using dynamic compiles even if it isn't
                // loaded yet; Distinct drops it again when it already is. Assemblies with no file
                // location, such as ones loaded from a byte array, are skipped because a reference
                // needs a path.
                _defaultReferences = AppDomain.CurrentDomain.GetAssemblies()
                    .Append(RuntimeBinderAssembly)
                    .Where(a => !a.IsDynamic)
                    .Select(a => a.Location)
                    .Where(l => !string.IsNullOrEmpty(l))
                    .Distinct()
                    .Select(l => MetadataReference.CreateFromFile(l))
                    .ToArray();
            }
            return _defaultReferences;
        }

        /// <summary>
        /// No enforcement object is given, so the licence gate is never on for an engine built this
        /// way.
        /// </summary>
        public ScriptEngine() : this(Policies.None) { }

        public ScriptEngine(IPolicies policies, IPolicyEnforcement? enforcement = null)
        {
            _policies = policies;
            _enforcement = enforcement;
        }

        /// <summary>
        /// Whether scripts (macros included) are refused because an unlicensed policy blocks them.
        /// </summary>
        private bool ScriptsRequireEnterpriseLicence => _enforcement?.ScriptsBlockedByUnlicensedPolicy == true;

        /// <summary>
        /// Whether unsafe scripts are blocked by policy.
        /// <para>
        /// Re-read on every compile rather than snapshotted in the constructor. Every compile is analysed too, if unsafe
        /// scripts are blocked, regardless of the analyzeSafety argument.
        /// </para>
        /// </summary>
        private bool UnsafeScriptsBlocked => _policies.BlockUnsafeScripts;

        /// <summary>
        /// The message a script gets when the licence gate (see <see cref="ScriptsRequireEnterpriseLicence"/>) refuses it.
        /// </summary>
        private static string EnterpriseLicenceRefusal => Strings.ScriptPoliciesRequireEnterpriseEdition;

        /// <summary>
        /// Compiles the macro module, applying the policy. Returns the diagnostics plus the C#
        /// source which was compiled, so this can be included in the error log file.
        /// </summary>
        private (CompileInfo info, string source) CompileMacroModule(List<MacroJson> macros)
        {
            // Reset first so a recompile never reports macros blocked by an earlier run.
            BlockedMacros = [];
            var rewriter = new ScriptRewriter();

            // The code holds every macro; each entry of rewritten pairs one macro with its own
            // code and references, which per-macro blocking relies on.
            string code = rewriter.RewriteMacros(macros, out var unsafeNamespaces, out var rewritten);

            // Under the licence gate every macro is withheld, but an empty module is still
            // compiled so the normal success path runs and AddMacroActions is set.
            if (ScriptsRequireEnterpriseLicence)
            {
                // Every macro is withheld, with the licence refusal as its reason
                BlockedMacros = rewritten
                    .Select(r => new BlockedMacro(r.Macro.Id, EnterpriseLicenceRefusal))
                    .ToList();

                // Still build an (otherwise empty) macro module
                var locked = rewriter.RewriteMacros([], out var lockedUnsafe);
                return (InternalCompileModule(locked, lockedUnsafe), code);
            }

            // Without the blocking policy there is no per-macro analysis, and BlockedMacros stays
            // empty.
            if (!UnsafeScriptsBlocked)
                return (InternalCompileModule(code, unsafeNamespaces), code);

            // The compilation is created but not emitted, so diagnostics and the semantic model
            // are available before any macro code is loaded.
            var module = CreateMacroModule(code, unsafeNamespaces);
            var diagnostics = module.GetDiagnostics();

            // A module which fails to compile at all withholds its macros as a whole
            if (diagnostics.Any(d => d.Severity == DiagnosticSeverity.Error))
                return (CompileInfo.Failed(diagnostics), code);

            var blocked = FindBlockedMacros(rewritten, module);
            BlockedMacros = blocked;

            // Nothing blocked, so the compilation already built is emitted without rebuilding.
            if (blocked.Count == 0)
                return (EmitMacroModule(module), code);

            // Filtering by id removes every macro sharing a blocked id.
            var blockedIds = new HashSet<int>(blocked.Select(b => b.Id));
            // References are recomputed from the remaining macros only, and the rebuilt source is
            // returned so the error log matches what was compiled.
            var rebuilt = rewriter.RewriteMacros(macros.Where(m => !blockedIds.Contains(m.Id)), out var safeNamespaces);
            return (InternalCompileModule(rebuilt, safeNamespaces), rebuilt);
        }

        /// <summary>
        /// Determines which macros, if any, are blocked by the policy. A macro is blocked if any of the symbols it uses
        /// is unsafe - an unsafe type or member, dynamic, or outside the safe namespaces - or if it loads references.
        /// A macro whose code is not a single namespace of its own is blocked outright, since it cannot be attributed.
        /// </summary>
        private List<BlockedMacro> FindBlockedMacros(IReadOnlyList<RewrittenMacro> rewritten, CSharpCompilation compilation)
        {
            var blocked = new List<BlockedMacro>();
            // Single throws unless the compilation has exactly one tree; CreateMacroModule always
            // builds it from one.
            var tree = compilation.SyntaxTrees.Single();
            var model = compilation.GetSemanticModel(tree);

            // Every namespace declaration in the module, grouped by its declared name
            var namespacesByName = tree.GetRoot().DescendantNodes().OfType<BaseNamespaceDeclarationSyntax>()
                .ToLookup(n => n.Name.ToString());

            foreach (var r in rewritten)
            {
                // Each macro is expected in its own namespace, named after the macro's id
                string ownNamespace = $"Macro{r.Macro.Id}";
                var namespaces = namespacesByName[ownNamespace].ToList();
                // Two conditions: the module must declare the macro's namespace exactly once, and
                // the macro's own code must be nothing but that namespace. Otherwise part of the
                // macro would fall outside the scope analysed below.
                if (namespaces.Count != 1 || !IsSingleNamespace(r.Code, ownNamespace))
                {
                    var analysis = new ScriptAnalysisResult(false, new HashSet<string> { Strings.ScriptBlockedByPolicyCodeOutsideMacro });
                    blocked.Add(new BlockedMacro(r.Macro.Id, ScriptPolicyMessages.ForMacro(analysis)));
                    continue;
                }

                // The macro's own namespace is not counted as unsafe
                var unsafeSymbols = AnalyzeScript(model, namespaces[0]).UnsafeSymbols
                    .Where(ns => ns != ownNamespace).ToHashSet();

                // References the macro loads are counted like "#r" directives in the analysis
                // result.
                var analysis2 = new ScriptAnalysisResult(r.References.Count > 0, unsafeSymbols);
                if (!analysis2.IsSafe)
                    blocked.Add(new BlockedMacro(r.Macro.Id, ScriptPolicyMessages.ForMacro(analysis2)));
            }

            return blocked;
        }

        /// <summary>
        /// A macro's code is a single namespace declaration with no usings, externs or attributes.
        /// </summary>
        private static bool IsSingleNamespace(string code, string namespaceName)
        {
            // Parsed on its own with the module options, so preprocessor symbols match those of
            // the full module.
            var root = CSharpSyntaxTree.ParseText(code, ModuleParseOptions).GetCompilationUnitRoot();
            // Rejects anything besides the one namespace, e.g. a macro whose code also carries a
            // using or an assembly attribute at file level.
            return root.Externs.Count == 0 && root.Usings.Count == 0 && root.AttributeLists.Count == 0
                && root.Members.Count == 1 && root.Members[0] is BaseNamespaceDeclarationSyntax n
                && n.Name.ToString() == namespaceName;
        }

        /// <summary>
        /// Compiles the code into a module containing all macros.
        /// The compilation unit is emitted into an in-memory assembly, which is then loaded.
        /// </summary>
        private CompileInfo InternalCompileModule(string code, IEnumerable<string> references)
            => EmitMacroModule(CreateMacroModule(code, references));

        /// <summary>
        /// Creates - but doesn't emit or execute - the CSharpCompilation of a macro module, referencing the default
        /// assemblies and any assemblies referenced by the macros.
        /// </summary>
        private CSharpCompilation CreateMacroModule(string code, IEnumerable<string> references)
        {
            var syntaxTree = CSharpSyntaxTree.ParseText(code, ModuleParseOptions);
            // Wrapping the default resolver lets assemblies needed by the referenced ones be
            // resolved as well.
            var resolver = new TransitiveMetadataReferenceResolver(ScriptMetadataResolver.Default);
            // A single reference may resolve to several files, hence SelectMany.
            var extraReferences = references
                .SelectMany(r => resolver.ResolveReference(r, null, MetadataReferenceProperties.Assembly))
                .ToList();

            // One syntax tree compiled as a library without an assembly name; references passed in
            // are added on top of the cached defaults.
            return CSharpCompilation.Create(null, new[] { syntaxTree },
                GetDefaultReferences().Concat(extraReferences),
                new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary,
                    optimizationLevel: OptimizationLevel.Debug,
                    concurrentBuild: true,
                    metadataReferenceResolver: resolver,
                    xmlReferenceResolver: null,
                    sourceReferenceResolver: null));
        }

        private static CompileInfo EmitMacroModule(CSharpCompilation compilation)
        {
            using var ms = new MemoryStream();
            var emitResult = compilation.Emit(ms);

            if (!emitResult.Success)
                return CompileInfo.Failed(emitResult.Diagnostics);

            ms.Seek(0, SeekOrigin.Begin);
            // Loaded from bytes, so the assembly has no file location and is left out of the
            // default references built later.
            return new CompileInfo(Assembly.Load(ms.ToArray()));
        }

        /// <summary>
        /// Compiles a script into a delegate. Returns the delegate or any errors in the result.
        /// </summary>
        private CompileInfo InternalCompileScript(string code, bool analyzeSafety)
        {
            // Scripts use the plain GAC-aware resolver, not the transitive one used for macro
            // modules.
            var refResolver = new GacMetadataReferenceResolver(ScriptMetadataResolver.Default);
            // The model, engine and bridge assemblies and the runtime binder are referenced
            // explicitly, and the default usings are imported so scripts need not declare them.
            var scriptOptions = ScriptConstants.WithParseOptions(ScriptOptions.Default
                .AddReferences(typeof(WelriTia.TOMWrapper.Model).Assembly, typeof(ScriptEngine).Assembly, typeof(WelriTia.SemanticBridge.SemanticBridgeService).Assembly, RuntimeBinderAssembly)
                .WithMetadataResolver(refResolver)
                .AddImports(DefaultUsings.Where(u => !u.Contains('=')))
                .WithEmitDebugInformation(true), ScriptParseOptions);

            try
            {
                // ScriptHost is the globals type, so names in the script resolve against a
                // ScriptHost instance. Imports can't be aliases: those come from a submission before the script.
                var script = CSharpScript.Create(string.Concat(DefaultUsings.Where(u => u.Contains('=')).Select(u => $"using {u};")), scriptOptions, typeof(ScriptHost))
                    .ContinueWith(code, scriptOptions);

                // Creating the delegate compiles the script and throws CompilationErrorException
                // on errors, which is caught below.
                var result = new CompileInfo(script.CreateDelegate());

                // Safety is only analysed after the script compiled, since analysis needs a
                // semantic model of valid code.
                if(analyzeSafety)
                {
                    // If no exception was thrown, analyze the script for potentially malicious code using additional SemanticModel checks
                    var compilation = script.GetCompilation();
                    var tree = compilation.SyntaxTrees.FirstOrDefault();
                    if(tree != null)
                    {
                        // retrieve SemanticModel from compilation
                        var model = compilation.GetSemanticModel(tree);

                        // Analyze the script
                        result.AnalysisResult = AnalyzeScript(model);
                    }
                }

                return result;
            }
            catch(Exception ex)
            {
                // A non-compile exception yields a result with no delegate and a message without
                // line or column.
                var info = new CompileInfo((ScriptRunner<object>)null);

                if(ex is CompilationErrorException cex) return CompileInfo.Failed(cex.Diagnostics);
                else info.Messages.Add(new ScriptError() { Message = ex.Message });

                return info;
            }
        }

        /// <summary>
        /// Analyzes a script. Returns details of any syntax that could potentially run "dangerous" code.
        /// </summary>
        public ScriptAnalysisResult AnalyzeScript(SemanticModel model) => AnalyzeScript(model, model.SyntaxTree.GetRoot());
        public ScriptAnalysisResult AnalyzeScript(SemanticModel model, SyntaxNode scope)
        {
            // Get all descendant nodes
            var nodes = scope.DescendantNodesAndSelf().ToList();
            // "#r" lines live in the leading trivia of the next node, so directives are found by
            // scanning trivia, not nodes.
            var usesReferenceDirectives = nodes.Any(node => node.HasLeadingTrivia
                                             && node.GetLeadingTrivia().Any(SyntaxKind.ReferenceDirectiveTrivia)
            );

            // Check for any variable references of the dynamic type
            var unsafeSymbols = new HashSet<string>();
            // Any expression typed as dynamic records the single marker symbol, since a dynamic
            // call cannot be resolved to a member here.
            if(nodes.OfType<ExpressionSyntax>().Any(e => model.GetTypeInfo(e).Type?.TypeKind == TypeKind.Dynamic))
                unsafeSymbols.Add(DynamicSymbol);

            // Check for any simple identifiers (these match any variable or member accesses not qualified by a type)
            foreach(var id in nodes.OfType<IdentifierNameSyntax>())
            {
                var symbol = model.GetSymbolInfo(id).Symbol;
                // Unresolved identifiers, symbols in the global namespace and the namespace parts
                // of qualified names are not checked.
                if(symbol?.ContainingNamespace is not null && !symbol.ContainingNamespace.IsGlobalNamespace && symbol.Kind != SymbolKind.Namespace)
                {
                    // Check for suspicious method calls
                    string signature = symbol.ContainingType is null || symbol is INamedTypeSymbol ? null : $"{symbol.ContainingType.ToDisplayString()}.{symbol.Name}";
                    if(signature != null && UnsafeMembers.Contains(signature))
                    {
                        // An instance member with a static-only signature is not reported here and
                        // falls through to the type and namespace checks below.
                        if(!StaticOnlyUnsafeMembers.Contains(signature) || symbol.IsStatic)
                        {
                            unsafeSymbols.Add(signature);
                            continue;
                        }
                    }
                    
                    // For a type identifier this is the type itself, for a member its containing
                    // type, so any member of an unsafe type is caught. A call such as
                    // Environment.Exit reports "System.Environment".
                    var type = symbol as INamedTypeSymbol ?? symbol.ContainingType;
                    var typeName = type?.ToDisplayString();
                    if(typeName is not null && UnsafeTypes.Contains(typeName))
                    {
                        // Check for "dangerous" types like TypeNameHandling etc.
                        unsafeSymbols.Add(typeName);
                        continue;
                    }
                    else if(signature is not null && SafeMembers.Contains(signature))
                    {
                        continue; // Is a safe member
                    }

                    // Check if there are any symbols outside of safe namespaces
                    var ns = symbol.ContainingNamespace.ToDisplayString();
                    if(!SafeNamespaces.Contains(ns))
                    {
                        unsafeSymbols.Add(ns);
                    }
                }
            }

            return new ScriptAnalysisResult(usesReferenceDirectives, unsafeSymbols);
        }

        private string GetUsing(IEnumerable<string> usingStatements)
        {
            var sb = new StringBuilder();
            foreach(var usingStatement in usingStatements)
                sb.AppendLine(string.Format("using {0};", usingStatement));

            return sb.ToString();
        }

        /// <summary>
        /// This metadata resolver is needed to ensure all referenced assemblies are included in "transitive mode", meaning
        /// all references which are used by the referenced assembly are also included.
        /// </summary>
        private class TransitiveMetadataReferenceResolver : GacMetadataReferenceResolver
        {
            public TransitiveMetadataReferenceResolver(MetadataReferenceResolver referenceResolver) : base(referenceResolver) { }

            public override PortableExecutableReference ResolveMissingAssembly(MetadataReference definition, AssemblyIdentity referenceIdentity)
            {
                // Resolve via the inner resolver
                var reference = ReferenceResolver.ResolveMissingAssembly(definition, referenceIdentity);
                // Null tells the compiler the assembly could not be found.
                if (reference == null) return null;

                // Create a new metadata reference from the resolved file
                return MetadataReference.CreateFromFile(reference.FilePath);
            }
        }

        /// <summary>
        /// This resolver wraps the passed reference resolver, but adds handling of GAC assemblies when resolving references of
        /// the form "assemblyname" or "assemblyname, [arguments]".
        /// </summary>
        private class GacMetadataReferenceResolver : MetadataReferenceResolver
        {
            public GacMetadataReferenceResolver(MetadataReferenceResolver referenceResolver)
            {
                ReferenceResolver = referenceResolver;
            }

            protected MetadataReferenceResolver ReferenceResolver { get; }

            /// <summary>
            /// Returning true makes the compiler ask this resolver for assemblies that referenced
            /// assemblies depend on.
            /// </summary>
            public override bool ResolveMissingAssemblies => true;

            public override PortableExecutableReference ResolveMissingAssembly(MetadataReference definition, AssemblyIdentity referenceIdentity)
            {
                return ReferenceResolver.ResolveMissingAssembly(definition, referenceIdentity);
            }

            public override bool Equals(object other)
            {
                return ReferenceResolver.Equals(other);
            }

            public override int GetHashCode()
            {
                return ReferenceResolver.GetHashCode();
            }

            [System.ComponentModel.Localizable(false)]   // PE reference name: a path, or "name, v=..; c=..; pt=..".
            public override ImmutableArray<PortableExecutableReference> ResolveReference(string reference, string baseFilePath, MetadataReferenceProperties properties)
            {
                // Office interop libraries are referenced with their interop types embedded:
                var properties2 = reference.Contains("microsoft.office.interop", StringComparison.OrdinalIgnoreCase) ? new MetadataReferenceProperties(MetadataImageKind.Assembly, embedInteropTypes: true) : properties;

                // Resolve as usual, which should find the assembly in the GAC directly, if present
                var result = ReferenceResolver.ResolveReference(reference, baseFilePath, properties2);

                // IsDefaultOrEmpty also covers a default array, which Length alone would throw on.
                if (result.IsDefaultOrEmpty)
                {
                    // The assembly was not found. Try to resolve it via the GAC resolver, which takes name, version, etc.
                    var gacResult = GacFileResolver.GetAssemblyPath(reference);
                    // A found path is resolved again through the inner resolver with the same
                    // properties.
                    if (gacResult != null) result = ReferenceResolver.ResolveReference(gacResult, baseFilePath, properties2);
                }

                return result;
            }
        }
        #endregion
    }
}
