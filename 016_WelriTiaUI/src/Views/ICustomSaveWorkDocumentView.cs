/*
 * A work document view that can replace the standard save with CustomSave when UseCustomSave is
 * true.
 */
using WelriTia.Shared.Services.Documents;

namespace WelriTia.UI.Views
{
  interface ICustomSaveWorkDocumentView : IWorkDocumentView, IDocumentView
  {
    bool UseCustomSave { get; }
    bool CustomSave();
  }
}
