/*
 * Holds the import choices for one source table, view or custom query, together with per-column
 * choices built from source column metadata. An ImportObjectInfo is created either from a
 * SourceObjectNode, selecting all columns by default, or from a name and query text. SetColumns
 * then replaces its column list and keeps each column's earlier Select flag when the name matches.
 * ImportColumnInfo works out the imported type once, when it is constructed.
 */
using DevExpress.Data.Linq.Helpers;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.StyleFormatConditions;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Windows.Forms;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;
using WelriTia.UI.Services;
using WelriTia.UI.Views;

namespace WelriTia.UI.Dialogs
{
    class ImportObjectInfo
    {
        public bool UseDirectQuery { get; set; }
        public string ImportTableName { get; }

        public SourceObjectNode SourceObject { get; }
        public bool MetadataLoaded { get; set; }

        public bool Select { get; set; }
        public bool SelectStar { get; set; }

        public string Query { get; set; }

        public List<ImportColumnInfo> Columns { get; } = [];

        /// <summary>
        /// Starts with MetadataLoaded false and SelectStar true, and takes the import table name
        /// from the source object's name.
        /// </summary>
        public ImportObjectInfo(SourceObjectNode sourceObject)
        {
            SourceObject = sourceObject;
            MetadataLoaded = false;
            SelectStar = true;
            ImportTableName = sourceObject.Name;
        }

        /// <summary>
        /// For a query-based import, SourceObject stays null, and SelectStar and MetadataLoaded
        /// keep their default of false.
        /// </summary>
        public ImportObjectInfo(string name, string query)
        {
            Query = query;
            ImportTableName = name;
        }
        /// <summary>
        /// Wraps each source column in a new ImportColumnInfo, whose Select starts true, and passes
        /// the result to the overload below.
        /// </summary>
        public void SetColumns(IEnumerable<SourceColumnInfo> sourceColumn)
        {
            SetColumns(sourceColumn.Select(c => new ImportColumnInfo(c)));
        }
        /// <summary>
        /// The lock on this makes concurrent SetColumns calls on the same instance run one at a
        /// time.
        /// </summary>
        public void SetColumns(IEnumerable<ImportColumnInfo> importColumns)
        {
            lock (this)
            {
                // Remembers the old Select flags by column name, and ToDictionary throws if two
                // current columns share a name. For example, if A was unselected and B selected,
                // and the new columns are A and C, then A stays unselected and C keeps its default
                // of selected.
                var oldColumns = Columns.ToDictionary(c => c.ColumnName, c => c.Select);
                Columns.Clear();
                Columns.AddRange(importColumns);
                // MetadataLoaded ends true only if at least one new column has a non-empty
                // DataType, so an empty list leaves it false.
                MetadataLoaded = false;

                foreach (var col in Columns)
                {
                    if (oldColumns.TryGetValue(col.ColumnName, out var wasSelected))
                    {
                        col.Select = wasSelected;
                    }

                    if(!string.IsNullOrEmpty(col.DataType))
                    {
                        MetadataLoaded = true;
                    }
                }
            }
        }
    }

    class ImportColumnInfo
    {
        public bool Select { get; set; }
        public string ColumnName { get; }
        public string DataType { get; }
        public string Description { get; }
        public DataType ImportedType { get; set; }
        public string ImportedName { get; set; }

        public ImportColumnInfo(SourceColumnInfo sourceColumnInfo)
        {
            Select = true;
            ColumnName = sourceColumnInfo.Name;
            DataType = sourceColumnInfo.DataType;
            Description = sourceColumnInfo.Description;
            // ImportedType is derived from the source type string and its numeric scale.
            // ImportedName starts as the source name and can be changed afterwards.
            ImportedType = SchemaDetectionHelper.TomTypeFromDbType(sourceColumnInfo.DataType, sourceColumnInfo.NumericScale);
            ImportedName = sourceColumnInfo.Name;
        }

        static TypeCode[] IntegerTypes = {
                    TypeCode.Byte,
                    TypeCode.SByte,
                    TypeCode.UInt16,
                    TypeCode.UInt32,
                    TypeCode.UInt64,
                    TypeCode.Int16,
                    TypeCode.Int32,
                    TypeCode.Int64,
                    TypeCode.Char,
                    TypeCode.Boolean };

        static TypeCode[] FloatTypes = {
                    TypeCode.Single,
                    TypeCode.Double,
                    TypeCode.Decimal };
    }
}
