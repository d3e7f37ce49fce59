/*
 * Stands in as a tree node that gathers DeletedObject children under a parent node. It satisfies
 * ITabularNamedObject with fixed answers: it reports itself as removed, refuses rename and delete,
 * and raises no property-change events. It takes its Model and Handler from the parent.
 */
using System;
using System.Collections.Generic;
using WelriTia.Shared.Localization;
using WelriTia.TOMWrapper;

namespace WelriTia.Shared.Interaction;

/// <summary>
/// A synthetic UI node that groups the deleted objects underneath a parent collection (e.g. Tables).
/// </summary>
internal sealed class DeletedObjectGroup : ITabularNamedObject
{
    /// <summary>
    /// Starts empty and is not filled here; callers add the deleted objects that should appear
    /// under this node.
    /// </summary>
    public List<DeletedObject> Children { get; } = new();

    internal DeletedObjectGroup(ITabularNamedObject parent)
    {
        // A parent is required because Model and Handler are read through it.
        Parent = parent ?? throw new ArgumentNullException(nameof(parent));
    }

    public ITabularNamedObject Parent { get; }

    public string Name => Strings.DeletedObjectGroupName;

    public override string ToString() => Name;

    #region ITabularObject / ITabularNamedObject implementation

    ObjectType ITabularObject.ObjectType => ObjectType.Group;

    Model ITabularObject.Model => ((ITabularObject)Parent).Model;

    bool ITabularObject.IsRemoved => true;

    void ITabularObject.ReapplyReferences() { /* A deleted object group cannot hold references */ }

    /// <summary>
    /// Yields null when the parent does not implement IHandlerObject.
    /// </summary>
    TabularModelHandler IHandlerObject.Handler => ((IHandlerObject)Parent)?.Handler;

    event System.ComponentModel.PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged
    {
        add { }
        remove { }
    }

    string INamedObject.Name
    {
        get => Name;
        // Renaming always fails, because Name comes from a fixed localized resource.
        set => throw new NotSupportedException();
    }

    /// <summary>
    /// -1 signals that the node has no position in model metadata.
    /// </summary>
    int ITabularNamedObject.MetadataIndex => -1;

    bool ITabularNamedObject.CanDelete() => false;

    bool ITabularNamedObject.CanDelete(out string message)
    {
        // Unlike DeletedObject, no reason text is given when delete is refused.
        message = null;
        return false;
    }

    bool ITabularNamedObject.CanEditName() => false;

    void ITabularNamedObject.Delete() { }

    void ITabularNamedObject.RemoveReferences() { }

    #endregion
}
