/*
 * Answers an AI request for the messages attached to one open document with a JSON summary and a
 * filtered message list. InvokeCoreAsync validates severity, limit and document_id before any
 * prompt. It then looks the id up among the open documents, asks for document-read consent and
 * fetches the messages. The summary counts every severity. The listed entries are filtered by
 * severity and capped at limit, and server error text is hidden unless the data-read delegate
 * supplied at construction returns true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.AI;
using WelriTia.AI.Mcp;
using WelriTia.Shared.Contracts.AI;
using WelriTia.Shared.Services;
using WelriTia.Shared.Services.AI;

namespace WelriTia.AI.Tools;

/// <summary>
/// Lists the error/warning/info messages WelriTia associates with one open document (a DAX query, DAX script, C# script or
/// pivot grid) - the same set the Messages view shows for it. For a DAX query or pivot grid that set includes the errors the
/// Analysis Services server returned when the document last ran.
/// </summary>
[Localizable(false)]
internal sealed class GetDocumentMessagesFunction : TabularToolFunction
{
    internal const string ToolName = "get_document_messages";

    private static readonly JsonElement _schema = JsonDocument.Parse(
        """
        {
            "type": "object",
            "properties": {
                "document_id": {
                    "type": "integer",
                    "description": "The open document (id from get_open_documents)."
                },
                "severity": {
                    "type": "string",
                    "enum": ["error", "warning", "info", "all"],
                    "description": "Which messages to list. Default: error. The summary line counts every severity regardless."
                },
                "limit": {
                    "type": "integer",
                    "minimum": 1,
                    "maximum": 500,
                    "description": "Maximum messages to list. Default 25."
                }
            },
            "required": ["document_id"]
        }
        """).RootElement;

    private readonly IDocumentAccessProvider _documentProvider;
    private readonly IAIConsentService _consentService;
    /// <summary>
    /// Evaluated on each call after consent; a null delegate counts as no data-read permission,
    /// which withholds the text of every server error.
    /// </summary>
    private readonly Func<bool> _hasDataRead;

    public GetDocumentMessagesFunction(IDocumentAccessProvider documentProvider, IAIConsentService consentService,
        Func<bool> hasDataRead)
    {
        _documentProvider = documentProvider;
        _consentService = consentService;
        _hasDataRead = hasDataRead;
    }

    public override string Name => ToolName;

    public override bool ExposeOverMcp => true;

    public override IReadOnlyList<McpToolRequirement> Requirements => [McpToolRequirement.DocumentsRead];

    public override string Description =>
        "Lists the errors, warnings and informational messages of one open DAX query, DAX script, C# script " +
        "or pivot grid - what WelriTia's Messages view shows for it, including the errors the " +
        "Analysis Services server returned when it last ran. Call it when the user asks about an error in " +
        "a query or script. Line and column numbers are 1-based.";

    public override JsonElement JsonSchema => _schema;

    public override JsonElement? ReturnJsonSchema => null;

    protected override async ValueTask<object> InvokeCoreAsync(AIFunctionArguments arguments, CancellationToken cancellationToken)
    {
        // Validate the arguments before any consent dialog.
        if (!MessageListArguments.TryReadSeverity(arguments, out var severity, out var severityError))
            return ToolResult.Error(severityError);
        var limit = MessageListArguments.ReadLimit(arguments);

        if (!DocumentIdArgument.TryRead(arguments, out var documentId, out var idError))
            return ToolResult.Error(idError);
        // TryRead can report success without a value, so an absent document_id is rejected here.
        if (documentId is not { } id)
            return ToolResult.Error("Error: document_id is required and must be an integer.");

        // The constructor accepts a null provider, and that case is reported as an error result
        // instead of throwing.
        if (_documentProvider == null)
            return ToolResult.Error("Error: Document access is not available in the current context.");

        const string notFound = "Error: Document ID {0} was not found. Call get_open_documents for the ids of the open documents.";
        // Find the document among all open ones.
        var all = await _documentProvider.GetOpenDocumentsAsync();
        var document = all.FirstOrDefault(d => d.Id == id);
        if (document == null) return ToolResult.Error(string.Format(notFound, id));

        if (_consentService != null)
        {
            var consentResult = await _consentService.CheckOrRequestConsentAsync(ConsentType.DocumentRead, string.Format(AIStrings.ConsentContext_ReadDocument, document.Title), cancellationToken);
            if (!consentResult.Granted)
                return ConsentDenialResult.For(consentResult, "Reading the messages of an open document",
                    "Reading the document's messages was denied because consent was not granted.");
        }

        var messages = await _documentProvider.GetDocumentMessagesAsync(id);
        if (messages == null) return ToolResult.Error(string.Format(notFound, id)); // closed since the lookup above
        var hasDataRead = _hasDataRead?.Invoke() ?? false;

        // Which ones to list (the summary line counts every severity either way).
        var listed = messages.Where(m => MessageListArguments.Lists(severity, m.Severity)).ToList();

        // The summary counts every severity.
        var parts = new List<string> { ModelMessageReport.Errors(messages.Count(m => m.Severity == MessageType.Error)),
            ModelMessageReport.Warnings(messages.Count(m => m.Severity == MessageType.Warning)) };
        // Errors and warnings are always counted, even at zero, while info is added only when
        // there is at least one. For example, 2 errors, 1 warning and no info messages give two
        // parts joined by '; ' after the title, type and id.
        var infos = messages.Count(m => m.Severity == MessageType.Information);
        if (infos > 0) parts.Add($"{infos} info");
        var summary = $"{document.Title} ({document.Type}, id {document.Id}): {string.Join("; ", parts)}.";

        // A server error can quote query results and is withheld without the data-read grant.
        var subjectMessages = listed.Count > 0 ? listed.Take(limit).Select(m =>
        {
            var severityName = ModelMessageReport.SeverityName(m.Severity);
            var ranSource = m.IsServerError && !hasDataRead
                ? "The Analysis Services server reported an error when this document ran; the message is withheld " +
                  "because it may contain data (requires the Model data Read permission)."
                : m.Text;
            // Each entry drops positions it cannot give. Line is null unless positive, column
            // needs both a positive line and a positive column, and charRange appears only when
            // ToChar exceeds FromChar. isServerError is either true or null, never false.
            return new
            {
                severity = severityName,
                line = m.Line > 0 ? m.Line : (int?)null,
                column = m.Line > 0 && m.Column > 0 ? m.Column : (int?)null,
                charRange = m.ToChar > m.FromChar ? new[] { m.FromChar, m.ToChar } : (int[])null,
                isServerError = m.IsServerError ? true : (bool?)null,
                text = ranSource,
            };
        }) : null;
        // messages is null when no message matches the severity. truncated counts the matches
        // beyond limit, or is null when none were cut; 40 matches with limit 25 give 25 entries
        // and truncated 15.
        var payload = new { summary, messages = subjectMessages, truncated = listed.Count > limit ? listed.Count - limit : (int?)null };
        return ToolResult.Success(System.Text.Json.JsonSerializer.Serialize(payload, ToolJson.ResultOptions));
    }
}
