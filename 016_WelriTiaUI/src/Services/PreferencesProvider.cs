using WelriTia.Shared.Services;

namespace WelriTia.UI.Services;

/// <summary>
/// The preferences in effect: read from Preferences.json on first use and then shared, so a change made
/// through <see cref="Current"/> is seen everywhere and saved by whoever saves it.
/// </summary>
internal class PreferencesProvider(IPreferencesService preferencesService) : IPreferencesProvider
{
    private Preferences current;

    public Preferences Current => current ??= preferencesService.Load<Preferences>(PreferencesService.PreferencesFileName, out _);
}
