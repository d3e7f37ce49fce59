/*
 * Keeps wrapper collections in step with the TOM collections beneath them. The base class and
 * WrapperCollection keep no item list of their own: counts, indexing and enumeration read the TOM
 * collection and map each TOM object to its wrapper through the handler. Add and Remove change the
 * TOM collection, push an UndoAddRemoveAction and raise the handler's added or deleted event; Add
 * also sets the item's back-reference. Concrete collections supply the TOM_* operations, and
 * WrapperCollection does this over a delegate that returns the typed TOM collection on each call.
 */
using System.Collections;
using System.ComponentModel;
using WelriTia.TOMWrapper.Undo;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.TOMWrapper
{
    /// <summary>
    /// A view over one TOM collection: the items are the wrappers of the TOM items (found through the
    /// handler's lookup). Adding and removing go to the TOM collection and are recorded for undo.
    /// </summary>
    public abstract class TabularObjectCollection<T> : ITabularObjectCollection, IEnumerable<T> where T : TabularObject
    {
        protected TabularObjectCollection(string collectionName, TabularObject parent)
        {
            CollectionName = collectionName;
            Parent = parent;
            // The handler is taken from the parent once, at construction.
            Handler = parent.Handler;
        }

        [Browsable(false)] public string CollectionName { get; }
        [Browsable(false)] public TabularObject Parent { get; }
        [Browsable(false)] public TabularModelHandler Handler { get; }

        internal abstract Type GetItemType();
        internal abstract void TOM_Add(TOM.MetadataObject obj);
        internal abstract bool TOM_Contains(TOM.MetadataObject obj);
        internal abstract void TOM_Remove(TOM.MetadataObject obj);
        internal abstract void TOM_Clear();
        internal abstract TOM.MetadataObject TOM_Get(int index);
        internal abstract int IndexOf(TOM.MetadataObject obj);
        internal virtual void Reinit() { }
        internal virtual void ReapplyReferences() { }

        public abstract int Count { get; }
        public abstract IEnumerator<T> GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// The index addresses the TOM collection, and the wrapper comes from the handler's lookup.
        /// </summary>
        public T this[int index] => (T)Handler.WrapperLookup[TOM_Get(index)];

        public void Add(T item)
        {
            // A TOM object already present is not added again, but the back-reference, the undo
            // entry and the added event follow in every case.
            if (!TOM_Contains(item.MetadataObject)) TOM_Add(item.MetadataObject);
            item.Collection = this;
            Handler.UndoManager.Add(new UndoAddRemoveAction(this, item, UndoAddRemoveActionType.Add));
            Handler.DoObjectAdded(item, this);
        }

        public void Remove(T item) => InternalRemove(item);

        /// <summary>Creates the wrappers of the TOM collection's items (after a load).</summary>
        internal virtual void CreateChildrenFromMetadata() { }

        /// <summary>True when a TOM object names an object that doesn't exist (a calendar's unit without its column).</summary>
        internal static bool ContainsInvalidRef(TOM.MetadataObject obj) => obj switch
        {
            TOM.Calendar c => c.CalendarColumnGroups.Any(g => g.TimeUnit != TOM.TimeUnit.Unknown && g.PrimaryColumn == null),
            _ => false,
        };

        private protected virtual bool InternalRemove(T item)
        {
            // An item not in the TOM collection returns false with no undo entry and no event.
            if (!TOM_Contains(item.MetadataObject)) return false;
            // The snapshot and its index are taken before TOM_Remove, while IndexOf can still
            // locate the item.
            var snapshot = new ObjectSnapshot(item, this, IndexOf(item.MetadataObject));
            // The undo entry is recorded before the TOM change and the deleted event is raised
            // after it.
            Handler.UndoManager.Add(new UndoAddRemoveAction(this, item, UndoAddRemoveActionType.Remove, snapshot));
            TOM_Remove(item.MetadataObject);
            Handler.DoObjectDeleted(item, this, snapshot);
            return true;
        }

        /// <summary>
        /// A null item is reported as not contained rather than dereferenced.
        /// </summary>
        public bool Contains(T item) => item != null && TOM_Contains(item.MetadataObject);
        /// <summary>
        /// Values of another type count as not contained, whereas the Add and Remove below cast and
        /// throw InvalidCastException for a wrong type.
        /// </summary>
        bool ITabularObjectCollection.Contains(object value) => value is T t && Contains(t);
        void ITabularObjectCollection.Add(TabularObject item) => Add((T)item);
        void ITabularObjectCollection.Remove(TabularObject item) => Remove((T)item);
        int ITabularObjectCollection.IndexOf(TabularObject item) => IndexOf(item.MetadataObject);

        /// <summary>
        /// Three items in a collection named "Measures" show as "(3 Measures)".
        /// </summary>
        public override string ToString() => $"({Count} {CollectionName})";
    }

    /// <summary>
    /// Adds lookup by name over the TOM collection; FindByName gives null when TOM_Find finds
    /// nothing or the wrapper is not a T.
    /// </summary>
    public abstract class TabularNamedObjectCollection<T> : TabularObjectCollection<T> where T : TabularNamedObject
    {
        protected TabularNamedObjectCollection(string collectionName, TabularObject parent) : base(collectionName, parent) { }

        internal abstract bool TOM_ContainsName(string name);
        internal abstract TOM.MetadataObject TOM_Get(string name);
        internal abstract TOM.MetadataObject TOM_Find(string name);
        internal abstract string GetNewName(string prefix = null);

        public T this[string name] => (T)Handler.WrapperLookup[TOM_Get(name)];
        public bool Contains(string name) => TOM_ContainsName(name);
        public T FindByName(string name) => TOM_Find(name) is { } tom ? Handler.WrapperLookup[tom] as T : null;
    }

    /// <summary>The collection over one typed TOM collection, for the wrappers that need nothing more.</summary>
    public sealed class WrapperCollection<T, TT, TP> : TabularNamedObjectCollection<T>
        where T : TabularNamedObject where TT : TOM.NamedMetadataObject where TP : TOM.MetadataObject
    {
        /// <summary>
        /// The delegate is invoked on every operation, so the collection follows whichever TOM
        /// collection it returns at that moment.
        /// </summary>
        private readonly Func<TOM.NamedMetadataObjectCollection<TT, TP>> tom;

        internal WrapperCollection(string collectionName, TabularObject parent, Func<TOM.NamedMetadataObjectCollection<TT, TP>> tomCollection)
            : base(collectionName, parent) { tom = tomCollection; }

        internal TOM.NamedMetadataObjectCollection<TT, TP> TOM_Collection => tom();
        internal override Type GetItemType() => typeof(T);
        internal override void TOM_Add(TOM.MetadataObject obj) => tom().Add((TT)obj);
        /// <summary>
        /// A TOM object of another type is reported as absent instead of failing the cast; IndexOf
        /// likewise gives -1.
        /// </summary>
        internal override bool TOM_Contains(TOM.MetadataObject obj) => obj is TT t && tom().Contains(t);
        internal override void TOM_Remove(TOM.MetadataObject obj) => tom().Remove((TT)obj);
        internal override void TOM_Clear() => tom().Clear();
        internal override TOM.MetadataObject TOM_Get(int index) => tom()[index];
        internal override int IndexOf(TOM.MetadataObject obj) => obj is TT t ? tom().IndexOf(t) : -1;
        internal override bool TOM_ContainsName(string name) => tom().ContainsName(name);
        internal override TOM.MetadataObject TOM_Get(string name) => tom()[name];
        internal override TOM.MetadataObject TOM_Find(string name) => tom().Find(name);
        internal override string GetNewName(string prefix = null) => tom().GetNewName(prefix);

        /// <summary>
        /// Count is the TOM collection's item count.
        /// </summary>
        public override int Count => tom().Count;
        /// <summary>
        /// The wrappers are copied into a list first, so items can be added or removed while
        /// iterating; TOM items without a wrapper of type T are left out.
        /// </summary>
        public override IEnumerator<T> GetEnumerator() => tom().Select(Handler.GetWrapperObject).OfType<T>().ToList().GetEnumerator();
    }
}
