/*
 * Defines small change objects that each capture a model object when constructed and, when Execute
 * is called with an ISemanticAnalyzer and fixup settings, hand one kind of model edit to the
 * analyzer. The edits covered are renames, adding or removing measures and functions,
 * column-collection and data-type updates, calendar mapping updates, and reanalysis of edited DAX
 * expressions. Most of these classes first check whether their object has been removed and return
 * without calling the analyzer if so. Classes deriving from ExpressionChange pass their
 * TriggerEvents flag to the analyzer, and the rename class supplies a callback through which
 * rewritten DAX is written back into referencing objects.
 */
using Dax.Analyzer;
using Dax.Analyzer.Util;
using System;
using System.Collections.Generic;
using WelriTia.TOMWrapper;
using WelriTia.TOMWrapper.Utils;

namespace WelriTia.Semantics
{
    /// <summary>
    /// Applies a rename through the analyzer; the new name is kept separately from Object, and the
    /// runtime type of Object picks which analyzer calls handle it.
    /// </summary>
    internal class NameChange : ISemanticChange
    {
        private string newName;

        public NameChange(TabularNamedObject obj, string newName)
        {
            this.newName = newName;
            Object = obj;
        }

        public TabularNamedObject Object { get; }

        public void Execute(ISemanticAnalyzer analyzer, IFixupSettings fixupSettings)
        {
            // A Calendar, Function, Measure, Table or Column each gets its own fixup path; an
            // object of any other type matches no case, and Execute then does nothing.
            switch (Object)
            {
                case Calendar sharedDateTable:
                    // For a calendar, references are rewritten through FixupApplier first, and
                    // only then is the analyzer's calendar entry updated.
                    analyzer.Fixup(sharedDateTable.MetadataObject, newName, fixupSettings.AlwaysAddQuotes, FixupApplier);
                    analyzer.UpdateCalendar(sharedDateTable.MetadataObject);
                    break;
                case Function function:
                    analyzer.Fixup(function.MetadataObject, newName, FixupApplier);
                    analyzer.RenameUdf(function.MetadataObject);
                    break;
                case Measure measure:
                    analyzer.Fixup(measure.MetadataObject, newName, fixupSettings.AlwaysAddQuotes, fixupSettings.AlwaysRemoveMeasureQualifier, FixupApplier);
                    break;
                case Table table:
                    // The column-qualifier argument is true only when both settings are true; for
                    // example, AlwaysAddColumnQualifier true with AlwaysRemoveMeasureQualifier
                    // false passes false.
                    analyzer.Fixup(table.MetadataObject, newName, fixupSettings.AlwaysAddQuotes, fixupSettings.AlwaysAddColumnQualifier && fixupSettings.AlwaysRemoveMeasureQualifier, FixupApplier);
                    analyzer.RenameTable(table.MetadataObject, newName);
                    break;
                case Column column:
                    // A column rename goes through UpdateColumn, which gets the column's current
                    // DataType, so only the name changes; quoting and column-qualifier settings
                    // are passed as given.
                    analyzer.UpdateColumn(column.MetadataObject, newName, column.DataType, true, fixupSettings.AlwaysAddQuotes, fixupSettings.AlwaysAddColumnQualifier, FixupApplier);
                    break;
            }

            // Passed as the callback to every Fixup and UpdateColumn call above; it captures
            // Object, so each rewritten expression is stored through the renamed object's Handler.
            void FixupApplier(ReferencingObject referencingObject, string newDax)
            {
                referencingObject.SetDax(Object.Handler, newDax);
            }
        }
    }

    /// <summary>
    /// Asks the analyzer to reanalyze by the new measure's name rather than by its metadata object.
    /// </summary>
    internal class AddMeasureChange : ISemanticChange
    {
        private Measure measure;

        public AddMeasureChange(Measure measure)
        {
            this.measure = measure;
        }

        public void Execute(ISemanticAnalyzer analyzer, IFixupSettings fixupSettings)
        {
            analyzer.ReanalyzeAffectedChainByName(measure.Name);
        }
    }

    /// <summary>
    /// Removes the measure from the analyzer through its metadata object, with no IsRemoved check.
    /// </summary>
    internal class RemoveMeasureChange : ISemanticChange
    {
        private Measure measure;

        public RemoveMeasureChange(Measure measure)
        {
            this.measure = measure;
        }

        public void Execute(ISemanticAnalyzer analyzer, IFixupSettings fixupSettings)
        {
            analyzer.DeleteMeasure(measure.MetadataObject);
        }
    }

    /// <summary>
    /// Same name-based reanalysis as AddMeasureChange, using the function's name.
    /// </summary>
    internal class AddFunctionChange : ISemanticChange
    {
        private Function function;

        public AddFunctionChange(Function function)
        {
            this.function = function;
        }

        public void Execute(ISemanticAnalyzer analyzer, IFixupSettings fixupSettings)
        {
            analyzer.ReanalyzeAffectedChainByName(function.Name);
        }
    }

    /// <summary>
    /// Removes the function from the analyzer through its metadata object.
    /// </summary>
    internal class RemoveFunctionChange : ISemanticChange
    {
        private Function function;

        public RemoveFunctionChange(Function function)
        {
            this.function = function;
        }

        public void Execute(ISemanticAnalyzer analyzer, IFixupSettings fixupSettings)
        {
            analyzer.DeleteFunction(function.MetadataObject);
        }
    }

    /// <summary>
    /// Removes all errors on a given DAX Object
    /// </summary>
    internal class ClearAnalysisChange : ISemanticChange
    {
        /// <summary>
        /// Stored as given; Execute clears analysis for each element in list order, and an empty
        /// list does nothing.
        /// </summary>
        private IReadOnlyList<ReferencingObject> referencingObjects;

        public ClearAnalysisChange(IReadOnlyList<ReferencingObject> referencingObjects)
        {
            this.referencingObjects = referencingObjects;
        }

        public void Execute(ISemanticAnalyzer analyzer, IFixupSettings fixupSettings)
        {
            foreach (var referencingObject in referencingObjects)
            {
                analyzer.ClearAnalysis(referencingObject);
            }
        }
    }

    /// <summary>
    /// When a table's set of columns changes, the whole table is passed to UpdateTable rather than
    /// individual columns.
    /// </summary>
    internal class ColumnCollectionChange : ISemanticChange
    {
        public ColumnCollectionChange(Table table)
        {
            Table = table;
        }

        public Table Table { get; }

        public void Execute(ISemanticAnalyzer analyzer, IFixupSettings fixupSettings)
        {
            analyzer.UpdateTable(Table.MetadataObject);
        }
    }

    /// <summary>
    /// Shared base for the expression-change classes; TriggerEvents starts as true and can be set
    /// to false before Execute so the analysis runs with triggerEvents false.
    /// </summary>
    internal abstract class ExpressionChange
    {
        internal bool TriggerEvents { get; set; } = true;
    }

    internal class CalculatedTableExpressionChange : ExpressionChange, ISemanticChange
    {
        private CalculatedTable table;

        public CalculatedTableExpressionChange(CalculatedTable table)
        {
            this.table = table;
        }

        public void Execute(ISemanticAnalyzer analyzer, IFixupSettings fixupSettings)
        {
            // Returns early so a table deleted after this change was created is not analyzed.
            if (table.IsRemoved) return;
            // The analyzer receives the result of GetCPS() on the metadata object, not the
            // metadata object itself.
            analyzer.Analyze(table.MetadataObject.GetCPS(), triggerEvents: TriggerEvents);
        }
    }

    internal class CalculatedColumnExpressionChange : ExpressionChange, ISemanticChange
    {
        private CalculatedColumn column;

        public CalculatedColumnExpressionChange(CalculatedColumn column)
        {
            this.column = column;
        }

        public void Execute(ISemanticAnalyzer analyzer, IFixupSettings fixupSettings)
        {
            if (column.IsRemoved) return;
            analyzer.Analyze(column.MetadataObject, triggerEvents: TriggerEvents);
        }
    }

    internal class RlsExpressionChange : ExpressionChange, ISemanticChange
    {
        private TablePermission tablePermission;

        public RlsExpressionChange(TablePermission tablePermission)
        {
            this.tablePermission = tablePermission;
        }

        public void Execute(ISemanticAnalyzer analyzer, IFixupSettings fixupSettings)
        {
            // Here the removed check is made on the metadata object rather than on the wrapper.
            if (tablePermission.MetadataObject.IsRemoved) return;
            analyzer.Analyze(tablePermission.MetadataObject, triggerEvents: TriggerEvents);
        }
    }

    internal class MeasureExpressionChange : ExpressionChange, ISemanticChange
    {
        private Measure measure;

        public MeasureExpressionChange(Measure measure)
        {
            this.measure = measure;
        }

        public void Execute(ISemanticAnalyzer analyzer, IFixupSettings fixupSettings)
        {
            if (measure.IsRemoved) return;
            analyzer.Analyze(measure.MetadataObject, triggerEvents: TriggerEvents);
        }
    }

    internal class CalendarMappingChange : ISemanticChange
    {
        private Calendar calendar;

        public CalendarMappingChange(Calendar calendar)
        {
            this.calendar = calendar;
        }

        /// <summary>
        /// Exposes the captured calendar so callers can see which calendar this change concerns.
        /// </summary>
        public Calendar Calendar => calendar;

        public void Execute(ISemanticAnalyzer analyzer, IFixupSettings fixupSettings)
        {
            // A removed calendar is skipped, as with the expression changes.
            if (calendar.IsRemoved) return;
            analyzer.UpdateCalendar(calendar.MetadataObject);
        }
    }

    internal class FunctionExpressionChange : ExpressionChange, ISemanticChange
    {
        private Function function;

        public FunctionExpressionChange(Function function)
        {
            this.function = function;
        }

        public void Execute(ISemanticAnalyzer analyzer, IFixupSettings fixupSettings)
        {
            if (function.IsRemoved) return;
            analyzer.Analyze(function.MetadataObject, triggerEvents: TriggerEvents);
        }
    }

    internal class KpiExpressionChange : ExpressionChange, ISemanticChange
    {
        private KPI kpi;
        /// <summary>
        /// Names which of the KPI's expressions changed; it is passed to Analyze along with the
        /// KPI's metadata object.
        /// </summary>
        private KpiProperty kpiProperty;

        public KpiExpressionChange(KPI kpi, KpiProperty kpiProperty)
        {
            this.kpi = kpi;
            this.kpiProperty = kpiProperty;
        }

        public void Execute(ISemanticAnalyzer analyzer, IFixupSettings fixupSettings)
        {
            if (kpi.IsRemoved) return;
            analyzer.Analyze(kpi.MetadataObject, kpiProperty, triggerEvents: TriggerEvents);
        }
    }

    internal class FormatStringExpressionChange : ExpressionChange, ISemanticChange
    {
        private Measure measure;

        public FormatStringExpressionChange(Measure measure)
        {
            this.measure = measure;
        }

        public void Execute(ISemanticAnalyzer analyzer, IFixupSettings fixupSettings)
        {
            if (measure.IsRemoved) return;

            // With no format string definition there is nothing to analyze, so the handler is told
            // the measure's analysis was cleared and the analyzer is not called.
            if (measure.MetadataObject.FormatStringDefinition == null)
            {
                measure.Handler.OnAnalysisCleared(measure);
                return;
            }

            analyzer.AnalyzeFormatStringExpression(measure.MetadataObject, triggerEvents: TriggerEvents);
        }
    }

    /// <summary>
    /// Holds the new data type apart from Column; Execute passes the column's current name, so only
    /// the type changes.
    /// </summary>
    internal class DataTypeChange : ISemanticChange
    {
        private DataType newDataType;

        public DataTypeChange(Column column, DataType newDataType)
        {
            this.newDataType = newDataType;
            Column = column;
        }

        public Column Column { get; }

        public void Execute(ISemanticAnalyzer analyzer, IFixupSettings fixupSettings)
        {
            analyzer.UpdateColumn(Column.MetadataObject, Column.Name, newDataType);
        }

        /// <summary>
        /// Returns the keys of the analyzer's reference map for this column, meaning the objects
        /// that refer to it; the map's values are not used.
        /// </summary>
        public IEnumerable<ReferencingObject> GetImpact(ISemanticAnalyzer analyzer)
        {
            return analyzer.GetReferences(Column.MetadataObject).Keys;
        }
    }
}
