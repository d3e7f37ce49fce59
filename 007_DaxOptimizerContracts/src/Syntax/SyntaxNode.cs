/*
 * Base syntax-tree node that stores only token indexes and child nodes. Character offsets, length,
 * text and tokens are worked out on demand from the owning analysis's token array and DAX string.
 * It is read through SyntaxNodeJsonConverter, and its Children array is left out of JSON when
 * empty. Its virtual renaming method rewrites string literals that name model objects through the
 * context dictionary. Subclasses override it for the names they carry.
 */
using Dax.Optimizer.Contracts.Serialization;
using Newtonsoft.Json;
using System.Diagnostics;

namespace Dax.Optimizer.Contracts.Syntax
{
    /// <summary>
    /// A node from the syntax tree of a <see cref="IExpression" />.
    /// </summary>
    [JsonConverter(typeof(SyntaxNodeJsonConverter))]
    [DebuggerDisplay("{Type,nq} [{FromToken},{ToToken}]")]
    public class SyntaxNode
    {
        /// <summary>
        /// These names must match the JsonProperty names below, because the converter looks up
        /// "type" and the contract resolver matches "children" by these constants.
        /// </summary>
        internal const string ChildrenPropertyName = "children";
        internal const string TypePropertyName = "type";

        /// <summary>
        /// Not part of the JSON, so it must be assigned before FromChar, ToChar, Text or Tokens are
        /// read. Each of those dereferences it.
        /// </summary>
        internal ObjectAnalysis _analysis;

        /// <summary>
        /// Called when serializing an instance of type <see cref="SyntaxNode" />.
        /// </summary>
        [JsonConstructor]
        public SyntaxNode()
        {
        }

        /// <summary>The type of the node.</summary>
        [JsonProperty("type", Order = 0)]
        public SyntaxNodeType Type { get; set; }

        /// <summary>The from token.</summary>
        [JsonProperty("fromToken", Order = 1)]
        public int? FromToken { get; set; }

        /// <summary>The to token.</summary>
        [JsonProperty("toToken", Order = 2)]
        public int? ToToken { get; set; }

        /// <summary>The children of the node.</summary>
        [JsonProperty("children", Order = 100)]
        public SyntaxNode[] Children { get; set; } = Array.Empty<SyntaxNode>();

        /// <summary>The length of the text in number of characters.</summary>
        [JsonIgnore]
        public int? Length
        {
            get
            {
                if (ToChar.HasValue && FromChar.HasValue)
                {
                    // Both ends are inclusive. For example, FromChar 4 and ToChar 9 give a length
                    // of 6.
                    return ToChar.GetValueOrDefault() - FromChar.GetValueOrDefault() + 1;
                }
                else
                {
                    return default;
                }
            }
        }

        /// <summary>The zero-based offset from the character position.</summary>
        [JsonIgnore]
        public int? FromChar
        {
            get
            {
                if (!FromToken.HasValue) { return default; }
                // A null FromToken, or an index beyond SyntaxTokens, yields null instead of
                // throwing.
                return _analysis.SyntaxTokens.ElementAtOrDefault(FromToken.Value)?.FromChar;
            }
        }

        /// <summary>The zero-based offset to the character position.</summary>
        [JsonIgnore]
        public int? ToChar
        {
            get
            {
                if (!ToToken.HasValue) { return default; }
                return _analysis.SyntaxTokens.ElementAtOrDefault(ToToken.Value)?.ToChar;
            }
        }

        /// <summary>A value indicating whether the node has no children.</summary>
        [JsonIgnore]
        public bool IsLeaf => Children.Length == 0;

        /// <summary>A value indicating whether the node represents a single token.</summary>
        [JsonIgnore]
        public bool IsSingle => FromToken is not null && ToToken is not null && FromToken == ToToken;

        /// <summary>The text from DAX expression for the range of the node.</summary>
        [JsonIgnore]
        public string? Text
        {
            get
            {
                // Returns null whenever either end of the range cannot be resolved to a character
                // offset.
                if (!FromChar.HasValue || !Length.HasValue)
                {
                    return default;
                }
                else
                {
                    return _analysis.Dax.Substring(FromChar!.Value, Length!.Value);
                }
            }
        }

        [JsonIgnore]
        public IEnumerable<SyntaxToken> Tokens
        {
            get
            {
                // The iterator runs again on each enumeration. It indexes the array directly, so
                // unlike FromChar, an index outside SyntaxTokens throws here.
                if (FromToken.HasValue && ToToken.HasValue)
                {
                    // Inclusive index range
                    for (int tokenIndex = FromToken.Value; tokenIndex <= ToToken.Value; tokenIndex++)
                    {
                        yield return _analysis.SyntaxTokens[tokenIndex];
                    }
                }
            }
        }

        internal virtual void Deobfuscate(DeobfuscationContext context)
        {
            // Only literal and DATATABLE nodes are handled in the base class; every other type
            // does nothing.
            switch (Type)
            {
                case SyntaxNodeType.LiteralNode:
                case SyntaxNodeType.DataTableNode:
                    // && binds tighter than ||, so this accepts a leaf literal spanning exactly
                    // one token, or any DataTableNode whatever its shape or children.
                    if (IsLeaf && IsSingle || Type == SyntaxNodeType.DataTableNode)
                    {
                        foreach (var stringLiteralToken in Tokens.Where(t => t.Type == SyntaxTokenType.STRING_LITERAL))
                        {
                            string text = stringLiteralToken.Text;

                            if (text.StartsWith("\"", StringComparison.Ordinal) && text.EndsWith("\"", StringComparison.Ordinal))
                            {
                                // Strips the surrounding double quotes, so a token reading "Sales"
                                // with its quotes gives the text Sales.
                                text = text.Substring(1, text.Length - 2);

                                if (IsColumnReference(text, out string? table, out string? column))
                                {
                                    // "DimDate[Date]"
                                    //
                                    // text   := DimDate[Date]
                                    // table  := DimDate
                                    // column := Date

                                    if (context.Dictionary.TryGetValue(table, out string? deobfuscatedTable) &&
                                        context.Dictionary.TryGetValue(column, out string? deobfuscatedColumn))
                                    {
                                        context.Update(stringLiteralToken, $"\"{text}\"", $"\"{deobfuscatedTable}[{deobfuscatedColumn}]\"");
                                    }
                                }
                                else
                                {
                                    // Text that is not in Table[Column] form is looked up as a
                                    // single name.
                                    if (context.Dictionary.TryGetValue(text, out string? deobfuscatedName))
                                    {
                                        context.UpdateStringLiteral(stringLiteralToken, text, deobfuscatedName);
                                    }
                                }
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// The split uses the last '[', and pos &gt; 0 requires a non-empty table part. For
        /// "DimDate[Date]" (length 13), pos is 7, so table is "DimDate" and column is Substring(8,
        /// 4), which is "Date". For "[Date]", pos is 0 and the method returns false.
        /// </summary>
        internal static bool IsColumnReference(string value, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out string? table, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out string? column)
        {
            int pos = value.LastIndexOf('[');
            if (pos > 0 && value.EndsWith("]", StringComparison.Ordinal))
            {
                table = value.Substring(0, pos);
                column = value.Substring(pos + 1, value.Length - pos - 2);
                return true;
            }

            table = null;
            column = null;
            return false;
        }
    }
}
