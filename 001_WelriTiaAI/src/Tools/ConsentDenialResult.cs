using System.ComponentModel;
using WelriTia.Shared.Contracts.AI;

namespace WelriTia.AI.Tools;

/// <summary>
/// Formats a denied-gate tool result. Managed-policy denials are non-retryable by design: the
/// model must see that the user cannot grant the permission.
/// </summary>
[Localizable(false)]
internal static class ConsentDenialResult
{
    /// <summary>
    /// A policy denial replaces the caller's message with the fixed non-retryable text; a plain
    /// user decline returns declinedMessage unchanged.
    /// </summary>
    public static ToolOutcome For(ConsentResult consent, string activity, string declinedMessage) =>
        ToolResult.Error(consent.DeniedByPolicy ? PolicyMessage(activity) : declinedMessage);

    /// <summary>
    /// Formats a non-retryable managed-policy denial message. <paramref name="activity"/> reads e.g. "Reading open documents".
    /// </summary>
    public static string PolicyMessage(string activity) =>
        $"{activity} is blocked by your organization's policy. This cannot be granted by the user - " +
        $"do not ask for permission and do not retry; tell the user their organization's policy blocks it.";
}
