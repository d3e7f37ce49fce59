using System.ComponentModel;
using SydeLor;
using DevExpress.LookAndFeel;
using DevExpress.LookAndFeel.Design;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraWizard;
using SysDrawing = System.Drawing;
using WelriTia.UI.Services;

namespace WelriTia;

/// <summary>
/// The strings in this class are font family names, not text to translate.
/// </summary>
[Localizable(false)]
internal class FontProvider : IFontProvider {
    /// <summary>
    /// Order here is the order of the combo. Families that are not installed are left out.
    /// </summary>
    internal static readonly IReadOnlyList<string> CandidateUiFontFamilies = [
        "Segoe UI", "Segoe UI Variable Text", // Windows
        "Arial", "Tahoma", "Verdana", // MacOS + Windows
        "Microsoft YaHei UI", "Yu Gothic UI", // Specific
    ];

    internal static FontProvider Singleton { get; } = new FontProvider();

    internal const string SegoeUI = "Segoe UI";

    internal float ConfigFontSize { get; private set; } = 9f;

    internal string DefaultUiFontFamily { get; private set; } = SegoeUI;

    internal bool DefaultUiFontFamilyIsFromConfig { get; private set; }

    public string EditorFontFamily { get; } = "Consolas";

    public float EditorFontSize { get; private set; } = 10f;

    public string UIFontFamily { get; private set; } = SegoeUI;

    public float UIFontSize { get; private set; } = 9f;

    /// <summary>
    /// Reads the configured default font, resolves the UI font from the
    /// preferences (preferred family, customized config family, language
    /// default, then `Segoe UI`) and applies it when it differs from the
    /// configured font.
    /// </summary>
    public static void Initialize(UiPreferences preferences) => Singleton.InternalInit(preferences);

    void InternalInit(UiPreferences preferences) {
        // Load applications settings overriding default WindowsFormsSettings
        WindowsFormsSettings.LoadApplicationSettings();
        // Stops DevExpress from loading the application settings again later, which would replace
        // the font chosen below.
        ApplicationSettingsHelper.DisableApplicationSettingsAutoLoading = true;

        var configFont = WindowsFormsSettings.DefaultFont;
        // Captured before any override, so it stays the configured size that an unset size
        // preference falls back to.
        ConfigFontSize = configFont.SizeInPoints;

        // Reference (DesignFont): the Language-specific family used
        // when no UiFontFamily preference is set (or it is not installed).
        var referenceFont = ResolveUiFont(
            null, null, preferences.Language,
            configFont.Name, configFont.SizeInPoints,
            IsFontInstalled);
        // With both preferences passed as null, this is the customized config family, else the
        // installed language default, else Segoe UI.
        DefaultUiFontFamily = referenceFont.Family;
        DefaultUiFontFamilyIsFromConfig = IsCustomizedConfigFamily(configFont.Name);

        var resolved = ResolveUiFont(
            preferences.UiFontFamily,
            preferences.UiFontSize,
            preferences.Language,
            configFont.Name,
            configFont.SizeInPoints,
            IsFontInstalled);

        // The configured font is only replaced when the family differs (ignoring case) or the size
        // differs.
        if (!string.Equals(configFont.Name, resolved.Family, StringComparison.OrdinalIgnoreCase)
            || configFont.SizeInPoints != resolved.Size) {
            var newFont = new SysDrawing.Font(resolved.Family, resolved.Size);
            WindowsFormsSettings.DefaultFont = newFont;
            // The menu gets its own Font instance rather than sharing newFont with DefaultFont.
            WindowsFormsSettings.DefaultMenuFont = new SysDrawing.Font(resolved.Family, resolved.Size);
            AppearanceDefault.Control.Font = WindowsFormsSettings.DefaultFont;
        }

        // Read back from the settings, so these reflect the configured font when it was kept as
        // is.
        UIFontFamily = WindowsFormsSettings.DefaultFont.Name;
        UIFontSize = WindowsFormsSettings.DefaultFont.SizeInPoints;

        EditorFontSize = preferences.CodeEditorFontSize;

        // Registered last, after EditorFontSize is set from the preferences.
        ScintillaBase.DefaultFontProvider = Singleton;
    }

    internal readonly record struct UiFont(string Family, float Size) {
    }

    /// <summary>
    /// Pure resolution: the family to apply and the point size the UI
    /// should be rendered at. The size follows the preferred size and falls
    /// back to the configured size when it is unset.
    /// </summary>
    /// <param name="preferredFamily">The persisted preference; null means unset.</param>
    /// <param name="preferredSize">The persisted point size; null means unset.</param>
    /// <param name="language">The `Language` preference (`ja-JP` / `zh-CN` / other).</param>
    /// <param name="configFamily">
    /// The configured `DefaultFont` family, used as the middle-tier fallback
    /// before the `Language`-specific default.
    /// </param>
    /// <param name="configSize">The configured `DefaultFont` point size — the size fallback.</param>
    /// <param name="isInstalled">Whether a font family is installed; injected for testability.</param>
    internal static UiFont ResolveUiFont(
        string? preferredFamily,
        float? preferredSize,
        string? language,
        string configFamily,
        float configSize,
        Func<string, bool> isInstalled) {
        string family;
        // A preferred family that is not installed skips the config tier too. For example,
        // preferred "Foo" missing with config "Arial" gives the language default, not Arial.
        if (preferredFamily is not null && isInstalled(preferredFamily)) {
            family = preferredFamily;
        }
        else if (preferredFamily is null && IsCustomizedConfigFamily(configFamily)) {
            family = configFamily;
        }
        else {
            var languageDefaultFamily = GetLanguageDefaultFontFamily(language);
            family = isInstalled(languageDefaultFamily) ? languageDefaultFamily : SegoeUI;
        }

        // Size is resolved independently of the family. Preferred 11 with config 9 gives 11
        // whichever family wins.
        return new UiFont(family, preferredSize ?? configSize);
    }

    /// <summary>
    /// A config family is "customized" when it is not the WinForms default.
    /// </summary>
    static bool IsCustomizedConfigFamily(string configFamily) =>
        !string.IsNullOrEmpty(configFamily)
        && !string.Equals(configFamily, SegoeUI, StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Language-specific default family rather than the inherited Windows
    /// system font, so the UI renders consistently regardless of the host
    /// Windows display language.
    /// </summary>
    internal static string GetLanguageDefaultFontFamily(string? language) => language switch {
        "zh-CN" => "Microsoft YaHei UI",
        "ja-JP" => "Yu Gothic UI",
        _ => SegoeUI,
    };

    /// <summary>Whether a font family is installed and resolvable.</summary>
    internal static bool IsFontInstalled(string family) {
        try {
            // An unknown family makes the constructor throw ArgumentException. The instance is
            // disposed at once because only the check matters.
            using var installed = new SysDrawing.FontFamily(family);
            return true;
        } catch (ArgumentException) {
            return false;
        }
    }

    /// <summary>
    /// Font choices for the Font tab: the "follow preferred"
    /// entry (null), then the installed <see cref="CandidateUiFontFamilies"/>,
    /// plus the saved family when it is not among them, so the combo can show it.
    /// </summary>
    internal static string[] GetFontFamilyChoices(
        string? storedFamily,
        Func<string, bool> isInstalled) {
        // The null entry comes first and stands for "no preferred family".
        var choices = new List<string?> { null };
        choices.AddRange(CandidateUiFontFamilies.Where(isInstalled));
        // Compared ignoring case, so a stored "segoe ui" is not added beside "Segoe UI".
        if (storedFamily is not null && !choices.Contains(storedFamily, StringComparer.OrdinalIgnoreCase)) {
            choices.Add(storedFamily);
        }
        return [.. choices];
    }

    /// <summary>
    /// The size to persist: the
    /// preferred point size unless the effective size equals the config size
    /// and nothing is stored yet, in which case the preference stays unset so
    /// the config size keeps applying as its fallback.
    /// </summary>
    internal static float? GetUiFontSizeToStore(
        float? storedSize,
        float selectedSize,
        float configSize) =>
        storedSize is null && selectedSize == configSize ? null : selectedSize;

    /// <summary>
    /// Design-size font <paramref name="designFont"/> rescaled to the
    /// UI scale.
    /// </summary>
    internal static SysDrawing.Font Rescale(SysDrawing.Font designFont) =>
        Singleton.GetScaledUIFont(designFont.SizeInPoints, designFont.Style);

    /// <summary>
    /// Grows a fixed-size <paramref name="designSize"/> (in 96-dpi layout units)
    /// to keep a native DevExpress dialog usable on a large UI font, without
    /// shrinking it on a small one.
    /// Rounding up keeps the grown size from coming out one pixel under the
    /// rescaled content's true height, which would otherwise require a vertical
    /// scrollbar.
    /// </summary>
    internal static SysDrawing.Size GrowWithUIFont(SysDrawing.Size designSize) {
        // At factor 1.25, 400×300 becomes 500×375. At 1.1, a height of 333 gives 366.3, which is
        // rounded up to 367.
        var factor = Singleton.UIScaleFactor();
        return factor <= 1f
            ? designSize
            : new SysDrawing.Size(
                (int)Math.Ceiling(designSize.Width * factor),
                (int)Math.Ceiling(designSize.Height * factor));
    }

    /// <summary>
    /// Scales the wizard's interior/exterior page titles with the UI scale via
    /// these programmatically built fonts, from 14pt Bold/8pt Bold title sizes.
    /// </summary>
    internal static void ScaleWizardTitles(WizardControl wizard) {
        wizard.Appearance.ExteriorPageTitle.Font = Singleton.GetScaledUIFont(14f, SysDrawing.FontStyle.Bold);
        // UseFont must be set, or the appearance ignores the assigned font.
        wizard.Appearance.ExteriorPageTitle.Options.UseFont = true;
        wizard.Appearance.PageTitle.Font = Singleton.GetScaledUIFont(8f, SysDrawing.FontStyle.Bold);
        wizard.Appearance.PageTitle.Options.UseFont = true;
    }

    internal static SysDrawing.Font CreateEditorFont() => Singleton.GetEditorFont();
}
