// Stand-in for Dax.Model.Extractor.TomExtractor: builds the statistics model (Dax.Metadata) from the
// metadata of a TOM model: tables, columns, measures, hierarchies, partitions, calculation groups,
// relationships and roles. Sizes and counts are left for the DMV and statistics extractors.
using System;
using System.Linq;
using Dax.Metadata;
using Dax.Metadata.Extractor;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace Dax.Model.Extractor
{
    public static class TomExtractor
    {
        public static Dax.Metadata.Model GetDaxModel(TOM.Model model, string extractorApp, string extractorVersion)
        {
            var database = model.Database;
            var daxModel = new Dax.Metadata.Model
            {
                ModelName = new DaxName(database?.Name ?? model.Name),
                CompatibilityLevel = database?.CompatibilityLevel ?? 0,
                CompatibilityMode = database?.CompatibilityMode.ToString(),
                ExtractorApp = extractorApp,
                ExtractorAppVersion = extractorVersion,
                ExtractorLib = ExtractorInfo.Name,
                ExtractorLibVersion = ExtractorInfo.Version,
                ExtractionDate = DateTime.UtcNow,
            };

            foreach (var table in model.Tables)
                daxModel.Tables.Add(GetTable(table));

            foreach (var relationship in model.Relationships.OfType<TOM.SingleColumnRelationship>())
            {
                daxModel.Relationships.Add(new Dax.Metadata.Relationship
                {
                    Name = relationship.Name,
                    FromColumn = Find(daxModel, relationship.FromColumn),
                    ToColumn = Find(daxModel, relationship.ToColumn),
                    FromCardinalityType = relationship.FromCardinality.ToString(),
                    ToCardinalityType = relationship.ToCardinality.ToString(),
                    CrossFilteringBehavior = relationship.CrossFilteringBehavior.ToString(),
                    SecurityFilteringBehavior = relationship.SecurityFilteringBehavior.ToString(),
                    JoinOnDateBehavior = relationship.JoinOnDateBehavior.ToString(),
                    RelyOnReferentialIntegrity = relationship.RelyOnReferentialIntegrity,
                    IsActive = relationship.IsActive,
                });
            }

            foreach (var role in model.Roles)
            {
                var daxRole = new Dax.Metadata.Role { RoleName = new DaxName(role.Name) };
                foreach (var permission in role.TablePermissions)
                {
                    daxRole.TablePermissions.Add(new Dax.Metadata.TablePermission
                    {
                        Table = daxModel.Tables.FirstOrDefault(t => t.TableName.Name == permission.Table?.Name),
                        FilterExpression = Expression(permission.FilterExpression),
                    });
                }
                daxModel.Roles.Add(daxRole);
            }

            daxModel.Restore();
            return daxModel;
        }

        private static Dax.Metadata.Table GetTable(TOM.Table table)
        {
            var calculated = table.Partitions.Select(p => p.Source).OfType<TOM.CalculatedPartitionSource>().FirstOrDefault();
            var daxTable = new Dax.Metadata.Table
            {
                TableName = new DaxName(table.Name),
                TableType = table.CalculationGroup != null ? "CalculationGroup" : calculated != null ? "CalculatedTable" : "Table",
                TableExpression = Expression(calculated?.Expression),
                Description = new DaxNote(table.Description),
                IsHidden = table.IsHidden,
            };

            if (table.CalculationGroup != null)
            {
                daxTable.CalculationGroup = new Dax.Metadata.CalculationGroup { Precedence = table.CalculationGroup.Precedence };
                foreach (var item in table.CalculationGroup.CalculationItems)
                {
                    daxTable.CalculationGroup.CalculationItems.Add(new Dax.Metadata.CalculationItem
                    {
                        ItemName = new DaxName(item.Name),
                        ItemExpression = Expression(item.Expression),
                    });
                }
            }

            foreach (var partition in table.Partitions)
                daxTable.Partitions.Add(new Dax.Metadata.Partition { PartitionName = new DaxName(partition.Name) });

            foreach (var column in table.Columns)
            {
                daxTable.Columns.Add(new Dax.Metadata.Column
                {
                    ColumnName = new DaxName(column.Name),
                    ColumnType = column.Type.ToString(),
                    DataType = column.DataType.ToString(),
                    ColumnExpression = Expression((column as TOM.CalculatedColumn)?.Expression),
                    Description = new DaxNote(column.Description),
                    DisplayFolder = new DaxNote(column.DisplayFolder),
                    SortByColumnName = column.SortByColumn == null ? null : new DaxName(column.SortByColumn.Name),
                    EncodingHint = column.EncodingHint.ToString(),
                    FormatString = column.FormatString,
                    IsAvailableInMDX = column.IsAvailableInMDX,
                    IsHidden = column.IsHidden,
                    IsKey = column.IsKey,
                    IsNullable = column.IsNullable,
                    IsUnique = column.IsUnique,
                    KeepUniqueRows = column.KeepUniqueRows,
                });
            }

            foreach (var measure in table.Measures)
            {
                daxTable.Measures.Add(new Dax.Metadata.Measure
                {
                    MeasureName = new DaxName(measure.Name),
                    MeasureExpression = Expression(measure.Expression),
                    FormatString = measure.FormatString,
                    DisplayFolder = new DaxNote(measure.DisplayFolder),
                    Description = new DaxNote(measure.Description),
                    IsHidden = measure.IsHidden,
                    KpiStatusExpression = Expression(measure.KPI?.StatusExpression),
                    KpiTargetExpression = Expression(measure.KPI?.TargetExpression),
                    KpiTargetFormatString = measure.KPI?.TargetFormatString,
                    KpiTrendExpression = Expression(measure.KPI?.TrendExpression),
                    DetailRowsExpression = Expression(measure.DetailRowsDefinition?.Expression),
                });
            }

            foreach (var hierarchy in table.Hierarchies)
            {
                var daxHierarchy = new UserHierarchy { HierarchyName = new DaxName(hierarchy.Name), IsHidden = hierarchy.IsHidden };
                foreach (var level in hierarchy.Levels.OrderBy(l => l.Ordinal))
                    daxHierarchy.Levels.Add(new UserHierarchyLevel { ColumnName = new DaxName(level.Column?.Name) });
                daxTable.UserHierarchies.Add(daxHierarchy);
            }

            return daxTable;
        }

        private static Dax.Metadata.Column Find(Dax.Metadata.Model daxModel, TOM.Column column) =>
            column == null ? null : daxModel.Tables.FirstOrDefault(t => t.TableName.Name == column.Table?.Name)?.Columns.FirstOrDefault(c => c.ColumnName.Name == column.Name);

        private static DaxExpression Expression(string expression) => expression == null ? null : new DaxExpression(expression);
    }
}
