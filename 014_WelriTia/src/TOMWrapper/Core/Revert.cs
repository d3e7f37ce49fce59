/*
 * Reverts changes made since the handler's change records began, using reflection for database
 * properties and a net-change aggregation for model objects. The net changes are recomputed from
 * handler.Changes on every call, with records that have no object left out. Reverting goes by
 * kind: an added object is removed, a deleted one is rebuilt from its JSON snapshot at its old
 * index, and a modified one gets each changed property set back to its before value in reverse
 * order. The writes sit between BeginUpdate and EndUpdate.
 */
using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.TOMWrapper.Undo
{
    /// <summary>A change of a property of the database (name, compatibility level).</summary>
    internal sealed class UndoDatabasePropertyAction : IUndoAction
    {
        private readonly Database database;
        private readonly string property;
        private readonly object oldValue, newValue;
        public UndoDatabasePropertyAction(Database database, string property, object oldValue, object newValue)
        { this.database = database; this.property = property; this.oldValue = oldValue; this.newValue = newValue; }
        public string ActionName => UndoPathPropertyChangedAction.GetActionNameFromProperty(property);
        public bool Consequent { get; set; }
        public string GetSummary() => ActionName;
        /// <summary>
        /// Sets the public Database property named by property through reflection; Undo writes the
        /// old value and Redo the new one.
        /// </summary>
        public void Undo() => typeof(Database).GetProperty(property).SetValue(database, oldValue);
        public void Redo() => typeof(Database).GetProperty(property).SetValue(database, newValue);
    }

    /// <summary>
    /// Takes objects back to their state at the last load or save: the net change of each object since
    /// then (from the handler's change records) is undone, as one undo step.
    /// </summary>
    public static class NetChangeRevert
    {
        private static NetChangeSet NetChanges(TabularModelHandler handler) =>
            NetChangeAggregator.Aggregate(handler.Changes.Where(r => r.Object != null).ToList());

        public static bool CanRevertObject(TabularObject obj) => NetChanges(obj.Handler).Find(obj) != null;

        /// <summary>
        /// &amp;&amp; binds tighter than ||: true when the aggregation has net changes, or when any
        /// record has no object.
        /// </summary>
        public static bool CanRevertDatabase(Database db) => db.Model.Handler.Changes.Count > 0 && NetChanges(db.Model.Handler).Changes.Count > 0
            || db.Model.Handler.Changes.Any(r => r.Object == null);

        public static void RevertDatabase(Database db)
        {
            var handler = db.Model.Handler;
            // Keeps only object-less records whose property maps to a Database property. For each
            // property it takes the OldValue of its first record, so Name changed A→B then B→C
            // reverts to A.
            var dbChanges = handler.Changes.Where(r => r.Object == null && DatabaseProperty.TryGetName(r.Property, out _))
                .GroupBy(r => r.Property).Select(g => (g.Key, g.First().OldValue)).ToList();
            handler.BeginUpdate(LocalizableStrings.OperationRevertObjects);
            try
            {
                // Reversed so later net changes are undone before earlier ones; no object is
                // singled out.
                foreach (var change in NetChanges(handler).Changes.Reverse()) Revert(change, null);
                foreach (var (key, old) in dbChanges)
                {
                    DatabaseProperty.TryGetName(key, out var name);
                    typeof(Database).GetProperty(name).SetValue(db, old);
                }
            }
            finally { handler.EndUpdate(); }
        }

        public static void RevertProperty(ITabularObject obj, string propertyName)
        {
            // Anything that is not a TabularObject is ignored.
            if (obj is not TabularObject to) return;
            var change = NetChanges(to.Handler).Find(to)?.FindProperty(propertyName);
            if (change == null) return;
            to.Handler.BeginUpdate(LocalizableStrings.OperationRevertProperty);
            try { SetProperty(to, change.Property, change.Before); }
            finally { to.Handler.EndUpdate(); }
        }

        public static void RevertProperties(IEnumerable<ITabularObject> objects, string propertyName)
        {
            // The sequence is copied first, and each object is reverted in its own update.
            foreach (var obj in objects.ToList()) RevertProperty(obj, propertyName);
        }

        /// <summary>Reverts each object; returns the failures (one per object that could not be reverted).</summary>
        public static List<Exception> RevertObjects(IEnumerable<ITabularObject> objects)
        {
            var failures = new List<Exception>();
            var list = objects.OfType<TabularObject>().ToList();
            if (list.Count == 0) return failures;
            var handler = list[0].Handler;
            // Computed once, before any revert, so changes made while reverting do not alter the
            // lookup for later objects.
            var net = NetChanges(handler);
            handler.BeginUpdate(LocalizableStrings.OperationRevertObjects);
            try
            {
                foreach (var obj in list)
                {
                    var change = net.Find(obj);
                    if (change == null) continue;
                    // One failure is recorded per object, and the remaining objects are still
                    // reverted.
                    try { Revert(change, obj); }
                    catch (Exception ex) { failures.Add(new InvalidOperationException(string.Format(LocalizableStrings.RevertPropertyFailed, TabularObjectHelper.GetName(obj), ex.Message), ex)); }
                }
            }
            finally { handler.EndUpdate(); }
            return failures;
        }

        public static bool CanRestore(TabularObject obj, out string reason)
        {
            reason = null;
            var change = NetChanges(obj.Handler).Find(obj);
            // Only objects whose net change is a deletion can be restored.
            if (change == null || change.Kind != NetChangeKind.Deleted) { reason = LocalizableStrings.ObjectAlreadyDeleted; return false; }
            var collection = change.SourceCollection;
            // The name check ignores case, so restoring "Sales" is refused while "sales" exists.
            if (collection is ITabularObjectCollection c && obj is TabularNamedObject n
                && c.Cast<TabularNamedObject>().Any(o => string.Equals(o.Name, n.Name, StringComparison.OrdinalIgnoreCase)))
            { reason = string.Format(LocalizableStrings.RestoreNameCollision, n.Name); return false; }
            return true;
        }

        /// <summary>
        /// Restoring is reverting; for a deleted object that rebuilds it from its snapshot.
        /// </summary>
        public static List<Exception> RestoreObjects(IEnumerable<TabularObject> objects) => RevertObjects(objects.Cast<ITabularObject>());

        private static void Revert(NetChange change, TabularObject requested)
        {
            switch (change.Kind)
            {
                case NetChangeKind.Added:
                    change.Object.Collection?.Remove(change.Object);
                    break;
                case NetChangeKind.Deleted:
                    var snapshot = change.Snapshot ?? throw new InvalidOperationException(LocalizableStrings.RestoreFailed);
                    var parent = snapshot.Collection.Parent;
                    // The snapshot's collection is used unless its parent was removed; a Model
                    // parent is always accepted.
                    var collection = parent.IsRemoved && parent is not Model ? null : snapshot.Collection;
                    if (collection == null) throw new InvalidOperationException(LocalizableStrings.RevertTargetDeleted);
                    var restored = TabularObjectHelper.Restore(collection, snapshot.TomType, snapshot.Json);
                    TabularObjectHelper.MoveTo(collection, restored, snapshot.Index);
                    break;
                default:
                    if (change.Object.IsRemoved) throw new InvalidOperationException(LocalizableStrings.RevertTargetDeleted);
                    // Properties are set back newest first, each to its before value.
                    foreach (var p in change.Properties.Reverse()) SetProperty(change.Object, p.Property, p.Before);
                    break;
            }
        }

        private static void SetProperty(TabularObject obj, string property, object value)
        {
            if (property == "Annotations")
            {
                // Annotation changes are stored as "name:value" and split at the first colon, so
                // "Owner:team:a" gives ("Owner","team:a"). With no colon the value is null.
                var (name, v) = Split(value as string);
                if (value == null) return;
                obj.SetAnnotation(name, v);
                return;
            }
            // Other properties are resolved by name on the object's runtime type and set through
            // the accessor.
            TabularPropertyAccessor.SetValue(obj, TabularPropertyAccessor.ResolveProperty(obj.GetType(), property), null, value);
        }

        private static (string, string) Split(string nameValue)
        {
            var i = nameValue?.IndexOf(':') ?? -1;
            return i < 0 ? (nameValue, null) : (nameValue.Substring(0, i), nameValue.Substring(i + 1));
        }
    }
}
