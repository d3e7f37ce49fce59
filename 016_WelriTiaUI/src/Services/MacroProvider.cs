using System.Collections.Generic;
using WelriTia.Shared.Contracts.AI;
using WelriTia.Shared.Scripting;

namespace WelriTia.UI.Services
{
    /// <summary>
    /// Hands the AI module the macros as saved in MacroActions.json.
    /// </summary>
    internal class MacroProvider : IMacroProvider
    {
        private readonly IMacroJsonLoader loader;

        public MacroProvider(IMacroJsonLoader loader) => this.loader = loader;

        // The loader reads without capturing the caller's context, so waiting here cannot deadlock
        // the UI thread.
        public IReadOnlyList<MacroJson> GetMacros() => loader.LoadFromJsonAsync().GetAwaiter().GetResult();
    }
}
