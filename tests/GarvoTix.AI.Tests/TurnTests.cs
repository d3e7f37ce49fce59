/*
 * Tests three parts of the AI turn code: AgentRunner driving a chat client through one tool call,
 * PromptAssembler's caching mark on the turn messages, and saving and loading a Transcript.
 * ToolCallingModel picks its reply from the last message it receives. With no function result
 * there, it streams a get_time call plus token usage; otherwise it streams text built from that
 * result. The function-invocation layer wrapped around it runs the tool between the two model
 * calls. The transcript test serializes to JSON, appends an entry of an unknown kind and expects
 * the load to drop it.
 */
using System.Runtime.CompilerServices;
using System.Text.Json;
using Microsoft.Extensions.AI;
using WelriTia.AI.Prompting;
using WelriTia.AI.Transcripts;
using WelriTia.AI.Turns;
using Xunit;

namespace GarvoTix.AI.Tests;

public class TurnTests
{
    /// <summary>
    /// A model stand-in for one tool round trip: it asks for get_time first, and answers with text
    /// built from the tool result once the last message carries it.
    /// </summary>
    private sealed class ToolCallingModel : IChatClient
    {
        /// <summary>
        /// Counts streaming calls, including those reached through GetResponseAsync. The agent test
        /// expects exactly two.
        /// </summary>
        public int Calls;

        public async IAsyncEnumerable<ChatResponseUpdate> GetStreamingResponseAsync(IEnumerable<ChatMessage> messages, ChatOptions options = null,
            [EnumeratorCancellation] CancellationToken cancellationToken = default)
        {
            Calls++;
            // Yield returns control to the caller before any update is produced, so the stream is
            // truly asynchronous.
            await Task.Yield();
            // Only the newest message is inspected. After the tool has run, its result is that
            // message, which switches the reply from a call to text.
            var result = messages.Last().Contents.OfType<FunctionResultContent>().FirstOrDefault();
            if (result is null)
            {
                // One update carries both the call and the usage. Usage is therefore reported for
                // the first model call only, which is why the test expects a single
                // UsageReportedEvent.
                yield return new ChatResponseUpdate(ChatRole.Assistant, new List<AIContent>
                {
                    new FunctionCallContent("call-1", "get_time", new Dictionary<string, object> { ["zone"] = "UTC" }),
                    new UsageContent(new UsageDetails { InputTokenCount = 10, OutputTokenCount = 2 }),
                });
                yield break;
            }
            yield return new ChatResponseUpdate(ChatRole.Assistant, "It is ");
            // The second piece is the result's string form, here 12:00 UTC.
            yield return new ChatResponseUpdate(ChatRole.Assistant, result.Result?.ToString());
        }

        /// <summary>
        /// Collects the streamed updates into one response, so both paths go through the same logic
        /// and counter.
        /// </summary>
        public Task<ChatResponse> GetResponseAsync(IEnumerable<ChatMessage> messages, ChatOptions options = null, CancellationToken cancellationToken = default) =>
            GetStreamingResponseAsync(messages, options, cancellationToken).ToChatResponseAsync(cancellationToken);

        /// <summary>
        /// Returns null for every service type and key.
        /// </summary>
        public object GetService(Type serviceType, object serviceKey = null) => null;

        public void Dispose() { }
    }

    [Fact]
    public async Task Agent_turn_runs_a_tool_call_and_streams_the_answer()
    {
        var model = new ToolCallingModel();
        // UseFunctionInvocation runs the calls the model asks for against the tools in the options
        // and sends their results back in a second request.
        var client = new ChatClientBuilder(model).UseFunctionInvocation().Build();
        var tool = AIFunctionFactory.Create((string zone) => "12:00 " + zone, "get_time");
        var options = new ChatOptions { Tools = new List<AITool> { tool } };
        var runner = new AgentRunner();

        var events = new List<TurnEvent>();
        await foreach (var e in runner.RunAsync(client, new List<ChatMessage> { new(ChatRole.User, "time?") }, options, CancellationToken.None))
            events.Add(e);

        var started = Assert.Single(events.OfType<ToolCallStartedEvent>());
        Assert.Equal(("call-1", "get_time"), (started.CallId, started.Name));
        var completed = Assert.Single(events.OfType<ToolCallCompletedEvent>());
        Assert.Equal("get_time", completed.Name);
        Assert.False(completed.Failed);
        Assert.Contains("12:00 UTC", completed.ResultText);
        Assert.Single(events.OfType<UsageReportedEvent>());
        // Text deltas joined in order give the full answer from the second call: "It is " followed
        // by "12:00 UTC".
        Assert.Equal("It is 12:00 UTC", string.Concat(events.OfType<TextDeltaEvent>().Select(t => t.Text)));
        Assert.Equal(2, model.Calls);
        // ToolCallsSeen counts over the whole run, and this run has one call.
        Assert.Equal(1, runner.ToolCallsSeen);
    }

    [Fact]
    public void Prompt_marks_only_the_last_user_block_for_caching()
    {
        var user = new ChatMessage(ChatRole.User, new List<AIContent> { new TextContent("context"), new TextContent("question") });
        var tail = new[] { new ChatMessage(ChatRole.Assistant, "a"), new ChatMessage(ChatRole.User, "b") };

        // With markAnthropicBreakpoint true, the same user message object must come first,
        // followed by the tail in order. Only that message's last content block may be marked.
        var messages = PromptAssembler.BuildTurnMessages(user, tail, markAnthropicBreakpoint: true);

        Assert.Same(user, messages[0]);
        Assert.Equal(new[] { "a", "b" }, messages.Skip(1).Select(m => m.Text));
        // The mark is detected as any entry in AdditionalProperties. The second block, question,
        // must have one and the first, context, none.
        Assert.True(user.Contents[1].AdditionalProperties?.Count > 0);
        Assert.True(user.Contents[0].AdditionalProperties is null || user.Contents[0].AdditionalProperties.Count == 0);

        var plain = new ChatMessage(ChatRole.User, "q");
        // The returned list is discarded, because the test only checks that, with the flag false,
        // the message is left unmarked.
        PromptAssembler.BuildTurnMessages(plain, Array.Empty<ChatMessage>(), markAnthropicBreakpoint: false);
        Assert.True(plain.Contents[0].AdditionalProperties is null || plain.Contents[0].AdditionalProperties.Count == 0);
    }

    [Fact]
    public void Transcript_round_trips_through_its_saved_form()
    {
        var transcript = new Transcript();
        var assistant = new AssistantEntry(new List<AssistantSegment> { new TextSegment("Done. "), new UiMarkerSegment("[tool]", "call-1"), new TextSegment("Bye.") })
        {
            MessageId = "m2",
            Timestamp = new DateTime(2026, 1, 2, 3, 4, 5),
            ToolInvocations = new List<ToolInvocation> { new("call-1", "search_model", false, "3 hits") },
        };
        // A system message is passed in, but the restored transcript holds only two entries, so
        // RecordTurn is expected to keep just the user message and the reply.
        transcript.RecordTurn(new[] { new ChatMessage(ChatRole.System, "sys"), new ChatMessage(ChatRole.User, "Hi") { MessageId = "m1" } }, assistant);

        var json = JsonSerializer.Serialize(TranscriptSerialization.ToData(transcript));
        var saved = JsonSerializer.Deserialize<List<TranscriptEntryData>>(json);
        // An entry of a kind this code does not know is added to the saved list. FromData must
        // skip it, keeping the count at two.
        saved.Add(new TranscriptEntryData("from-a-newer-build", Text: "x"));
        var restored = TranscriptSerialization.FromData(saved);

        Assert.Equal(2, restored.Entries.Count);
        var user = Assert.IsType<UserEntry>(restored.Entries[0]);
        Assert.Equal(("Hi", "m1"), (user.Text, user.MessageId));
        var reply = Assert.IsType<AssistantEntry>(restored.Entries[1]);
        // Segments and tool invocations are compared element by element.
        Assert.Equal(assistant.Segments, reply.Segments);
        Assert.Equal(assistant.ToolInvocations, reply.ToolInvocations);
        Assert.Equal(assistant.Timestamp, reply.Timestamp);
        // Provider messages keep only the text segments, in order, and drop the UI marker: "Done.
        // " plus "Bye." gives "Done. Bye.".
        Assert.Equal(new[] { "Hi", "Done. Bye." }, restored.ToProviderMessages().Select(m => m.Text));
    }
}
