using System;
using System.ComponentModel;
using System.Linq;
using WelriTia.Shared.Localization;
using WelriTia.TOMWrapper;
using WelriTia.TOMWrapper.Undo;

namespace WelriTia.Shared.Interaction;

/// <summary>
/// A lightweight UI node representing an object that was deleted during the current session
/// and can still be restored via the <see cref="NetChangeRevert"/> action.
/// </summary>
public sealed class DeletedObject : ITabularNamedObject
{
    private readonly TabularObject wrapper;

    /// <summary>
    /// Both arguments are required. The parent supplies the model, and DeletedObjectExtensions
    /// passes the container the deletion belongs to.
    /// </summary>
    internal DeletedObject(TabularObject wrapper, ITabularNamedObject parent)
    {
        this.wrapper = wrapper ?? throw new ArgumentNullException(nameof(wrapper));
        Parent = parent ?? throw new ArgumentNullException(nameof(parent));
    }

    /// <summary>
    /// The deleted object itself.
    /// </summary>
    internal TabularObject Wrapper => wrapper;

    /// <summary>
    /// Objects without a name show their type name instead.
    /// </summary>
    public string Name => (wrapper as TabularNamedObject)?.Name ?? TabularObjectHelper.GetTypeName(wrapper);

    public ObjectType ObjectType => wrapper.ObjectType;

    public ITabularNamedObject Parent { get; }

    public void Restore()
    {
        // Only the first failure message is surfaced. Use the sequence overload to see every
        // message.
        var failures = NetChangeRevert.RestoreObjects(new[] { wrapper });
        if (failures.Count > 0)
            throw new InvalidOperationException(failures[0].Message);
    }

    internal bool CanRestore(out string reason) => NetChangeRevert.CanRestore(wrapper, out reason);

    public override string ToString() => Name;

    #region ITabularObject / ITabularNamedObject implementation

    ObjectType ITabularObject.ObjectType => ObjectType;

    /// <summary>
    /// The model is read through the parent, so the parent must also be an ITabularObject or this
    /// cast throws.
    /// </summary>
    Model ITabularObject.Model => ((ITabularObject)Parent).Model;

    bool ITabularObject.IsRemoved => true;

    void ITabularObject.ReapplyReferences() { /* A deleted object cannot hold references */ }

    TabularModelHandler IHandlerObject.Handler => wrapper.Handler;

    /// <summary>
    /// The node never changes, so it never raises PropertyChanged and subscriptions are simply
    /// dropped.
    /// </summary>
    event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
    {
        add { }
        remove { }
    }

    string INamedObject.Name
    {
        get => Name;
        set => throw new NotSupportedException("A deleted object cannot be renamed. Restore it first.");
    }

    /// <summary>
    /// -1 because the node has no position in the model metadata.
    /// </summary>
    int ITabularNamedObject.MetadataIndex => -1;

    bool ITabularNamedObject.CanDelete() => false;

    bool ITabularNamedObject.CanDelete(out string message)
    {
        message = "The object has already been deleted.";
        return false;
    }

    bool ITabularNamedObject.CanEditName() => false;

    /// <summary>
    /// A no-op, because CanDelete always reports false.
    /// </summary>
    void ITabularNamedObject.Delete() { }

    void ITabularNamedObject.RemoveReferences() { }

    #endregion
}

/// <summary>
/// Helpers for enumerating and restoring deleted objects through the UI.
/// </summary>
public static class DeletedObjectExtensions
{
    extension(ITabularObjectContainer container)
    {
        /// <summary>
        /// Returns the deleted objects whose source collection (e.g. the Tables collection) belongs
        /// to the specified container (e.g. the Model object).
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<DeletedObject> DeletedObjects
        {
            get
            {
                // A null container or handler yields an empty list rather than an exception.
                var handler = ((IHandlerObject)container)?.Handler;
                if (handler is null)
                    return Array.Empty<DeletedObject>();

                // While an undo batch is open (depth > 0), deletions are computed on demand.
                // Otherwise the session deletion list is used.
                var deletions = handler.UndoManager.BatchDepth > 0
                    ? handler.UndoManager.ComputeSessionDeletions()
                    : handler.UndoManager.GetSessionDeletions();

                return deletions
                    .Where(d => d.SourceCollection?.Parent == (object)container)
                    .Select(d => new DeletedObject(d.Object, container))
                    .ToList();
            }
        }
    }

    /// <summary>
    /// Restores the specified deleted objects, re-adding them to their original collections and
    /// re-applying any references tracked at the time of deletion.
    /// </summary>
    public static void Restore(this System.Collections.Generic.IEnumerable<DeletedObject> deletedObjects)
    {
        // A null sequence does nothing. All objects are restored in one call, and every failure
        // message is joined, one per line.
        if (deletedObjects is null) return;

        var failures = NetChangeRevert.RestoreObjects(deletedObjects.Select(d => d.Wrapper).ToList());
        if (failures.Count > 0)
            throw new InvalidOperationException(string.Join(Environment.NewLine, failures.Select(f => f.Message)));
    }
}
