// Stands in for the Dax.Analyzer library: tokenizing a DAX text into plain tokens, and converting
// a text between the English and European list/decimal separators.
using System.Collections.Generic;
using System.Text;
using Antlr4.Runtime;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Internal;

namespace Dax.Analyzer
{
    /// <summary>A token of a DAX text: its type (a DaxLexer constant), text and character range.</summary>
    public sealed class DaxToken
    {
        internal DaxToken(IToken token, string source)
        {
            Type = token.Type;
            Channel = token.Channel;
            StartIndex = token.StartIndex;
            StopIndex = token.StopIndex;
            Index = token.TokenIndex;
            Text = token.Text;
            RawText = source.Substring(token.StartIndex, token.StopIndex - token.StartIndex + 1);
        }

        public int Type { get; }
        public int Channel { get; }
        public int Index { get; }
        public int StartIndex { get; }
        public int StopIndex { get; }
        /// <summary>The text without delimiters ('T' gives T).</summary>
        public string Text { get; }
        /// <summary>The text as written.</summary>
        public string RawText { get; }
        public bool IsHidden => Channel != TokenConstants.DefaultChannel;
        public override string ToString() => RawText;
    }

    public static class DaxTokenizer
    {
        public static IReadOnlyList<DaxToken> Tokenize(string dax, bool includeHidden = true, DaxLocale locale = DaxLocale.English)
        {
            dax ??= "";
            var result = new List<DaxToken>();
            foreach (var t in AstHelper.Tokenize(dax, locale, includeHidden)) result.Add(new DaxToken(t, dax));
            return result;
        }

        /// <summary>
        /// The DAX text reduced to what changes its meaning: the visible tokens, one space apart,
        /// whitespace and comments left out and all but string literals upper-cased (keywords and
        /// names are case-insensitive). Two texts that differ only in layout give the same string.
        /// </summary>
        public static string ToDaxComparableString(string dax)
        {
            var sb = new StringBuilder();
            foreach (var t in Tokenize(dax, false))
            {
                if (sb.Length > 0) sb.Append(' ');
                sb.Append(t.Type == DaxLexer.STRING_LITERAL ? t.RawText : t.RawText.ToUpperInvariant());
            }
            return sb.ToString();
        }

        /// <summary>
        /// Rewrites the separators of a DAX text for the other locale: to European, ',' becomes ';'
        /// and a decimal '.' becomes ','; to English the other way. Strings, names and comments stay.
        /// </summary>
        public static string ConvertDax(string dax, DaxLocale targetLocale)
        {
            if (string.IsNullOrEmpty(dax)) return dax;
            var from = targetLocale == DaxLocale.European ? DaxLocale.English : DaxLocale.European;
            var sb = new StringBuilder();
            foreach (var t in AstHelper.Tokenize(dax, from, true))
            {
                var raw = dax.Substring(t.StartIndex, t.StopIndex - t.StartIndex + 1);
                if (t.Type == DaxLexer.COMMA) sb.Append(targetLocale == DaxLocale.European ? ";" : ",");
                else if (t.Type == DaxLexer.REAL_LITERAL) sb.Append(targetLocale == DaxLocale.European ? raw.Replace('.', ',') : raw.Replace(',', '.'));
                else sb.Append(raw);
            }
            return sb.ToString();
        }
    }
}
