using System.Collections.Generic;
using System.Threading.Tasks;

namespace WelriTia.Shared.Services.AI;

/// <summary>
/// Minimal façade over the host's open-document tracking.
/// </summary>
internal interface IDocumentAccessProvider
{
    /// <summary>Lists all open document tabs.</summary>
    /// <param name="includeContent">When true, each item's Content is populated.</param>
    Task<IReadOnlyList<OpenDocumentInfo>> GetOpenDocumentsAsync(bool includeContent = false);

    /// <summary>
    /// Replaces the editor text for a script tab.
    /// </summary>
    Task<bool> UpdateDocumentContentAsync(int documentId, string content);

    /// <summary>Returns the editor text for a script tab.</summary>
    Task<string> GetDocumentContentAsync(int documentId);

    /// <summary>Returns the validation messages for a script tab.</summary>
    Task<IReadOnlyList<OpenDocumentMessage>> GetDocumentMessagesAsync(int documentId);

    /// <summary>Opens a new C# script tab populated with <paramref name="content"/>. Returns the new DocumentId.</summary>
    Task<int?> OpenCSharpScriptDocumentAsync(string title, string content);

    /// <summary>Opens a new DAX query tab populated with <paramref name="content"/>. Returns the new DocumentId.</summary>
    Task<int?> OpenDaxQueryDocumentAsync(string title, string content);
}
