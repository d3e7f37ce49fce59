/*
 * Records a hierarchy's lineage tag, visibility, description and display folder, taken either from
 * a live TOM hierarchy or copied from another snapshot under a given table. Resolving against a
 * model first resolves the owning table, then looks inside it by lineage tag and falls back to the
 * name, so a renamed hierarchy that kept its tag is still found. A small extension wraps any
 * sequence of named snapshot objects in a SnapshotCollection.
 */
using TE = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.Shared.Snapshot
{
    /// <summary>
    /// A hierarchy as it was when the snapshot was taken. Like columns, hierarchies are looked for
    /// only inside their own table, and two snapshots match only when their tables match.
    /// </summary>
    internal class SnapshotHierarchy : SnapshotObject<TE.Hierarchy>
    {
        public SnapshotHierarchy(SnapshotTable table, TE.Hierarchy hierarchy) : base(hierarchy)
        {
            Table = table;
            LineageTag = hierarchy.LineageTag;
            IsHidden = hierarchy.IsHidden;
            Description = hierarchy.Description;
            DisplayFolder = hierarchy.DisplayFolder;
        }

        /// <summary>
        /// Copies another snapshot's values but binds the copy to the given table, so it resolves
        /// and matches through that table.
        /// </summary>
        public SnapshotHierarchy(SnapshotTable table, SnapshotHierarchy source) : base(source)
        {
            Table = table;
            LineageTag = source.LineageTag;
            IsHidden = source.IsHidden;
            Description = source.Description;
            DisplayFolder = source.DisplayFolder;
        }

        public SnapshotTable Table { get; }
        public override string LineageTag { get; }
        public bool IsHidden { get; }
        public string Description { get; }
        public string DisplayFolder { get; }

        protected override TE.Hierarchy? ResolveCore(TE.Model model)
        {
            var table = Table.Resolve(model);
            if (table == null) return null;
            // With no lineage tag, only the name is tried; when the tag finds nothing in the
            // table, the name lookup is the fallback.
            return (string.IsNullOrEmpty(LineageTag) ? null : table.Hierarchies.FindByLineageTag(LineageTag)) ?? table.Hierarchies.Find(Name);
        }

        /// <summary>
        /// The lineage tag plays no part here: two snapshots match only when their tables match and
        /// their names are equal under EqualsI.
        /// </summary>
        protected override bool MatchesCore(SnapshotObject<TE.Hierarchy> other) => other is SnapshotHierarchy otherHierarchy
            && Table.Matches(otherHierarchy.Table) && Name.EqualsI(otherHierarchy.Name);
    }
}

namespace WelriTia.Shared.Snapshot
{
    internal static class SnapshotCollectionExtensions
    {
        /// <summary>Names are compared ignoring case (see SnapshotCollection).</summary>
        public static SnapshotCollection<T> ToSnapshotCollection<T>(this System.Collections.Generic.IEnumerable<T> items) where T : INamedSnapshotObject
            => new SnapshotCollection<T>(items);
    }
}
