using WelriTia.TOMWrapper;

namespace WelriTia.Shared.Services;

/// <summary>
/// Pure helpers that decide when a refresh-policy-driven request is applicable. "Apply Refresh
/// Policy" in the Advanced Refresh dialog and Refresh &amp; Process needs a refresh
/// policy, refreshable type, real table scope, and a target with <c>RefreshPolicy</c>.
/// </summary>
internal static class RefreshPolicyGating
{
    /// <summary>True for types that produce a tabular refresh command understood by the Advanced Refresh UI.</summary>
    public static bool IsIncrementalRefreshCompatibleType(RefreshType refreshType) => refreshType switch
    {
        RefreshType.Automatic => true,
        RefreshType.DataOnly => true,
        RefreshType.Full => true,
        _ => false,
    };

    /// <summary>True when a policy-driven request (UI clause or Toolbox checkbox) is feasible before bundle-level checks.</summary>
    public static bool IsRefreshPolicyApplicable(RefreshType refreshType, bool anyTargetHasRefreshPolicy, bool partitionScope)
    {
        // All three must hold, and partition scope vetoes the rest. For example, a Full refresh of
        // a table with a policy passes, but the same request on a partition does not.
        return !partitionScope && anyTargetHasRefreshPolicy && IsIncrementalRefreshCompatibleType(refreshType);
    }
}
