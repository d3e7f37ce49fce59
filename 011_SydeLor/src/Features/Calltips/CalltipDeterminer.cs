/*
 * Works out what an editor calltip should show for a cursor position in a lexed DAX token list.
 * GetCalltip scans backward from the cursor for the nearest unclosed bracket that follows a
 * function token. It collects the first token of each argument on both sides of the cursor and
 * passes a CalltipRequest to GetCalltipInfo. GetCalltipInfoInternal then picks a builder by the
 * function's token type: a fixed-parameter layout, a repeating last parameter, repeating pairs, or
 * metadata parameter groups. Each builder returns a CalltipInfo with a syntax line, an inclusive
 * highlight range in it, a description and sometimes alternative layouts; null means no calltip.
 */
using Dax.Analyzer.Parser;
using Dax.Analyzer.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SydeLor.Features.Calltips
{
    public class CalltipDeterminer
    {
        /// <summary>
        /// Used by GetSimpleCalltip when an argument index is given for a function whose Parameters
        /// array is empty.
        /// </summary>
        static readonly string NoParams = "This function does not take any parameters.";
        /// <summary>
        /// Filled with the parameter count and a plural suffix: a count of 1 reads "more than 1
        /// parameter.", and a count of 2 reads "more than 2 parameters.".
        /// </summary>
        static readonly string TooManyParams = "This function does not take more than {0} parameter{1}.";

        /// <summary>
        /// Given a position and full list of tokens, returns the info to be displayed in the editor's calltip display.
        /// </summary>
        /// <param name="tokens">The full list of tokens. This would typically be all text in the active document, but the provided list should include a few preceding lines if the calltip should be closer to the position than the end of that range.</param>
        /// <param name="position">The position of the text cursor in the editor window.</param>
        /// <param name="parametersOnly">If true, the calltip will not include the function description, but only information about the current parameter.</param>
        /// <returns></returns>
        public static CalltipInfo GetCalltip(IReadOnlyList<Antlr4.Runtime.IToken> tokens, int position, bool parametersOnly)
        {
            int playhead = tokens.GetTextTokenIndexNear(position);
            // A negative result whose bitwise complement reaches or passes the end of the list
            // puts the position past the last token, so the last token is used; any other negative
            // result leads to the null return below.
            if (~playhead >= tokens.Count)
            {
                playhead = tokens.Count - 1;
            }

            if (playhead < 0)
            {
                return null;
            }

            // tleft is the token at the cursor; tright is the first non-ignored token after it,
            // used to tell whether a keyword function token is followed by an opening parenthesis.
            var tleft = tokens[playhead];
            Antlr4.Runtime.IToken tright = null;
            for (int i = playhead + 1; i < tokens.Count; i++)
            {
                if (!tokens[i].IsIgnored())
                {
                    tright = tokens[i];
                    break;
                }
            }

            // With parametersOnly set, this shortcut is skipped and the code falls through to the
            // argument scan, which is how GetAllCalltip finds an enclosing call instead of getting
            // its own function back.
            if (tleft.IsFunction() && (!tleft.IsKeyword() || tright?.Type == DaxLexer.OPEN_PAREN))
            {
                // The user just typed the function name of a non-grouping function or a keyword function call. Just return the function's info.
                if (!parametersOnly)
                {
                    return GetCalltipInfo(
                        new CalltipRequest(tokens, tleft));
                }
            }

            // Find the most recent function call in scope that isn't closed
            int parenDepth = 0;
            // Example: for "SUM ( a , b" with the cursor after b, the scan meets b, then the comma
            // (adds b, numCommas 1), then a, then "(" (adds a); Lb returns SUM, so the request
            // gets SUM, the arguments a and b, and 1 comma.
            int tokenIndex = playhead;
            int fnTokenIndex = -1;
            // Counts depth-zero commas left of the cursor; the count is handed to CalltipRequest
            // with the function token.
            int numCommas = 0;
            // Holds the first token of each argument; the backward scan adds them right to left,
            // so they are sorted by StartIndex before use.
            var paramTokens = new List<Antlr4.Runtime.IToken>();
            while (tokenIndex >= 0)
            {
                var t = tokens[tokenIndex];
                if (t.IsIgnored() || t.StartIndex >= position)
                {
                    // Skip ignored tokens and tokens at or after the cursor position
                    tokenIndex--;
                    continue;
                }

                if (t.Type == DaxLexer.COMMA)
                {
                    // Only depth-zero commas separate arguments of the call being searched for;
                    // commas inside brackets closed to the right of them are ignored.
                    if (parenDepth == 0)
                    {
                        if (fnTokenIndex == -1)
                        {
                            fnTokenIndex = tokenIndex + 1;
                        }
                        // tright is reused to hold the token that starts this argument; when
                        // GetNext yields a token with TokenIndex -1, the comma itself stands in so
                        // the argument still has an entry.
                        tright = t.GetNext(tokens);
                        if (tright.TokenIndex == -1) tright = t;
                        paramTokens.Add(tright);
                        numCommas++;
                    }
                }
                else if (t.Type == DaxLexer.CLOSE_PAREN ||
                         t.Type == DaxLexer.CLOSE_SQ)
                {
                    // Scanning leftward, a closing bracket, round or square, opens a nested level
                    // that must be matched by an opening bracket before commas count again.
                    parenDepth++;
                }
                else if (t.Type == DaxLexer.OPEN_PAREN ||
                         t.Type == DaxLexer.OPEN_SQ)
                {
                    // An unmatched opening bracket may start the call; the token after it begins
                    // the first argument.
                    if (parenDepth == 0)
                    {
                        paramTokens.Add(t.GetNext(tokens));
                        if (fnTokenIndex == -1)
                        {
                            fnTokenIndex = tokenIndex + 1;
                        }
                        // Lb with delta 1 returns the nearest non-ignored token before the
                        // bracket. If it is not a function, the bracket is passed over with depth
                        // still zero and the scan goes on leftward, keeping the arguments and
                        // commas gathered so far.
                        var tleftmost = Lb(tokens, tokenIndex, 1, out int fnIndex);
                        if (tleftmost.IsFunction())
                        {
                            // Adds the arguments right of the cursor so the request sees the whole
                            // list, then restores left-to-right order.
                            AddParamsOnRight(playhead, tokens, ref paramTokens);
                            paramTokens.Sort((t1, t2) => t1.StartIndex.CompareTo(t2.StartIndex));
                            return GetCalltipInfo(
                                new CalltipRequest(tokens, tleftmost, paramTokens, numCommas));
                        }
                    }
                    else
                    {
                        parenDepth--;
                    }
                }

                tokenIndex--;
            }

            // Reached when the scan passes index 0 without finding an unclosed bracket preceded by
            // a function.
            return null;
        }

        /// <summary>
        /// Walks forward from the cursor's token and appends the token after each depth-zero comma
        /// to parameterTokens. Only round parentheses change depth here. It stops at the first
        /// unmatched ")", or at the end of the list if the call is never closed. A comma that is
        /// the last token adds nothing, because no token follows it.
        /// </summary>
        private static void AddParamsOnRight(int tokenIndex, IReadOnlyList<Antlr4.Runtime.IToken> tokens, ref List<Antlr4.Runtime.IToken> parameterTokens)
        {
            int newCommas = 0;
            for (int i = tokenIndex, depth = 0; i < tokens.Count; i++)
            {
                switch (tokens[i].Type)
                {
                    case DaxLexer.COMMA:
                        if (depth == 0)
                        {
                            if (i < tokens.Count - 1)
                            {
                                parameterTokens.Add(tokens[i].GetNext(tokens));
                            }
                            newCommas++;
                        }
                        break;
                    case DaxLexer.CLOSE_PAREN:
                        if (depth == 0)
                        {
                            return; // We're closing the current function, which means we're done.
                        }
                        depth--;
                        break;
                    case DaxLexer.OPEN_PAREN:
                        depth++;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the token that lies the given number of non-ignored tokens to the left of the given position.
        /// </summary>
        /// <returns></returns>
        static Antlr4.Runtime.IToken Lb(IReadOnlyList<Antlr4.Runtime.IToken> tokens, int pos, int delta, out int functionTokenIndex)
        {
            // With delta 0, the token at pos itself is returned.
            if (delta == 0)
            {
                functionTokenIndex = pos;
                return tokens[pos];
            }

            // Stops after delta non-ignored tokens or at index 0; the token at index 0 is returned
            // even if it is ignored or fewer than delta were found. Example: tokens [SUM, space,
            // "("], pos 2, delta 1 step to 1 (ignored), then to 0 (SUM), giving SUM and
            // functionTokenIndex 0.
            while (delta > 0 && pos > 0)
            {
                pos--; // Because we always start with an open parenthesis at pos, and we don't want to consider that one.
                if (!tokens[pos].IsIgnored())
                {
                    delta--;
                }
            }
            functionTokenIndex = pos;
            return pos >= 0 ? tokens[pos] : tokens[tokens.Count - 1];
        }

        /// <summary>
        /// Returns a simple calltip based on the line of syntax specified for the token
        /// </summary>
        /// <param name="paramIndex">-1 will highlight the function name, otherwise the specific parameter is highlighted.</param>
        static CalltipInfo GetSimpleCalltip(FunctionMetadata function, int paramIndex)
        {
            var ci = new CalltipInfo();
            ci.Function = function;
            ci.ParameterIndex = paramIndex;
            var sh = GetSyntaxHighlightSimple(function, paramIndex);
            ci.Syntax = sh.Syntax;

            // A negative index highlights the function name, characters 0 to Name.Length-1
            // inclusive, and shows the function description.
            if (paramIndex < 0)
            {
                ci.Description = function.Description;
                ci.HighlightFrom = 0;
                ci.HighlightUntil = ci.Function.Name.Length - 1;
            }
            else if (paramIndex < function.Parameters.Length)
            {
                // An index within Parameters takes its range from GetSyntaxHighlightSimple and the
                // parameter's own description.
                ci.Parameter = function.Parameters[paramIndex];

                ci.Description = ci.Parameter.Description;
                ci.HighlightFrom = sh.HighlightFrom;
                ci.HighlightUntil = sh.HighlightTo;
            }
            else
            {
                // Past the last parameter, the range 0..-1 highlights nothing, and the description
                // states the limit.
                ci.HighlightFrom = 0;
                ci.HighlightUntil = -1;
                ci.Description = function.Parameters.Length == 0 ?
                    NoParams :
                    string.Format(TooManyParams,
                        function.Parameters.Length,
                        function.Parameters.Length == 1 ? "" : "s");
            }
            return ci;
        }

        /// <summary>
        /// Used for ALLNOBLANKROW and similar functions.
        /// </summary>
        static CalltipInfo GetAllCalltip(FunctionMetadata function, CalltipRequest request)
        {
            var paramIndex = request.CurrentParamIndex;
            if ((function.Token == DaxLexer.ALL || function.Token == DaxLexer.ALLSELECTED || function.Token == DaxLexer.REMOVEFILTERS) && paramIndex <= 0)
            {
                // Restarts GetCalltip at this function token's own start. Tokens from there on are
                // skipped, so the enclosing call is found, and parametersOnly true keeps the
                // function-name shortcut from returning this function itself.
                var innerParams = GetCalltip(request.Tokens, request.FunctionToken.StartIndex, true);
                // True only when the enclosing call is CALCULATE or CALCULATETABLE and this
                // function sits in one of its arguments after the first.
                var isNested = innerParams != null && (innerParams.FunctionToken == DaxLexer.CALCULATE || innerParams.FunctionToken == DaxLexer.CALCULATETABLE) && innerParams.ParameterIndex > 0;
                // Ranges are inclusive offsets into the syntax strings below, where "NAME ( " is
                // Name.Length + 3 characters long. For ALL (name length 3), the second range is
                // 6..10, covering "Table" in "ALL ( Table )", and the third is 6..12, covering
                // "Column1".
                var firstParamHighlight = (0, function.Name.Length - 1);
                var secondParamHighlight = (function.Name.Length + 3, function.Name.Length + 7);
                var restParamHighlight = (function.Name.Length + 3, function.Name.Length + 9);
                // Two forms are offered, a table form and a column-list form; index -1 highlights
                // the name and shows the function description, and index 0 highlights the first
                // argument.
                var ci = new CalltipInfo(function, function.Name + " ( Table )", paramIndex, paramIndex == -1 ? function.Description : function.Parameters[0].Description, paramIndex == -1 ? firstParamHighlight : secondParamHighlight);
                ci.AddAlternative(function.Name + " ( Column1 , [Column2] , ... )", paramIndex == -1 ? firstParamHighlight : restParamHighlight, paramIndex == -1 ? function.Description : function.Parameters[0].Description);

                if (isNested)
                {
                    // In that nested position, a third form with no arguments is added with its
                    // own description, which differs for ALLSELECTED.
                    ci.AddAlternative(function.Name + " ( )", firstParamHighlight, new ParameterMetadata { Description = function.Token == DaxLexer.ALLSELECTED ? "Removes all filters from the filter context, restoring the last shadow filter context." : "Removes all filters from the filter context." });
                }

                return ci;
            }
            // ALLNOBLANKROW at every index, and the other three past their first argument, use the
            // repeating-last-parameter layout.
            return GetCalltipTailRepeatable(function, paramIndex);
        }

        /// <summary>
        /// Used for DATATABLE.
        /// </summary>
        static CalltipInfo GetDataTableCalltip(FunctionMetadata function, CalltipRequest request)
        {
            // The first two arguments use the fixed layout; from index 2 on, group 0 repeats,
            // counted from index 0.
            if (request.CurrentParamIndex <= 1)
            {
                return GetSimpleCalltip(function, request.CurrentParamIndex);
            }

            var ci = GetCalltipUsingParameterGroups(function, 0, request.CurrentParamIndex, 0);
            // On an even index with nothing after the cursor, the group 1 layout is offered as an
            // alternative starting at the current index.
            if (request.CurrentParamIndex % 2 == 0 && request.RemainingParams == 0)
            {
                ci.AddAlternativeUsingParameterGroups(1, request.CurrentParamIndex, 0);
            }

            // ParameterTokens holds one start token per argument in order, so this is the index of
            // the first argument starting with OPEN_SQ. From there on, group 1 is returned with
            // that index as its base and 0 as its first index, so the highlighted slot depends on
            // where the group began, not on the current index.
            int secondGroupParamStart = request.ParameterTokens.FirstIndexOf(t => t.Type == DaxLexer.OPEN_SQ);
            if (secondGroupParamStart >= 0 && request.CurrentParamIndex >= secondGroupParamStart)
            {
                return GetCalltipUsingParameterGroups(function, 1, secondGroupParamStart, 0);
            }

            return ci;
        }

        /// <summary>
        /// Argument 0 uses the fixed layout. Later arguments are group 1 entries counted from index
        /// 1, or group 2 entries counted from the first STRING argument once one appears at or
        /// before the cursor. Example: with arguments T, C1, "x", e and the cursor in e, the
        /// current index is 3 and the first STRING is at 2, so the offset is 1.
        /// </summary>
        static CalltipInfo GetSummarizeGroupByCalltip(FunctionMetadata function, CalltipRequest request)
        {
            if (request.CurrentParamIndex <= 0)
            {
                return GetSimpleCalltip(function, request.CurrentParamIndex);
            }

            var firstAddParamIndex = request.CurrentParamIndex;
            bool isStartWithNew = request.ParameterTokens[firstAddParamIndex].Type == DaxLexer.STRING;
            int firstNewGroupStart = request.ParameterTokens.FirstIndexOf(t => t.Type == DaxLexer.STRING);

            if (isStartWithNew || (firstNewGroupStart >= 0 && firstNewGroupStart < request.CurrentParamIndex))
            {
                // Group 1 is hidden in the syntax when the first STRING is argument 1, because no
                // group 1 argument precedes it.
                return GetCalltipUsingParameterGroups(function, 2, request.CurrentParamIndex, firstNewGroupStart, firstNewGroupStart == 1 ? new int[] { 1 } : null);
            }

            var ci = GetCalltipUsingParameterGroups(function, 1, request.CurrentParamIndex, 1);

            // Only when no argument follows the cursor is the group 2 layout offered, starting at
            // the current index, with group 1 hidden if this is argument 1.
            if (isStartWithNew || request.RemainingParams == 0)
            {
                ci.AddAlternativeUsingParameterGroups(2, request.CurrentParamIndex, request.CurrentParamIndex, firstAddParamIndex == 1 ? new int[] { 1 } : null, isStartWithNew);
            }

            return ci;
        }

        static CalltipInfo GetRollupAddIsSubtotalCalltip(FunctionMetadata function, CalltipRequest request)
        {
            if (request.CurrentParamIndex == -1)
            {
                return GetSimpleCalltip(function, request.CurrentParamIndex);
            }

            // Each argument start, other than a closing parenthesis, is classed as 2 for a STRING,
            // 1 for a column reference and 0 for anything else.
            var grp = request.ParameterTokens
                .Where(t => t.Type != DaxLexer.CLOSE_PAREN)
                .Select(t => t.Type == DaxLexer.STRING ? 2 : (IsColumnRef(t, request.Tokens) ? 1 : 0)).ToArray();
            // At argument 0, the group 1 layout with group 0 hidden comes first, and the group 0
            // layout is the alternative.
            if (request.CurrentParamIndex == 0)
            {
                var firstCalltip = GetCalltipUsingParameterGroups(function, 1, 0, 0, new int[] { 0 });
                firstCalltip.AddAlternativeUsingParameterGroups(0, 0, 0);
                return firstCalltip;
            }
            else if (request.CurrentParamIndex - 1 >= grp.Length)
            {
                return null;
            }

            // expr is true when argument 0 is neither a STRING nor a column reference; it adds one
            // to both the base and first indexes and keeps group 0 shown.
            bool expr = grp[0] == 0;
            // Number of column references among the arguments before the current one.
            int startParamIndex = grp.Take(request.CurrentParamIndex).Count(p => p == 1);
            // After an argument of class 0, base minus first index is startParamIndex*3; after a
            // column reference it is (startParamIndex-1)*3+1. The slot is that offset modulo the
            // group's parameter count.
            if (grp[request.CurrentParamIndex - 1] == 0)
            {
                return GetCalltipUsingParameterGroups(function, 1, startParamIndex * 3 + (expr ? 1 : 0), expr ? 1 : 0, expr ? null : new int[] { 0 });
            }
            else if (grp[request.CurrentParamIndex - 1] == 1)
            {
                return GetCalltipUsingParameterGroups(function, 1, (startParamIndex - 1) * 3 + (expr ? 2 : 1), expr ? 1 : 0, expr ? null : new int[] { 0 });
            }
            else if (grp[request.CurrentParamIndex - 1] == 2)
            {
                // After a STRING, the main layout drops optional parameters and uses offset
                // startParamIndex*2, while the alternative keeps them and uses offset
                // (startParamIndex-1)*3+2. Example: grp [1, 2] at index 2 gives expr false and
                // startParamIndex 1, so both offsets are 2, with group 0 hidden.
                var secondIsSubtotalCalltip = GetCalltipUsingParameterGroups(function, 1, startParamIndex * 2 + (expr ? 1 : 0), expr ? 1 : 0, expr ? null : new int[] { 0 }, true);
                secondIsSubtotalCalltip.AddAlternativeUsingParameterGroups(1, (startParamIndex - 1) * 3 + (expr ? 3 : 2), expr ? 1 : 0, expr ? null : new int[] { 0 });
                return secondIsSubtotalCalltip;
            }

            return null;
        }

        static CalltipInfo GetSummarizeColumnsGroupByCalltip(FunctionMetadata function, CalltipRequest request)
        {
            if (request.CurrentParamIndex == -1)
            {
                return GetSimpleCalltip(function, request.CurrentParamIndex);
            }

            // Argument starts that are not full column references mark where group 1 begins; a
            // missing boundary becomes int.MaxValue, so the comparisons below always place the
            // current index before it.
            int firstExtArgIndex = request.ParameterTokens.FirstIndexOf(t => !t.IsFullColumnRef(request.Tokens) && t.Type != DaxLexer.CLOSE_PAREN);
            if (firstExtArgIndex == -1)
            {
                firstExtArgIndex = int.MaxValue;
            }

            // The first STRING argument marks where group 2 begins.
            int firstNewGroupStart = request.ParameterTokens.FirstIndexOf(t => t.Type == DaxLexer.STRING);
            if (firstNewGroupStart == -1)
            {
                firstNewGroupStart = int.MaxValue;
            }

            int currentParamIndex = request.CurrentParamIndex;
            if (currentParamIndex < firstExtArgIndex && currentParamIndex < firstNewGroupStart)
            {
                // Inside group 0
                var ci = GetCalltipUsingParameterGroups(function, 0, request.CurrentParamIndex, 0);
                // Alternatives are added only when nothing follows the cursor.
                if (request.RemainingParams > 0)
                {
                    return ci;
                }

                ci.AddAlternativeUsingParameterGroups(1, request.CurrentParamIndex, request.CurrentParamIndex);
                // This alternative hides group 1, starting group 2 right at the current index.
                ci.AddAlternativeUsingParameterGroups(2, request.CurrentParamIndex, request.CurrentParamIndex, new int[] { 1 });
                return ci;
            }
            else if (currentParamIndex >= firstExtArgIndex && currentParamIndex < firstNewGroupStart)
            {
                // Inside group 1
                var ci = GetCalltipUsingParameterGroups(function, 1, request.CurrentParamIndex, firstExtArgIndex);
                if (request.RemainingParams > 0)
                {
                    return ci;
                }

                ci.AddAlternativeUsingParameterGroups(2, request.CurrentParamIndex, request.CurrentParamIndex);
                // At the boundary argument itself, the group 0 layout is also offered.
                if (currentParamIndex == firstExtArgIndex)
                {
                    ci.AddAlternativeUsingParameterGroups(0, request.CurrentParamIndex, 0);
                }
                return ci;
            }
            else if (currentParamIndex >= firstNewGroupStart)
            {
                // Inside group 2
                var ci = GetCalltipUsingParameterGroups(function, 2, request.CurrentParamIndex, firstNewGroupStart, firstExtArgIndex > firstNewGroupStart 
                    ? new int[] { 1 } :
                    (firstNewGroupStart == 0 ? new int[] { 0, 1 } : null));
                if (request.RemainingParams > 0)
                {
                    return ci;
                }

                // Only at the first STRING argument is the group 1 layout offered as an
                // alternative.
                if (currentParamIndex == firstNewGroupStart)
                {
                    ci.AddAlternativeUsingParameterGroups(1, request.CurrentParamIndex, firstNewGroupStart);
                }

                return ci;
            }

            return null;
        }

        /// <summary>
        /// Used for ISONORAFTER and ALTERNATE. Index -1 shows the fixed layout with the name
        /// highlighted, and every argument index maps into repeating group 0 counted from index 0.
        /// </summary>
        static CalltipInfo GetCalltipIsOnOrAfter(FunctionMetadata function, CalltipRequest request)
        {
            if (request.CurrentParamIndex == -1)
            {
                return GetSimpleCalltip(function, request.CurrentParamIndex);
            }
            return GetCalltipUsingParameterGroups(function, 0, request.CurrentParamIndex, 0);
        }

        /// <summary>
        /// True for a CNAME or BRACKET token whose immediately following token is a COLUMN_REF;
        /// ignored tokens are not skipped. TokenIndex is used as a position in tokens, and false is
        /// returned when no next token exists.
        /// </summary>
        static bool IsColumnRef(Antlr4.Runtime.IToken token, IReadOnlyList<Antlr4.Runtime.IToken> tokens)
        {
            if ((token.Type == DaxLexer.CNAME || token.Type == DaxLexer.BRACKET))
            {
                return tokens.Count > token.TokenIndex + 1 ?
                    tokens[token.TokenIndex + 1].Type == DaxLexer.COLUMN_REF :
                    false;
            }

            return false;
        }

        /// <summary>
        /// Builds one syntax line from every parameter group not in skipGroups. The highlighted
        /// group's parameters are numbered by repetition, and highlight is set to the inclusive
        /// span of its current slot.
        /// </summary>
        internal static string GetSyntaxUsingParameterGroups(FunctionMetadata function, int groupIndex, int baseParameterIndex, int firstGroupParamIndex, int[] skipGroups, bool skipOptional, out (int from, int to) highlight)
        {
            highlight = (0, 0);

            var pgs = function.ParameterGroups;
            var ps = skipOptional ? pgs[groupIndex].Parameters.Where(p => !p.Optional).ToArray() : pgs[groupIndex].Parameters;
            // The offset of baseParameterIndex from firstGroupParamIndex gives the slot and the
            // one-based repetition. Example: two parameters, base 5, first 1 give offset 4, slot 0
            // and repetition 3, so the slot prints as its name followed by 3. A group left empty
            // by the optional filter makes this division throw.
            int currentParam = (baseParameterIndex - firstGroupParamIndex) % ps.Length;
            int repeatParamN = (baseParameterIndex - firstGroupParamIndex) / ps.Length + 1;
            string syntax = function.Name + " ( ";
            bool first = true;
            for (int g = 0; g < pgs.Count; g++)
            {
                if (skipGroups != null && skipGroups.Contains(g))
                {
                    continue;
                }

                // For a repetition past the first, an ellipsis marks the earlier ones, placed only
                // before the first of a run of repeatable groups; first decides whether it opens
                // the list or follows earlier text.
                if (pgs[g].Repeatable && repeatParamN > 1)
                {
                    if (g == 0 || !pgs[g - 1].Repeatable)
                    {
                        syntax += first ? "... , " : " , ...";
                    }
                }

                // Optional parameters are dropped only from the highlighted group, so the slot
                // numbering matches ps as filtered above.
                ps = skipOptional && groupIndex == g
                    ? pgs[g].Parameters.Where(p => !p.Optional).ToArray()
                    : pgs[g].Parameters;
                for (int p = 0; p < ps.Length; p++)
                {
                    bool paramOptional = pgs[g].Optional || ps[p].Optional;
                    if (!first)
                    {
                        syntax += " , ";
                    }
                    first = false;
                    // Other groups print plain names, bracketed when the group or parameter is
                    // optional, with no numbering or highlight.
                    if (g != groupIndex)
                    {
                        syntax += paramOptional ? "[" + ps[p].Name + "]" : ps[p].Name;
                        continue;
                    }

                    if (p == currentParam)
                    {
                        // highlight stays (0, 0) when the highlighted group is in skipGroups.
                        highlight.from = syntax.Length;
                    }

                    if (pgs[g].Repeatable)
                    {
                        syntax += paramOptional
                            ? $"[{ps[p].Name}{repeatParamN}]"
                            : $"{ps[p].Name}{repeatParamN}";
                    }
                    else
                    {
                        syntax += paramOptional ? "[" + ps[p].Name + "]" : ps[p].Name;
                    }

                    if (p == currentParam)
                    {
                        highlight.to = syntax.Length - 1;
                    }
                }

                // Every repeatable group ends with an ellipsis for further repetitions.
                if (pgs[g].Repeatable)
                {
                    syntax += " , ...";
                }
            }

            syntax += ")";
            return syntax;
        }

        /// <summary>
        /// Arguments 0 to 2 use the fixed layout; from index 3, group 1 repeats, counted from index
        /// 3.
        /// </summary>
        private static CalltipInfo GetCalltipConcatenatex(FunctionMetadata function, CalltipRequest request)
        {
            return request.CurrentParamIndex <= 2
                ? GetSimpleCalltip(function, request.CurrentParamIndex)
                : GetCalltipUsingParameterGroups(function, 1, request.CurrentParamIndex, 3);
        }

        /// <summary>
        /// Builds a CalltipInfo for one slot of a parameter group: the offset of baseParameterIndex
        /// from firstGroupParamIndex, modulo the group's parameter count, picks the parameter whose
        /// description is shown. A base below the first index can yield a negative slot, and the
        /// array access then throws.
        /// </summary>
        static CalltipInfo GetCalltipUsingParameterGroups(FunctionMetadata function, int groupIndex, int baseParameterIndex, int firstGroupParamIndex, int[] skipGroups = null, bool skipOptional = false)
        {
            var ci = new CalltipInfo 
            { 
                Function = function, 
                ParameterIndex = baseParameterIndex 
            };
            var pgs = function.ParameterGroups;
            var ps = skipOptional ? pgs[groupIndex].Parameters.Where(p => !p.Optional).ToArray() : pgs[groupIndex].Parameters;

            int currentParam = (baseParameterIndex - firstGroupParamIndex) % ps.Length;
            ci.Parameter = ps[currentParam];
            ci.Description = ci.Parameter.Description;

            (int from, int to) hl;
            ci.Syntax = GetSyntaxUsingParameterGroups(function, groupIndex, baseParameterIndex, firstGroupParamIndex, skipGroups, skipOptional, out hl);
            (ci.HighlightFrom, ci.HighlightUntil) = hl;

            return ci;
        }

        /// <summary>
        /// Wraps GetCalltipInfoInternal; a null result is passed through unchanged.
        /// </summary>
        static CalltipInfo GetCalltipInfo(CalltipRequest request)
        {
            var result = GetCalltipInfoInternal(request);
            if (result != null)
            {
                // Copy the relevant data from the request into the returned CalltipInfo.
                result.ParameterTokens = request.ParameterTokens.OrderBy(t => t.TokenIndex).ToList();
                result.FunctionTokenIndex = request.FunctionToken.TokenIndex;
                result.FunctionTokenPosition = request.FunctionToken.StartIndex;
            }

            return result;
        }

        /// <summary>
        /// Dispatches on the function token's type, and the order matters. The special cases before
        /// the HasRepeatableParameters check apply whatever the metadata says, while the lists
        /// after it are reached only for functions with repeatable parameters. A function missing
        /// from DaxMetadata.Functions, or a repeatable one in none of the lists, gets null.
        /// </summary>
        private static CalltipInfo GetCalltipInfoInternal(CalltipRequest request)
        {
            var functionToken = request.FunctionToken.Type;
            int paramIndex = request.CurrentParamIndex;
            int remainingParams = request.RemainingParams;
            if (!DaxMetadata.Functions.TryGetValue(functionToken, out FunctionMetadata function))
            {
                return null;
            }

            if (functionToken == DaxLexer.DATATABLE)
            {
                return GetDataTableCalltip(function, request);
            }

            if ((functionToken == DaxLexer.CLOSINGBALANCEYEAR) ||
                (functionToken == DaxLexer.OPENINGBALANCEYEAR) ||
                (functionToken == DaxLexer.TOTALYTD))
            {
                var basicCalltip = GetSimpleCalltip(function, paramIndex);
                // For these three functions, when the third argument is the last one typed, an
                // alternative is added through AddAlternative(2, 3).
                if (paramIndex == 2 && remainingParams == 0)
                {
                    basicCalltip.AddAlternative(2, 3);
                }
                return basicCalltip;
            }

            if (functionToken == DaxLexer.GROUPBY || functionToken == DaxLexer.SUMMARIZE)
            {
                return GetSummarizeGroupByCalltip(function, request);
            }

            if (functionToken == DaxLexer.SUMMARIZECOLUMNS)
            {
                return GetSummarizeColumnsGroupByCalltip(function, request);
            }

            if (functionToken == DaxLexer.ROLLUPADDISSUBTOTAL)
            {
                return GetRollupAddIsSubtotalCalltip(function, request);
            }

            if (functionToken == DaxLexer.ALL || functionToken == DaxLexer.ALLNOBLANKROW || functionToken == DaxLexer.ALLSELECTED || functionToken == DaxLexer.REMOVEFILTERS)
            {
                return GetAllCalltip(function, request);
            }

            if (!function.HasRepeatableParameters)
            {
                return GetSimpleCalltip(function, paramIndex);
            }

            if (functionToken == DaxLexer.CONCATENATEX)
            {
                return GetCalltipConcatenatex(function, request);
            }

            if (functionToken == DaxLexer.ALLEXCEPT ||
                functionToken == DaxLexer.CALCULATE ||
                functionToken == DaxLexer.CALCULATETABLE ||
                functionToken == DaxLexer.COALESCE ||
                functionToken == DaxLexer.COMBINEVALUES ||
                functionToken == DaxLexer.CONTAINSROW ||
                functionToken == DaxLexer.CROSSJOIN ||
                functionToken == DaxLexer.ISSELECTEDMEASURE ||
                functionToken == DaxLexer.ROLLUP ||
                functionToken == DaxLexer.ROLLUPGROUP ||
                functionToken == DaxLexer.TREATAS ||
                functionToken == DaxLexer.UNION
            )
            {
                return GetCalltipTailRepeatable(function, paramIndex);
            }

            if (functionToken == DaxLexer.ADDCOLUMNS ||
                functionToken == DaxLexer.CONTAINS ||
                functionToken == DaxLexer.LOOKUPVALUE ||
                functionToken == DaxLexer.ROW ||
                functionToken == DaxLexer.SELECTCOLUMNS ||
                functionToken == DaxLexer.SWITCH ||
                functionToken == DaxLexer.TOPN ||
                functionToken == DaxLexer.TOPNPERLEVEL)
            {
                return GetCalltipDoubleTailRepeatable(function, paramIndex, remainingParams);
            }

            if (functionToken == DaxLexer.ISONORAFTER || functionToken == DaxLexer.ALTERNATE)
            {
                return GetCalltipIsOnOrAfter(function, request);
            }

            return null;
        }

        /// <summary>
        /// Result of GetSyntaxHighlightSimple; HighlightTo is inclusive, and both bounds stay 0
        /// when no parameter is highlighted.
        /// </summary>
        struct SyntaxHighlight
        {
            public string Syntax;
            public int HighlightFrom;
            public int HighlightTo;
        }

        /// <summary>
        /// Each name is followed by a space and names are joined by ", ", so HighlightTo is Length
        /// - 2 to drop that space. Example: parameters a and optional b with index 1 give "F ( a ,
        /// [b] )" and range 8..10, covering "[b]".
        /// </summary>
        private static SyntaxHighlight GetSyntaxHighlightSimple(FunctionMetadata function, int highlightParamIndex)
        {
            var result = new SyntaxHighlight();
            var parameters = function.Parameters;
            int numParams = parameters.Length;
            string syntax = function.Name + " ( ";
            for (int j = 0; j < numParams; j++)
            {
                var p = parameters[j];
                if (j > 0)
                {
                    syntax += ", ";
                }

                if (j == highlightParamIndex)
                {
                    result.HighlightFrom = syntax.Length;
                }

                syntax += p.Optional ? "[" + p.Name + "] " : p.Name + " ";

                if (j == highlightParamIndex)
                {
                    result.HighlightTo = syntax.Length - 2;
                }
            }

            syntax += ")";

            result.Syntax = syntax;
            return result;
        }

        /// <summary>
        /// Lays out the parameters with the last one repeating as far as the highlighted index
        /// needs; index -1 keeps the name highlighted and the function description. Example:
        /// parameters A and optional B with index 3 give "F ( A , [B1] , [B2] , [B3] , ...)" with
        /// [B3] highlighted.
        /// </summary>
        static CalltipInfo GetCalltipTailRepeatable(FunctionMetadata function, int highlightParamIndex)
        {
            var ci = new CalltipInfo();

            ci.Function = function;
            ci.ParameterIndex = highlightParamIndex;
            // An index past the declared parameters reuses the last one for the description.
            ci.Parameter = highlightParamIndex >= 0 ? function.Parameters[Math.Min(highlightParamIndex, function.Parameters.Length-1)] : null;
            ci.Description = ci.Parameter?.Description ?? function.Description;
            ci.HighlightFrom = 0;
            ci.HighlightUntil = ci.Function.Name.Length - 1;

            bool repeatableIsOptional = function.Parameters[function.Parameters.Length - 1].Optional;
            var parameters = function.Parameters;
            int numParams = parameters.Length;
            string syntax = function.Name + " ( ";
            for (int j = 0; j < Math.Max(numParams, highlightParamIndex+1); j++)
            {
                var p = parameters[Math.Min(j, numParams-1)];
                if (j > 0)
                {
                    syntax += ", ";
                }

                // The last declared parameter is numbered 1, and each extra repetition counts up
                // from it.
                string suffix = j >= numParams - 1 ? $"{j - numParams + 2}" : "";
                if (j == highlightParamIndex)
                {
                    ci.HighlightFrom = syntax.Length;
                }

                // Repetitions beyond the declared parameters are always bracketed; the last
                // declared one is bracketed only if it is optional.
                syntax += (j >= numParams || (repeatableIsOptional && j == numParams - 1)) ? "[" + p.Name + suffix + "] " : p.Name + suffix + " ";

                if (j == highlightParamIndex)
                {
                    ci.HighlightUntil = syntax.Length - 2;
                }
            }

            syntax += ", ...)";

            ci.Syntax = syntax;

            return ci;
        }

        private static CalltipInfo GetCalltipSpecificParameter(FunctionMetadata function, List<int[]> paramGroups)
        {
            return null;
        }

        /// <summary>
        /// Lays out fixed leading parameters followed by a pair of parameters that repeats. A
        /// trailing optional parameter is appended when exactly one optional, non-repeatable
        /// parameter ends the list.
        /// </summary>
        private static CalltipInfo GetCalltipDoubleTailRepeatable(FunctionMetadata function, int highlightParamIndex, int remainingParams)
        {
            var parameters = function.Parameters;
            var numParams = parameters.Length;
            // requiredParams counts the leading parameters that are neither optional nor
            // repeatable; the pair is taken to be the two parameters right after them.
            var requiredParams = function.Parameters.TakeWhile(p => !p.Optional && !p.Repeatable).Count();
            bool repeatHasOptValueSep = function.Parameters.Reverse().TakeWhile(p => p.Optional && !p.Repeatable).Count() == 1;
            // repeat is the zero-based pair holding the highlighted index, or -1 inside the
            // leading parameters; paramIndex maps the index back onto the declared parameter.
            // Example: one leading parameter and index 5 give repeat 2 and paramIndex 1.
            int repeat = highlightParamIndex >= requiredParams ? (highlightParamIndex - requiredParams) / 2 : -1;
            int paramIndex = highlightParamIndex < requiredParams ? highlightParamIndex : (highlightParamIndex - requiredParams) % 2 + requiredParams;

            var ci = new CalltipInfo();
            ci.Function = function;
            // Defaults to highlighting the function name from 0; it is overwritten when the
            // highlighted argument is printed.
            ci.HighlightUntil = function.Name.Length - 1;

            string syntax = function.Name + " ( ";
            string syntaxOmittingOptSep = null;
            for (int p = 0; p < requiredParams; p++)
            {
                if (p > 0)
                {
                    syntax += ", ";
                }

                if (p == highlightParamIndex)
                {
                    ci.HighlightFrom = syntax.Length;
                }

                syntax += parameters[p].Name;

                if (p == highlightParamIndex)
                {
                    ci.HighlightUntil = syntax.Length - 1;
                }
            }

            // Only the first pair and the highlighted pair are printed; ", ..." stands for the
            // pairs between them, and pairs after the first are bracketed.
            for (int i = 0; i <= Math.Max(repeat,0); i++)
            {
                if (i == 1 && i < repeat)
                {
                    syntax += ", ...";
                }
                if (i == 0 || i >= repeat)
                {
                    for (int p = 0; p < 2; p++)
                    {
                        int pi = requiredParams + i * 2 + p;
                        // When the highlighted argument is the first of a later pair and nothing
                        // follows the cursor, the text so far is kept to build an alternative
                        // ending in the trailing optional parameter.
                        if (repeatHasOptValueSep && remainingParams == 0 && p == 0 && i == repeat && pi == highlightParamIndex && i > 0)
                        {
                            syntaxOmittingOptSep = syntax;
                        }

                        if (pi > 0)
                        {
                            syntax += ", ";
                        }

                        if (pi == highlightParamIndex)
                        {
                            ci.HighlightFrom = syntax.Length;
                        }

                        string paramText = i == 0 ? $"{parameters[p+requiredParams].Name}{(i + 1) }" : $"[{parameters[p + requiredParams].Name}{ (i + 1)}]";
                        syntax += paramText;

                        if (pi == highlightParamIndex)
                        {
                            ci.HighlightUntil = syntax.Length - 1;
                        }
                    }
                }
            }

            syntax += ", ...";
            if (repeatHasOptValueSep) 
            {
                var repeatParam = parameters.Last();
                syntax += $", [{repeatParam.Name}]";

                if (syntaxOmittingOptSep != null)
                {
                    // from skips the ", " so the highlight covers exactly the bracketed name.
                    // Example: leading E, pair V and R, trailing X, index 5, nothing after: main
                    // "F ( E, V1, R1, ..., [V3], [R3], ..., [X] ) " highlights [V3]; the
                    // alternative "F ( E, V1, R1, ..., [X] ) " highlights [X].
                    var from = syntaxOmittingOptSep.Length + 2;
                    syntaxOmittingOptSep += $", [{repeatParam.Name}]";
                    ci.AddAlternative(syntaxOmittingOptSep + " ) ", (from, syntaxOmittingOptSep.Length-1), repeatParam);
                }
            }

            syntax += " ) ";

            ci.Syntax = syntax;
            // Description and Parameter come from the mapped declared index, while ParameterIndex
            // keeps the caller's index.
            ci.Description = paramIndex == -1 ? function.Description : parameters[paramIndex].Description;
            ci.Parameter = paramIndex >= 0 ? parameters[paramIndex] : null;
            ci.ParameterIndex = highlightParamIndex;
            return ci;
        }
    }
}
