/*
 * Splits streamed assistant text into plain chat text and blocks delimited by artifact tags,
 * turning parser callbacks into turn events. Each public call clears and refills one shared
 * pending list and returns it, so a caller must consume the events before its next call. A new tag
 * creates an artifact whose body accumulates until the end tag, where the code is stored. Results
 * from the two script-writing tools are replayed through the same parser as a synthetic tag for an
 * artifact already in the conversation, which is reported as existing rather than created anew.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WelriTia.AI.Tools;
using WelriTia.Shared.Contracts.AI;
using WelriTia.Shared.Scripting;
using WelriTia.Utils;

namespace WelriTia.AI.Turns;

internal sealed class ArtifactTagAdapter
{
    private static readonly HashSet<string> ArtifactToolNames = new()
    {
        "write_csharp_script",
        "write_dax_query",
    };

    private readonly ConversationWrapper _conversation;
    private readonly StreamingXmlTagParser _parser;
    private readonly List<TurnEvent> _pending = new();
    private readonly HashSet<string> _toolCreatedArtifactIds = new(StringComparer.Ordinal);
    private AIChatArtifact _currentArtifact;
    private StringBuilder _artifactBuilder;
    /// <summary>
    /// True from a tag start until its first non-blank content, marking where leading whitespace
    /// gets trimmed.
    /// </summary>
    private bool _tagStarted;
    private bool _insideArtifactTag;

    public ArtifactTagAdapter(ConversationWrapper conversation)
    {
        _conversation = conversation;
        _parser = new StreamingXmlTagParser(new[] { "artifact" });
        _parser.OnRegularContent += OnRegularContent;
        _parser.OnTagStart += OnTagStart;
        _parser.OnTagContent += OnTagContent;
        _parser.OnTagEnd += OnTagEnd;
    }

    public IReadOnlyList<TurnEvent> ProcessText(string text)
    {
        _pending.Clear();
        _parser.ProcessChunk(text);
        return _pending;
    }

    public IReadOnlyList<TurnEvent> OnToolResult(ToolCallCompletedEvent result)
    {
        _pending.Clear();
        if (result.Name is { Length: > 0 } && ArtifactToolNames.Contains(result.Name))
        {
            var artifactTag = BuildArtifactTagFromToolResult(result.Name, result.ArtifactId);
            AIToolLogger.Log($"[Streaming] Artifact tag for {result.Name}: {(artifactTag is null ? "null" : "generated")}");
            if (artifactTag is not null)
            {
                // The id is recorded before parsing so that OnTagStart treats the synthetic tag as
                // an existing artifact.
                if (result.ArtifactId is { } artifactId)
                {
                    _toolCreatedArtifactIds.Add(artifactId);
                }

                _parser.ProcessChunk(artifactTag);
            }
        }

        return _pending;
    }

    public IReadOnlyList<TurnEvent> Flush()
    {
        _pending.Clear();
        _parser.Flush();
        // A tag still open at the end of the stream is closed here, so its artifact is completed
        // rather than left pending.
        if (_insideArtifactTag)
        {
            OnTagEnd("artifact");
        }

        return _pending;
    }

    private void OnRegularContent(string content)
    {
        _pending.Add(new ChatTextEvent(content));
    }

    private void OnTagStart(string tagName, Dictionary<string, string> attributes)
    {
        if (tagName != "artifact")
        {
            return;
        }

        _insideArtifactTag = true;

        var type = attributes.TryGetValue("type", out var artifactType) ? artifactType : "unknown";
        var title = attributes.TryGetValue("title", out var artifactTitle) ? artifactTitle : "AI script";
        var providedId = attributes.TryGetValue("id", out var id) ? id : null;
        // Tags naming a tool-created id emit a start with no artifact object and leave the builder
        // null. Their content then passes through unstored, and the end event carries a null
        // artifact.
        if (providedId is not null && _toolCreatedArtifactIds.Contains(providedId))
        {
            ResetCurrentArtifact();
            _tagStarted = true;
            _pending.Add(new ArtifactStartedEvent(type, title, attributes, null, true));
            return;
        }

        _currentArtifact = AIChatArtifactFactory.Create(type, title, attributes);
        _artifactBuilder = new StringBuilder();
        _tagStarted = true;
        // Replaces any id the model wrote with the factory's id, so the start event reports the id
        // the artifact actually has.
        attributes["id"] = _currentArtifact.Id;
        _pending.Add(new ArtifactStartedEvent(type, title, attributes, _currentArtifact, false));
    }

    private void OnTagContent(string content)
    {
        if (_tagStarted)
        {
            // Whitespace-only chunks right after the start tag are dropped, and the first real
            // chunk loses its leading whitespace; for example, "\n  var x" becomes "var x".
            if (string.IsNullOrWhiteSpace(content))
            {
                return;
            }

            content = content.TrimStart();
            _tagStarted = false;
        }

        _artifactBuilder?.Append(content);

        // True while the stored body is under 200 characters after this append. For example, 150
        // characters gives true, and a later chunk reaching 230 gives false. It is always false
        // when there is no builder.
        var bufferingContent = _artifactBuilder is not null && _artifactBuilder.Length < 200;
        _pending.Add(new ArtifactContentEvent(content, bufferingContent));
    }

    private void OnTagEnd(string tagName)
    {
        AIChatArtifact completedArtifact = null;
        if (_currentArtifact is not null && _artifactBuilder is not null)
        {
            _currentArtifact.CodeContent = _artifactBuilder.ToString();

            if (_currentArtifact is AIChatDaxQueryArtifact daxQueryArtifact)
            {
                daxQueryArtifact.Query = _artifactBuilder.ToString();
            }

            if (_currentArtifact is AIChatCSharpArtifact cSharpArtifact)
            {
                AnalyzeScriptSafety(cSharpArtifact);
            }

            completedArtifact = _currentArtifact;
        }

        // Clearing the builder here stops any later text from being appended to the finished
        // artifact.
        ResetCurrentArtifact();
        _insideArtifactTag = false;
        _pending.Add(new ArtifactCompletedEvent(completedArtifact, tagName));
    }

    private void ResetCurrentArtifact()
    {
        _currentArtifact = null;
        _artifactBuilder = null;
    }

    private static void AnalyzeScriptSafety(AIChatCSharpArtifact artifact)
    {
        // Blank code skips the analysis and leaves IsSafe and the related fields unchanged.
        if (string.IsNullOrWhiteSpace(artifact.CodeContent))
        {
            return;
        }

        var safetyResult = ScriptEngine.QuickAnalyzeScriptSafety(artifact.CodeContent);

        artifact.IsSafe = safetyResult.IsSafe;
        artifact.HasReferenceDirective = safetyResult.HasReferenceDirective;
        artifact.UnsafeNamespaces = safetyResult.UnsafeNamespaces;
        artifact.SafetyWarning = safetyResult.GetWarningMessage();
    }

    private string BuildArtifactTagFromToolResult(string toolName, string artifactId)
    {
        // Returning null means nothing is fed to the parser, so the tool result produces no
        // events.
        if (artifactId is null)
        {
            return null;
        }

        var artifact = _conversation.Artifacts.FirstOrDefault(a => a.Id == artifactId);
        if (artifact is null)
        {
            return null;
        }

        var artifactType = toolName switch
        {
            "write_csharp_script" => "csharp",
            "write_dax_query" => "dax-query",
            _ => "unknown"
        };
        var unsafeAttr = "";
        if (artifact is AIChatCSharpArtifact csharpArtifact && !csharpArtifact.IsSafe)
        {
            unsafeAttr = " unsafe=\"true\"";
        }

        var codePreview = GetCodePreview(artifact.CodeContent, 10);
        return $"<artifact type=\"{artifactType}\" id=\"{artifact.Id}\" title=\"{XmlTextEscaping.EscapeAttribute(artifact.Title)}\"{unsafeAttr}>{codePreview}</artifact>";
    }

    private static string GetCodePreview(string code, int maxLines)
    {
        if (string.IsNullOrWhiteSpace(code))
        {
            return string.Empty;
        }

        var lines = code.Split('\n').Take(maxLines);
        return XmlTextEscaping.EscapeContent(string.Join("\n", lines));
    }
}
