namespace WelriTia.TOMWrapper.Undo
{
    public sealed partial class UndoManager
    {
        private int changeVersion;
        private int versionedCount;
        private ModelChangeRecord versionedLast;

        /// <summary>
        /// A number that changes whenever the model's changes since the last load or save do: a
        /// change is recorded (by an edit, an undo or a redo) or the record is cleared by a save.
        /// </summary>
        internal int ChangeVersion
        {
            get
            {
                // Records are only appended or cleared, so the count and the last record tell
                // whether anything happened since the version was last read.
                var changes = handler.Changes;
                var last = changes.Count > 0 ? changes[changes.Count - 1] : null;
                if (changes.Count != versionedCount || !ReferenceEquals(last, versionedLast))
                {
                    changeVersion++;
                    versionedCount = changes.Count;
                    versionedLast = last;
                }
                return changeVersion;
            }
        }

        /// <summary>The net change of each object since the last load or save.</summary>
        internal IReadOnlyList<NetChange> GetNetChangesSinceCheckpoint() =>
            NetChangeAggregator.Aggregate(handler.Changes.Where(r => r.Object != null).ToList()).Changes;
    }
}
