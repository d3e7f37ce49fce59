/*
 * Turns a streaming chat response into turn events: text, usage, tool-call-started and
 * tool-call-completed events, with any other content dropped. Tool calls are tracked by call id
 * for the life of the instance. A started call is recorded as active and as the current call. When
 * its result arrives, the result takes its name from that record, and the record is then cleared.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using Microsoft.Extensions.AI;
using WelriTia.AI.Tools;

namespace WelriTia.AI.Turns;

internal sealed class AgentRunner
{
    /// <summary>
    /// Kept for the runner's whole life rather than per RunAsync call, so a call id repeated in a
    /// later turn on the same instance is still suppressed and ToolCallsSeen counts distinct ids.
    /// </summary>
    private readonly HashSet<string> _seenToolCallIds = new(StringComparer.Ordinal);
    private readonly Dictionary<string, string> _activeToolCalls = new(StringComparer.Ordinal);
    private string _currentToolCallName;
    private string _currentToolCallId;

    public int ToolCallsSeen => _seenToolCallIds.Count;

    public async IAsyncEnumerable<TurnEvent> RunAsync(
        IChatClient chatClient,
        IList<ChatMessage> messages,
        ChatOptions chatOptions,
        [EnumeratorCancellation] CancellationToken cancellationToken)
    {
        await foreach (var update in chatClient.GetStreamingResponseAsync(messages, chatOptions, cancellationToken))
        {
            foreach (var content in update.Contents)
            {
                cancellationToken.ThrowIfCancellationRequested();
                AIToolLogger.Log($"[Streaming] Content type: {content.GetType().Name}");

                // Empty text yields no event, and StartFunctionCall returns null for a nameless or
                // repeated call; null is skipped below like unknown content. IsError counts as set
                // whenever the key exists, whatever its value.
                TurnEvent evt = content switch
                {
                    TextContent { Text: { Length: > 0 } text } => new TextDeltaEvent(text),
                    FunctionCallContent functionCall => StartFunctionCall(functionCall),
                    UsageContent usage => new UsageReportedEvent(usage),
                    FunctionResultContent result => new ToolCallCompletedEvent(
                        result.CallId,
                        ResolveFunctionResultName(result),
                        result.AdditionalProperties?.ContainsKey("IsError") == true,
                        result.AdditionalProperties?.TryGetValue("ArtifactId", out var artifactId) == true ? artifactId?.ToString() : null,
                        result.Result?.ToString()),
                    _ => null
                };

                if (evt is not null)
                {
                    yield return evt;
                }

                // This cleanup runs only when the consumer resumes enumeration after the yield, so
                // an abandoned enumeration leaves the call active.
                if (evt is ToolCallCompletedEvent completed)
                {
                    if (completed.CallId is { } callId)
                    {
                        _activeToolCalls.Remove(callId);
                    }

                    if (string.Equals(_currentToolCallId, completed.CallId, StringComparison.Ordinal))
                    {
                        _currentToolCallName = null;
                        _currentToolCallId = null;
                    }
                }
            }
        }
    }

    private ToolCallStartedEvent StartFunctionCall(FunctionCallContent functionCall)
    {
        AIToolLogger.Log($"[Streaming] FunctionCallContent: name={functionCall.Name}, callId={functionCall.CallId}");
        // With no call id the tool name becomes the key, so a second id-less call to the same tool
        // counts as a duplicate.
        var callId = functionCall.CallId ?? functionCall.Name;
        if (string.IsNullOrEmpty(functionCall.Name) || !_seenToolCallIds.Add(callId))
        {
            return null;
        }

        _activeToolCalls[callId] = functionCall.Name;
        _currentToolCallName = functionCall.Name;
        _currentToolCallId = callId;
        return new ToolCallStartedEvent(callId, functionCall.Name, functionCall.Arguments);
    }

    private string ResolveFunctionResultName(FunctionResultContent result)
    {
        AIToolLogger.Log($"[Streaming] FunctionResultContent: callId={result.CallId}, currentToolCall={_currentToolCallName}");
        if (result.CallId is { } callId && _activeToolCalls.TryGetValue(callId, out var mappedName))
        {
            return mappedName;
        }

        // Reached when the result has no call id or an unknown one; it assumes the result belongs
        // to the most recently started call.
        return _currentToolCallName;
    }
}
