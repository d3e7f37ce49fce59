using Microsoft.Extensions.AI;
using WelriTia.AI.Tools;
using WelriTia.AI.Transcripts;
using WelriTia.AI.Turns;
using WelriTia.Shared.Contracts.AI;
using WelriTia.Shared.Services;

namespace WelriTia.AI;

/// <summary>
/// Orchestrates agent turn streaming: iterates AgentRunner (which owns tool-call
/// reconstruction), pipes TextDeltaEvents through ArtifactTagAdapter (which owns
/// artifact tag parsing), and feeds TurnEvents to ChatUiRenderer (which owns
/// display rendering). Pure coordination — no protocol knowledge.
/// </summary>
internal sealed class ArtifactStreamingProcessor : IArtifactStreamingProcessor
{
    /// <summary>
    /// Maximum number of characters of a tool's raw result text retained on a
    /// <see cref="ToolInvocation"/> that is not marked as retained.
    /// </summary>
    private const int MaxRecordedToolResultLength = 10000;

    /// <summary>
    /// Process chat completion with streaming, tool calling, and artifact support.
    /// Updates ChatConversation.Artifacts in-place as artifacts are created.
    /// </summary>
    public async Task<ChatMessage> ProcessAsync(
        IChatClient chatClient,
        ConversationWrapper conversation,
        IList<ChatMessage> inputMessages, // System message + conversation history
        ChatOptions chatOptions,
        Func<ChatRole, string, ChatMessage> messageFactory,
        IChatInterop chatInterop,
        CancellationToken cancellationToken,
        string? initialContent = null,
        ITelemetry? telemetry = null,
        IReadOnlyList<ToolInvocation>? preloadedInvocations = null)
    {
        var renderer = new ChatUiRenderer(chatInterop, chatInterop, initialContent);
        var tagAdapter = new ArtifactTagAdapter(conversation);
        var runner = new AgentRunner();
        // toolInvocations starts with any preloaded invocations and
        // accumulates one entry per ToolCallCompletedEvent during the stream.
        var toolInvocations = new List<ToolInvocation>(preloadedInvocations ?? Array.Empty<ToolInvocation>());

        // Build a per-request message graph from the committed transcript
        // (if any) plus the new input slice.
        var fullContext = conversation.Transcript?.ToProviderMessages()
            ?? new List<ChatMessage>();
        // Transcript messages come first and the new input slice is appended after them, keeping
        // the provider's history in chronological order.
        fullContext.AddRange(inputMessages);

        // This is local to one ProcessAsync call, so each streamed reply sets its own baseline
        // from its first usage report.
        bool usageBaselineSet = false;
        
        try
        {
            try
            {
                await foreach (var turnEvent in runner.RunAsync(chatClient, fullContext, chatOptions, cancellationToken))
                {
                    switch (turnEvent)
                    {
                        case TextDeltaEvent textEvent:
                            // This runs before any text is piped, so tool progress is hidden
                            // before model text is shown.
                            await renderer.OnModelTextReceivedAsync(); // Hide tool progress
                            foreach (var te in tagAdapter.ProcessText(textEvent.Text))
                                await PipeTurnEventAsync(te, renderer, conversation);
                            // This is called once per delta, after every event produced from that
                            // delta has been rendered.
                            renderer.MarkTextHighWater();
                            break;

                        case ToolCallStartedEvent toolStart:
                            await renderer.OnToolCallStartedAsync(toolStart);
                            break;

                        case ToolCallCompletedEvent toolCompleted:
                            await renderer.OnToolCallCompletedAsync(toolCompleted);
                            var recorded = new ToolInvocation(
                                toolCompleted.CallId,
                                toolCompleted.Name,
                                toolCompleted.Failed,
                                toolCompleted.ResultText);
                            // Results that are not retained are capped so
                            // persisted transcripts never carry a runaway payload.
                            toolInvocations.Add(recorded.IsRetained
                                ? recorded
                                : recorded with { ResultText = Truncate(recorded.ResultText, MaxRecordedToolResultLength) });

                            // Per-call-per-turn telemetry. No DAX bodies or
                            // arguments are sent — only the tool name and the
                            // runner's success/failure bit.
                            if (telemetry is not null
                                && toolCompleted.Name is not null)
                            {
                                // This is skipped when no telemetry sink is given or the completed
                                // call has no name.
                                telemetry.TrackEvent("AI_ToolCall", new Dictionary<string, string>
                                {
                                    ["AIConversationId"] = conversation.Id,
                                    ["AIToolName"] = toolCompleted.Name,
                                    ["AIToolOutcome"] = toolCompleted.Failed ? "Failed" : "Success",
                                });
                            }

                            // A tool result can itself produce artifact events, which go through
                            // the same path as text-derived ones. This runs after the invocation
                            // is recorded and the telemetry is sent.
                            foreach (var te in tagAdapter.OnToolResult(toolCompleted))
                                await PipeTurnEventAsync(te, renderer, conversation);
                            break;

                        case UsageReportedEvent usageReported:
                            // The first usage report sets the baseline; every
                            // report is added as output.
                            if (!usageBaselineSet)
                            {
                                conversation.Usage.SetBaseline(usageReported.Usage);
                                usageBaselineSet = true;
                            }
                            // Every report, including the first one that just set the baseline, is
                            // also added as output. Moving this inside an else would drop the
                            // first report's output.
                            conversation.Usage.AddOutput(usageReported.Usage);
                            break;
                    }
                }

                // Tool progress is hidden once the stream ends normally. The finally block repeats
                // this on every exit path, including failures.
                await renderer.HideActiveToolProgressAsync();
            }
            catch (OperationCanceledException)
            {
                // Flush pending artifact content and record the cancelled turn
                // before the cancellation propagates to the caller.
                foreach (var te in tagAdapter.Flush())
                    await PipeTurnEventAsync(te, renderer, conversation);
                // On cancellation the turn is still recorded with whatever text and tool
                // invocations arrived so far. BuildAssistantEntry returns null when that text is
                // whitespace, so a turn cancelled before any text arrives records its inputs with
                // a null assistant entry.
                conversation.Transcript?.RecordTurn(inputMessages, BuildAssistantEntry(renderer, toolInvocations));
                throw;
            }
        }
        finally
        {
            // Hide any active tool progress whether or not the turn failed,
            // so the progress box doesn't stay attached to the message.
            await renderer.HideActiveToolProgressAsync();
        }

        // Flush tag adapter (protocol-level: incomplete tags, finalize)
        foreach (var te in tagAdapter.Flush())
            await PipeTurnEventAsync(te, renderer, conversation);

        // Empty-response diagnostic.
        var finalText = renderer.Text;
        // A whitespace-only reply counts as empty. The warning is only logged, and a message is
        // still built and recorded.
        if (string.IsNullOrWhiteSpace(finalText))
        {
            AIToolLogger.Log($"[Streaming] WARNING: Agent produced an empty response. " +
                $"This may indicate MaxOutputTokens was exhausted mid-tool-call. " +
                $"Tool calls seen: {runner.ToolCallsSeen}");
        }

        var assistantMessage = messageFactory(ChatRole.Assistant, finalText);
        // The returned message takes the renderer's id, the same one stored on the transcript
        // entry, so the two can be matched.
        assistantMessage.MessageId = renderer.MessageId;

        // Complete the renderer (finalizes UI, seals active segment into CommittedSegments)
        await renderer.CompleteAsync();

        // Unlike the cancellation path, this always records an entry, even when the final text is
        // whitespace. It runs after CompleteAsync so BuildSegments sees the sealed final segment.
        conversation.Transcript?.RecordTurn(inputMessages, new AssistantEntry(renderer.BuildSegments())
        {
            MessageId = renderer.MessageId,
            Timestamp = DateTime.Now,
            ToolInvocations = toolInvocations.ToList(),
        });

        // Return final message — conversation has already been updated in-place
        return assistantMessage;
    }

    /// <summary>
    /// Pipe a turn event to the renderer and update conversation artifacts.
    /// </summary>
    private static async Task PipeTurnEventAsync(TurnEvent turnEvent, ChatUiRenderer renderer, ConversationWrapper conversation)
    {
        switch (turnEvent)
        {
            case ChatTextEvent text:
                await renderer.OnChatTextAsync(text);
                break;

            case ArtifactStartedEvent artifactStarted:
                await renderer.OnArtifactStartedAsync(artifactStarted);
                break;

            case ArtifactContentEvent artifactContent:
                await renderer.OnArtifactContentAsync(artifactContent);
                break;

            case ArtifactCompletedEvent artifactCompleted:
                await renderer.OnArtifactCompletedAsync(artifactCompleted);
                if (artifactCompleted.Artifact is not null)
                    conversation.Artifacts.Add(artifactCompleted.Artifact);
                break;
        }
    }

    /// <summary>
    /// Build the per-turn assistant transcript entry from the renderer's
    /// current sealed-segment shape, message id, and the tool invocations
    /// recorded across all iterations. Returns null when the renderer's
    /// text is whitespace (nothing meaningful to record).
    /// </summary>
    private static AssistantEntry? BuildAssistantEntry(
        ChatUiRenderer renderer,
        IEnumerable<ToolInvocation> toolInvocations)
    {
        // Whitespace-only text produces no entry, even if tool invocations were recorded.
        if (string.IsNullOrWhiteSpace(renderer.Text))
            return null;

        return new AssistantEntry(renderer.BuildSegments())
        {
            MessageId = renderer.MessageId,
            Timestamp = DateTime.Now,
            ToolInvocations = toolInvocations.ToList(),
        };
    }

    /// <summary>
    /// Recorded-side truncation. Adds an ellipsis suffix when the result was
    /// actually capped.
    /// </summary>
    private static string? Truncate(string? text, int maxLength)
    {
        // A null result stays null rather than becoming an empty string.
        if (text is null) return null;
        // Text of exactly maxLength is returned unchanged, with no suffix.
        if (text.Length <= maxLength) return text;
        // The suffix is added after the cap, so the result is longer than maxLength. For example,
        // a 12000-char result with maxLength 10000 becomes 10000 chars plus " …(truncated)", for
        // 10013 chars in total.
        return text.Substring(0, maxLength) + " …(truncated)";
    }
}
