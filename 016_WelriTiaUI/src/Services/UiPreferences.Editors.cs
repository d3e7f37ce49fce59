using SydeLor;

namespace WelriTia.UI.Services
{
    internal partial class UiPreferences
    {
        /// <summary>The quick editor's M editor.</summary>
        public ExpressionEditorPreferences MEditorPreferences { get; set; } = new();

        /// <summary>The quick editor's SQL editor.</summary>
        public ExpressionEditorPreferences SqlEditorPreferences { get; set; } = new();

        public PerspectiveEditorSettings PerspectiveEditorSettings { get; set; } = new();
    }

    /// <summary>The preferences of an expression editor of one language (M or SQL).</summary>
    internal class ExpressionEditorPreferences
    {
        public bool WordWrap { get; set; }

        public void Apply(ScintillaBase scintilla) => scintilla.WordWrap = WordWrap;
    }

    /// <summary>What the perspective editor showed when it was last closed.</summary>
    internal class PerspectiveEditorSettings
    {
        public bool ShowHiddenObjects { get; set; }
    }
}
