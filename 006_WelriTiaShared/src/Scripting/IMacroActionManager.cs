/*
 * Extends the macro creator by exposing its macros as a read-only list of script actions.
 */
using WelriTia.Shared.Services;

namespace WelriTia.Shared.Scripting;

internal interface IMacroActionManager : IMacroActionCreator
{
    IReadOnlyList<IScriptAction> Macros { get; }
}
