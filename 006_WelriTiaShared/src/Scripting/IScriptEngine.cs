using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WelriTia.Shared.Scripting;

/// <summary>
/// Compiles C# scripts and the user's macro actions (see <see cref="ScriptEngine"/>).
/// </summary>
internal interface IScriptEngine
{
    CompileInfo CompileScript(string script, bool analyzeSafety);
    Task CompileMacroActionsAsync(IEnumerable<MacroJson> macros);
    Action<IMacroActionCreator> AddMacroActions { get; }
}
