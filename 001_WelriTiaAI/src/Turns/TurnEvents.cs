using Microsoft.Extensions.AI;
using WelriTia.Shared.Contracts.AI;

namespace WelriTia.AI.Turns;

/// <summary>
/// One step of a streamed agent turn, as produced by <see cref="AgentRunner"/> and
/// <see cref="ArtifactTagAdapter"/>.
/// </summary>
internal abstract record TurnEvent;

/// <summary>A piece of model text as it streams in, before artifact tags are split out.</summary>
internal sealed record TextDeltaEvent(string Text) : TurnEvent;

/// <summary>The model called a tool.</summary>
internal sealed record ToolCallStartedEvent(string CallId, string Name, IDictionary<string, object> Arguments) : TurnEvent;

/// <summary>A tool call finished; <see cref="ArtifactId"/> names the artifact the tool created, if any.</summary>
internal sealed record ToolCallCompletedEvent(string CallId, string Name, bool Failed, string ArtifactId, string ResultText) : TurnEvent;

/// <summary>The provider reported token usage.</summary>
internal sealed record UsageReportedEvent(UsageContent Usage) : TurnEvent;

/// <summary>Chat text outside artifact tags.</summary>
internal sealed record ChatTextEvent(string Text) : TurnEvent;

/// <summary>
/// An artifact tag opened. <see cref="IsPreview"/> marks the preview of an artifact a tool already
/// created, which has no <see cref="Artifact"/> of its own.
/// </summary>
internal sealed record ArtifactStartedEvent(string Type, string Title, IReadOnlyDictionary<string, string> Attributes, AIChatArtifact Artifact, bool IsPreview) : TurnEvent;

/// <summary>Text inside an artifact tag; <see cref="Buffering"/> while fewer than 200 characters have gathered.</summary>
internal sealed record ArtifactContentEvent(string Content, bool Buffering) : TurnEvent;

/// <summary>An artifact tag closed; <see cref="Artifact"/> is null for a preview.</summary>
internal sealed record ArtifactCompletedEvent(AIChatArtifact Artifact, string TagName) : TurnEvent;
