/*
 * Wraps an AIFunction so that every chat tool call is timed and audited, and so that a returned
 * ToolOutcome becomes FunctionResultContent. Wrap builds the adapter, and the metadata overrides
 * pass through to the wrapped tool. InvokeCoreAsync runs the inner call, writes exactly one audit
 * entry through Audit for success, failure or cancellation, and then shapes the result.
 */
using System.Diagnostics;
using System.Text.Json;
using Microsoft.Extensions.AI;
using WelriTia.Shared.Agents;
using WelriTia.Shared.Audit;

namespace WelriTia.AI.Tools;

/// <summary>
/// Delegating adapter that wraps an <see cref="AIFunction"/> for chat clients: it records an audit
/// entry for every call and converts <see cref="ToolOutcome"/> results into <see cref="FunctionResultContent"/>.
/// </summary>
internal sealed class ChatToolResultAdapter : AIFunction
{
    private readonly AIFunction _inner;
    private readonly IAiAuditLog _auditLog;
    private readonly string? _sessionId;

    private ChatToolResultAdapter(AIFunction inner, IAiAuditLog auditLog, string? sessionId)
    {
        _inner = inner;
        _auditLog = auditLog;
        _sessionId = sessionId;
    }

    /// <summary>
    /// An existing adapter is returned as it is, so a tool wrapped twice is still audited only once
    /// per call. A null log becomes NullAiAuditLog.Instance, so Audit never has to check for null.
    /// </summary>
    public static AIFunction Wrap(AIFunction tool, IAiAuditLog? auditLog = null, string? sessionId = null) =>
        tool is ChatToolResultAdapter ? tool : new ChatToolResultAdapter(tool, auditLog ?? NullAiAuditLog.Instance, sessionId);

    public override string Name => _inner.Name;
    public override string Description => _inner.Description;
    public override JsonElement JsonSchema => _inner.JsonSchema;
    public override JsonElement? ReturnJsonSchema => _inner.ReturnJsonSchema;

    protected override async ValueTask<object?> InvokeCoreAsync(
        AIFunctionArguments arguments, CancellationToken cancellationToken)
    {
        // Started before the agent scope and the inner call, so the audited duration covers the
        // whole invocation up to the matching Audit call.
        var stopwatch = Stopwatch.StartNew();
        using var agentScope = AgentContext.Enter();
        object? outcome;
        try
        {
            outcome = await _inner.InvokeAsync(arguments, cancellationToken).ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
            // Record the cancellation and propagate it.
            Audit(arguments, AiAuditOutcome.Cancelled, stopwatch);
            // A bare throw rethrows the original exception with its stack trace after the
            // cancellation has been recorded.
            throw;
        }
        catch (Exception)
        {
            // Record the failure, then rethrow.
            Audit(arguments, AiAuditOutcome.Failed, stopwatch);
            throw;
        }
        // A ToolOutcome with IsError set is audited as Failed even though nothing was thrown.
        // Every other returned value, null included, counts as Success.
        Audit(arguments,
            outcome is ToolOutcome { IsError: true } ? AiAuditOutcome.Failed : AiAuditOutcome.Success,
            stopwatch);

        if (outcome is not ToolOutcome result)
        {
            // Bare values pass through unchanged.
            return outcome;
        }

        // Typed flags and the artifact id ride on AdditionalProperties for other consumers.
        var content = new FunctionResultContent(
            FunctionInvokingChatClient.CurrentContext?.CallContent?.CallId ?? string.Empty,
            AgentContext.AppendPendingMessages(result.Message));
        // AdditionalProperties is allocated only when there is a flag to carry, so a plain
        // successful outcome leaves it unset. The call id above falls back to an empty string when
        // no FunctionInvokingChatClient context is current.
        if (result.IsError || result.ArtifactId is not null)
        {
            content.AdditionalProperties = [];
            if (result.IsError) content.AdditionalProperties["IsError"] = true;
            if (result.ArtifactId is not null) content.AdditionalProperties["ArtifactId"] = result.ArtifactId;
        }
        return content;
    }

    /// <summary>
    /// Requirements are passed only when the wrapped tool is a TabularToolFunction and are null
    /// otherwise. Elapsed milliseconds are read at the moment each audit entry is written.
    /// </summary>
    private void Audit(AIFunctionArguments arguments, AiAuditOutcome outcome, Stopwatch stopwatch) =>
        AiAuditToolCall.Write(_auditLog, AiAuditSurface.Chat, _sessionId, _inner.Name,
            (_inner as TabularToolFunction)?.Requirements, arguments, outcome, stopwatch.ElapsedMilliseconds);
}
