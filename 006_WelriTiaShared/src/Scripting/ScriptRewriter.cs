using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace WelriTia.Shared.Scripting;

/// <summary>
/// Rewrites script text before it is compiled: adds line numbers to the reporting calls of a
/// script, and turns the saved macros into one compilable module.
/// </summary>
internal class ScriptRewriter
{
    private static readonly HashSet<string> ReportingMethods = ["Output", "Info", "Warning", "Error"];
    private static readonly Regex ReferenceDirective = new(@"^\s*#r\s+""([^""]+)""\s*$", RegexOptions.Multiline);

    /// <summary>
    /// Gives every one-argument call of Output, Info, Warning or Error the (zero-based) line it
    /// stands on as a second argument, so reported messages say where they came from.
    /// </summary>
    public string AddLineNumbers(string script)
    {
        var tree = CSharpSyntaxTree.ParseText(script ?? "", ScriptEngine.ScriptParseOptions);
        return new LineNumberAdder().Visit(tree.GetRoot()).ToFullString();
    }

    private class LineNumberAdder : CSharpSyntaxRewriter
    {
        public override SyntaxNode VisitInvocationExpression(InvocationExpressionSyntax node)
        {
            var line = node.GetLocation().GetLineSpan().StartLinePosition.Line;
            var visited = (InvocationExpressionSyntax)base.VisitInvocationExpression(node);
            if (visited.Expression is IdentifierNameSyntax name && ReportingMethods.Contains(name.Identifier.Text)
                && visited.ArgumentList.Arguments.Count == 1)
            {
                var lineArg = SyntaxFactory.Argument(SyntaxFactory.LiteralExpression(SyntaxKind.NumericLiteralExpression, SyntaxFactory.Literal(line)));
                return visited.WithArgumentList(visited.ArgumentList.AddArguments(lineArg));
            }
            return visited;
        }
    }

    public string RewriteMacros(IEnumerable<MacroJson> macros, out IEnumerable<string> references)
        => RewriteMacros(macros, out references, out _);

    /// <summary>
    /// Builds the macro module: the default usings, one namespace <c>Macro{Id}</c> per macro
    /// holding a class that derives from <see cref="ScriptHost"/>, and the generator that
    /// registers every macro with an <see cref="IMacroActionCreator"/>. The #r directives of the
    /// macros are taken out of their code and returned in <paramref name="references"/>.
    /// </summary>
    public string RewriteMacros(IEnumerable<MacroJson> macros, out IEnumerable<string> references, out IReadOnlyList<RewrittenMacro> rewritten)
    {
        var list = new List<RewrittenMacro>();
        foreach (var macro in macros)
        {
            var macroReferences = new List<string>();
            var execute = ReferenceDirective.Replace(macro.Execute ?? "", m => { macroReferences.Add(m.Groups[1].Value); return ""; });
            var enabled = string.IsNullOrWhiteSpace(macro.Enabled) ? "true" : macro.Enabled;
            var code = $@"namespace Macro{macro.Id}
{{
    public class Macro : WelriTia.Shared.Scripting.ScriptHost
    {{
        public Macro(WelriTia.Shared.Interaction.Selection selected, WelriTia.TOMWrapper.Model model) : base(selected, model) {{ }}
        public bool Enabled() {{ return {enabled}; }}
        public void Execute()
        {{
{execute}
        }}
    }}
}}
";
            list.Add(new RewrittenMacro(macro, code, macroReferences));
        }

        var sb = new StringBuilder();
        foreach (var u in ScriptEngine.DefaultUsings) sb.AppendLine($"using {u};");
        foreach (var r in list) sb.Append(r.Code);
        sb.AppendLine("namespace WelriTia.Shared.Scripting");
        sb.AppendLine("{");
        sb.AppendLine("    public static class __MacroActionsGenerator");
        sb.AppendLine("    {");
        sb.AppendLine("        public static void __GenerateMacroActions(WelriTia.Shared.Scripting.IMacroActionCreator creator)");
        sb.AppendLine("        {");
        foreach (var r in list)
        {
            var m = r.Macro;
            var ns = $"Macro{m.Id}";
            sb.AppendLine($"            creator.CreateMacroItem({m.Id}, {Literal(m.Name)}, (s, m) => new {ns}.Macro(s, m).Enabled(), (s, m) => new {ns}.Macro(s, m).Execute(), (WelriTia.Shared.Interaction.Context){(int)m.ValidContexts}, {Literal(m.Tooltip)});");
        }
        sb.AppendLine("        }");
        sb.AppendLine("    }");
        sb.AppendLine("}");

        rewritten = list;
        references = list.SelectMany(r => r.References).Distinct().ToList();
        return sb.ToString();
    }

    private static string Literal(string value) => value == null ? "null" : SymbolDisplay.FormatLiteral(value, true);
}
