#region --- Imports ---

using System.Collections.Generic;
using WelriTia.Shared.Services.Documents;

#endregion

namespace WelriTia.UI.Services
{
  /// <summary>
  /// Operations for work documents.
  /// </summary>
  interface IWorkDocumentService
  {
    /// <summary>
    /// Saves the specified document view.
    /// </summary>
    /// <param name="view">Work document view to save.</param>
    bool Save(IWorkDocumentView view);

    /// <summary>
    /// Saves the specified document view as a new file.
    /// </summary>
    /// <param name="view">Work document view to save.</param>
    bool SaveAs(IWorkDocumentView view);

    /// <summary>
    /// Checks whether specified views are not saved and asks the user to save.
    /// </summary>
    /// <param name="views">List of views to check.</param>
    /// <returns>False if canceled (empty list on input means true).</returns>
    bool UnsavedCheck(IList<IWorkDocumentView> views);

    /// <summary>
    /// Checks whether specified view is not saved and asks the user to save.
    /// </summary>
    /// <param name="view">View to check.</param>
    /// <returns>False if canceled.</returns>
    bool UnsavedCheck(IWorkDocumentView view);
  }
}
