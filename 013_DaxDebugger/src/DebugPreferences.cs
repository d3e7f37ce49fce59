/*
 * Debugger options: function arguments and the locals popup on by default, table expressions and
 * the watch popup off.
 */
namespace Dax.Debugger
{
    record DebugPreferences (
        bool IncludeTableExpressionsInLocals = false,
        bool IncludeFunctionArgsInLocals = true,
        bool PopupWatchInspector = false,
        bool PopupLocalsInspector = true);
}
