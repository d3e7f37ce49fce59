/*
 * Rewrites DAX query text by replacing chosen character ranges while copying the text between them
 * unchanged. GetEvaluateStatements scans default-channel lexer tokens to find each EVALUATE, the
 * character span of its expression and any ORDER BY tokens after it. TransformTopNOrderBy passes
 * those spans to the generic Transform, which wraps each expression in TOPN with the row limit
 * and, when an ORDER BY was captured, its sort keys. Ranges are inclusive start/end character
 * indexes and must be ascending and non-overlapping, because each gap runs from one range's end to
 * the next range's start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Antlr4.Runtime;
using static Dax.Analyzer.Parser.DaxParserHelper;
using static Dax.Analyzer.Parser.DaxParser;

namespace WelriTia.Shared.TextServices
{


    internal static class TextTransformer
    {
        /// <summary>
        /// Builds the result as prefix, transformed range, gap, and so on, ending with the suffix;
        /// for example "abcdef" with range (1,2) and an upper-casing transformation gives
        /// "a"+"BC"+"def".
        /// </summary>
        public static string Transform(
            string original,
            IList<(int start, int end)> targetMap,
            Func<string, string> transformation)
        {
            // Without this early return, targetMap[0] below would throw on an empty map.
            if (targetMap.Count == 0)
                return original;

            var sb = new StringBuilder();
            sb.Append(original.Substring(0, targetMap[0].start));

            for (var i = 0; i < targetMap.Count; i++)
            {
                var (start, end) = targetMap[i];
                sb.Append(transformation(original.Substring(start, end - start + 1)));
                // The last range is followed by the rest of the text; any other range is followed
                // by the gap up to the next start, which is empty when the ranges touch.
                if (i == targetMap.Count - 1)
                    sb.Append(original.Substring(end + 1));
                else
                    sb.Append(original.Substring(end + 1, targetMap[i + 1].start - end - 1));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Works like the overload above, but each item supplies its own range through
        /// charExtractor and is also handed to the transformation.
        /// </summary>
        public static string Transform<T>(
            string original,
            IList<T> targetMap,
            Func<T, (int start, int end)> charExtractor,
            Func<string, T, string> transformation)
        {
            if (targetMap.Count == 0)
                return original;

            var sb = new StringBuilder();
            sb.Append(original.Substring(0, charExtractor(targetMap[0]).start));

            for (var i = 0; i < targetMap.Count; i++)
            {
                var (start, end) = charExtractor(targetMap[i]);
                sb.Append(transformation(original.Substring(start, end - start + 1), targetMap[i]));
                if (i == targetMap.Count - 1)
                    sb.Append(original.Substring(end + 1));
                else
                    sb.Append(original.Substring(end + 1, charExtractor(targetMap[i + 1]).start - end - 1));
            }
            return sb.ToString();
        }

        /// <summary>
        /// ExprFromChar and ExprToChar form an inclusive span; OrderBy holds the tokens from ORDER
        /// up to the next EVALUATE or the end.
        /// </summary>
        public class EvaluateStatement
        {
            public int EvaluateFromChar { get; set; }
            public int ExprFromChar { get; set; }
            public int ExprToChar { get; set; }
            public IList<IToken> OrderBy { get; set; }
        }

        public static IList<EvaluateStatement> GetEvaluateStatements(IEnumerable<IToken> allTokens)
        {
            var evaluates = new List<EvaluateStatement>();
            // Only default-channel tokens are kept, so neighbouring indexes refer to adjacent
            // tokens the parser sees.
            var tokens = allTokens.Where(t => t.Channel == Lexer.DefaultTokenChannel).ToArray();
            EvaluateStatement evaluateStmt = null;
            
            int orderByStart = -1;
            // Stopping one short keeps tokens[i + 1] in range for ExprFromChar.
            for (var i = 0; i < tokens.Length-1; i++)
            {
                // ORDER BY:
                if (tokens[i].Type == ORDER)
                {
                    if (evaluateStmt != null)
                    {
                        // The expression ends at the token just before ORDER.
                        evaluateStmt.ExprToChar = tokens[i - 1].StopIndex;
                    }
                    orderByStart = i;
                    continue;
                }

                // EVALUATE:
                if (tokens[i].Type == EVALUATE)
                {
                    if (evaluateStmt != null)
                    {
                        // With no ORDER BY, the previous expression ends before this EVALUATE;
                        // otherwise its end was already set at ORDER, and the tokens from ORDER up
                        // to here become its OrderBy.
                        if (orderByStart == -1)
                        {
                            evaluateStmt.ExprToChar = tokens[i - 1].StopIndex;
                        }
                        else
                        {
                            var orderByTokens = new Antlr4.Runtime.IToken[i - orderByStart];
                            Array.Copy(tokens, orderByStart, orderByTokens, 0, orderByTokens.Length);
                            evaluateStmt.OrderBy = orderByTokens;

                        }
                    }


                    evaluateStmt = new EvaluateStatement();
                    evaluateStmt.ExprFromChar = tokens[i + 1].StartIndex;
                    evaluateStmt.EvaluateFromChar = tokens[i].StartIndex;
                    evaluates.Add(evaluateStmt);

                    // This reset makes a later ORDER BY belong to the new statement.
                    orderByStart = -1;
                    continue;

                }
            }

            // The final statement either ends at the last token or has an ORDER BY that runs to
            // the end.
            if (evaluateStmt != null && orderByStart == -1)
            {
                evaluateStmt.ExprToChar = tokens.Last().StopIndex;
            }

            if (orderByStart != -1 && evaluateStmt != null)
            {
                var orderByTokens = new Antlr4.Runtime.IToken[tokens.Length - orderByStart];
                Array.Copy(tokens, orderByStart, orderByTokens, 0, orderByTokens.Length);
                evaluateStmt.OrderBy = orderByTokens;
            }

            return evaluates;
        }

        /// <summary>
        /// The ORDER BY "ORDER BY [A], [B]" yields "TOPN(n, TOPN(n, expr,[A],ASC,[B],ASC))"; keys
        /// without a direction get ASC.
        /// </summary>
        public static string TransformTopNOrderBy(string dax, int rowLimit, IList<EvaluateStatement> maps)
        {
            return Transform(dax, maps, m => (m.ExprFromChar, m.ExprToChar), (s, m) => {

                // Fewer than three tokens means at most ORDER and BY, so no sort keys are passed.
                if (m.OrderBy == null || m.OrderBy.Count < 3) return
                        $"TOPN({rowLimit}, {s})";

                var orderBy = "";
                // 0 means no key yet in this comma segment, 1 means a key with no direction, and 2
                // means a token other than a key was copied, so no ASC is added.
                var tokensSinceLastOBD = 0;
                for (var i = 2; i < m.OrderBy.Count; i++)
                {
                    var token = m.OrderBy[i];
                    if (IsMaybeTableRef(token))
                    {
                        // A table reference is copied together with the following token; that
                        // token is visited next with the state at 1, so it is not copied again.
                        if (tokensSinceLastOBD == 0 && i < m.OrderBy.Count - 1)
                        {
                            orderBy += "," + dax.Substring(token.StartIndex, m.OrderBy[i + 1].StopIndex - token.StartIndex + 1);
                            tokensSinceLastOBD = 1;
                        }
                    }
                    else if (token.Type == BRACKETED_IDENTIFIER)
                    {
                        if (tokensSinceLastOBD == 0)
                        {
                            orderBy += "," + dax.Substring(token.StartIndex, token.StopIndex - token.StartIndex + 1);
                            tokensSinceLastOBD = 1;
                        }
                    }
                    else if (token.Type == COMMA)
                    {
                        // A key without a direction gets ASC before the next segment starts.
                        if (tokensSinceLastOBD == 1) orderBy += ",ASC";
                        tokensSinceLastOBD = 0;
                    }
                    else
                    {
                        orderBy += "," + dax.Substring(token.StartIndex, token.StopIndex - token.StartIndex + 1);
                        tokensSinceLastOBD = 2;
                    }
                }
                if (tokensSinceLastOBD == 1) orderBy += ",ASC";

                // The captured sort keys are appended to the inner TOPN's arguments after the
                // expression.
                return $"TOPN({rowLimit}, TOPN({rowLimit}, {s}{orderBy}))";

            });
        }

    }
}
