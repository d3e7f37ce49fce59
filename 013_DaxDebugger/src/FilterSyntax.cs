/*
 * Builds DAX filter expressions from column filters and from the values of a debugged result row.
 * Raw .NET values go through Value, which turns them into DAX literals. ColumnFilter wraps those
 * literals in comparisons, IN lists, TREATAS, or a FILTER over ALL. RowFilter orders a row's
 * values by the result column layout, turns each one into an equality on a quoted column
 * reference, and ANDs them together.
 */
using System.Collections.Immutable;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Syntax;
using static Dax.Analyzer.Syntax.DaxSyntaxFactory;

namespace Dax.Debugger
{
    internal static class FilterSyntax
    {
        /// <summary>
        /// Matches plain invariant-culture numeric text such as "-12", "3.5" or "1E+20",
        /// case-insensitively, so Value can emit it as a number literal; any other text is written
        /// verbatim.
        /// </summary>
        private static readonly Regex NumberLiteral = new Regex(@"^-?[0-9]+(\.[0-9]+)?(E[+-]?[0-9]+)?$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        public static DaxExpression ColumnFilter(ColumnValueFilter filter, bool useTreatAs, bool useRelated)
        {
            var column = DebugSyntax.Ref(filter.Column);
            // The column is wrapped in RELATED when asked, and this overload never requests a
            // table filter.
            return ColumnFilter(
                useRelated ? Call(DaxFunction.RELATED, column) : column,
                useTreatAs,
                filter.FilterType,
                createTableFilter: false,
                filter.FilterValues);
        }

        public static DaxExpression ColumnFilter(DaxExpression column, bool useTreatAs, ColumnFilterType filterType, bool createTableFilter, IList<object> filterValues)
        {
            // Every value is converted up front, and the cases below index the array directly, so
            // Between needs two values and the single-operator cases need at least one or the
            // index throws.
            var values = filterValues.Select(Value).ToArray();

            DaxExpression filter;

            switch (filterType)
            {
                case ColumnFilterType.Equal:
                case ColumnFilterType.In:
                    if (useTreatAs)
                    {
                        // TREATAS is returned at once, so createTableFilter has no effect on this
                        // path.
                        return Call(DaxFunction.TREATAS, TableCtor(values), column);
                    }
                    else
                    {
                        // Exactly one value becomes column = value; any other count, zero
                        // included, becomes column IN {values}.
                        filter = values.Length != 1
                            ? In(column, TableCtor(values))
                            : Binary(BinaryOperator.EQ, column, values[0]);
                    }
                    break;

                case ColumnFilterType.NotIn:
                    filter = Not(In(column, TableCtor(values)));
                    break;

                case ColumnFilterType.Between:
                    // Both bounds are inclusive, with values[0] as the lower bound and values[1]
                    // as the upper.
                    filter = Binary(BinaryOperator.AND, Binary(BinaryOperator.GEQ, column, values[0]), Binary(BinaryOperator.LEQ, column, values[1]));
                    break;

                default:
                    filter = Binary(Operator(filterType), column, values[0]);
                    break;
            }

            // FILTER(ALL(column), filter) turns the predicate into a table that iterates every
            // value of the column, whatever filters already apply to it.
            return createTableFilter
                ? Call(DaxFunction.FILTER, Call(DaxFunction.ALL, column), filter)
                : filter;
        }

        /// <summary>
        /// Only comparison types map here; In, NotIn and Between are handled before ColumnFilter
        /// reaches its default case, and any other type throws NotSupportedException.
        /// </summary>
        private static BinaryOperator Operator(ColumnFilterType filterType)
        {
            return filterType switch
            {
                ColumnFilterType.Equal => BinaryOperator.EQ,
                ColumnFilterType.NotEqual => BinaryOperator.NEQ,
                ColumnFilterType.GreaterThan => BinaryOperator.GT,
                ColumnFilterType.LessThan => BinaryOperator.LT,
                ColumnFilterType.GreaterThanOrEqual => BinaryOperator.GEQ,
                ColumnFilterType.LessThanOrEqual => BinaryOperator.LEQ,
                _ => throw new NotSupportedException()
            };
        }

        public static DaxExpression Value(object value)
        {
            switch (value)
            {
                case (null or DBNull):
                    return Blank();

                case string s:
                    return Str(s);

                case DateTime d:
                    var date = Call(DaxFunction.DATE, Num(d.Year), Num(d.Month), Num(d.Day));
                    // A time part is added only when it is not midnight, so 14:30:15 gives DATE(y,
                    // m, d) + TIME(14, 30, 15); fractions of a second are not carried over.
                    return d == d.Date
                        ? date
                        : Binary(BinaryOperator.ADD, date, Call(DaxFunction.TIME, Num(d.Hour), Num(d.Minute), Num(d.Second)));

                case byte[] binaryValue:
                    return BinaryValue(binaryValue);

                case bool b:
                    return Bool(b);

                default:
                    // Remaining types are formatted with the invariant culture, so decimals always
                    // use "." and can match NumberLiteral.
                    var str = Convert.ToString(value, CultureInfo.InvariantCulture)!;
                    return NumberLiteral.IsMatch(str)
                        ? new DaxNumber(str)
                        : Verbatim(str, false);
            }
        }

        private static DaxExpression BinaryValue(byte[] binaryValue)
        {
            var base64 = Convert.ToBase64String(binaryValue);
            // A 100-character string gives 2 segments of 76 and 24 characters; an exact multiple
            // such as 152 gives a third, empty segment that holds only its trailing space.
            var numSegments = (base64.Length / 76) + 1;
            const int segmentLength = 76;
            
            // Each segment is followed by a space and a line feed, UNICHAR(10), and all of them
            // are joined into one concatenation.
            return DebugSyntax.Concat(Enumerable.Range(0, numSegments).SelectMany(i => new DaxExpression[]
            {
                Str(base64.Substring(i * segmentLength, (i == numSegments - 1) ? (base64.Length % segmentLength) : segmentLength) + " "),
                Call(DaxFunction.UNICHAR, Num(10))
            }));
        }

        public static DaxExpression? RowFilter(DebugEntryPoint entryPoint, ImmutableHashSet<string>? include = null)
        {
            // Columns that carry an extension expression are left out of the filter.
            var extColumns = entryPoint.QueryNode.Result.Columns
                .Where(c => c.ExtensionColumnExpression != null)
                .Select(c => c.GetSourceColumnRef())
                .ToHashSet();

            var filters = GetOrderedRowValues(entryPoint)
                .Where(rv => !extColumns.Contains(rv.Key) && (include == null || include.Contains(rv.Key)))
                .Select(rv => ColumnFilter(ResultColumnRef(rv.Key), useTreatAs: false, ColumnFilterType.Equal, createTableFilter: false, filterValues: [rv.Value]))
                .ToList();

            // Returns null rather than an empty AND when no filters remain.
            return filters.Count > 0 ? DebugSyntax.And(filters) : null;
        }

        private static IEnumerable<KeyValuePair<string, object>> GetOrderedRowValues(DebugEntryPoint entryPoint)
        {
            var columnOrder = new Dictionary<string, int>();
            foreach (var resultCol in entryPoint.QueryNode.Result.Columns)
            {
                // When a source column ref repeats, its first position wins, because TryAdd keeps
                // the earliest index.
                columnOrder.TryAdd(resultCol.GetSourceColumnRef(), columnOrder.Count);
            }

            // Keys that are not result columns sort last, and ties are broken by ordinal key so
            // the order is deterministic.
            return entryPoint.RowValues
                .OrderBy(rv => columnOrder.TryGetValue(rv.Key, out var order) ? order : int.MaxValue)
                .ThenBy(rv => rv.Key, StringComparer.Ordinal);
        }

        private static DaxExpression ResultColumnRef(string columnName)
        {
            // The table part of an unquoted Table[Column] name is quoted, with embedded
            // apostrophes doubled: Sales[Amount] becomes 'Sales'[Amount], and Q'1[X] becomes
            // 'Q''1'[X]. Names that start with "[" or a quote pass through unchanged.
            if (columnName.EndsWith("]") && !columnName.StartsWith("'") && columnName.IndexOf('[') > 0)
            {
                columnName = "'" + columnName[..columnName.IndexOf('[')].Replace("'", "''") + "'" + columnName[columnName.IndexOf('[')..];
            }

            return DebugSyntax.Parse(columnName);
        }
    }
}
