/*
 * A C# editor document view that combines code editing, message posting and zoom, and exposes its
 * CSharpEditor control.
 */
using System.Windows.Forms;
using WelriTia.TOMWrapper;
using WelriTia.UI.Controls;
using WelriTia.Shared.Services;
using WelriTia.UI.Services;
using WelriTia.Shared.Services.Documents;

namespace WelriTia.UI.Views
{
  interface ICSharpEditorView : ICodeEditorView, IMessagePoster, IDocumentView, IZoomableView
  {
    CSharpEditor CSharpEditor { get; }
  }
}
