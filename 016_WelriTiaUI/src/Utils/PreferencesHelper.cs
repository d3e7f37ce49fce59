using WelriTia.Shared.Services;

namespace WelriTia.UI
{
    /// <summary>The program's preferences as the preferences provider holds them.</summary>
    internal static class PreferencesHelper
    {
        public static Preferences Current => Program.DI<IPreferencesProvider>().Current;
    }
}
