/*
 * Turns table schema drifts into a flat, ordered list of rows: one table row followed by its
 * column import, remove and update rows. Parent links come from static state: building a table row
 * records its ID and Table in LastTableId and LastTable, and every column row built afterwards
 * copies them. So each table row must be built before its column rows. Split and Combine convert
 * an update row into an import/remove pair and back. They set that static state temporarily and
 * then restore it, so parenting elsewhere is left as it was.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;
using DataColumn = WelriTia.TOMWrapper.DataColumn;

namespace WelriTia.UI.Services
{
    internal class CompareItem
    {
        /// <summary>
        /// Shared by every instance: IDs keep increasing across calls and are never reset.
        /// </summary>
        static int UniqueId;
        static int LastTableId;
        static Table LastTable;

        public int ID { get; }
        public int ParentID { get; }
        public Table Table { get; }
        public bool? PerformOperation { get; set; } = true;
        public string Object { get; }

        public string SourceColumn { get; }
        public DataColumn ImportedColumn { get; }
        /// <summary>
        /// The imported column is cast to Column to read its data type. This is null when there is
        /// no imported column, as on import rows.
        /// </summary>
        public DataType? ImportedDataType => ((Column)ImportedColumn)?.DataType;
        public string ImportedSourceColumn => ImportedColumn?.SourceColumn;
        public string ImportedDataTypeName => ImportedDataType?.ToString();

        public string SourceDescription { get; }

        public DataType? SourceDataType { get; }
        public string SourceDataTypeName => SourceDataType?.ToString();

        public Operation Operation { get; }
        public string OperationName => UpdateOperation.ToString();
        public UpdateOperation UpdateOperation { get; set; }
        public ItemType ItemType { get; }
        public object Tag { get; }

        /// <summary>
        /// Meant for update rows, whose Tag is the grouping of modifications. It yields an import
        /// row built from the source-side values and a remove row for the grouping key. Both get
        /// this row's ParentID and Table.
        /// </summary>
        public void Split(out CompareItem importItem, out CompareItem removeItem)
        {
            var modGroup = (Tag as IGrouping<DataColumn, ModifiedColumnInfo>);

            int savedTableId = LastTableId;
            Table savedTable = LastTable;

            LastTableId = ParentID;
            LastTable = Table;
            importItem = new CompareItem(new ColumnInfo(SourceColumn, SourceDescription, SourceDataType.GetValueOrDefault(DataType.Unknown)));
            removeItem = new CompareItem(modGroup.Key);

            LastTableId = savedTableId;
            LastTable = savedTable;
        }

        /// <summary>
        /// Rebuilds a single update row from an import row and a remove row. The modification infos
        /// are grouped under the deleted column as their one key, and that group is handed to the
        /// update constructor. The new row is parented to the import row's table.
        /// </summary>
        public static CompareItem Combine(CompareItem importItem, CompareItem removeItem)
        {
            List<ModifiedColumnInfo> modifiedColumnInfos = new List<ModifiedColumnInfo>();

            DataColumn deletedColumn = removeItem.Tag as DataColumn;
            ColumnInfo addedColumn = importItem.Tag as ColumnInfo;

            TableSchemaDrift.AddModifiedColumnInfo(modifiedColumnInfos, deletedColumn, addedColumn );

            int savedTableId = LastTableId;
            Table savedTable = LastTable;

            LastTableId = importItem.ParentID;
            LastTable = importItem.Table;

            var newItem = new CompareItem(modifiedColumnInfos.GroupBy(c => deletedColumn).First());

            LastTableId = savedTableId;
            LastTable = savedTable;

            return newItem;
        }

        private CompareItem(TableSchemaDrift tableSchema)
        {
            // The table row takes a parent ID of -1. It then becomes the current parent for the
            // column constructors that follow.
            ID = UniqueId++;
            Table = tableSchema.Table;
            ParentID = -1;
            PerformOperation = true;

            Object = tableSchema.Table.Name;
            ItemType = ItemType.Table;
            Tag = tableSchema;

            LastTableId = ID;
            LastTable = Table;
        }

        /// <summary>
        /// Import row for a source column that has no model counterpart. Object stays null.
        /// </summary>
        private CompareItem(ColumnInfo column)
        {
            ID = UniqueId++;
            ParentID = LastTableId;
            Table = LastTable;
            PerformOperation = true;

            SourceColumn = column.SourceName;
            SourceDataType = column.SourceDataType;
            SourceDescription = column.SourceDescription;

            Operation = Operation.Import;
            ItemType = ItemType.Column;
            Tag = column;
        }

        /// <summary>
        /// Remove row for a model column that no longer exists in the source.
        /// </summary>
        private CompareItem(DataColumn column)
        {
            ID = UniqueId++;
            ParentID = LastTableId;
            Table = LastTable;
            PerformOperation = true;

            Object = column.Name;
            ImportedColumn = column;

            Operation = Operation.Remove;
            ItemType = ItemType.Column;
            Tag = column;
        }
        
        /// <summary>
        /// Update row for one model column, summarising all its modifications. Each modification
        /// sets one flag in UpdateOperation.
        /// </summary>
        private CompareItem(IGrouping<DataColumn, ModifiedColumnInfo> column)
        {
            ID = UniqueId++;
            ParentID = LastTableId;
            Table = LastTable;
            PerformOperation = true;

            Object = column.Key.Name;
            ImportedColumn = column.Key;
            SourceColumn = column.First().SourceName;
            SourceDescription = column.First().SourceDescription;
            // Defaults the source type to the model column's current type, so the row shows no
            // type change unless a DataType modification replaces it below.
            SourceDataType = ImportedDataType;

            Operation = Operation.Update;
            ItemType = ItemType.Column;
            Tag = column;

            var dataTypeMod = column.FirstOrDefault(a => a.Modification == ModificationType.DataType);
            if (dataTypeMod != null)
            {
                SourceDataType = dataTypeMod.SourceDataType;
                // Plain assignment is used here because this is the first flag that can be set.
                // Later flags are OR-ed in.
                UpdateOperation = UpdateOperation.DataType;
            }

            var descriptionMod = column.FirstOrDefault(a => a.Modification == ModificationType.Description);
            if (descriptionMod != null) 
            {            
                SourceDescription = descriptionMod.SourceDescription;
                UpdateOperation |= UpdateOperation.Description;
            }

            var sourceColumnMod = column.FirstOrDefault(a => a.Modification == ModificationType.SourceColumn);
            if (sourceColumnMod != null)
            {
                
                UpdateOperation |= UpdateOperation.SourceColumn;

                // The Name flag is added only when the column's name equals its current source
                // column. Example: a column named "Amount" with source column "Amount", whose
                // source column changes, gets SourceColumn | Name.
                if ( column.Key.Name.Equals(column.Key.SourceColumn) )
                {
                    UpdateOperation |= UpdateOperation.Name;
                }
                
            }
        }

        /// <summary>
        /// The returned flag is true when options hid anything. That happens when additions are
        /// ignored while a table has added columns, or when KeepModification drops at least one
        /// modification.
        /// </summary>
        public static (List<CompareItem>, bool) CreateFromSchemaDrifts(IList<TableSchemaDrift> tableSchemaDrifts, SchemaCompareOptions options)
        {
            (List<CompareItem>, bool) result = (new List<CompareItem>(), false);

            foreach (var drift in tableSchemaDrifts)
            {
                // Built before the column rows so that they pick up its ID and Table. The Select
                // calls below are lazy, but AddRange runs them right away, while this row is still
                // the current parent.
                var tableCompareItem = new CompareItem(drift);

                result.Item1.Add(tableCompareItem);
                List<CompareItem> items = new List<CompareItem>();

                if ( !options.IgnoreImport )
                {
                    items.AddRange(drift.AddedColumns
                        .Select(c => new CompareItem(c)));
                }
                else if ( drift.AddedColumns.Count > 0 )
                {
                    result.Item2 = true;
                }

                items.AddRange(drift.DeletedColumns
                                .Select(c => new CompareItem(c)));

                var modifiedColumns = drift.ModifiedColumns.Where( m => KeepModification(m, options)).ToList();
                if ( modifiedColumns.Count < drift.ModifiedColumns.Count )
                {
                    result.Item2 = true;
                }

                items.AddRange(modifiedColumns
                                .GroupBy(c => c.TargetColumn)
                                .Select(c => new CompareItem(c)));
                
                // A table with nothing left after filtering keeps its row, but marked not to be
                // processed, and gets no children.
                if ( items.Count == 0 )
                {
                    tableCompareItem.PerformOperation = false;
                }    
                else
                {
                    // Import rows have a null Object, and the default string ordering puts null
                    // first. So they come ahead of remove and update rows, ordered among
                    // themselves by SourceColumn.
                    result.Item1.AddRange(items.OrderBy(ci => ci.Object)
                                .ThenBy(ci => ci.SourceColumn));
                }
            }

            return result;
        }

        /// <summary>
        /// Each Ignore option drops one kind of modification. The decimal-to-double rule drops any
        /// modification of a Decimal model column whose source type is Double, whatever its
        /// modification kind.
        /// </summary>
        private static bool KeepModification(ModifiedColumnInfo columnInfo, SchemaCompareOptions options)
        {
            if ( options.IgnoreDataTypeChanges && columnInfo.Modification == ModificationType.DataType )
            {
                return false;
            }

            if (options.IgnoreDescriptionChanges && columnInfo.Modification == ModificationType.Description)
            {
                return false;
            }

            if ( options.IgnoreDecimalToDoubleChanges && columnInfo.TargetColumn.DataType == DataType.Decimal && columnInfo.SourceDataType == DataType.Double ) 
            {
                return false;
            }

            return true;
        }
    }
}
