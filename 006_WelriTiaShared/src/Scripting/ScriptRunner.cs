/*
 * Types that carry the results of compiling and safety-checking user scripts. Both analysis
 * results count a script as safe only when it has no #r directive and nothing flagged in their
 * symbol or namespace list. ScriptPolicyMessages turns an analysis into localized refusal text.
 * CompileInfo gathers diagnostics as ScriptError items beside either a script runner or a compiled
 * assembly, and it can carry a refusal that makes ExecuteAsync throw instead of running.
 */
using System.Collections;
using System.Collections.Immutable;
using System.Reflection;
using System.Runtime.ExceptionServices;
using WelriTia.Shared.Localization;
using WelriTia.TOMWrapper;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.Emit;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis.Scripting;

namespace WelriTia.Shared.Scripting
{
    /// <summary>
    /// Carries the outcome of a script's safety analysis: whether it has an
    /// <c>#r</c> directive, and which unsafe symbols it uses.
    /// </summary>
    internal class ScriptAnalysisResult
    {
        public ScriptAnalysisResult(bool hasReferenceDirective = false, IReadOnlySet<string>? unsafeSymbols = null)
        {
            HasReferenceDirective = hasReferenceDirective;
            // A null set becomes an empty one, so IsSafe can read Count directly, and a
            // default-constructed result counts as safe.
            UnsafeSymbols = unsafeSymbols ?? new HashSet<string>();
        }

        public bool HasReferenceDirective { get; }
        public IReadOnlySet<string> UnsafeSymbols { get; }
        public bool IsSafe => !HasReferenceDirective && UnsafeSymbols.Count == 0;
    }

    /// <summary>Result of a quick safety check of a script.</summary>
    internal class QuickScriptSafetyResult
    {
        internal QuickScriptSafetyResult(bool hasReferenceDirective, IReadOnlyList<string>? unsafeNamespaces)
        {
            HasReferenceDirective = hasReferenceDirective;
            // A null list becomes an empty array, for the same reason as in ScriptAnalysisResult.
            UnsafeNamespaces = unsafeNamespaces ?? Array.Empty<string>();
        }

        public bool HasReferenceDirective { get; }
        public IReadOnlyList<string> UnsafeNamespaces { get; }
        public bool IsSafe => !HasReferenceDirective && UnsafeNamespaces.Count == 0;

        public string? GetWarningMessage()
        {
            if (IsSafe) return null;

            var reasons = new List<string>();
            if (HasReferenceDirective) reasons.Add("contains #r reference directives");
            if (UnsafeNamespaces.Count > 0)
                reasons.Add("uses potentially unsafe namespaces: " + string.Join(", ", UnsafeNamespaces));

            // With both reasons present, this produces "This script contains #r reference
            // directives and uses potentially unsafe namespaces: System.IO. Review carefully
            // before running."
            return $"This script {string.Join(" and ", reasons)}. " +
                   "Review carefully before running.";
        }
    }

    internal class ScriptError
    {
        public ScriptError() { }
        public ScriptError(Diagnostic diagnostic)
        {
            var lineSpan = diagnostic.Location.GetLineSpan();

            Line = lineSpan.StartLinePosition.Line;
            Column = lineSpan.StartLinePosition.Character;
            // These are absolute character offsets into the source text, and the end offset is
            // exclusive.
            FromChar = diagnostic.Location.SourceSpan.Start;
            ToChar = diagnostic.Location.SourceSpan.End;

            Message = diagnostic.GetMessage();
            // Only Warning counts as a warning here, so any other severity that reaches this
            // constructor is treated as an error.
            IsWarning = diagnostic.Severity == DiagnosticSeverity.Warning;
            Code = diagnostic.Id;
        }
        public string Code { get; set; }
        public int Line { get; set; }
        public int Column { get; set; }
        public string Message { get; set; }
        public bool IsWarning { get; set; }
        public int FromChar { get; set; }
        public int ToChar { get; set; }

        public override string ToString()
        {
            var type = IsWarning ? "warning" : "error";
            // Any Line of 0 or less prints without a position, which covers the default
            // constructor and diagnostics on the first line.
            if (Line <= 0) return $"{type}: {Message}";
            return $"({Line},{Column}): {type}: {Message}";
        }
    }

    internal class CompileInfo
    {
        /// <summary>
        /// This constructor leaves Runner null, and the one below leaves Assembly null, so only
        /// Execute works on an assembly-based instance and only ExecuteAsync works on a
        /// runner-based one.
        /// </summary>
        internal CompileInfo(Assembly assembly) { Assembly = assembly; }
        internal CompileInfo(ScriptRunner<object>? runner = null)
        {
            Runner = runner;
        }

        public List<ScriptError> Messages { get; } = new List<ScriptError>();

        /// <summary>
        /// Warnings alone never make a compilation count as failed.
        /// </summary>
        public bool HasErrors => Messages.Any(m => !m.IsWarning);

        public ScriptRunner<object>? Runner { get; private set; }
        public Assembly Assembly { get; }

        /// <summary>
        /// The safety analysis of the compiled script (see <see cref="ScriptAnalysisResult"/>).
        /// </summary>
        public ScriptAnalysisResult? AnalysisResult { get; set; }

        /// <summary>
        /// Set when the compilation was refused. <see cref="ExecuteAsync"/> then throws instead of running.
        /// </summary>
        public string? Refusal { get; private set; }

        /// <summary>
        /// Result for a compilation that failed, holding its errors and warnings in <see cref="Messages"/>.
        /// </summary>
        internal static CompileInfo Failed(IEnumerable<Diagnostic> diagnostics)
        {
            var c = new CompileInfo(runner: null);
            // Info and hidden diagnostics are dropped, so Messages holds only errors and warnings.
            c.Messages.AddRange(
                from d in diagnostics
                where d.Severity == DiagnosticSeverity.Error || d.Severity == DiagnosticSeverity.Warning
                select new ScriptError(d));
            return c;
        }

        /// <summary>Result for a compilation that was refused (see <see cref="Refuse"/>).</summary>
        internal static CompileInfo Refused(string refusal)
        {
            var c = new CompileInfo(runner: null);
            c.Refuse(refusal);
            return c;
        }

        /// <summary>
        /// Marks this compilation as refused: no runner, and <see cref="ExecuteAsync"/>
        /// will throw <paramref name="refusal"/> instead of running anything.
        /// </summary>
        internal void Refuse(string refusal)
        {
            Refusal = refusal;
            // The runner is cleared so that a refused compilation keeps nothing that could run.
            Runner = null;
        }

        public async Task ExecuteAsync(Model model, Interaction.Selection selected)
        {
            // The refusal check comes first, so a refused compilation throws here instead of
            // reaching the null runner.
            if (Refusal != null)
                throw new InvalidOperationException(Refusal);

            // The selection and the model are wrapped in a ScriptHost, which is passed as the
            // script's globals object.
            await Runner.Invoke(new ScriptHost(selected, model));
        }

        public void Execute(IMacroActionCreator macroActionCreator)
        {
            // The generated type and method are looked up by name, and the static method is called
            // with a null target. Any exception it throws arrives wrapped in a
            // TargetInvocationException.
            Assembly.GetType("WelriTia.Shared.Scripting.__MacroActionsGenerator").GetMethod("__GenerateMacroActions").Invoke(null, new object[] { macroActionCreator });
        }
    }

    /// <summary>
    /// Pairs a macro id with the refusal text that explains why the macro was blocked.
    /// </summary>
    internal sealed record BlockedMacro(int Id, string Refusal);

    /// <summary>User-facing wording for <see cref="ScriptAnalysisResult"/> policy refusals.</summary>
    internal static class ScriptPolicyMessages
    {
        /// <summary>
        /// The policy name is passed as the first format argument to both localized messages.
        /// </summary>
        internal const string PolicyName = "BlockUnsafeScripts";

        internal static string ForScript(ScriptAnalysisResult analysis) =>
            string.Format(Strings.ScriptBlockedByPolicyMessage, PolicyName, Describe(analysis));

        internal static string ForMacro(ScriptAnalysisResult analysis) =>
            string.Format(Strings.MacroBlockedByPolicyMessage, PolicyName, Describe(analysis));

        private static string Describe(ScriptAnalysisResult analysis)
        {
            // An ordinal sort makes the text independent of set order, so {"System.Net",
            // "System.IO"} becomes "System.IO, System.Net".
            var unsafeSymbols = string.Join(", ", analysis.UnsafeSymbols.OrderBy(ns => ns, StringComparer.Ordinal));
            if (!analysis.HasReferenceDirective) return unsafeSymbols;

            var reference = Strings.ScriptBlockedByPolicyAssemblyReference;
            // With a #r directive and symbols, both go into the combined format, and with #r alone
            // only the reference phrase is returned. Without #r the plain list is returned, which
            // may be empty.
            return unsafeSymbols.Length > 0
                ? string.Format(Strings.ScriptBlockedByPolicyListAndReference, unsafeSymbols, reference)
                : reference;
        }
    }
}
