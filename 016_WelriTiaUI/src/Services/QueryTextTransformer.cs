using System;
using System.Collections.Generic;
using System.Linq;
using Antlr4.Runtime;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Parser;
using Dax.Analyzer.Internal;
using WelriTia.Shared.TextServices;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.UI.Services
{
    /// <summary>
    /// One part of a query made from the editor's selections: its DAX, a title for its result tab (the
    /// DEFINE section is titled "&lt;DEFINE_SECTION&gt;") and the characters of the editor text it came
    /// from (the end inclusive).
    /// </summary>
    internal record TransformedQueryPart(string Title, string Dax, int FromChar, int ToChar);

    /// <summary>
    /// The text work of running a DAX query document: its EVALUATE statements and DEFINE section (found by
    /// <see cref="TextTransformer"/> on the editor's tokens), the row limit put around each statement, and
    /// a runnable query made from selected text.
    /// </summary>
    internal static class QueryTextTransformer
    {
        internal const string DefineSectionTitle = "<DEFINE_SECTION>";

        /// <summary>An EVALUATE statement; EvaluateToChar is the last character of its expression or ORDER BY.</summary>
        public class EvaluateStatement : TextTransformer.EvaluateStatement
        {
            public int EvaluateToChar { get; set; }

            /// <summary>Every statement's rows are limited: its expression is wrapped in TOPN.</summary>
            public bool ShouldLimitRows { get; set; } = true;
        }

        /// <summary>The EVALUATE statements of the query and the characters of its DEFINE section (null when it has none).</summary>
        public static (IList<EvaluateStatement> Statements, (int FromChar, int ToChar)? Defines) GetEvaluateStatementsAndDefines(IEnumerable<IToken> tokens)
        {
            var list = tokens.Where(t => t.Type != TokenConstants.EOF).ToList();
            var statements = TextTransformer.GetEvaluateStatements(list).Select(s => new EvaluateStatement
            {
                EvaluateFromChar = s.EvaluateFromChar,
                ExprFromChar = s.ExprFromChar,
                ExprToChar = s.ExprToChar,
                OrderBy = s.OrderBy,
                EvaluateToChar = s.OrderBy?.Count > 0 ? s.OrderBy.Last().StopIndex : s.ExprToChar
            }).ToList<EvaluateStatement>();

            var code = list.Where(t => t.Channel == Lexer.DefaultTokenChannel).ToList();
            var define = code.FirstOrDefault(t => t.Type == DaxParser.DEFINE);
            (int, int)? defines = null;
            if (define != null)
            {
                var end = code.FirstOrDefault(t => t.Type == DaxParser.EVALUATE && t.StartIndex > define.StartIndex);
                defines = (define.StartIndex, end != null ? code[code.IndexOf(end) - 1].StopIndex : code.Last().StopIndex);
            }
            return (statements, defines);
        }

        public static string TransformTopNOrderBy(string dax, int rowLimit, IList<EvaluateStatement> statements)
            => TextTransformer.TransformTopNOrderBy(dax, rowLimit, statements.Cast<TextTransformer.EvaluateStatement>().ToList());

        /// <summary>
        /// A query for the selected text: the document's DEFINE section first (when it has one and it is not
        /// selected itself), then each selection as its own statement: kept as it is when it is an EVALUATE
        /// already, evaluated as a table when it is a table expression, else as a one-row table of its value.
        /// </summary>
        public static IReadOnlyList<TransformedQueryPart> GetQueryFromSelection(string dax, TOM.Model model,
            IList<(int SelectionStart, int SelectionLength)> selections, SemanticEngineFeatures features, DaxLocale locale)
        {
            var parts = new List<TransformedQueryPart>();
            var (_, defines) = GetEvaluateStatementsAndDefines(AstHelper.Tokenize(dax, locale));
            var selected = selections.Where(s => s.SelectionLength > 0).ToList();
            if (defines is var (from, to) && !selected.Any(s => s.SelectionStart <= from && s.SelectionStart + s.SelectionLength > to))
                parts.Add(new TransformedQueryPart(DefineSectionTitle, dax.Substring(from, to - from + 1), from, to));

            foreach (var (start, length) in selected)
            {
                var text = dax.Substring(start, length).Trim();
                var title = text.Split('\n')[0].Trim();
                string query;
                if (text.StartsWith("EVALUATE", StringComparison.OrdinalIgnoreCase))
                    query = text;
                else
                {
                    var analysis = AstHelper.Parse(model, text);
                    query = analysis.SemanticTree?.Result?.IsTable == true ? "EVALUATE " + text : "EVALUATE { " + text + " }";
                }
                parts.Add(new TransformedQueryPart(title, query, start, start + length - 1));
            }
            return parts;
        }
    }
}
