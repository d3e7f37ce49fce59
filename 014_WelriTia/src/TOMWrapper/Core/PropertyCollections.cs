/*
 * Shows an object's annotations, extended properties and changed properties to the property grid
 * as collections that keep no data of their own and read and write through the owning object each
 * time. ChangedPropertiesConverter lets the grid show and edit the changed properties as one
 * comma-separated string by assigning to the live collection's Value. LogicalGroup and
 * LogicalGroups give the model tree fixed group nodes whose children come from the model on every
 * call. The collection editors load a copied list of name/value items and let the dialog edit it.
 * Only after the dialog returns do they remove the dropped names and rewrite every remaining item
 * between one BeginUpdate and EndUpdate.
 */
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.TOMWrapper
{
    /// <summary>The annotations of an object, by name, as the property grid shows them. Writes go through the object (undoable).</summary>
    public sealed class AnnotationCollection : IEnumerable<KeyValuePair<string, string>>
    {
        /// <summary>
        /// The owner holds all state, so every member below reflects the object's annotations at
        /// the moment it is called.
        /// </summary>
        private readonly IAnnotationObject owner;
        public AnnotationCollection(IAnnotationObject owner) { this.owner = owner; }

        public string this[string name] { get => owner.GetAnnotation(name); set => owner.SetAnnotation(name, value, true); }
        public int Count => owner.GetAnnotationsCount();
        public IEnumerable<string> Keys => owner.GetAnnotations();
        public bool ContainsKey(string name) => owner.HasAnnotation(name);
        public void Remove(string name) => owner.RemoveAnnotation(name, true);
        /// <summary>
        /// The names are copied with ToList before enumeration starts, while each value is fetched
        /// only when its pair is reached.
        /// </summary>
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => Keys.ToList().Select(k => new KeyValuePair<string, string>(k, owner.GetAnnotation(k))).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        /// <summary>
        /// Gives "(1 annotation)" for one and "(3 annotations)" for three.
        /// </summary>
        public override string ToString() => $"({Count} annotation{(Count == 1 ? "" : "s")})";
    }

    /// <summary>The extended properties of an object, by name, as the property grid shows them.</summary>
    public sealed class ExtendedPropertyCollection : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly IExtendedPropertyObject owner;
        public ExtendedPropertyCollection(IExtendedPropertyObject owner) { this.owner = owner; }

        /// <summary>
        /// Writes through the indexer always pass ExtendedPropertyType.String; the collection
        /// editor instead passes the type it read, so use that path to keep another type.
        /// </summary>
        public string this[string name] { get => owner.GetExtendedProperty(name); set => owner.SetExtendedProperty(name, value, ExtendedPropertyType.String, true); }
        /// <summary>
        /// Enumerates every name on each call rather than keeping a count.
        /// </summary>
        public int Count => owner.GetExtendedProperties().Count();
        public IEnumerable<string> Keys => owner.GetExtendedProperties();
        /// <summary>
        /// An overload taking a name, so it does not hide object.GetType(); it returns the stored
        /// type of one extended property.
        /// </summary>
        public ExtendedPropertyType GetType(string name) => owner.GetExtendedPropertyType(name);
        public void Remove(string name) => owner.RemoveExtendedProperty(name, true);
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => Keys.ToList().Select(k => new KeyValuePair<string, string>(k, owner.GetExtendedProperty(k))).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public override string ToString() => $"({Count} extended propert{(Count == 1 ? "y" : "ies")})";
    }

    /// <summary>Checks of extended property values.</summary>
    public static class ExtendedProperty
    {
        /// <summary>Throws when the value of a JSON extended property isn't JSON.</summary>
        public static void ThrowIfInvalidJson(string value)
        {
            // The parsed token is discarded; the parse serves only as a check, and only a
            // JsonReaderException is rewrapped as an ArgumentException.
            try { Newtonsoft.Json.Linq.JToken.Parse(value); }
            catch (Newtonsoft.Json.JsonReaderException ex) { throw new ArgumentException("The value is not valid JSON: " + ex.Message, nameof(value), ex); }
        }
    }

    /// <summary>
    /// The names of the properties of an object that are no longer synchronized from the source
    /// (TOM's changed properties), also as one comma-separated value.
    /// </summary>
    public sealed class ChangedPropertiesCollection : ICollection<string>
    {
        private readonly IChangedPropertiesObject owner;
        public ChangedPropertiesCollection(IChangedPropertiesObject owner) { this.owner = owner; }
        /// <summary>
        /// Fetched from the owner on every access, so no TOM collection is cached here.
        /// </summary>
        private ICollection<TOM.ChangedProperty> Tom => owner.GetTomChangedPropertiesCollection();

        public string Value
        {
            // Joins in the TOM collection's order, for example "Name,Description".
            get => string.Join(",", this);
            set
            {
                // " Name, ,Description,Name" becomes ["Name","Description"]: names are trimmed,
                // blanks dropped and duplicates kept once; null clears the collection.
                var names = (value ?? "").Split(',').Select(n => n.Trim()).Where(n => n.Length > 0).Distinct().ToList();
                // The comparison is order-sensitive, so the same names in a new order still cause
                // a rewrite that stores the new order.
                if (names.SequenceEqual(this)) return;
                // Clearing before re-adding makes the stored order follow the order of the
                // assigned string.
                Clear();
                foreach (var n in names) Add(n);
            }
        }

        public int Count => Tom.Count;
        public bool IsReadOnly => false;
        /// <summary>
        /// Duplicates are ignored; the match uses string ==, which is ordinal and case-sensitive.
        /// </summary>
        public void Add(string property) { if (!Contains(property)) Tom.Add(new TOM.ChangedProperty { Property = property }); }
        public void Clear() => Tom.Clear();
        public bool Contains(string property) => Tom.Any(p => p.Property == property);
        public void CopyTo(string[] array, int arrayIndex) => this.ToList().CopyTo(array, arrayIndex);
        /// <summary>
        /// Removes the first entry with that name and returns false when there is none.
        /// </summary>
        public bool Remove(string property) => Tom.FirstOrDefault(p => p.Property == property) is { } p && Tom.Remove(p);
        /// <summary>
        /// A snapshot list, so callers may change the TOM collection while iterating.
        /// </summary>
        public IEnumerator<string> GetEnumerator() => Tom.Select(p => p.Property).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public override string ToString() => Value;
    }

    /// <summary>Shows the changed properties as their comma-separated list, and reads it back from one.</summary>
    public sealed class ChangedPropertiesConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // No new collection is built: the existing collection is taken from the grid's
            // property descriptor and assigning its Value changes the object at once. The same
            // instance is returned. Without a context or instance this falls through to the base
            // conversion.
            if (value is string s && context?.PropertyDescriptor?.GetValue(context.Instance) is ChangedPropertiesCollection c) { c.Value = s; return c; }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) =>
            destinationType == typeof(string) && value is ChangedPropertiesCollection c ? c.Value : base.ConvertTo(context, culture, value, destinationType);
    }

    /// <summary>A node of the tree that groups objects of one kind ("Tables", "Functions"...): not a TOM object.</summary>
    public sealed class LogicalGroup : ITabularObjectContainer
    {
        /// <summary>
        /// Evaluated on every GetChildren call, so the group always lists the model's current
        /// objects.
        /// </summary>
        private readonly Func<IEnumerable<ITabularNamedObject>> children;
        internal LogicalGroup(string name, Model model, Func<IEnumerable<ITabularNamedObject>> children) { Name = name; Model = model; this.children = children; }

        public string Name { get; set; }
        public ObjectType ObjectType => ObjectType.Group;
        public Model Model { get; }
        public TabularModelHandler Handler => Model.Handler;
        /// <summary>
        /// A group node is never removed, has no metadata position, and has no references to drop
        /// or reapply.
        /// </summary>
        public bool IsRemoved => false;
        public int MetadataIndex => -1;
        public IEnumerable<ITabularNamedObject> GetChildren() => children();
        public bool CanDelete() => false;
        public bool CanDelete(out string message) { message = LocalizableStrings.CannotDeleteObject; return false; }
        public bool CanEditName() => false;
        public void Delete() => throw new InvalidOperationException(LocalizableStrings.CannotDeleteObject);
        public void RemoveReferences() { }
        public void ReapplyReferences() { }
        /// <summary>
        /// Subscriptions are ignored, so this event never fires.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }
        public override string ToString() => Name;
    }

    /// <summary>The groups of the model's tree.</summary>
    public sealed class LogicalGroups
    {
        internal LogicalGroups(Model model)
        {
            // Each lambda captures the model. Translations lists model.Cultures and the "Data
            // Sources" and "Shared Expressions" captions differ from their property names.
            Tables = new LogicalGroup("Tables", model, () => model.Tables);
            Relationships = new LogicalGroup("Relationships", model, () => model.Relationships);
            Perspectives = new LogicalGroup("Perspectives", model, () => model.Perspectives);
            Translations = new LogicalGroup("Translations", model, () => model.Cultures);
            Roles = new LogicalGroup("Roles", model, () => model.Roles);
            DataSources = new LogicalGroup("Data Sources", model, () => model.DataSources);
            Expressions = new LogicalGroup("Shared Expressions", model, () => model.Expressions);
            Functions = new LogicalGroup("Functions", model, () => model.Functions);
        }

        public LogicalGroup Tables { get; }
        public LogicalGroup Relationships { get; }
        public LogicalGroup Perspectives { get; }
        public LogicalGroup Translations { get; }
        public LogicalGroup Roles { get; }
        public LogicalGroup DataSources { get; }
        public LogicalGroup Expressions { get; }
        public LogicalGroup Functions { get; }
    }
}

namespace WelriTia.PropertyGridUI
{
    /// <summary>
    /// A property editor that edits through <typeparamref name="T"/>, unless the application put
    /// another editor for the same values in its place (<see cref="Replacement"/>).
    /// </summary>
    public sealed class ReplaceableEditor<T> : System.Drawing.Design.UITypeEditor where T : System.Drawing.Design.UITypeEditor, new()
    {
        /// <summary>
        /// Static per closed generic type: one Replacement is shared by all instances of
        /// ReplaceableEditor&lt;T&gt; for the same T.
        /// </summary>
        public static System.Drawing.Design.UITypeEditor Replacement { get; set; }
        /// <summary>
        /// Replacement is checked on every call, so setting it later still takes effect. Otherwise
        /// a T is created lazily, once per instance.
        /// </summary>
        private System.Drawing.Design.UITypeEditor Editor => Replacement ?? (inner ??= new T());
        private System.Drawing.Design.UITypeEditor inner;

        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) => Editor.GetEditStyle(context);
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) => Editor.EditValue(context, provider, value);
    }
}

namespace WelriTia.PropertyGridUI.CollectionEditors
{
    /// <summary>One name and value, as the collection editors list them.</summary>
    public sealed class NameValueItem
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public ExtendedPropertyType Type { get; set; }
        public override string ToString() => Name;
    }

    /// <summary>
    /// Edits the name/value pairs of an object in the collection dialog; on OK the differences are
    /// written back to the object as one undo step.
    /// </summary>
    public abstract class NameValueCollectionEditor : System.ComponentModel.Design.CollectionEditor
    {
        /// <summary>
        /// The dialog works on a List&lt;NameValueItem&gt;; the owning object is untouched until
        /// the dialog returns.
        /// </summary>
        protected NameValueCollectionEditor() : base(typeof(List<NameValueItem>)) { }
        protected override Type CreateCollectionItemType() => typeof(NameValueItem);

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var obj = context?.Instance as WelriTia.TOMWrapper.TabularObject;
            // Anything other than a TabularObject instance is returned unedited.
            if (obj == null) return value;
            var items = Read(obj).ToList();
            var edited = base.EditValue(context, provider, items) as IEnumerable<NameValueItem>;
            // When the dialog gives back something that is not a sequence of items, nothing is
            // written.
            if (edited == null) return value;
            // Items left with an empty name are dropped and so end up deleted.
            var result = edited.Where(i => !string.IsNullOrEmpty(i.Name)).ToList();
            // The undo step is named after the concrete editor type, for example
            // "AnnotationCollectionEditor".
            obj.Handler.BeginUpdate(GetType().Name);
            // Names present before but missing now are removed; renaming "A" to "B" removes A and
            // writes B. ToList fixes the list before removal changes the object.
            foreach (var name in Read(obj).Select(i => i.Name).Except(result.Select(i => i.Name)).ToList()) Remove(obj, name);
            // Every remaining item is written again, unchanged ones included.
            foreach (var i in result) Write(obj, i);
            obj.Handler.EndUpdate();
            // Returns the original value because the changes were already applied to the object
            // itself.
            return value;
        }

        private protected abstract IEnumerable<NameValueItem> Read(WelriTia.TOMWrapper.TabularObject obj);
        private protected abstract void Remove(WelriTia.TOMWrapper.TabularObject obj, string name);
        private protected abstract void Write(WelriTia.TOMWrapper.TabularObject obj, NameValueItem item);
    }

    public sealed class AnnotationCollectionEditor : NameValueCollectionEditor
    {
        private protected override IEnumerable<NameValueItem> Read(WelriTia.TOMWrapper.TabularObject obj) =>
            obj.GetAnnotations().Select(n => new NameValueItem { Name = n, Value = obj.GetAnnotation(n) });
        private protected override void Remove(WelriTia.TOMWrapper.TabularObject obj, string name) => ((WelriTia.TOMWrapper.IAnnotationObject)obj).RemoveAnnotation(name, true);
        /// <summary>
        /// A null value is stored as an empty string.
        /// </summary>
        private protected override void Write(WelriTia.TOMWrapper.TabularObject obj, NameValueItem item) => ((WelriTia.TOMWrapper.IAnnotationObject)obj).SetAnnotation(item.Name, item.Value ?? "", true);
    }

    public sealed class ExtendedPropertyCollectionEditor : NameValueCollectionEditor
    {
        /// <summary>
        /// The type is read along with the value so that Write can store it back unchanged.
        /// </summary>
        private protected override IEnumerable<NameValueItem> Read(WelriTia.TOMWrapper.TabularObject obj) =>
            obj.GetExtendedProperties().Select(n => new NameValueItem { Name = n, Value = obj.GetExtendedProperty(n), Type = obj.GetExtendedPropertyType(n) });
        private protected override void Remove(WelriTia.TOMWrapper.TabularObject obj, string name) => ((WelriTia.TOMWrapper.IExtendedPropertyObject)obj).RemoveExtendedProperty(name, true);
        private protected override void Write(WelriTia.TOMWrapper.TabularObject obj, NameValueItem item) => ((WelriTia.TOMWrapper.IExtendedPropertyObject)obj).SetExtendedProperty(item.Name, item.Value ?? "", item.Type, true);
    }
}
