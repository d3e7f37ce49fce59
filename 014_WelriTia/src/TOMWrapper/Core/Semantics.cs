using Dax.Analyzer;
using WelriTia.TOMWrapper.Utils;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.TOMWrapper
{
    public sealed partial class TabularModelHandler
    {
        private Dax.Analyzer.SemanticAnalyzer semanticAnalyzer;
        private bool semanticsStale = true;

        /// <summary>
        /// The DAX analyzer over the model (null while semantic analysis is disabled). Its analyses
        /// are brought up to date with the model before it is handed out.
        /// </summary>
        public ISemanticAnalyzer SemanticAnalyzer
        {
            get
            {
                if (!Settings.SemanticAnalysisEnabled || Database?.Model == null) return null;
                EnsureSemanticAnalysisComplete();
                return semanticAnalyzer;
            }
        }

        /// <summary>True while the analyzer re-analyses the model's expressions.</summary>
        public bool SemanticAnalysisInProgress { get; private set; }

        /// <summary>Raised after the model's expressions were analysed again (their messages may have changed).</summary>
        public event EventHandler MessageUpdateNeeded;

        /// <summary>Analyses every DAX expression of the model again when the model changed since the last analysis.</summary>
        public void EnsureSemanticAnalysisComplete()
        {
            if (!Settings.SemanticAnalysisEnabled || SemanticAnalysisInProgress || Database?.Model == null) return;
            if (semanticAnalyzer == null || semanticAnalyzer.Model != Database.Model)
            {
                semanticAnalyzer = new Dax.Analyzer.SemanticAnalyzer(Database.Model, GetEngineFeatures());
                semanticsStale = true;
            }
            if (!semanticsStale) return;
            SemanticAnalysisInProgress = true;
            try { semanticAnalyzer.AnalyzeAll(); }
            finally { SemanticAnalysisInProgress = false; }
            semanticsStale = false;
            MessageUpdateNeeded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Marks the analyses as out of date (the model changed).</summary>
        internal void InvalidateSemantics() => semanticsStale = true;

        /// <summary>
        /// The DAX features of the target engine: the settings' overrides, else what the engine
        /// version and the model's compatibility level allow.
        /// </summary>
        private Dax.Analyzer.Ast.SemanticEngineFeatures GetEngineFeatures()
        {
            static bool Pick(SemanticEngineFeatureOverride o, bool byDefault) => o == SemanticEngineFeatureOverride.Always || (o == SemanticEngineFeatureOverride.Default && byDefault);
            var version = Settings.AsEngineVersion switch
            {
                AsEngineVersionOverride.SSAS2016 => 2016,
                AsEngineVersionOverride.SSAS2017 => 2017,
                AsEngineVersionOverride.SSAS2019 => 2019,
                AsEngineVersionOverride.SSAS2022 => 2022,
                _ => 9999,
            };
            return new Dax.Analyzer.Ast.SemanticEngineFeatures
            {
                AsVersion = version,
                AllowCalendarRefs = CompatibilityLevel >= 1701,
                AllowUDFs = CompatibilityLevel >= Function.RequiredCompatibilityLevel,
                AllowMultipleColumnPredicates = Pick(Settings.AllowMultiColumnPredicates, version >= 2019),
                AllowDirectionalCrossFilter = Pick(Settings.AllowDirectionalCrossFilter, version >= 2019),
                AllowDateLiterals = Pick(Settings.AllowDateLiterals, version >= 2019),
                AllowCalculateShortcutMeasuresAndAggFunctions = Pick(Settings.AllowCalculateShortcutMeasuresAndAggFunctions, version >= 2022),
                AllowTableNamedVariables = Pick(Settings.AllowTableNamedVariables, version >= 2022),
            };
        }

        public void BeginUpdate(string undoName, Undo.UndoGroup group)
        {
            Tree.UpdateLocks++;
            UndoManager.BeginBatch(undoName, false, group);
        }

        /// <summary>Folders of the tree are derived from the objects: the tree shown by the UI reads them again.</summary>
        internal void UpdateFolders(ITabularObjectContainer container) => UpdateObject(container);
    }

    /// <summary>The DAX reference of an object at one place of an expression.</summary>
    public struct ObjectReference
    {
        public ExpressionProperty property;
        public bool fullyQualified;
        public int from;
        public int to;
    }

    public static class DaxObjectExtension
    {
        /// <summary>The TOM object that DAX expressions reference for this wrapper object.</summary>
        public static TOM.MetadataObject GetMetadataObject(this IDaxObject obj) => (obj as TabularObject)?.MetadataObject;
    }

    /// <summary>Which objects each DAX expression of the model refers to (from the handler's analyzer).</summary>
    public sealed class DaxDependencies
    {
        private readonly TabularModelHandler handler;
        internal DaxDependencies(TabularModelHandler handler) { this.handler = handler; }

        /// <summary>The objects the DAX expressions of the object reference, in the order they are first named.</summary>
        public IReadOnlyList<IDaxObject> DependsOn(IDaxDependantObject obj)
        {
            if (handler.SemanticAnalyzer == null || obj.IsRemoved) return Array.Empty<IDaxObject>();
            return obj.GetDaxProperties().SelectMany(p => obj.GetKeys(p, handler)).Distinct().ToList();
        }

        /// <summary>The objects whose DAX expressions reference the object.</summary>
        public IReadOnlyList<IDaxDependantObject> ReferencedBy(IDaxObject obj)
        {
            var analyzer = handler.SemanticAnalyzer;
            var tom = obj.GetMetadataObject();
            if (analyzer == null || tom == null || obj.IsRemoved) return Array.Empty<IDaxDependantObject>();
            return analyzer.GetReferences(tom).Keys.Select(ro => ro.GetWrapperObject(handler)).Where(o => o != null).Distinct().ToList();
        }
    }
}

namespace WelriTia.TOMWrapper
{
    public sealed partial class TabularModelHandler
    {
        /// <summary>An object's analysis was dropped (its expression went away): its messages must be read again.</summary>
        internal void OnAnalysisCleared(ITabularObject obj) => MessageUpdateNeeded?.Invoke(this, EventArgs.Empty);
    }

    internal static class TomTableExtensions
    {
        /// <summary>The calculated partition source of a calculated table (null for other tables).</summary>
        public static TOM.CalculatedPartitionSource GetCPS(this TOM.Table table) =>
            table.Partitions.Select(p => p.Source).OfType<TOM.CalculatedPartitionSource>().FirstOrDefault();
    }

    /// <summary>
    /// A property of a <see cref="DynamicPropertyObject"/> as the property grid sees it: read-only
    /// unless the object allows editing it, resettable where the object says so.
    /// </summary>
    internal sealed class CustomPropertyDescriptor : System.ComponentModel.PropertyDescriptor
    {
        private readonly DynamicPropertyObject owner;
        private readonly System.ComponentModel.PropertyDescriptor inner;
        private readonly bool writable, editable;

        public CustomPropertyDescriptor(DynamicPropertyObject owner, System.ComponentModel.PropertyDescriptor inner, bool writable, bool editable) : base(inner)
        {
            this.owner = owner;
            this.inner = inner;
            this.writable = writable;
            this.editable = editable;
        }

        public override Type ComponentType => inner.ComponentType;
        public override Type PropertyType => inner.PropertyType;
        public override bool IsReadOnly => !(writable && editable);
        public override object GetValue(object component) => inner.GetValue(component);
        public override void SetValue(object component, object value) { if (!IsReadOnly) inner.SetValue(component, value); }
        public override bool CanResetValue(object component) => editable && owner.CanReset(Name);
        public override void ResetValue(object component) { if (CanResetValue(component)) inner.ResetValue(component); }
        public override bool ShouldSerializeValue(object component) => inner.ShouldSerializeValue(component);
    }
}
