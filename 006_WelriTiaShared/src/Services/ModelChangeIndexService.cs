using System;
using System.Collections.Generic;
using WelriTia.Shared.ModelDiff;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;
using WelriTia.TOMWrapper.Undo;

namespace WelriTia.Shared.Services;

/// <summary>
/// Implements the cached change index over the model's Undo stack. The index is read directly from
/// Undo.GetNetChangesSinceCheckpoint rather than walking the model tree. Rebuilds are
/// triggered by undo state changes, model updates, save, and revert.
/// </summary>
sealed class ModelChangeIndexService : IModelChangeIndexService
{
    readonly IModelManagerService modelManager;
    readonly IUiService uiService;
    ITabularModelHandler attachedHandler;
    /// <summary>
    /// True from posting a Rebuild until it runs, so a burst of events produces one rebuild and one
    /// Changed.
    /// </summary>
    bool notifyQueued;
    /// <summary>
    /// A reentrant EnsureFresh during a rebuild returns the previous index instead of starting a
    /// second rebuild.
    /// </summary>
    bool rebuildInProgress;
    int indexVersion;
    /// <summary>
    /// -1 means nothing has been built for the attached handler, so the next EnsureFresh rebuilds.
    /// </summary>
    int lastSeenChangeVersion = -1;
    /// <summary>
    /// The Empty* defaults are shared static instances that EnsureFresh tests by reference. They
    /// must never be mutated.
    /// </summary>
    HashSet<ITabularObject> changedObjects = EmptyObjects;
    Dictionary<ITabularObject, Diff> changeKinds = EmptyKinds;
    Dictionary<ITabularObject, HashSet<string>> changedProperties = EmptyProperties;
    HashSet<ITabularObject> deletedObjects = EmptyObjects;
    HashSet<ITabularObject> sessionDeletedObjects = EmptyObjects;
    Dictionary<ITabularObject, ITabularObject> formerParents = EmptyParents;

    public event EventHandler Changed;

    public ModelChangeIndexService(IModelManagerService modelManagerService, IUiService uiService)
    {
        modelManager = modelManagerService;
        this.uiService = uiService;

        modelManager.ModelLoaded += (s, e) => Attach();
        modelManager.ModelUnloaded += (s, e) => Detach();
        modelManager.UpdateComplete += (s, e) => QueueRebuild();
        modelManager.ModelSaved += (s, e) => QueueRebuild();
        modelManager.ModelReverted += (s, e) => QueueRebuild();

        // Covers a model that was loaded before this service existed, since ModelLoaded will not
        // fire for it.
        if (modelManager.IsModelLoaded)
        {
            Attach();
        }
    }

    public int Version
    {
        get
        {
            EnsureFresh();
            return indexVersion;
        }
    }

    public bool HasChanges
    {
        get
        {
            EnsureFresh();
            return changedObjects.Count > 0;
        }
    }

    public IReadOnlyCollection<ITabularObject> ChangedObjects
    {
        get
        {
            EnsureFresh();
            return changedObjects;
        }
    }

    public bool IsChanged(ITabularObject obj)
    {
        if (obj is null)
        {
            return false;
        }

        EnsureFresh();
        return changedObjects.Contains(obj);
    }

    public Diff ChangeKindOf(ITabularObject obj)
    {
        if (obj is null)
        {
            return Diff.None;
        }

        EnsureFresh();
        return changeKinds.TryGetValue(obj, out var kind) ? kind : Diff.None;
    }

    public IReadOnlyCollection<ITabularObject> DeletedObjects
    {
        get
        {
            EnsureFresh();
            return deletedObjects;
        }
    }

    public IReadOnlyCollection<ITabularObject> SessionDeletedObjects
    {
        get
        {
            EnsureFresh();
            return sessionDeletedObjects;
        }
    }

    public ITabularObject FormerParentOf(ITabularObject deleted)
    {
        if (deleted is null)
        {
            return null;
        }

        EnsureFresh();
        return formerParents.TryGetValue(deleted, out var parent) ? parent : null;
    }

    public bool IsPropertyChanged(ITabularObject obj, string propertyName)
    {
        if (obj is null || propertyName is null)
        {
            return false;
        }

        EnsureFresh();
        return changedProperties.TryGetValue(obj, out var properties) && properties.Contains(propertyName);
    }

    /// <summary>
    /// Re-derives the cached index when the attached model's undo stack changed since it was last built. Nothing is
    /// rebuilt while an undo batch is open; the QueueRebuild at the final batch end rebuilds fresh.
    /// </summary>
    void EnsureFresh()
    {
        var handler = attachedHandler;
        if (handler is null)
        {
            // Resets and bumps the version only while a built index is still held, so repeated
            // reads while detached keep Version stable.
            if (!ReferenceEquals(changedObjects, EmptyObjects) || !ReferenceEquals(changeKinds, EmptyKinds) || !ReferenceEquals(changedProperties, EmptyProperties))
            {
                changedObjects = EmptyObjects;
                changeKinds = EmptyKinds;
                changedProperties = EmptyProperties;
                deletedObjects = EmptyObjects;
                sessionDeletedObjects = EmptyObjects;
                formerParents = EmptyParents;
                indexVersion++;
            }

            // Ensures the next attached handler rebuilds even if its ChangeVersion matches the old
            // value.
            lastSeenChangeVersion = -1;
            return;
        }

        var undoManager = handler.UndoManager;
        if (undoManager.BatchDepth > 0)
        {
            return;
        }

        var currentVersion = undoManager.ChangeVersion;
        if (currentVersion == lastSeenChangeVersion || rebuildInProgress)
        {
            return;
        }

        rebuildInProgress = true;
        try
        {
            // Keyed by reference so that distinct objects are never merged, whatever Equals they
            // define.
            var changed = new HashSet<ITabularObject>(ReferenceEqualityComparer.Instance);
            var kinds = new Dictionary<ITabularObject, Diff>(ReferenceEqualityComparer.Instance);
            var properties = new Dictionary<ITabularObject, HashSet<string>>(ReferenceEqualityComparer.Instance);
            var deleted = new HashSet<ITabularObject>(ReferenceEqualityComparer.Instance);
            var formerParentMap = new Dictionary<ITabularObject, ITabularObject>(ReferenceEqualityComparer.Instance);

            // The net change map carries one entry per object that differs from its checkpoint state.
            foreach (var netChange in undoManager.GetNetChangesSinceCheckpoint())
            {
                if (netChange.Object is null)
                {
                    continue;
                }

                changed.Add(netChange.Object);
                // Every other kind, including PropertiesChanged, counts as Modified. The object's
                // own entry overwrites a Modified kind that an earlier composition child gave it.
                kinds[netChange.Object] = netChange.Kind switch
                {
                    NetChangeKind.Added => Diff.Added,
                    NetChangeKind.Deleted => Diff.Deleted,
                    _ => Diff.Modified,
                };

                // Record the deleted object's former parent so the deleted item can be rendered under it.
                if (netChange.Kind == NetChangeKind.Deleted && !netChange.IsCompositionChild &&
                    netChange.SourceCollection?.Parent is TabularObject formerParent)
                {
                    deleted.Add(netChange.Object);
                    formerParentMap[netChange.Object] = formerParent;
                }

                // A composition child marks its parent changed and attributes the composition property to it.
                if (netChange.IsCompositionChild)
                {
                    changed.Add(netChange.CompositionParent);
                    // TryAdd keeps an Added or Deleted kind already recorded for the parent.
                    kinds.TryAdd(netChange.CompositionParent, Diff.Modified);
                    NamesFor(properties, netChange.CompositionParent).Add(netChange.CompositionParentProperty);
                }

                if (netChange.Kind is NetChangeKind.NameChanged or NetChangeKind.PropertiesChanged)
                {
                    var names = NamesFor(properties, netChange.Object);
                    foreach (var property in netChange.Properties)
                    {
                        names.Add(property.Property);
                        var index = property.Property.IndexOf('[');
                        if (index > 0)
                        {
                            // Indexed property ("x[y]") also matches lookups by its base name ("x").
                            names.Add(property.Property[..index]);
                        }
                        else if (DatabaseProperty.TryGetName(property.Property, out _))
                        {
                            // Database-level property also matches lookups by the "Database" property name.
                            names.Add("Database");
                        }
                    }
                }
            }

            // Session-deleted objects are recorded together with their nearest surviving parent.
            var sessionDeletedObjects = new HashSet<ITabularObject>(ReferenceEqualityComparer.Instance);
            foreach (var sessionDeletion in undoManager.GetSessionDeletions())
            {
                // Session deletions without a TabularObject parent are skipped entirely.
                if (sessionDeletion.SourceCollection?.Parent is not TabularObject sessionFormerParent)
                {
                    continue;
                }

                sessionDeletedObjects.Add(sessionDeletion.Object);
                // A former parent already taken from the net change map wins over this one.
                formerParentMap.TryAdd(sessionDeletion.Object, sessionFormerParent);
            }

            // This makes SessionDeletedObjects always a superset of DeletedObjects.
            sessionDeletedObjects.UnionWith(deleted);

            // Publish the rebuilt index. The version advances only after all fields have been assigned.
            changedObjects = changed;
            changeKinds = kinds;
            changedProperties = properties;
            this.deletedObjects = deleted;
            this.sessionDeletedObjects = sessionDeletedObjects;
            formerParents = formerParentMap;
            lastSeenChangeVersion = currentVersion;
            indexVersion++;
        }
        finally
        {
            // If the rebuild throws, the previous index and lastSeenChangeVersion remain, so the
            // next read retries.
            rebuildInProgress = false;
        }
    }

    static readonly HashSet<ITabularObject> EmptyObjects = new();
    static readonly Dictionary<ITabularObject, HashSet<string>> EmptyProperties = new();
    static readonly Dictionary<ITabularObject, ITabularObject> EmptyParents = new();
    static readonly Dictionary<ITabularObject, Diff> EmptyKinds = new();

    static HashSet<string> NamesFor(Dictionary<ITabularObject, HashSet<string>> properties, ITabularObject obj)
    {
        if (!properties.TryGetValue(obj, out var names))
        {
            // Property names are matched case-sensitively.
            properties[obj] = names = new HashSet<string>(StringComparer.Ordinal);
        }

        return names;
    }

    void Attach()
    {
        // Unsubscribing the old handler first stops a previous model from queuing rebuilds and
        // avoids double subscription when the same handler is attached again.
        if (attachedHandler is not null)
        {
            DetachUndoManager(attachedHandler);
        }

        attachedHandler = modelManager.ModelHandler;

        // The cache may hold a previous model's index, so force a rebuild for the newly attached model.
        lastSeenChangeVersion = -1;

        if (attachedHandler is not null)
        {
            AttachUndoManager(attachedHandler);
        }

        // Queued even without undo activity, so listeners get Changed for the new model.
        QueueRebuild();
    }

    void Detach()
    {
        if (attachedHandler is not null)
        {
            DetachUndoManager(attachedHandler);
        }

        attachedHandler = null;
        QueueRebuild();
    }

    void AttachUndoManager(ITabularModelHandler handler)
    {
        handler.UndoManager.UndoActionAdded += UndoManager_UndoActionAdded;
        handler.UndoManager.UndoBatchEnded += UndoManager_UndoBatchEnded;
        handler.UndoManager.UndoStateChanged += UndoManager_UndoStateChanged;
    }

    void DetachUndoManager(ITabularModelHandler handler)
    {
        handler.UndoManager.UndoActionAdded -= UndoManager_UndoActionAdded;
        handler.UndoManager.UndoBatchEnded -= UndoManager_UndoBatchEnded;
        handler.UndoManager.UndoStateChanged -= UndoManager_UndoStateChanged;
    }

    void UndoManager_UndoActionAdded(object sender, UndoActionEventArgs e)
    {
        // Actions added inside a batch are flushed by the batch-end edges; only the final batch-end edge below rebuilds.
        if (e.InsideBatch)
        {
            return;
        }

        QueueRebuild();
    }

    void UndoManager_UndoBatchEnded(object sender, UndoBatchEventArgs e)
    {
        // Only the final batch end publishes the batch's net changes.
        if (!e.FinalBatch)
        {
            return;
        }

        QueueRebuild();
    }

    void UndoManager_UndoStateChanged(object sender, EventArgs e)
    {
        QueueRebuild();
    }

    void QueueRebuild()
    {
        if (notifyQueued)
        {
            return;
        }

        notifyQueued = true;
        // Rebuild runs later through the UI service, not inside the event that triggered it.
        if (!uiService.Post(Rebuild))
        {
            // A refused post must not wedge the queued flag, otherwise no later rebuild would ever be queued.
            notifyQueued = false;
        }
    }

    void Rebuild()
    {
        // Cleared before rebuilding, so events raised during EnsureFresh or a Changed handler can
        // queue another pass.
        notifyQueued = false;
        EnsureFresh();
        // Raised after every posted rebuild, even when the index did not change.
        RaiseChanged();
    }

    void RaiseChanged()
    {
        Changed?.Invoke(this, EventArgs.Empty);
    }
}
