/*
 * Runs the installer helper's Main in-process and checks the files it leaves: the tool
 * registration JSON and the UI preferences file. The constructor moves the working folder and
 * XDG_DATA_HOME into a scratch folder and asserts that both target paths land inside it. Dispose
 * restores the working folder and deletes the scratch folder. Numeric arguments to Main are locale
 * ids that choose the UI language.
 */
using System;
using System.IO;
using System.Text.Json.Nodes;
using Xunit;
using WelriTia.Installer.CustomActions;

namespace WelriTia.Installer.CustomActions.Tests;

/// <summary>
/// Runs the helper in a scratch folder: the external-tools folder resolves under the working folder
/// here (no CommonProgramFiles on Linux) and the app data folder under XDG_DATA_HOME.
/// </summary>
public class ProgramTests : IDisposable
{
    readonly string scratch = Directory.CreateTempSubdirectory("installer-tests").FullName;
    readonly string previousDirectory = Environment.CurrentDirectory;
    readonly string registration, appData, preferences;

    public ProgramTests()
    {
        Environment.CurrentDirectory = scratch;
        // GetFolderPath returns the XDG folder only when it exists.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateDirectory(Path.Combine(scratch, "data")).FullName);
        // CommonProgramFilesX86 comes back empty on Linux, so the combined path is relative and
        // resolves under the working folder set above.
        registration = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFilesX86), "Microsoft Shared", "Power BI Desktop", "External Tools", "garvotix.pbitool.json");
        appData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GarvoTix");
        preferences = Path.Combine(appData, "UiPreferences.json");
        Assert.StartsWith(scratch, Path.GetFullPath(registration));
        Assert.StartsWith(scratch, appData);
    }

    public void Dispose()
    {
        Environment.CurrentDirectory = previousDirectory;
        Directory.Delete(scratch, true);
    }

    [Fact]
    public void Install_WritesRegistrationAndLanguage()
    {
        Directory.CreateDirectory(appData);
        File.WriteAllText(preferences, "{\"Theme\":\"Dark\",\"Language\":\"en-US\"}");

        // With these two locale ids the stored language becomes de-DE, and the Theme key already
        // in the file survives the rewrite.
        Assert.Equal(0, Program.Main(["/quiet", "1031", "3082"]));

        var tool = JsonNode.Parse(File.ReadAllText(registration))!;
        Assert.Equal(Path.Combine(AppContext.BaseDirectory, "garvotix.exe"), (string?)tool["path"]);
        Assert.False(string.IsNullOrEmpty((string?)tool["name"]));
        var prefs = JsonNode.Parse(File.ReadAllText(preferences))!;
        Assert.Equal("de-DE", (string?)prefs["Language"]);
        Assert.Equal("Dark", (string?)prefs["Theme"]);
    }

    [Fact]
    public void Uninstall_RemovesRegistrationAndKnowledgeBase()
    {
        // Installing first creates the registration, the app data folder and a preferences file,
        // so the knowledge-base files can be written beside it.
        Program.Main(["1036"]);
        foreach (var kb in new[] { "kb.sqlite", "kb.sqlite.version.json", "kb.sqlite.tmp" })
            File.WriteAllText(Path.Combine(appData, kb), "");

        Assert.Equal(0, Program.Main(["uninstall"]));

        Assert.False(File.Exists(registration));
        // Uninstall deletes all three kb files but keeps the preferences file.
        Assert.Equal(new[] { preferences }, Directory.GetFiles(appData));
    }

    [Fact]
    public void Language_UnknownIdFallsBackAndBrokenFileIsReplaced()
    {
        Directory.CreateDirectory(appData);
        File.WriteAllText(preferences, "{ not json");

        Program.Main(["1049"]);

        // The unknown id falls back to en-US, and the unreadable file is replaced by one that
        // holds only the Language key.
        Assert.Equal("{\"Language\":\"en-US\"}", JsonNode.Parse(File.ReadAllText(preferences))!.ToJsonString());
    }

    [Fact]
    public void Language_WithoutLocaleIdIsLeftAlone()
    {
        Program.Main([]);

        Assert.True(File.Exists(registration));
        Assert.False(File.Exists(preferences));
    }
}
