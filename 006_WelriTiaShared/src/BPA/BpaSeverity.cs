using System;

namespace WelriTia.Shared.BPA;

/// <summary>
/// Severity threshold semantics shared by desktop BPA UI and headless CLI.
/// </summary>
internal static class BpaSeverity
{
    public const int WarningThreshold = 1;
    public const int ErrorThreshold = 3;

    /// <summary>
    /// 3 and above gives "Error", 1–2 gives "Warning", and 0 or below gives "Info". For example, 2
    /// → "Warning".
    /// </summary>
    public static string ToLabel(int severity)
    {
        if (severity >= ErrorThreshold)
            return "Error";
        if (severity >= WarningThreshold)
            return "Warning";
        return "Info";
    }

    /// <summary>
    /// Maps --fail-on / gate threshold options to a minimum severity value.
    /// error  → 3 (default; only severity-3 rules count)
    /// warning → 1 (severity-1 and above)
    /// </summary>
    public static int ThresholdFor(string failOn)
    {
        // Case and surrounding whitespace are ignored, so null, "" or "  " all mean the error
        // threshold of 3.
        return failOn?.Trim().ToLowerInvariant() switch
        {
            null or "" or "error" => ErrorThreshold,
            "warning" => WarningThreshold,
            _ => throw new ArgumentException(
                $"Unknown fail-on threshold '{failOn}'. Valid values: error, warning."),
        };
    }
}
