using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using WelriTia.Shared.Mcp;

namespace WelriTia.UI.Services;

/// <summary>
/// Runs the MCP server's tool calls on the UI thread, where the model and the views may be touched.
/// A busy call shows the wait cursor on the main form until its task ends. The caller's token only
/// cancels a call that has not started yet.
/// </summary>
internal class McpUiDispatcher : IMcpUiDispatcher
{
    public Task<T> InvokeAsync<T>(Func<T> action, CancellationToken cancellationToken = default) =>
        InvokeAsync(() => Task.FromResult(action()), cancellationToken);

    public Task<T> InvokeAsync<T>(Func<Task<T>> action, CancellationToken cancellationToken = default) =>
        Run(action, false, cancellationToken);

    public Task<T> InvokeBusyAsync<T>(Func<Task<T>> action, CancellationToken cancellationToken = default) =>
        Run(action, true, cancellationToken);

    private static Task<T> Run<T>(Func<Task<T>> action, bool busy, CancellationToken cancellationToken)
    {
        if (cancellationToken.IsCancellationRequested) return Task.FromCanceled<T>(cancellationToken);
        Form form = Main.Singleton;
        if (form == null || form.IsDisposed || !form.InvokeRequired) return RunHere(form, action, busy);

        var done = new TaskCompletionSource<Task<T>>();
        form.BeginInvoke(new Action(() =>
        {
            if (cancellationToken.IsCancellationRequested) done.SetCanceled();
            else done.SetResult(RunHere(form, action, busy));
        }));
        return done.Task.Unwrap();
    }

    private static async Task<T> RunHere<T>(Form form, Func<Task<T>> action, bool busy)
    {
        if (!busy || form == null) return await action();
        form.UseWaitCursor = true;
        try { return await action(); }
        finally { form.UseWaitCursor = false; }
    }
}
