/*
 * Measure reference in the syntax tree, holding the measure name and an optional table name. Its
 * override maps both names through context.Dictionary and passes the matching tokens to the
 * context to be rewritten. This happens only for leaf nodes with one or two significant tokens. A
 * token spelled like a KPI helper measure, such as "[_Sales Goal]", is handled by rebuilding the
 * underscored KPI name on both sides before the update.
 */
using Newtonsoft.Json;

namespace Dax.Optimizer.Contracts.Syntax
{
    /// <summary>
    /// Represents a reference to a measure defined in the model.
    /// </summary>
    public class SyntaxMeasureRefNode : SyntaxNode
    {
        /// <summary>
        /// Called when serializing an instance of type <see cref="SyntaxMeasureRefNode" />.
        /// </summary>
        [JsonConstructor]
        public SyntaxMeasureRefNode()
        {
        }

        /// <summary>The name of the measure.</summary>
        [JsonProperty("name", Order = 10)]
        public string? Name { get; set; }

        /// <summary>The name of the table.</summary>
        [JsonProperty("table", Order = 11)]
        public string? Table { get; set; }

        internal override void Deobfuscate(DeobfuscationContext context)
        {
            // A node that has children is left unchanged.
            if (!IsLeaf) { return; }

            // Typically two tokens for [<tableName>[<measureName>]:
            // - The table name
            // - The measure name (or alternative measure member name)

            var tokens = Tokens.Where(t => !t.Type.IsCommentOrWhiteSpace()).ToArray();

            // Comments and whitespace are already filtered out. One token is a bare [Measure] and
            // two tokens are Table[Measure]. Any other count leaves both names as they are.
            if (tokens.Length == 1 || tokens.Length == 2)
            {
                if (Table != null && context.Dictionary.TryGetValue(Table, out string? dictionaryTableName))
                {
                    // With a single token there is no table token to rewrite, but the Table
                    // property is still replaced with the mapped name.
                    if (tokens.Length == 2)
                    {
                        var tableToken = tokens[0];

                        // The table token is rewritten only when the lexer typed it as a table.
                        // The Table property is updated either way.
                        if (tableToken.Type == SyntaxTokenType.TABLE || tableToken.Type == SyntaxTokenType.TABLE_OR_VARIABLE)
                        {
                            context.UpdateTable(tableToken, Table, dictionaryTableName);
                        }
                    }

                    Table = dictionaryTableName;
                }

                if (Name != null && context.Dictionary.TryGetValue(Name, out string? dictionaryMemberName))
                {
                    // The member token is always the last significant token, whether the reference
                    // has one token or two.
                    var memberNameToken = tokens[tokens.Length - 1];

                    if (memberNameToken.Type == SyntaxTokenType.COLUMN_OR_MEASURE)
                    {
                        // The lookup above used the plain name. For example, Name "Sales" maps to
                        // "Revenue" and the token reads "[_Sales Goal]", so Name becomes "_Sales
                        // Goal" and the new name becomes "_Revenue Goal". A Name that already ends
                        // in a KPI suffix skips this step.
                        if (!IsKpiMeasureName(Name) &&
                            IsKpiMeasureNameToken(memberNameToken.Text, out string? kpiName))
                        {
                            Name = $"_{Name} {kpiName}";
                            dictionaryMemberName = $"_{dictionaryMemberName} {kpiName}";
                        }

                        context.UpdateColumnOrMeasure(memberNameToken, Name, dictionaryMemberName);
                        // Name changes only when the member token is COLUMN_OR_MEASURE. Otherwise
                        // the measure name keeps its original value even though it was found in
                        // the dictionary.
                        Name = dictionaryMemberName;
                    }
                }
            }
        }

        /// <summary>
        /// Uses an ordinal, case-sensitive match: there must be a leading underscore and a space
        /// before Goal, Status or Trend. "_Margin Status" returns true, while "Margin Status" and
        /// "_Margin status" return false.
        /// </summary>
        internal static bool IsKpiMeasureName(string text)
        {
            if (text.StartsWith("_", StringComparison.Ordinal))
            {
                if (text.EndsWith(" Goal", StringComparison.Ordinal))
                {
                    return true;
                }
                else if (text.EndsWith(" Status", StringComparison.Ordinal))
                {
                    return true;
                }
                else if (text.EndsWith(" Trend", StringComparison.Ordinal))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same test as IsKpiMeasureName, but on bracketed token text. It reports the suffix word
        /// as kpiName, or null when the text does not match.
        /// </summary>
        internal static bool IsKpiMeasureNameToken(string text, out string? kpiName)
        {
            if (text.StartsWith("[_", StringComparison.Ordinal))
            {
                if (text.EndsWith(" Goal]", StringComparison.Ordinal))
                {
                    kpiName = "Goal";
                    return true;
                }
                else if (text.EndsWith(" Status]", StringComparison.Ordinal))
                {
                    kpiName = "Status";
                    return true;
                }
                else if (text.EndsWith(" Trend]", StringComparison.Ordinal))
                {
                    kpiName = "Trend";
                    return true;
                }
            }
            kpiName = null;
            return false;
        }
    }
}
