/*
 * Wraps a tabular-model calculated column so that edits to its DAX expression and expression
 * context go through change hooks, undo recording and semantic-analysis cascading. CreateNew and
 * Clone both set lineage tags by compatibility level, make the name unique in the target table,
 * wrap the metadata object, add it to the table's Columns and then call Init. A change to
 * Expression opens an update batch in OnPropertyChanging, and OnPropertyChanged closes it after
 * the cascade runs, so the two hooks work as a pair. When semantic analysis or undo changes the
 * data type of a column whose type is inferred, the inferred flag is set back once the change
 * completes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Microsoft.AnalysisServices.Tabular;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Dax.Analyzer;
using WelriTia.TOMWrapper.Undo;
using WelriTia.TOMWrapper.Serialization;
using WelriTia.TOMWrapper.Utils;

namespace WelriTia.TOMWrapper {
    /// <summary>
    /// Represents a Calculated Column of a Table in the semantic model.
    /// </summary>
    public sealed partial class CalculatedColumn : Column, IExpressionObject, IClonableObject, IDaxDependantObject
    {
        /// <summary>
        /// Hides the base property with the concrete type. The getter casts with `as`, so it
        /// returns null if the base holds any other metadata type.
        /// </summary>
        internal new Microsoft.AnalysisServices.Tabular.CalculatedColumn MetadataObject
        {
            get { return base.MetadataObject as Microsoft.AnalysisServices.Tabular.CalculatedColumn; }
            set { base.MetadataObject = value; }
        }

        /// <summary>
        /// Gets or sets the DAX expression that is applied to the calculated column.
        /// </summary>
        [DisplayName("Expression")]
        [Category("Options")]
        [Description("The DAX expression that is evaluated for the calculated column.")]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [PropertyGridUI.PropertyAction(nameof(RaiseEditExpression), ExpressionProperty.Expression)]

        public string Expression
        {
            get
            {
                return MetadataObject.Expression;
            }
            set
            {
                var oldValue = Expression;
                // A null value stays null. Because the comparison uses the sanitized text,
                // "A\r\nB" set over an existing "A\nB" counts as no change and returns early.
                var sanitized = value?.Replace("\r", ""); // We strip all carriage returns from the DAX expression before setting it.
                if (oldValue == sanitized) return;
                var undoable = true;
                var cancel = false;
                // The hook can clear undoable or set cancel. For Expression it also opens an
                // update batch, which the matching OnPropertyChanged call closes.
                OnPropertyChanging("Expression", sanitized, ref undoable, ref cancel);
                if (cancel) return;
                // A removed metadata object is not written to, but the undo entry and the change
                // notification still happen.
                if (!MetadataObject.IsRemoved) MetadataObject.Expression = sanitized;
                if (undoable) Handler.UndoManager.Add(new UndoPathPropertyChangedAction(this, "Expression", oldValue, sanitized));
                OnPropertyChanged("Expression", oldValue, sanitized);
            }
        }
        /// <summary>
        /// Returning false makes component-model descriptors report that the value needs no
        /// serialization, so designers such as the property grid treat it as default.
        /// </summary>
        private bool ShouldSerializeExpression()
        {
            return false;
        }

        /// <summary>
        /// Gets or sets the DAX expression context for the calculated column.
        /// </summary>
        [DisplayName("Expression Context")]
        [Category("Options")]
        [Description("Expression context for calculated column.")]
        public ExpressionContext ExpressionContext
        {
            get
            {
                return MetadataObject.ExpressionContext;
            }
            set
            {
                var oldValue = ExpressionContext;
                var newValue = value;
                if (oldValue == newValue) return;
                var undoable = true;
                var cancel = false;
                OnPropertyChanging("ExpressionContext", newValue, ref undoable, ref cancel);
                if (cancel) return;
                if (!MetadataObject.IsRemoved) MetadataObject.ExpressionContext = newValue;
                if (undoable) Handler.UndoManager.Add(new UndoPathPropertyChangedAction(this, "ExpressionContext", oldValue, newValue));
                OnPropertyChanged("ExpressionContext", oldValue, newValue);
            }
        }
        private bool ShouldSerializeExpressionContext()
        {
            return false;
        }

        /// <summary>
        /// Wraps an existing metadata column and repairs its lineage tag first. An empty or null
        /// tag is left alone. Below level 1540 the tag is cleared. At 1540 or above, the tag is
        /// replaced with a new GUID when the parent's lookup by that tag finds a different column,
        /// for example a clone that still carries its source's tag.
        /// </summary>
        internal static CalculatedColumn CreateFromMetadata(Table parent, Microsoft.AnalysisServices.Tabular.CalculatedColumn metadataObject)
        {
            if (!string.IsNullOrEmpty(metadataObject.LineageTag))
            {
                if (parent.Handler.CompatibilityLevel < 1540)
                {
                    metadataObject.LineageTag = null;
                }
                else if(parent.MetadataObject.Columns.FindByLineageTag(metadataObject.LineageTag) != metadataObject)
                {
                    metadataObject.LineageTag = Guid.NewGuid().ToString();
                }
            }

            var result = new CalculatedColumn(metadataObject, parent.Handler);
            // The wrapper is added to the parent's collection before Init runs.
            parent.Columns.Add(result);
            result.Init();
            return result;
        }

        /// <summary>
        /// Creates a new CalculatedColumn and adds it to a collection and Tabular Object Model.
        /// </summary>
        /// <param name="parent">The Table that the CalculatedColumn should be added to.</param>
        /// <param name="name">The name of the new CalculatedColumn. The name will be made unique within the Table.</param>
        /// <returns>A handle to the new CalculatedColumn.</returns>
        public static CalculatedColumn CreateNew(Table parent, string name = null)
        {
            // The governance check throws before any metadata object is created.
            if (!parent.Handler.PowerBIGovernance.AllowCreate(typeof(CalculatedColumn)))
                throw new InvalidOperationException(
                    string.Format(LocalizableStrings.CannotCreatePowerBIObject, TabularObjectHelper.GetTypeName(typeof(CalculatedColumn))));

            var metadataObject = new Microsoft.AnalysisServices.Tabular.CalculatedColumn();
            if (parent.Model.Database.CompatibilityLevel >= 1540)
                metadataObject.LineageTag = Guid.NewGuid().ToString();
            // A null or whitespace-only name becomes "New " plus the type's display name.
            // GetNewName then makes the result unique among the table's columns.
            metadataObject.Name = parent.Columns.GetNewName(string.IsNullOrWhiteSpace(name) ? "New " + TabularObjectHelper.GetTypeName(typeof(CalculatedColumn)) : name);
            InitMetadata(metadataObject, parent);
            var newObject = new CalculatedColumn(metadataObject, parent.Handler);
            parent.Columns.Add(newObject);
            newObject.Init();
            return newObject;
        }

        private static void InitMetadata(Microsoft.AnalysisServices.Tabular.CalculatedColumn metadataObject, Table parent)
        {
            // This writes to the raw metadata before the wrapper exists, so it produces no undo
            // entry and no change notification. It applies only from level 1705 and only when the
            // table's rules require user context.
            if (parent.Handler.CompatibilityLevel >= 1705 && UserContextColumnRules.RequiresUserContext(parent.MetadataObject))
                metadataObject.ExpressionContext = ExpressionContext.UserContext;
        }

        /// <summary>
        /// Clones an exisintg TabularObject
        /// </summary>
        /// <param name="newName">Name of the cloned object.</param>
        /// <param name="includeTranslations">If true, translated properties will be copied to the cloned object.</param>
        /// <returns></returns>
        public CalculatedColumn Clone(string newName = null, bool includeTranslations = true, Table newParent = null)
        {
            if (!Handler.PowerBIGovernance.AllowCreate(GetType()))
                throw new InvalidOperationException(
                    string.Format(LocalizableStrings.CannotCreatePowerBIObject, TabularObjectHelper.GetTypeName(typeof(CalculatedColumn))));

            // BeginUpdate and EndUpdate group the creation, translation copy and perspective copy
            // into one update.
            Handler.BeginUpdate("Clone CalculatedColumn");
            var metadataClone = MetadataObject.Clone() as Microsoft.AnalysisServices.Tabular.CalculatedColumn;
            
            // A new tag is assigned only if the source has one. A source with no tag gives a clone
            // with no tag.
            if(Model.Database.CompatibilityLevel >= 1540 && !string.IsNullOrEmpty(LineageTag))
                metadataClone.LineageTag = System.Guid.NewGuid().ToString();            
            
            // Uniqueness is checked against the target table, which is the original parent when
            // newParent is null. An empty newName falls back to GetCloneName of the source name.
            metadataClone.Name = (newParent ?? Parent).Columns.GetNewName(string.IsNullOrEmpty(newName) ? GetCloneName(metadataClone.Name) : newName);
            var newObject = CreateFromMetadata(newParent == null ? Parent : newParent, metadataClone);
            if (includeTranslations) newObject.CopyTranslationsFrom(this);
            newObject.InPerspective.CopyFrom(this.InPerspective);
            Handler.EndUpdate();
            return newObject;
        }

        #region IClonableObject

        /// <summary>
        /// If newParent is not a Table, the `as` cast gives null, and the clone goes into this
        /// column's own table.
        /// </summary>
        TabularNamedObject IClonableObject.Clone(string newName, bool includeTranslations, TabularNamedObject newParent)
        {
            return Clone(newName, includeTranslations, newParent as Table);
        }

        #endregion

        /// <summary>
        /// The lookup is keyed by metadata object, so the old key must be removed before the object
        /// is replaced and the new one registered afterwards. Otherwise the lookup would keep
        /// pointing at the discarded instance.
        /// </summary>
        internal override void RenewMetadataObject()
        {
            // Serialize the object to JSON, then replace it with a renewed object from the JSON string.
            Handler.WrapperLookup.Remove(MetadataObject);
            var json = Microsoft.AnalysisServices.Tabular.JsonSerializer.SerializeObject(MetadataObject, TabularObject.RenewMetadataOptions, Handler.CompatibilityLevel, Handler.Database.CompatibilityMode);

            MetadataObject = ObjectSerializer.DeserializeObject<Microsoft.AnalysisServices.Tabular.CalculatedColumn>(json, Handler.Model);
            Handler.WrapperLookup.Add(MetadataObject, this);
        }


        /// <summary>
        /// Gets the Table that the CalculatedColumn belongs to.
        /// </summary>
        public Table Parent
        {
            get
            {
                // The table wrapper is found through the metadata parent in the lookup. The result
                // is null if that entry is not a Table.
                return Handler.WrapperLookup[MetadataObject.Parent] as Table;
            }
        }

        private CalculatedColumn(Microsoft.AnalysisServices.Tabular.CalculatedColumn metadataObject, TabularModelHandler handler) : base(metadataObject, handler)
        {

        }

        /// <summary>
        /// Runs only CustomReinit and does not call base.Reinit.
        /// </summary>
        internal override void Reinit()
        {
            CustomReinit();
        }

        internal sealed override bool Browsable(string propertyName)
        {
            // A base veto always wins. After that, ExpressionContext is shown only from level
            // 1705, and Parent is always hidden.
            if (!base.Browsable(propertyName)) return false;
            switch (propertyName)
            {
                case "ExpressionContext": return Handler.CompatibilityLevel >= 1705;
                case "Parent": return false;
                default: return true;
            }
        }

        #region Semantic analysis

        /// <summary>
        /// Created lazily on first access to DependsOn and then reused.
        /// </summary>
        private DependsOnList _dependsOn;

        [Browsable(false)]
        public DependsOnList DependsOn => _dependsOn ?? (_dependsOn = new DependsOnList(this));

        IEnumerable<ExpressionProperty> IExpressionObject.GetExpressionProperties() { yield return ExpressionProperty.Expression; }
        string IExpressionObject.GetExpression(ExpressionProperty expressionProperty)
        {
            // Expression is the only expression property. Validate checks the requested property
            // against this object before the single expression is returned.
            expressionProperty.Validate(this);
            return Expression;
        }

        ExpressionProperty? IExpressionObject.DefaultExpressionProperty => ExpressionProperty.Expression;

        void IExpressionObject.SetExpression(ExpressionProperty expressionProperty, string expression)
        {
            expressionProperty.Validate(this);
            this.Expression = expression;
        }

        /// <summary>
        /// Set when undo or semantic analysis changes DataType while the type is inferred.
        /// OnPropertyChanged then sets IsDataTypeInferred back to true and clears the flag.
        /// </summary>
        private bool restoreInferDataType = false;

        /// <summary>
        /// While true, DataType changes on an inferred column are kept off the undo stack, and the
        /// inferred flag is restored afterwards.
        /// </summary>
        internal bool SemanticAnalysisInProgress;

        protected override void OnPropertyChanging(string propertyName, object newValue, ref bool undoable, ref bool cancel)
        {
            base.OnPropertyChanging(propertyName, newValue, ref undoable, ref cancel);

            // A cancelled change returns before any batch is opened, so the setter's early return
            // leaves no unclosed BeginUpdate.
            if (cancel) return;

            // This only applies when the column's type is currently inferred. Setting DataType
            // would otherwise leave the column with a fixed type.
            if(propertyName == nameof(DataType) && IsDataTypeInferred)
            {
                if(Handler.UndoManager.UndoInProgress || SemanticAnalysisInProgress)
                {
                    // During a part of the 'SemanticAnalysis of data type' routine, we explicitly set the DataType back to inferred. If this was me
                    // then we need to restore this property again when SemanticAnalysis has completed
                    restoreInferDataType = true;
                }
                if(SemanticAnalysisInProgress)
                {
                    // The semantic analysis routine may also explicitly change the DataType (but only for the first assignment in a cascade chain), in which case
                    // the actions are annotated with 'undoable = false'.
                    undoable = false;
                }
            }

            if (propertyName == nameof(Expression))
            {
                // Closed in OnPropertyChanged after the cascade, so the expression change and its
                // cascaded updates end together.
                Handler.BeginUpdate("Set calculated column expression");
            }
        }

        [DisplayName("Edit expression")]
        internal void RaiseEditExpression(ExpressionProperty property)
        {
            // The property argument is not used. The request always names Expression.
            Handler.RaiseEditObjectExpression(this, ExpressionProperty.Expression);
        }

        private protected override bool IsEditable(string propertyName)
        {
            // We can't "set" the DataType while SemanticAnalysis is enabled:
            if (Handler.Settings.SemanticAnalysisEnabled && !SemanticAnalysisInProgress && !Handler.UndoManager.UndoInProgress && propertyName == nameof(DataType) && IsDataTypeInferred) return false;
            return base.IsEditable(propertyName);
        }

        protected override void OnPropertyChanged(string propertyName, object oldValue, object newValue)
        {
            if(propertyName == nameof(Expression))
            {
                // The cascade runs before EndUpdate, so its resulting changes fall inside the
                // batch opened in OnPropertyChanging.
                Handler.SemanticAnalysisCascader.CascadeCalculatedColumnExpressionChange(this);
                Handler.EndUpdate(true, false, true);
            }

            if(propertyName == nameof(ExpressionContext))
            {
                // ExpressionContext opens no batch, so only the cascade runs here.
                Handler.SemanticAnalysisCascader.CascadeCalculatedColumnExpressionChange(this);
            }

            if (propertyName == nameof(DataType) && restoreInferDataType)
            {
                // This writes straight to metadata, bypassing the change hooks, so restoring the
                // flag raises no further notification or undo entry.
                MetadataObject.IsDataTypeInferred = true;
                restoreInferDataType = false;
            }

            // The base notification runs last, after the cascade and the flag restore.
            base.OnPropertyChanged(propertyName, oldValue, newValue);
        }

        #endregion

        /// <summary>
        /// Adds nothing to the base initialisation.
        /// </summary>
        protected override void Init()
        {
            base.Init();
        }
    }
}
