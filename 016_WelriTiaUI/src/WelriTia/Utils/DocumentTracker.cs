/*
 * Tracks which docking-view document was last activated, falling back to the one added most
 * recently. Two lists follow the view's add, activate and remove events, with the newest entry
 * last and each document listed at most once.
 */
using DevExpress.XtraBars.Docking2010;
using DevExpress.XtraBars.Docking2010.Base;
using DevExpress.XtraBars.Docking2010.Views;

namespace WelriTia.Utils;

internal class DocumentTracker
{
    private readonly DocumentManager documentManager;

    private readonly List<BaseDocument> lastAddedDocuments = [];
    private readonly List<BaseDocument> lastActiveDocuments = [];

    public DocumentTracker(DocumentManager documentManager)
    {
        this.documentManager = documentManager;

        documentManager.View.DocumentAdded += DocumentManager_View_DocumentAdded;
        documentManager.View.DocumentActivated += DocumentManager_View_DocumentActivated;
        documentManager.View.DocumentRemoved += DocumentManager_View_DocumentRemoved;
    }

    /// <summary>
    /// Prefers the last activated document. If none is left, for example because every activated
    /// one was removed, it returns the last added document, or null when that list is empty too.
    /// </summary>
    public BaseDocument? LastActiveDocument => lastActiveDocuments.LastOrDefault() ?? lastAddedDocuments.LastOrDefault();

    private void DocumentManager_View_DocumentAdded(object sender, DocumentEventArgs e)
    {
        // Removing the document first moves a repeated one to the end instead of listing it twice.
        lastAddedDocuments.Remove(e.Document);
        lastAddedDocuments.Add(e.Document);
    }

    private void DocumentManager_View_DocumentActivated(object sender, DocumentEventArgs e)
    {
        lastActiveDocuments.Remove(e.Document);
        // A document that is no longer in the view is only dropped, not re-added.
        if (documentManager.View.Documents.Contains(e.Document))
        {
            lastActiveDocuments.Add(e.Document);
        }
    }

    private void DocumentManager_View_DocumentRemoved(object sender, DocumentEventArgs e)
    {
        lastAddedDocuments.Remove(e.Document);
        lastActiveDocuments.Remove(e.Document);
    }
}
