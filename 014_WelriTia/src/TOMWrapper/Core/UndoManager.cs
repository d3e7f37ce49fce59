/*
 * UndoManager keeps two stacks of steps. Add pushes a step, or collects actions into the open
 * batch, which EndBatch turns into one step. Undo and Redo move a step from one stack to the
 * other, running it with UndoInProgress set so that changes made by the replay are not recorded
 * again. The action classes keep object paths and TOM JSON rather than object references, and
 * resolve them against the model on each replay, so they still work after an earlier undo has
 * recreated an object. TabularPropertyAccessor, ObjectSnapshot and NetChangeSet support property
 * replay, captured removals and net-change queries.
 */
using System.Reflection;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.TOMWrapper.Undo
{
    /// <summary>
    /// One reversible change; Undo and Redo must each leave the model as the other found it,
    /// because steps move back and forth between the two stacks.
    /// </summary>
    public interface IUndoAction
    {
        string ActionName { get; }
        string GetSummary();
        void Undo();
        void Redo();
        bool Consequent { get; set; }
    }

    /// <summary>How an update's undo step joins the steps around it (callers pass it with the step's name).</summary>
    public enum UndoGroup { None, NoGrouping, Script }

    /// <summary>The actions of one BeginUpdate/EndUpdate: undone and redone together.</summary>
    public sealed class UndoBatchStep : IUndoAction
    {
        /// <summary>
        /// Actions are kept in the order they were added, and the batch is undone and redone as one
        /// step.
        /// </summary>
        internal readonly List<IUndoAction> Actions = new List<IUndoAction>();
        public UndoBatchStep(string name) { ActionName = name; }
        public string ActionName { get; }
        public bool Consequent { get; set; }
        public int Count => Actions.Count;
        public string GetSummary() => ActionName;
        /// <summary>
        /// Actions are undone last-first, so a later change that builds on an earlier one, such as
        /// renaming an object that was just added, is taken back before the earlier change.
        /// </summary>
        public void Undo() { for (int i = Actions.Count - 1; i >= 0; i--) Actions[i].Undo(); }
        public void Redo() { foreach (var a in Actions) a.Redo(); }
    }

    /// <summary>The handler's undo and redo stacks; the actions of a batch form one step.</summary>
    public sealed partial class UndoManager
    {
        private readonly TabularModelHandler handler;
        private readonly Stack<IUndoAction> undoStack = new Stack<IUndoAction>();
        private readonly Stack<IUndoAction> redoStack = new Stack<IUndoAction>();
        private UndoBatchStep batch;

        internal UndoManager(TabularModelHandler handler) { this.handler = handler; }

        public bool UndoInProgress { get; private set; }
        public int BatchDepth { get; private set; }
        public bool CanUndo => undoStack.Count > 0;
        public bool CanRedo => redoStack.Count > 0;
        public int UndoSize => undoStack.Count;
        public int RedoSize => redoStack.Count;
        public IEnumerable<IUndoAction> UndoActions => undoStack;
        /// <summary>The name of the step that Undo (Redo) would take back (do again), or null if there is none.</summary>
        public string UndoText => CanUndo ? undoStack.Peek().ActionName : null;
        public string RedoText => CanRedo ? redoStack.Peek().ActionName : null;

        public event EventHandler UndoStateChanged;
        internal event EventHandler<UndoActionEventArgs> UndoActionAdded;
        internal event EventHandler<UndoBatchEventArgs> UndoBatchEnded;

        /// <summary>
        /// Outside a batch, each action becomes its own step and empties the redo stack, because a
        /// new edit makes the steps that were undone no longer apply; inside a batch it only joins
        /// the batch.
        /// </summary>
        public void Add(IUndoAction action)
        {
            // Replaying an action calls the same setters that record changes; without this guard
            // an undo would push new steps and wipe the redo stack.
            if (UndoInProgress) return;
            if (batch != null) batch.Actions.Add(action);
            else { undoStack.Push(action); redoStack.Clear(); UndoStateChanged?.Invoke(this, EventArgs.Empty); }
            // This event fires for batched actions too, and tells handlers whether the action went
            // into a batch.
            UndoActionAdded?.Invoke(this, new UndoActionEventArgs(handler, action, batch != null));
        }

        public void BeginBatch(string name)
        {
            // Only the outermost BeginBatch creates the step and names it. For example,
            // BeginBatch("A"), BeginBatch("B"), EndBatch(), EndBatch() gives one step named "A".
            if (BatchDepth++ == 0) batch = new UndoBatchStep(name);
        }

        /// <summary>
        /// The cascade and group arguments are accepted but have no effect on batching.
        /// </summary>
        public void BeginBatch(string name, bool cascade, UndoGroup group) => BeginBatch(name);
        public void BeginBatch(string name, bool cascade) => BeginBatch(name);

        /// <summary>Closes a batch; the outermost one becomes one undo step, or is undone on rollback.</summary>
        public void EndBatch(bool rollback = false)
        {
            // An EndBatch without a matching BeginBatch does nothing.
            if (BatchDepth == 0) return;
            // Inner EndBatch calls only lower the depth; their rollback argument is ignored, so
            // only the outermost call can roll back.
            if (--BatchDepth > 0) return;
            var done = batch;
            // The batch is detached before any rollback or event, so the event handlers see no
            // open batch.
            batch = null;
            // A rollback undoes the collected actions in reverse order and records nothing, so the
            // redo stack is left as it was.
            if (rollback) Run(done.Undo);
            else if (done.Count > 0) { undoStack.Push(done); redoStack.Clear(); }
            // Both events fire even for a rollback or an empty batch, which adds no step.
            UndoBatchEnded?.Invoke(this, new UndoBatchEventArgs(true));
            UndoStateChanged?.Invoke(this, EventArgs.Empty);
        }

        public void Undo()
        {
            if (!CanUndo) return;
            // The step is popped before it runs and pushed onto the other stack only after it
            // finishes.
            var action = undoStack.Pop();
            Run(action.Undo);
            redoStack.Push(action);
            UndoStateChanged?.Invoke(this, EventArgs.Empty);
        }

        public void Redo()
        {
            if (!CanRedo) return;
            var action = redoStack.Pop();
            Run(action.Redo);
            undoStack.Push(action);
            UndoStateChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The flag is reset in finally, so an action that throws does not leave Add ignoring every
        /// later change.
        /// </summary>
        private void Run(Action action)
        {
            UndoInProgress = true;
            try { action(); }
            finally { UndoInProgress = false; }
        }

        /// <summary>
        /// Clear empties only the two stacks; an open batch and the handler's recorded changes are
        /// kept.
        /// </summary>
        public void Clear() { undoStack.Clear(); redoStack.Clear(); UndoStateChanged?.Invoke(this, EventArgs.Empty); }

        /// <summary>The objects deleted since the last load or save and not restored, each with the collection it left.</summary>
        internal IReadOnlyList<NetChange> ComputeSessionDeletions() =>
            NetChangeAggregator.Aggregate(handler.Changes.Where(r => r.Object != null).ToList()).Changes.Where(c => c.Kind == NetChangeKind.Deleted).ToList();
        /// <summary>
        /// The result is recomputed from the handler's change records on each call, keeping only
        /// the objects whose net change is a deletion.
        /// </summary>
        internal IReadOnlyList<NetChange> GetSessionDeletions() => ComputeSessionDeletions();
    }

    /// <summary>An object added to or removed from a collection; replayed by object path, through its TOM JSON.</summary>
    internal sealed class UndoAddRemoveAction : IUndoAction
    {
        private readonly Model model;
        /// <summary>
        /// The paths are resolved again on each replay, so the action reaches whatever object
        /// stands at that path at that moment.
        /// </summary>
        private readonly string parentPath, collectionName, objectPath, json;
        private readonly Type tomType;
        private readonly UndoAddRemoveActionType type;
        /// <summary>
        /// The index is -1 without a snapshot; then a re-added object stays where Restore places
        /// it.
        /// </summary>
        private readonly int index;

        public UndoAddRemoveAction(ITabularObjectCollection collection, TabularObject obj, UndoAddRemoveActionType type, ObjectSnapshot snapshot = null)
        {
            model = obj.Handler.Model;
            this.type = type;
            parentPath = TabularObjectHelper.GetObjectPath(collection.Parent);
            collectionName = collection.CollectionName;
            objectPath = TabularObjectHelper.GetObjectPath(obj);
            tomType = obj.MetadataObject.GetType();
            // A snapshot taken before removal supplies the JSON; otherwise the object is
            // serialized as it is now.
            json = snapshot?.Json ?? TOM.JsonSerializer.SerializeObject(obj.MetadataObject, TabularObject.RenewMetadataOptions);
            index = snapshot?.Index ?? -1;
            ActionName = (type == UndoAddRemoveActionType.Add ? "Add " : "Delete ") + TabularObjectHelper.GetTypeName(obj.GetType());
        }

        public string ActionName { get; }
        public bool Consequent { get; set; }
        public string GetSummary() => ActionName;
        /// <summary>
        /// An Add is undone by removing the object again, and a Delete by restoring it from its
        /// JSON.
        /// </summary>
        public void Undo() { if (type == UndoAddRemoveActionType.Add) RemoveAgain(); else AddAgain(); }
        public void Redo() { if (type == UndoAddRemoveActionType.Add) AddAgain(); else RemoveAgain(); }

        private void RemoveAgain()
        {
            var obj = TabularObjectHelper.ResolveObject(model, objectPath);
            // When the path no longer resolves, nothing is removed.
            obj?.Collection?.Remove(obj);
        }

        private void AddAgain()
        {
            var parent = TabularObjectHelper.ResolveObject(model, parentPath);
            var collection = parent == null ? null : TabularObjectHelper.GetCollection(parent, collectionName);
            // When the parent or its collection cannot be found, nothing is restored.
            if (collection == null) return;
            var obj = TabularObjectHelper.Restore(collection, tomType, json);
            // MoveTo puts the restored object back at its recorded position in the collection.
            if (index >= 0) TabularObjectHelper.MoveTo(collection, obj, index);
        }
    }

    /// <summary>An annotation set, changed or removed.</summary>
    internal sealed class UndoAnnotationAction : IUndoAction
    {
        private readonly Model model;
        private readonly string path, name, value, oldValue;

        public UndoAnnotationAction(TabularObject obj, string name, string value, string oldValue = null)
        {
            model = obj.Handler.Model; path = TabularObjectHelper.GetObjectPath(obj);
            this.name = name; this.value = value; this.oldValue = oldValue;
        }

        public string ActionName => "Set Annotation";
        public bool Consequent { get; set; }
        public string GetSummary() => ActionName + " '" + name + "'";
        /// <summary>
        /// The object is looked up by its path; when it is gone, undo and redo do nothing.
        /// </summary>
        public void Undo() => TabularObjectHelper.ResolveObject(model, path)?.SetAnnotation(name, oldValue, false);
        public void Redo() => TabularObjectHelper.ResolveObject(model, path)?.SetAnnotation(name, value, false);
    }

    /// <summary>An extended property set, changed or removed.</summary>
    internal sealed class UndoExtendedPropertyAction : IUndoAction
    {
        private readonly Model model;
        private readonly string path, name, value, oldValue;
        private readonly ExtendedPropertyType type;

        public UndoExtendedPropertyAction(TabularObject obj, string name, string value, string oldValue, ExtendedPropertyType type)
        {
            model = obj.Handler.Model; path = TabularObjectHelper.GetObjectPath(obj);
            this.name = name; this.value = value; this.oldValue = oldValue; this.type = type;
        }

        public string ActionName => "Set Extended Property";
        public bool Consequent { get; set; }
        public string GetSummary() => ActionName + " '" + name + "'";
        public void Undo() => Apply(oldValue);
        public void Redo() => Apply(value);

        private void Apply(string v)
        {
            // Nothing happens when the path does not resolve or the object cannot hold extended
            // properties.
            if (TabularObjectHelper.ResolveObject(model, path) is not IExtendedPropertyObject obj) return;
            if (v == null) obj.RemoveExtendedProperty(name, false);
            else
            {
                // An existing property of another type is removed first, then set with the
                // recorded value and type; a null value only removes the property.
                if (obj.GetExtendedProperty(name) != null && obj.GetExtendedPropertyType(name) != type) obj.RemoveExtendedProperty(name, false);
                obj.SetExtendedProperty(name, v, type, false);
            }
        }
    }

    /// <summary>Reads and writes wrapper properties by name (for undo, redo and revert).</summary>
    internal static class TabularPropertyAccessor
    {
        /// <summary>
        /// Public and non-public instance properties are searched. When a derived type redeclares a
        /// name, the one declared on the type itself comes first; when no property has the name, an
        /// ArgumentException is thrown.
        /// </summary>
        public static PropertyInfo ResolveProperty(Type type, string propertyName) =>
            type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(p => p.Name == propertyName).OrderBy(p => p.DeclaringType == type ? 0 : 1).FirstOrDefault()
            ?? throw new ArgumentException($"{type.Name} has no property '{propertyName}'.", nameof(propertyName));

        public static object GetValue(TabularObject obj, PropertyInfo property, string index)
        {
            var value = property.GetValue(obj);
            // With an index, the property's value is an object with a string indexer, such as a
            // TranslationIndexer, and its this[string] is read with that key.
            return index == null ? value : value.GetType().GetProperty("Item", new[] { typeof(string) }).GetValue(value, new object[] { index });
        }

        public static void SetValue(TabularObject obj, PropertyInfo property, string index, object value)
        {
            if (index == null) { property.SetValue(obj, value); return; }
            var indexer = property.GetValue(obj);
            // The indexer object is fetched and then written through its this[string], so the
            // property itself is never reassigned.
            indexer.GetType().GetProperty("Item", new[] { typeof(string) }).SetValue(indexer, value, new object[] { index });
        }
    }

    /// <summary>What a removed object looked like: its collection, position and TOM JSON.</summary>
    internal sealed class ObjectSnapshot
    {
        public ObjectSnapshot(TabularObject obj, ITabularObjectCollection collection, int index)
        {
            Object = obj;
            Collection = collection;
            Index = index;
            TomType = obj.MetadataObject.GetType();
            // The JSON is taken when the snapshot is made, so it keeps the object's state from
            // before it was removed.
            Json = TOM.JsonSerializer.SerializeObject(obj.MetadataObject, TabularObject.RenewMetadataOptions);
        }

        public TabularObject Object { get; }
        public ITabularObjectCollection Collection { get; }
        public int Index { get; }
        public Type TomType { get; }
        public string Json { get; }
    }

    /// <summary>The net changes of a capture, one per object.</summary>
    internal sealed class NetChangeSet : IEnumerable<NetChange>
    {
        /// <summary>
        /// One shared empty set, for captures with no changes.
        /// </summary>
        public static readonly NetChangeSet Empty = new NetChangeSet(new List<NetChange>());
        public NetChangeSet(IReadOnlyList<NetChange> changes) { Changes = changes; }
        public IReadOnlyList<NetChange> Changes { get; }
        /// <summary>
        /// Matches by reference, and returns null when the object has no net change.
        /// </summary>
        public NetChange Find(TabularObject obj) => Changes.FirstOrDefault(c => ReferenceEquals(c.Object, obj));
        public IEnumerator<NetChange> GetEnumerator() => Changes.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
