/*
 * Wraps a Tabular Object Model Set so the editor can change it with undo support. Property setters
 * and the annotation and extended-property methods follow one sequence. They compare the new value
 * with the current one, call OnPropertyChanging (which can cancel, and for most setters can turn
 * off undo), write to MetadataObject, push an action onto Handler.UndoManager, and call
 * OnPropertyChanged. Handler.WrapperLookup maps TOM objects to their wrappers and is kept in step
 * when the metadata object is replaced. New wrappers are built only through CreateNew or
 * CreateFromMetadata, which add the wrapper to the parent's Sets before calling Init.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelriTia.Parsing;
using WelriTia.PropertyGridUI;
using WelriTia.PropertyGridUI.CollectionEditors;
using WelriTia.TOMWrapper.DependencyAnalysis;
using Dax.Analyzer.Ast;
using WelriTia.TOMWrapper.Serialization;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;

namespace WelriTia.TOMWrapper
{
    /// <summary>
    /// Sealed wrapper; the interfaces let code that works on generic folder, annotation, expression
    /// or clonable objects treat a Set through those contracts.
    /// </summary>
    public sealed class Set : TabularNamedObject,
        IFolderObject,
        ITabularObjectContainerObject,
        ITabularNamedObject,
        ITabularObject,
        INotifyPropertyChanged,
        IHandlerObject,
        INamedObject,
        IHideableObject,
        ITomErrorMessageObject,
        IAnnotationObject,
        IExtendedPropertyObject,
        ITabularTableObject,
        IDescriptionObject,
        IExpressionObject,
        IClonableObject
    {
        /// <summary>
        /// Shadows the base property with the typed TOM Set; the getter uses 'as', so it yields
        /// null if the base holds some other TOM type, and the setter writes straight through to
        /// the base.
        /// </summary>
        new internal Microsoft.AnalysisServices.Tabular.Set MetadataObject
        {
            get { return base.MetadataObject as Microsoft.AnalysisServices.Tabular.Set; }
            set { base.MetadataObject = value; }
        }

        #region Annotation methods

        /// <summary>
        /// True only when at least one annotation exists.
        /// </summary>
        private bool CanClearAnnotations() { return GetAnnotationsCount() > 0; }
        [ResetPropertyAction]
        public void ClearAnnotations()
        {
            // BeginUpdate/EndUpdate bracket the removals so they form one update. ToList takes a
            // snapshot first, because GetAnnotations is a lazy view over the live collection that
            // RemoveAnnotation changes.
            Handler.BeginUpdate("Clear annotations");
            foreach (var a in GetAnnotations().ToList()) RemoveAnnotation(a);
            Handler.EndUpdate();
        }

        [Browsable(true), NoMultiselect, Category("Metadata"), Description("The collection of Annotations on the current Set."),
         Editor(typeof(ReplaceableEditor<AnnotationCollectionEditor>), typeof(UITypeEditor))]
        [PropertyActionAttribute(nameof(ClearAnnotations))]
        public AnnotationCollection Annotations { get; }

        /// <summary>
        /// Reads by position through the TOM collection indexer with no bounds check of its own.
        /// </summary>
        public string GetAnnotation(int index)
        {
            return MetadataObject.Annotations[index].Value;
        }

        public bool HasAnnotation(string name)
        {
            return MetadataObject.Annotations.ContainsName(name);
        }

        /// <summary>
        /// Returns null for an unknown name instead of reaching the name indexer.
        /// </summary>
        public string GetAnnotation(string name)
        {
            if (!HasAnnotation(name)) return null;
            return MetadataObject.Annotations[name].Value;
        }

        public void SetAnnotation(int index, string value)
        {
            SetAnnotation(index, value, true);
        }

        /// <summary>
        /// Resolves the index to a name and delegates, so index-based writes share the name-based
        /// path and its undo handling.
        /// </summary>
        internal void SetAnnotation(int index, string value, bool undoable)
        {
            SetAnnotation(MetadataObject.Annotations[index].Name, value, undoable);
        }

        void IAnnotationObject.SetAnnotation(int index, string value, bool undoable) => SetAnnotation(index, value, undoable);

        /// <summary>
        /// TOM's GetNewName returns a name not yet used in the collection, built from the given
        /// base text.
        /// </summary>
        public string GetNewAnnotationName()
        {
            return MetadataObject.Annotations.GetNewName("New Annotation");
        }

        public void SetAnnotation(string name, string value)
        {
            SetAnnotation(name, value, true);
        }

        /// <summary>
        /// A null name gets a generated one, and a null value means removal. The equality short-cut
        /// applies only to undoable calls, so a non-undoable call always writes. Example:
        /// SetAnnotation("Format", "x") when "Format" already holds "x" returns with no events and
        /// no undo entry.
        /// </summary>
        internal void SetAnnotation(string name, string value, bool undoable)
        {
            if (name == null) name = GetNewAnnotationName();
            if (value == null) { RemoveAnnotation(name, undoable); return; }

            if (undoable && GetAnnotation(name) == value) return;

            // The change event receives "name:value" as the proposed value, and a handler can stop
            // the write by setting cancel.
            if (undoable) { bool undo = true; bool cancel = false; OnPropertyChanging("Annotations", name + ":" + value, ref undo, ref cancel); if (cancel) return; }

            // An existing annotation is updated in place and its old value is kept for the undo
            // action. Otherwise a new TOM Annotation is added, and the undo action and change
            // event get null as the old value.
            if (MetadataObject.Annotations.Contains(name))
            {
                var oldValue = GetAnnotation(name);
                MetadataObject.Annotations[name].Value = value;
                // The undo entry and the change notification are both skipped for non-undoable
                // writes, so those calls change the model silently.
                if (undoable)
                {
                    Handler.UndoManager.Add(new Undo.UndoAnnotationAction(this, name, value, oldValue));
                    OnPropertyChanged("Annotations", name + ":" + oldValue, name + ":" + value);
                }
            }
            else
            {
                MetadataObject.Annotations.Add(new Microsoft.AnalysisServices.Tabular.Annotation { Name = name, Value = value });
                if (undoable)
                {
                    Handler.UndoManager.Add(new Undo.UndoAnnotationAction(this, name, value, null));
                    OnPropertyChanged("Annotations", null, name + ":" + value);
                }
            }
        }

        void IAnnotationObject.SetAnnotation(string name, string value, bool undoable) => SetAnnotation(name, value, undoable);

        public void RemoveAnnotation(string name)
        {
            RemoveAnnotation(name, true);
        }

        /// <summary>
        /// An unknown name is a silent no-op. The old value is read before Remove so it can go into
        /// the undo action and the change event.
        /// </summary>
        internal void RemoveAnnotation(string name, bool undoable)
        {
            if (MetadataObject.Annotations.Contains(name))
            {
                if (undoable) { bool undo = true; bool cancel = false; OnPropertyChanging("Annotations", name + ":" + GetAnnotation(name), ref undo, ref cancel); if (cancel) return; }
                string oldValue = MetadataObject.Annotations[name].Value;
                MetadataObject.Annotations.Remove(name);
                if (undoable)
                {
                    Handler.UndoManager.Add(new Undo.UndoAnnotationAction(this, name, null, oldValue));
                    OnPropertyChanged("Annotations", name + ":" + oldValue, null);
                }
            }
        }

        void IAnnotationObject.RemoveAnnotation(string name, bool undoable) => RemoveAnnotation(name, undoable);

        /// <summary>
        /// Counts the TOM annotations directly.
        /// </summary>
        public int GetAnnotationsCount()
        {
            return MetadataObject.Annotations.Count;
        }

        public IEnumerable<string> GetAnnotations()
        {
            // Lazy projection over the live collection; enumerate it after changes and it reflects
            // the current names.
            return MetadataObject.Annotations.Select(a => a.Name);
        }
        #endregion

        #region Extended Property methods

        /// <summary>
        /// True only when at least one extended property exists.
        /// </summary>
        private bool CanClearExtendedProperties() { return GetExtendedPropertyCount() > 0; }
        [ResetPropertyAction]
        public void ClearExtendedProperties()
        {
            // Same snapshot-then-remove pattern as ClearAnnotations, grouped in one update.
            Handler.BeginUpdate("Clear extended properties");
            foreach (var a in GetExtendedProperties().ToList()) RemoveExtendedProperty(a);
            Handler.EndUpdate();
        }

        [DisplayName("Extended Properties"), NoMultiselect, Category("Metadata"), Description("The collection of Extended Properties on the current Set."),
         Editor(typeof(ReplaceableEditor<ExtendedPropertyCollectionEditor>), typeof(UITypeEditor))]
        [PropertyAction(nameof(ClearExtendedProperties))]
        public ExtendedPropertyCollection ExtendedProperties { get; }

        /// <summary>
        /// Checks by name; GetExtendedProperty(string) relies on this before indexing.
        /// </summary>
        public bool HasExtendedProperty(string name)
        {
            return MetadataObject.ExtendedProperties.ContainsName(name);
        }

        public ExtendedPropertyType GetExtendedPropertyType(int index)
        {
            return MetadataObject.ExtendedProperties[index].Type;
        }

        /// <summary>
        /// Unlike GetExtendedProperty(string), there is no existence check here, so callers must
        /// pass a name that exists.
        /// </summary>
        public ExtendedPropertyType GetExtendedPropertyType(string name)
        {
            return MetadataObject.ExtendedProperties[name].Type;
        }

        /// <summary>
        /// Picks the concrete TOM subtype by Type. String reads StringExtendedProperty.Value, and
        /// every other type is read as JsonExtendedProperty.
        /// </summary>
        public string GetExtendedProperty(int index)
        {
            var prop = MetadataObject.ExtendedProperties[index];
            return prop.Type == Microsoft.AnalysisServices.Tabular.ExtendedPropertyType.String ?
                (prop as Microsoft.AnalysisServices.Tabular.StringExtendedProperty).Value :
                (prop as Microsoft.AnalysisServices.Tabular.JsonExtendedProperty).Value;
        }

        /// <summary>
        /// Same subtype selection as the index overload, but an unknown name returns null.
        /// </summary>
        public string GetExtendedProperty(string name)
        {
            if (!HasExtendedProperty(name)) return null;
            var prop = MetadataObject.ExtendedProperties[name];
            return prop.Type == Microsoft.AnalysisServices.Tabular.ExtendedPropertyType.String ?
                (prop as Microsoft.AnalysisServices.Tabular.StringExtendedProperty).Value :
                (prop as Microsoft.AnalysisServices.Tabular.JsonExtendedProperty).Value;
        }

        public void SetExtendedProperty(int index, string value, ExtendedPropertyType type)
        {
            SetExtendedProperty(index, value, type, true);
        }

        void IExtendedPropertyObject.SetExtendedProperty(int index, string value, ExtendedPropertyType type, bool undoable)
            => SetExtendedProperty(index, value, type, undoable);

        /// <summary>
        /// Resolves the index to a name so all writes go through the name-based overload.
        /// </summary>
        internal void SetExtendedProperty(int index, string value, ExtendedPropertyType type, bool undoable)
        {
            SetExtendedProperty(MetadataObject.ExtendedProperties[index].Name, value, type, undoable);
        }

        public string GetNewExtendedPropertyName()
        {
            return MetadataObject.ExtendedProperties.GetNewName("New ExtendedProperty");
        }

        public void SetExtendedProperty(string name, string value, ExtendedPropertyType type)
        {
            SetExtendedProperty(name, value, type, true);
        }
        /// <summary>
        /// This path differs from the annotation one in three ways. The equality check runs even
        /// for non-undoable calls. undoable is passed by ref, so an OnPropertyChanging handler can
        /// turn off the undo entry. OnPropertyChanged is raised whether or not undo is recorded.
        /// </summary>
        internal void SetExtendedProperty(string name, string value, ExtendedPropertyType type, bool undoable)
        {
            if (name == null) name = GetNewExtendedPropertyName();
            if (value == null) { RemoveExtendedProperty(name); return; }

            if (GetExtendedProperty(name) == value) return;
            if (undoable) { bool cancel = false; OnPropertyChanging("ExtendedProperties", name + ":" + value, ref undoable, ref cancel); if (cancel) return; }

            // An existing property keeps its stored kind, and the type argument is used only when
            // adding. Example: calling with type Json on an existing string property stores the
            // value as a string without any JSON check.
            if (MetadataObject.ExtendedProperties.Contains(name))
            {
                // Old value and old type are captured before the write so the undo action can
                // restore both.
                var oldValue = GetExtendedProperty(name);
                var oldType = GetExtendedPropertyType(name);
                var prop = MetadataObject.ExtendedProperties[name];
                if (prop is Microsoft.AnalysisServices.Tabular.JsonExtendedProperty)
                {
                    // Validation runs before assignment, so invalid JSON throws and leaves the old
                    // value in place.
                    ExtendedProperty.ThrowIfInvalidJson(value);
                    (prop as Microsoft.AnalysisServices.Tabular.JsonExtendedProperty).Value = value;
                }
                else (prop as Microsoft.AnalysisServices.Tabular.StringExtendedProperty).Value = value;
                if (undoable)
                {
                    Handler.UndoManager.Add(new Undo.UndoExtendedPropertyAction(this, name, value, oldValue, oldType));
                }
                OnPropertyChanged("ExtendedProperties", name + ":" + oldValue, name + ":" + value);
            }
            else
            {
                // For a new property, Json values are validated before Add, so a failed check adds
                // nothing; any other type creates a StringExtendedProperty.
                if (type == ExtendedPropertyType.Json)
                {
                    ExtendedProperty.ThrowIfInvalidJson(value);
                    MetadataObject.ExtendedProperties.Add(new Microsoft.AnalysisServices.Tabular.JsonExtendedProperty { Name = name, Value = value });
                }
                else
                    MetadataObject.ExtendedProperties.Add(new Microsoft.AnalysisServices.Tabular.StringExtendedProperty { Name = name, Value = value });
                if (undoable)
                {
                    Handler.UndoManager.Add(new Undo.UndoExtendedPropertyAction(this, name, value, null, type));
                }
                OnPropertyChanged("ExtendedProperties", null, name + ":" + value);
            }
        }

        void IExtendedPropertyObject.SetExtendedProperty(string name, string value, ExtendedPropertyType type, bool undoable)
            => SetExtendedProperty(name, value, type, undoable);

        public void RemoveExtendedProperty(string name)
        {
            RemoveExtendedProperty(name, true);
        }

        /// <summary>
        /// An unknown name does nothing. Value and type are read before Remove because the undo
        /// action needs both afterwards.
        /// </summary>
        internal void RemoveExtendedProperty(string name, bool undoable)
        {
            if (MetadataObject.ExtendedProperties.Contains(name))
            {
                if (undoable) { bool cancel = false; OnPropertyChanging("ExtendedProperties", name + ":" + GetExtendedProperty(name), ref undoable, ref cancel); if (cancel) return; }
                var oldValue = GetExtendedProperty(name);
                var oldType = GetExtendedPropertyType(name);
                MetadataObject.ExtendedProperties.Remove(name);
                if (undoable)
                {
                    Handler.UndoManager.Add(new Undo.UndoExtendedPropertyAction(this, name, null, oldValue, oldType));
                }
                OnPropertyChanged("ExtendedProperties", name + ":" + oldValue, null);
            }
        }

        void IExtendedPropertyObject.RemoveExtendedProperty(string name, bool undoable) => RemoveExtendedProperty(name, undoable);

        /// <summary>
        /// Counts the TOM extended properties directly.
        /// </summary>
        public int GetExtendedPropertyCount()
        {
            return MetadataObject.ExtendedProperties.Count;
        }

        /// <summary>
        /// Lazy name projection over the live collection, which is why ClearExtendedProperties
        /// copies it with ToList.
        /// </summary>
        public IEnumerable<string> GetExtendedProperties()
        {
            return MetadataObject.ExtendedProperties.Select(a => a.Name);
        }
        #endregion

        [DisplayName("Description"),
        Category("General"),
        Description("The description of the set"),
        Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
        public string Description
        {
            // Reads straight from the TOM object.
            get { return MetadataObject.Description; }
            set
            {
                var oldValue = Description;
                // Carriage returns are stripped, so "a\r\nb" becomes "a\nb". Comparing after this
                // step makes a change in line endings alone a no-op.
                var newValue = value?.Replace("\r", "");
                if (oldValue == newValue) return;
                bool undoable = true;
                bool cancel = false;
                OnPropertyChanging("Description", newValue, ref undoable, ref cancel);
                if (cancel) return;
                // When the TOM object is already removed, the write is skipped, but the undo entry
                // and change event still happen.
                if (!MetadataObject.IsRemoved) MetadataObject.Description = newValue;
                if (undoable) Handler.UndoManager.Add(new Undo.UndoPathPropertyChangedAction(this, "Description", oldValue, newValue));
                OnPropertyChanged("Description", oldValue, newValue);
            }
        }

        /// <summary>
        /// Under the ComponentModel ShouldSerialize convention, returning false means the property
        /// grid never shows the value as changed from its default.
        /// </summary>
        private bool ShouldSerializeDescription() { return false; }

        [DisplayName("Expression"),
        Category("Options"),
        Description("The DAX expression that is evaluated for the calculated set."),
        Editor(typeof(MultilineStringEditor), typeof(UITypeEditor)),
        PropertyAction(nameof(RaiseEditExpression), ExpressionProperty.Expression)]
        public string Expression
        {
            // Reads straight from the TOM object.
            get { return MetadataObject.Expression; }
            set
            {
                var oldValue = Expression;
                // Same \r stripping and post-normalisation comparison as Description.
                var newValue = value?.Replace("\r", "");
                if (oldValue == newValue) return;
                bool undoable = true;
                bool cancel = false;
                OnPropertyChanging("Expression", newValue, ref undoable, ref cancel);
                if (cancel) return;
                // Same removed-object guard as Description.
                if (!MetadataObject.IsRemoved) MetadataObject.Expression = newValue;
                if (undoable) Handler.UndoManager.Add(new Undo.UndoPathPropertyChangedAction(this, "Expression", oldValue, newValue));
                OnPropertyChanged("Expression", oldValue, newValue);
            }
        }

        private bool ShouldSerializeExpression() { return false; }

        [DisplayName("Dynamic"),
        Category("Options"),
        Description("Indicates whether the set is static or dynamic")]
        public bool IsDynamic
        {
            // Reads straight from the TOM object.
            get { return MetadataObject.IsDynamic; }
            set
            {
                var oldValue = IsDynamic;
                var newValue = value;
                // Plain bool comparison, with no normalisation step.
                if (oldValue == newValue) return;
                bool undoable = true;
                bool cancel = false;
                OnPropertyChanging("IsDynamic", newValue, ref undoable, ref cancel);
                if (cancel) return;
                // Same removed-object guard as Description.
                if (!MetadataObject.IsRemoved) MetadataObject.IsDynamic = newValue;
                if (undoable) Handler.UndoManager.Add(new Undo.UndoPathPropertyChangedAction(this, "IsDynamic", oldValue, newValue));
                OnPropertyChanged("IsDynamic", oldValue, newValue);
            }
        }

        private bool ShouldSerializeIsDynamic() { return false; }

        [DisplayName("Hidden"),
        Category("General"),
        Description("A boolean value that indicates whether the set is treated as hidden by client visualization tools. True if the set is treated as hidden by client visualization tools; otherwise false.")]
        public bool IsHidden
        {
            // Reads straight from the TOM object.
            get { return MetadataObject.IsHidden; }
            set
            {
                var oldValue = IsHidden;
                var newValue = value;
                if (oldValue == newValue) return;
                bool undoable = true;
                bool cancel = false;
                OnPropertyChanging("IsHidden", newValue, ref undoable, ref cancel);
                if (cancel) return;
                if (!MetadataObject.IsRemoved) MetadataObject.IsHidden = newValue;
                // Unlike the other setters, this one passes an extra null argument to the undo
                // action.
                if (undoable) Handler.UndoManager.Add(new Undo.UndoPathPropertyChangedAction(this, "IsHidden", oldValue, newValue, null));
                OnPropertyChanged("IsHidden", oldValue, newValue);
                // Runs after the change event and asks the handler to update this object whenever
                // its hidden flag changes.
                Handler.UpdateObject(this);
            }
        }

        private bool ShouldSerializeIsHidden() { return false; }

        [DisplayName("State"),
        Category("Metadata"),
        Description("Provides information on the state of the set. Possible values and their interpretation are as follows. Ready (1) The set is queryable and has up-to-date data. NoData (3) Not applicable to Set. CalculationNeeded (4) Not applicable to Set. SemanticError (5) The set expression has a semantic error. EvaluationError (6) Not applicable to Set. DependencyError (7) A dependency associated with this set is in an error state (SemanticError, EvaluationError, or DependencyError). Incomplete (8) Not applicable to Set. SyntaxError (9) The measure has a syntax error in its expression.")]
        public ObjectState State
        {
            // Read-only and taken from the TOM object, so it reflects what the engine reports and
            // cannot be edited here.
            get { return MetadataObject.State; }
        }

        private bool ShouldSerializeState() { return false; }

        [DisplayName("Error Message"),
        Category("Metadata"),
        Description("The string that explains the error state associated with the current object. It is set by the engine only when the state of the object is one of these three values: SemanticError, DependencyError or EvaluationError.")]
        public String ErrorMessage
        {
            // Read-only pass-through of the engine's error text.
            get { return MetadataObject.ErrorMessage; }
        }

        private bool ShouldSerializeErrorMessage() { return false; }

        [DisplayName("Display Folder"),
        Category("General"),
        Description("Defines the display folder for the Measure, for use by clients."),
        Editor(typeof(CustomDialogEditor), typeof(UITypeEditor))]
        public string DisplayFolder
        {
            // Reads straight from the TOM object.
            get { return MetadataObject.DisplayFolder; }
            set
            {
                // Rejects any value that contains two consecutive backslashes, which would give an
                // empty folder name between separators. For example, "Sales\\Region" with a
                // doubled separator throws. This check runs before \r stripping and before the
                // equality test.
                if (value != null && value.Contains(@"\\"))
                    throw new Exception("Display Folder names cannot be blank.");
                var oldValue = DisplayFolder;
                var newValue = value?.Replace("\r", "");
                if (oldValue == newValue) return;
                bool undoable = true;
                bool cancel = false;
                OnPropertyChanging("DisplayFolder", newValue, ref undoable, ref cancel);
                if (cancel) return;
                if (!MetadataObject.IsRemoved) MetadataObject.DisplayFolder = newValue;
                if (undoable) Handler.UndoManager.Add(new Undo.UndoPathPropertyChangedAction(this, "DisplayFolder", oldValue, newValue));
                OnPropertyChanged("DisplayFolder", oldValue, newValue);
                // After the change, the handler rebuilds the folder layout of the owning table.
                Handler.UpdateFolders(Table);
            }
        }

        private bool ShouldSerializeDisplayFolder() { return false; }

        [Browsable(true), DisplayName("Translated Display Folders"), Description("Shows all translated Display Folders of the current Set."),
        Category("Translations, Perspectives, Security")]
        public TranslationIndexer TranslatedDisplayFolders { get; }

        /// <summary>
        /// Hidden from the property grid; the table is resolved through the handler on each read.
        /// </summary>
        [Browsable(false)]
        public Table Table
        {
            get
            {
                // Returns null when either the TOM object or its table is missing.
                if (MetadataObject == null || MetadataObject.Table == null) return null;
                // The wrapper map is tried first. If it misses and the TOM table is not removed,
                // the code falls back to a lookup by table name in Model.Tables. If the table is
                // removed, p stays null.
                if (!Handler.WrapperLookup.TryGetValue(MetadataObject.Table, out TabularObject p) && !MetadataObject.Table.IsRemoved)
                    p = Model.Tables[MetadataObject.Table.Name];
                return p as Table;
            }
        }

        /// <summary>
        /// Wraps an existing TOM Set. The wrapper is added to the parent's Sets before Init runs,
        /// and both CreateNew and Clone depend on this order.
        /// </summary>
        internal static Set CreateFromMetadata(Table parent, Microsoft.AnalysisServices.Tabular.Set metadataObject)
        {
            var set = new Set(metadataObject, parent.Handler);
            parent.Sets.Add(set);
            set.Init();
            return set;
        }

        /// <summary>
        /// Throws InvalidOperationException when governance does not allow creating a Set.
        /// </summary>
        public static Set CreateNew(Table parent, string name = null)
        {
            if (!parent.Handler.PowerBIGovernance.AllowCreate(typeof(Set)))
                throw new InvalidOperationException(string.Format(LocalizableStrings.CannotCreatePowerBIObject, TabularObjectHelper.GetTypeName(typeof(Set))));

            // A null or whitespace name falls back to "New " plus the type's display name.
            // GetNewName then makes the name unique within the parent's Sets, so an existing name
            // yields a different one.
            var metadataObject = new Microsoft.AnalysisServices.Tabular.Set
            {
                Name = parent.Sets.GetNewName(string.IsNullOrWhiteSpace(name) ? "New " + TabularObjectHelper.GetTypeName(typeof(Set)) : name)
            };
            var set = new Set(metadataObject, parent.Handler);
            parent.Sets.Add(set);
            set.Init();
            return set;
        }

        /// <summary>
        /// Applies the same governance check as CreateNew; GetType() is always Set here because the
        /// class is sealed.
        /// </summary>
        public Set Clone(string newName = null, Table newParent = null)
        {
            if (!Handler.PowerBIGovernance.AllowCreate(GetType()))
                throw new InvalidOperationException(string.Format(LocalizableStrings.CannotCreatePowerBIObject, TabularObjectHelper.GetTypeName(typeof(Set))));

            // The TOM clone, its rename and the wrapper creation all run inside one update.
            Handler.BeginUpdate("Clone Set");
            var set = MetadataObject.Clone();
            // The unique name is computed against the target table, which is the source's table
            // when newParent is not given.
            set.Name = (newParent ?? Parent).Sets.GetNewName(string.IsNullOrEmpty(newName) ? GetCloneName(set.Name) : newName);
            // Reuses CreateFromMetadata so the clone is added to its table and initialised the
            // same way as a loaded Set.
            var clone = CreateFromMetadata(newParent ?? Parent, set);
            Handler.EndUpdate();

            return clone;
        }

        /// <summary>
        /// This interface path ignores includeTranslations.
        /// </summary>
        TabularNamedObject IClonableObject.Clone(string newName, bool includeTranslations, TabularNamedObject newParent) => Clone(newName, newParent as Table);

        /// <summary>
        /// Replaces the TOM object with a fresh copy built by a JSON round trip that uses the
        /// handler's compatibility level and mode. The old object's map entry is removed first,
        /// because after the swap the map could no longer be keyed by it. The new object is then
        /// registered to this same wrapper.
        /// </summary>
        internal override void RenewMetadataObject()
        {
            Handler.WrapperLookup.Remove(MetadataObject);
            var json = Microsoft.AnalysisServices.Tabular.JsonSerializer.SerializeObject(MetadataObject, RenewMetadataOptions, Handler.CompatibilityLevel, Handler.Database.CompatibilityMode);
            MetadataObject = ObjectSerializer.DeserializeObject<Microsoft.AnalysisServices.Tabular.Set>(json, Handler.Model);
            Handler.WrapperLookup.Add(MetadataObject, this);
        }

        #region Base and private methods

        /// <summary>
        /// Indexes the wrapper map directly, with none of the null checks or fallback that Table
        /// uses.
        /// </summary>
        public Table Parent
        {
            get { return Handler.WrapperLookup[MetadataObject.Parent] as Table; }
        }

        /// <summary>
        /// Private, so only CreateNew and CreateFromMetadata build wrappers, and each of them
        /// follows up with Sets.Add and Init. The helper collections are bound to this wrapper once
        /// and never replaced.
        /// </summary>
        private Set(Microsoft.AnalysisServices.Tabular.Set metadataObject, TabularModelHandler handler) : base(metadataObject, handler)
        {
            TranslatedDisplayFolders = new TranslationIndexer(this, Microsoft.AnalysisServices.Tabular.TranslatedProperty.DisplayFolder);
            Annotations = new AnnotationCollection(this);
            ExtendedProperties = new ExtendedPropertyCollection(this);
        }

        /// <summary>
        /// Reinitialisation is delegated entirely to CustomReinit.
        /// </summary>
        internal override void Reinit()
        {
            CustomReinit();
        }

        /// <summary>
        /// Order matters: the base restores the TOM object, Reinit rebuilds wrapper state, and only
        /// then are references reapplied.
        /// </summary>
        internal override void Undelete(ITabularObjectCollection collection, Type tomObjectType, string tomJson)
        {
            base.Undelete(collection, tomObjectType, tomJson);
            Reinit();
            ReapplyReferences();
        }

        /// <summary>
        /// Adds one rule to the base: Parent is never shown in the property grid.
        /// </summary>
        internal sealed override bool Browsable(string propertyName)
        {
            if (!base.Browsable(propertyName)) return false;
            if (propertyName == "Parent") return false;
            return true;
        }

        #endregion

        /// <summary>
        /// A Set exposes exactly one expression, Expression.
        /// </summary>
        IEnumerable<ExpressionProperty> IExpressionObject.GetExpressionProperties()
        {
            yield return ExpressionProperty.Expression;
        }

        ExpressionProperty? IExpressionObject.DefaultExpressionProperty => ExpressionProperty.Expression;

        /// <summary>
        /// Validate runs first; once it passes, the requested property always maps to Expression.
        /// </summary>
        string IExpressionObject.GetExpression(ExpressionProperty expressionProperty)
        {
            expressionProperty.Validate(this);
            return Expression;
        }

        /// <summary>
        /// Goes through the Expression setter, so normalisation, undo and change events apply.
        /// </summary>
        void IExpressionObject.SetExpression(ExpressionProperty expressionProperty, string expression)
        {
            expressionProperty.Validate(this);
            Expression = expression;
        }

        /// <summary>
        /// Visible only when the owning table is visible and the set itself is not hidden.
        /// </summary>
        bool IHideableObject.IsVisible => Table.IsVisible && !IsHidden;

        /// <summary>
        /// Yields an empty sequence.
        /// </summary>
        public IEnumerable<DocumentMessage> GetMessages()
        {
            yield break;
        }

        /// <summary>
        /// The property argument is ignored, and the edit request always names
        /// ExpressionProperty.Expression.
        /// </summary>
        [DisplayName("Edit expression")]
        internal void RaiseEditExpression(ExpressionProperty property)
        {
            Handler.RaiseEditObjectExpression(this, ExpressionProperty.Expression);
        }
    }
}
