using System;
using System.Collections.Generic;
using WelriTia.Shared.ModelDiff;
using WelriTia.TOMWrapper;

namespace WelriTia.Shared.Services;

/// <summary>
/// Provides optimized access to the set of objects that have been modified in the current unsaved model session.
/// The index is derived from the Undo stack's net change map, so the tree, Updated Objects dialog, script placeholders
/// and custom object filters all read the same object-level change state instead of walking each parent's whole descendant tree.
/// </summary>
interface IModelChangeIndexService
{
    /// <summary>
    /// Raised after the underlying undo stack has changed and the index has been rebuilt.
    /// </summary>
    event EventHandler Changed;

    /// <summary>
    /// Gets the current index version.
    /// </summary>
    int Version { get; }

    /// <summary>
    /// Gets whether any objects are currently changed or deleted relative to the saved model file.
    /// </summary>
    bool HasChanges { get; }

    /// <summary>
    /// Gets the currently live objects that need to be written back to disk when saving the current session to file.
    /// Changed and added objects are represented directly; deleted objects are represented by their nearest surviving parent.
    /// </summary>
    IReadOnlyCollection<ITabularObject> ChangedObjects { get; }

    /// <summary>
    /// Gets whether the supplied live object is part of the current changed index.
    /// </summary>
    /// <param name="obj">The object to query.</param>
    bool IsChanged(ITabularObject obj);

    /// <summary>
    /// Gets the semantic Diff kind of a changed object — Added, Modified or Deleted, the one backing
    /// @WELRITIA_ADDED@ / @DIFF_COLOR ADDED@. Additions outrank modifications and deletions outrank everything
    /// else, so an object that was both modified and deleted reads as Deleted (Updated Objects +D, tree "Deleted items").
    /// Returns Diff.None for an unchanged or null object.
    /// </summary>
    Diff ChangeKindOf(ITabularObject obj);

    /// <summary>
    /// Gets objects carried persistently (via IContainsShadowWrapper) whose net change state is Deleted in the current undo window.
    /// These are included in <see cref="ChangedObjects"/>, with their nearest surviving parent.
    /// </summary>
    IReadOnlyCollection<ITabularObject> DeletedObjects { get; }

    /// <summary>
    /// Gets session-deleted objects that are not carried persistently, such as query groups and columns with an invalid source column.
    /// These objects have been removed from the live model, so their nearest surviving parent must be included in <see cref="ChangedObjects"/>.
    /// </summary>
    IReadOnlyCollection<ITabularObject> SessionDeletedObjects { get; }

    /// <summary>
    /// Gets the nearest surviving parent that a deleted object lived in, for rendering deleted objects under a live anchor in the tree.
    /// </summary>
    /// <param name="deleted">The deleted object to look up.</param>
    ITabularObject FormerParentOf(ITabularObject deleted);

    /// <summary>
    /// Gets whether the supplied property was changed on the supplied object during the current unsaved session.
    /// Parent objects may also return true for child composition properties, such as a Table.Columns change being attributed to the Table itself.
    /// </summary>
    /// <param name="obj">The object to query.</param>
    /// <param name="propertyName">The property name to query.</param>
    bool IsPropertyChanged(ITabularObject obj, string propertyName);
}
