using WelriTia.Shared.Interaction;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;

namespace WelriTia.UI.Services.Actions
{
    /// <summary>
    /// Where a model action belongs (the shortcut list files it under Macros, Model or Selection).
    /// </summary>
    internal static class ModelActionScope
    {
        /// <summary>A macro: an action that runs a stored script.</summary>
        public static bool IsMacro(this ModelAction action) => action is IScriptAction;

        /// <summary>An action on the model as a whole rather than on the selected objects.</summary>
        public static bool IsModelScope(this ModelAction action) => action.ValidContexts == Context.Model;
    }
}
