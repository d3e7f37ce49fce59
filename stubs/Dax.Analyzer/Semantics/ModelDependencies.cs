// Stands in for the Dax.Analyzer library: the model-level dependency types (which DAX property of
// which TOM object holds an expression, what it references, and the analyzer the model handler
// keeps per model).
using System;
using System.Collections.Generic;
using Microsoft.AnalysisServices.Tabular;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace Dax.Analyzer
{
    /// <summary>The DAX properties of TOM objects. Names that mean the same property share a value.</summary>
    public enum DaxProperty
    {
        None = 0,
        Expression = 1,
        ColumnExpression = 2,
        CalculatedColumnExpression = ColumnExpression,
        TableExpression = 3,
        CalculatedTableExpression = TableExpression,
        Source = TableExpression,
        FilterExpression = 4,
        TablePermissionExpression = FilterExpression,
        CalculationItemExpression = 5,
        FunctionBody = 6,
        FunctionExpression = FunctionBody,
        DetailRowsExpression = 7,
        DefaultDetailRowsExpression = 8,
        FormatStringExpression = 9,
        MeasureFormatStringExpression = FormatStringExpression,
        FormatString = FormatStringExpression,
        CalculationItemFormatStringExpression = 10,
        KPIStatusExpression = 11,
        KpiStatusExpression = KPIStatusExpression,
        KPITargetExpression = 12,
        KpiTargetExpression = KPITargetExpression,
        KPITrendExpression = 13,
        KpiTrendExpression = KPITrendExpression,
        MultipleOrEmptySelectionExpression = 14,
        CalculationGroupMultipleOrEmptySelectionExpression = MultipleOrEmptySelectionExpression,
        MultipleOrEmptySelectionFormatStringExpression = 15,
        CalculationGroupMultipleOrEmptySelectionFormatStringExpression = MultipleOrEmptySelectionFormatStringExpression,
        NoSelectionExpression = 16,
        CalculationGroupNoSelectionExpression = NoSelectionExpression,
        NoSelectionFormatStringExpression = 17,
        CalculationGroupNoSelectionFormatStringExpression = NoSelectionFormatStringExpression,
        DataCoverageDefinitionExpression = 18,
        Query = 19,
        // Properties of objects that hold a DAX reference rather than an expression.
        DefaultMeasure = 20,
        MemberProperty = 21,
        UnderlyingObject = 22,
        BaseItem = 23,
    }

    public enum KpiProperty { KpiStatusExpression, KpiTargetExpression, KpiTrendExpression }

    public enum CalcItemExpression { CalculationExpression, FormatStringExpression }

    public enum PartitionExpression { Expression, DataCoverageDefinition }

    /// <summary>What part of a model object a reference points at.</summary>
    public enum ReferencableObjectType { Measure, KpiStatus, KpiTarget, KpiTrend, FormatString, DetailRows }

    /// <summary>
    /// One DAX expression of the model: the object that owns it and which of its properties holds it.
    /// Two instances for the same owner and property are equal.
    /// </summary>
    public sealed class ReferencingObject : IEquatable<ReferencingObject>
    {
        public ReferencingObject(MetadataObject owner) : this(owner, DefaultProperty(owner)) { }

        public ReferencingObject(MetadataObject owner, DaxProperty daxProperty)
        {
            Owner = owner ?? throw new ArgumentNullException(nameof(owner));
            DaxProperty = daxProperty == DaxProperty.None ? DefaultProperty(owner) : daxProperty;
        }

        /// <summary>The object that owns the expression (a KPI's expressions are owned by its measure).</summary>
        public MetadataObject Owner { get; }

        public DaxProperty DaxProperty { get; }

        /// <summary>True when the property's expression must return a table (a calculated table, a query, detail rows).</summary>
        public bool ExpectsTable => DaxProperty is DaxProperty.TableExpression or DaxProperty.Query or DaxProperty.DetailRowsExpression or DaxProperty.DefaultDetailRowsExpression;

        /// <summary>True when the property's expression returns a scalar.</summary>
        public bool IsScalar() => !ExpectsTable && DaxProperty != DaxProperty.FunctionBody;

        /// <summary>The TOM object that holds the text: the KPI, the detail rows or format string definition, or the owner.</summary>
        public MetadataObject TomObject => DaxProperty switch
        {
            DaxProperty.KPIStatusExpression or DaxProperty.KPITargetExpression or DaxProperty.KPITrendExpression => (Owner as Measure)?.KPI,
            DaxProperty.DetailRowsExpression => (Owner as Measure)?.DetailRowsDefinition,
            DaxProperty.DefaultDetailRowsExpression => (Owner as Table)?.DefaultDetailRowsDefinition,
            DaxProperty.FormatStringExpression when Owner is Measure m => m.FormatStringDefinition,
            DaxProperty.CalculationItemFormatStringExpression => (Owner as CalculationItem)?.FormatStringDefinition,
            DaxProperty.DataCoverageDefinitionExpression => (Owner as Partition)?.DataCoverageDefinition,
            _ => Owner,
        };

        /// <summary>The DAX text of the expression, or null when the property is unset.</summary>
        public string Dax => DaxPropertyAccess.Get(Owner, DaxProperty);

        /// <summary>The object's name and property, for messages.</summary>
        public string Description
        {
            get
            {
                var name = DaxPropertyAccess.DisplayName(Owner);
                return DaxProperty == DefaultProperty(Owner) ? name : $"{name} ({DaxProperty})";
            }
        }

        /// <summary>Whether the expression gives a table (calculated tables, detail rows) rather than a scalar.</summary>
        public bool IsTableExpression => DaxProperty is DaxProperty.TableExpression or DaxProperty.DetailRowsExpression or DaxProperty.DefaultDetailRowsExpression;

        internal static DaxProperty DefaultProperty(MetadataObject owner) => owner switch
        {
            TOM.CalculatedColumn => DaxProperty.ColumnExpression,
            TablePermission => DaxProperty.FilterExpression,
            TOM.Function => DaxProperty.FunctionBody,
            CalculationItem => DaxProperty.CalculationItemExpression,
            Table or CalculatedPartitionSource or CalculationGroup => DaxProperty.TableExpression,
            Partition => DaxProperty.TableExpression,
            KPI => DaxProperty.KPIStatusExpression,
            _ => DaxProperty.Expression,
        };

        public bool Equals(ReferencingObject other) => other is not null && ReferenceEquals(Owner, other.Owner) && DaxProperty == other.DaxProperty;
        public override bool Equals(object obj) => Equals(obj as ReferencingObject);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(Owner) * 31 + (int)DaxProperty;
        public override string ToString() => Description;
    }

    /// <summary>A part of a model object that can be referenced apart from the object itself, such as a KPI's status.</summary>
    public sealed class ReferencableObject : IEquatable<ReferencableObject>
    {
        public ReferencableObject(MetadataObject obj, ReferencableObjectType type) { Object = obj; Type = type; }
        public MetadataObject Object { get; }
        public ReferencableObjectType Type { get; }
        public bool Equals(ReferencableObject other) => other is not null && ReferenceEquals(Object, other.Object) && Type == other.Type;
        public override bool Equals(object obj) => Equals(obj as ReferencableObject);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(Object) * 7 + (int)Type;
    }

    /// <summary>One place in a DAX expression that references a model object.</summary>
    public sealed class DaxLink
    {
        /// <summary>Position of the reference's first character.</summary>
        public int StartIndex { get; set; }
        /// <summary>Position of the reference's last character.</summary>
        public int StopIndex { get; set; }
        /// <summary>The text as written, such as 'Sales'[Amount].</summary>
        public string Text { get; set; }
        /// <summary>True when the reference names its table ('T'[C]).</summary>
        public bool FullyQualified { get; set; }
        /// <summary>True when the object is reached through another one (a measure's own references).</summary>
        public bool Indirect { get; set; }
        public override string ToString() => $"{Text} [{StartIndex}..{StopIndex}]";
    }

    /// <summary>How renames are written into the formulas that reference the renamed object.</summary>
    public interface IFixupSettings
    {
        bool AlwaysAddQuotes { get; }
        bool AlwaysRemoveMeasureQualifier { get; }
        bool AlwaysAddColumnQualifier { get; }
    }

    /// <summary>A change to the model that the analyzer must take in.</summary>
    public interface ISemanticChange
    {
        void Execute(ISemanticAnalyzer analyzer, IFixupSettings fixupSettings);
    }

    /// <summary>The analyses of all DAX expressions of a model.</summary>
    public interface ISemanticAnalysisResults
    {
        /// <summary>Messages that belong to no single expression (such as circular dependencies).</summary>
        IEnumerable<Ast.DocumentMessage> ModelErrorMessages { get; }
        IReadOnlyDictionary<ReferencingObject, SemanticAnalysis> SemanticAnalyses { get; }
    }

    /// <summary>What the code assistance needs to know about the model beyond the DAX text.</summary>
    public interface IModelMetadataProvider
    {
        bool IsCalendar(string calendarName);
        bool AllowCalendarRefs { get; }
        IEnumerable<Util.FunctionMetadata> GetAllUDFs();
        Util.FunctionMetadata GetUdfMetadata(string udfName);
    }

    /// <summary>The user-defined functions known to an editor.</summary>
    public interface IUdfMetadataProvider
    {
        IEnumerable<Util.FunctionMetadata> GetAllUDFs();
        Util.FunctionMetadata GetUdfMetadata(string udfName);
    }

    /// <summary>Keeps the analysis of every DAX expression of a model and the references between them.</summary>
    public interface ISemanticAnalyzer : ISemanticAnalysisResults, IModelMetadataProvider
    {
        Model Model { get; }
        Ast.SemanticEngineFeatures EngineFeatures { get; }

        /// <summary>Raised after an expression was analyzed with triggerEvents set.</summary>
        event EventHandler<SemanticAnalyzedEventArgs> Analyzed;

        void AnalyzeAll();
        SemanticAnalysis Analyze(Measure measure, bool triggerEvents = true);
        SemanticAnalysis Analyze(TOM.CalculatedColumn column, bool triggerEvents = true);
        SemanticAnalysis Analyze(CalculatedPartitionSource source, bool triggerEvents = true);
        SemanticAnalysis Analyze(TablePermission tablePermission, bool triggerEvents = true);
        SemanticAnalysis Analyze(TOM.Function function, bool triggerEvents = true);
        SemanticAnalysis Analyze(KPI kpi, KpiProperty property, bool triggerEvents = true);
        SemanticAnalysis Analyze(CalculationItem item, CalcItemExpression property, bool triggerEvents = true);
        SemanticAnalysis Analyze(Partition partition, PartitionExpression property, bool triggerEvents = true, bool reanalyzeDependants = true);
        SemanticAnalysis AnalyzeDetailRows(Measure measure, bool triggerEvents = true);
        SemanticAnalysis AnalyzeDetailRows(Table table, bool triggerEvents = true);
        SemanticAnalysis AnalyzeFormatStringExpression(Measure measure, bool triggerEvents = true);
        SemanticAnalysis AnalyzeQuery(string query);
        SemanticAnalysis GetSemanticAnalysis(ReferencingObject referencingObject);
        void ClearAnalysis(ReferencingObject referencingObject);

        /// <summary>The expressions that reference the object, each with the places it is named.</summary>
        IReadOnlyDictionary<ReferencingObject, IReadOnlyList<DaxLink>> GetReferences(MetadataObject obj);

        void Fixup(Measure measure, string newName, bool alwaysAddQuotes, bool alwaysRemoveMeasureQualifier, Action<ReferencingObject, string> applier);
        void Fixup(Table table, string newName, bool alwaysAddQuotes, bool alwaysAddColumnQualifier, Action<ReferencingObject, string> applier);
        void Fixup(Calendar calendar, string newName, bool alwaysAddQuotes, Action<ReferencingObject, string> applier);
        void Fixup(TOM.Function function, string newName, Action<ReferencingObject, string> applier);
        void UpdateColumn(Column column, string newName, DataType dataType, bool isRename = false, bool alwaysAddQuotes = false, bool alwaysAddColumnQualifier = false, Action<ReferencingObject, string> applier = null);
        void UpdateTable(Table table);
        void UpdateCalendar(Calendar calendar);
        void RenameTable(Table table, string newName);
        void RenameUdf(TOM.Function function);
        void ReanalyzeAffectedChainByName(string name);
        void DeleteMeasure(Measure measure);
        void DeleteFunction(TOM.Function function);
    }

    public class SemanticAnalyzedEventArgs : EventArgs
    {
        public SemanticAnalyzedEventArgs(ReferencingObject obj, SemanticAnalysis analysis) { Object = obj; Analysis = analysis; }
        public ReferencingObject Object { get; }
        public SemanticAnalysis Analysis { get; }
    }
}
