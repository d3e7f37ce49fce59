// Polyfill of System.Collections.Generic.ReferenceEqualityComparer (.NET 5), which net48 lacks:
// compares objects by reference and hashes them by their identity.
namespace System.Collections.Generic
{
    [Microsoft.CodeAnalysis.Embedded]
    internal sealed class ReferenceEqualityComparer : IEqualityComparer<object>, System.Collections.IEqualityComparer
    {
        private ReferenceEqualityComparer() { }
        public static ReferenceEqualityComparer Instance { get; } = new ReferenceEqualityComparer();
        public new bool Equals(object x, object y) => ReferenceEquals(x, y);
        public int GetHashCode(object obj) => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
    }
}
