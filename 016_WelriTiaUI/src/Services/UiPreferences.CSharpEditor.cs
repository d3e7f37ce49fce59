using SydeLor;

namespace WelriTia.UI.Services
{
    internal partial class UiPreferences
    {
        public CSharpEditorPreferences CSharpEditorPreferences { get; set; } = new();
    }

    /// <summary>
    /// Preferences of the C# script editor. The preferences hold no C#-only setting yet: colours
    /// follow the skin (ScintillaThemesCSharp) and the font size the code editor font size.
    /// </summary>
    internal class CSharpEditorPreferences
    {
        public void Apply(ScintillaBase editor) { }
    }

    internal partial class EditorPreferences
    {
        /// <summary>The shared editor preferences hold no setting of the editor control itself (only the find dialog's opacity).</summary>
        public void Apply(ScintillaBase editor) { }
    }
}
