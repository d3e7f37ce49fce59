/*
 * Wraps TOM metadata objects so that every edit is checked, undoable and reported. A TabularObject
 * registers itself in the handler's WrapperLookup when constructed, and each property setter goes
 * through SetValue: compare, ask OnPropertyChanging (which may cancel), write, push an undo
 * action, then call OnPropertyChanged, which hands the change to the handler's DoObjectChanged.
 * Annotations take the same path, but values are encoded as "name:value" strings and have their
 * own undo action. TabularNamedObject adds the Name property, which checks for duplicate names and
 * rewrites dependent expressions within one update batch. It also adds Delete, which removes
 * references and the object inside one update.
 */
using System.ComponentModel;
using WelriTia.TOMWrapper.Undo;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.TOMWrapper
{
    /// <summary>
    /// The base of every wrapper object: it holds its TOM object, reads and writes it, records each
    /// change on the handler's undo stack and raises change notifications.
    /// </summary>
    public abstract partial class TabularObject : ITabularObject, INotifyPropertyChanging, IHandlerObject
    {
        private TOM.MetadataObject metadataObject;

        /// <summary>
        /// Undelete replaces this with a fresh TOM object, so the WrapperLookup key must be swapped
        /// at the same time, as Undelete does.
        /// </summary>
        internal TOM.MetadataObject MetadataObject
        {
            get => metadataObject;
            set => metadataObject = value;
        }

        [Browsable(false)] public TabularModelHandler Handler { get; }

        protected TabularObject(TOM.MetadataObject metadataObject, TabularModelHandler handler)
        {
            this.metadataObject = metadataObject;
            Handler = handler;
            // The registration is what GetWrapperObject reads. A second wrapper for the same TOM
            // object overwrites the entry, and a null object is never registered.
            if (metadataObject != null) handler.WrapperLookup[metadataObject] = this;
        }

        /// <summary>
        /// The cast goes through the number, so the wrapper's ObjectType values must match TOM's
        /// numerically.
        /// </summary>
        [Browsable(false)] public virtual ObjectType ObjectType => (ObjectType)(int)MetadataObject.ObjectType;

        [Browsable(false)] public virtual Model Model => Handler.Model;

        [Browsable(false)] public bool IsRemoved => MetadataObject.IsRemoved;

        /// <summary>The collection the object belongs to (null for owned sub-objects and the model).</summary>
        [Browsable(false)] public ITabularObjectCollection Collection { get; internal set; }

        /// <summary>
        /// These options keep inferred objects and properties, timestamps and restricted
        /// information, so JSON written with them carries the whole object.
        /// </summary>
        internal static readonly TOM.SerializeOptions RenewMetadataOptions = new TOM.SerializeOptions
        { IgnoreInferredObjects = false, IgnoreInferredProperties = false, IgnoreTimestamps = false, IncludeRestrictedInformation = true };

        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangingEventHandler PropertyChanging;

        protected virtual void OnPropertyChanging(string propertyName, object newValue, ref bool undoable, ref bool cancel)
        {
            // Undo and redo replay values even where the property is not editable, for example in
            // a read-only session.
            if (!IsEditable(propertyName) && !Handler.UndoManager.UndoInProgress) { cancel = true; return; }
            // A rename rewrites the expressions that name the object: they are read as analysed before the rename.
            if (propertyName == nameof(TabularNamedObject.Name) && !Handler.UndoManager.UndoInProgress) Handler.EnsureSemanticAnalysisComplete();
            // Listeners are told only after the checks above have let the change through.
            PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
        }

        protected virtual void OnPropertyChanged(string propertyName, object oldValue, object newValue)
        {
            // Subscribers of the object hear first. The handler then invalidates semantics,
            // appends a change record and raises ObjectChanged.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            Handler.DoObjectChanged(this, propertyName, oldValue, newValue);
        }

        /// <summary>The common body of a property setter: compare, ask, write, record, notify.</summary>
        private protected bool SetValue<T>(string propertyName, T oldValue, T newValue, Action<T> write)
        {
            // An equal value is a no-op: it writes nothing, records no undo step, raises no event
            // and returns false.
            if (EqualityComparer<T>.Default.Equals(oldValue, newValue)) return false;
            bool undoable = true, cancel = false;
            // Both flags are passed by ref, so an override can drop the undo record (undoable) or
            // stop the whole change (cancel).
            OnPropertyChanging(propertyName, newValue, ref undoable, ref cancel);
            if (cancel) return false;
            // On a removed TOM object the write is skipped, but the undo action and notifications
            // below still happen.
            if (!MetadataObject.IsRemoved) write(newValue);
            // The action holds both values, so undo and redo can set either one back through the
            // same property.
            if (undoable) Handler.UndoManager.Add(new UndoPathPropertyChangedAction(this, propertyName, oldValue, newValue));
            OnPropertyChanged(propertyName, oldValue, newValue);
            return true;
        }

        /// <summary>
        /// Init is reached through DoInit; the other hooks do nothing unless overridden.
        /// </summary>
        protected virtual void Init() { }
        internal void DoInit() => Init();
        internal virtual void Reinit() { }
        internal void CustomReinit() { }
        internal virtual void RenewMetadataObject() { }
        public virtual void ReapplyReferences() { }

        /// <summary>Removes the object from the model (objects without a collection say how).</summary>
        public virtual void Delete() => throw new InvalidOperationException(string.Format(LocalizableStrings.CannotDeleteObject, ObjectType));

        /// <summary>Puts a removed object back: a fresh TOM object from its JSON, into its collection (if it has one).</summary>
        internal virtual void Undelete(ITabularObjectCollection collection, Type tomObjectType, string tomJson)
        {
            // The TOM object is rebuilt from its saved JSON in the context of the handler's model.
            var tom = Serialization.ObjectSerializer.DeserializeObject(tomObjectType, tomJson, Handler.Model);
            // The old key is removed before the swap. Otherwise the dead TOM object would still
            // map to this wrapper, and the new one would not be found.
            Handler.WrapperLookup.Remove(MetadataObject);
            MetadataObject = tom;
            Handler.WrapperLookup[tom] = this;
            // A null collection means an owned sub-object that is only re-bound, not re-added.
            collection?.Add(this);
            (this as TabularNamedObject)?.WrapChildren();
        }

        /// <summary>The tree node that holds the object (and its display folders): its table, else its collection's parent.</summary>
        [Browsable(false)]
        public ITabularObjectContainer Container => (ITabularObjectContainer)(this as ITabularTableObject)?.Table ?? Collection?.Parent as ITabularObjectContainer;

        internal virtual bool Browsable(string propertyName) => IsBrowsable(propertyName);
        private protected virtual bool IsBrowsable(string propertyName) => true;
        /// <summary>
        /// The default denies edits only when the handler's settings are read-only; subclasses
        /// narrow this further.
        /// </summary>
        private protected virtual bool IsEditable(string propertyName) => !Handler.Settings.ReadOnly;
        /// <summary>Whether the property can be edited now (not in a read-only session, not a derived value).</summary>
        internal bool Editable(string propertyName) => IsEditable(propertyName);
        /// <summary>
        /// By default no property offers a reset.
        /// </summary>
        internal virtual bool CanReset(string propertyName) => false;

        #region Annotations and extended properties (kept on the TOM object)
        /// <summary>
        /// An absent name gives null, so a missing annotation and one removed by
        /// SetAnnotation(name, null) look the same.
        /// </summary>
        public string GetAnnotation(string name) => MetadataObject.Annotations.Find(name)?.Value;
        public string GetAnnotation(int index) => MetadataObject.Annotations[index].Value;
        public bool HasAnnotation(string name) => MetadataObject.Annotations.ContainsName(name);
        public IEnumerable<string> GetAnnotations() => MetadataObject.Annotations.Select(a => a.Name);
        public int GetAnnotationsCount() => MetadataObject.Annotations.Count;
        /// <summary>
        /// Returns a name based on "New Annotation" that is not yet taken on this object.
        /// </summary>
        public string GetNewAnnotationName() => MetadataObject.Annotations.GetNewName("New Annotation");
        public void SetAnnotation(string name, string value) => SetAnnotation(name, value, true);
        public void SetAnnotation(int index, string value, bool undoable) => SetAnnotation(MetadataObject.Annotations[index].Name, value, undoable);
        public void RemoveAnnotation(string name) => RemoveAnnotation(name, true);

        public void SetAnnotation(string name, string value, bool undoable)
        {
            // A null name makes a new annotation under a fresh name.
            name ??= GetNewAnnotationName();
            // A null value means removal, so an annotation can never hold null.
            if (value == null) { RemoveAnnotation(name, undoable); return; }
            var oldValue = GetAnnotation(name);
            // Setting the current value records nothing and raises nothing.
            if (oldValue == value) return;
            // Only the undoable path asks OnPropertyChanging. A non-undoable set therefore skips
            // the read-only check and raises no events.
            if (undoable)
            {
                bool allowed = true, cancel = false;
                // The new value is reported as one string: name "Format" with value "0.00" becomes
                // "Format:0.00".
                OnPropertyChanging("Annotations", name + ":" + value, ref allowed, ref cancel);
                if (cancel) return;
            }
            var existing = MetadataObject.Annotations.Find(name);
            if (existing != null) existing.Value = value;
            else MetadataObject.Annotations.Add(new TOM.Annotation { Name = name, Value = value });
            if (undoable)
            {
                Handler.UndoManager.Add(new UndoAnnotationAction(this, name, value, oldValue));
                // A newly added annotation reports null as its old value, rather than "name:".
                OnPropertyChanged("Annotations", oldValue == null ? null : name + ":" + oldValue, name + ":" + value);
            }
        }

        public void RemoveAnnotation(string name, bool undoable)
        {
            var existing = MetadataObject.Annotations.Find(name);
            if (existing == null) return;
            if (undoable)
            {
                bool allowed = true, cancel = false;
                OnPropertyChanging("Annotations", name + ":" + existing.Value, ref allowed, ref cancel);
                if (cancel) return;
            }
            MetadataObject.Annotations.Remove(existing);
            if (undoable)
            {
                // A null new value makes the undo action put the removed annotation back.
                Handler.UndoManager.Add(new UndoAnnotationAction(this, name, null, existing.Value));
                OnPropertyChanged("Annotations", name + ":" + existing.Value, null);
            }
        }

        /// <summary>
        /// Only JSON and string extended properties give a value; an absent name or any other kind
        /// gives null.
        /// </summary>
        public string GetExtendedProperty(string name) => MetadataObject.ExtendedProperties.Find(name) switch
        {
            TOM.JsonExtendedProperty j => j.Value,
            TOM.StringExtendedProperty s => s.Value,
            _ => null,
        };
        public ExtendedPropertyType GetExtendedPropertyType(string name) => MetadataObject.ExtendedProperties[name].Type;
        public IEnumerable<string> GetExtendedProperties() => MetadataObject.ExtendedProperties.Select(p => p.Name);
        #endregion

        /// <summary>
        /// A named object shows its name; any other object shows its object type.
        /// </summary>
        public override string ToString() => this is TabularNamedObject n ? n.Name : ObjectType.ToString();
    }

    /// <summary>A wrapper object with a name, living in a collection of its parent.</summary>
    public abstract partial class TabularNamedObject : TabularObject, ITabularNamedObject, IComparable
    {
        /// <summary>
        /// The cast gives null if the base holds an object that is not named. The setter writes
        /// through to the base, so a replacement made by Undelete is seen here.
        /// </summary>
        internal new TOM.NamedMetadataObject MetadataObject
        {
            get => base.MetadataObject as TOM.NamedMetadataObject;
            set => base.MetadataObject = value;
        }

        protected TabularNamedObject(TOM.NamedMetadataObject metadataObject, TabularModelHandler handler) : base(metadataObject, handler) { }

        [Category("Basic"), Description("The name of this object.")]
        public virtual string Name
        {
            get => MetadataObject.Name;
            set
            {
                var oldValue = Name;
                // The comparison is exact, so a change of case only goes ahead. CheckDuplicateName
                // then ignores case but excludes the object itself, so "sales" to "Sales" passes.
                if (oldValue == value) return;
                CheckDuplicateName(value);
                // With automatic fixup, the expressions that name the object take its new name, in the same undo step (functions cascade their own rename).
                var fixup = Handler.Settings.AutoFixup && !Handler.UndoManager.UndoInProgress && this is not Function;
                // The batch makes the rename and the expression rewrites one undo step. EndUpdate
                // in finally keeps the batch depth and tree locks balanced even when a check
                // throws.
                if (fixup) Handler.BeginUpdate("Rename " + TabularObjectHelper.GetTypeName(GetType()));
                try
                {
                    SetValue(nameof(Name), oldValue, value, v =>
                    {
                        // This runs inside the write, before TOM gets the new name, so the
                        // analyzer still finds references by the old name. It is skipped when
                        // SetValue cancels or when there is no analyzer.
                        if (fixup && Handler.SemanticAnalyzer is { } analyzer) new WelriTia.Semantics.NameChange(this, v).Execute(analyzer, Handler.Settings);
                        MetadataObject.Name = v;
                    });
                }
                finally { if (fixup) Handler.EndUpdate(); }
            }
        }

        /// <summary>Refuses a name that another measure of the model, column of the table or calendar (or table, for a calendar) already has.</summary>
        private void CheckDuplicateName(string name)
        {
            // Names are compared ordinally ignoring case, and the object's own entry is skipped.
            bool Taken(IEnumerable<ITabularNamedObject> others) => others.Any(o => o != this && string.Equals(o.Name, name, StringComparison.OrdinalIgnoreCase));
            // The first matching arm wins. A calendar is checked against all calendars, then
            // against table names; other types are not checked.
            var message = this switch
            {
                Measure when Taken(Model.AllMeasures) => LocalizableStrings.DuplicateMeasureName,
                Column c when Taken(c.Table.Columns) => LocalizableStrings.DuplicateColumnName,
                Calendar when Taken(Model.AllCalendars) => LocalizableStrings.DuplicateCalendarName,
                Calendar when Taken(Model.Tables) => LocalizableStrings.DuplicateCalendarTableName,
                _ => null,
            };
            if (message != null) throw new ArgumentException(string.Format(message, name));
        }

        /// <summary>
        /// -1 when the object belongs to no collection.
        /// </summary>
        [Browsable(false)] public int MetadataIndex => Collection?.IndexOf(this) ?? -1;

        public virtual bool CanDelete() => CanDelete(out _);
        /// <summary>
        /// By default deletion is allowed; subclasses return false with a message that Delete
        /// throws.
        /// </summary>
        public virtual bool CanDelete(out string message) { message = null; return true; }
        public virtual bool CanEditName() => true;

        /// <summary>Removes the object (and what it holds) from the model, as one undo step.</summary>
        public override void Delete()
        {
            // A refused deletion throws before any batch is opened, so no undo step is left open.
            if (!CanDelete(out var message)) throw new InvalidOperationException(message);
            var collection = Collection ?? throw new InvalidOperationException(string.Format(LocalizableStrings.CannotDeleteObject, Name));
            Handler.BeginUpdate("Delete " + TabularObjectHelper.GetTypeName(GetType()));
            // References are removed before the object leaves its collection, inside the same
            // batch, so undo restores both.
            RemoveReferences();
            collection.Remove(this);
            Handler.EndUpdate();
        }

        public virtual void RemoveReferences() { }

        /// <summary>
        /// "Sales" gives "Sales copy".
        /// </summary>
        private protected virtual string GetCloneName(string orgName) => orgName + " copy";

        /// <summary>Creates the wrappers of the TOM objects this object holds (after a load or undelete).</summary>
        internal virtual void WrapChildren() { }

        /// <summary>Copies the translated names (and descriptions, folders) of another object.</summary>
        public void CopyTranslationsFrom(TabularNamedObject other)
        {
            // Every translated property is tried in each culture. Where the other object has no
            // translation, this object's existing one is left as it is.
            foreach (var culture in Handler.Database.Model.Cultures)
                foreach (TOM.TranslatedProperty p in Enum.GetValues(typeof(TOM.TranslatedProperty)))
                {
                    var t = culture.ObjectTranslations[other.MetadataObject, p];
                    if (t != null) culture.ObjectTranslations.SetTranslation(MetadataObject, p, t.Value);
                }
        }

        /// <summary>
        /// The other object's name is null when it is not named, so this object sorts after it;
        /// names compare by current culture.
        /// </summary>
        int IComparable.CompareTo(object obj) => string.Compare(Name, (obj as TabularNamedObject)?.Name, StringComparison.CurrentCulture);
    }
}
