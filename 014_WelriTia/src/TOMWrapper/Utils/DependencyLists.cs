/*
 * DependsOnList and ReferencedByList are views over the handler's DAX dependency analysis, in the
 * two directions. They hold no items of their own: every member asks owner.Handler.DaxDependencies
 * again, so each list shows the analysis as it stands when used.
 */
using System.Collections;

namespace WelriTia.TOMWrapper.Utils
{
    /// <summary>The objects a DAX expression of the object refers to (from the handler's dependency analysis).</summary>
    public sealed class DependsOnList : IEnumerable<IDaxObject>
    {
        private readonly IDaxDependantObject owner;
        internal DependsOnList(IDaxDependantObject owner) { this.owner = owner; }
        /// <summary>
        /// The list is looked up anew on every access, so Count and a later enumeration can differ
        /// if the analysis changes in between.
        /// </summary>
        private IReadOnlyList<IDaxObject> Items => owner.Handler.DaxDependencies.DependsOn(owner);
        public int Count => Items.Count;
        public bool Contains(IDaxObject obj) => Items.Contains(obj);
        public IEnumerator<IDaxObject> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The objects whose DAX refers to the object.</summary>
    public sealed class ReferencedByList : IEnumerable<IDaxDependantObject>
    {
        private readonly IDaxObject owner;
        internal ReferencedByList(IDaxObject owner) { this.owner = owner; }
        /// <summary>
        /// The mirror of DependsOnList: it asks for the objects that refer to the owner instead of
        /// those it refers to.
        /// </summary>
        private IReadOnlyList<IDaxDependantObject> Items => owner.Handler.DaxDependencies.ReferencedBy(owner);
        public int Count => Items.Count;
        public bool Contains(IDaxDependantObject obj) => Items.Contains(obj);
        public IEnumerator<IDaxDependantObject> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
