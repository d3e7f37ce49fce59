using System.Collections.Generic;
using System.Linq;
using Dax.Analyzer;
using Dax.Analyzer.Syntax;
using static Dax.Analyzer.Syntax.DaxSyntaxFactory;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace Dax.Debugger
{
    /// <summary>
    /// Turns the filters of a CALCULATETABLE, grouped by the table they filter, into filters that
    /// keep auto-exist: the filters on one table become a single filter on the combinations of
    /// their columns that exist in that table.
    /// </summary>
    internal static class AutoExistFilterConverter
    {
        public static void AddFilter(Dictionary<TOM.Table, List<IToggleableLineageFilter>> filtersByTable, TOM.Table table, IToggleableLineageFilter filter)
        {
            if (!filtersByTable.TryGetValue(table, out var filters))
                filtersByTable[table] = filters = new List<IToggleableLineageFilter>();
            filters.Add(filter);
        }

        public static IEnumerable<DaxExpression> GetEquivalentFilters(Dictionary<TOM.Table, List<IToggleableLineageFilter>> filtersByTable, bool allowTreatAs)
        {
            foreach (var entry in filtersByTable)
            {
                var filters = entry.Value;
                if (filters.Count == 1)
                {
                    yield return filters[0].ToSyntax(allowTreatAs);
                    continue;
                }
                // SUMMARIZE(table, columns...) holds the existing combinations; filtered by every
                // filter of the table, they are the rows that the filters together leave.
                var columns = filters.SelectMany(f => f.LineageColumns).Where(c => c.Table == entry.Key).Distinct().Select(DebugSyntax.Ref);
                yield return DebugSyntax.Call(DaxFunction.CALCULATETABLE, new DaxExpression[]
                {
                    DebugSyntax.Call(DaxFunction.SUMMARIZE, new DaxExpression[] { Table(entry.Key) }.Concat(columns))
                }.Concat(filters.Select(f => f.ToSyntax(allowTreatAs))));
            }
        }
    }
}
