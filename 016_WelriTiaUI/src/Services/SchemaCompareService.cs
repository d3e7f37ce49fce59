/*
 * Finds where the given tables' columns differ from what their sources report, turns the tables
 * that changed into compare rows, lets the user tick rows through ConfirmItems, and then writes
 * the ticked column rows through Apply. All of Apply's model writes happen between one BeginUpdate
 * and one EndUpdate of the model handler. A cancelled dialog returns 0. Otherwise the result is 1
 * when detection threw or any table failed, and 0 when none did.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;
using WelriTia.UI.Dialogs;
using WelriTia.UI.Resources;
using DataColumn = WelriTia.TOMWrapper.DataColumn;

namespace WelriTia.UI.Services
{
    /// <summary>
    /// Which detected changes the schema compare lists (CompareItem.CreateFromSchemaDrifts).
    /// </summary>
    internal class SchemaCompareOptions
    {
        public bool IgnoreImport { get; set; }
        public bool IgnoreDataTypeChanges { get; set; }
        public bool IgnoreDescriptionChanges { get; set; }
        public bool IgnoreDecimalToDoubleChanges { get; set; }
    }

    /// <summary>
    /// Detects the drift between the tables' columns and their sources, lists it in the schema
    /// compare dialog and applies the ticked rows to the model as one undoable change.
    /// </summary>
    internal class SchemaCompareService : ISchemaCompareService
    {
        private readonly ISchemaDetectionService schemaDetection;
        private readonly IModelHandlerProvider modelHandlerProvider;
        private readonly IMessageDialogService messageDialogs;

        /// <summary>Shows the compare rows and returns false when the user cancels; the tests replace it.</summary>
        internal Func<IList<CompareItem>, bool> ConfirmItems { get; set; } = SchemaCompareDialog.Confirm;

        public SchemaCompareService(ISchemaDetectionService schemaDetection, IModelHandlerProvider modelHandlerProvider, IMessageDialogService messageDialogs)
        {
            this.schemaDetection = schemaDetection;
            this.modelHandlerProvider = modelHandlerProvider;
            this.messageDialogs = messageDialogs;
        }

        public bool CanCompareSchema(IEnumerable<Table> tables) => schemaDetection.CanDetectSchema(tables);

        public async Task<int> CompareSchemaAsync(IEnumerable<Table> tables, SchemaCompareOptions options)
        {
            // The tables are materialized once because the list is later counted and indexed for
            // the no-changes message.
            var tableList = tables.ToList();
            IList<TableSchemaDrift> drifts;
            try
            {
                drifts = await schemaDetection.DetectSchemaDriftAsync(tableList, CancellationToken.None);
            }
            catch (Exception ex)
            {
                // When the detection call throws, the compare ends with an error dialog and code
                // 1, and no rows are shown.
                messageDialogs.ShowError(Strings.SchemaCompare, ex.Message, ex, "Schema compare");
                return 1;
            }

            // A table whose error detection already handled still counts as a failure for the
            // result code, but it gets no second warning here.
            var failed = drifts.Where(d => d.HasError).ToList();
            foreach (var drift in failed.Where(d => !d.ErrorHandled))
                messageDialogs.ShowWarning(Strings.SchemaCompare, drift.Table.Name + ": " + drift.ErrorMessage);

            var changed = drifts.Where(d => !d.HasError && !d.NoDriftDetected).ToList();
            var (items, _) = CompareItem.CreateFromSchemaDrifts(changed, options);
            // Rows of other kinds can exist without any column row, and then there is nothing to
            // apply. The no-changes message appears only when no table failed. For example, with
            // two tables where one failed and the other has no drift, the user sees only the
            // warning and gets 1.
            if (!items.Any(i => i.ItemType == ItemType.Column))
            {
                if (failed.Count == 0)
                    messageDialogs.ShowInformation(Strings.NoSchemaChangesDetectedTitle, tableList.Count == 1
                        ? string.Format(Strings.NoSchemaChangesDetectedSingleTable, tableList[0].Name)
                        : Strings.NoSchemaChangesDetectedSelectedTables);
                return failed.Count == 0 ? 0 : 1;
            }

            // When the dialog is cancelled, nothing is written and 0 is returned.
            if (!ConfirmItems(items)) return 0;
            Apply(items);
            return failed.Count == 0 ? 0 : 1;
        }

        /// <summary>
        /// Applies the ticked column rows: an import adds a data column, a remove deletes one, an
        /// update sets the properties its UpdateOperation names.
        /// </summary>
        internal void Apply(IEnumerable<CompareItem> items)
        {
            var handler = modelHandlerProvider.ModelHandler;
            // EndUpdate sits in the finally block so the update is closed even when a column
            // operation throws partway through.
            handler.BeginUpdate(Strings.SchemaCompare);
            try
            {
                // Rows of other item types, and rows whose PerformOperation is not true, are
                // skipped.
                foreach (var item in items.Where(i => i.ItemType == ItemType.Column && i.PerformOperation == true))
                {
                    switch (item.Operation)
                    {
                        case Operation.Import:
                            var column = DataColumn.CreateNew(item.Table, item.SourceColumn);
                            column.SourceColumn = item.SourceColumn;
                            // The new column takes the source column name as both its name and its
                            // SourceColumn. When the source gave no data type, the column becomes
                            // String.
                            column.DataType = item.SourceDataType ?? DataType.String;
                            // An empty source description leaves the new column's description
                            // unset, whereas an Update carrying the Description flag copies the
                            // description even when it is empty.
                            if (!string.IsNullOrEmpty(item.SourceDescription)) column.Description = item.SourceDescription;
                            break;
                        case Operation.Remove:
                            item.ImportedColumn.Delete();
                            break;
                        case Operation.Update:
                            var target = item.ImportedColumn;
                            // The data type changes only when the flag is set and the source
                            // reported a type.
                            if (item.UpdateOperation.HasFlag(UpdateOperation.DataType) && item.SourceDataType.HasValue)
                                target.DataType = item.SourceDataType.Value;
                            if (item.UpdateOperation.HasFlag(UpdateOperation.Description))
                                target.Description = item.SourceDescription;
                            if (item.UpdateOperation.HasFlag(UpdateOperation.SourceColumn))
                                target.SourceColumn = item.SourceColumn;
                            // The rename uses the source column name and runs after SourceColumn
                            // has been set.
                            if (item.UpdateOperation.HasFlag(UpdateOperation.Name))
                                target.Name = item.SourceColumn;
                            break;
                    }
                }
            }
            finally
            {
                handler.EndUpdate();
            }
        }
    }
}
