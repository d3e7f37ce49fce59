/*
 * Runs a task fire-and-forget: an async void method awaits it and swallows any exception it
 * throws.
 */
#region

using System;
using System.Threading.Tasks;

#endregion

namespace WelriTia.Shared.Extensions;

internal static class AsyncExtensions
{
    public static async void Forget(this Task task)
    {
        try
        {
            await task;
        }
        catch
        {
            // ignored
        }
    }
}
