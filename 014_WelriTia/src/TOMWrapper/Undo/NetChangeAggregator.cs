using System;
using System.Collections.Generic;
using Microsoft.AnalysisServices.Tabular;

namespace WelriTia.TOMWrapper.Undo;

/// <summary>
/// Collapses a batch of raw change records into the net change per object. An add that is deleted
/// again inside the batch vanishes, and a repeated edit of one property is reduced to its first old
/// value and last new value.
/// </summary>
internal static class NetChangeAggregator {

    public static NetChangeSet Aggregate(IReadOnlyList<ModelChangeRecord> records) {
        if (records == null || records.Count == 0) return NetChangeSet.Empty;

        // Classification of which value changes are parent/child owner links.
        var composition = CompositionClassification.Classify(records);
        var homes = new ObjectHomes();

        var changes = new List<NetChange>();
        foreach (var acc in Accumulate(records, composition, homes)) {
            var change = acc.ToNetChange(composition, homes);
            if (change != null) changes.Add(change);
        }
        return new NetChangeSet(DropRecreatedCalculatedTableColumns(changes));
    }

    /// <summary>
    /// Drops a calculated-table column's deletion together with its re-addition into the same
    /// collection under the same name, since the two cancel each other out.
    /// </summary>
    private static List<NetChange> DropRecreatedCalculatedTableColumns(List<NetChange> changes) {
        // Created lazily so a batch without deleted calculated-table columns allocates nothing and
        // returns the list it was given.
        Dictionary<(ITabularObjectCollection, string), NetChange> deletedPlacements = null;
        foreach (var change in changes) {
            if (change.Kind == NetChangeKind.Deleted
                && IsPlacedCalculatedTableColumn(change, out var deletedName)) {
                var placements = deletedPlacements
                    ?? (deletedPlacements = new Dictionary<(ITabularObjectCollection, string), NetChange>());
                // Keyed by collection and name; a later deletion under the same key overwrites the
                // earlier one, so only one deletion is paired per placement.
                placements[(change.SourceCollection, deletedName)] = change;
            }
        }
        if (deletedPlacements == null) return changes;

        HashSet<NetChange> dropped = null;
        foreach (var change in changes) {
            if (change.Kind == NetChangeKind.Added
                && IsPlacedCalculatedTableColumn(change, out var addedName)
                && deletedPlacements.TryGetValue((change.SourceCollection, addedName), out var deleted)) {
                (dropped ??= new HashSet<NetChange>(ReferenceEqualityComparer.Instance)).Add(change);
                dropped.Add(deleted);
            }
        }
        if (dropped == null) return changes;

        // The filtered list keeps the original order of the remaining changes.
        return changes.FindAll(change => !dropped.Contains(change));
    }

    private static bool IsPlacedCalculatedTableColumn(NetChange change, out string name) {
        if (change.SourceCollection != null && change.Object is CalculatedTableColumn column) {
            name = column.MetadataObject.Name;
            return true;
        }
        name = null;
        return false;
    }

    private static List<ObjectAccumulator> Accumulate(
            IReadOnlyList<ModelChangeRecord> records,
            CompositionClassification composition,
            ObjectHomes homes) {
        var ordered = new List<ObjectAccumulator>();
        var byObject = new Dictionary<TabularObject, ObjectAccumulator>(ReferenceEqualityComparer.Instance);

        foreach (var record in records) {
            // Records of kind Other and records without an object carry nothing to net and are
            // skipped.
            if (record.Kind == ModelChangeKind.Other || record.Object == null) continue;

            var child = composition.ChildOf(record);
            // A record linking a parent to an owned child counts as that child's attachment or detachment.
            var subject = child ?? record.Object;
            // Accumulators are listed in the order each subject first appears, which fixes the
            // order of the resulting net changes.
            if (!byObject.TryGetValue(subject, out var acc)) {
                acc = new ObjectAccumulator(subject);
                byObject.Add(subject, acc);
                ordered.Add(acc);
            }

            if (child != null) {
                // A link record carries the child itself as its new value on attach and null on
                // detach, so reference equality tells the two apart.
                acc.RecordLifecycle(record.NewValue == child);
                continue;
            }

            switch (record.Kind) {
                case ModelChangeKind.Added:
                    acc.RecordLifecycle(true);
                    // The first collection seen is kept, so a later add or removal does not
                    // overwrite where the object was first placed.
                    acc.SourceCollection ??= record.Collection;
                    break;
                case ModelChangeKind.Removed:
                    acc.RecordLifecycle(false);
                    acc.SourceCollection ??= record.Collection;
                    // Records the home collection so property values referring to this object can
                    // still be resolved after it has been detached.
                    homes.RecordRemoval(subject, record.Collection);
                    // Only the final removal's pre-state is a delete restoration point.
                    acc.RemovalSnapshot = record.Snapshot;
                    break;
                case ModelChangeKind.PropertyChanged:
                    if (record.Property != null) acc.RecordPropertyChange(record.Property, record.OldValue, record.NewValue);
                    break;
            }
        }
        return ordered;
    }

    private sealed class ObjectAccumulator {
        public ObjectAccumulator(TabularObject obj) => Object = obj;

        public TabularObject Object { get; }
        public ITabularObjectCollection SourceCollection { get; set; }
        public ObjectSnapshot RemovalSnapshot { get; set; }

        private bool? firstAdded;
        private bool? lastAdded;
        // Net per property: the FIRST old value and the LAST new value.
        private readonly List<string> propertyOrder = new();
        private readonly Dictionary<string, (object Old, object New)> properties = new(StringComparer.Ordinal);

        public void RecordLifecycle(bool added) {
            // Only the first lifecycle event is kept here; together with the last one this decides
            // whether an add and a delete cancel out.
            firstAdded ??= added;
            lastAdded = added;
        }

        public void RecordPropertyChange(string property, object oldValue, object newValue) {
            if (properties.TryGetValue(property, out var seen)) {
                // A later edit keeps the first recorded old value and replaces only the new value,
                // so A→B then B→C nets to A→C, and A→B then B→A nets to nothing.
                properties[property] = (seen.Old, newValue);
                return;
            }
            // Remembers first-touch order so the net property list comes out in the order the
            // properties were first edited.
            propertyOrder.Add(property);
            properties[property] = (oldValue, newValue);
        }

        /// <summary>Null when the object nets to no change (added then removed, or edits netting out).</summary>
        public NetChange ToNetChange(CompositionClassification composition, ObjectHomes homes) {
            // Computed before the lifecycle check because a removed-then-added object still
            // reports its property delta.
            var changes = NetPropertyChanges(homes);

            // Lifecycle cancels or dominates a bare property delta.
            if (firstAdded != null && lastAdded != null && firstAdded != lastAdded) {
                // Added then removed within the batch nets to nothing; removed then added again
                // leaves only the property delta.
                if (firstAdded.Value) return null;
            }
            else if (lastAdded != null) {
                var attached = lastAdded.Value;
                // An attached child looks up its creating owner and a detached child its former
                // owner; either is null when no owner link was recorded.
                var owner = attached ? composition.AttachedAs(Object) : composition.DetachedFrom(Object);
                return new NetChange(Object,
                    attached ? NetChangeKind.Added : NetChangeKind.Deleted,
                    changes, SourceCollection, owner?.Parent, owner?.Property,
                    attached ? null : RemovalSnapshot);
            }
            if (changes.Count == 0) return null;

            foreach (var change in changes) {
                // Any net change to Name, compared case-insensitively, classifies the whole change
                // as a rename even when other properties changed too.
                if (change.Property.Equals("Name", StringComparison.OrdinalIgnoreCase)) {
                    return new NetChange(Object, NetChangeKind.NameChanged, changes, null, null, null, null);
                }
            }
            return new NetChange(Object, NetChangeKind.PropertiesChanged, changes, null, null, null, null);
        }

        /// <summary>
        /// Effective property delta: the properties whose first old value and last new value differ.
        /// </summary>
        private IReadOnlyList<NetPropertyChange> NetPropertyChanges(ObjectHomes homes) {
            List<NetPropertyChange> net = null;
            foreach (var property in propertyOrder) {
                var (old, current) = properties[property];
                // Equality is judged with the home resolver so references to objects removed in
                // this batch still compare by their former collection.
                if (NetChangeValue.AreEqual(old, current, homes.Resolve)) continue;
                (net ??= new List<NetPropertyChange>()).Add(new NetPropertyChange(property, old, current));
            }
            return net ?? (IReadOnlyList<NetPropertyChange>)Array.Empty<NetPropertyChange>();
        }
    }

    /// <summary>
    /// Home collections of objects whose <c>Collection</c> is already detached, learned from their
    /// removals in this batch.
    /// </summary>
    private sealed class ObjectHomes {
        private readonly Dictionary<TabularObject, ITabularObjectCollection> removedFrom = new(ReferenceEqualityComparer.Instance);

        public void RecordRemoval(TabularObject obj, ITabularObjectCollection collection) {
            // A removal without a collection is ignored, and a later removal of the same object
            // replaces the earlier home.
            if (collection != null) removedFrom[obj] = collection;
        }

        public ITabularObjectCollection Resolve(TabularObject obj) =>
            obj.Collection ?? (removedFrom.TryGetValue(obj, out var collection) ? collection : null);
    }

    /// <summary>
    /// Classifies property changes whose new or old value is an owned sub-object (with the other side
    /// empty) as parent/child owner links.
    /// </summary>
    private sealed class CompositionClassification {
        private readonly Dictionary<ModelChangeRecord, TabularObject> parentRows = new();
        /// <summary>Child → the owner it is attached to in this batch.</summary>
        private readonly Dictionary<TabularObject, Owner> created = new(ReferenceEqualityComparer.Instance);
        /// <summary>Child → the owner it was detached from in this batch.</summary>
        private readonly Dictionary<TabularObject, Owner> deleted = new(ReferenceEqualityComparer.Instance);

        public sealed class Owner {
            public Owner(TabularObject parent, string property) {
                Parent = parent;
                Property = property;
            }

            public TabularObject Parent { get; }
            public string Property { get; }
        }

        private static readonly CompositionClassification None = new();

        public static CompositionClassification Classify(IReadOnlyList<ModelChangeRecord> records) {
            CompositionClassification result = null;
            foreach (var record in records) {
                if (record.Kind != ModelChangeKind.PropertyChanged
                    || record.Object == null || record.Property == null) continue;
                // Only a change from null to an owned sub-object counts as an attach, and only the
                // reverse as a detach; swapping one sub-object for another is treated as an
                // ordinary property change.
                bool attach = IsOwnedChild(record.NewValue) && record.OldValue == null;
                bool detach = IsOwnedChild(record.OldValue) && record.NewValue == null;
                if (!attach && !detach) continue;
                result ??= new CompositionClassification();
                var child = (TabularObject)(attach ? record.NewValue : record.OldValue);
                result.parentRows[record] = child;
                (attach ? result.created : result.deleted)[child] = new Owner(record.Object, record.Property);
            }
            // Batches without owner links share one empty instance rather than allocating a new
            // one.
            return result ?? None;
        }

        public TabularObject ChildOf(ModelChangeRecord record) =>
            parentRows.TryGetValue(record, out var child) ? child : null;

        /// <summary>The owner a created child is attached to in this batch, if any.</summary>
        public Owner AttachedAs(TabularObject child) =>
            created.TryGetValue(child, out var owner) ? owner : null;

        /// <summary>The owner a deleted child was detached from in this batch, if any.</summary>
        public Owner DetachedFrom(TabularObject child) =>
            deleted.TryGetValue(child, out var owner) ? owner : null;

        private static bool IsOwnedChild(object value) => OwnedSubObject.Is(value);
    }
}
