using System;
using System.Threading;
using System.Threading.Tasks;

namespace WelriTia.Shared.Mcp;

/// <summary>
/// Runs the MCP server's tool calls where the model and the views may be touched (the UI thread);
/// the busy variant shows that the editor is working while the call runs.
/// </summary>
internal interface IMcpUiDispatcher
{
    Task<T> InvokeAsync<T>(Func<T> action, CancellationToken cancellationToken = default);

    Task<T> InvokeAsync<T>(Func<Task<T>> action, CancellationToken cancellationToken = default);

    Task<T> InvokeBusyAsync<T>(Func<Task<T>> action, CancellationToken cancellationToken = default);
}
