using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WelriTia.Shared.Infrastructure;
using WelriTia.Shared.Localization;
using WelriTia.SemanticBridge;
using WelriTia.TOMWrapper;

namespace WelriTia.Shared.Services
{
    /// <summary>
    /// Compares an imported source schema with the current table definition and reports detected column changes.
    /// </summary>
    internal class TableSchemaDrift
    {
        internal static string NoReasonError => Strings.SchemaDetectionTableNotSupported;

        /// <summary>
        /// Initializes schema drift for the supplied table and source schema.
        /// </summary>
        /// <param name="newTableInfo">The source table schema.</param>
        /// <param name="matchMode">The column matching mode.</param>
        /// <param name="reportDuplicateSourceColumns">When true, report duplicate source columns as an error instead of ignoring them.</param>
        public TableSchemaDrift(TableInfo newTableInfo, SchemaMatchMode matchMode = SchemaMatchMode.Fuzzy, bool reportDuplicateSourceColumns = false)
        {
            // Table is set before the error check, so a result that carries an error still names
            // the table it was computed for.
            Table = newTableInfo.Table;
            ModifiedColumns = new List<ModifiedColumnInfo>();
            DeletedColumns = new List<DataColumn>();
            AddedColumns = new List<ColumnInfo>();
            DuplicateSourceColumns = new List<string>();

            // On a source error every list stays empty, so NoDriftDetected is also true; callers
            // must test HasError first.
            if (newTableInfo.HasError)
            {
                // When the source supplies no message of its own, this fallback keeps HasError
                // true.
                ErrorMessage = string.IsNullOrEmpty(newTableInfo.ErrorMessage) ? NoReasonError : newTableInfo.ErrorMessage;
                ErrorHandled = newTableInfo.ErrorHandled;
                return;
            }

            // When duplicates are not being reported, any duplicate stops the analysis, and only
            // the last name in the source's list appears in the message.
            if (!reportDuplicateSourceColumns && newTableInfo.DuplicateSourceColumns.Count > 0)
            {
                var duplicateName = newTableInfo.DuplicateSourceColumns[newTableInfo.DuplicateSourceColumns.Count - 1];
                ErrorMessage = ExternalDataSource.DuplicateColumnMessage(duplicateName);
                return;
            }

            // This is null when the source listed no duplicates, so the null-conditional check
            // below is skipped.
            var duplicateSourceColumnSet = newTableInfo.DuplicateSourceColumns.Count == 0 ? null :
                new HashSet<string>(newTableInfo.DuplicateSourceColumns.Select(NormalizeSourceName), StringComparer.OrdinalIgnoreCase);

            // Keys are bracket-stripped and case-insensitive, so "[Id]", "Id" and "id" all share
            // one key.
            var sourceColumnLookup = new Dictionary<string, ColumnInfo>(StringComparer.OrdinalIgnoreCase);
            foreach (var sourceColumn in newTableInfo.Columns)
            {
                var normalizedSourceName = NormalizeSourceName(sourceColumn.SourceName);

                if (!reportDuplicateSourceColumns)
                {
                    // This is reached only when the source listed no duplicates. Add throws
                    // ArgumentException if two names still reduce to the same key.
                    sourceColumnLookup.Add(normalizedSourceName, sourceColumn);
                }
                else if (!sourceColumnLookup.TryAdd(normalizedSourceName, sourceColumn))
                {
                    // The first occurrence stays in the lookup, and the duplicate is recorded
                    // under that first column's spelling.
                    AddDuplicateSourceColumn(NormalizeSourceName(sourceColumnLookup[normalizedSourceName].SourceName));
                }
                else if (duplicateSourceColumnSet?.Contains(normalizedSourceName) == true)
                {
                    // A name the source flagged as duplicate is recorded even if only one copy of
                    // it appears in Columns.
                    AddDuplicateSourceColumn(normalizedSourceName);
                }
            }

            // This holds normalized source keys already claimed, so the fuzzy steps cannot hand
            // one source column to a second table column.
            var matchedSourceColumns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // Only DataColumn instances are compared; other column kinds never appear as deleted
            // or modified.
            foreach (var importedColumn in Table.Columns.OfType<DataColumn>())
            {
                if (FindMatchingColumn(sourceColumnLookup, matchedSourceColumns, importedColumn, matchMode, out var column))
                {
                    AddModifiedColumnInfo(ModifiedColumns, importedColumn, column);
                    // The key is normalized the same way as the lookup keys, so the filters in
                    // FindMatchingColumn and below recognise it.
                    matchedSourceColumns.Add(NormalizeSourceName(column.SourceName));
                }
                else
                {
                    DeletedColumns.Add(importedColumn);
                }
            }

            // Added columns are the source columns that no table column claimed, in dictionary
            // enumeration order.
            AddedColumns.AddRange(sourceColumnLookup.Where(kvp => !matchedSourceColumns.Contains(kvp.Key)).Select(kvp => kvp.Value));
        }

        /// <summary>
        /// Gets the schema drift error, when the source schema could not be analyzed.
        /// </summary>
        public string ErrorMessage { get; }

        /// <summary>
        /// Gets the table being analyzed.
        /// </summary>
        public Table Table { get; }

        /// <summary>
        /// Gets existing columns that could not be matched to a source column.
        /// </summary>
        public List<DataColumn> DeletedColumns { get; }

        /// <summary>
        /// Gets source columns that are not currently represented as table columns.
        /// </summary>
        public List<ColumnInfo> AddedColumns { get; }

        /// <summary>
        /// Gets matched columns whose source metadata differs from the current definition.
        /// </summary>
        public List<ModifiedColumnInfo> ModifiedColumns { get; }

        /// <summary>
        /// Gets normalized source column names that appear more than once in the source schema.
        /// </summary>
        public List<string> DuplicateSourceColumns { get; }

        /// <summary>
        /// Gets a value indicating whether no column drift was detected.
        /// </summary>
        public bool NoDriftDetected => DeletedColumns.Count == 0 && AddedColumns.Count == 0 && ModifiedColumns.Count == 0;

        /// <summary>
        /// Gets a value indicating whether schema analysis produced an error.
        /// </summary>
        public bool HasError => !string.IsNullOrEmpty(ErrorMessage);

        /// <summary>
        /// Gets a value indicating whether the source error has already been displayed to the user.
        /// </summary>
        public bool ErrorHandled { get; }

        private void AddDuplicateSourceColumn(string normalizedName)
        {
            // Names are de-duplicated case-insensitively, and the first spelling seen is kept.
            if (!DuplicateSourceColumns.Contains(normalizedName, StringComparer.OrdinalIgnoreCase))
            {
                DuplicateSourceColumns.Add(normalizedName);
            }
        }

        /// <summary>
        /// Adds metadata modification records for properties that differ between the current column and source column.
        /// </summary>
        public static void AddModifiedColumnInfo(List<ModifiedColumnInfo> modifiedColumns, DataColumn column, ColumnInfo sourceColumn)
        {
            // A null or empty source description is never reported, so a description that exists
            // only in the model is never flagged for clearing.
            if (!string.IsNullOrEmpty(sourceColumn.SourceDescription) && sourceColumn.SourceDescription != column.Description)
            {
                // Each differing property adds its own record, so one column can appear up to
                // three times.
                modifiedColumns.Add(new ModifiedColumnInfo(column, ModificationType.Description, sourceColumn));
            }

            if (sourceColumn.SourceDataType != column.DataType)
            {
                modifiedColumns.Add(new ModifiedColumnInfo(column, ModificationType.DataType, sourceColumn));
            }

            // This comparison is ordinal and case-sensitive on the raw names, while matching
            // ignores case and brackets. For example, source "[Id]" matched to column "Id", or
            // "id" matched to "Id", still counts as a SourceColumn modification.
            if (!sourceColumn.SourceName.Equals(column.SourceColumn))
            {
                modifiedColumns.Add(new ModifiedColumnInfo(column, ModificationType.SourceColumn, sourceColumn));
            }
        }

        /// <summary>
        /// This strips one enclosing bracket pair only: "[Sales]" becomes "Sales" and "[]" becomes
        /// "". "[a" is unchanged, null gives "", and inner "]]" is left as is.
        /// </summary>
        internal static string NormalizeSourceName(string sourceName)
        {
            if (string.IsNullOrEmpty(sourceName))
            {
                return string.Empty;
            }

            return sourceName.Length >= 2 && sourceName[0] == '[' && sourceName[^1] == ']'
                ? sourceName.Substring(1, sourceName.Length - 2)
                : sourceName;
        }

        /// <summary>
        /// For example, "Order Date", "Order_Date" and "Order-Date" all become "OrderDate".
        /// </summary>
        private static string RemoveSeparators(string name) => name.Replace(" ", "").Replace("_", "").Replace("-", "");

        /// <summary>
        /// Finds a source column that can logically match the table column.
        /// </summary>
        private static bool FindMatchingColumn(Dictionary<string, ColumnInfo> sourceColumnLookup, HashSet<string> matchedSourceColumns, DataColumn importedColumn, SchemaMatchMode matchMode, out ColumnInfo sourceColumn)
        {
            // The first attempt is an exact, case-insensitive lookup on bracket-stripped names.
            var sourceColumnName = NormalizeSourceName(importedColumn.SourceColumn);
            if (sourceColumnLookup.TryGetValue(sourceColumnName, out sourceColumn))
            {
                return true;
            }

            // Exact mode stops after the direct lookup; the separator-agnostic steps below run
            // only in other modes.
            if (matchMode == SchemaMatchMode.Exact)
            {
                return false;
            }

            // This is rebuilt for every table column, so that only source columns not yet claimed
            // are fuzzy candidates.
            var unmatchedColumns = sourceColumnLookup
                .Where(kvp => !matchedSourceColumns.Contains(kvp.Key))
                .ToDictionary(kvp => kvp.Key, kvp => kvp.Value, StringComparer.OrdinalIgnoreCase);

            // The table name is stripped and the source key kept as is. For example, table
            // "Order_Date" matches source "OrderDate".
            if (unmatchedColumns.TryGetValue(RemoveSeparators(sourceColumnName), out sourceColumn))
            {
                return true;
            }

            // Source keys are stripped, and ambiguous groups are dropped. For example, if "Order
            // Date" and "Order_Date" both remain, "OrderDate" matches neither.
            var uniqueSeparatorAgnosticColumns = unmatchedColumns
                .GroupBy(kvp => RemoveSeparators(kvp.Key), kvp => kvp.Value, StringComparer.OrdinalIgnoreCase)
                .Where(k => k.Count() == 1)
                .ToDictionary(k => k.Key, k => k.First(), StringComparer.OrdinalIgnoreCase);

            // Table "OrderDate" matches a unique source "Order_Date".
            if (uniqueSeparatorAgnosticColumns.TryGetValue(sourceColumnName, out sourceColumn))
            {
                return true;
            }

            // Both sides are stripped, so table "Order-Date" matches a unique source "Order_Date".
            return uniqueSeparatorAgnosticColumns.TryGetValue(RemoveSeparators(sourceColumnName), out sourceColumn);
        }
    }

    /// <summary>
    /// Represents source metadata independent of the current table column state.
    /// </summary>
    internal class ColumnInfo
    {
        /// <summary>
        /// Initializes column metadata from explicit source values.
        /// </summary>
        public ColumnInfo(string sourceName, string sourceDescription, DataType sourceDataType)
        {
            SourceName = sourceName;
            SourceDescription = sourceDescription;
            SourceDataType = sourceDataType;
        }

        /// <summary>
        /// Initializes metadata by copying another source column definition.
        /// </summary>
        public ColumnInfo(ColumnInfo sourceColumn)
            : this(sourceColumn.SourceName, sourceColumn.SourceDescription, sourceColumn.SourceDataType)
        {
        }

        /// <summary>
        /// Gets the source column name.
        /// </summary>
        public string SourceName { get; }

        /// <summary>
        /// Gets the source column description.
        /// </summary>
        public string SourceDescription { get; }

        /// <summary>
        /// Gets the source column data type.
        /// </summary>
        public DataType SourceDataType { get; }
    }

    /// <summary>
    /// Represents a source column whose metadata has changed for a specific modification type.
    /// </summary>
    internal class ModifiedColumnInfo : ColumnInfo
    {
        /// <summary>
        /// Initializes modified column metadata.
        /// </summary>
        /// <param name="targetColumn">The current table column.</param>
        /// <param name="modification">The modified metadata property.</param>
        /// <param name="sourceColumn">The source column metadata.</param>
        public ModifiedColumnInfo(DataColumn targetColumn, ModificationType modification, ColumnInfo sourceColumn) : base(sourceColumn)
        {
            TargetColumn = targetColumn;
            Modification = modification;
        }

        /// <summary>
        /// Gets the current table column that was modified.
        /// </summary>
        public DataColumn TargetColumn { get; }

        /// <summary>
        /// Gets the metadata property that was modified.
        /// </summary>
        public ModificationType Modification { get; }
    }
}
