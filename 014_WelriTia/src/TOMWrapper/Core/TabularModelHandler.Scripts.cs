using System;

namespace WelriTia.TOMWrapper
{
    /// <summary>Whether a change is carried on to the expressions that refer to the changed object.</summary>
    public enum CascadingChangesMode
    {
        /// <summary>As the handler's settings say (automatic fixup).</summary>
        Default,
        /// <summary>No cascading: expressions keep the names they hold.</summary>
        Never,
    }

    /// <summary>What callers outside the wrapper (the assistant's tools, scripts) use of a handler.</summary>
    public partial interface ITabularModelHandler
    {
        event EventHandler<ObjectChangedEventArgs> ObjectChanged;
        event EventHandler<ObjectAddedEventArgs> ObjectAdded;
        event EventHandler<ObjectDeletedEventArgs> ObjectDeleted;
        CascadingChangesMode ApplyCascadingChanges { get; set; }
        int EndUpdateAll(bool rollback = false);
    }

    public sealed partial class TabularModelHandler
    {
        /// <summary>Switched by callers for a batch of changes (a script) and restored afterwards.</summary>
        public CascadingChangesMode ApplyCascadingChanges { get; set; }

        /// <summary>True when a rename or expression change is to be written into the expressions that depend on it.</summary>
        internal bool CascadesChanges => ApplyCascadingChanges != CascadingChangesMode.Never && Settings.AutoFixup;

        /// <summary>
        /// Closes every open update (one undo step, or undone on rollback). Returns how many actions the
        /// closed batch held, -1 when none.
        /// </summary>
        public int EndUpdateAll(bool rollback = false)
        {
            var count = UndoManager.BatchActionCount;
            while (UndoManager.BatchDepth > 0) EndUpdate(rollback: rollback);
            return count > 0 ? count : -1;
        }
    }

}

namespace WelriTia.TOMWrapper.Undo
{
    public sealed partial class UndoManager
    {
        internal int BatchActionCount => batch?.Count ?? 0;
    }
}
