using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Internal;
using SydeLor.Shared.Localization;
using System;
using System.Text;
using Antlr4.Runtime;
using Dax.Analyzer.Util;

namespace SydeLor.Features.Formatting
{
    static class FunctionNodeExtension
    {
        public static bool HasOptionalOrRepeatableParameters(this FunctionNode fn)
        {
            var meta = DaxMetadata.Functions[fn.Function];
            return meta.HasOptionalParameters || meta.HasRepeatableParameters;
        }

        /// <summary>
        /// Determines whether the function uses optional or repeatable parameters, e.g.
        ///   - DIVIDE(number; divisor; [alternateResult]) =&gt; true
        ///   - CURRENCY(value; [currencycode]; [culturename]) =&gt; true
        /// </summary>
        /// <param name="fn">The parsed function node.</param>
        /// <param name="currentArgCount">The passed parameters so far.</param>
        public static bool UsesOptionalOrRepeatableParameters<T>(this FunctionNodeBase<T> fn, int currentArgCount)
            where T : ParserRuleContext
        {
            // A node with no resolved function has no metadata entry to look up, so it is treated
            // as using none.
            if (fn.Function == DaxFunction.None)
                return false;

            var meta = DaxMetadata.Functions[fn.Function];

            if (!meta.HasOptionalParameters && !meta.HasRepeatableParameters)
                return false;

            // Optional or repeatable use starts once the argument count reaches the position of
            // the first parameter flagged either way; with DIVIDE that is index 2, so a third
            // argument makes this true.
            return currentArgCount >= meta.Parameters.FirstIndexOf(p => (p.Optional || p.Repeatable));
        }
    }

    static class StringBuilderExtension
    {
        public static void Append(this StringBuilder builder, string text, int repeat)
        {
            for (int i = 0; i < repeat; i++)
            {
                builder.Append(text);
            }
        }

        public static bool IsWhiteSpace(this StringBuilder builder, int charIndex)
        {
            return charIndex >= 0 && charIndex < builder.Length && char.IsWhiteSpace(builder[charIndex]);
        }

        /// <param name="fromChar">=a_i, a_(i+1)</param>
        /// <param name="newLineCount">=n</param>
        public static int GetNewLineIndex(this StringBuilder builder, int fromChar, int newLineCount)
        {
            // A newLineCount of 0 returns fromChar at once, provided fromChar is inside the
            // builder.
            for (int i = fromChar; i < builder.Length; i++)
            {
                if (newLineCount == 0)
                    return i;

                if (builder[i] == '\n')
                    newLineCount--;
                else if (builder[i] != ' ' && builder[i] != '\t')
                    return i - 1;
            }
            // Running off the end before n newlines are seen falls back to fromChar, not to the
            // end of the text.
            return fromChar;
        }

        public static int NewLinesBetween(this StringBuilder builder, IToken afterToken, IToken beforeToken)
        {
            int newLineCounter = 0;
            // Token indices are used as builder positions, so the builder must still hold the same
            // text the tokens were read from.
            for (int i = afterToken.StopIndex + 1; i < beforeToken.StartIndex; i++)
            {
                if (builder[i] == '\n')
                    newLineCounter++;
            }
            return newLineCounter;
        }

        /// <summary>
        /// Returns the indent of the current line where the "&lt;paramref name="text"/&gt;" is probably located.
        /// </summary>
        /// <param name="text">Any text with replaced tabs with indentWidth spaces.</param>
        /// <param name="characterPosition">Any character position in "text".</param>
        /// <param name="indentWidth">Width of one indent level in characters.</param>
        /// <returns>Number of spaces between beginning of the line and the first not whitespace character.</returns>
        public static int GetLineIndent(this string text, int characterPosition, int indentWidth)
        {
            int indent = 0;
            // The scan runs backwards and resets on every non-whitespace character, so only the
            // leading whitespace of the line is counted. For "a\n  b" at position 4 the result is
            // 2. A line with no preceding newline is measured back to the start of the text.
            for (; characterPosition >= 0; characterPosition--)
            {
                char c = text[characterPosition];
                if (c == ' ')
                    indent++;
                else if (c == '\t')
                    indent += indentWidth;
                else if (c == '\n')
                    return indent;
                else
                    indent = 0;
            }
            return indent;
        }

        public static int GetLineIndent(this StringBuilder builder, int characterPosition, int indentWidth)
        {
            int indent = 0;
            for (; characterPosition >= 0; characterPosition--)
            {
                char c = builder[characterPosition];
                if (c == ' ')
                    indent++;
                else if (c == '\t')
                    indent += indentWidth;
                else if (c == '\n')
                    return indent;
                else
                    indent = 0;
            }
            return indent;
        }
    }

    public class CannotFormatException : Exception
    {
        public CannotFormatException(IToken token) :
            base(string.Format(Strings.FormatErrorSyntaxAtLine, token.Line))
        {
        }

         public CannotFormatException(string message) :
            base(string.Format(Strings.FormatErrorGeneric, message))
         {
         }
    }
}
