// Stands in for the Dax.Analyzer library: reading and writing the DAX text of each DaxProperty of a
// TOM object.
using Microsoft.AnalysisServices.Tabular;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace Dax.Analyzer
{
    internal static class DaxPropertyAccess
    {
        public static string Get(MetadataObject owner, DaxProperty property)
        {
            switch (property)
            {
                case DaxProperty.Expression:
                    return owner switch
                    {
                        Measure m => m.Expression,
                        TOM.CalculatedColumn c => c.Expression,
                        TOM.Function f => f.Expression,
                        CalculationItem ci => ci.Expression,
                        Partition p => (p.Source as CalculatedPartitionSource)?.Expression,
                        CalculatedPartitionSource s => s.Expression,
                        TablePermission tp => tp.FilterExpression,
                        _ => null,
                    };
                case DaxProperty.ColumnExpression: return (owner as TOM.CalculatedColumn)?.Expression;
                case DaxProperty.TableExpression:
                    return owner switch
                    {
                        CalculatedPartitionSource s => s.Expression,
                        Partition p => (p.Source as CalculatedPartitionSource)?.Expression,
                        Table t => CalculatedSource(t)?.Expression,
                        _ => null,
                    };
                case DaxProperty.FilterExpression: return (owner as TablePermission)?.FilterExpression;
                case DaxProperty.CalculationItemExpression: return (owner as CalculationItem)?.Expression;
                case DaxProperty.FunctionBody: return (owner as TOM.Function)?.Expression;
                case DaxProperty.DetailRowsExpression: return (owner as Measure)?.DetailRowsDefinition?.Expression;
                case DaxProperty.DefaultDetailRowsExpression: return (owner as Table)?.DefaultDetailRowsDefinition?.Expression;
                case DaxProperty.FormatStringExpression:
                    return owner is Measure fm ? fm.FormatStringDefinition?.Expression : (owner as CalculationItem)?.FormatStringDefinition?.Expression;
                case DaxProperty.CalculationItemFormatStringExpression: return (owner as CalculationItem)?.FormatStringDefinition?.Expression;
                case DaxProperty.KPIStatusExpression: return (owner as Measure)?.KPI?.StatusExpression ?? (owner as KPI)?.StatusExpression;
                case DaxProperty.KPITargetExpression: return (owner as Measure)?.KPI?.TargetExpression ?? (owner as KPI)?.TargetExpression;
                case DaxProperty.KPITrendExpression: return (owner as Measure)?.KPI?.TrendExpression ?? (owner as KPI)?.TrendExpression;
                case DaxProperty.MultipleOrEmptySelectionExpression: return Group(owner)?.MultipleOrEmptySelectionExpression?.Expression;
                case DaxProperty.MultipleOrEmptySelectionFormatStringExpression: return Group(owner)?.MultipleOrEmptySelectionExpression?.FormatStringDefinition?.Expression;
                case DaxProperty.NoSelectionExpression: return Group(owner)?.NoSelectionExpression?.Expression;
                case DaxProperty.NoSelectionFormatStringExpression: return Group(owner)?.NoSelectionExpression?.FormatStringDefinition?.Expression;
                case DaxProperty.DataCoverageDefinitionExpression: return (owner as Partition)?.DataCoverageDefinition?.Expression;
                default: return null;
            }
        }

        private static CalculationGroup Group(MetadataObject owner) => owner as CalculationGroup ?? (owner as Table)?.CalculationGroup;

        internal static CalculatedPartitionSource CalculatedSource(Table table)
        {
            foreach (var p in table.Partitions)
                if (p.Source is CalculatedPartitionSource s) return s;
            return null;
        }

        public static string DisplayName(MetadataObject obj) => obj switch
        {
            Measure m => $"[{m.Name}]",
            Column c => $"'{c.Table?.Name}'[{c.Name}]",
            Table t => $"'{t.Name}'",
            TablePermission tp => $"{tp.Role?.Name} '{tp.Table?.Name}'",
            CalculationItem ci => $"'{ci.CalculationGroup?.Table?.Name}'[{ci.Name}]",
            CalculationGroup g => $"'{g.Table?.Name}'",
            KPI k => $"[{k.Measure?.Name}] KPI",
            CalculatedPartitionSource s => $"'{(s.Parent as Partition)?.Table?.Name}'",
            Partition p => $"'{p.Table?.Name}' {p.Name}",
            NamedMetadataObject n => n.Name,
            _ => obj?.ToString(),
        };
    }
}
