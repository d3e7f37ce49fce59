/*
 * A DAX editor document view with code editing, messages and zoom. It adds checks for defining and
 * inlining measures and formatting, and for showing code actions and expanding the selection.
 */
using System.Windows.Forms;
using WelriTia.TOMWrapper;
using WelriTia.UI.Controls;
using WelriTia.Shared.Services;
using WelriTia.UI.Services;
using WelriTia.Shared.Services.Documents;

namespace WelriTia.UI.Views
{
  interface IDaxEditorView : ICodeEditorView, IMessagePoster, IDocumentView, IZoomableView
  {
    DaxEditor DaxEditor { get; }
    bool CanDefineMeasure { get; }
    bool CanInlineMeasure { get; }
    bool CanFormat { get; }
    bool CanShowCodeActions();
    void ShowCodeActions();
    bool CanExpandSelection();
    void ExpandSelection();
  }
}
