namespace WelriTia.Shared.Audit;

/// <summary>
/// How an audited AI tool call or script ended.
/// </summary>
public enum AiAuditOutcome
{
    Success,
    Failed,
    Cancelled,
    Denied,
    Approved,
    Refused,
    Rejected,
    Errored,
}
