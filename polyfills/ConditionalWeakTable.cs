// Polyfill of ConditionalWeakTable<TKey, TValue>.TryAdd and AddOrUpdate (.NET Core 2.0 / .NET 6), which
// net48 lacks: both keep the table's key-by-reference, weakly held semantics.
namespace System.Runtime.CompilerServices
{
    [Microsoft.CodeAnalysis.Embedded]
    internal static class ConditionalWeakTablePolyfill
    {
        /// <summary>Adds the pair unless the key is already present; false when it was.</summary>
        public static bool TryAdd<TKey, TValue>(this ConditionalWeakTable<TKey, TValue> table, TKey key, TValue value)
            where TKey : class where TValue : class
        {
            lock (table)
            {
                if (table.TryGetValue(key, out _)) return false;
                table.Add(key, value);
                return true;
            }
        }

        /// <summary>Sets the value for the key, replacing any value it had.</summary>
        public static void AddOrUpdate<TKey, TValue>(this ConditionalWeakTable<TKey, TValue> table, TKey key, TValue value)
            where TKey : class where TValue : class
        {
            lock (table)
            {
                table.Remove(key);
                table.Add(key, value);
            }
        }
    }
}
