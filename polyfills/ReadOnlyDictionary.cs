// Polyfill: ReadOnlyDictionary<TKey, TValue>.Empty, which net48's System.Collections.ObjectModel lacks (not in the Polyfill package).
namespace System.Collections.ObjectModel;

[Microsoft.CodeAnalysis.Embedded]
internal static class ReadOnlyDictionaryPolyfill
{
    extension<TKey, TValue>(ReadOnlyDictionary<TKey, TValue>)
    {
        /// <summary>An empty read-only dictionary, shared per type.</summary>
        public static ReadOnlyDictionary<TKey, TValue> Empty => EmptyHolder<TKey, TValue>.Instance;
    }

    private static class EmptyHolder<TKey, TValue>
    {
        public static readonly ReadOnlyDictionary<TKey, TValue> Instance = new(new Generic.Dictionary<TKey, TValue>());
    }
}
