using System.Collections.Generic;
using WelriTia.Shared.Interaction;

namespace WelriTia.Shared.Scripting;

/// <summary>
/// One macro action as saved in MacroActions.json: its C# code, the condition enabling it and
/// the selection contexts it is offered in.
/// </summary>
public class MacroJson
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Tooltip { get; set; }
    /// <summary>A C# boolean expression; empty means always enabled.</summary>
    public string Enabled { get; set; }
    /// <summary>The script run when the macro is invoked.</summary>
    public string Execute { get; set; }
    public Context ValidContexts { get; set; }
}

/// <summary>A macro and the module code generated for it, with the #r references it loads.</summary>
internal sealed record RewrittenMacro(MacroJson Macro, string Code, IReadOnlyList<string> References);
