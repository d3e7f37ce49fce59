// Polyfill: ValueTask.FromResult (.NET 5), which net48's System.Threading.Tasks.Extensions lacks (not in
// the Polyfill package). Kept in 001: it needs a package only this part references.
namespace System.Threading.Tasks;

[Microsoft.CodeAnalysis.Embedded]
internal static class ValueTaskPolyfill
{
    extension(ValueTask)
    {
        public static ValueTask<TResult> FromResult<TResult>(TResult result) => new(result);
    }
}
