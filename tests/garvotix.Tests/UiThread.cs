using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace garvotix.Tests;

/// <summary>
/// The test host's one WinForms UI thread. Mono's WindowsFormsSynchronizationContext posts every
/// continuation, whichever thread awaited, to one control of its own, made on the thread that first
/// creates a control in the process: when that thread ends or stops pumping (a test's thread, a
/// splash thread), every await on the UI context waits forever. The module initializer makes this
/// thread that first one, for the host's whole life; a test whose work continues on the UI context
/// (awaits in views and commands) runs its job here through <see cref="Run"/>.
/// </summary>
internal static class UiThread
{
    private static readonly BlockingCollection<Action> jobs = new();

    [ModuleInitializer]
    internal static void Start()
    {
        using var ready = new ManualResetEventSlim();
        var thread = new Thread(() =>
        {
            _ = WindowsFormsSynchronizationContext.AutoInstall; // Mono makes its posting control here
            ready.Set();
            foreach (var job in jobs.GetConsumingEnumerable()) job();
        }) { IsBackground = true, Name = "Tests' UI thread" };
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        ready.Wait();
    }

    /// <summary>Runs the job on the UI thread (it pumps messages while it waits) and rethrows what it threw.</summary>
    public static void Run(Action job, int minutes = 3, Func<string> progress = null)
    {
        Exception error = null;
        var done = new ManualResetEventSlim();
        jobs.Add(() =>
        {
            try { job(); }
            catch (Exception ex) { error = ex; }
            finally { done.Set(); }
        });
        Assert.True(done.Wait(TimeSpan.FromMinutes(minutes)), "the job did not end: " + progress?.Invoke());
        if (error != null) throw new Exception("failed on the UI thread", error);
    }
}
