/*
 * Wraps a user-defined DAX function from the tabular object model so the editor can read and
 * change it with undo, change notification and property-grid metadata. Each setter follows one
 * pattern: it normalises the value, skips it if unchanged, asks OnPropertyChanging (which may
 * cancel or turn off undo), writes to the TOM object, records an undo action and then raises
 * OnPropertyChanged. Annotations and extended properties live directly in the TOM object's
 * collections, and the group annotation also feeds the Namespace that is shown as a display
 * folder. For Expression and Name, OnPropertyChanging opens an update that OnPropertyChanged
 * closes after cascading semantic analysis, so those two hooks must run as a pair. Creating,
 * cloning and deserialising all end in the private constructor, then an add to the model's
 * Functions, then Init.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AnalysisServices.Tabular;
using System.ComponentModel;
using WelriTia.PropertyGridUI;
using WelriTia.TOMWrapper.Undo;
using Json = WelriTia.TOMWrapper.Serialization;

namespace WelriTia.TOMWrapper
{
    public sealed class Function : TabularNamedObject,
        IHideableObject, ITomErrorMessageObject, IDescriptionObject, IExpressionObject, IHandlerObject, ILineageTagObject,
        IAnnotationObject, IChangedPropertiesObject, IExtendedPropertyObject, IClonableObject, IDaxDependantObject, IDaxObject,
        IFolderObject, ITabularObjectContainerObject
    {
        /// <summary>
        /// Hides the base MetadataObject with the typed TOM Function. The getter's "as" cast yields
        /// null if the base holds another type, and the setter writes straight through to the base.
        /// </summary>
        internal new Microsoft.AnalysisServices.Tabular.Function MetadataObject
        {
            get => base.MetadataObject as Microsoft.AnalysisServices.Tabular.Function;
            set => base.MetadataObject = value;
        }

        /// <summary>
        /// Tells the clear action whether there is anything to remove; with zero annotations it
        /// returns false.
        /// </summary>
        private bool CanClearAnnotations()
        {
            return GetAnnotationsCount() > 0;
        }

        /// <summary>
        /// Copies the names with ToList before removing, because removing from the live collection
        /// while it is being enumerated would break the loop. Each removal takes the undoable path,
        /// and all of them are bracketed by one BeginUpdate/EndUpdate labelled "Clear annotations".
        /// </summary>
        [ResetPropertyAction]
        public void ClearAnnotations()
        {
            Handler.BeginUpdate("Clear annotations");
            foreach (var a in GetAnnotations().ToList())
            {
                RemoveAnnotation(a);
            }
            Handler.EndUpdate();
        }

        [Browsable(true), NoMultiselect, Category("Metadata"),
        Description("The collection of Annotations on the current Function."),
        Editor(typeof(ReplaceableEditor<PropertyGridUI.CollectionEditors.AnnotationCollectionEditor>), typeof(System.Drawing.Design.UITypeEditor))]
        [PropertyAction(nameof(ClearAnnotations))]
        public AnnotationCollection Annotations { get; }

        /// <summary>
        /// Reads by position with no existence check, unlike the name overload below.
        /// </summary>
        public string GetAnnotation(int index)
        {
            return MetadataObject.Annotations[index].Value;
        }

        public bool HasAnnotation(string name)
        {
            return MetadataObject.Annotations.ContainsName(name);
        }

        public string GetAnnotation(string name)
        {
            // Returns null for a missing name. SetAnnotation relies on this to treat an absent
            // annotation as different from any non-null value.
            return MetadataObject.Annotations.ContainsName(name) ? MetadataObject.Annotations[name].Value : null;
        }

        public void SetAnnotation(int index, string value)
        {
            SetAnnotation(index, value, true);
        }

        /// <summary>
        /// Resolves the position to the current name and defers to the name-based overload, so undo
        /// and notification are recorded by name rather than by position.
        /// </summary>
        internal void SetAnnotation(int index, string value, bool undoable)
        {
            SetAnnotation(MetadataObject.Annotations[index].Name, value, undoable);
        }
        void IAnnotationObject.SetAnnotation(int index, string value, bool undoable) => SetAnnotation(index, value, undoable);

        /// <summary>
        /// Delegates to the collection's GetNewName with the base text "New Annotation"; how it
        /// makes the name unique is up to that collection.
        /// </summary>
        public string GetNewAnnotationName() => MetadataObject.Annotations.GetNewName("New Annotation");

        public void SetAnnotation(string name, string value)
        {
            SetAnnotation(name, value, true);
        }

        /// <summary>
        /// A null name gets a generated one and a null value becomes a removal. Only in undoable
        /// mode does it skip an unchanged value and consult OnPropertyChanging, passing
        /// "name:value" as the new value. With undoable false it writes with no undo entry and no
        /// change notification.
        /// </summary>
        internal void SetAnnotation(string name, string value, bool undoable)
        {
            if (name == null) name = GetNewAnnotationName();

            if (value == null)
            {
                RemoveAnnotation(name, undoable);
                return;
            }

            if (undoable)
            {
                // Example: with "Sales" already stored under a name, setting "Sales" again returns
                // here with no notification and no undo entry.
                if (GetAnnotation(name) == value) return;
                bool allowed = true;
                bool cancel = false;
                // A cancel from the hook, including one set by the base class, leaves the
                // annotation untouched.
                OnPropertyChanging(nameof(Annotations), name + ":" + value, ref allowed, ref cancel);
                if (cancel)
                    return;
            }

            // For an existing annotation, the old value is captured before it is overwritten. The
            // undo action can then restore it, and the notification reports "name:old" to
            // "name:new".
            if (MetadataObject.Annotations.Contains(name))
            {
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
                // For a new annotation, the undo action has no old value and the notification
                // reports null as the old value, which marks it as an addition.
                MetadataObject.Annotations.Add(new Annotation { Name = name, Value = value });
                if (undoable)
                {
                    Handler.UndoManager.Add(new UndoAnnotationAction(this, name, value));
                    OnPropertyChanged(nameof(Annotations), null, name + ":" + value);
                }
            }
        }

        void IAnnotationObject.SetAnnotation(string name, string value, bool undoable) => SetAnnotation(name, value, undoable);

        public void RemoveAnnotation(string name)
        {
            RemoveAnnotation(name, true);
        }

        /// <summary>
        /// A missing name is ignored with no notification. In undoable mode the hook sees
        /// "name:currentValue" and can cancel. The old value is captured before Remove so that undo
        /// can re-add it, and the notification goes from "name:old" to null.
        /// </summary>
        internal void RemoveAnnotation(string name, bool undoable)
        {
            if (MetadataObject.Annotations.Contains(name))
            {
                if (undoable)
                {
                    bool allowed = true;
                    bool cancel = false;
                    OnPropertyChanging(nameof(Annotations), name + ":" + GetAnnotation(name), ref allowed, ref cancel);
                    if (cancel)
                        return;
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
        void IAnnotationObject.RemoveAnnotation(string name, bool undoable) => RemoveAnnotation(name, undoable);

        public int GetAnnotationsCount()
        {
            return MetadataObject.Annotations.Count;
        }

        /// <summary>
        /// Yields names lazily from the live collection, so callers that remove while iterating
        /// must copy first, as ClearAnnotations does.
        /// </summary>
        public IEnumerable<string> GetAnnotations()
        {
            return MetadataObject.Annotations.Select(a => a.Name);
        }

        private bool CanClearExtendedProperties()
        {
            return GetExtendedPropertyCount() > 0;
        }

        /// <summary>
        /// Uses the same copy-then-remove pattern as ClearAnnotations, bracketed as one "Clear
        /// extended properties" update.
        /// </summary>
        [ResetPropertyAction]
        public void ClearExtendedProperties()
        {
            Handler.BeginUpdate("Clear extended properties");
            foreach (var a in GetExtendedProperties().ToList())
            {
                RemoveExtendedProperty(a);
            }
            Handler.EndUpdate();
        }

        [DisplayName("Extended Properties"), NoMultiselect, Category("Metadata"),
        Description("The collection of Extended Properties on the current Function."),
        Editor(typeof(ReplaceableEditor<PropertyGridUI.CollectionEditors.ExtendedPropertyCollectionEditor>), typeof(System.Drawing.Design.UITypeEditor))]
        [PropertyAction(nameof(ClearExtendedProperties))]
        public ExtendedPropertyCollection ExtendedProperties { get; }

        public bool HasExtendedProperty(string name)
        {
            return MetadataObject.ExtendedProperties.ContainsName(name);
        }

        public ExtendedPropertyType GetExtendedPropertyType(int index)
        {
            return MetadataObject.ExtendedProperties[index].Type;
        }

        public ExtendedPropertyType GetExtendedPropertyType(string name)
        {
            return MetadataObject.ExtendedProperties[name].Type;
        }

        /// <summary>
        /// The stored Type decides which concrete class is read. Json reads the
        /// JsonExtendedProperty value and any other type reads the StringExtendedProperty value.
        /// </summary>
        public string GetExtendedProperty(int index)
        {
            var prop = MetadataObject.ExtendedProperties[index];
            return prop.Type == Microsoft.AnalysisServices.Tabular.ExtendedPropertyType.Json ? (prop as JsonExtendedProperty).Value : (prop as StringExtendedProperty).Value;
        }

        public string GetExtendedProperty(string name)
        {
            // Unlike the index overload, a missing name yields null here instead of reaching the
            // indexer.
            if (!HasExtendedProperty(name)) return null;
            var prop = MetadataObject.ExtendedProperties[name];
            return prop.Type == Microsoft.AnalysisServices.Tabular.ExtendedPropertyType.Json ? (prop as JsonExtendedProperty).Value : (prop as StringExtendedProperty).Value;
        }

        public void SetExtendedProperty(int index, string value, ExtendedPropertyType type)
        {
            SetExtendedProperty(index, value, type, true);
        }

        void IExtendedPropertyObject.SetExtendedProperty(int index, string value, ExtendedPropertyType type, bool undoable) => SetExtendedProperty(index, value, type, undoable);
        /// <summary>
        /// The name resolved from the index always exists, so on this path the type argument has no
        /// effect; only new properties use it.
        /// </summary>
        internal void SetExtendedProperty(int index, string value, ExtendedPropertyType type, bool undoable)
        {
            SetExtendedProperty(MetadataObject.ExtendedProperties[index].Name, value, type, undoable);
        }

        public string GetNewExtendedPropertyName() => MetadataObject.ExtendedProperties.GetNewName("New ExtendedProperty");

        public void SetExtendedProperty(string name, string value, ExtendedPropertyType type)
        {
            SetExtendedProperty(name, value, type, true);
        }
        /// <summary>
        /// An existing property keeps its stored kind: a Json property is validated and written, a
        /// string property is written as is, and the type argument is ignored. Only a new name uses
        /// the type to choose the class. The unchanged-value check runs in every mode, and the
        /// change notification is raised even when undo is off.
        /// </summary>
        internal void SetExtendedProperty(string name, string value, ExtendedPropertyType type, bool undoable)
        {
            if (name == null) name = GetNewExtendedPropertyName();

            if (value == null)
            {
                RemoveExtendedProperty(name);
                return;
            }

            if (GetExtendedProperty(name) == value) return;

            if (undoable)
            {
                bool cancel = false;
                // Here undoable is passed by reference, so the hook can switch off the undo entry
                // for this change while still letting the change go ahead.
                OnPropertyChanging(nameof(ExtendedProperties), name + ":" + value, ref undoable, ref cancel);
                if (cancel)
                    return;
            }

            if (MetadataObject.ExtendedProperties.Contains(name))
            {
                var oldValue = GetExtendedProperty(name);
                var oldType = GetExtendedPropertyType(name);
                var prop = MetadataObject.ExtendedProperties[name];
                // ThrowIfInvalidJson runs before the assignment, so invalid JSON leaves the stored
                // value unchanged and nothing is recorded or notified.
                if (prop is JsonExtendedProperty) { ExtendedProperty.ThrowIfInvalidJson(value); (prop as JsonExtendedProperty).Value = value; } else (prop as StringExtendedProperty).Value = value;
                if (undoable)
                {
                    Handler.UndoManager.Add(new UndoExtendedPropertyAction(this, name, value, oldValue, oldType));
                }
                OnPropertyChanged(nameof(ExtendedProperties), name + ":" + oldValue, name + ":" + value);
            }
            else
            {
                // Example: for an absent name "cfg" with value {"a":1}, type Json validates the
                // text and adds a JsonExtendedProperty. Any other type adds a
                // StringExtendedProperty with no validation.
                if (type == ExtendedPropertyType.Json)
                {
                    ExtendedProperty.ThrowIfInvalidJson(value);
                    MetadataObject.ExtendedProperties.Add(new JsonExtendedProperty { Name = name, Value = value });
                }
                else
                {
                    MetadataObject.ExtendedProperties.Add(new StringExtendedProperty { Name = name, Value = value });
                }
                if (undoable)
                {
                    // The undo action records the chosen type, so undoing the addition knows which
                    // kind was created.
                    Handler.UndoManager.Add(new UndoExtendedPropertyAction(this, name, value, null, type));
                }
                OnPropertyChanged(nameof(ExtendedProperties), null, name + ":" + value);
            }
        }

        void IExtendedPropertyObject.SetExtendedProperty(string name, string value, ExtendedPropertyType type, bool undoable) => SetExtendedProperty(name, value, type, undoable);

        public void RemoveExtendedProperty(string name)
        {
            RemoveExtendedProperty(name, true);
        }
        /// <summary>
        /// The value and type are captured before removal so that undo can recreate the same kind
        /// of property. The notification is raised whether or not an undo entry is recorded.
        /// </summary>
        internal void RemoveExtendedProperty(string name, bool undoable)
        {
            if (MetadataObject.ExtendedProperties.Contains(name))
            {
                if (undoable)
                {
                    bool cancel = false;
                    OnPropertyChanging(nameof(ExtendedProperties), name + ":" + GetExtendedProperty(name), ref undoable, ref cancel);
                    if (cancel)
                        return;
                }
                var oldValue = GetExtendedProperty(name);
                var oldType = GetExtendedPropertyType(name);
                MetadataObject.ExtendedProperties.Remove(name);
                if (undoable)
                {
                    Handler.UndoManager.Add(new UndoExtendedPropertyAction(this, name, null, oldValue, oldType));
                }
                OnPropertyChanged(nameof(ExtendedProperties), name + ":" + oldValue, null);
            }
        }

        void IExtendedPropertyObject.RemoveExtendedProperty(string name, bool undoable) => RemoveExtendedProperty(name, undoable);

        public int GetExtendedPropertyCount()
        {
            return MetadataObject.ExtendedProperties.Count;
        }

        public IEnumerable<string> GetExtendedProperties()
        {
            return MetadataObject.ExtendedProperties.Select(a => a.Name);
        }

        /// <summary>
        /// Exposes the TOM changed-properties list through a wrapper collection whose Value is also
        /// offered as the plain string ChangedProperties. The interface method below hands out the
        /// underlying TOM collection itself.
        /// </summary>
        [DisplayName("Changed Properties"), Browsable(true), NoMultiselect, Category("Metadata"),
        Description("A list of names of properties that should no longer be synchronized from the source."),
        TypeConverter(typeof(ChangedPropertiesConverter)), PropertyAction(nameof(ClearChangedProperties))]
        [EditorBrowsable(EditorBrowsableState.Never), NotifyParentProperty(true)]
        public ChangedPropertiesCollection ChangedPropertiesCollection { get; }

        [ResetPropertyAction]
        public void ClearChangedProperties()
        {
            ChangedPropertiesCollection.Clear();
        }

        System.Collections.Generic.ICollection<Microsoft.AnalysisServices.Tabular.ChangedProperty> IChangedPropertiesObject.GetTomChangedPropertiesCollection() => MetadataObject.ChangedProperties;

        [Browsable(false), NotifyParentProperty(true)]
        public string ChangedProperties
        {
            get => ChangedPropertiesCollection.Value; set => ChangedPropertiesCollection.Value = value;
        }

        /// <summary>
        /// Carriage returns are stripped before the comparison, so setting "a\r\nb" over a stored
        /// "a\nb" counts as unchanged and does nothing. If the TOM object is marked removed, the
        /// write is skipped, but the undo entry and notification still happen.
        /// </summary>
        [DisplayName("Description"), Category("General"), Description("The description of the user-defined function, visible to developers at design time and to administrators in management tools, such as SQL Server Management Studio."), Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string Description
        {
            get => MetadataObject.Description;
            set
            {
                var oldValue = Description;
                string newValue = value?.Replace("\r","");
                if (oldValue == newValue) return;
                bool undoable = true, cancel = false;
                OnPropertyChanging(nameof(Description), newValue, ref undoable, ref cancel);
                if (cancel) return;
                if (!this.MetadataObject.IsRemoved)
                    MetadataObject.Description = newValue;
                if (undoable) Handler.UndoManager.Add(new UndoPathPropertyChangedAction(this, nameof(Description), oldValue, newValue));
                OnPropertyChanged(nameof(Description), oldValue, newValue);
            }
        }

        /// <summary>
        /// Returning false tells the property grid that the value never differs from a default, so
        /// it is not shown as modified. The other ShouldSerialize methods that return false have
        /// the same effect.
        /// </summary>
        private bool ShouldSerializeDescription()
        {
            return false;
        }

        /// <summary>
        /// The OnPropertyChanging call in the setter opens an update that OnPropertyChanged closes
        /// after cascading the expression change. A cancel returns before the write and the
        /// notification, and the override opens nothing when the base cancels, so no update is left
        /// open.
        /// </summary>
        [DisplayName("Expression"), Category("Options"), Description("The DAX function parameters and expression."), Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [PropertyAction(nameof(RaiseEditExpression), ExpressionProperty.Expression)]
        public string Expression
        {
            get => MetadataObject.Expression;
            set
            {
                var oldValue = Expression;
                string newValue = value?.Replace("\r","");
                if (oldValue == newValue) return;
                bool undoable = true, cancel = false;
                OnPropertyChanging(nameof(Expression), newValue, ref undoable, ref cancel);
                if (cancel) return;
                if (!this.MetadataObject.IsRemoved)
                    MetadataObject.Expression = newValue;
                if (undoable) Handler.UndoManager.Add(new UndoPathPropertyChangedAction(this, nameof(Expression), oldValue, newValue));
                OnPropertyChanged(nameof(Expression), oldValue, newValue);
            }
        }

        private bool ShouldSerializeExpression()
        {
            return false;
        }

        /// <summary>
        /// Follows the same steps as the string setters, without the carriage-return stripping. It
        /// also calls Handler.UpdateObject after the change notification.
        /// </summary>
        [DisplayName("Hidden"), Category("General"), Description("A boolean value that indicates whether the function is treated as hidden by client visualization tools. True if the function is treated as hidden by client visualization tools; otherwise false.")]
        public bool IsHidden
        {
            get => MetadataObject.IsHidden;
            set
            {
                var oldValue = IsHidden;
                bool newValue = value;
                if (oldValue == newValue) return;
                bool undoable = true, cancel = false;
                OnPropertyChanging(nameof(IsHidden), newValue, ref undoable, ref cancel);
                if (cancel) return;
                if (!this.MetadataObject.IsRemoved)
                    MetadataObject.IsHidden = newValue;
                if (undoable) Handler.UndoManager.Add(new UndoPathPropertyChangedAction(this, nameof(IsHidden), oldValue, newValue));
                OnPropertyChanged(nameof(IsHidden), oldValue, newValue);
                Handler.UpdateObject(this);
            }
        }

        private bool ShouldSerializeIsHidden()
        {
            return false;
        }

        /// <summary>
        /// State and ErrorMessage are read-only values taken from the TOM object; with no setter,
        /// they have no undo or notification path.
        /// </summary>
        [DisplayName("State"), Category("Metadata"), Description("Provides information on the state of the function. Possible values and their interpretation are as follows. Ready (1) The Function is usable. SemanticError (5) The function expression has a semantic error. SyntaxError (9) The function has a syntax error in its expression. All other values are not applicable to Function.")]
        public ObjectState State
        {
            get => MetadataObject.State;
        }

        private bool ShouldSerializeState()
        {
            return false;
        }

        [DisplayName("Error Message"), Category("Metadata"), Description("A string that explains the error state associated with the current object. It is set by the engine only when the state of the object is one of these three values: SemanticError, DependencyError, or SyntaxError.")]
        public string ErrorMessage
        {
            get => MetadataObject.ErrorMessage;
        }

        private bool ShouldSerializeErrorMessage()
        {
            return false;
        }

        /// <summary>
        /// Uses the same setter pattern as Description: carriage returns are stripped, an unchanged
        /// value is a no-op, and the write is skipped for a removed TOM object while undo and
        /// notification still run.
        /// </summary>
        [DisplayName("Lineage Tag"), Category("Options"), Description("A tag that represents the lineage of the object.")]
        public string LineageTag
        {
            get => MetadataObject.LineageTag;
            set
            {
                var oldValue = LineageTag;
                string newValue = value?.Replace("\r","");
                if (oldValue == newValue) return;
                bool undoable = true, cancel = false;
                OnPropertyChanging(nameof(LineageTag), newValue, ref undoable, ref cancel);
                if (cancel) return;
                if (!this.MetadataObject.IsRemoved)
                    MetadataObject.LineageTag = newValue;
                if (undoable) Handler.UndoManager.Add(new UndoPathPropertyChangedAction(this, nameof(LineageTag), oldValue, newValue));
                OnPropertyChanged(nameof(LineageTag), oldValue, newValue);
            }
        }

        private bool ShouldSerializeLineageTag()
        {
            return false;
        }

        [DisplayName("Source Lineage Tag"), Category("Options"), Description("A tag that represents the lineage of the source for the object.")]
        public string SourceLineageTag
        {
            get => MetadataObject.SourceLineageTag;
            set
            {
                var oldValue = SourceLineageTag;
                string newValue = value?.Replace("\r","");
                if (oldValue == newValue) return;
                bool undoable = true, cancel = false;
                OnPropertyChanging(nameof(SourceLineageTag), newValue, ref undoable, ref cancel);
                if (cancel) return;
                if (!this.MetadataObject.IsRemoved)
                    MetadataObject.SourceLineageTag = newValue;
                if (undoable) Handler.UndoManager.Add(new UndoPathPropertyChangedAction(this, nameof(SourceLineageTag), oldValue, newValue));
                OnPropertyChanged(nameof(SourceLineageTag), oldValue, newValue);
            }
        }

        private bool ShouldSerializeSourceLineageTag()
        {
            return false;
        }

        /// <summary>
        /// Adjusts the lineage tag before wrapping. Below compatibility level 1540 any tag is
        /// cleared. At 1540 or above, a fresh GUID replaces the tag whenever the model's lookup by
        /// that tag returns anything other than this same object, including nothing. The wrapper is
        /// then created, added to the parent's Functions, and Init runs last. Example: a copied
        /// object carrying tag T whose lookup finds the original function gets a new GUID.
        /// </summary>
        internal static Function CreateFromMetadata(Model parent, Microsoft.AnalysisServices.Tabular.Function metadataObject)
        {
            // Check if the LineageTag of the deserialized metadata object is unique. If the database is being cloned, we need to
            // renew LineageTags to facilitate correct algorithm for adding objects to the collection
            if (!string.IsNullOrEmpty(metadataObject.LineageTag))
            {
                if(parent.Handler.CompatibilityLevel < 1540)
                {
                    metadataObject.LineageTag = null;
                }
                else if(parent.MetadataObject.Functions.FindByLineageTag(metadataObject.LineageTag) != metadataObject)
                {
                    metadataObject.LineageTag = Guid.NewGuid().ToString();
                }
            }

            var wrapper = new Function(metadataObject, parent.Handler);
            parent.Functions.Add(wrapper);
            wrapper.Init();
            return wrapper;
        }

        /// <summary>
        /// The governance check comes first, so a refused create throws InvalidOperationException
        /// before anything is built. A lineage tag is assigned only at level 1540 or above. A blank
        /// or whitespace name falls back to "New " plus the type's display name, and GetNewName
        /// makes the result unique among the parent's functions.
        /// </summary>
        public static Function CreateNew(Model parent, string name = null)
        {
            if (!parent.Handler.PowerBIGovernance.AllowCreate(typeof(Function)))
                throw new InvalidOperationException(string.Format(LocalizableStrings.CannotCreatePowerBIObject, TabularObjectHelper.GetTypeName(typeof(Function))));

            var metadataObject = new Microsoft.AnalysisServices.Tabular.Function();

            if (parent.Model.Database.CompatibilityLevel >= 1540)
            {
                metadataObject.LineageTag = Guid.NewGuid().ToString();
            }

            metadataObject.Name = parent.Functions.GetNewName(string.IsNullOrWhiteSpace(name) ? "New " + TabularObjectHelper.GetTypeName(typeof(Function)) : name);

            var wrapper = new Function(metadataObject, parent.Handler);
            parent.Functions.Add(wrapper);
            wrapper.Init();
            return wrapper;
        }

        /// <summary>
        /// Runs inside a "Clone Function" update. The TOM object is cloned and gets a fresh lineage
        /// tag only when the level is at least 1540 and the source has a tag. It is then renamed
        /// and passed to CreateFromMetadata, which adds it to the same parent. Example: cloning
        /// "Sales.Total" with no new name asks GetNewName for "Sales.Total_copy".
        /// </summary>
        public Function Clone(string newName = null)
        {
            if (!Handler.PowerBIGovernance.AllowCreate(GetType()))
                throw new InvalidOperationException(string.Format(LocalizableStrings.CannotCreatePowerBIObject, TabularObjectHelper.GetTypeName(typeof(Function))));

            Handler.BeginUpdate("Clone Function");

            var tom = MetadataObject.Clone();

            if (this.Model.Database.CompatibilityLevel >= 1540 && !string.IsNullOrEmpty(LineageTag))
            {
                tom.LineageTag = Guid.NewGuid().ToString();
            }
		
            tom.Name = Parent.Functions.GetNewName(string.IsNullOrEmpty(newName) ? GetCloneName(tom.Name) : newName);

            var clone = CreateFromMetadata(Parent, tom);

            Handler.EndUpdate();

            return clone;
        }

        /// <summary>
        /// Only the current parent is supported, so a non-null newParent throws ArgumentException.
        /// The includeTranslations argument has no effect here.
        /// </summary>
        TabularNamedObject IClonableObject.Clone(string newName, bool includeTranslations, TabularNamedObject newParent)
        {
            if (newParent != null)
                throw new ArgumentException(string.Format(NonLocalizableStrings.CannotCloneToAnotherParent, nameof(newParent)), nameof(newParent));

            return Clone(newName);
        }

        /// <summary>
        /// Replaces the TOM object with a fresh copy by serialising it to JSON and deserialising
        /// against the handler's model. The lookup is keyed by TOM instance, so the old entry must
        /// be removed before the swap and the new one added after it; otherwise the new instance
        /// would have no wrapper in the lookup.
        /// </summary>
        internal override void RenewMetadataObject()
        {
            Handler.WrapperLookup.Remove(MetadataObject);

            var json = Microsoft.AnalysisServices.Tabular.JsonSerializer.SerializeObject(MetadataObject, RenewMetadataOptions, Handler.CompatibilityLevel, Handler.Database.CompatibilityMode);
            MetadataObject = Json.ObjectSerializer.DeserializeObject<Microsoft.AnalysisServices.Tabular.Function>(json, Handler.Model);

            Handler.WrapperLookup.Add(MetadataObject, this);
        }

        /// <summary>
        /// Maps the TOM parent back to its wrapper through the lookup; the "as" cast yields null if
        /// that wrapper is not a Model.
        /// </summary>
        public Model Parent => Handler.WrapperLookup[this.MetadataObject.Parent] as Model;

        /// <summary>
        /// The three collection wrappers are built once here, each bound to this function; their
        /// get-only properties are never reassigned.
        /// </summary>
        private Function(Microsoft.AnalysisServices.Tabular.Function metadataObject, TabularModelHandler handler) : base(metadataObject, handler)
        {
            ChangedPropertiesCollection = new ChangedPropertiesCollection(this);
            Annotations = new AnnotationCollection(this);
            ExtendedProperties = new ExtendedPropertyCollection(this);
        }

        internal override void Reinit()
        {
            CustomReinit();
        }

        /// <summary>
        /// After the base restores the object from JSON, Reinit runs and then ReapplyReferences, in
        /// that order.
        /// </summary>
        internal override void Undelete(ITabularObjectCollection collection, Type tomObjectType, string tomJson)
        {
            base.Undelete(collection, tomObjectType, tomJson);
            Reinit();
            ReapplyReferences();
        }

        /// <summary>
        /// Parent is always hidden from the property grid; every other property follows the base
        /// rule.
        /// </summary>
        internal override sealed bool Browsable(string propertyName)
        {
            if (!base.Browsable(propertyName)) return false;

            if (propertyName == nameof(Parent)) return false;

            return true;
        }

        internal static int RequiredCompatibilityLevel => 1702;

        [Browsable(false)]
        public bool IsVisible => !IsHidden;

        /// <summary>
        /// The function has exactly one expression property. GetExpression and SetExpression ignore
        /// the requested property and always use Expression, so setting through the interface goes
        /// through the Expression setter with its undo entry and cascade.
        /// </summary>
        IEnumerable<ExpressionProperty> IExpressionObject.GetExpressionProperties()
        {
            yield return ExpressionProperty.Expression;
        }

        string IExpressionObject.GetExpression(ExpressionProperty expressionProperty) => Expression;
        void IExpressionObject.SetExpression(ExpressionProperty expressionProperty, string expression) => Expression = expression;
        ExpressionProperty? IExpressionObject.DefaultExpressionProperty => ExpressionProperty.Expression;

        internal void RaiseEditExpression(ExpressionProperty expressionProperty)
        {
            Handler.RaiseEditObjectExpression(this, ExpressionProperty.Expression);
        }

        /// <summary>
        /// The base hook runs first and may cancel; only when it does not does this override act.
        /// For Name, validation happens before BeginUpdate, so a thrown exception leaves no update
        /// open.
        /// </summary>
        protected override void OnPropertyChanging(string propertyName, object newValue, ref bool undoable, ref bool cancel)
        {
            base.OnPropertyChanging(propertyName, newValue, ref undoable, ref cancel);
            if (cancel) return;

            switch (propertyName)
            {
                case nameof(Expression):
                    Handler.BeginUpdate("Set UDF expression");
                    break;

                // Validation only runs when the new value is a string; any other value skips the
                // checks but still opens the update.
                case nameof(Name):
                    if (newValue is string newName)
                    {
                        // When IsValidUdfName returns an offending character, the error names it;
                        // with no character, the name is treated as empty.
                        if (!Dax.Analyzer.Ast.UdfHelper.IsValidUdfName(newName, out var invalidChar))
                        {
                            if (invalidChar != null)
                                throw new Exception(string.Format(LocalizableStrings.UdfInvalidChar, invalidChar.Value));
                            else
                                throw new Exception(LocalizableStrings.UdfEmptyName);
                        }

                        // Each dot-separated part must be a valid variable name. For
                        // "Sales.Total", both "Sales" and "Total" are checked, and a failing part
                        // gets the part-specific message. For "Total", the only part equals the
                        // whole name, so a failure gets the whole-name message.
                        foreach (var part in newName.Split('.'))
                        {
                            if (!Dax.Analyzer.Ast.NameHelper.IsValidVariableName(part))
                            {
                                if(part == newName)
                                    throw new Exception(string.Format(LocalizableStrings.UdfInvalidName, part));
                                else
                                    throw new Exception(string.Format(LocalizableStrings.UdfInvalidNamePart, part));
                            }
                        }
                    }
                    Handler.BeginUpdate("Set UDF name");
                    break;
            }
        }

        /// <summary>
        /// These annotation names drive Namespace, PackageId and PackageVersion. The group name
        /// overrides the namespace derived from the function's name.
        /// </summary>
        internal const string UdfGroupAnnotation = "TE_Group";
        internal const string DaxLibPackageIdAnnotation = "DAXLIB_PackageId";
        internal const string DaxLibPackageVersionAnnotation = "DAXLIB_PackageVersion";

        /// <summary>
        /// Closes the updates opened in OnPropertyChanging with EndUpdate(cascade: true), after
        /// cascading the change to dependent DAX. A Name change also refreshes the function
        /// folders, because the namespace can come from the name. The base notification always runs
        /// last.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName, object oldValue, object newValue)
        {
            switch (propertyName)
            {
                case nameof(Expression):
                    Handler.SemanticAnalysisCascader.CascadeUdfExpressionChange(this);
                    Handler.EndUpdate(cascade: true);
                    break;

                case nameof(Name):
                    Handler.SemanticAnalysisCascader.CascadeUdfNameChange(this, Name);
                    Handler.EndUpdate(cascade: true);
                    Handler.UpdateFolders(Model.Groups.Functions);
                    break;

                case nameof(Annotations):
                    // If the TE_Group annotation was updated, we need to update display folders of all affected functions:
                    if ((oldValue is string oldAnnot && oldAnnot.StartsWith(UdfGroupAnnotation)) ||
                        (newValue is string newAnnot && newAnnot.StartsWith(UdfGroupAnnotation)))
                        Handler.UpdateFolders(Model.Groups.Functions);
                    break;
            }
            base.OnPropertyChanged(propertyName, oldValue, newValue);
        }

        /// <summary>
        /// Created on first access and reused afterwards; the same holds for ReferencedBy.
        /// </summary>
        private Utils.DependsOnList _dependsOn;
        [Browsable(false)]
        public Utils.DependsOnList DependsOn => _dependsOn != null ? _dependsOn : (_dependsOn = new Utils.DependsOnList(this));

        /// <summary>
        /// Functions are referenced by name alone with no table qualifier, so both names equal Name
        /// and DaxTableName is null.
        /// </summary>
        [Browsable(false)]
        public string DaxObjectName => Name;

        [Browsable(false)]
        public string DaxObjectFullName => Name;

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public string DaxTableName => null;

        private Utils.ReferencedByList _referencedBy;
        [Browsable(false)]
        public Utils.ReferencedByList ReferencedBy => _referencedBy != null ? _referencedBy : (_referencedBy = new Utils.ReferencedByList(this));

        /// <summary>
        /// Built from Namespace with dots replaced by backslashes, so "Time.Calendar" becomes the
        /// folder "Time\Calendar". Assignments are ignored; the folder changes only through
        /// Namespace or the name.
        /// </summary>
        [Browsable(false)]
        string IFolderObject.DisplayFolder
        {
            get => Namespace.Replace(".", "\\");
            set { }
        }

        [Browsable(false)]
        TranslationIndexer IFolderObject.TranslatedDisplayFolders => null;

        [Browsable(false)]
        ITabularObjectContainer ITabularObjectContainerObject.Container => Model.Groups.Functions;
        /// <summary>
        /// Appends "_copy", so "Total" becomes "Total_copy"; making the name unique is left to
        /// GetNewName.
        /// </summary>
        private protected override string GetCloneName(string orgName) => orgName + "_copy";

        /// <summary>
        /// Checks in order: a non-blank group annotation, then the name up to its last dot, then a
        /// non-blank package id annotation, and finally an empty string. Example:
        /// "Time.Calendar.YTD" has its last dot at index 13 of 17 characters, giving
        /// "Time.Calendar". A dot that is the first or last character, as in ".x" or "x.", does not
        /// count.
        /// </summary>
        [Description("The namespace of the User-Defined Function (inferred from its name) or the name of the DaxLib.org package the function was imported from. Note: Namespace as a concept exists only in WelriTia. It does not affect the way you reference UDFs in DAX code."), Category("General")]
        public string Namespace { 
            get {
                var groupName = GetAnnotation(UdfGroupAnnotation);
                if (groupName != null && !string.IsNullOrWhiteSpace(groupName)) return groupName;

                var nameParts = Name.LastIndexOf('.');
                if (nameParts > 0 && nameParts < Name.Length - 1) return Name.Substring(0, nameParts);

                var packageId = GetAnnotation(DaxLibPackageIdAnnotation);
                if (packageId != null && !string.IsNullOrWhiteSpace(packageId)) return packageId;

                return string.Empty;
            }
            // Writes the group annotation through the undoable SetAnnotation. A null value removes
            // it, so Namespace falls back to the name-derived value; a stored whitespace value is
            // ignored by the getter.
            set
            {
                SetAnnotation(UdfGroupAnnotation, value);
            }
        }

        [Description("The name of the DaxLib package this UDF was imported from."), Category("Metadata")]
        public string PackageId => GetAnnotation(DaxLibPackageIdAnnotation);
        [Description("The version of the DaxLib package this UDF was imported from."), Category("Metadata")]
        public string PackageVersion => GetAnnotation(DaxLibPackageVersionAnnotation);

        /// <summary>
        /// The grid shows Namespace as modified only while the group annotation exists, and
        /// CanReset allows a reset in the same case.
        /// </summary>
        private bool ShouldSerializeNamespace() { return HasAnnotation(UdfGroupAnnotation); }

        internal override bool CanReset(string propertyName)
        {
            if (propertyName == nameof(Namespace)) return HasAnnotation(UdfGroupAnnotation);
            return base.CanReset(propertyName);
        }

        /// <summary>
        /// The package fields are visible only when the package id annotation exists. The version's
        /// visibility also depends on the id, not on the version annotation.
        /// </summary>
        private protected override bool IsBrowsable(string propertyName)
        {
            if (propertyName == nameof(PackageId) || propertyName == nameof(PackageVersion))
                return HasAnnotation(DaxLibPackageIdAnnotation);

            return base.IsBrowsable(propertyName);
        }
    }
}
