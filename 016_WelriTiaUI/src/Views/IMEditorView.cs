/*
 * An M expression editor document view with code editing, message posting and zoom, exposing its
 * MEditor control.
 */
using System.Windows.Forms;
using WelriTia.TOMWrapper;
using WelriTia.UI.Controls;
using WelriTia.Shared.Services;
using WelriTia.Shared.Services.Documents;
using WelriTia.UI.Services;

namespace WelriTia.UI.Views
{
  interface IMEditorView : ICodeEditorView, IMessagePoster, IDocumentView, IZoomableView
  {
    MExpressionEditor MEditor { get; }
  }
}
