// Polyfill: IReadOnlySet<T> (.NET 5), which net48 lacks (not in the Polyfill package; CliWrap, Roslyn and
// System.Collections.Immutable carry only inaccessible internal copies). net48's HashSet<T> can't be made
// to implement an interface declared here, so this stands as a read-only view class with an implicit
// conversion from HashSet<T>; the code's `IReadOnlySet<T> x = new HashSet<T>(...)` then compiles as written.
// Public, because public members of the parts expose it; each project's own compiled copy takes precedence.
namespace System.Collections.Generic
{
    public sealed class IReadOnlySet<T> : IReadOnlyCollection<T>
    {
        private readonly ISet<T> set;

        public IReadOnlySet(ISet<T> set) => this.set = set ?? throw new ArgumentNullException(nameof(set));

        public static implicit operator IReadOnlySet<T>(HashSet<T> set) => set == null ? null : new IReadOnlySet<T>(set);

        public int Count => set.Count;
        public bool Contains(T item) => set.Contains(item);
        public bool IsSubsetOf(IEnumerable<T> other) => set.IsSubsetOf(other);
        public bool IsSupersetOf(IEnumerable<T> other) => set.IsSupersetOf(other);
        public bool Overlaps(IEnumerable<T> other) => set.Overlaps(other);
        public bool SetEquals(IEnumerable<T> other) => set.SetEquals(other);
        public IEnumerator<T> GetEnumerator() => set.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => set.GetEnumerator();
    }
}
