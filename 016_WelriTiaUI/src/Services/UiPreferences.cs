using System.Collections.Generic;
using System.Globalization;
using WelriTia.Shared.Services;

namespace WelriTia.UI.Services
{
    /// <summary>
    /// The user interface preferences (layout, language, fonts, keyboard shortcuts, editors), kept
    /// apart from the program's preferences in UiPreferences.json beside them.
    /// </summary>
    internal partial class UiPreferences : IPreferences
    {
        public const string FileName = "UiPreferences.json";

        private static UiPreferences current;

        /// <summary>Read from the file on first use, then shared.</summary>
        public static UiPreferences Current
        {
            get => current ??= Program.DI<IPreferencesService>().Load<UiPreferences>(FileName, out _);
            internal set => current = value;
        }

        public void Save(IPreferencesService preferencesService) => preferencesService.Save(FileName, this);

        public void Loaded(bool fromExistingFile) { }

        public bool ShowWhatsNew { get; set; } = true;
        public bool ShowToolbarsOnFloatingWindows { get; set; } = true;
        public bool HideInactiveToolbars { get; set; }
        public bool HideInactiveMenus { get; set; }
        public bool HideVersionNumber { get; set; }
        public ModelSourceDetail ModelSourceDetail { get; set; }
        public bool RememberWindowState { get; set; } = true;
        public bool RememberWindowBounds { get; set; } = true;
        /// <summary>Culture name of the UI language; empty follows the system.</summary>
        public string Language { get; set; } = "";
        public bool ColorBlindMode { get; set; }

        /// <summary>Null: the default family.</summary>
        public string UiFontFamily { get; set; }
        /// <summary>UI font size as a scale of the default size (1 is 100 %).</summary>
        public float UiFontSizeScale { get; set; } = 1f;
        /// <summary>Null while the scale is the default, so the configured size applies.</summary>
        public float? UiFontSize => UiFontSizeScale == 1f ? null : FontProvider.Singleton.ConfigFontSize * UiFontSizeScale;
        /// <summary>The code editor's font size in tenths of the default (10 is the default size).</summary>
        public int CodeEditorFontSizeMultiplier { get; set; } = 10;
        public int CodeEditorFontSize => CodeEditorFontSizeMultiplier;

        /// <summary>Saved keyboard shortcuts by customization set ("Custom"), then by command (Category.Name).</summary>
        public Dictionary<string, Dictionary<string, object>> KeyboardCustomizations { get; set; } = new();

        public EditorPreferences EditorPreferences { get; set; } = new();

        /// <summary>Size multipliers 8..14 stand for 80 %..140 %.</summary>
        public static float FontSizeMultiplierToScale(int multiplier) => multiplier / 10f;

        public static string FontSizeMultiplierToDisplayName(int multiplier) => (multiplier / 10f).ToString("P0", CultureInfo.CurrentCulture);
    }

    /// <summary>Preferences shared by the code editors.</summary>
    internal partial class EditorPreferences
    {
        /// <summary>Opacity (percent) of the find and replace dialog while it is inactive.</summary>
        public int FindReplaceDialogOpacity { get; set; } = 80;
    }
}
