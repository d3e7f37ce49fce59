using Microsoft.Extensions.AI;

namespace WelriTia.AI.Transcripts;

/// <summary>
/// The visible history of one conversation: what the chat shows and what is saved. Each turn adds
/// the user's input and the assistant's reply; <see cref="ToProviderMessages"/> gives the history
/// back as the messages the model sees on the next request.
/// </summary>
internal sealed class Transcript
{
    private readonly List<TranscriptEntry> _entries;

    public Transcript() : this(new List<TranscriptEntry>()) { }

    private Transcript(List<TranscriptEntry> entries) => _entries = entries;

    public IReadOnlyList<TranscriptEntry> Entries => _entries;

    public bool IsEmpty => _entries.Count == 0;

    public static Transcript FromEntries(IEnumerable<TranscriptEntry> entries) => new(entries.ToList());

    /// <summary>
    /// Records one turn: a user entry for each user message of the input that carries text, then
    /// the assistant's reply when there is one.
    /// </summary>
    public void RecordTurn(IEnumerable<ChatMessage> inputMessages, AssistantEntry assistant)
    {
        foreach (var message in inputMessages)
        {
            if (message.Role == ChatRole.User && !string.IsNullOrEmpty(message.Text))
                _entries.Add(new UserEntry(message.Text) { MessageId = message.MessageId, Timestamp = DateTime.Now });
        }
        if (assistant is not null)
            _entries.Add(assistant);
    }

    /// <summary>
    /// The history as chat messages, oldest first. Assistant replies carry their text segments only;
    /// UI markers are not sent. A compaction summary stands in for the turns it replaced.
    /// </summary>
    public List<ChatMessage> ToProviderMessages()
    {
        var messages = new List<ChatMessage>(_entries.Count);
        foreach (var entry in _entries)
        {
            ChatMessage message = entry switch
            {
                UserEntry user => new ChatMessage(ChatRole.User, user.Text),
                AssistantEntry assistant => new ChatMessage(ChatRole.Assistant,
                    string.Concat(assistant.Segments.OfType<TextSegment>().Select(s => s.Text))),
                LegacyTextEntry legacy => new ChatMessage(new ChatRole(legacy.Role), legacy.Text),
                CompactionSummaryEntry summary => new ChatMessage(ChatRole.User, summary.Text),
                _ => null,
            };
            if (message is null) continue;
            message.MessageId = entry.MessageId;
            messages.Add(message);
        }
        return messages;
    }
}

/// <summary>One entry of a <see cref="Transcript"/>.</summary>
internal abstract record TranscriptEntry
{
    public string MessageId { get; init; }
    public DateTime Timestamp { get; init; }
}

/// <summary>What the user wrote.</summary>
internal sealed record UserEntry(string Text) : TranscriptEntry;

/// <summary>
/// One assistant reply: its text and UI-marker segments in display order, and the tools it called.
/// </summary>
internal sealed record AssistantEntry(IReadOnlyList<AssistantSegment> Segments) : TranscriptEntry
{
    public IReadOnlyList<ToolInvocation> ToolInvocations { get; init; } = Array.Empty<ToolInvocation>();
}

/// <summary>A message saved before transcripts had typed entries, kept with its role.</summary>
internal sealed record LegacyTextEntry(string Role, string Text) : TranscriptEntry;

/// <summary>A summary that replaced older turns when the history was compacted.</summary>
internal sealed record CompactionSummaryEntry(string Text) : TranscriptEntry;

/// <summary>One piece of an assistant reply.</summary>
internal abstract record AssistantSegment(string Text);

/// <summary>Reply text.</summary>
internal sealed record TextSegment(string Text) : AssistantSegment(Text);

/// <summary>A place in the reply where the UI shows a tool call; <see cref="CallId"/> links it to its <see cref="ToolInvocation"/>.</summary>
internal sealed record UiMarkerSegment(string Text, string CallId) : AssistantSegment(Text);

/// <summary>
/// One tool call of a reply and its result. A retained invocation keeps its full result text.
/// </summary>
internal sealed record ToolInvocation(string CallId, string Name, bool Failed, string ResultText)
{
    public bool IsRetained { get; init; }
}

/// <summary>
/// Saved form of a <see cref="TranscriptEntry"/>; <see cref="Kind"/> tells which entry it is.
/// </summary>
internal sealed record TranscriptEntryData(
    string Kind,
    string Text = null,
    string Role = null,
    string MessageId = null,
    DateTime Timestamp = default,
    List<AssistantSegmentData> Segments = null,
    List<ToolInvocationData> ToolInvocations = null);

/// <summary>Saved form of an <see cref="AssistantSegment"/>.</summary>
internal sealed record AssistantSegmentData(string Kind, string Text, string CallId);
