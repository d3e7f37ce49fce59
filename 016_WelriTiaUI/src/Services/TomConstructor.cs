/*
 * Builds a Tabular Object Model `Database` from the metadata of a `Dax.Metadata.Model` when a VPAX
 * file has no TOM database of its own, as `PreloadVpaxResult` does. Tables go in first, with their
 * columns, sort-by links, measures and hierarchies. Relationships and roles come next, because
 * they look up columns and tables that must already be in the model. String-typed settings are
 * parsed into TOM enums, and any value that fails to parse falls back to a fixed default.
 * Partitions keep only their names and source kind, so the result carries structure and
 * expressions but no data queries.
 */
using Microsoft.AnalysisServices.Tabular;
using System;
using WelriTia.Shared.Services.VertiPaqAnalyzer;

namespace WelriTia.UI.Services
{
    static class TomConstructor
    {
        public static Database TomFromVpax(Dax.Metadata.Model daxModel)
        {
            // The compatibility mode is stored as a string. Any value that is not a
            // `CompatibilityMode` name, including null, becomes `AnalysisServices`.
            var database = new Database(daxModel.ModelName.Name)
            {
                CompatibilityLevel = daxModel.CompatibilityLevel,
                CompatibilityMode = Enum.TryParse(daxModel.CompatibilityMode, out Microsoft.AnalysisServices.CompatibilityMode mode) ? mode : Microsoft.AnalysisServices.CompatibilityMode.AnalysisServices
            };
            var model = new Model() { Name = daxModel.ModelName.Name };
            database.Model = model;

            // Tables must exist before relationships and roles, which resolve their columns and
            // tables through `Get` on this same model.
            foreach (var t in daxModel.Tables)
            {
                AddTable(model, t);
            }

            foreach (var relationship in daxModel.Relationships)
            {
                AddRelationship(model, relationship);
            }

            foreach (var role in daxModel.Roles)
            {
                AddRole(model, role);
            }

            return database;
        }

        /// <summary>
        /// Copies only the table permissions that have a non-empty filter expression. A permission
        /// with a null or empty filter is dropped, so a role with no filters ends up with no table
        /// permissions.
        /// </summary>
        static void AddRole(Model tomModel, Dax.Metadata.Role daxRole)
        {
            var role = new ModelRole()
            {
                Name = daxRole.RoleName.Name
            };

            foreach (var tablePermission in daxRole.TablePermissions)
            {
                if (!string.IsNullOrEmpty(tablePermission.FilterExpression?.Expression))
                {
                    role.TablePermissions.Add(new TablePermission()
                    {
                        Table = tomModel.Get(tablePermission.Table),
                        FilterExpression = tablePermission.FilterExpression.Expression
                    });
                }
            }

            tomModel.Roles.Add(role);
        }

        static void AddRelationship(Model tomModel, Dax.Metadata.Relationship r)
        {
            // Each unparsable or null enum string gets its default: From is Many, To is One,
            // cross-filtering is Automatic, security filtering is OneDirection and date join is
            // DateAndTime.
            tomModel.Relationships.Add(new SingleColumnRelationship()
            {
                Name = r.Name,
                FromColumn = tomModel.Get(r.FromColumn),
                FromCardinality = Enum.TryParse(r.FromCardinalityType, out RelationshipEndCardinality parsed1) ? parsed1 : RelationshipEndCardinality.Many,
                ToColumn = tomModel.Get(r.ToColumn),
                ToCardinality = Enum.TryParse(r.ToCardinalityType, out RelationshipEndCardinality parsed2) ? parsed2 : RelationshipEndCardinality.One,
                CrossFilteringBehavior = Enum.TryParse(r.CrossFilteringBehavior, out CrossFilteringBehavior parsed3) ? parsed3 : CrossFilteringBehavior.Automatic,
                RelyOnReferentialIntegrity = r.RelyOnReferentialIntegrity,
                SecurityFilteringBehavior = Enum.TryParse(r.SecurityFilteringBehavior, out SecurityFilteringBehavior parsed4) ? parsed4 : SecurityFilteringBehavior.OneDirection,
                IsActive = r.IsActive,
                JoinOnDateBehavior = Enum.TryParse(r.JoinOnDateBehavior, out DateTimeRelationshipBehavior parsed5) ? parsed5 : DateTimeRelationshipBehavior.DateAndTime
            });
        }

        /// <summary>
        /// Chooses the partition shape by table type. A calculated table gets one partition, named
        /// after the table, that holds the table's DAX expression. A calculation group gets one
        /// `CalculationGroupSource` partition plus its items. Every other table type gets one
        /// partition per source partition, each with an empty query source.
        /// </summary>
        static void AddTable(Model tomModel, Dax.Metadata.Table t)
        {
            Table tomTable;

            if (t.TableType == "CalculatedTable")
            {
                tomTable = new Table();
                tomTable.Partitions.Add(new Partition()
                {
                    Name = t.TableName.Name,
                    Source = new CalculatedPartitionSource()
                    {
                        Expression = t.TableExpression.Expression
                    }
                });
            }
            else if (t.TableType == "CalculationGroup")
            {
                tomTable = new Table();
                tomTable.Partitions.Add(new Partition()
                {
                    Name = t.TableName.Name,
                    Source = new CalculationGroupSource()
                });
                // Only precedence and item names and expressions are carried over. Items whose
                // expression is null are still added.
                tomTable.CalculationGroup = new CalculationGroup
                {
                    Precedence = t.CalculationGroup.Precedence
                };
                foreach (var ci in t.CalculationGroup.CalculationItems)
                {
                    tomTable.CalculationGroup.CalculationItems.Add(new CalculationItem()
                    {
                        Name = ci.ItemName.Name,
                        Expression = ci.ItemExpression?.Expression
                    });
                }
            }
            else
            {
                tomTable = new Table();
                foreach (var p in t.Partitions)
                {
                    tomTable.Partitions.Add(new Partition()
                    {
                        Name = p.PartitionName.Name,
                        Source = new QueryPartitionSource()
                    });
                }
            }

            tomTable.Name = t.TableName.Name;
            tomTable.Description = t.Description.Note;
            tomTable.IsHidden = t.IsHidden;
            // The table joins the model before its columns are built. Columns are then added
            // straight into `tomTable.Columns`.
            tomModel.Tables.Add(tomTable);

            foreach (var c in t.Columns)
            {
                AddColumn(tomTable, c);
            }

            // Sort-by links need a second pass, because the target column can come later in
            // `t.Columns` than the column that sorts by it. `Find` returns null for a column that
            // `AddColumn` skipped, and a missing target leaves `SortByColumn` null.
            foreach (var c in t.Columns)
            {
                if (c.SortByColumnName != null)
                {
                    var col = tomTable.Columns.Find(c.ColumnName.Name);
                    if (col != null && !string.IsNullOrEmpty(c.SortByColumnName.Name))
                    {
                        col.SortByColumn = tomTable.Columns.Find(c.SortByColumnName.Name);
                    }
                }
            }

            foreach (var m in t.Measures)
            {
                AddMeasure(tomTable, m);
            }

            // Hierarchies run last, because their levels resolve columns by name on this table.
            foreach (var h in t.UserHierarchies)
            {
                AddHierarchy(tomTable, h);
            }
        }

        /// <summary>
        /// The hierarchy is added to the table first, and then one level per source level in source
        /// order. Each level is named after its column and bound to the column found by that name.
        /// The column is null if that name was not added.
        /// </summary>
        static void AddHierarchy(Table tomTable, Dax.Metadata.UserHierarchy daxHierarchy)
        {
            var hierarchy = new Hierarchy()
            {
                Name = daxHierarchy.HierarchyName.Name,
                IsHidden = daxHierarchy.IsHidden
            };
            tomTable.Hierarchies.Add(hierarchy);

            foreach (var l in daxHierarchy.Levels)
            {
                hierarchy.Levels.Add(new Level()
                {
                    Name = l.ColumnName.Name,
                    Column = tomTable.Columns.Find(l.ColumnName.Name)
                });
            }
        }

        static void AddMeasure(Table tomTable, Dax.Metadata.Measure daxMeasure)
        {
            var measure = new Measure() { Name = daxMeasure.MeasureName.Name, Expression = daxMeasure.MeasureExpression?.Expression, FormatString = daxMeasure.FormatString, DisplayFolder = daxMeasure.DisplayFolder.Note, Description = daxMeasure.Description.Note, IsHidden = daxMeasure.IsHidden };

            // A KPI object is created only when at least one of status, target or trend has a
            // non-empty expression. Parts that are missing stay null inside it.
            if (!string.IsNullOrEmpty(daxMeasure.KpiStatusExpression?.Expression) || !string.IsNullOrEmpty(daxMeasure.KpiTargetExpression?.Expression) || !string.IsNullOrEmpty(daxMeasure.KpiTrendExpression?.Expression))
            {
                measure.KPI = new KPI()
                {
                    StatusExpression = daxMeasure.KpiStatusExpression?.Expression ?? null,
                    TargetExpression = daxMeasure.KpiTargetExpression?.Expression ?? null,
                    TargetFormatString = daxMeasure.KpiTargetFormatString ?? null,
                    TrendExpression = daxMeasure.KpiTrendExpression?.Expression ?? null,
                };
            }
            // Detail rows are attached only for a non-empty expression, so a measure without one
            // keeps no `DetailRowsDefinition`.
            if (!string.IsNullOrEmpty(daxMeasure.DetailRowsExpression?.Expression))
            {
                measure.DetailRowsDefinition = new DetailRowsDefinition()
                {
                    Expression = daxMeasure.DetailRowsExpression.Expression
                };
            }

            tomTable.Measures.Add(measure);
        }

        /// <summary>
        /// Maps the source column type to a TOM column class. Any type other than Data, Calculated
        /// or CalculatedTableColumn returns early, and the column is not added at all. Properties
        /// shared by every kind are copied afterwards.
        /// </summary>
        static void AddColumn(Table tomTable, Dax.Metadata.Column daxColumn)
        {
            Column column;

            switch(daxColumn.ColumnType)
            {
                case "Data":
                    column = new DataColumn()
                    {
                        DataType = Enum.TryParse(daxColumn.DataType, out DataType dataType) ? dataType : DataType.Unknown
                    };
                    break;
                case "Calculated":
                    // `IsDataTypeInferred` is set from whether the source type differs from
                    // "Unknown". The explicit `DataType` is assigned only in that same case.
                    column = new CalculatedColumn()
                    {
                        Expression = daxColumn.ColumnExpression.Expression,
                        IsDataTypeInferred = daxColumn.DataType != "Unknown",
                    };
                    if (daxColumn.DataType != "Unknown") column.DataType = Enum.TryParse(daxColumn.DataType, out DataType p) ? p : DataType.Unknown;
                    break;
                case "CalculatedTableColumn":
                    // The source column is this column's own name, and the name is marked as not
                    // inferred.
                    column = new CalculatedTableColumn()
                    {
                        IsNameInferred = false,
                        IsDataTypeInferred = daxColumn.DataType != "Unknown",
                        SourceColumn = daxColumn.ColumnName.Name,
                    };
                    if (daxColumn.DataType != "Unknown") column.DataType = Enum.TryParse(daxColumn.DataType, out DataType p) ? p : DataType.Unknown;
                    break;
                default:
                    return;
            };

            column.Name = daxColumn.ColumnName.Name;
            column.Description = daxColumn.Description.Note;
            column.DisplayFolder = daxColumn.DisplayFolder.Note;
            // An unparsable encoding hint falls back to `Default`.
            column.EncodingHint = Enum.TryParse(daxColumn.EncodingHint, out EncodingHintType p2) ? p2 : EncodingHintType.Default;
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
