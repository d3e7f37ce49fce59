using System.Linq;
using System.Threading.Tasks;
using WelriTia.Shared.Services.AI;

namespace WelriTia.AI.Mcp;

/// <summary>
/// Updates the document a write_* tool is asked to update (an existing script or query document, by ID):
/// returns an error message when it doesn't exist, has the wrong type or could not be updated, or null on success.
/// </summary>
internal static class DocumentArguments
{
    /// <summary>
    /// Returns null on success, otherwise a message for the model that points it to the create
    /// path.
    /// </summary>
    public static async Task<string> TryUpdateAsync(
        IDocumentAccessProvider provider,
        int documentId,
        string expectedType,
        string expectedTypeName,
        string toolName,
        string content)
    {
        // The document must still be open; the boolean passed to GetOpenDocumentsAsync is fixed to
        // false here.
        var document = (await provider.GetOpenDocumentsAsync(false)).FirstOrDefault(d => d.Id == documentId);

        if (document is null)
            return $"Document ID {documentId} was not found - it may have been closed. Call {toolName} without " +
                   "document_id to create a new document.";

        // Matched with plain string equality, so the type key passed in must match the document's
        // type exactly.
        if (document.Type != expectedType)
            return $"Document ID {documentId} (\"{document.Title}\") is a {document.Type} document, not a " +
                   $"{expectedTypeName}. Call {toolName} without document_id to create a new document.";

        // The document can still close between the lookup and the update, so a false result is
        // reported as possibly closed.
        return await provider.UpdateDocumentContentAsync(documentId, content)
            ? null
            : $"Document ID {documentId} could not be updated - it may have been closed. Call {toolName} without " +
              "document_id to create a new document.";
    }
}
