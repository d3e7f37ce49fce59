// Polyfill: Environment.TickCount64 (.NET Core 3.0), which net48 lacks (not in the Polyfill package).
namespace System;

[Microsoft.CodeAnalysis.Embedded]
internal static class EnvironmentPolyfill
{
    extension(Environment)
    {
        /// <summary>Milliseconds on a monotonic clock, in 64 bits so it never wraps.</summary>
        public static long TickCount64 => Diagnostics.Stopwatch.GetTimestamp() / (Diagnostics.Stopwatch.Frequency / 1000);
    }
}
