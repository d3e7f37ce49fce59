/*
 * Process and threading helpers used for interactive sign-in: temporarily swapping the current
 * synchronization context around a callback, and reading the process's main window handle.
 */
namespace Dax.Optimizer.Client.Core.Helpers;

using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

internal static class ProcessHelper
{
    public static async Task<T> RunOnSynchronizationContextAsync<T>(
        SynchronizationContext? synchronizationContext, Func<Task<T>> callback)
    {
        // The given context is installed before the callback is invoked, so the callback's
        // synchronous part and its awaits see it; the previous context is restored in finally,
        // also when the callback throws.
        var previousSynchronizationContext = SynchronizationContext.Current;

        SynchronizationContext.SetSynchronizationContext(synchronizationContext);

        try
        {
            return await callback()
                .ConfigureAwait(false);
        }
        finally
        {
            SynchronizationContext.SetSynchronizationContext(previousSynchronizationContext);
        }
    }

    public static void RunOnSynchronizationContext(SynchronizationContext? synchronizationContext, Action action)
    {
        var previousSynchronizationContext = SynchronizationContext.Current;

        SynchronizationContext.SetSynchronizationContext(synchronizationContext);

        try
        {
            action();
        }
        finally
        {
            SynchronizationContext.SetSynchronizationContext(previousSynchronizationContext);
        }
    }

    public static IntPtr GetCurrentProcessMainWindowHandle()
    {
        // The Process object is disposed right after the read; the handle is IntPtr.Zero when the
        // process has no main window.
        using var currentProcess = Process.GetCurrentProcess();

        return currentProcess.MainWindowHandle;
    }
}
