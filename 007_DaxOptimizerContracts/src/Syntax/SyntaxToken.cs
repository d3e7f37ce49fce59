using Newtonsoft.Json;
using System.Diagnostics;

namespace Dax.Optimizer.Contracts.Syntax
{
    /// <summary>
    /// A lexical token the from DAX expression.
    /// </summary>
    [DebuggerDisplay("{Type,nq} [{Text,nq}]")]
    public class SyntaxToken
    {
        /// <summary>
        /// Must be assigned before Index, Text, IsQuoted or IsBracketed is read.
        /// </summary>
        internal ObjectAnalysis _analysis;

        /// <summary>
        /// Called when serializing an instance of type <see cref="SyntaxToken" />.
        /// </summary>
        [JsonConstructor]
        public SyntaxToken()
        {
        }

        /// <summary>The type of token.</summary>
        [JsonProperty("type")]
        public SyntaxTokenType Type { get; set; }

        /// <summary>The zero-based offset from the character position in the DAX expression.</summary>
        [JsonProperty("fromChar")]
        public int FromChar { get; set; }

        /// <summary>The zero-based offset to the character position in the DAX expression.</summary>
        [JsonProperty("toChar")]
        public int ToChar { get; set; }

        /// <summary>The zero-based index of the token from the syntax token collection.</summary>
        [JsonIgnore]
        public int Index => Array.IndexOf(_analysis.SyntaxTokens, this);

        /// <summary>The length of the text in number of characters.</summary>
        [JsonIgnore]
        public int Length => ToChar - FromChar + 1;

        /// <summary>The text from DAX expression for the token.</summary>
        [JsonIgnore]
        public string Text => _analysis.Dax.Substring(FromChar, Length);

        /// <summary>
        /// True when the text both starts and ends with a single quote. A lone "'" token also
        /// counts, because one character satisfies both checks.
        /// </summary>
        [JsonIgnore]
        public bool IsQuoted
        {
            get
            {
                // Text builds a new substring on every read, so it is read once here.
                string text = Text;
                return text.StartsWith("'", StringComparison.Ordinal) && text.EndsWith("'", StringComparison.Ordinal);
            }
        }

        /// <summary>
        /// True when the text starts with '[' and ends with ']', as in "[Date]".
        /// </summary>
        [JsonIgnore]
        public bool IsBracketed
        {
            get
            {
                string text = Text;
                return text.StartsWith("[", StringComparison.Ordinal) && text.EndsWith("]", StringComparison.Ordinal);
            }
        }
    }
}
