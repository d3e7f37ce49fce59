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

    public sealed partial class TabularModelHandler
    {
        /// <summary>Switched by callers for a batch of changes (a script) and restored afterwards.</summary>
        public CascadingChangesMode ApplyCascadingChanges { get; set; }

        /// <summary>True when a rename or expression change is to be written into the expressions that depend on it.</summary>
        internal bool CascadesChanges => ApplyCascadingChanges != CascadingChangesMode.Never && Settings.AutoFixup;
    }
}
