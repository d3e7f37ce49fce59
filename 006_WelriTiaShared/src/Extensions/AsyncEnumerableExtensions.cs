/*
 * Collects every item of an async sequence into a new list, keeping the order the source yields
 * them.
 */
#region

using System.Runtime.CompilerServices;

#endregion

namespace WelriTia.Shared.Extensions;

internal static class AsyncEnumerableExtensions
{
    public static async Task<List<T>> ToListAsync<T>(this IAsyncEnumerable<T> source)
    {
        List<T> list = new();

        // ConfigureAwait(false) avoids resuming on the caller's context between items.
        await foreach (var item in source.ConfigureAwait(false))
            list.Add(item);

        return list;
    }
}
