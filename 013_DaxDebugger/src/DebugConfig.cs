/*
 * Holds one static, settable debug session provider, null until something assigns it.
 */
namespace Dax.Debugger
{
    internal static class DebugConfig
    {
        public static IDebugSessionProvider Provider { get; set; }
    }
}
