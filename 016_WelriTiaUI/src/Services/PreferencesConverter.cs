using System;
using System.Collections.Immutable;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper.Serialization;

namespace WelriTia.UI.Services;

/// <summary>Turns the user's save-to-folder preferences into the serialize options of a model.</summary>
internal static class PreferencesConverter
{
    /// <summary>
    /// The levels to split into files and the TMDL options from the preferences. The database name and
    /// the format do not change the options (a model's options hold neither).
    /// </summary>
    public static SerializeOptions GetSerializeOptions(Preferences preferences, string databaseNameOverride, SaveFormat format) => new()
    {
        Levels = ImmutableHashSet.CreateRange(StringComparer.OrdinalIgnoreCase, preferences.SaveToFolder_Levels),
        TmdlOptions = preferences.TmdlOptions ?? new TmdlSerializeOptions(),
    };
}
