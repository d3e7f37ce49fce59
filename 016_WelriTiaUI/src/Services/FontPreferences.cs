namespace WelriTia.UI.Services;

/// <summary>
/// A small snapshot of the font-related UI preferences: the UI font family, the UI font size
/// and the code editor font size. Immutable and comparable, so it can serve as a
/// "has this changed?" check.
/// </summary>
internal readonly record struct FontPreferences(string UiFontFamily, float? UiFontSize, int CodeEditorFontSize)
{
    /// <summary>Pick the font-relevant fields out of the full preferences blob.</summary>
    public static FontPreferences From(UiPreferences preferences)
        => new(preferences.UiFontFamily, preferences.UiFontSize, preferences.CodeEditorFontSize);
}
