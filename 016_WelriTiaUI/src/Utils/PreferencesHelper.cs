using WelriTia.Shared.Services;

namespace WelriTia.UI
{
    /// <summary>The program's preferences as the preferences provider holds them.</summary>
    internal static class PreferencesHelper
    {
        public static Preferences Current => Program.DI<IPreferencesProvider>().Current;

        /// <summary>Writes the user interface preferences back to their file.</summary>
        public static void Save(UI.Services.UiPreferences preferences) => preferences.Save(Program.DI<IPreferencesService>());
    }
}
