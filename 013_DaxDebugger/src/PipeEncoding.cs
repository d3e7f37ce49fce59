/*
 * Packs a table's columns, and optionally its rows, into one text value with "|" as the delimiter,
 * then rebuilds typed columns from that text with PATHITEM. In text columns, pipes are swapped for
 * an escape token before joining and restored after splitting, so an embedded pipe cannot shift
 * the item positions. With several rows, the columns within a row are joined by a separate
 * row-level token and the rows by pipes. UnescapeRow turns that token back into pipes so a single
 * row can be split in the same way.
 */
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Syntax;
using Microsoft.AnalysisServices.Tabular;
using static Dax.Analyzer.Syntax.DaxSyntaxFactory;

namespace Dax.Debugger
{
    internal static class PipeEncoding
    {
        public const string CollapsedColumn = "_C";

        public static DaxString Pipe => Str("|");
        private static DaxString EscapedPipe => Str("~!`");
        private static DaxString RowSeparator => Str("~\\`");

        public static DaxExpression EscapePipes(DaxExpression value) => Call(DaxFunction.SUBSTITUTE, value, Pipe, EscapedPipe);
        public static DaxExpression UnescapePipes(DaxExpression value) => Call(DaxFunction.SUBSTITUTE, value, EscapedPipe, Pipe);
        public static DaxExpression UnescapeRow(DaxExpression value) => Call(DaxFunction.SUBSTITUTE, value, RowSeparator, Pipe);

        public static DaxExpression UnescapeValue(DaxColumn column, DaxExpression value)
        {
            // Collapse escapes only string columns, so values of every other type pass through as
            // they are.
            return column.DataType == DataType.String
                ? UnescapePipes(value)
                : value;
        }

        public static DaxExpression Collapse(DaxExpression table, DaxBaseNode parsedTable, bool multipleRowsExpected)
        {
            var columns = parsedTable.Result.Columns;
            var values = columns
                .Select(c => (DaxExpression)
                (c.DataType != DataType.String
                    ? DebugSyntax.Ref(c)
                    : EscapePipes(DebugSyntax.Ref(c))));

            if (multipleRowsExpected)
            {
                // Rows are joined by pipes and each row's columns by RowSeparator, which keeps the
                // two levels apart.
                return Call(DaxFunction.CONCATENATEX, table, Join(values, RowSeparator), Pipe);
            }
            else if (columns.Count == 1)
            {
                // A single column needs no delimiter, so the table is returned as is and escaped
                // only when it holds text.
                return columns[0].DataType != DataType.String
                    ? table
                    : EscapePipes(table);
            }
            else
            {
                // Several columns in one row become a single column named _C that holds the
                // pipe-joined values, which ExpandColumn reads back.
                return Call(DaxFunction.SELECTCOLUMNS, table, Str(CollapsedColumn), Join(values, Pipe));
            }
        }

        private static DaxExpression Join(IEnumerable<DaxExpression> values, DaxString separator)
        {
            // Aggregate is called without a seed, so at least one column is required; a single
            // column yields that column alone.
            return values.Aggregate((left, right) => DebugSyntax.Concat([left, separator, right]));
        }

        public static IEnumerable<DaxExpression> Expand(DaxBaseNode parsedTable)
        {
            // Emits a name and expression pair for each column, in column order.
            return parsedTable.Result.Columns.SelectMany((c, i) => new DaxExpression[]
            {
                Str(c.Name),
                ExpandColumn(c, i)
            });
        }

        private static DaxExpression ExpandColumn(DaxColumn column, int index)
        {
            // PATHITEM is 1-based, so the column at index 0 reads item 1.
            var scalar = Call(DaxFunction.PATHITEM, Column(null, CollapsedColumn), Num(index + 1));
            // Empty text yields BLANK through the IF, which has no else branch, instead of passing
            // "" to the conversion.
            DaxExpression Converted(DaxFunction conversion) => Block([Var("_v", scalar)], Call(DaxFunction.IF, Call(DaxFunction.LEN, VarRef("_v")), Call(conversion, VarRef("_v"))));
            return column.DataType switch
            {
                DataType.DateTime => Converted(DaxFunction.DATEVALUE),
                DataType.Double => Converted(DaxFunction.VALUE),
                DataType.Decimal => Converted(DaxFunction.CURRENCY),
                DataType.Int64 => Converted(DaxFunction.INT),
                DataType.Boolean => Binary(BinaryOperator.AND, scalar, Call(DaxFunction.TRUE)),
                DataType.String => UnescapePipes(scalar),
                _ => scalar,
            };
        }
    }
}
