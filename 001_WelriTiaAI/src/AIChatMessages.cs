namespace WelriTia.AI;

/// <summary>
/// Shared constants for error messages.
/// </summary>
internal static class AIChatMessages
{
    /// <summary>
    /// Format: "Error getting AI response: {0}".
    /// </summary>
    public const string ErrorGettingResponse = "Error getting AI response: {0}";
}
