/*
 * Builds an in-memory TOM Database from a DAX metadata model, for files that contain no TOM.
 * TomFromVpax creates the database and model, then adds tables, relationships and roles in that
 * order. Relationships and table permissions resolve their columns and tables through tomModel.Get
 * against objects already added. Within a table, columns come first, because sort-by links,
 * measures and hierarchy levels look columns up by name. Only properties relevant to model
 * statistics are copied, and strings mapped to TOM enums go through TryParse with a default
 * instead of failing.
 */
using Dax.Metadata;
using Microsoft.AnalysisServices;
using Microsoft.AnalysisServices.Tabular;
using System;
using Model = Dax.Metadata.Model;
using Table = Dax.Metadata.Table;
using Relationship = Dax.Metadata.Relationship;
using Role = Dax.Metadata.Role;
using Measure = Dax.Metadata.Measure;
using Database = Microsoft.AnalysisServices.Tabular.Database;
using Partition = Microsoft.AnalysisServices.Tabular.Partition;
using CalculationGroup = Microsoft.AnalysisServices.Tabular.CalculationGroup;
using CalculationItem = Microsoft.AnalysisServices.Tabular.CalculationItem;

namespace WelriTia.Shared.Services.VertiPaqAnalyzer
{
    internal static class TomConstructor
    {
        public static Database TomFromVpax(Model daxModel)
        {
            var db = new Database(daxModel.ModelName.Name);
            db.CompatibilityLevel = daxModel.CompatibilityLevel;
            // A null or unrecognised mode string falls back to AnalysisServices; for example,
            // "PowerBI" parses to CompatibilityMode.PowerBI.
            db.CompatibilityMode = Enum.TryParse<CompatibilityMode>(daxModel.CompatibilityMode, out var compatMode) ? compatMode : CompatibilityMode.AnalysisServices;
            var tomModel = new Microsoft.AnalysisServices.Tabular.Model
            {
                Name = daxModel.ModelName.Name
            };
            db.Model = tomModel;

            // Every table must exist before any relationship, because relationship columns are
            // resolved through the model.
            foreach (var daxTable in daxModel.Tables)
            {
                AddTable(tomModel, daxTable);
            }

            foreach (var daxRel in daxModel.Relationships)
            {
                AddRelationship(tomModel, daxRel);
            }

            // Roles come last because their table permissions resolve tables added above.
            foreach (var daxRole in daxModel.Roles)
            {
                AddRole(tomModel, daxRole);
            }

            return db;
        }

        private static void AddRole(Microsoft.AnalysisServices.Tabular.Model tomModel, Role daxRole)
        {
            var tomRole = new Microsoft.AnalysisServices.Tabular.ModelRole
            {
                Name = daxRole.RoleName.Name,
            };

            foreach (var tomPermission in daxRole.TablePermissions)
            {
                // Skip empty permissions
                if (string.IsNullOrEmpty(tomPermission.FilterExpression?.Expression))
                    continue;

                // Table is looked up among the tables TomFromVpax has already added; only
                // permissions with a non-empty filter reach this point.
                tomRole.TablePermissions.Add(new Microsoft.AnalysisServices.Tabular.TablePermission
                {
                    Table = tomModel.Get(tomPermission.Table),
                    FilterExpression = tomPermission.FilterExpression.Expression
                });
            }

            tomModel.Roles.Add(tomRole);
        }

        private static void AddRelationship(Microsoft.AnalysisServices.Tabular.Model tomModel, Relationship r)
        {
            var TOM_relationships = tomModel.Relationships;
            // Each string that fails to parse gets a default that describes a many-to-one
            // relationship: From Many, To One, Automatic cross-filtering, OneDirection security
            // filtering and a DateAndTime join.
            var rel = new SingleColumnRelationship()
            {
                Name = r.Name,
                FromColumn = tomModel.Get(r.FromColumn),
                FromCardinality = Enum.TryParse<RelationshipEndCardinality>(r.FromCardinalityType, out var fromCard) ? fromCard : RelationshipEndCardinality.Many,
                ToColumn = tomModel.Get(r.ToColumn),
                ToCardinality = Enum.TryParse<RelationshipEndCardinality>(r.ToCardinalityType, out var toCard) ? toCard : RelationshipEndCardinality.One,
                CrossFilteringBehavior = Enum.TryParse<CrossFilteringBehavior>(r.CrossFilteringBehavior, out var crossCard) ? crossCard : CrossFilteringBehavior.Automatic,
                RelyOnReferentialIntegrity = r.RelyOnReferentialIntegrity,
                SecurityFilteringBehavior = Enum.TryParse<SecurityFilteringBehavior>(r.SecurityFilteringBehavior, out var secFil) ? secFil : SecurityFilteringBehavior.OneDirection,
                IsActive = r.IsActive,
                JoinOnDateBehavior = Enum.TryParse<DateTimeRelationshipBehavior>(r.JoinOnDateBehavior, out var joinOnDate) ? joinOnDate : DateTimeRelationshipBehavior.DateAndTime
            };
            // Both FromColumn and ToColumn must already belong to tables in tomModel when the
            // relationship is added.
            TOM_relationships.Add(rel);
        }

        private static void AddTable(Microsoft.AnalysisServices.Tabular.Model tomModel, Table t)
        {
            Microsoft.AnalysisServices.Tabular.Table tomTable;

            // TableType picks the partition shape. "CalculatedTable" gets one partition holding
            // the table's DAX expression, and "CalculationGroup" gets one calculation-group
            // partition. Any other value copies each partition by name only.
            if (t.TableType == "CalculatedTable")
            {
                tomTable = new Microsoft.AnalysisServices.Tabular.Table
                {
                    Partitions =
                    {
                        new Partition()
                        {
                            // The single partition takes the table's own name.
                            Name = t.TableName.Name,
                            Source = new CalculatedPartitionSource()
                            {
                                Expression = t.TableExpression.Expression
                            }
                        }
                    }
                };
            }
            else if (t.TableType == "CalculationGroup")
            {
                tomTable = new Microsoft.AnalysisServices.Tabular.Table
                {
                    Partitions =
                    {
                        new Partition()
                        {
                            Name = t.TableName.Name,
                            Source = new CalculationGroupSource()
                        }
                    }
                };

                // Copy the properties relevant to the model statistics:
                tomTable.CalculationGroup = new CalculationGroup();
                // Item names and expressions are copied in list order, and a missing item
                // expression stays null.
                tomTable.CalculationGroup.Precedence = t.CalculationGroup.Precedence;
                foreach (var ci in t.CalculationGroup.CalculationItems)
                {
                    tomTable.CalculationGroup.CalculationItems.Add(new CalculationItem
                    {
                        Name = ci.ItemName.Name,
                        Expression = ci.ItemExpression?.Expression
                    });
                }
            }
            else
            {
                // Only partition names survive; each gets an empty QueryPartitionSource, so no
                // source query is carried over.
                tomTable = new Microsoft.AnalysisServices.Tabular.Table();
                foreach (var part in t.Partitions)
                {
                    tomTable.Partitions.Add(new Partition
                    {
                        Name = part.PartitionName.Name,
                        Source = new QueryPartitionSource()
                    });
                }
            }

            // These are set after the branch so all three table kinds share them. The table joins
            // the model before its columns are added.
            tomTable.Name = t.TableName.Name;
            tomTable.Description = t.Description.Note;
            tomTable.IsHidden = t.IsHidden;
            tomModel.Tables.Add(tomTable);

            // All columns are added in a first pass, so a sort-by target that appears later in the
            // list can still be found in the second pass.
            foreach (var c in t.Columns)
            {
                AddColumn(tomTable, c);
            }

            foreach (var c in t.Columns)
            {
                // Columns with no sort-by name, or an empty one, get no SortByColumn. Find returns
                // null for a name not in the table, such as a column AddColumn skipped for its
                // type.
                if (c.SortByColumnName == null)
                    continue;

                var tomColumn = tomTable.Columns.Find(c.ColumnName.Name);
                if (tomColumn != null && !string.IsNullOrEmpty(c.SortByColumnName.Name))
                {
                    tomColumn.SortByColumn = tomTable.Columns.Find(c.SortByColumnName.Name);
                }
            }

            foreach (var m in t.Measures)
            {
                AddMeasure(tomTable, m);
            }

            // Hierarchies come after columns because each level binds to a column by name.
            foreach (var h in t.UserHierarchies)
            {
                AddHierarchy(tomTable, h);
            }
        }

        private static void AddHierarchy(Microsoft.AnalysisServices.Tabular.Table tomTable, UserHierarchy daxHierarchy)
        {
            var tomHierarchy = new Microsoft.AnalysisServices.Tabular.Hierarchy()
            {
                Name = daxHierarchy.HierarchyName.Name,
                IsHidden = daxHierarchy.IsHidden,
            };
            tomTable.Hierarchies.Add(tomHierarchy);

            // Levels are added in the order of daxHierarchy.Levels, and each is named after the
            // column it points to.
            foreach (var l in daxHierarchy.Levels)
                tomHierarchy.Levels.Add(new Level
                {
                    Name = l.ColumnName.Name,
                    Column = tomTable.Columns.Find(l.ColumnName.Name)
                });

        }

        private static void AddMeasure(Microsoft.AnalysisServices.Tabular.Table tomTable, Measure daxMeasure)
        {
            // Expression stays null when the DAX measure has none. The display folder and
            // description come from the Note values.
            var tomMeasure = new Microsoft.AnalysisServices.Tabular.Measure()
            {
                Name = daxMeasure.MeasureName.Name,
                Expression = daxMeasure.MeasureExpression?.Expression,
                FormatString = daxMeasure.FormatString,
                DisplayFolder = daxMeasure.DisplayFolder.Note,
                Description = daxMeasure.Description.Note,
                IsHidden = daxMeasure.IsHidden
            };

            // A KPI is created when at least one of the status, target or trend expressions is
            // non-empty. For example, a measure with only a target expression gets a KPI with null
            // status and trend.
            if (!string.IsNullOrEmpty(daxMeasure.KpiStatusExpression?.Expression) || !string.IsNullOrEmpty(daxMeasure.KpiTargetExpression?.Expression) || !string.IsNullOrEmpty(daxMeasure.KpiTrendExpression?.Expression))
            {
                tomMeasure.KPI = new KPI
                {
                    StatusExpression = daxMeasure.KpiStatusExpression?.Expression,
                    TargetExpression = daxMeasure.KpiTargetExpression?.Expression,
                    TargetFormatString = daxMeasure.KpiTargetFormatString,
                    TrendExpression = daxMeasure.KpiTrendExpression?.Expression
                };
            }

            // A detail-rows definition is created only for a non-empty expression.
            if (!string.IsNullOrEmpty(daxMeasure.DetailRowsExpression?.Expression))
            {
                tomMeasure.DetailRowsDefinition = new DetailRowsDefinition
                {
                    Expression = daxMeasure.DetailRowsExpression.Expression
                };
            }

            tomTable.Measures.Add(tomMeasure);
        }

        private static void AddColumn(Microsoft.AnalysisServices.Tabular.Table tomTable, Dax.Metadata.Column daxColumn)
        {
            Microsoft.AnalysisServices.Tabular.Column column;
            // ColumnType selects the TOM column class. Any other value returns without adding a
            // column, so later lookups by that column's name find nothing.
            switch (daxColumn.ColumnType)
            {
                case "Data":
                    column = new Microsoft.AnalysisServices.Tabular.DataColumn()
                    {
                        DataType = Enum.TryParse<DataType>(daxColumn.DataType, out var dataType) ? dataType : DataType.Unknown
                    };
                    break;
                case "Calculated":
                    column = new Microsoft.AnalysisServices.Tabular.CalculatedColumn()
                    {
                        Expression = daxColumn.ColumnExpression.Expression,
                        IsDataTypeInferred = daxColumn.DataType != "Unknown"
                    };
                    if (daxColumn.DataType != "Unknown") column.DataType = Enum.TryParse<DataType>(daxColumn.DataType, out dataType) ? dataType : DataType.Unknown;
                    break;
                case "CalculatedTableColumn":
                    column = new Microsoft.AnalysisServices.Tabular.CalculatedTableColumn()
                    {
                        IsNameInferred = false,
                        IsDataTypeInferred = daxColumn.DataType != "Unknown",
                        SourceColumn = daxColumn.ColumnName.Name
                    };
                    if (daxColumn.DataType != "Unknown") column.DataType = Enum.TryParse<DataType>(daxColumn.DataType, out dataType) ? dataType : DataType.Unknown;
                    break;
                default:
                    return;
            }
            column.Name = daxColumn.ColumnName.Name;
            column.Description = daxColumn.Description.Note;
            column.DisplayFolder = daxColumn.DisplayFolder.Note;
            // An unparseable encoding hint falls back to Default; the remaining properties are
            // copied directly.
            column.EncodingHint = Enum.TryParse<EncodingHintType>(daxColumn.EncodingHint, out var encHint) ? encHint : EncodingHintType.Default;
            column.FormatString = daxColumn.FormatString;
            column.IsAvailableInMDX = daxColumn.IsAvailableInMDX;
            column.IsHidden = daxColumn.IsHidden;
            column.IsKey = daxColumn.IsKey;
            column.IsNullable = daxColumn.IsNullable;
            column.IsUnique = daxColumn.IsUnique;
            column.KeepUniqueRows = daxColumn.KeepUniqueRows;

            tomTable.Columns.Add(column);
        }
    }
}
