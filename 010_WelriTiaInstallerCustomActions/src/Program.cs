using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace WelriTia.Installer.CustomActions;

public static class Program
{
    public static int Main(string[] args)
    {
        var startupDir = AppContext.BaseDirectory;
        var pbiToolsDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFilesX86), "Microsoft Shared", "Power BI Desktop", "External Tools");
        var pbiToolDesinationPath = Path.Combine(pbiToolsDir, "garvotix.pbitool.json");

        // Remove old-style Add-Remove-Programs entries ("WelriTia 3 {GUID}").
        CleanupOldArpEntries();

        // on uninstall, don't restore the pbitool, because we don't know which changes were introduced by us.
        // Instead we simply delete the existing .pbitool.json file in the directory
        if (args.Any(a => a == "uninstall"))
        {
            // Uninstall only deletes the registration and never restores an earlier copy, so any
            // prior content in this file is not recovered.
            if (File.Exists(pbiToolDesinationPath))
                File.Delete(pbiToolDesinationPath);

            CleanupKbFiles();
            return 0;
        }
        else
        {
            // The shared tools folder may not exist before the BI app's first run, and the write
            // below would fail without it.
            Directory.CreateDirectory(pbiToolsDir);
        }

        // Set the correct and final install path for garvotix.exe
        var welriTiaExePath = Path.Combine(startupDir, "garvotix.exe");

        using var sr = new StreamReader(Path.Combine(startupDir, "garvotix.pbitool.json"));
        using var reader = new JsonTextReader(sr);
        // The template stays as shipped. Only the copy written to the shared folder gets the
        // resolved path.
        var token = JToken.ReadFrom(reader);
        // The "path" value is replaced with the exe beside this helper, so the registration
        // follows the real install folder.
        token["path"] = welriTiaExePath;

        // Writing truncates any earlier registration file. The template reader is still open here,
        // which is harmless because it reads a different file.
        using var writer = new StreamWriter(pbiToolDesinationPath);
        using var jsonWriter = new JsonTextWriter(writer);
        jsonWriter.Formatting = Formatting.Indented;
        jsonWriter.IndentChar = '\t';
        jsonWriter.Indentation = 1;
        token.WriteTo(jsonWriter);

        SetLanguagePrefs(args);
        return 0;
    }

    // Native locale IDs → .NET language tags.
    private static readonly Dictionary<int, string> LanguageMapping = new()
    {
        { 1033, "en-US" },
        { 1031, "de-DE" },
        { 3082, "es-ES" },
        { 1036, "fr-FR" },
        { 2052, "zh-CN" },
        { 1041, "ja-JP" }
    };

    private static void CleanupOldArpEntries()
    {
        try
        {
            using var programsKey = Registry.LocalMachine.OpenSubKey(
                @"Software\Microsoft\Windows\CurrentVersion\Uninstall", writable: true);
            if (programsKey is null) return;

            foreach (var subKeyName in programsKey.GetSubKeyNames())
            {
                // The trailing space limits the match to names with more text after "WelriTia 3 ",
                // so a key named exactly "WelriTia 3" is left alone.
                if (subKeyName.StartsWith("WelriTia 3 "))
                {
                    // A failure on one key doesn't stop the remaining keys from being tried.
                    try { programsKey.DeleteSubKeyTree(subKeyName); } catch { /* best effort */ }
                }
            }
        }
        catch { /* best effort */ }
    }

    private static void CleanupKbFiles()
    {
        try
        {
            var kbDir = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "GarvoTix");

            DeleteFileIfExists(Path.Combine(kbDir, "kb.sqlite"));
            DeleteFileIfExists(Path.Combine(kbDir, "kb.sqlite.version.json"));
            // Each file is removed separately, so a missing file is skipped, but an exception ends
            // the remaining deletes through the outer catch.
            DeleteFileIfExists(Path.Combine(kbDir, "kb.sqlite.tmp"));
        }
        catch { /* best effort */ }
    }

    private static void DeleteFileIfExists(string path)
    {
        if (File.Exists(path)) File.Delete(path);
    }

    /// <summary>
    /// Persists the user's installer-time language choice into <c>UiPreferences.json</c> so the
    /// app starts in the same language on first launch.
    ///
    /// The first numeric argument is taken as the native locale ID (en-US=1033, de-DE=1031,
    /// es-ES=3082, fr-FR=1036, zh-CN=2052, ja-JP=1041). We convert that to a .NET language tag
    /// (unknown IDs fall back to en-US) and write it to
    /// <c>%LOCALAPPDATA%\GarvoTix\UiPreferences.json</c>. If the file already exists
    /// (e.g., user is reinstalling) we preserve their other settings and only overwrite Language.
    /// </summary>
    private static void SetLanguagePrefs(string[] args)
    {
        try
        {
            // Skip if no locale ID was passed — app falls back to OS locale detection.
            int productLanguage = 1033;
            // The out variable is overwritten by every argument tried, so the first argument that
            // parses as an integer wins. With no numeric argument the method returns before
            // touching the preferences file.
            if (!args.Any(a => int.TryParse(a, out productLanguage))) return;

            // Integers that aren't in the mapping, such as 1049, fall back to "en-US" instead of
            // aborting.
            var languageTag = LanguageMapping.GetValueOrDefault(productLanguage, "en-US");
            if (string.IsNullOrEmpty(languageTag)) return;

            var appDataDir = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "GarvoTix");
            var settingsPath = Path.Combine(appDataDir, "UiPreferences.json");
            Directory.CreateDirectory(appDataDir);

            JsonNode root;
            if (File.Exists(settingsPath))
            {
                JsonNode? parsed = null;
                // An unreadable or malformed existing file is replaced by a fresh object holding
                // only Language, so its other settings are lost.
                try { parsed = JsonNode.Parse(File.ReadAllText(settingsPath)); } catch { parsed = null; }
                root = parsed ?? new JsonObject();
            }
            else
            {
                root = new JsonObject();
            }

            // Only the Language key is replaced, and any other keys already in an existing file
            // keep their values.
            root["Language"] = languageTag;

            var options = new JsonSerializerOptions { WriteIndented = true };
            File.WriteAllText(settingsPath, root.ToJsonString(options));
        }
        catch
        {
            // Language preference is best-effort — never fail the install just because of it.
        }
    }
}
