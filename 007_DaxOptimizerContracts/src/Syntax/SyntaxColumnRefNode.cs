using Newtonsoft.Json;
using System;
using System.Linq;

namespace Dax.Optimizer.Contracts.Syntax
{
    public class SyntaxColumnRefNode : SyntaxNode
    {
        [JsonConstructor]
        public SyntaxColumnRefNode()
        {
        }

        /// <summary>
        /// Unqualified column/measure name used in the expression.
        /// </summary>
        [JsonProperty("name", Order = 10)]
        public string Name { get; set; }

        /// <summary>
        /// Table name (if expression is fully qualified).
        /// </summary>
        [JsonProperty("table", Order = 11)]
        public string Table { get; set; }

        /// <summary>
        /// Handles only nodes whose IsLeaf is true and whose tokens, ignoring comments and
        /// whitespace, number one ([Col]) or two ('Tbl'[Col]); any other node is left unchanged.
        /// </summary>
        internal override void Deobfuscate(DeobfuscationContext context)
        {
            if (!IsLeaf)
            {
                // not a leaf, likely not deobfuscatable
                return;
            }

            SyntaxToken[] tokens = Tokens.Where(t => !t.Type.IsCommentOrWhiteSpace()).ToArray();

            if (tokens.Length != 1 && tokens.Length != 2)
            {
                // unknown column reference syntax
                return;
            }

            // The table goes first because its edit shifts the later column token's offsets, which
            // the column update then relies on. Table is restored even when no table token is
            // rewritten, as in the one-token form.
            if (Table != null && context.Dictionary.TryGetValue(Table, out string deobfuscatedTable))
            {
                if (tokens.Length == 2)
                {
                    SyntaxToken tableToken = tokens[0];
                    // TABLE_OR_VARIABLE tokens are escaped with the table rules, doubling single
                    // quotes.
                    if (tableToken.Type == SyntaxTokenType.TABLE || tableToken.Type == SyntaxTokenType.TABLE_OR_VARIABLE)
                    {
                        context.UpdateTable(tableToken, Table, deobfuscatedTable);
                    }
                }

                Table = deobfuscatedTable;
            }

            // The column is always the last remaining token; when that token is not
            // COLUMN_OR_MEASURE, neither the text nor Name changes, unlike Table above.
            if (Name != null && context.Dictionary.TryGetValue(Name, out string deobfuscatedColumn))
            {
                SyntaxToken colToken = tokens[tokens.Length - 1];
                if (colToken.Type == SyntaxTokenType.COLUMN_OR_MEASURE)
                {
                    context.UpdateColumnOrMeasure(colToken, Name, deobfuscatedColumn);
                    Name = deobfuscatedColumn;
                }
            }
        }
    }
}
