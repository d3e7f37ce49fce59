/*
 * Two tools let an AI agent, including over MCP, read or overwrite the text of an editor that is
 * already open, picked by its numeric document id. Both follow the same steps: they read the id
 * through DocumentIdArgument and look the id up in the provider's list of open documents. Pivot
 * grids are refused, and consent is asked for when a consent service is present. Only after that
 * is the provider called to read or write. Every failure, including thrown exceptions, comes back
 * as a ToolResult.Error rather than escaping to the caller.
 */
using Microsoft.Extensions.AI;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Text.Json;
using WelriTia.AI.Mcp;
using WelriTia.Shared.Contracts.AI;
using WelriTia.Shared.Services.AI;

namespace WelriTia.AI.Tools;

/// <summary>
/// Tool for updating the content of an already-open document editor (CSharp script or DAX query).
/// </summary>
[Localizable(false)]
internal sealed class UpdateDocumentContentFunction : TabularToolFunction
{
    /// <summary>
    /// Serves both the lookup of open documents and the write itself; each call checks it for null
    /// first and stops with an error if it is missing.
    /// </summary>
    private readonly IDocumentAccessProvider _documentProvider;
    /// <summary>
    /// May be null, in which case the update goes ahead without any consent prompt.
    /// </summary>
    private readonly IAIConsentService _consentService;

    public UpdateDocumentContentFunction(IDocumentAccessProvider documentProvider, IAIConsentService consentService)
    {
        _documentProvider = documentProvider;
        _consentService = consentService;
    }

    public override string Name => "update_document_content";
    public override bool ExposeOverMcp => true;
    /// <summary>
    /// The read tool below declares DocumentsRead here instead.
    /// </summary>
    public override IReadOnlyList<McpToolRequirement> Requirements => new[] { McpToolRequirement.DocumentsWrite };

    public override string Description =>
        "Updates the content of an open document editor. " +
        "Use this when the user asks you to modify an existing open query or script. " +
        "Requires the document ID from get_open_documents.";

    /// <summary>
    /// The schema marks both fields as required, but InvokeCoreAsync still checks them itself,
    /// because arguments may arrive without passing through the schema.
    /// </summary>
    public override JsonElement JsonSchema => JsonDocument.Parse("""
    {
        "type": "object",
        "properties": {
            "document_id": {
                "type": "integer",
                "description": "The ID of the document to update (obtained from get_open_documents)."
            },
            "content": {
                "type": "string",
                "description": "The new content for the document."
            }
        },
        "required": ["document_id", "content"]
    }
    """).RootElement;

    protected override async ValueTask<object?> InvokeCoreAsync(AIFunctionArguments arguments, CancellationToken cancellationToken)
    {
        if (_documentProvider == null)
        {
            return ToolResult.Error("Error: Document access is not available in the current context.");
        }

        // TryRead returns true with a null id when document_id is absent; the check below turns
        // that case into the "required" error.
        if (!DocumentIdArgument.TryRead(arguments, out var maybeId, out var idError))
        {
            return ToolResult.Error(idError);
        }
        if (maybeId is not int documentId)
        {
            return ToolResult.Error("Error: document_id is required and must be an integer.");
        }

        // Content is accepted as a .NET string or as a JSON string element. A JSON number, a JSON
        // null or a missing key leaves content null and is rejected. An empty string is accepted
        // and clears the document.
        string? content = null;
        if (arguments.TryGetValue("content", out var contentVal))
        {
            if (contentVal is string contentString)
                content = contentString;
            else if (contentVal is JsonElement contentElement && contentElement.ValueKind == JsonValueKind.String)
                content = contentElement.GetString();
        }

        if (content == null)
        {
            return ToolResult.Error("Error: content is required and must be a string.");
        }

        try
        {
            // The list is fetched without content only to find the title and type. An unknown id
            // returns before any consent prompt is shown.
            var documents = await _documentProvider.GetOpenDocumentsAsync(includeContent: false);
            var document = documents.FirstOrDefault(d => d.Id == documentId);
            if (document == null) return ToolResult.Error($"Error: Document ID {documentId} was not found.");
            // Pivot grids are refused before consent, so the user is never asked to approve a
            // change that cannot be made.
            if (document.Type == "pivot-grid") return ToolResult.Error(PivotGridContentUnavailable.For(document, "changed"));

            // Request consent to update the document
            if (_consentService != null)
            {
                // The prompt names the document by its title, so the user sees which editor would
                // be overwritten.
                var consentResult = await _consentService.CheckOrRequestConsentAsync(
                    ConsentType.DocumentWrite,
                    string.Format(AIStrings.ConsentContext_UpdateDocument, document.Title),
                    cancellationToken);

                if (!consentResult.Granted)
                {
                    return ConsentDenialResult.For(consentResult, "Updating an open document", "Document update was cancelled because consent was not granted.");
                }
            }

            // A false result means the provider did not apply the text; the error names the
            // document title instead of the id.
            var success = await _documentProvider.UpdateDocumentContentAsync(documentId, content);

            if (success)
            {
                return ToolResult.Success($"Successfully updated \"{document.Title}\".");
            }
            else
            {
                return ToolResult.Error($"Error: Could not update \"{document.Title}\".");
            }
        }
        catch (Exception ex)
        {
            // This also catches cancellation from the consent request, which then reads as an
            // ordinary error message.
            return ToolResult.Error($"Error updating document: {ex.Message}");
        }
    }
}

/// <summary>
/// Tool for reading the content of an already-open document editor (CSharp script or DAX query).
/// </summary>
[Localizable(false)]
internal sealed class GetDocumentContentFunction : TabularToolFunction
{
    private readonly IDocumentAccessProvider _documentProvider;
    private readonly IAIConsentService _consentService;

    public GetDocumentContentFunction(IDocumentAccessProvider documentProvider, IAIConsentService consentService)
    {
        _documentProvider = documentProvider;
        _consentService = consentService;
    }

    public override string Name => "get_document_content";
    public override bool ExposeOverMcp => true;
    public override IReadOnlyList<McpToolRequirement> Requirements => new[] { McpToolRequirement.DocumentsRead };
    public override string Description => "Returns the full content of one open document by id (see get_open_documents).";

    public override JsonElement JsonSchema => JsonDocument.Parse("""
    {
        "type": "object",
        "properties": {
            "document_id": {
                "type": "integer",
                "description": "The ID of the document to read (obtained from get_open_documents)."
            }
        },
        "required": ["document_id"]
    }
    """).RootElement;

    /// <summary>
    /// Uses the same validation, lookup, pivot-grid and consent steps as the update tool, but with
    /// read consent and a read call at the end.
    /// </summary>
    protected override async ValueTask<object?> InvokeCoreAsync(AIFunctionArguments arguments, CancellationToken cancellationToken)
    {
        if (_documentProvider == null)
        {
            return ToolResult.Error("Error: Document access is not available in the current context.");
        }

        if (!DocumentIdArgument.TryRead(arguments, out var maybeId, out var idError))
        {
            return ToolResult.Error(idError);
        }
        if (maybeId is not int documentId)
        {
            return ToolResult.Error("Error: document_id is required and must be an integer.");
        }

        try
        {
            var documents = await _documentProvider.GetOpenDocumentsAsync(includeContent: false);
            var document = documents.FirstOrDefault(d => d.Id == documentId);
            if (document == null) return ToolResult.Error($"Error: Document ID {documentId} was not found.");
            if (document.Type == "pivot-grid") return ToolResult.Error(PivotGridContentUnavailable.For(document, "read"));

            // Request consent to read the document content
            if (_consentService != null)
            {
                var consentResult = await _consentService.CheckOrRequestConsentAsync(
                    ConsentType.DocumentRead,
                    string.Format(AIStrings.ConsentContext_ReadDocument, document.Title),
                    cancellationToken);

                if (!consentResult.Granted)
                {
                    return ConsentDenialResult.For(consentResult, "Reading the contents of an open document", "Document content access was denied because consent was not granted.");
                }
            }

            // The text is fetched only after consent has been granted, so nothing is read while
            // the user has not yet agreed.
            var content = await _documentProvider.GetDocumentContentAsync(documentId);

            if (content != null)
            {
                // The second string is the note used if TruncateResult shortens the output. It
                // carries the full length formatted with N0, for example "12,345 chars total".
                return ToolResult.Success(AIFunctionArgumentExtensions.TruncateResult(
                    $"Document content:\n\n{content}",
                    $"Document \"{document.Title}\" is {content.Length:N0} chars total. " +
                    "The content shown above is truncated. The user can review the full document in the editor."));
            }
            else
            {
                return ToolResult.Error($"Error: Could not retrieve content for \"{document.Title}\".");
            }
        }
        catch (Exception ex)
        {
            return ToolResult.Error($"Error reading document: {ex.Message}");
        }
    }
}

/// <summary>The "this document has no content to move" string shared by the two document tools.</summary>
[Localizable(false)]
internal static class PivotGridContentUnavailable
{
    /// <summary>
    /// The verb fills the phrase "cannot be {verb}", for example "changed" or "read". The message
    /// points the agent to get_document_messages with the same id.
    /// </summary>
    public static string For(OpenDocumentInfo document, string verb) =>
        $"Error: Document ID {document.Id} (\"{document.Title}\") is a pivot grid; its layout cannot be {verb} by agents. " +
        $"Call get_document_messages with document_id {document.Id} for its errors.";
}

/// <summary>
/// Reads the <c>document_id</c> argument of the two document tools. The id may arrive as an <c>int</c>,
/// a <c>long</c> within the <c>int</c> range, a numeric string, or a <see cref="JsonElement"/> holding a
/// whole number or numeric string. A missing or null id is reported as not supplied.
/// </summary>
[Localizable(false)]
internal static class DocumentIdArgument
{
    /// <summary>
    /// Returns false only when a value is present but cannot be used as an int. Returning true with
    /// a null id means the id was not supplied.
    /// </summary>
    public static bool TryRead(AIFunctionArguments? arguments, out int? documentId, [NotNullWhen(false)] out string? error)
    {
        documentId = null;
        error = null;

        // A null arguments object, a missing key and a null value all count as not supplied rather
        // than as malformed.
        if (arguments == null || !arguments.TryGetValue("document_id", out var value) || value == null)
        {
            return true; // not supplied: the caller's "document_id is required" message
        }

        switch (value)
        {
            case int n:
                documentId = n;
                return true;

            // A long outside the int range, for example 3000000000, matches no case and reaches
            // the default error.
            case long n when n >= int.MinValue && n <= int.MaxValue:
                documentId = (int)n;
                return true;

            // A string that does not parse, such as "abc", also falls to the default case, whose
            // error quotes it.
            case string s when TryParse(s, out var n):
                documentId = n;
                return true;

            case JsonElement element:
                return TryReadJson(element, ref documentId, ref error);

            default:
                error = FormatError(value);
                return false;
        }
    }

    /// <summary>
    /// The ref parameters let this method set the caller's out values directly, while TryRead
    /// returns its result unchanged.
    /// </summary>
    private static bool TryReadJson(JsonElement element, ref int? documentId, ref string? error)
    {
        switch (element.ValueKind)
        {
            // Undefined, the default JsonElement, is treated like a missing id.
            case JsonValueKind.Undefined:
                return true;

            case JsonValueKind.Number:
                if (element.TryGetInt32(out var n))
                {
                    documentId = n;
                    return true;
                }
                // A number that TryGetInt32 rejects is tried as a double. 5.5 fails the Math.Floor
                // test and 1e10 fails the range test, and both fall through to the error.
                if (element.TryGetDouble(out var d) && d == Math.Floor(d) && d >= int.MinValue && d <= int.MaxValue)
                {
                    documentId = (int)d; // 5.0 and 5e0 are 5
                    return true;
                }
                break;

            case JsonValueKind.String:
                // This reuses n from the Number case, because all switch sections share one scope.
                // Both "42" and " 42 " give 42.
                if (TryParse(element.GetString(), out n))
                {
                    documentId = n;
                    return true;
                }
                break;

            case JsonValueKind.Null:
                return true; // 'document_id': null = not supplied

            default:
                break; // true / false / [...] / {...}
        }

        // For string elements the raw text is quoted; other kinds use the element's ToString.
        error = FormatError(element.ValueKind == JsonValueKind.String ? element.GetString() : element.ToString());
        return false;
    }

    /// <summary>
    /// Null or blank text fails before parsing. The trimmed text is parsed with
    /// NumberStyles.Integer and the invariant culture, so "+7" gives 7, while "7.0" and "1,000"
    /// fail.
    /// </summary>
    private static bool TryParse(string? text, out int value)
    {
        value = 0;
        return !string.IsNullOrWhiteSpace(text) &&
            int.TryParse(text.Trim(), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out value);
    }

    /// <summary>
    /// The message lists where valid ids come from, so an agent can recover by calling
    /// get_open_documents.
    /// </summary>
    private static string FormatError(object? value) =>
        $"Error: document_id must be an integer (the id returned by a previous write_csharp_script / write_dax_query result or by get_open_documents), " +
        $"but received \"{value}\".";
}
