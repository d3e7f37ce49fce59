using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Microsoft.AnalysisServices.Tabular.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WelriTia.Shared.BPA;
using WelriTia.Shared.Serialization;
using WelriTia.Shared.Services.Logging;
using WelriTia.TOMWrapper.Serialization;

namespace WelriTia.Shared.Services;

/// <summary>
/// One WelriTia 2 setting whose value differs from the current WelriTia 3 preferences, and how to apply it.
/// </summary>
internal sealed record WelriTia2Setting(string Name, Action<Preferences> Apply);

/// <summary>
/// The settings that would be imported from WelriTia 2, offered back to the user.
/// </summary>
internal sealed record WelriTia2SettingsOffer(IReadOnlyList<WelriTia2Setting> Settings, bool BpaRules)
{
    /// <summary>
    /// An offer with no differing settings and no rules is never shown to the user.
    /// </summary>
    public bool IsEmpty => Settings.Count == 0 && !BpaRules;
}

internal sealed class WelriTia2SettingsImport
{
    /// <summary>One setting that can be imported: its name and a comparison of the WelriTia 2 value against the current preferences.</summary>
    private sealed record Mapping(string Name, Func<JObject, Preferences, WelriTia2Setting?> Compare);

    /// <summary>The settings that can be carried over from WelriTia 2, with a comparison of each against the current preferences.</summary>
    private static readonly Mapping[] Mappings = new[]
    {
        // Shared settings dialog
        Flag(nameof(Preferences.IgnoreInferredObjects)),
        Flag(nameof(Preferences.IgnoreInferredProperties)),
        Flag(nameof(Preferences.IgnoreTimestamps)),
        Flag(nameof(Preferences.IgnoreLineageTags)),
        Flag(nameof(Preferences.IgnorePrivacySettings)),
        Flag(nameof(Preferences.SplitMultilineStrings)),
        Flag(nameof(Preferences.IncludeSensitive)),
        Flag(nameof(Preferences.IgnoreIncrementalRefreshPartitions)),
        Flag(nameof(Preferences.UsePbixFileNameWhenSavingToDisk)),

        // Folder serialization
        Flag(nameof(Preferences.SaveToFolder_UseTmdl), "UseTMDL"),
        Flag(nameof(Preferences.SaveToFolder_LocalRelationships)),
        Flag(nameof(Preferences.SaveToFolder_LocalPerspectives)),
        Flag(nameof(Preferences.SaveToFolder_LocalTranslations)),
        Flag(nameof(Preferences.SaveToFolder_PrefixFiles)),
        new(nameof(Preferences.SaveToFolder_Levels), CompareLevels),
        new(nameof(Preferences.TmdlOptions), CompareTmdlOptions),
    };

    /// <summary>A simple on/off setting, copied under its own name or under a different name used by WelriTia 2.</summary>
    private static Mapping Flag(string name, string? welriTia2Name = null)
    {
        // Resolved once per mapping at startup. A name with no matching Preferences property would
        // fail here, when the static Mappings array is built.
        var property = typeof(Preferences).GetProperty(name)!;
        return new(name, (welriTia2, preferences) =>
        {
            // Some settings are stored in WelriTia 2 under a different key, for example UseTMDL for
            // SaveToFolder_UseTmdl.
            var value = welriTia2.Value<bool?>(welriTia2Name ?? name);
            // A missing key or a non-boolean null yields null and is skipped, as is a value equal
            // to the current one. Only real differences are offered.
            if (value is null || value.Value == (bool)property.GetValue(preferences)!)
                return null;

            // The value is captured now, so applying it later sets what was read from the file,
            // even if the file has changed since.
            return new(name, p => property.SetValue(p, value.Value));
        });
    }

    private static WelriTia2Setting? CompareLevels(JObject welriTia2, Preferences preferences)
    {
        if (welriTia2["SaveToFolder_Levels"] is not JArray array)
            return null;

        var levels = array.ToObject<string[]>()!;
        // Compared as a case-insensitive set, so the same levels in another order or casing count
        // as unchanged. For example, ["Tables", "measures"] matches current levels "measures" and
        // "Tables".
        var isDefault = new HashSet<string>(levels, StringComparer.OrdinalIgnoreCase).SetEquals(preferences.SaveToFolder_Levels);
        return isDefault ? null : new(nameof(Preferences.SaveToFolder_Levels), p => p.SaveToFolder_Levels = new(levels));
    }

    private static WelriTia2Setting? CompareTmdlOptions(JObject welriTia2, Preferences preferences)
    {
        if (welriTia2["TmdlOptions"] is not JObject options)
            return null;

        var currentOptions = preferences.TmdlOptions;
        // A copy of the current options, so properties absent from the WelriTia 2 JSON keep their
        // current values and only the ones it names are overwritten.
        var editedOptions = currentOptions with { };
        using (var reader = options.CreateReader())
            JsonSerializer.Create(JsonSerializerConfig.PreferencesSerializerSettings).Populate(reader, editedOptions);

        // A default new-line style keeps the current one.
        if (editedOptions.NewLineStyle == NewLineStyle.Default)
            editedOptions = editedOptions with { NewLineStyle = currentOptions.NewLineStyle };

        // Record equality compares every option, so the setting is offered only when at least one
        // option really differs.
        return editedOptions == currentOptions ? null : new(nameof(Preferences.TmdlOptions), p => p.TmdlOptions = editedOptions);
    }

    /// <summary>The folder holding the WelriTia 2 settings: <c>%LocalAppData%</c>.</summary>
    private readonly string localAppDataPath;
    private readonly IPreferencesService preferencesService;

    public WelriTia2SettingsImport(IPreferencesService preferencesService) : this(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), preferencesService) { }

    internal WelriTia2SettingsImport(string localAppDataPath, IPreferencesService preferencesService)
    {
        this.localAppDataPath = localAppDataPath;
        this.preferencesService = preferencesService;
    }

    private string WelriTia2PreferencesFile => Path.Combine(localAppDataPath, "WelriTia", "Preferences.json");
    private string WelriTia2RulesFile => BpaRuleSourceResolver.GetWelriTia2RulesFile(localAppDataPath);
    private string GarvoTixRulesFile => BpaRuleSourceResolver.GetGarvoTixRulesFile(localAppDataPath);

    /// <summary>The names of the settings that would be compared against WelriTia 2.</summary>
    public static IReadOnlyList<string> ComparedSettings => Mappings.Select(m => m.Name).ToList();

    /// <summary>
    /// Offers the once-per-installation import and records completion. Once an offer is made the question never comes back: it is answered exactly
    /// once, on the first launch where WelriTia 2 is found.
    /// </summary>
    public bool Run(Preferences preferences, Func<WelriTia2SettingsOffer, bool> askImport)
    {
        var imported = false;
        switch (preferences.WelriTia2Import)
        {
            case WelriTia2ImportState.Pending:
                var offer = GetOffer(preferences);
                // Short-circuit order matters: an empty offer never asks the user, and a refusal
                // never calls Import. The state is still marked Completed afterwards, so refusing
                // or finding nothing also ends the offer for good.
                imported = !offer.IsEmpty && askImport(offer) && Import(offer, preferences);
                break;
            case WelriTia2ImportState.Completed:
                return false;
            default:
                // Any state other than Pending or Completed offers no settings and skips the
                // question: it only copies the BPA rules, and only when WelriTia 2 has rules and no
                // GarvoTix rules file exists yet. Either way the state then becomes Completed.
                imported = File.Exists(WelriTia2RulesFile) && !File.Exists(GarvoTixRulesFile) && CopyRules();
                break;
        }

        // Saved on every path except Completed, including when the user declines, so Run asks at
        // most once per installation.
        preferences.WelriTia2Import = WelriTia2ImportState.Completed;
        preferencesService.Save("Preferences.json", preferences);
        return imported;
    }

    /// <summary>What importing would change, without changing anything.</summary>
    internal WelriTia2SettingsOffer GetOffer(Preferences preferences) =>
        new(GetDifferingSettings(preferences), HasRulesToCopy());

    /// <summary>Applies the specified WelriTia 2 settings, then copies the BPA rules if requested.</summary>
    internal bool Import(WelriTia2SettingsOffer offer, Preferences preferences)
    {
        foreach (var setting in offer.Settings)
            setting.Apply(preferences);

        if (offer.Settings.Count > 0)
            Log.Info("Imported WelriTia 2 settings: " + string.Join(", ", offer.Settings.Select(s => s.Name)), Category.Internal);

        // Settings are applied to preferences even when the rule copy fails; the result is true
        // only when rules were copied.
        return offer.BpaRules && CopyRules();
    }

    /// <summary>Settings that would be imported: defined in WelriTia 2 and different from the current preferences.</summary>
    private IReadOnlyList<WelriTia2Setting> GetDifferingSettings(Preferences preferences)
    {
        // A WelriTia 2 installation that has never been started has no preferences file: there is nothing to import.
        if (!File.Exists(WelriTia2PreferencesFile))
            return Array.Empty<WelriTia2Setting>();

        try
        {
            // Any parse or read failure is logged and treated as nothing to import, so a damaged
            // file never blocks startup.
            var welriTia2 = JObject.Parse(File.ReadAllText(WelriTia2PreferencesFile, Encoding.Default));

            // Each mapping returns null when there is nothing to import, so only differing
            // settings remain, in the order of Mappings.
            return Mappings.Select(m => m.Compare(welriTia2, preferences)).Where(s => s is not null).ToList()!;
        }
        catch (Exception ex)
        {
            Log.Exception("Could not read WelriTia 2 preferences", ex);
            return Array.Empty<WelriTia2Setting>();
        }
    }

    /// <summary>The BPA rules would only be imported onto a default WelriTia 3 installation, never over existing TE3 rules.</summary>
    private bool HasRulesToCopy()
    {
        // Rules are never copied over an existing GarvoTix rules file.
        if (!File.Exists(WelriTia2RulesFile) || File.Exists(GarvoTixRulesFile))
            return false;

        try
        {
            // An empty array or a non-array document counts as nothing to copy, so the offer does
            // not mention rules.
            return JToken.Parse(File.ReadAllText(WelriTia2RulesFile)) is JArray rules && rules.Count > 0;
        }
        catch (Exception ex)
        {
            Log.Exception("Could not read WelriTia 2 BPA rules", ex);
            return false;
        }
    }

    private bool CopyRules()
    {
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(GarvoTixRulesFile)!);
            // overwrite: false keeps any rules file that appeared after the check; the resulting
            // IOException is logged and reported as not copied.
            File.Copy(WelriTia2RulesFile, GarvoTixRulesFile, overwrite: false);
            Log.Info("Copied WelriTia 2 BPA rules", Category.Internal);
            return true;
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            Log.Exception("Could not copy WelriTia 2 BPA rules", ex);
            return false;
        }
    }
}
