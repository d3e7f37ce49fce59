using System.Text;
using WelriTia.AI.Transcripts;
using WelriTia.Shared.Contracts.AI;

namespace WelriTia.AI.Turns;

/// <summary>
/// The display state of one streamed assistant reply, fed with turn events by
/// <see cref="ArtifactStreamingProcessor"/>: the reply text (artifact tags written back with the
/// artifact's id), its segments in display order (text, and a UI marker where each tool call ran),
/// and the tool call whose progress is showing. The chat window's two <see cref="IChatInterop"/> views
/// (its messages and its tool progress) declare no members, so the renderer keeps that state itself.
/// </summary>
internal sealed class ChatUiRenderer
{
    private readonly StringBuilder _text = new();
    /// <summary>Reply text not yet sealed into a segment.</summary>
    private readonly StringBuilder _activeText = new();
    private readonly List<AssistantSegment> _committedSegments = new();
    /// <summary>Length of <see cref="_text"/> when the last text delta was fully rendered.</summary>
    private int _textHighWater;
    /// <summary>The tool call whose progress is showing, or null.</summary>
    private ToolCallStartedEvent _activeToolCall;

    public ChatUiRenderer(IChatInterop chat, IChatInterop toolProgress, string initialContent)
    {
        if (!string.IsNullOrEmpty(initialContent))
            Append(initialContent);
    }

    /// <summary>Id of the reply; the returned message and its transcript entry both carry it.</summary>
    public string MessageId { get; } = Guid.NewGuid().ToString("N");

    /// <summary>The reply text so far.</summary>
    public string Text => _text.ToString();

    /// <summary>Text is about to show: tool progress is hidden first.</summary>
    public Task OnModelTextReceivedAsync() => HideActiveToolProgressAsync();

    /// <summary>Everything produced from the last text delta has been rendered.</summary>
    public void MarkTextHighWater() => _textHighWater = _text.Length;

    public Task OnToolCallStartedAsync(ToolCallStartedEvent toolCall)
    {
        // The marker goes where the rendered text ends, after the text sealed before it.
        SealActiveText(_textHighWater);
        _committedSegments.Add(new UiMarkerSegment(toolCall.Name, toolCall.CallId));
        _activeToolCall = toolCall;
        return Task.CompletedTask;
    }

    public Task OnToolCallCompletedAsync(ToolCallCompletedEvent toolCall)
    {
        if (_activeToolCall?.CallId == toolCall.CallId)
            _activeToolCall = null;
        return Task.CompletedTask;
    }

    public Task HideActiveToolProgressAsync()
    {
        _activeToolCall = null;
        return Task.CompletedTask;
    }

    public Task OnChatTextAsync(ChatTextEvent text)
    {
        Append(text.Text);
        return Task.CompletedTask;
    }

    /// <summary>
    /// The artifact tag is written back into the text with the id of the artifact it built (or of the
    /// tool-created artifact it previews), so the chat can link it to its document.
    /// </summary>
    public Task OnArtifactStartedAsync(ArtifactStartedEvent artifact)
    {
        var tag = new StringBuilder("<artifact");
        foreach (var attribute in artifact.Attributes)
            tag.Append(' ').Append(attribute.Key).Append("=\"").Append(XmlTextEscaping.EscapeAttribute(attribute.Value)).Append('"');
        Append(tag.Append('>').ToString());
        return Task.CompletedTask;
    }

    public Task OnArtifactContentAsync(ArtifactContentEvent content)
    {
        Append(content.Content);
        return Task.CompletedTask;
    }

    public Task OnArtifactCompletedAsync(ArtifactCompletedEvent artifact)
    {
        Append($"</{artifact.TagName}>");
        return Task.CompletedTask;
    }

    /// <summary>The reply is finished: the text still open is sealed into the last segment.</summary>
    public Task CompleteAsync()
    {
        _activeToolCall = null;
        SealActiveText(_text.Length);
        return Task.CompletedTask;
    }

    /// <summary>The segments in display order: those sealed so far, then any text still open.</summary>
    public IReadOnlyList<AssistantSegment> BuildSegments()
    {
        var segments = new List<AssistantSegment>(_committedSegments);
        if (_activeText.Length > 0)
            segments.Add(new TextSegment(_activeText.ToString()));
        return segments;
    }

    private void Append(string text)
    {
        _text.Append(text);
        _activeText.Append(text);
    }

    /// <summary>
    /// Seals the open text up to <paramref name="textPosition"/> (a position in the whole reply) into a
    /// text segment; text after it stays open.
    /// </summary>
    private void SealActiveText(int textPosition)
    {
        var sealLength = Math.Max(0, _activeText.Length - (_text.Length - textPosition));
        if (sealLength == 0) return;
        _committedSegments.Add(new TextSegment(_activeText.ToString(0, sealLength)));
        _activeText.Remove(0, sealLength);
    }
}
