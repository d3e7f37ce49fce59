/*
 * Extension that runs the editor's semantic analysis on the editor's current text.
 */
using SydeLor.Contracts;
using Dax.Analyzer;

namespace SydeLor
{
    public static class DaxEditorExtensions
    {
        public static SemanticAnalysis GetSemanticAnalysis(this IDaxEditor editor)
        {
            return editor.GetSemanticAnalysis(editor.Text);
        }
    }
}
