/*
 * Keyed collection of column filters indexed by their Column, so adding a second filter on the
 * same column throws.
 */
using Microsoft.AnalysisServices.Tabular;
using System.Collections.ObjectModel;

namespace Dax.Debugger
{
    class ColumnValueFilters : KeyedCollection<Column, ColumnValueFilter>
    {
        protected override Column GetKeyForItem(ColumnValueFilter item) => item.Column;
    }
}
