using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Extensions.AI;
using WelriTia.Shared.Services;

namespace WelriTia.AI.Tools
{
    /// <summary>
    /// Reads the <c>severity</c> and <c>limit</c> arguments shared by the tools that list diagnostic
    /// messages, together with the message-to-severity mapping.
    /// </summary>
    [Localizable(false)]
    internal static class MessageListArguments
    {
        private const int DefaultLimit = 25;

        /// <summary>
        /// Upper bound on a requested limit.
        /// </summary>
        public const int MaxLimit = 500;

        /// <summary>
        /// Reads and validates <c>severity</c>. When the argument is absent the result is 'error'.
        /// </summary>
        public static bool TryReadSeverity(
            AIFunctionArguments arguments,
            out string severity,
            [NotNullWhen(false)] out string? error)
        {
            // Severity is case-insensitive; an absent or null argument defaults to "error".
            severity = arguments.TryGetValue("severity", out var raw)
                ? raw?.ToString()?.ToLowerInvariant() ?? "error"
                : "error";

            // Only these four values are accepted; anything else yields an error message and
            // false.
            error = severity is "error" or "warning" or "info" or "all"
                ? null
                : $"Error: Unknown severity '{severity}'. Use error, warning, info or all.";
            return error is null;
        }

        /// <summary>
        /// True when a message of the given type falls inside the requested severity band. Types other
        /// than error and warning fall in the info band.
        /// </summary>
        public static bool Lists(string severity, MessageType type)
        {
            // "all" matches every message type; any type other than Error and Warning counts as
            // info.
            return type switch
            {
                MessageType.Error => severity is "error" or "all",
                MessageType.Warning => severity is "warning" or "all",
                _ => severity is "info" or "all",
            };
        }

        public static int ReadLimit(AIFunctionArguments arguments)
        {
            // A missing or non-integer limit falls back to 25; an integer is clamped to 1..500, so
            // 0 or a negative value becomes 1 and 9000 becomes 500.
            if (!arguments.TryGetValue("limit", out var raw) || !int.TryParse(raw?.ToString(), out var limit))
                return DefaultLimit;
            return Math.Clamp(limit, 1, MaxLimit);
        }
    }
}
