using SydeLor;
using WelriTia.TOMWrapper;

namespace WelriTia.UI.Services
{
    internal partial class UiPreferences
    {
        /// <summary>The DAX editors' preferences.</summary>
        public DaxscillaPreferences DaxscillaPreferences { get; set; } = new();

        /// <summary>The quick editor's M editor.</summary>
        public ExpressionEditorPreferences MEditorPreferences { get; set; } = new();

        /// <summary>The quick editor's SQL editor.</summary>
        public ExpressionEditorPreferences SqlEditorPreferences { get; set; } = new();

        public PerspectiveEditorSettings PerspectiveEditorSettings { get; set; } = new();
    }

    internal partial class EditorPreferences
    {
        /// <summary>Applies the settings shared by all code editors to an editor.</summary>
        public void Apply(ScintillaBase scintilla)
        {
            // The only shared setting (the find dialog's opacity) is the dialog's own; the editor control
            // takes none of these yet.
        }
    }

    /// <summary>The DAX editors' preferences: which DAX features the target engine is taken to support.</summary>
    internal class DaxscillaPreferences
    {
        public SemanticEngineFeatureOverrides SemanticEngineFeatureOverrides { get; set; } = new();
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
