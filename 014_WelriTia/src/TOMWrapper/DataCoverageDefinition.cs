/*
 * Wraps a TOM DataCoverageDefinition owned by a Partition and exposes its description, DAX
 * expression, annotations, state and error message to the property grid with undo support. Each
 * edit goes through a setter that strips carriage returns and asks OnPropertyChanging whether to
 * proceed. It then writes the TOM object, records an undo action and raises OnPropertyChanged. For
 * Expression, that override re-analyses the parent partition's expression. Instances come from
 * CreateNew or CreateFromMetadata. The handler's WrapperLookup maps each TOM object to its
 * wrapper, so RenewMetadataObject re-keys that entry whenever it swaps the TOM object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using Microsoft.AnalysisServices.Tabular;
using WelriTia.TOMWrapper.Undo;

namespace WelriTia.TOMWrapper
{
    /// <summary>
    /// Has no name or index of its own: Name is derived from Expression, MetadataIndex is always 0,
    /// and deletion and table lookup go through the parent Partition.
    /// </summary>
    public sealed class DataCoverageDefinition : TabularObject, ITomErrorMessageObject, IDescriptionObject, IAnnotationObject, ITabularObject, INotifyPropertyChanged, IHandlerObject, IExpressionObject, ITabularNamedObject, INamedObject, ITabularTableObject, ITabularObjectContainerObject
    {
        /// <summary>
        /// Narrows the base MetadataObject to the TOM type; the getter yields null if the base
        /// holds some other type, and the setter stores through the base so both views refer to one
        /// object.
        /// </summary>
        internal new Microsoft.AnalysisServices.Tabular.DataCoverageDefinition MetadataObject { get => base.MetadataObject as Microsoft.AnalysisServices.Tabular.DataCoverageDefinition; set => base.MetadataObject = value; }

        /// <summary>
        /// Enables the reset action on Annotations only when at least one annotation exists.
        /// </summary>
        private bool CanClearAnnotations() { return (GetAnnotationsCount() > 0); }
        [WelriTia.PropertyGridUI.ResetPropertyAction]
        public void ClearAnnotations()
        {
            // The removals run inside one named update, and ToList snapshots the names first
            // because RemoveAnnotation changes the collection being enumerated.
            Handler.BeginUpdate("Clear annotations");
            foreach (var key in GetAnnotations().ToList()) RemoveAnnotation(key);
            Handler.EndUpdate();
        }

        [Browsable(true)]
        [WelriTia.PropertyGridUI.NoMultiselect, Category("Metadata"), Description("The collection of Annotations on the current Data Coverage Definition."),
        Editor(typeof(WelriTia.PropertyGridUI.ReplaceableEditor<WelriTia.PropertyGridUI.CollectionEditors.AnnotationCollectionEditor>), typeof(UITypeEditor))]
        [WelriTia.PropertyGridUI.PropertyAction(nameof(ClearAnnotations))]
        public AnnotationCollection Annotations { get; }

        public string GetAnnotation(int index) { return MetadataObject.Annotations[index].Value; }

        public bool HasAnnotation(string name) { return MetadataObject.Annotations.ContainsName(name); }

        /// <summary>
        /// Checks for the name first, so a missing annotation yields null instead of going through
        /// the indexer.
        /// </summary>
        public string GetAnnotation(string name) { return HasAnnotation(name) ? MetadataObject.Annotations[name].Value : null; }

        public void SetAnnotation(int index, string value) { SetAnnotation(index, value, true); }

        /// <summary>
        /// Resolves the index to the annotation's current name so index-based and name-based edits
        /// share one code path.
        /// </summary>
        internal void SetAnnotation(int index, string value, bool undoable)
        {
            var name = MetadataObject.Annotations[index].Name;
            SetAnnotation(name, value, undoable);
        }

        void IAnnotationObject.SetAnnotation(int index, string value, bool undoable)
        {
            SetAnnotation(index, value, undoable);
        }

        public string GetNewAnnotationName()
        {
            return MetadataObject.Annotations.GetNewName("New Annotation");
        }

        public void SetAnnotation(string name, string value) { SetAnnotation(name, value, true); }

        /// <summary>
        /// A null name gets a generated one, so passing null adds a new annotation, and a null
        /// value means removal. Only undoable calls compare against the current value, consult
        /// OnPropertyChanging, record undo and raise the change notice; non-undoable calls write
        /// without any of that.
        /// </summary>
        internal void SetAnnotation(string name, string value, bool undoable)
        {
            if (name == null) name = GetNewAnnotationName();
            if (value == null) { RemoveAnnotation(name, undoable); return; }

            if (undoable)
            {
                // An unchanged value returns early so no empty undo step is recorded.
                if (GetAnnotation(name) == value) return;
                var cancel = true;
                var skip = false;
                // The proposed change is passed as "name:value", for example "Owner:Sales"; if
                // skip comes back true the write is abandoned.
                OnPropertyChanging(nameof(Annotations), name + ":" + value, ref cancel, ref skip);
                if (skip) return;
            }

            if (MetadataObject.Annotations.Contains(name))
            {
                // The old value is captured before the overwrite so the undo action can restore
                // it.
                var oldValue = GetAnnotation(name);
                MetadataObject.Annotations[name].Value = value;
                if (undoable)
                {
                    Handler.UndoManager.Add(new UndoAnnotationAction(this, name, value, oldValue));
                    OnPropertyChanged(nameof(Annotations), name + ":" + oldValue, name + ":" + value);
                }
            }
            else
            {
                // A new annotation is added with the undo action's old value given as null, since
                // nothing existed before.
                MetadataObject.Annotations.Add(new Microsoft.AnalysisServices.Tabular.Annotation() { Name = name, Value = value });
                if (undoable)
                {
                    Handler.UndoManager.Add(new UndoAnnotationAction(this, name, value, null));
                    OnPropertyChanged(nameof(Annotations), null, name + ":" + value);
                }
            }
        }

        void IAnnotationObject.SetAnnotation(string name, string value, bool undoable)
        {
            SetAnnotation(name, value, undoable);
        }

        public void RemoveAnnotation(string name) { RemoveAnnotation(name, true); }

        /// <summary>
        /// Does nothing when the name is absent. Otherwise it follows the same steps as
        /// SetAnnotation: a veto check, then it captures the old value, removes the annotation, and
        /// records undo and a notice that both carry a null new value.
        /// </summary>
        internal void RemoveAnnotation(string name, bool undoable)
        {
            if (MetadataObject.Annotations.Contains(name))
            {
                if (undoable)
                {
                    var cancel = true;
                    var skip = false;
                    OnPropertyChanging(nameof(Annotations), name + ":" + GetAnnotation(name), ref cancel, ref skip);
                    if (skip) return;
                }
                var oldValue = MetadataObject.Annotations[name].Value;
                MetadataObject.Annotations.Remove(name);
                if (undoable)
                {
                    Handler.UndoManager.Add(new UndoAnnotationAction(this, name, null, oldValue));
                    OnPropertyChanged(nameof(Annotations), name + ":" + oldValue, null);
                }
            }
        }

        void IAnnotationObject.RemoveAnnotation(string name, bool undoable)
        {
            RemoveAnnotation(name, undoable);
        }

        public int GetAnnotationsCount() { return MetadataObject.Annotations.Count; }
        public IEnumerable<string> GetAnnotations() { return MetadataObject.Annotations.Select(a => a.Name); }

        [DisplayName("Description"), Category("General"), Description("The description of the DataCoverageDefinition, visible to developers at design time and to administrators in management tools, such as SQL Server Management Studio."),
        Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(UITypeEditor))]
        public string Description { get { return MetadataObject.Description; }
            set
            {
                var oldValue = Description;
                // Carriage returns are stripped, so "a\r\nb" is stored as "a\nb", and a value that
                // differs only by \r counts as unchanged and returns early.
                var newValue = value?.Replace("\r", "");
                if (oldValue == newValue) return;
                var cancel = true;
                var skip = false;
                OnPropertyChanging(nameof(Description), newValue, ref cancel, ref skip);
                if (skip) return;
                // A removed TOM object is not written, but the undo entry and notification below
                // still happen.
                if (!MetadataObject.IsRemoved) MetadataObject.Description = newValue;
                // Undo is recorded only if cancel is still true after OnPropertyChanging.
                if (cancel) Handler.UndoManager.Add(new UndoPathPropertyChangedAction(this, nameof(Description), oldValue, newValue));
                OnPropertyChanged(nameof(Description), oldValue, newValue);
            }
        }
        private bool ShouldSerializeDescription() { return false; }

        [DisplayName("Expression"), Category("Options"), Description("The DAX expression that is evaluated for the DataCoverageDefinition."),
        Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(UITypeEditor))]
        [WelriTia.PropertyGridUI.PropertyAction(nameof(RaiseEditExpression), ExpressionProperty.Expression)]
        public string Expression { get { return MetadataObject.Expression; }
            set
            {
                var oldValue = Expression;
                // Uses the same \r stripping, veto and undo steps as Description; the
                // OnPropertyChanged override then re-analyses the partition.
                var newValue = value?.Replace("\r", "");
                if (oldValue == newValue) return;
                var cancel = true;
                var skip = false;
                OnPropertyChanging(nameof(Expression), newValue, ref cancel, ref skip);
                if (skip) return;
                if (!MetadataObject.IsRemoved) MetadataObject.Expression = newValue;
                if (cancel) Handler.UndoManager.Add(new UndoPathPropertyChangedAction(this, nameof(Expression), oldValue, newValue));
                OnPropertyChanged(nameof(Expression), oldValue, newValue);
            }
        }
        private bool ShouldSerializeExpression() { return false; }

        [DisplayName("State"), Category("Metadata"), Description("Provides information on the state of the Expression. Possible values and their interpretation are as follows. Ready (1) The Expression is queryable and has up-to-date data. CalculationNeeded (4): The Expression is not queryable and needs to be refreshed to become functional. SemanticError (5) The Expression has a semantic error. DependencyError (7) A dependency associated with the Expression is in an error state (SemanticError, EvaluationError, or DependencyError). SyntaxError (9) The Expression has a syntax error.")]
        public ObjectState State { get { return MetadataObject.State; } }
        private bool ShouldSerializeState() { return false; }

        [DisplayName("Error Message"), Category("Metadata"), Description("The string that explains the error state associated with the DataCoverageDefinition. It is set by the engine only when the state of the Expression is one of these four values: EvaluationError, SemanticError, DependencyError or SyntaxError.")]
        public string ErrorMessage { get { return MetadataObject.ErrorMessage; } }
        private bool ShouldSerializeErrorMessage() { return false; }

        [DisplayName("Partition"), Category("Options"), Description("A reference to the Partition object that owns the DataCoverageDefinition.")]
        public Partition Partition { get { return (MetadataObject.Partition == null) ? null : Handler.WrapperLookup[MetadataObject.Partition] as Partition; } }
        private bool ShouldSerializePartition() { return false; }

        /// <summary>
        /// Replaces the TOM object with a JSON round trip that uses the model's compatibility level
        /// and mode. The lookup entry is removed before and added after because it is keyed by the
        /// TOM object, which is a new instance afterwards.
        /// </summary>
        internal override void RenewMetadataObject()
        {
            Handler.WrapperLookup.Remove(MetadataObject);
            var json = Microsoft.AnalysisServices.Tabular.JsonSerializer.SerializeObject(MetadataObject, RenewMetadataOptions, Handler.CompatibilityLevel, Handler.Database.CompatibilityMode);
            MetadataObject = Serialization.ObjectSerializer.DeserializeObject<Microsoft.AnalysisServices.Tabular.DataCoverageDefinition>(json, Handler.Model);
            Handler.WrapperLookup.Add(MetadataObject, this);
        }

        /// <summary>
        /// Private, so instances come from CreateNew or CreateFromMetadata; the Annotations
        /// collection is created once and reads through this wrapper.
        /// </summary>
        private DataCoverageDefinition(Microsoft.AnalysisServices.Tabular.DataCoverageDefinition metadataObject, TabularModelHandler handler) : base(metadataObject, handler)
        {
            this.Annotations = new AnnotationCollection(this);
        }

        internal override void Reinit()
        {
            CustomReinit();
        }

        internal override void Undelete(ITabularObjectCollection collection, Type tomObjectType, string tomJson)
        {
            // After the base restores the object from its JSON, Reinit and then ReapplyReferences
            // rebuild wrapper state and references, in that order.
            base.Undelete(collection, tomObjectType, tomJson);
            Reinit();
            ReapplyReferences();
        }

        #region Non-TOM properties
            /// <summary>
            /// Overridden to determine which properties should be displayed in the Properties window
            /// </summary>
            /// <param name="propertyName">Name of the property in the Properties window</param>
            /// <returns>True if the property should be displayed, otherwise false</returns>
            internal sealed override bool Browsable(string propertyName)
            {
                // Adds no rules of its own beyond the base check.
                if (!base.Browsable(propertyName)) return false;

                return true;
            }

            bool ITabularNamedObject.CanEditName() { return false; }

            [Browsable(false)]
            public int MetadataIndex { get { return 0; } }

            void ITabularNamedObject.RemoveReferences()
            {
            }

            [Browsable(false)]
            public string Name { get { return string.IsNullOrEmpty(Expression) ? "(Not specified)" : Expression; } set { } }

            [Browsable(false)]
            public ExpressionProperty? DefaultExpressionProperty { get { return ExpressionProperty.DataCoverageDefinitionExpression; } }

            public bool CanDelete()
            {
                return true;
            }

            public bool CanDelete(out string message)
            {
                message = null;
                return true;
            }

            /// <summary>
            /// Deletes the current DataCoverageDefinition object from its parent Partition.
            /// </summary>
            public override void Delete()
            {
                // Removal is delegated to the owning Partition rather than done through a
                // collection.
                Partition.RemoveDataCoverageDefinition();
            }

            public IEnumerable<ExpressionProperty> GetExpressionProperties()
            {
                // Exactly one expression property exists, so GetExpression and SetExpression below
                // ignore their argument.
                yield return ExpressionProperty.DataCoverageDefinitionExpression;
            }

            public string GetExpression(ExpressionProperty expressionProperty)
            {
                return Expression;
            }

            public void SetExpression(ExpressionProperty expressionProperty, string expression)
            {
                Expression = expression;
            }

            [Browsable(false)]
            public Table Table { get { return Partition.Table; } }
        #endregion

        protected override void OnPropertyChanged(string propertyName, object oldValue, object newValue)
        {
            // After an Expression change on a live object, the parent partition's expression is
            // re-analysed and the partition raises its own change event, both before the base
            // notification.
            if(propertyName == nameof(Expression) && !IsRemoved)
            {
                Handler.SemanticAnalyzer.Analyze(Partition.MetadataObject, Dax.Analyzer.PartitionExpression.Expression, true, false);
                Partition.RaiseDataCoverageDefinitionExpressionChanged(oldValue, newValue);
            }
            base.OnPropertyChanged(propertyName, oldValue, newValue);
        }

        [DisplayName("Edit expression")]
        internal void RaiseEditExpression(ExpressionProperty property)
        {
            // The edit request targets the parent Partition with the data coverage expression
            // property; the property argument passed in is not used.
            Handler.RaiseEditObjectExpression(Partition, ExpressionProperty.DataCoverageDefinitionExpression);
        }

        public static DataCoverageDefinition CreateNew(Partition parent)
        {
            // The new object is attached through the parent's property (so the attachment is
            // undoable) before Init runs; the parent also supplies the handler.
            var result = new DataCoverageDefinition(new Microsoft.AnalysisServices.Tabular.DataCoverageDefinition(), parent.Handler);
            parent.DataCoverageDefinition = result;
            result.Init();
            return result;
        }

        public static DataCoverageDefinition CreateFromMetadata(Partition parent, Microsoft.AnalysisServices.Tabular.DataCoverageDefinition metadataObject)
        {
            var result = new DataCoverageDefinition(metadataObject, parent.Handler);

            // Unlike CreateNew, the TOM link is set directly on the partition's TOM object instead
            // of through the wrapper property.
            parent.MetadataObject.DataCoverageDefinition = metadataObject;
            result.Init();
            return result;
        }

        /// <summary>
        /// Determines if a certain property on the object should be Browsable (visible) in the Properties Window.
        /// </summary>
        /// <param name="propertyName">Name of the property (same as the property name on the object itself)</param>
        /// <returns>True if the property should be visible</returns>
        private protected override bool IsBrowsable(string propertyName)
        {
            switch (propertyName)
            {
                // The owning Partition is hidden from the property grid.
                case (nameof(Partition)): return false;
                default: return true;
            }
        }

        /// <summary>
        /// Determines if a certain property on the object should be Editable in the Properties Window.
        /// </summary>
        /// <param name="propertyName">Name of the property (same as the property name on the object itself)</param>
        /// <returns>True if the property should be editable</returns>
        private protected override bool IsEditable(string propertyName)
        {
            switch (propertyName)
            {
                // Name is read-only because it mirrors Expression.
                case "Name":
                    return false;

                default:
                    return true;
            }
        }
    }
}
