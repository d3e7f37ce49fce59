/*
 * Lists the documents open in the editor as text in a ToolOutcome, optionally including the first
 * lines of each document's content. GetDynamicRequirement adds the documents-read requirement only
 * when include_content is requested. InvokeCoreAsync reads the same flag and drops it again if
 * document-read consent is refused. Each document is appended as one segment; when a segment
 * pushes the text past the result size limit, that segment is removed and the remaining ids are
 * listed instead. Exceptions while fetching or formatting come back as error outcomes.
 */
using System.ComponentModel;
using System.Text;
using System.Text.Json;
using Microsoft.Extensions.AI;
using WelriTia.Shared.Contracts.AI;
using WelriTia.Shared.Services;
using WelriTia.Shared.Services.AI;

namespace WelriTia.AI.Tools;

/// <summary>
/// Function that lets the AI agent list the documents (DAX queries, C# scripts, DAX scripts, pivot grids)
/// currently open in WelriTia.
/// </summary>
[Localizable(false)]
internal sealed class GetOpenDocumentsFunction : TabularToolFunction
{
    /// <summary>
    /// Optional; when it is null, every call returns an error outcome.
    /// </summary>
    private readonly IDocumentAccessProvider? _documentProvider;
    private readonly IAIConsentService? _consentService;

    public GetOpenDocumentsFunction(IDocumentAccessProvider? documentProvider, IAIConsentService? consentService)
    {
        _documentProvider = documentProvider;
        _consentService = consentService;
    }

    public override string Name => "get_open_documents";
    public override bool ExposeOverMcp => true;
    public override IReadOnlyList<Mcp.McpToolRequirement> Requirements =>
        [Mcp.McpToolRequirement.MetadataRead];

    /// <summary>
    /// Only a boxed bool true raises the requirement. A missing, false or non-bool value adds none,
    /// which matches how InvokeCoreAsync reads the flag.
    /// </summary>
    public override Mcp.McpToolRequirement? GetDynamicRequirement(AIFunctionArguments arguments) =>
        arguments.TryGetValue("include_content", out var v) && v is bool b && b
            ? Mcp.McpToolRequirement.DocumentsRead
            : null;

    public override string Description =>
        "Lists all open document editors (DAX queries, C# scripts, DAX scripts, pivot grids) in WelriTia, " +
        "with the active document and each document's error and warning counts. " +
        "Set include_content to true to also retrieve the document content (not available for pivot grids). " +
        "Use this proactively when the user asks about their current script or query. " +
        "For a document's errors and warnings, call get_document_messages.";

    /// <summary>
    /// Parsed from the text each time it is accessed. include_content is the only parameter, and it
    /// is optional.
    /// </summary>
    public override JsonElement JsonSchema => JsonDocument.Parse(
        """
        {
            "type": "object",
            "properties": {
                "include_content": {
                    "type": "boolean",
                    "description": "Include each document's full content (default false)."
                }
            },
            "required": []
        }
        """).RootElement;

    protected override async ValueTask<object> InvokeCoreAsync(AIFunctionArguments arguments, CancellationToken cancellationToken)
    {
        if (_documentProvider == null)
        {
            return ToolResult.Error("Error: Document access is not available in the current context.");
        }

        var includeContent = false;
        // Only an actual bool counts; a value of any other type leaves content off.
        if (arguments.TryGetValue("include_content", out var includeContentObj) && includeContentObj is bool includeBool)
        {
            includeContent = includeBool;
        }

        // Listing titles/ids is harmless, but content read requires code-read consent.
        if (includeContent && _consentService is not null)
        {
            var consent = await _consentService.CheckOrRequestConsentAsync(ConsentType.DocumentRead, AIStrings.ConsentContext_ReadOpenDocuments, cancellationToken);
            // A refused consent does not fail the call. The listing still runs without content, so
            // titles and ids remain available.
            if (!consent.Granted) includeContent = false;
        }

        const int outputLimit = AIFunctionArgumentExtensions.MaxResultChars;
        try
        {
            // Content is requested from the provider only when it is still wanted after the
            // consent check.
            var documents = await _documentProvider.GetOpenDocumentsAsync(includeContent);

            if (documents.Count == 0)
            {
                return ToolResult.Success("No documents are currently open in WelriTia.");
            }

            var output = new StringBuilder();
            output.AppendLine($"Found {documents.Count} open document(s):");
            output.AppendLine();

            var included = 0;
            foreach (var doc in documents)
            {
                // Records where this document's text starts, so the whole segment can be cut if it
                // overflows the limit.
                var segmentStart = output.Length;
                output.AppendLine($"Document ID: {doc.Id}");
                output.AppendLine($"  Type: {doc.Type}");
                output.AppendLine($"  Title: {doc.Title}");

                if (doc.IsActive)
                {
                    output.AppendLine($"  Active: Yes");
                }

                output.AppendLine($"  Has unsaved changes: {(doc.IsDirty ? "Yes" : "No")}");

                if (!string.IsNullOrEmpty(doc.FileName))
                {
                    output.AppendLine($"  File: {doc.FileName}");
                }

                if (doc.ErrorCount > 0 || doc.WarningCount > 0)
                {
                    output.AppendLine($"  Messages: {ModelMessageReport.Errors(doc.ErrorCount)}, {ModelMessageReport.Warnings(doc.WarningCount)}");
                }

                // Pivot grids get this note in place of content whether or not include_content is
                // set.
                if (doc.Type == "pivot-grid")
                {
                    output.AppendLine($"  Content: not available for pivot grids");
                }

                if (includeContent && doc.Content != null)
                {
                    output.AppendLine($"  Content ({doc.Content.Length} chars):");
                    output.AppendLine("  ---");

                    var contentLines = doc.Content.Split('\n');
                    foreach (var line in contentLines.Take(50))
                    {
                        output.AppendLine("  " + line.TrimEnd('\r'));
                    }
                    if (contentLines.Length > 50)
                    {
                        output.AppendLine("  ... (content truncated)");
                    }

                    output.AppendLine("  ---");
                }

                output.AppendLine();

                // Once the listing exceeds the limit, drop the current document and list the remaining ids.
                // The first document is always included.
                if (output.Length > outputLimit && included > 0)
                {
                    // included equals the index of the current document, so Skip(included) starts
                    // the omitted list with the document just removed. For example, with five
                    // documents where the third overflows, included is 2, two documents remain in
                    // full, and three ids are listed.
                    output.Length = segmentStart;
                    var ids = documents.Skip(included).Select(d => $"ID {d.Id}: \"{d.Title}\"");
                    output.AppendLine($"=== OUTPUT TRUNCATED ({documents.Count - included} documents omitted) ===");
                    output.AppendLine("Use get_document_content with a specific document ID to read the remaining documents:");
                    output.AppendLine(string.Join(", ", ids));
                    break;
                }

                included++;
            }
            return ToolResult.Success(output.ToString());
        }
        catch (Exception ex)
        {
            // Any exception thrown inside the try, whether by the provider or during formatting,
            // is reported to the model as an error outcome instead of propagating.
            return ToolResult.Error($"Error retrieving open documents: {ex.Message}");
        }
    }
}
