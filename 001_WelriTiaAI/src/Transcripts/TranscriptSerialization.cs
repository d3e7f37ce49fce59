/*
 * Converts a Transcript into a list of TranscriptEntryData records and back. On the way out the
 * record shape is chosen by the entry's runtime type; on the way in it is chosen by the Kind
 * string. ToData throws on an entry type it does not recognise. FromData fills a missing text,
 * segment list, tool list or role with a default, so partial records still load. The Kind
 * constants below are the only link between the two directions.
 */
namespace WelriTia.AI.Transcripts;

/// <summary>
/// Translates between the runtime <see cref="Transcript"/> model and the persisted
/// <see cref="TranscriptEntryData"/> DTOs — the one place that knows both shapes, so the
/// on-disk format stays stable and can be versioned independently of the AI libraries.
/// </summary>
internal static class TranscriptSerialization
{
    /// <summary>
    /// These Kind strings are written into saved data and matched again on load. Renaming one would
    /// send previously saved entries of that kind to the skip branch in FromData.
    /// </summary>
    private const string UserKind = "user";
    private const string AssistantKind = "assistant";
    private const string LegacyKind = "legacy";
    private const string SummaryKind = "summary";
    private const string TextKind = "text";
    private const string MarkerKind = "marker";

    public static List<TranscriptEntryData> ToData(Transcript transcript)
    {
        var result = new List<TranscriptEntryData>(transcript.Entries.Count);
        foreach (TranscriptEntry entry in transcript.Entries)
        {
            // For an assistant entry, each segment is tagged "marker" with its CallId or "text"
            // with a null CallId. An empty tool-invocation list is stored as null, and FromData
            // turns that null back into an empty list, so a round trip keeps the same content.
            TranscriptEntryData data = entry switch
            {
                UserEntry user => new TranscriptEntryData(
                    Kind: UserKind, Text: user.Text,
                    MessageId: user.MessageId, Timestamp: user.Timestamp),
                AssistantEntry assistant => new TranscriptEntryData(
                    AssistantKind,
                    Timestamp: assistant.Timestamp, MessageId: assistant.MessageId,
                    Segments: assistant.Segments.Select(s => new AssistantSegmentData(
                        s is UiMarkerSegment ? MarkerKind : TextKind, s.Text,
                        (s as UiMarkerSegment)?.CallId)).ToList(),
                    ToolInvocations: assistant.ToolInvocations.Count > 0
                        ? assistant.ToolInvocations.Select(t => new ToolInvocationData(
                            t.CallId, t.Name, t.Failed, t.ResultText)).ToList()
                        : null),
                LegacyTextEntry legacy => new TranscriptEntryData(
                    LegacyKind, Text: legacy.Text, Role: legacy.Role,
                    MessageId: legacy.MessageId, Timestamp: legacy.Timestamp),
                CompactionSummaryEntry summary => new TranscriptEntryData(SummaryKind,
                    Text: summary.Text, MessageId: summary.MessageId, Timestamp: summary.Timestamp),
                _ => throw new InvalidOperationException("Unknown transcript entry type: " + entry.GetType().Name),
            };
            result.Add(data);
        }
        return result;
    }

    public static Transcript FromData(IEnumerable<TranscriptEntryData> data)
    {
        var entries = new List<TranscriptEntry>();
        foreach (TranscriptEntryData saved in data)
        {
            // A segment is rebuilt as a UiMarkerSegment only when its Kind is exactly "marker";
            // any other segment kind becomes a TextSegment. A legacy entry with no saved Role is
            // given the assistant role.
            TranscriptEntry? entry = saved.Kind switch
            {
                UserKind => new UserEntry(saved.Text ?? string.Empty),
                AssistantKind => new AssistantEntry((saved.Segments ?? new List<AssistantSegmentData>()).Select<AssistantSegmentData, AssistantSegment>(s =>
                        s.Kind == MarkerKind
                            ? new UiMarkerSegment(s.Text, s.CallId)
                            : new TextSegment(s.Text)).ToList())
                { ToolInvocations = (saved.ToolInvocations ?? new List<ToolInvocationData>()).Select(t =>
                        new ToolInvocation(t.CallId, t.Name, t.Failed, t.ResultText)).ToList() },
                LegacyKind => new LegacyTextEntry(saved.Role ?? AssistantKind, saved.Text ?? string.Empty),
                SummaryKind => new CompactionSummaryEntry(saved.Text ?? string.Empty),
                _ => null, // unknown kind (e.g. written by a newer build) — skip, don't throw
            };
            // The constructors above receive only text, segments or role. MessageId and Timestamp
            // are therefore copied from the saved record afterwards with a with-expression, so
            // every loaded entry keeps its persisted identity and time.
            entry = entry is null ? null : entry with { MessageId = saved.MessageId, Timestamp = saved.Timestamp };
            if (entry is not null) entries.Add(entry);
        }
        return Transcript.FromEntries(entries);
    }
}
