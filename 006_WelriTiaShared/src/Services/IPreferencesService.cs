/*
 * Loads and saves preferences by file name, plain or encrypted; only plain loads require
 * IPreferences, and success comes back through an out flag.
 */
namespace WelriTia.Shared.Services
{
    internal interface IPreferencesService
    {
        T Load<T>(string preferencesFileName, out bool success) where T : IPreferences, new();
        void Save(string preferencesFileName, object serializablePreferences);
        public T LoadEncrypted<T>(string preferencesFileName, out bool success) where T : new();
        public void SaveEncrypted(string preferencesFileName, object serializablePreferences);
    }
}
