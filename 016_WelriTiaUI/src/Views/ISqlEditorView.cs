/*
 * A SQL expression editor document view with code editing, message posting and zoom, exposing its
 * SqlEditor control.
 */
using System.Windows.Forms;
using WelriTia.TOMWrapper;
using WelriTia.UI.Controls;
using WelriTia.Shared.Services;
using WelriTia.UI.Services;
using WelriTia.Shared.Services.Documents;

namespace WelriTia.UI.Views
{
  interface ISqlEditorView : ICodeEditorView, IMessagePoster, IDocumentView, IZoomableView
  {
    SqlExpressionEditor SqlEditor { get; }
  }
}
