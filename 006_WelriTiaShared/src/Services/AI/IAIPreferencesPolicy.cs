#region Imports

using System.Text.Json;


#endregion

namespace WelriTia.Shared.Services.AI;

/// <summary>
/// Resolve returns a separate effective type, so raw user settings can't be used where the enforced
/// ones are needed.
/// </summary>
internal interface IAIPreferencesPolicy
{
    /// <summary>
    /// Returns the user preferences with the administrator policy applied.
    /// </summary>
    EffectiveAIPreferences Resolve(AIPreferences user);
}
