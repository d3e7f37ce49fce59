using System.Text.Json.Serialization;

namespace WelriTia.AI.Transcripts;

/// <summary>	
/// A tool call aggregate entry in a session transcript.
/// <see cref="CallId"/> links the invocation with its <see cref="UiMarkerSegment"/>;
/// <see cref="Name"/> is the tool name; <see cref="Failed"/> signals whether the tool call failed; <see cref="ResultText"/> is the full tool response as a string.
/// </summary>
internal sealed record ToolInvocationData(string CallId, string Name, bool Failed, string ResultText);
