/*
 * Loads macro definitions from JSON asynchronously and saves them back synchronously.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WelriTia.Shared.Scripting;

internal interface IMacroJsonLoader
{
    Task<List<MacroJson>> LoadFromJsonAsync();
    void SaveToJson(IEnumerable<MacroJson> macros);
}
