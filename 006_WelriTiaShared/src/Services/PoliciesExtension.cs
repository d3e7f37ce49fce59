/*
 * AI chat counts as enabled only if neither AI nor AI chat is disabled by policy.
 */
namespace WelriTia.Shared.Services;

internal static class PoliciesExtension
{
    public static bool IsAIChatEnabled(this IPolicies policies)
        => !policies.DisableAi && !policies.DisableAiChat;
}
