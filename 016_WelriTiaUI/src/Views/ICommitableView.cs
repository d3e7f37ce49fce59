using WelriTia.Shared.Services.Documents;

namespace WelriTia.UI.Views
{
  /// <summary>
  /// Defines a custom document that supports commits and rollbacks.
  /// </summary>
  interface ICommitableView : IDocumentView
  {
    /// <summary>
    /// Commits the document value.
    /// </summary>
    void Commit();
    /// <summary>
    /// Rolls back the document value.
    /// </summary>
    void Revert();
  }
}
