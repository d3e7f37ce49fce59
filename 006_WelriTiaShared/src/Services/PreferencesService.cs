using Newtonsoft.Json;

namespace WelriTia.Shared.Services
{
    /// <summary>
    /// Reads and writes settings files (JSON) in the application data folder; the encrypted forms go
    /// through <see cref="Crypto"/>.
    /// </summary>
    internal class PreferencesService : IPreferencesService
    {
        // Moved here from IPreferencesService: net48 has no static interface members.
        public const string PreferencesFileName = "Preferences.json";

        /// <summary>%LocalAppData%\GarvoTix: the folder for preferences, user options, logs and macros.</summary>
        public static readonly string TE3AppDataPath =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GarvoTix");

        private readonly string folder;

        public PreferencesService() : this(TE3AppDataPath) { }

        public PreferencesService(string folder)
        {
            this.folder = folder;
        }

        /// <summary>
        /// A missing file gives new settings and success; an unreadable one gives new settings and no success.
        /// </summary>
        public T Load<T>(string preferencesFileName, out bool success) where T : IPreferences, new()
        {
            var result = Read<T>(preferencesFileName, text => text, out success, out var fromFile);
            result.Loaded(fromFile);
            return result;
        }

        public void Save(string preferencesFileName, object serializablePreferences) =>
            Write(preferencesFileName, JsonConvert.SerializeObject(serializablePreferences, Serialization.JsonSerializerConfig.PreferencesSerializerSettings));

        public T LoadEncrypted<T>(string preferencesFileName, out bool success) where T : new() =>
            Read<T>(preferencesFileName, Crypto.Decrypt, out success, out _);

        public void SaveEncrypted(string preferencesFileName, object serializablePreferences) =>
            Write(preferencesFileName, Crypto.Encrypt(JsonConvert.SerializeObject(serializablePreferences)));

        private T Read<T>(string fileName, Func<string, string> decode, out bool success, out bool fromFile) where T : new()
        {
            var path = Path.Combine(folder, fileName);
            fromFile = File.Exists(path);
            success = true;
            if (!fromFile) return new T();
            try
            {
                return JsonConvert.DeserializeObject<T>(decode(File.ReadAllText(path))) ?? new T();
            }
            catch (Exception)
            {
                success = false;
                fromFile = false;
                return new T();
            }
        }

        private void Write(string fileName, string text)
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, fileName), text);
        }
    }
}
