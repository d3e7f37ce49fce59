using Dax.Optimizer.Contracts.Syntax;
using Dax.Vpax.Obfuscator.Common;
using System;
using System.Text;

namespace Dax.Optimizer.Contracts
{
    internal sealed class DeobfuscationContext
    {
        /// <summary>
        /// The analysis whose Dax, SyntaxTokens and RecommendationNodes are rewritten in place; the
        /// context holds no copy of them.
        /// </summary>
        readonly ObjectAnalysis _analysis;

        public DeobfuscationContext(ObjectAnalysis analysis, ObfuscationDictionary dictionary)
        {
            _analysis = analysis;

            Dictionary = dictionary;
        }

        /// <summary>
        /// Gets deobfuscation dictionary.
        /// </summary>
        public ObfuscationDictionary Dictionary { get; }

        public void UpdateTable(SyntaxToken token, string obfuscated, string deobfuscated)
        {
            (string escaped, int escapeDelta) = EscapeDax(deobfuscated, SyntaxTokenType.TABLE);
            if (token.IsQuoted)
            {
                obfuscated = $"'{obfuscated}'";
                escaped = $"'{escaped}'";
            }

            Update(token, obfuscated, escaped, escapeDelta);
        }

        public void UpdateColumnOrMeasure(SyntaxToken token, string obfuscated, string deobfuscated)
        {
            (string escaped, int escapeDelta) = EscapeDax(deobfuscated, SyntaxTokenType.COLUMN_OR_MEASURE);
            // The bracketed form must equal the token text exactly, or Update throws.
            Update(token, $"[{obfuscated}]", $"[{escaped}]", escapeDelta);
        }

        public void UpdateStringLiteral(SyntaxToken token, string obfuscated, string deobfuscated)
        {
            (string escaped, int escapeDelta) = EscapeDax(deobfuscated, SyntaxTokenType.STRING_LITERAL);
            Update(token, $"\"{obfuscated}\"", $"\"{escaped}\"", escapeDelta);
        }

        public void Update(SyntaxToken token, string obfuscated, string deobfuscated, int escapeDelta = 0)
        {
            if (token.Text != obfuscated)
            {
                throw new InvalidOperationException($"Token text does not match obfuscated value: Token[{token.Index}] text [{token.Text}] != [{obfuscated}]");
            }

            StringBuilder dax = new StringBuilder(_analysis.Dax);
            dax.Remove(token.FromChar, obfuscated.Length);
            dax.Insert(token.FromChar, deobfuscated);
            _analysis.Dax = dax.ToString();

            // A positive delta means the text got shorter. For example, replacing [ABCDEF] (8
            // characters) with [Qty] (5 characters) gives a delta of 3, and every later position
            // moves 3 to the left; a longer name (XA restored as Sales) moves them to the right.
            int delta = obfuscated.Length - deobfuscated.Length;
            // A same-length replacement leaves every offset valid, so nothing needs shifting.
            if (delta == 0)
            {
                return;
            }

            // Only positions after the edited token move. Tokens at lower indexes lie before
            // FromChar and keep their offsets. Nodes are compared with the nearer of the token's
            // old and new ends.
            int end = Math.Min(token.ToChar, token.ToChar - delta);
            // Only the edited token's end moves; its start stays. With [ABCDEF] at 10..17 replaced
            // by [Qty], delta 3 gives end = 14 and ToChar becomes 14.
            token.ToChar -= delta;
            // Assumes SyntaxTokens is ordered by position and each token's Index equals its array
            // position, so the entries after it are exactly the tokens that follow in the text.
            for (int i = token.Index + 1; i < _analysis.SyntaxTokens.Length; i++)
            {
                SyntaxToken t = _analysis.SyntaxTokens[i];
                t.FromChar -= delta;
                t.ToChar -= delta;
            }

            // Continuing the example, a node spanning 5..17 has To 17, at or after 14, so it
            // becomes 5..14, while a node starting at 10 keeps its start. Related nodes one level
            // below each recommendation are shifted the same way.
            foreach (var node in _analysis.RecommendationNodes)
            {
                // A node boundary at or after the token's end moves by delta.
                if (node.From >= end)
                {
                    node.From -= delta;
                }

                if (node.To >= end)
                {
                    node.To -= delta;
                }

                foreach (var recommendation in node.Recommendations)
                {
                    foreach (var otherNode in recommendation.RelatedNodes)
                    {
                        if (otherNode.From >= end)
                        {
                            otherNode.From -= delta;
                        }

                        if (otherNode.To >= end)
                        {
                            otherNode.To -= delta;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Doubles the closing delimiter of the token kind inside the restored name, the escape
        /// form DAX uses: a]b becomes a]]b, O'Brien becomes O''Brien, say "hi" becomes say ""hi"".
        /// The second value counts the characters added, one per doubled character. Other token
        /// types throw.
        /// </summary>
        private static (string DaxText, int delta) EscapeDax(string value, SyntaxTokenType tokenType)
        {
            string escaped;
            switch (tokenType)
            {
                case SyntaxTokenType.COLUMN_OR_MEASURE:
                case SyntaxTokenType.UNTERMINATED_COLREF:
                    escaped = value.Replace("]", "]]");
                    return (escaped, escaped.Length - value.Length);
                case SyntaxTokenType.TABLE:
                case SyntaxTokenType.UNTERMINATED_TABLEREF:
                    escaped = value.Replace("'", "''");
                    return (escaped, escaped.Length - value.Length);
                case SyntaxTokenType.STRING_LITERAL:
                    escaped = value.Replace("\"", "\"\"");
                    return (escaped, escaped.Length - value.Length);
                default:
                    throw new InvalidOperationException($"Unsupported token type: {tokenType}");
            }
        }
    }
}
