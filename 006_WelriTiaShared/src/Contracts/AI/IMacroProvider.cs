using System.Collections.Generic;
using WelriTia.Shared.Scripting;

namespace WelriTia.Shared.Contracts.AI;

/// <summary>
/// The user's macro library as the AI module reads it (get_macros).
/// </summary>
public interface IMacroProvider
{
    IReadOnlyList<MacroJson> GetMacros();
}
