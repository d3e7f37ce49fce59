/*
 * Pairs a violation kind with the user-facing message that BlockedReason joins with spaces.
 */
namespace WelriTia.Shared.Services.AI;

internal sealed record AiPolicyViolation(AiPolicyViolationKind Kind, string Message);
