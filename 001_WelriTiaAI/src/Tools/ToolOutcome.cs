using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace WelriTia.AI.Tools;

/// <summary>
/// Shared JSON options for serializing tool results.
/// </summary>
internal static class ToolJson
{
    public static readonly JsonSerializerOptions ResultOptions = new()
    {
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
    };
}

/// <summary>
/// Outcome of a tool invocation: the text returned to the model, whether it is an error,
/// and an optional artifact reference.
/// </summary>
internal sealed record ToolOutcome(string Message, bool IsError = false, string? ArtifactId = null);

/// <summary>
/// Outcome constructors.
/// </summary>
internal static class ToolResult
{
    /// <summary>
    /// The one-argument Success and Error differ only in IsError, and both leave ArtifactId null.
    /// </summary>
    public static ToolOutcome Success(string message) => new(message);
    public static ToolOutcome Error(string message) => new(message, IsError: true);

    /// <summary>Error carrying an artifact reference, so clients can fetch the full output.</summary>
    public static ToolOutcome Error(string message, string artifactId) => new(message, IsError: true, ArtifactId: artifactId);

    /// <summary>Success carrying an artifact reference, so clients can fetch the full output.</summary>
    public static ToolOutcome Success(string message, string artifactId) => new(message, IsError: false, ArtifactId: artifactId);
}
