/*
 * Works out the calltip for a character position in a lexed DAX token list: which function call
 * encloses the position, which argument it sits in, and a signature string with that argument's
 * character range highlighted. GetCalltipRequest scans backward from the position to the unmatched
 * open parenthesis preceded by a function, gathering the first token of each argument.
 * GetCalltipInfoInternal then resolves the function's metadata and dispatches to a
 * function-specific builder. Builders render syntax from the flat parameter list or from parameter
 * groups and may attach alternative signatures. All members are static, and the only shared data
 * are the token type numbers in TokenTypes and blanksKeywords.
 */
using Antlr4.Runtime;
using Dax.Analyzer;
using Dax.Analyzer.Parser;
using Dax.Analyzer.Util;
using SydeLor.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using static SydeLor.Shared.Localization.Strings;

namespace SydeLor.Features.Calltips
{
    public class CalltipDeterminer
    {
        /// <summary>
        /// Token type numbers compared against IToken.Type in every switch and test below. They
        /// must equal the numbers assigned by the lexer that produced the tokens, otherwise matches
        /// fail silently and calltips fall back to null or to the simple form.
        /// </summary>
        private static class TokenTypes
        {
            /// <summary>
            /// Same value as ANTLR's end-of-file token type.
            /// </summary>
            public const int EOF = -1;
            public const int NAME = 51;
            public const int ABS = 58;
            public const int REL = 59;
            public const int STRING = 122;
            public const int TABLE = 123;
            public const int COLUMN_OR_MEASURE = 124;
            public const int TABLE_OR_VARIABLE = 125;
            public const int OPEN_CURLY = 127;
            public const int CLOSE_CURLY = 128;
            public const int OPEN_PARENS = 129;
            public const int CLOSE_PARENS = 130;
            public const int COMMA = 131;
            public const int UNTERMINATED_STRING = 152;
        }

        /// <summary>
        /// Builds a request from the tokens and hands it to GetCalltipInfo. A null result means
        /// either that no enclosing function call was found or that the function had no metadata or
        /// builder. With parametersOnly set, a position on a function name is treated as an
        /// argument of the enclosing call rather than as that function's own calltip; GetAllCalltip
        /// relies on this.
        /// </summary>
        public static CalltipInfo? GetCalltip(IReadOnlyList<IToken> tokens, int position, bool parametersOnly, IModelMetadataProvider modelMetadataProvider)
        {
            CalltipRequest? request = GetCalltipRequest(tokens, position, parametersOnly, modelMetadataProvider);
            if (request == null)
            {
                return null;
            }

            return GetCalltipInfo(request);
        }

        internal static CalltipRequest? GetCalltipRequest(IReadOnlyList<IToken> tokens, int position, bool parametersOnly, IModelMetadataProvider modelMetadataProvider)
        {
            int currentIndex = DaxParserHelper.GetTextTokenIndexNear(tokens, position);
            // The check treats a negative result as a complemented index, the List.BinarySearch
            // convention. When the complement is at or past the end, the position lies after every
            // token and the last token is used: for example, -11 with 10 tokens gives 10, which
            // becomes index 9.
            if (~currentIndex >= tokens.Count)
            {
                currentIndex = tokens.Count - 1;
            }
            // Reached for a negative result whose complement falls inside the list, leaving no
            // token to start the scan from.
            if (currentIndex < 0)
            {
                return null;
            }

            IToken currentToken = tokens[currentIndex];
            IToken? previousWord = DaxParserHelper.GetPrevNonWhitespace(tokens, currentIndex);

            IToken? nextWord = null;
            for (int i = currentIndex + 1; i < tokens.Count; i++)
            {
                if (!DaxParserHelper.IsIgnored(tokens[i]))
                {
                    nextWord = tokens[i];
                    break;
                }
            }
            // When the position is on a function name itself and the caller wants that function's
            // own calltip, the request is built from the function token alone, with no argument
            // tokens or comma count.
            if (DaxParserHelper.IsFunction(currentToken, tokens) && !parametersOnly)
            {
                return new CalltipRequest(tokens, currentToken, modelMetadataProvider);
            }

            // State of the backward scan. bracketDepth counts closing brackets passed that still
            // await their opener. parameterCount counts top-level commas left of the position and
            // becomes the argument index. parameterTokens collects the first token of each
            // argument.
            int bracketDepth = 0;
            int parameterCount = 0;
            int parametersTokenIndex = -1;
            
            List<IToken> parameterTokens = [];
            for (int ti = currentIndex; ti >= 0; ti--)
            {
                IToken token = tokens[ti];
                // Ignored tokens are skipped, as is any token starting at or after the position. A
                // comma that begins exactly at the position is therefore not yet counted, and the
                // argument index only advances once the position is past the comma.
                if (DaxParserHelper.IsIgnored(token) || token.StartIndex >= position)
                {
                    continue;
                }

                switch (token.Type)
                {
                    case TokenTypes.COMMA:
                        // A comma inside a nested call or brace list belongs to that inner list.
                        // The continue here moves to the next token of the for loop, not just out
                        // of the switch.
                        if (bracketDepth != 0)
                        {
                            continue;
                        }

                        if (parametersTokenIndex == -1)
                        {
                            parametersTokenIndex = ti + 1;
                        }
                        // The token after the comma marks the start of the argument that the comma
                        // opens. When GetNext yields a token with TokenIndex -1, meaning nothing
                        // follows, the comma itself is stored, so each counted comma still adds
                        // one entry.
                        nextWord = DaxParserHelper.GetNext(token, tokens);
                        if (nextWord.TokenIndex == -1)
                        {
                            nextWord = token;
                        }
                        parameterTokens.Add(nextWord);

                        // Example: with the position after the second comma of SUM ( a , b , the
                        // scan passes two top-level commas, so parameterCount ends at 2 and the
                        // third argument is current.
                        parameterCount++;
                        break;
                    // Scanning right to left, a closing bracket opens a nested group whose
                    // contents are skipped until its matching opener.
                    case TokenTypes.CLOSE_CURLY:
                    case TokenTypes.CLOSE_PARENS:
                        bracketDepth++;
                        break;
                    case TokenTypes.OPEN_CURLY:
                        // An unmatched opening brace means the position is inside a brace list
                        // rather than directly in a call's argument list, so no calltip is
                        // offered.
                        if (bracketDepth == 0)
                        {
                            return null;
                        }
                        bracketDepth--;
                        break;
                    case TokenTypes.OPEN_PARENS:
                        // An unmatched opening parenthesis is the candidate start of the enclosing
                        // call, and the token after it begins the first argument.
                        if (bracketDepth == 0)
                        {
                            parameterTokens.Add(DaxParserHelper.GetNext(token, tokens));
                            if (parametersTokenIndex == -1)
                            {
                                parametersTokenIndex = ti + 1;
                            }

                            // Lb steps one non-ignored token to the left of the parenthesis, which
                            // is the function name when this is a call.
                            IToken function = Lb(tokens, ti, 1, out _);

                            // For a call, argument starts to the right of the position are added
                            // as well. The list is then sorted by StartIndex, because the backward
                            // scan added its entries right to left. For a parenthesis not preceded
                            // by a function, the loop goes on leftward with the depth still zero.
                            if (DaxParserHelper.IsFunction(function, tokens))
                            {
                                AddParamsOnRight(currentIndex, tokens, ref parameterTokens);

                                parameterTokens.Sort((t1, t2) => t1.StartIndex.CompareTo(t2.StartIndex));

                                return new CalltipRequest(tokens, function, parameterTokens, parameterCount, modelMetadataProvider);
                            }
                        }
                        else
                        {
                            // This opener closes a group counted at a closing bracket further
                            // right.
                            bracketDepth--;
                        }

                        break;
                }
            }
            // The start of the token list was reached without finding a function call around the
            // position.
            return null;
        }

        /// <summary>
        /// Scans forward from the token index found near the position to the closing parenthesis of
        /// the call, appending the token after every top-level comma so the request also knows the
        /// arguments after the current one. Depth tracks only parentheses. An unmatched
        /// CLOSE_PARENS ends the call; when there is none, the scan runs to the end of the tokens.
        /// Because the scan starts at tokenIndex itself, a comma at the position, which the
        /// backward scan skipped, still adds the token after it. The list passed in is extended in
        /// place.
        /// </summary>
        private static void AddParamsOnRight(int tokenIndex, IReadOnlyList<IToken> tokens, ref List<IToken> parameterTokens)
        {
            int paramCount = 0;
            for (int ti = tokenIndex, bracketDepth = 0; ti < tokens.Count; ti++)
            {
                switch (tokens[ti].Type)
                {
                    case TokenTypes.COMMA:
                        if (bracketDepth != 0)
                        {
                            continue;
                        }
                        // A comma that is the last token has nothing after it, so it adds no
                        // entry.
                        if (ti < tokens.Count - 1)
                        {
                            parameterTokens.Add(DaxParserHelper.GetNext(tokens[ti], tokens));
                        }
                        paramCount++;
                        break;
                    case TokenTypes.OPEN_PARENS:
                        bracketDepth++;
                        break;
                    case TokenTypes.CLOSE_PARENS:
                        if (bracketDepth == 0)
                        {
                            return;
                        }
                        bracketDepth--;
                        break;
                }
            }
        }

        /// <summary>
        /// Walks left from pos until delta non-ignored tokens have been passed or index 0 is
        /// reached, returning the token there and its index in functionTokenIndex. Example: for
        /// tokens SUM, whitespace, ( with pos 2 and delta 1, index 1 is ignored and index 0 is not,
        /// so SUM is returned. When pos is already 0, the token at pos itself comes back.
        /// </summary>
        private static IToken Lb(IReadOnlyList<IToken> tokens, int pos, int delta, out int functionTokenIndex)
        {
            while (delta > 0 && pos > 0)
            {
                pos--;
                if (!DaxParserHelper.IsIgnored(tokens[pos]))
                {
                    delta--;
                }
            }

            functionTokenIndex = pos;
            return pos >= 0 ? tokens[pos] : tokens[tokens.Count - 1];
        }

        /// <summary>
        /// Builds a calltip from the flat parameter list in one of three cases. A negative index
        /// describes the whole function and highlights its name. An index within the parameters
        /// highlights that parameter using GetSyntaxHighlightSimple. An index past the last
        /// parameter keeps the syntax but sets an empty highlight and a too-many-arguments message.
        /// </summary>
        private static CalltipInfo GetSimpleCalltip(FunctionMetadata function, int paramIndex)
        {
            CalltipInfo calltip = new()
            {
                Function = function,
                ParameterIndex = paramIndex
            };
            var h = GetSyntaxHighlightSimple(function, paramIndex);
            calltip.Syntax = h.Syntax;
            if (paramIndex < 0)
            {
                calltip.Description = function.Description;
                calltip.HighlightFrom = 0;
                // The range is inclusive, so a three-letter name is highlighted from 0 to 2.
                calltip.HighlightUntil = calltip.Function.Name.Length - 1;
            }
            else if (paramIndex < function.Parameters.Length)
            {
                calltip.Parameter = function.Parameters[paramIndex];
                calltip.Description = calltip.Parameter.Description;
                calltip.HighlightFrom = h.HighlightFrom;
                calltip.HighlightUntil = h.HighlightTo;
            }
            else
            {
                // From 0 until -1 is an empty inclusive range, so nothing is highlighted.
                calltip.HighlightFrom = 0;
                calltip.HighlightUntil = -1;
                // The message is chosen in this order: no parameters at all, a repeatable tail,
                // exactly one parameter, otherwise the parameter count. For example, three fixed
                // parameters at index 3 format the count 3 into
                // FunctionDoesNotTakeMoreThanNParameters.
                calltip.Description = function.Parameters.Length == 0
                    ? FunctionTakesNoParameters
                    : function.HasRepeatableParameters
                        ? FunctionDoesNotTakeMoreParameters
                        : function.Parameters.Length == 1
                            ? FunctionDoesNotTakeMoreThan1Parameter
                            : string.Format(FunctionDoesNotTakeMoreThanNParameters, function.Parameters.Length);
            }

            return calltip;
        }

        /// <summary>
        /// ALL, ALLSELECTED and REMOVEFILTERS, on their name or first argument, get one signature
        /// taking a table and one taking columns. ALLNOBLANKROW, which is also routed here, and
        /// later arguments of any of these use the tail-repeatable form instead.
        /// </summary>
        private static CalltipInfo GetAllCalltip(FunctionMetadata function, CalltipRequest request)
        {
            if ((function.Token == DaxFunction.ALL || function.Token == DaxFunction.ALLSELECTED || function.Token == DaxFunction.REMOVEFILTERS) && request.CurrentParamIndex <= 0)
            {
                // Finds the call around this function by asking for a calltip at the function
                // token's start with parametersOnly set. Tokens starting at or after that position
                // are skipped, so this function's own token is excluded and the enclosing call is
                // found.
                CalltipInfo? prevCalltip = GetCalltip(request.Tokens, request.FunctionToken.StartIndex, true, request.ModelMetadataProvider);
                // The zero-argument form is offered only when this call sits beyond the first
                // argument of CALCULATE or CALCULATETABLE.
                bool removeAll = prevCalltip != null && (prevCalltip.FunctionToken == DaxFunction.CALCULATE || prevCalltip.FunctionToken == DaxFunction.CALCULATETABLE) && prevCalltip.ParameterIndex > 0;

                (int, int) ch1 = (0, function.Name.Length - 1);
                (int, int) ch2 = (function.Name.Length + 3, function.Name.Length + 7);
                (int, int) ch3 = (function.Name.Length + 3, function.Name.Length + 9);
                // ch1 covers the function name. ch2 and ch3 depend on the syntax strings below,
                // where the name plus " ( " is Name.Length + 3 characters. For a three-letter
                // name, Table spans 6 to 10 and Column1 spans 6 to 12. On the name itself (index
                // -1), both variants highlight the name and show the function description.
                CalltipInfo calltip = new(function, $"{function.Name} ( Table )", request.CurrentParamIndex, request.CurrentParamIndex == -1 ? function.Description : function.Parameters[0].Description, request.CurrentParamIndex == -1 ? ch1 : ch2);
                calltip.AddAlternative($"{function.Name} ( Column1 , [Column2] , ... )", request.CurrentParamIndex == -1 ? ch1 : ch3, request.CurrentParamIndex == -1 ? function.Description : function.Parameters[0].Description);
                if (removeAll)
                {
                    // The zero-argument variant reuses ch1, so the name is highlighted. Its
                    // description comes from a new ParameterMetadata chosen by whether the
                    // function is ALLSELECTED.
                    calltip.AddAlternative(function.Name + " ( )", ch1, new ParameterMetadata { Description = function.Token == DaxFunction.ALLSELECTED ? DaxAllSelectedFunctionDescription : DaxAllFunctionDescription });
                }
                return calltip;
            }

            return GetCalltipTailRepeatable(function, request.CurrentParamIndex);
        }

        private static CalltipInfo? GetDataTableCalltip(FunctionMetadata function, CalltipRequest request)
        {
            // The first two arguments use the flat list. From the third on, group 0 repeats from
            // index 0, and group 1 is offered as an alternative on an even index when
            // RemainingParams is zero.
            if (request.CurrentParamIndex <= 1)
            {
                return GetSimpleCalltip(function, request.CurrentParamIndex);
            }

            CalltipInfo? calltip = GetCalltipUsingParameterGroups(function, 0, request.CurrentParamIndex, 0);
            if (request.CurrentParamIndex % 2 == 0 && request.RemainingParams == 0)
            {
                calltip.AddAlternativeUsingParameterGroups(1, request.CurrentParamIndex, 0, null, false, false);
            }

            // reverseFlagIndex is the first argument that starts with an opening brace. Once the
            // current argument is at or beyond it, the calltip is rebuilt from group 1 with that
            // argument's index as the base index, replacing the one built above.
            int reverseFlagIndex = request.ParameterTokens.FirstIndexOf(t => t.Type == TokenTypes.OPEN_CURLY);
            if (reverseFlagIndex >= 0 && request.CurrentParamIndex >= reverseFlagIndex)
            {
                calltip = GetCalltipUsingParameterGroups(function, 1, reverseFlagIndex, 0);
            }

            return calltip;
        }

        /// <summary>
        /// The first four arguments (indexes 0 to 3) use the flat list. Later arguments fall into
        /// regions: a run of column references from index 4, then an argument that is not a column
        /// reference, then name/value pairs, and finally key columns. The key columns start at the
        /// first argument beginning with a NAME token.
        /// </summary>
        private static CalltipInfo? GetSampleAxisWithLocalMinMaxCalltip(FunctionMetadata function, CalltipRequest request)
        {
            if (request.CurrentParamIndex <= 3)
            {
                return GetSimpleCalltip(function, request.CurrentParamIndex);
            }

            CalltipInfo? calltip = null;
            int lastReferencedTableParameter = -1;
            int keyColumnsParamIndex = request.ParameterTokens.FirstIndexOf(t => t.Type == TokenTypes.NAME);

            // Finds the first argument, from index 4 up to the current one, that is not a column
            // reference. An argument passed over here either starts with a table reference
            // followed by COLUMN_OR_MEASURE or starts with COLUMN_OR_MEASURE itself.
            for (int i = 4; i <= request.CurrentParamIndex; i++)
            {
                IToken token = request.ParameterTokens[i];
                if (DaxParserHelper.IsMaybeTableRef(token) && DaxParserHelper.GetNext(token, request.Tokens).Type == TokenTypes.COLUMN_OR_MEASURE)
                {
                    continue;
                }

                if (token.Type != TokenTypes.COLUMN_OR_MEASURE)
                {
                    lastReferencedTableParameter = i;
                    break;
                }
            }

            // When no argument starts with NAME, the key columns are taken to start at the first
            // NAME after that argument. If an argument after it starts with a comma instead, they
            // start at the index after that comma.
            if (lastReferencedTableParameter > 0 && keyColumnsParamIndex == -1)
            {
                for (int i = lastReferencedTableParameter + 1; i <= request.CurrentParamIndex; i++)
                {
                    IToken token = request.ParameterTokens[i];
                    if (token.Type == TokenTypes.NAME)
                    {
                        keyColumnsParamIndex = i;
                        break;
                    }

                    if (token.Type == TokenTypes.COMMA)
                    {
                        keyColumnsParamIndex = i + 1;
                        break;
                    }
                }
            }

            if (keyColumnsParamIndex > 0 && request.CurrentParamIndex == keyColumnsParamIndex) // we are right at the parameter
            {
                calltip = GetCalltipUsingParameterGroups(function, 4, 0, 0);
            }
            else if (keyColumnsParamIndex > 0 && request.CurrentParamIndex > keyColumnsParamIndex) // we are on a key column parameter
            {
                // Five or more arguments past the start of the key columns give the
                // too-many-arguments calltip. For example, key columns at 7 with current index 12
                // give 5, while current index 9 highlights base index 2 of group 4.
                if (request.CurrentParamIndex - keyColumnsParamIndex >= 5)
                {
                    return GetSimpleCalltip(function, function.Parameters.Length);
                }

                calltip = GetCalltipUsingParameterGroups(function, 4, request.CurrentParamIndex - keyColumnsParamIndex, 0);
            }
            else if (lastReferencedTableParameter > 0 && request.CurrentParamIndex > lastReferencedTableParameter) // we are on parameter name or value
            {
                // The base index counts from the argument after the non-column one. With that
                // argument at 5 and current index 7, the result is base 1 of group 3; since 7 - 5
                // > 1, the key-columns group is offered too.
                calltip = GetCalltipUsingParameterGroups(function, 3, request.CurrentParamIndex - lastReferencedTableParameter - 1, 0);
                if (request.CurrentParamIndex - lastReferencedTableParameter > 1)
                {
                    calltip.AddAlternativeUsingParameterGroups(4, 0, 0);
                }
            }
            else // we are on base table or sort order parameter
            {
                // Current index 4 gives base index 1 within group 1.
                calltip = GetCalltipUsingParameterGroups(function, 1, request.CurrentParamIndex - 3, 0);
                calltip.AddAlternativeUsingParameterGroups(2, 0, 0);
            }

            return calltip;
        }

        /// <summary>
        /// Argument 0 and the function name use the flat list. After that, arguments are either
        /// group-by columns (group 1) or name/expression pairs (group 2). The first argument
        /// starting with a STRING token marks where the pairs begin.
        /// </summary>
        private static CalltipInfo? GetSummarizeGroupByCalltip(FunctionMetadata function, CalltipRequest request)
        {
            if (request.CurrentParamIndex <= 0)
            {
                return GetSimpleCalltip(function, request.CurrentParamIndex);
            }

            CalltipInfo? calltip;
            bool currentParamIsComma = request.ParameterTokens[request.CurrentParamIndex].Type == TokenTypes.STRING;
            int reverseFlagIndex = request.ParameterTokens.FirstIndexOf(t => t.Type == TokenTypes.STRING);
            // In the pairs region, group 2 is counted from the first string argument. Group 1 is
            // left out of the syntax when that string is argument 1, meaning no columns were
            // given. Example: with the string at 2 and current index 3, the highlighted parameter
            // is (3 - 2) modulo the size of group 2.
            if (currentParamIsComma || (reverseFlagIndex >= 0 && reverseFlagIndex < request.CurrentParamIndex))
            {
                calltip = GetCalltipUsingParameterGroups(function, 2, request.CurrentParamIndex, reverseFlagIndex, reverseFlagIndex == 1 ? new int[] { 1 } : null);
            }
            else
            {
                // Still among the columns, counted from argument 1. In this branch
                // currentParamIsComma is always false, so the pairs alternative, counted from the
                // current index, is added only when RemainingParams is zero.
                calltip = GetCalltipUsingParameterGroups(function, 1, request.CurrentParamIndex, 1);
                if (currentParamIsComma || request.RemainingParams == 0)
                {
                    calltip.AddAlternativeUsingParameterGroups(2, request.CurrentParamIndex, request.CurrentParamIndex, request.CurrentParamIndex == 1 ? new int[] { 1 } : null, currentParamIsComma);
                }
            }
            return calltip;
        }

        private static CalltipInfo? GetCalltipIsOnOrAfter(FunctionMetadata function, CalltipRequest request)
        {
            // On the name, the whole-function calltip is shown. Otherwise every argument is placed
            // in group 0 counted from index 0, so the highlight cycles through that group.
            return request.CurrentParamIndex == -1 ? GetSimpleCalltip(function, request.CurrentParamIndex) : GetCalltipUsingParameterGroups(function, 0, request.CurrentParamIndex, 0);
        }

        private static bool IsColumnRef(IToken token, IReadOnlyList<IToken> tokens)
        {
            // A column reference here is a TABLE or TABLE_OR_VARIABLE token whose immediate
            // successor in the list, with no ignored tokens skipped, is COLUMN_OR_MEASURE. The
            // token's TokenIndex is used as its position in the list.
            return (token.Type == TokenTypes.TABLE || token.Type == TokenTypes.TABLE_OR_VARIABLE) && tokens.Count > token.TokenIndex + 1 && tokens[token.TokenIndex + 1].Type == TokenTypes.COLUMN_OR_MEASURE;
        }

        private static CalltipInfo? GetRollupAddIsSubtotalCalltip(FunctionMetadata function, CalltipRequest request)
        {
            if (request.CurrentParamIndex == -1)
            {
                return GetSimpleCalltip(function, request.CurrentParamIndex);
            }

            // Classifies each argument start, leaving out CLOSE_PARENS entries: 2 for a STRING, 1
            // for a column reference, 0 for anything else.
            int[] types = request.ParameterTokens.Where(t => t.Type != TokenTypes.CLOSE_PARENS).Select(t => t.Type == TokenTypes.STRING ? 2 : IsColumnRef(t, request.Tokens) ? 1 : 0).ToArray();
            if (request.CurrentParamIndex == 0)
            {
                // On the first argument, group 1 is shown with group 0 skipped (new int[1] is the
                // array holding one 0), and group 0 is offered as an alternative.
                CalltipInfo calltip = GetCalltipUsingParameterGroups(function, 1, 0, 0, new int[1]);
                calltip.AddAlternativeUsingParameterGroups(0, 0, 0);
                return calltip;
            }

            // There must be a classified argument before the current one; otherwise no calltip is
            // produced.
            if (request.CurrentParamIndex - 1 >= types.Length)
            {
                return null;
            }

            // firstParamIsSubtotal is set when argument 0 is classified 0. It shifts each base
            // index below by one, and when it is clear, group 0 is skipped in the syntax.
            // otherGroupCount is the number of column references among the arguments before the
            // current one.
            bool firstParamIsSubtotal = types[0] == 0;
            int otherGroupCount = types.Take(request.CurrentParamIndex).Count(p => p == 1);
            // After a type-0 argument. Example: types [1, 2, 0] at index 3 count one column
            // reference, giving base 1 * 3 + 0 = 3 in group 1 with group 0 skipped.
            if (types[request.CurrentParamIndex - 1] == 0)
            {
                return GetCalltipUsingParameterGroups(function, 1, otherGroupCount * 3 + (firstParamIsSubtotal ? 1 : 0), firstParamIsSubtotal ? 1 : 0, firstParamIsSubtotal ? null : new int[1]);
            }

            // After a column reference. Example: types [1] at index 1 give base (1 - 1) * 3 + 1 =
            // 1.
            if (types[request.CurrentParamIndex - 1] == 1)
            {
                return GetCalltipUsingParameterGroups(function, 1, (otherGroupCount - 1) * 3 + (firstParamIsSubtotal ? 2 : 1), firstParamIsSubtotal ? 1 : 0, firstParamIsSubtotal ? null : new int[1]);
            }

            // After a string, two bases are offered: one counting pairs with optional parameters
            // dropped, and one counting triples. Example: types [1, 2] at index 2 give 1 * 2 + 0 =
            // 2 and (1 - 1) * 3 + 2 = 2.
            if (types[request.CurrentParamIndex - 1] == 2)
            {
                CalltipInfo calltip = GetCalltipUsingParameterGroups(function, 1, otherGroupCount * 2 + (firstParamIsSubtotal ? 1 : 0), firstParamIsSubtotal ? 1 : 0, firstParamIsSubtotal ? null : new int[1], true);
                calltip.AddAlternativeUsingParameterGroups(1, (otherGroupCount - 1) * 3 + (firstParamIsSubtotal ? 3 : 2), firstParamIsSubtotal ? 1 : 0, firstParamIsSubtotal ? null : new int[1]);
                return calltip;
            }

            return null;
        }

        /// <summary>
        /// Splits the arguments into three regions using two markers. reverseNameFlag is the first
        /// argument that is not a full column reference, ignoring CLOSE_PARENS entries.
        /// reverseFlagIndex is the first argument starting with a STRING. A missing marker becomes
        /// int.MaxValue, so the comparisons treat it as never reached.
        /// </summary>
        private static CalltipInfo? GetSummarizeColumnsGroupByCalltip(FunctionMetadata function, CalltipRequest request)
        {
            if (request.CurrentParamIndex == -1)
            {
                return GetSimpleCalltip(function, request.CurrentParamIndex);
            }

            CalltipInfo? calltip;
            int reverseNameFlag = request.ParameterTokens.FirstIndexOf(t => !DaxParserHelper.IsFullColumnRef(t, request.Tokens) && t.Type != TokenTypes.CLOSE_PARENS);
            if (reverseNameFlag == -1)
            {
                reverseNameFlag = int.MaxValue;
            }

            int reverseFlagIndex = request.ParameterTokens.FirstIndexOf(t => t.Type == TokenTypes.STRING);
            if (reverseFlagIndex == -1)
            {
                reverseFlagIndex = int.MaxValue;
            }

            int localIndex = request.CurrentParamIndex;
            if (localIndex < reverseNameFlag && localIndex < reverseFlagIndex)
            {
                // Basetable1 , Basetable2_1 , Basetable2_2 || <col1> , <col2> || <name1> , "value" , <name2> , "value2"
                calltip = GetCalltipUsingParameterGroups(function, 0, localIndex, 0);
                // When RemainingParams is positive, only the primary signature is returned,
                // without alternatives.
                if (request.RemainingParams > 0)
                {
                    return calltip;
                }

                // Both alternatives count from the current index, and the name/value one also
                // hides group 1.
                calltip.AddAlternativeUsingParameterGroups(1, localIndex, localIndex);
                calltip.AddAlternativeUsingParameterGroups(2, localIndex, localIndex, new int[] { 1 });
            }
            else if (localIndex >= reverseNameFlag && localIndex < reverseFlagIndex)
            {
                // Basetable1 || <col1_2> , <col1_2> || <name1> , "value" , <name2> , "value2"
                calltip = GetCalltipUsingParameterGroups(function, 1, localIndex, reverseNameFlag);
                if (request.RemainingParams > 0)
                {
                    return calltip;
                }

                calltip.AddAlternativeUsingParameterGroups(2, localIndex, localIndex);
                // When the current argument is the first non-column one, the base-table group
                // counted from zero is offered as well.
                if (localIndex == reverseNameFlag)
                {
                    calltip.AddAlternativeUsingParameterGroups(0, localIndex, 0);
                }
            }
            else if (localIndex >= reverseFlagIndex)
            {
                // Basetable1 || <col1_2> , <col1_2> , [] || <name1> , <col2_1> , "value" , <name2> , "value2" , <col2_2> , <col2_3>
                calltip = GetCalltipUsingParameterGroups(function, 2, localIndex, reverseFlagIndex, reverseNameFlag > reverseFlagIndex ? new int[] { 1 } : (reverseFlagIndex == 0 ? new int[] { 0, 1 } : null));
                if (request.RemainingParams > 0)
                {
                    return calltip;
                }

                // On the first string argument, the columns group counted from that argument is
                // offered too.
                if (localIndex == reverseFlagIndex)
                {
                    calltip.AddAlternativeUsingParameterGroups(1, localIndex, reverseFlagIndex);
                }
            }
            else
            {
                return null;
            }

            return calltip;
        }

        /// <summary>
        /// Arguments fall into a leading run of column references (group 0), a base table with its
        /// arguments (group 1), a string-started group (group 2) and, after any string, a values
        /// group (group 3). Unterminated strings count as strings, so an unclosed string already
        /// selects the string groups.
        /// </summary>
        private static CalltipInfo? GetFilterClusterCalltip(FunctionMetadata function, CalltipRequest request)
        {
            static bool IsString(IToken t) => t.Type is TokenTypes.STRING or TokenTypes.UNTERMINATED_STRING;

            int currentParamIndex = request.CurrentParamIndex;
            if (currentParamIndex == -1)
            {
                return GetSimpleCalltip(function, currentParamIndex);
            }

            // Only the argument starts before the current one decide the region. currToken is null
            // when the current index has no entry.
            List<IToken> prevTokens = request.ParameterTokens.Take(currentParamIndex).ToList();
            IToken? currToken = currentParamIndex < request.ParameterTokens.Count ? request.ParameterTokens[currentParamIndex] : null;
            // The current argument counts as empty when it has no entry or when its start is EOF,
            // a closing parenthesis or a comma.
            bool currentTokenIsMinusOrComma = currToken is null || currToken.Type is TokenTypes.EOF or TokenTypes.CLOSE_PARENS or TokenTypes.COMMA;

            // A string among the earlier arguments places the position in the values group,
            // counted from the argument after the string. For example, a string at index 4 makes 5
            // the first index of the group.
            int valuesColStartIndex = prevTokens.FindIndex(IsString);
            if (valuesColStartIndex >= 0)
            {
                // We are in VALUES column group
                return GetCalltipUsingParameterGroups(function, 3, currentParamIndex, valuesColStartIndex + 1);
            }
            else if (currToken is not null && IsString(currToken))
            {
                // We are third group
                return GetCalltipUsingParameterGroups(function, 2, currentParamIndex, currentParamIndex);
            }

            // Index of the first earlier argument that is neither a comma entry nor a full column
            // reference, which equals the number of leading column arguments. Example: starts col,
            // col, T before index 3 give 2, so group 1 is counted from 2 and base 3 maps to offset
            // 1.
            int columnCount = prevTokens.FindIndex(t => t.Type != TokenTypes.COMMA && !DaxParserHelper.IsFullColumnRef(t, request.Tokens));
            if (columnCount == -1)
            {
                //Unknown or first group. We pick the first column group
                if (currentParamIndex == 0 || currentTokenIsMinusOrComma || DaxParserHelper.IsFullColumnRef(currToken, request.Tokens))
                {
                    CalltipInfo calltip = GetCalltipUsingParameterGroups(function, 0, currentParamIndex, 0);
                    if (currentParamIndex > 0 && currentTokenIsMinusOrComma)
                    {
                        calltip.AddAlternativeUsingParameterGroups(1, currentParamIndex, currentParamIndex);
                    }
                    return calltip;
                }
                else
                {
                    CalltipInfo calltip = GetCalltipUsingParameterGroups(function, 1, currentParamIndex, currentParamIndex);
                    calltip.AddAlternativeUsingParameterGroups(0, currentParamIndex, 0);
                    return calltip;
                }
            }

            //We are second group. Base table and args group
            CalltipInfo calltip2 = GetCalltipUsingParameterGroups(function, 1, currentParamIndex, columnCount);
            // The string group is offered only for an empty argument with no string anywhere after
            // it in the call.
            if (currentTokenIsMinusOrComma && !request.ParameterTokens.Skip(currentParamIndex + 1).Any(IsString))
            {
                calltip2.AddAlternativeUsingParameterGroups(2, currentParamIndex, currentParamIndex);
            }

            return calltip2;
        }

        /// <summary>
        /// Renders the signature from parameter groups and returns the inclusive character range of
        /// the highlighted parameter in highlight. The offset baseParameterIndex -
        /// firstGroupParamIndex picks the parameter within groupIndex by modulo and the repetition
        /// number by division. With a two-parameter group, base 5 and first 1 give offset 4,
        /// parameter 0 and repetition 3, shown as Name3. skipGroups leaves groups out entirely, and
        /// skipOptional drops optional parameters only from the highlighted group.
        /// </summary>
        [Localizable(false)]
        internal static string GetSyntaxUsingParameterGroups(FunctionMetadata function, int groupIndex, int baseParameterIndex, int firstGroupParamIndex, int[]? skipGroups, bool skipOptional, out (int,int) highlight)
        {
            highlight = (0, 0);
            IReadOnlyList<ParameterGroup> groups = function.ParameterGroups;
            ParameterMetadata[] ps = skipOptional ? groups[groupIndex].Parameters.Where(p => !p.Optional).ToArray() : groups[groupIndex].Parameters;
            // The highlighted group must keep at least one parameter after skipOptional, or this
            // modulo and the division below divide by zero.
            int highlightIndex = (baseParameterIndex - firstGroupParamIndex) % ps.Length;
            int repeat = ((baseParameterIndex - firstGroupParamIndex) / ps.Length) + 1;
            string syntax = function.Name + " ( ";
            bool first = true;
            for (int gi = 0; gi < groups.Count; gi++)
            {
                if (skipGroups != null && skipGroups.Contains(gi))
                {
                    continue;
                }
                // Once the highlight is past the first repetition, each repeatable group that
                // begins a run of repeatable groups is preceded by an ellipsis. It is written as
                // "... , " at the very start and " , ..." elsewhere, and the " , " added before
                // the next parameter completes the separator.
                if (groups[gi].Repeatable && repeat > 1)
                {
                    if (gi == 0 || !groups[gi - 1].Repeatable)
                    {
                        syntax += first ? "... , " : " , ...";
                    }
                }

                ps = skipOptional && groupIndex == gi ? groups[gi].Parameters.Where(p => !p.Optional).ToArray() : groups[gi].Parameters;
                for (int pi = 0; pi < ps.Length; pi++)
                {
                    bool opt = groups[gi].Optional || ps[pi].Optional;
                    if (!first)
                    {
                        syntax += " , ";
                    }

                    first = false;

                    // Groups other than the highlighted one show plain names, bracketed when the
                    // group or the parameter is optional, with no repetition number.
                    if (gi != groupIndex)
                    {
                        syntax += opt ? "[" + ps[pi].Name + "]" : ps[pi].Name;
                        continue;
                    }

                    // Example: name F, group 0 with parameter A, and a highlighted repeatable
                    // group 1 with B and C at base 0. This produces F ( A , B1 , C1 , ...) with a
                    // highlight from 8 to 9 covering B1.
                    if (pi == highlightIndex)
                    {
                        highlight.Item1 = syntax.Length;
                    }

                    syntax += groups[gi].Repeatable
                        ? (opt ? $"[{ps[pi].Name}{repeat}]" : $"{ps[pi].Name}{repeat}")
                        : (opt ? "[" + ps[pi].Name + "]" : ps[pi].Name);

                    if (pi == highlightIndex)
                    {
                        highlight.Item2 = syntax.Length - 1;
                    }
                }

                // Every repeatable group is followed by an ellipsis, whether or not it is the
                // highlighted one.
                if (groups[gi].Repeatable)
                {
                    syntax += " , ...";
                }
            }

            syntax += ")";
            return syntax;
        }

        private static bool IsWindowBoundType(IToken token)
        {
            // True when an argument starts with REL or ABS, or with a comma entry, which stands
            // for an empty argument. WINDOW uses this to tell whether its bound-type arguments are
            // present.
            return token.Type == TokenTypes.REL || token.Type == TokenTypes.ABS || token.Type == TokenTypes.COMMA;
        }

        private static int[] Arr(IEnumerable<int> orgList, params int[] add)
        {
            // Returns a new array of orgList followed by add; for example, Arr([1], 4) gives [1,
            // 4]. The input sequence is left unchanged.
            return orgList.Concat(add).ToArray();
        }

        private static CalltipInfo? GetCalltipWindowConfig(FunctionMetadata function, int currentParam, params int[] skip)
        {
            // Highlights group currentParam and offers each later group among 5 to 8 as an
            // alternative. Each alternative additionally skips the group just before it, on top of
            // skip. For example, currentParam 6 adds group 7 skipping 6 and group 8 skipping 7.
            CalltipInfo calltip = GetCalltipUsingParameterGroups(function, currentParam, 0, 0, skip);
            if (currentParam < 5)
            {
                calltip.AddAlternativeUsingParameterGroups(5, 0, 0, Arr(skip, 4));
            }
            if (currentParam < 6)
            {
                calltip.AddAlternativeUsingParameterGroups(6, 0, 0, Arr(skip, 5));
            }
            if (currentParam < 7)
            {
                calltip.AddAlternativeUsingParameterGroups(7, 0, 0, Arr(skip, 6));
            }
            if (currentParam < 8)
            {
                calltip.AddAlternativeUsingParameterGroups(8, 0, 0, Arr(skip, 7));
            }

            return calltip;
        }

        private static CalltipInfo GetCalltipDateAdd(FunctionMetadata function, CalltipRequest request)
        {
            // With calendar references allowed, a first argument naming a calendar switches every
            // later argument to the calendar overload, and on the name or the first argument both
            // overloads are shown. Otherwise only the standard overload from DaxMetadata.Overloads
            // is used.
            if (request.ModelMetadataProvider.AllowCalendarRefs)
            {
                // With no argument entries, FirstOrDefault yields null and IsCalendar receives
                // null text.
                if (request.CurrentParamIndex >= 1 && request.ModelMetadataProvider.IsCalendar(request.ParameterTokens.FirstOrDefault()?.Text))
                {
                    return GetSimpleCalltip(DaxMetadata.Overloads.DateAddCalendar, request.CurrentParamIndex);
                }

                if (request.CurrentParamIndex <= 0)
                {
                    CalltipInfo calltip = GetSimpleCalltip(DaxMetadata.Overloads.DateAdd, request.CurrentParamIndex);
                    var calltipCal = GetSimpleCalltip(DaxMetadata.Overloads.DateAddCalendar, request.CurrentParamIndex);
                    // The calendar overload's syntax, highlight and description are copied onto
                    // the standard calltip as an alternative.
                    calltip.AddAlternative(calltipCal.Syntax, (calltipCal.HighlightFrom, calltipCal.HighlightUntil), calltipCal.Description);
                    return calltip;
                }
            }

            return GetSimpleCalltip(DaxMetadata.Overloads.DateAdd, request.CurrentParamIndex);
        }

        private static CalltipInfo GetCalltipLineSt(FunctionMetadata function, CalltipRequest request, int mandatoryParams)
        {
            // mandatoryParams is the last index handled by the flat list: 1 for LINEST and 2 for
            // LINESTX. Later arguments are counted in group 1 from the next index, so LINESTX at
            // index 4 gives base 2, and group 2 is always offered as an alternative there.
            if (request.CurrentParamIndex <= mandatoryParams)
            {
                return GetSimpleCalltip(function, request.CurrentParamIndex);
            }

            CalltipInfo calltip = GetCalltipUsingParameterGroups(function, 1, request.CurrentParamIndex - mandatoryParams, 0);
            if (request.CurrentParamIndex > mandatoryParams)
            {
                calltip.AddAlternativeUsingParameterGroups(2, 0, 0);
            }
            return calltip;
        }

        private static CalltipInfo? GetCalltipWindow(FunctionMetadata function, CalltipRequest request)
        {
            // An argument right after MATCHBY gets no calltip, and one right after PARTITIONBY
            // highlights the last group. Both checks require the current argument to have an
            // entry.
            if (request.CurrentParamIndex > 0 && request.ParameterTokens.Count > request.CurrentParamIndex)
            {
                if (request.ParameterTokens[request.CurrentParamIndex - 1].IsFunction(DaxFunction.MATCHBY))
                {
                    return null;
                }
                else if (request.ParameterTokens[request.CurrentParamIndex - 1].IsFunction(DaxFunction.PARTITIONBY))
                {
                    return GetCalltipUsingParameterGroups(function, function.ParameterGroups.Count - 1, 0, 0);
                }
            }
            if (function.Token == DaxFunction.WINDOW)
            {
                // firstFromIndex is 1 when more than two argument starts exist and argument 1
                // passes IsWindowBoundType. toFromIndex is 2 or 3 by the same test on arguments 2
                // and 3, when more than three exist. Missing ones put groups 1 and 3 into
                // skipGroups, so the syntax leaves those groups out.
                int firstFromIndex = request.ParameterTokens.Count <= 2 ? -1 : IsWindowBoundType(request.ParameterTokens[1]) ? 1 : -1;
                int toFromIndex = request.ParameterTokens.Count <= 3 ? -1 : IsWindowBoundType(request.ParameterTokens[2]) ? 2 : IsWindowBoundType(request.ParameterTokens[3]) ? 3 : -1;
                int[] skipGroups = Arr(firstFromIndex == -1 ? new int[] { 1 } : [], toFromIndex == -1 ? new int[] { 3 } : []);

                if (request.CurrentParamIndex <= 0)
                {
                    return GetSimpleCalltip(function, request.CurrentParamIndex);
                }
                else if (request.CurrentParamIndex == 1)
                {
                    return GetCalltipUsingParameterGroups(function, 1, 0, 0).AddAlternativeUsingParameterGroups(2, 0, 0, new int[] { 1 });
                }
                else if (request.CurrentParamIndex == 2)
                {
                    // With a bound type at 1, argument 2 is group 2 alone. Otherwise groups 4, 3
                    // and 5 are offered, each hiding the groups listed with it.
                    if (firstFromIndex > 0)
                    {
                        return GetCalltipUsingParameterGroups(function, 2, 0, 0);
                    }

                    return GetCalltipUsingParameterGroups(function, 4, 0, 0, new int[] { 1, 3 })
                        .AddAlternativeUsingParameterGroups(3, 0, 0, new int[] { 1 })
                        .AddAlternativeUsingParameterGroups(5, 0, 0, new int[] { 1, 3, 4 });
                }
                else if (request.CurrentParamIndex == 3)
                {
                    // At index 3 the result depends on which bound types are present. When bound
                    // types are found both at 1 and at 2 or 3, none of these branches match, and
                    // the simple calltip at the end is returned.
                    if (firstFromIndex == -1 && toFromIndex == -1)
                    {
                        return GetCalltipUsingParameterGroups(function, 5, 0, 0, skipGroups)
                        .AddAlternativeUsingParameterGroups(6, 0, 0, Arr(skipGroups, 5))
                        .AddAlternativeUsingParameterGroups(7, 0, 0, Arr(skipGroups, 5, 6))
                        .AddAlternativeUsingParameterGroups(8, 0, 0, Arr(skipGroups, 5, 6, 7));
                    }
                    else if (firstFromIndex > 0 && toFromIndex == -1)
                    {
                        return GetCalltipUsingParameterGroups(function, 3, 0, 0)
                            .AddAlternativeUsingParameterGroups(4, 0, 0, skipGroups)
                            .AddAlternativeUsingParameterGroups(5, 0, 0, Arr(skipGroups, 3, 4));
                    }
                    else if (firstFromIndex == -1 && toFromIndex > 0)
                    {
                        return GetCalltipUsingParameterGroups(function, 4, 0, 0, skipGroups)
                            .AddAlternativeUsingParameterGroups(5, 0, 0, Arr(skipGroups, 4));
                    }
                }
                else if (request.CurrentParamIndex == 4 && toFromIndex == 3)
                {
                    // Index 4 right after a bound type at 3 is group 4, with group 5 offered
                    // without group 4.
                    return GetCalltipUsingParameterGroups(function, 4, 0, 0).AddAlternativeUsingParameterGroups(5, 0, 0, new int[] { 4 });
                }
                else if (request.CurrentParamIndex >= 4)
                {
                    // From index 4, the group follows the index, shifted up by one for each
                    // missing bound type and for each of ORDERBY, a blanks keyword and PARTITIONBY
                    // found among earlier arguments. Right after ORDERBY the group becomes 6. Two
                    // arguments after ORDERBY, or right after a blanks keyword, it becomes 7.
                    // Right after PARTITIONBY the simple calltip is used.
                    int groupIndex = request.CurrentParamIndex;
                    if (firstFromIndex == -1)
                    {
                        groupIndex++;
                    }
                    if (toFromIndex == -1)
                    {
                        groupIndex++;
                    }
                    if (request.ParameterTokens.TakeWhile((t, i) => i < request.CurrentParamIndex).Any(t => t.IsFunction(DaxFunction.ORDERBY)))
                    {
                        groupIndex++;
                    }
                    if (request.ParameterTokens.TakeWhile((t, i) => i < request.CurrentParamIndex).Any(t => blanksKeywords.Contains(t.Type)))
                    {
                        groupIndex++;
                    }
                    if (request.ParameterTokens.TakeWhile((t, i) => i < request.CurrentParamIndex).Any(t => t.IsFunction(DaxFunction.PARTITIONBY)))
                    {
                        groupIndex++;
                    }

                    if (request.ParameterTokens[request.CurrentParamIndex - 1].IsFunction(DaxFunction.ORDERBY))
                    {
                        groupIndex = 6;
                    }
                    if (request.ParameterTokens[request.CurrentParamIndex - 2].IsFunction(DaxFunction.ORDERBY) || blanksKeywords.Contains((request.ParameterTokens[request.CurrentParamIndex - 1]).Type) )
                    {
                        groupIndex = 7;
                    }
                    if (request.ParameterTokens[request.CurrentParamIndex - 1].IsFunction(DaxFunction.PARTITIONBY))
                    {
                        return GetSimpleCalltip(function, request.CurrentParamIndex);
                    }

                    return GetCalltipWindowConfig(function, groupIndex, skipGroups);
                }
            }
            else if (function.Token == DaxFunction.OFFSET || function.Token == DaxFunction.INDEX)
            {
                // For OFFSET and INDEX, an ORDERBY at argument 1 or 2 decides which groups later
                // arguments map to and which groups are hidden. At index 3 after a PARTITIONBY at
                // 2, and at indexes past 5, the chain falls through to the simple calltip.
                if (request.CurrentParamIndex <= 0)
                {
                    return GetSimpleCalltip(function, request.CurrentParamIndex);
                }
                else if (request.CurrentParamIndex == 1)
                {
                    return GetCalltipUsingParameterGroups(function, 1, 0, 0).AddAlternativeUsingParameterGroups(2, 0, 0, new int[] { 1 });
                }
                if (request.CurrentParamIndex == 2)
                {
                    if (request.ParameterTokens[1] != null && request.ParameterTokens[1].IsFunction(DaxFunction.ORDERBY))
                    {
                        return GetCalltipUsingParameterGroups(function, 3, 0, 0, new int[] { 1 })
                            .AddAlternativeUsingParameterGroups(4, 0, 0, new int[] { 1, 3 })
                            .AddAlternativeUsingParameterGroups(5, 0, 0, new int[] { 1, 3, 4 });
                    }
                    return GetCalltipUsingParameterGroups(function, 2, 0, 0)
                        .AddAlternativeUsingParameterGroups(3, 0, 0, new int[] { 2 })
                        .AddAlternativeUsingParameterGroups(4, 0, 0, new int[] { 2, 3 })
                        .AddAlternativeUsingParameterGroups(5, 0, 0, new int[] { 2, 3, 4 });
                }
                else if (request.CurrentParamIndex == 3 && request.ParameterTokens[2] != null && !request.ParameterTokens[2].IsFunction(DaxFunction.PARTITIONBY))
                {
                    if (request.ParameterTokens[1] != null && request.ParameterTokens[1].IsFunction(DaxFunction.ORDERBY))
                    {
                        return GetCalltipUsingParameterGroups(function, 4, 0, 0, new int[] { 1 })
                            .AddAlternativeUsingParameterGroups(5, 0, 0, new int[] { 1, 4 });
                    }
                    else if (request.ParameterTokens[2] != null && request.ParameterTokens[2].IsFunction(DaxFunction.ORDERBY))
                    {
                        return GetCalltipUsingParameterGroups(function, 3, 0, 0)
                            .AddAlternativeUsingParameterGroups(4, 0, 0, new int[] { 3 })
                            .AddAlternativeUsingParameterGroups(5, 0, 0, new int[] { 3, 4 });
                    }
                    return GetCalltipUsingParameterGroups(function, 4, 0, 0, new int[] { 2 })
                        .AddAlternativeUsingParameterGroups(5, 0, 0, new int[] { 2, 4 });
                }
                else if (request.CurrentParamIndex == 4)
                {
                    return GetCalltipUsingParameterGroups(function, 4, 0, 0)
                        .AddAlternativeUsingParameterGroups(5, 0, 0, new int[] { 4 });
                }
                else if (request.CurrentParamIndex == 5)
                {
                    return GetCalltipUsingParameterGroups(function, 5, 0, 0);
                }
            }
            else if (function.Token == DaxFunction.RANK)
            {
                return GetCalltipRank(function, request);
            }
            else if (function.Token == DaxFunction.ROWNUMBER)
            {
                return GetCalltipRowNumber(function, request);
            }

            // Fallback for any position that none of the branches above cover.
            return GetSimpleCalltip(function, request.CurrentParamIndex);
        }


        /// <summary>
        /// Same scheme as OFFSET and INDEX shifted one index down. Whether ORDERBY is at argument 0
        /// or 1 decides the groups shown, and each alternative hides the groups it replaces.
        /// Unmatched cases fall through to the simple calltip.
        /// </summary>
        private static CalltipInfo? GetCalltipRowNumber(FunctionMetadata function, CalltipRequest request)
        {
            if (request.CurrentParamIndex == 0)
            {
                return GetCalltipUsingParameterGroups(function, 0, 0, 0).AddAlternativeUsingParameterGroups(1, 0, 0, new int[] { 0 });
            }
            else if (request.CurrentParamIndex == 1)
            {
                if (request.ParameterTokens[0] != null && request.ParameterTokens[0].IsFunction(DaxFunction.ORDERBY))
                {
                    return GetCalltipUsingParameterGroups(function, 2, 0, 0, new int[] { 0 })
                        .AddAlternativeUsingParameterGroups(3, 0, 0, new int[] { 0, 2 })
                        .AddAlternativeUsingParameterGroups(4, 0, 0, new int[] { 0, 2, 3 });
                }
                return GetCalltipUsingParameterGroups(function, 1, 0, 0)
                    .AddAlternativeUsingParameterGroups(2, 0, 0, new int[] { 1 })
                    .AddAlternativeUsingParameterGroups(3, 0, 0, new int[] { 1, 2 })
                    .AddAlternativeUsingParameterGroups(4, 0, 0, new int[] { 1, 2, 3 });
            }
            else if (request.CurrentParamIndex == 2 && request.ParameterTokens[1] != null && !request.ParameterTokens[1].IsFunction(DaxFunction.PARTITIONBY))
            {
                if (request.ParameterTokens[0] != null && request.ParameterTokens[0].IsFunction(DaxFunction.ORDERBY))
                {
                    return GetCalltipUsingParameterGroups(function, 3, 0, 0, new int[] { 0 })
                        .AddAlternativeUsingParameterGroups(4, 0, 0, new int[] { 0, 3 });
                }
                else if (request.ParameterTokens[1] != null && request.ParameterTokens[1].IsFunction(DaxFunction.ORDERBY))
                {
                    return GetCalltipUsingParameterGroups(function, 2, 0, 0)
                        .AddAlternativeUsingParameterGroups(3, 0, 0, new int[] { 2 })
                        .AddAlternativeUsingParameterGroups(4, 0, 0, new int[] { 2, 3 });
                }

                return GetCalltipUsingParameterGroups(function, 3, 0, 0, new int[] { 1 })
                    .AddAlternativeUsingParameterGroups(4, 0, 0, new int[] { 1, 3 });
            }
            else if (request.CurrentParamIndex == 3)
            {
                return GetCalltipUsingParameterGroups(function, 3, 0, 0)
                    .AddAlternativeUsingParameterGroups(4, 0, 0, new int[] { 3 });
            }
            else if (request.CurrentParamIndex == 4)
            {
                return GetCalltipUsingParameterGroups(function, 4, 0, 0);
            }

            return GetSimpleCalltip(function, request.CurrentParamIndex);
        }

        private static CalltipInfo? GetCalltipRank(FunctionMetadata function, CalltipRequest request)
        {
            // On argument 0, groups 0, 1 and 2 are offered, each hiding the groups before it.
            if (request.CurrentParamIndex == 0)
            {
                return GetCalltipUsingParameterGroups(function, 0, 0, 0).AddAlternativeUsingParameterGroups(1, 0, 0, new int[] { 0 }).AddAlternativeUsingParameterGroups(2, 0, 0, new int[] { 0, 1 });
            }

            // keyword0 is set when argument 0 is a keyword. ref0 is set when argument 0 is neither
            // a keyword nor ORDERBY, or when the index is above 1, argument 1 exists and argument
            // 0 is not ORDERBY; && binds tighter than ||.
            bool keyword0 = request.CurrentParamIndex > 0 && request.ParameterTokens[0] != null && DaxParserHelper.IsKeyword(request.ParameterTokens[0]);
            bool ref0 = request.CurrentParamIndex > 0 && request.ParameterTokens[0] != null && !DaxParserHelper.IsKeyword(request.ParameterTokens[0]) && !request.ParameterTokens[0].IsFunction(DaxFunction.ORDERBY) || request.CurrentParamIndex > 1 && request.ParameterTokens[1] != null && !request.ParameterTokens[0].IsFunction(DaxFunction.ORDERBY);
            // refs12 checks every argument after the first, including arguments after the current
            // one, for a blanks keyword type.
            bool refs12 = request.ParameterTokens.Skip(1).Any(t => blanksKeywords.Contains(t.Type));

            if (request.CurrentParamIndex == 1)
            {
                if (keyword0)
                {
                    return GetCalltipUsingParameterGroups(function, 1, 0, 0, new int[] { 0 }).AddAlternativeUsingParameterGroups(2, 0, 0, new int[] { 0, 1 });
                }
                else if (ref0)
                {
                    return GetCalltipUsingParameterGroups(function, 2, 0, 0, new int[] { 0 })
                        .AddAlternativeUsingParameterGroups(3, 0, 0, new int[] { 0, 2 })
                        .AddAlternativeUsingParameterGroups(4, 0, 0, new int[] { 0, 2, 3 })
                        .AddAlternativeUsingParameterGroups(5, 0, 0, new int[] { 0, 2, 3, 4 });
                }
                else
                {
                    return GetCalltipUsingParameterGroups(function, 3, 0, 0, new int[] { 0, 1 })
                        .AddAlternativeUsingParameterGroups(4, 0, 0, new int[] { 0, 1, 3 })
                        .AddAlternativeUsingParameterGroups(5, 0, 0, new int[] { 0, 1, 3, 4 });
                }
            }
            else if (request.CurrentParamIndex == 2)
            {
                if (keyword0)
                {
                    if (ref0)
                    {
                        return GetCalltipUsingParameterGroups(function, 2, 0, 0)
                            .AddAlternativeUsingParameterGroups(3, 0, 0, new int[] { 2 })
                            .AddAlternativeUsingParameterGroups(4, 0, 0, new int[] { 2, 3 })
                            .AddAlternativeUsingParameterGroups(5, 0, 0, new int[] { 2, 3, 4 });
                    }
                    return GetCalltipUsingParameterGroups(function, 3, 0, 0, new int[] { 1 })
                        .AddAlternativeUsingParameterGroups(4, 0, 0, new int[] { 1, 3 })
                        .AddAlternativeUsingParameterGroups(5, 0, 0, new int[] { 1, 3, 4 });
                }
                else if (ref0)
                {
                    // With ref0, a blanks keyword after argument 0 makes group 4 the primary group
                    // at index 2.
                    if (refs12)
                    {
                        return GetCalltipUsingParameterGroups(function, 4, 0, 0, new int[] { 0, 2 })
                            .AddAlternativeUsingParameterGroups(5, 0, 0, new int[] { 0, 2, 4 });
                    }
                    return GetCalltipUsingParameterGroups(function, 3, 0, 0, new int[] { 0 })
                        .AddAlternativeUsingParameterGroups(4, 0, 0, new int[] { 0, 3 })
                        .AddAlternativeUsingParameterGroups(5, 0, 0, new int[] { 0, 3, 4 });
                }
                else if (refs12)
                {
                    return GetCalltipUsingParameterGroups(function, 4, 0, 0, new int[] { 0, 2 })
                        .AddAlternativeUsingParameterGroups(5, 0, 0, new int[] { 0, 2, 4 });
                }
            }
            else if (request.CurrentParamIndex == 3)
            {
                if (refs12)
                {
                    return GetCalltipUsingParameterGroups(function, 4, 0, 0, new int[] { 3 })
                        .AddAlternativeUsingParameterGroups(5, 0, 0, new int[] { 3, 4 });
                }
                return GetCalltipUsingParameterGroups(function, 3, 0, 0)
                    .AddAlternativeUsingParameterGroups(4, 0, 0, new int[] { 3 })
                    .AddAlternativeUsingParameterGroups(5, 0, 0, new int[] { 3, 4 });
            }
            else if (request.CurrentParamIndex == 4)
            {
                return GetCalltipUsingParameterGroups(function, 4, 0, 0).AddAlternativeUsingParameterGroups(5, 0, 0, new int[] { 4 });
            }
            else if (request.CurrentParamIndex == 5)
            {
                return GetCalltipUsingParameterGroups(function, 5, 0, 0);
            }

            return GetSimpleCalltip(function, request.CurrentParamIndex);
        }

        private static CalltipInfo? GetCalltipConcatenatex(FunctionMetadata function, CalltipRequest request)
        {
            // The first three arguments use the flat list. From index 3 on, arguments repeat group
            // 1 counted from 3, so index 4 is offset 1.
            if (request.CurrentParamIndex <= 2)
            {
                return GetSimpleCalltip(function, request.CurrentParamIndex);
            }

            return GetCalltipUsingParameterGroups(function, 1, request.CurrentParamIndex, 3);
        }

        /// <summary>
        /// Builds a calltip that highlights one parameter of a parameter group. The offset
        /// baseParameterIndex - firstGroupParamIndex, modulo the group size, picks the parameter
        /// whose description is shown, and GetSyntaxUsingParameterGroups renders the syntax with
        /// the same arithmetic. A negative base index gives the whole-function calltip, and a
        /// function without groups or a group index out of range gives null.
        /// </summary>
        private static CalltipInfo? GetCalltipUsingParameterGroups(FunctionMetadata function, int groupIndex, int baseParameterIndex, int firstGroupParamIndex, int[]? skipGroups = null, bool skipOptional = false)
        {
            if (baseParameterIndex < 0)
            {
                return GetSimpleCalltip(function, -1);
            }

            CalltipInfo calltip = new()
            {
                Function = function,
                ParameterIndex = baseParameterIndex
            };
            IReadOnlyList<ParameterGroup>? groups = function.ParameterGroups;
            if (groups == null || groupIndex >= groups.Count)
            {
                return null;
            }

            // Optional parameters are dropped exactly as in the syntax call below, so the
            // described parameter and the highlighted one stay the same.
            ParameterMetadata[] ps = skipOptional ? groups[groupIndex].Parameters.Where(p => !p.Optional).ToArray() : groups[groupIndex].Parameters;
            int highlightIndex = (baseParameterIndex - firstGroupParamIndex) % ps.Length;
            calltip.Parameter = ps[highlightIndex];
            calltip.Description = calltip.Parameter.Description;
            calltip.Syntax = GetSyntaxUsingParameterGroups(function, groupIndex, baseParameterIndex, firstGroupParamIndex, skipGroups, skipOptional, out var h);
            calltip.HighlightFrom = h.Item1;
            calltip.HighlightUntil = h.Item2;
            return calltip;
        }

        public static CalltipInfo GetCalltipForFunction(FunctionMetadata function)
        {
            // Function-level calltip built from metadata alone, with no tokens: the function
            // description, with the name highlighted.
            return GetSimpleCalltip(function, -1);
        }

        private static CalltipInfo? GetCalltipInfo(CalltipRequest request)
        {
            // Copies the request's context onto any result: the argument start tokens reordered by
            // TokenIndex, the current argument index, and the function token's index and character
            // position.
            CalltipInfo? calltip = GetCalltipInfoInternal(request);
            if (calltip != null)
            {
                calltip.ParameterTokens = request.ParameterTokens.OrderBy(t => t.TokenIndex).ToList();
                calltip.CurrentParamIndex = request.CurrentParamIndex;
                calltip.FunctionTokenIndex = request.FunctionToken.TokenIndex;
                calltip.FunctionTokenPosition = request.FunctionToken.StartIndex;
            }
            return calltip;
        }

        private static FunctionMetadata? GetFunctionMetadata(string functionName, IModelMetadataProvider? metadataProvider)
        {
            // Built-in DAX functions take precedence over a user-defined function of the same
            // name, and a null provider allows built-ins only.
            if (DaxMetadata.TryGetMetadata(functionName, out FunctionMetadata? daxFunc))
            {
                return daxFunc;
            }

            FunctionMetadata? udf = metadataProvider?.GetUdfMetadata(functionName);
            if (udf != null)
            {
                return udf;
            }

            return null;
        }

        private static CalltipInfo? GetCalltipInfoInternal(CalltipRequest request)
        {
            
            // Dispatches on the function token. Functions without repeatable parameters use the
            // flat list. Repeatable ones are split by shape into a single repeating tail,
            // repeating pairs, or a dedicated builder; a repeatable function matched by none of
            // these gets no calltip.
            int paramIndex = request.CurrentParamIndex;
            int remainingParams = request.RemainingParams;
            FunctionMetadata? function = GetFunctionMetadata(request.FunctionToken.Text, request.ModelMetadataProvider);
            if (function == null)
            {
                return null;
            }
            switch (function.Token)
            {
                case DaxFunction.DATATABLE:
                    return GetDataTableCalltip(function, request);
                case DaxFunction.CLOSINGBALANCEYEAR:
                case DaxFunction.OPENINGBALANCEYEAR:
                case DaxFunction.TOTALYTD:
                    CalltipInfo calltip = GetSimpleCalltip(function, paramIndex);
                    // The alternative is added only on argument 2 and only when RemainingParams is
                    // zero.
                    if (paramIndex == 2 && remainingParams == 0)
                    {
                        calltip.AddAlternative(2, 3);
                    }
                    return calltip;
                case DaxFunction.GROUPBY:
                case DaxFunction.SUMMARIZE:
                    return GetSummarizeGroupByCalltip(function, request);
                case DaxFunction.GROUPCROSSAPPLY:
                case DaxFunction.GROUPCROSSAPPLYTABLE:
                case DaxFunction.SUMMARIZECOLUMNS:
                    return GetSummarizeColumnsGroupByCalltip(function, request);
                case DaxFunction.ROLLUPADDISSUBTOTAL:
                    return GetRollupAddIsSubtotalCalltip(function, request);
                case DaxFunction.FILTERCLUSTER:
                    return GetFilterClusterCalltip(function, request);
                case DaxFunction.ALL:
                case DaxFunction.ALLNOBLANKROW:
                case DaxFunction.ALLSELECTED:
                case DaxFunction.REMOVEFILTERS:
                    return GetAllCalltip(function, request);
                case DaxFunction.SAMPLEAXISWITHLOCALMINMAX:
                    return GetSampleAxisWithLocalMinMaxCalltip(function, request);
                case DaxFunction.INDEX:
                case DaxFunction.OFFSET:
                case DaxFunction.RANK:
                case DaxFunction.ROWNUMBER:
                case DaxFunction.WINDOW:
                    return GetCalltipWindow(function, request);
                case DaxFunction.LINEST:
                    return GetCalltipLineSt(function, request, 1);
                case DaxFunction.LINESTX:
                    return GetCalltipLineSt(function, request, 2);
                case DaxFunction.DATEADD:
                    return GetCalltipDateAdd(function, request);
                default:
                    if (!function.HasRepeatableParameters)
                    {
                        return GetSimpleCalltip(function, paramIndex);
                    }

                    switch (function.Token)
                    {
                        case DaxFunction.ALLEXCEPT:
                        case DaxFunction.AND:
                        case DaxFunction.CALCULATE:
                        case DaxFunction.CALCULATETABLE:
                        case DaxFunction.COALESCE:
                        case DaxFunction.COMBINEVALUES:
                        case DaxFunction.CONTAINSROW:
                        case DaxFunction.CROSSJOIN:
                        case DaxFunction.DETAILROWS:
                        case DaxFunction.ISSELECTEDMEASURE:
                        case DaxFunction.ROLLUP:
                        case DaxFunction.ROLLUPGROUP:
                        case DaxFunction.TREATAS:
                        case DaxFunction.UNION:
                            return GetCalltipTailRepeatable(function, paramIndex);
                        case DaxFunction.ADDCOLUMNS:
                        case DaxFunction.CONTAINS:
                        case DaxFunction.LOOKUP:
                        case DaxFunction.LOOKUPVALUE:
                        case DaxFunction.ROW:
                        case DaxFunction.SELECTCOLUMNS:
                        case DaxFunction.SWITCH:
                            return GetCalltipDoubleTailRepeatable(function, paramIndex, remainingParams);
                        case DaxFunction.ISAFTER:
                        case DaxFunction.ISONORAFTER:
                            return GetCalltipIsOnOrAfter(function, request);
                        case DaxFunction.CONCATENATEX:
                            return GetCalltipConcatenatex(function, request);
                        case DaxFunction.TOPN:
                        case DaxFunction.TOPNPERLEVEL:
                            return GetCalltipDoubleTailRepeatable(function, paramIndex, remainingParams);
                        case DaxFunction.SAMPLE:
                            // For SAMPLE, indexes 0 and 1 are group 0 with their own index. From 2
                            // on they are group 1 with the index less 2, so index 5 gives base 3.
                            return GetCalltipUsingParameterGroups(function, paramIndex >= 2 ? 1 : 0, paramIndex < 2 ? paramIndex : (paramIndex - 2), 0);
                        case DaxFunction.ORDERBY:
                            return GetCalltipDoubleTailRepeatable(function, paramIndex, remainingParams);
                        case DaxFunction.MATCHBY:
                        case DaxFunction.PARTITIONBY:
                            return GetCalltipTailRepeatable(function, paramIndex);
                        default:
                            // Info functions are rendered as repeating pairs.
                            if (function.IsInfoFunction())
                            {
                                return GetCalltipDoubleTailRepeatable(function, paramIndex, remainingParams);
                            }

                            return null;
                    }
            }
        }

        /// <summary>
        /// Result of GetSyntaxHighlightSimple. HighlightTo is the inclusive end, and both bounds
        /// stay 0 when no parameter is highlighted.
        /// </summary>
        private struct SyntaxHighlight
        {
            public string Syntax;

            public int HighlightFrom;

            public int HighlightTo;
        }

        /// <summary>
        /// Token type numbers that the WINDOW and RANK logic treats as blanks keywords. They are
        /// compared with IToken.Type like the TokenTypes constants.
        /// </summary>
        private static readonly int[] blanksKeywords = [52, 53, 54, 26];
        
        /// <summary>
        /// Renders the syntax from the flat parameter list, each parameter followed by a space and
        /// optional ones bracketed, and records the range of the highlighted parameter. Example: a
        /// name ABS with one parameter Number at index 0. "ABS ( " is 6 characters, so the range is
        /// 6 to 11, which is exactly Number.
        /// </summary>
        private static SyntaxHighlight GetSyntaxHighlightSimple(FunctionMetadata function, int highlightParamIndex)
        {
            SyntaxHighlight result = default;
            ParameterMetadata[] ps = function.Parameters;
            int pl = ps.Length;
            string syntax = function.Name + " ( ";
            for (int i = 0; i < pl; i++)
            {
                ParameterMetadata p = ps[i];
                if (i > 0)
                {
                    syntax += ", ";
                }

                if (i == highlightParamIndex)
                {
                    result.HighlightFrom = syntax.Length;
                }

                syntax += p.Optional ? "[" + p.Name + "] " : p.Name + " ";

                if (i == highlightParamIndex)
                {
                    // Subtracting 2 drops the trailing space, so the brackets of an optional
                    // parameter are part of the range.
                    result.HighlightTo = syntax.Length - 2;
                }
            }

            syntax += ")";
            result.Syntax = syntax;
            return result;
        }

        /// <summary>
        /// Renders a signature whose last parameter repeats. Indexes past the last parameter map to
        /// it, and the syntax grows until the current repetition is visible. Example: parameters A
        /// and B at index 3 give X ( A , B1 , [B2] , [B3] , ...) with [B3] highlighted. A negative
        /// index keeps the function description and the name highlighted.
        /// </summary>
        private static CalltipInfo GetCalltipTailRepeatable(FunctionMetadata function, int highlightParamIndex)
        {
            CalltipInfo calltip = new()
            {
                Function = function,
                ParameterIndex = highlightParamIndex,
                Parameter = highlightParamIndex < 0 ? null : function.Parameters[Math.Min(highlightParamIndex, function.Parameters.Length - 1)],
            };

            calltip.Description = calltip.Parameter?.Description ?? function.Description;
            calltip.HighlightFrom = 0;
            calltip.HighlightUntil = calltip.Function.Name.Length - 1;
            // Requires at least one parameter. When the last parameter is optional, its first
            // occurrence is bracketed too.
            bool lastIsOpt = function.Parameters[function.Parameters.Length - 1].Optional;
            ParameterMetadata[] ps = function.Parameters;
            int pl = ps.Length;
            string syntax = function.Name + " ( ";
            for (int i = 0; i < Math.Max(pl, highlightParamIndex + 1); i++)
            {
                ParameterMetadata p = ps[Math.Min(i, pl - 1)];
                if (i > 0)
                {
                    syntax += ", ";
                }

                // The suffix is i - pl + 2: 1 for the last parameter, 2 for its first repeat, and
                // empty for the parameters before it.
                string t = i >= pl - 1 ? (i - pl + 2).ToString() : "";
                if (i == highlightParamIndex)
                {
                    calltip.HighlightFrom = syntax.Length;
                }

                syntax += i >= pl || (lastIsOpt && i == pl - 1) ? "[" + p.Name + t + "] " : p.Name + t + " ";

                if (i == highlightParamIndex)
                {
                    calltip.HighlightUntil = syntax.Length - 2;
                }
            }

            syntax += ", ...)";
            calltip.Syntax = syntax;

            return calltip;
        }

        /// <summary>
        /// Renders a signature whose tail repeats in pairs after the leading required parameters.
        /// begin counts the leading parameters that are neither optional nor repeatable. lastIsOpt
        /// is set when exactly one optional, non-repeatable parameter ends the list. The index
        /// splits into the pair number, highlightParamIndex2, and the metadata parameter,
        /// highlightParamIndex1: begin 1 and index 4 give pair 1 and parameter 1 + (3 % 2) = 2.
        /// </summary>
        private static CalltipInfo GetCalltipDoubleTailRepeatable(FunctionMetadata function, int highlightParamIndex, int remainingParams)
        {
            ParameterMetadata[] ps = function.Parameters;
            int pl = ps.Length;
            int begin = function.Parameters.TakeWhile(p => !p.Optional && !p.Repeatable).Count();
            bool lastIsOpt = function.Parameters.Reverse().TakeWhile(p => p.Optional && !p.Repeatable).Count() == 1;
            int highlightParamIndex2 = highlightParamIndex >= begin ? ((highlightParamIndex - begin) / 2) : -1;
            int highlightParamIndex1 = highlightParamIndex < begin ? highlightParamIndex : (((highlightParamIndex - begin) % 2) + begin);
            // Until a parameter is highlighted, the range covers the function name, with
            // HighlightFrom starting at 0.
            CalltipInfo calltip = new() { Function = function, HighlightUntil = function.Name.Length - 1 };
            ParameterMetadata p1, p2;
            string syntax = function.Name + " ( ";
            string? syntax2 = null;
            for (int i = 0; i < begin; i++)
            {
                if (i > 0)
                {
                    syntax += ", ";
                }

                if (i == highlightParamIndex)
                {
                    calltip.HighlightFrom = syntax.Length;
                }

                syntax += ps[i].Name;

                if (i == highlightParamIndex)
                {
                    calltip.HighlightUntil = syntax.Length - 1;
                }
            }

            // Only the first pair and the highlighted pair are written, and any pairs between them
            // collapse into a single ", ...". Example: begin 1 and index 6 give pair 2. The output
            // is the leading parameter, pair 1, ", ...", and bracketed pair 3 with its second item
            // highlighted.
            for (int i2 = 0; i2 <= Math.Max(highlightParamIndex2, 0); i2++)
            {
                if (i2 == 1 && i2 < highlightParamIndex2)
                {
                    syntax += ", ...";
                }

                if (i2 >= 1 && i2 < highlightParamIndex2)
                {
                    continue;
                }

                for (int i1 = 0; i1 < 2; i1++)
                {
                    int i = begin + (i2 * 2) + i1;
                    // When the current argument is the first item of a later pair, RemainingParams
                    // is zero and a trailing optional parameter exists, the syntax so far is kept
                    // in syntax2. That position can then also be shown as the trailing optional
                    // parameter.
                    if (lastIsOpt && remainingParams == 0 && i1 == 0 && i2 == highlightParamIndex2 && i == highlightParamIndex && i2 > 0)
                    {
                        syntax2 = syntax;
                    }

                    if (i > 0)
                    {
                        syntax += ", ";
                    }

                    if (i == highlightParamIndex)
                    {
                        calltip.HighlightFrom = syntax.Length;
                    }

                    // Pairs after the first are bracketed as optional, and each item carries its
                    // pair number.
                    string syntaxParam = i2 == 0 ? ps[i1 + begin].Name + (i2 + 1).ToString() : "[" + ps[i1 + begin].Name + (i2 + 1).ToString() + "]";
                    syntax += syntaxParam;

                    if (i == highlightParamIndex)
                    {
                        calltip.HighlightUntil = syntax.Length - 1;
                    }
                }
            }

            syntax += ", ...";
            if (lastIsOpt)
            {
                p2 = function.Parameters.Last();
                syntax += ", [" + p2.Name + "]";
                if (syntax2 != null)
                {
                    // hi skips the ", " just appended, so the alternative highlights the bracketed
                    // trailing parameter through its closing bracket.
                    int hi = syntax2.Length + 2;
                    syntax2 += ", [" + p2.Name + "]";
                    calltip.AddAlternative(syntax2 + " ) ", (hi, syntax2.Length - 1), p2);
                }
            }

            syntax += " ) ";
            calltip.Syntax = syntax;
            // An index below begin uses that parameter directly, while -1 gives the function
            // description and no parameter.
            calltip.Description = highlightParamIndex1 == -1 ? function.Description : ps[highlightParamIndex1].Description;
            calltip.Parameter = highlightParamIndex1 < 0 ? null : ps[highlightParamIndex1];
            calltip.ParameterIndex = highlightParamIndex;
            return calltip;
        }
    }
}
