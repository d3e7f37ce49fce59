// Polyfill: Volatile.Read(ref readonly T) (.NET 10), called with 'in'; net48 has only the 'ref'
// overloads. Kept in 001: it needs a package only this part references.
using System.Runtime.CompilerServices;

namespace System.Threading;

[Microsoft.CodeAnalysis.Embedded]
internal static class VolatilePolyfill
{
    extension(Volatile)
    {
        public static int Read(in int location) => Volatile.Read(ref Unsafe.AsRef(in location));
        public static long Read(in long location) => Volatile.Read(ref Unsafe.AsRef(in location));
    }
}
