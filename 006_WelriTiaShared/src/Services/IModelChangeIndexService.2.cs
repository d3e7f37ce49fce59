using System;
using System.Collections.Generic;
using WelriTia.Shared.ModelDiff;
using WelriTia.TOMWrapper;

namespace WelriTia.Shared.Services
{
    /// <summary>
    /// Maintains the set of model objects changed since the model was last saved. The Edit-mode Model tree,
    /// the DirtyItemDecorator and the object-panel modified markers all read this, instead of each walking
    /// the object graph to recompute changes.
    /// </summary>
    internal interface IModelChangeIndexService
    {
        /// <summary>
        /// Monotonically increasing version: bumped each time the index changes (an object is marked
        /// changed or intact, or the model context changes).
        /// </summary>
        int Version { get; }

        /// <summary>True if anything changed since the model was last saved.</summary>
        bool HasChanges { get; }

        /// <summary>True if the object or any present descendant is in the index (not dirty by type).</summary>
        bool IsChanged(ITabularObject obj);

        /// <summary>True if the given property of the object (or, for a Model object, any non-linked model property) changed since the model was last saved.</summary>
        bool IsPropertyChanged(ITabularObject obj, string propertyName);

        /// <summary>
        /// Objects held in the index. IsChanged also returns true for an object whose present
        /// descendant is changed, so membership here is narrower than IsChanged. Comparing Version
        /// across reads shows whether the set moved without walking it.
        /// </summary>
        IReadOnlyCollection<ITabularObject> ChangedObjects { get; }

        /// <summary>
        /// What kind of change the changed object undergoes since the model was last saved.
        /// </summary>
        Diff ChangeKindOf(ITabularObject obj);

        /// <summary>
        /// Objects changed since the model was last saved that are now deleted — objects still present in
        /// the saved copy, which the Edit-mode model tree lists as a synthetic "Deleted" category.
        /// </summary>
        IReadOnlyCollection<ITabularObject> DeletedObjects { get; }

        /// <summary>
        /// Objects deleted WITHIN the current edit session, like <see cref="DeletedObjects"/> but for changes made in this session.
        /// </summary>
        IReadOnlyCollection<ITabularObject> SessionDeletedObjects { get; }

        /// <summary>
        /// The parent the given deleted object had. Used to keep deleted objects in the tree under their
        /// (still-present) parent; null when unknown (a root-level item).
        /// </summary>
        ITabularObject FormerParentOf(ITabularObject deleted);

        /// <summary>Raised whenever any of the above changes.</summary>
        event EventHandler Changed;
    }
}
