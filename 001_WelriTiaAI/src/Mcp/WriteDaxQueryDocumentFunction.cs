/*
 * Takes a DAX query from the tool arguments and writes it into a DAX query document in WelriTia,
 * either updating an existing one by ID or opening a new one, and never runs it. Only after the
 * write does Validate check the query against the open model's semantic analyzer, and only when a
 * model is open and the 'Model metadata' Read permission is granted. The outcome is returned as
 * indented JSON with status, documentId, message and any errors or warnings. If validation is
 * skipped for any reason, including an analyzer exception, the write is still reported as a
 * success, with the reason in the message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Dax.Analyzer.Ast;
using Microsoft.Extensions.AI;
using WelriTia.AI.Tools;
using WelriTia.Shared.Permissions;
using WelriTia.Shared.Services;
using WelriTia.Shared.Services.AI;
using WelriTia.TOMWrapper;

namespace WelriTia.AI.Mcp;

/// <summary>
/// Opens a DAX query in the WelriTia UI for the user to review and run: the function validates the
/// query first (validation errors are returned to the model so it can fix them and try again), but never
/// executes it. Omitting document_id creates a new document; supplying the ID of an existing DAX query
/// document (one the model wrote earlier in the conversation) updates it in place - e.g. after fixing the
/// reported validation errors.
/// </summary>
[Localizable(false)]
internal sealed class WriteDaxQueryDocumentFunction : TabularToolFunction
{
    /// <summary>
    /// Used only when creating a document and the title argument is missing or empty; a
    /// whitespace-only title is kept as given.
    /// </summary>
    private const string DefaultTitle = "DAX Query";

    /// <summary>
    /// WhenWritingNull drops null members, so an empty warnings list, set to null below, leaves no
    /// warnings key in the JSON.
    /// </summary>
    private static readonly JsonSerializerOptions ResultSerializerOptions = new()
    {
        WriteIndented = true,
        DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull
    };

    private readonly IModelManagerService _modelManagerService;
    private readonly IDocumentAccessProvider _documentAccessProvider;
    /// <summary>
    /// Read only in Validate, where it decides whether the query may be checked against the model's
    /// metadata.
    /// </summary>
    private readonly PermissionGrants _grants;

    public WriteDaxQueryDocumentFunction(
        IModelManagerService modelManagerService,
        IDocumentAccessProvider documentAccessProvider,
        PermissionGrants grants)
    {
        _modelManagerService = modelManagerService;
        _documentAccessProvider = documentAccessProvider;
        _grants = grants;
    }

    public override string Name => "write_dax_query";

    public override bool ExposeOverMcp => true;

    public override IReadOnlyList<McpToolRequirement> Requirements => [McpToolRequirement.DocumentsWrite];

    public override string Description =>
        "Writes a DAX query into a DAX query document in WelriTia for the user to review and run - the query is NOT executed by this tool (use execute_dax_query to get results, when available). Use this when the user asks you to write, draft or prepare a query for them. Creating a DAX query document requires WelriTia to be connected to the model's Analysis Services / Power BI instance. The query is validated against the model when permissions allow; validation errors are returned so you can fix them and call the tool again with the same document_id to update the document in place.";

    /// <summary>
    /// Expression-bodied, so the schema text is parsed again on each read of this property; only
    /// "query" is required.
    /// </summary>
    public override JsonElement JsonSchema => JsonDocument.Parse("""
{
    "type": "object",
    "properties": {
        "title": {
            "type": "string",
            "description": "A short title for the query, shown in the editor tab. Used when creating a new document; ignored for updates."
        },
        "query": {
            "type": "string",
            "description": "The complete DAX query - an EVALUATE statement, optionally preceded by DEFINE."
        },
        "document_id": {
            "type": "integer",
            "description": "The ID of an existing DAX query document to update (from get_open_documents or a previous write_dax_query result). If omitted, a new document is created."
        }
    },
    "required": ["query"]
}
""").RootElement;

    public override JsonElement? ReturnJsonSchema => null;

    protected override async ValueTask<object> InvokeCoreAsync(
        AIFunctionArguments arguments,
        CancellationToken cancellationToken)
    {
        var query = arguments.TryGetValue("query", out var queryArg) ? queryArg?.ToString() : null;
        if (string.IsNullOrWhiteSpace(query))
            return Error("No query provided.");

        if (_documentAccessProvider is null)
            return Error("Document access is not available in this WelriTia instance.");

        var title = arguments.TryGetValue("title", out var t) && t?.ToString() is { Length: > 0 } titleText
            ? titleText
            : DefaultTitle;

        // A document_id that cannot be read ends the call with an error before any document is
        // created or changed.
        if (!DocumentIdArgument.TryRead(arguments, out var documentId, out var idError))
            return Error(idError);

        int resultId;
        string action;

        if (documentId is { } existingId)
        {
            // The "dax-query" type tag makes TryUpdateAsync reject an ID that belongs to another
            // kind of document, such as a C# script.
            var error = await DocumentArguments.TryUpdateAsync(
                _documentAccessProvider,
                existingId,
                "dax-query",
                "DAX query",
                Name,
                query);
            if (error is not null) return Error(error);

            resultId = existingId;
            action = "updated";
        }
        else
        {
            // A null ID means no document was opened; the error message points the model to the
            // missing Analysis Services or Power BI connection.
            var newDocumentId = await _documentAccessProvider.OpenDaxQueryDocumentAsync(title, query);
            if (newDocumentId is null)
                return Error(
                    "A DAX query document could not be created: WelriTia must be connected to the model's " +
                    "Analysis Services or Power BI instance to open DAX query documents.");

            resultId = newDocumentId.Value;
            action = "created";
        }

        // Validation runs after the write, so a query with errors is still stored, and the model
        // can resend a fixed version with the returned documentId.
        var validation = Validate(query);

        // Errors take priority over the success result; warnings ride along only when there are
        // some.
        if (validation.Errors.Count > 0)
        {
            return Serialize(new
            {
                status = "validation_error",
                documentId = resultId,
                message = $"The query was written to document {resultId} but has validation errors against the " +
                          $"model. Fix them and call {Name} again with document_id {resultId} to update it. " +
                          "The query was not executed.",
                errors = validation.Errors,
                warnings = validation.Warnings.Count > 0 ? validation.Warnings : null
            });
        }

        // With validation skipped, the message reads e.g. "The query was created as document 5 in
        // WelriTia (validation skipped: no model is open). It was NOT executed - the user runs it
        // there."
        return Serialize(new
        {
            status = action,
            documentId = resultId,
            message = $"The query was {action} as document {resultId} in WelriTia" +
                      (validation.Skipped
                          ? $" ({validation.SkippedReason})"
                          : " and validated successfully against the model") +
                      ". It was NOT executed - the user runs it there.",
            warnings = validation.Warnings.Count > 0 ? validation.Warnings : null
        });
    }

    private ValidationOutcome Validate(string query)
    {
        // Validation needs the handler to be a TabularModelHandler with a non-null
        // SemanticAnalyzer; any other handler, or none, skips it.
        if ((_modelManagerService.ModelHandler as TabularModelHandler)?.SemanticAnalyzer is not { } analyzer)
            return ValidationOutcome.SkippedBecause("validation skipped: no model is open");

        if (!_grants.Covers(PermissionResource.ModelMetadata, PermissionAccess.Read))
            return ValidationOutcome.SkippedBecause(
                "validation skipped: the 'Model metadata' Read permission was not granted");

        try
        {
            // Null Messages counts as empty, so the query passes with no errors; messages that are
            // neither Error nor Warning are dropped.
            var messages = analyzer.AnalyzeQuery(query).Messages ?? [];
            return new ValidationOutcome(
                Errors: messages.Where(m => m.Type == MessageType.Error).Select(Describe).ToList(),
                Warnings: messages.Where(m => m.Type == MessageType.Warning).Select(Describe).ToList());
        }
        catch (Exception e)
        {
            // Any analyzer exception turns into a skip reason naming its type, so a failing
            // analyzer never fails the tool call.
            return ValidationOutcome.SkippedBecause($"validation skipped: {e.GetType().Name}: {e.Message}");
        }
    }

    /// <summary>
    /// A non-null SkippedReason marks the outcome as skipped; SkippedBecause pairs it with empty
    /// error and warning lists.
    /// </summary>
    private sealed record ValidationOutcome(List<object> Errors, List<object> Warnings, string SkippedReason = null)
    {
        public bool Skipped => SkippedReason is not null;

        public static ValidationOutcome SkippedBecause(string reason) => new([], [], reason);
    }

    private static object Describe(DocumentMessage m) =>
        m.FromChar < 0
            ? new { line = (int?)null, column = (int?)(-m.FromChar), message = m.Message }
            : new { line = (int?)m.FromChar, column = (int?)null, message = m.Message };

    /// <summary>
    /// Failures share the shape {"status": "error", "message": ...}, serialized with the same
    /// options as the other results.
    /// </summary>
    private static string Error(string message) => Serialize(new { status = "error", message });

    private static string Serialize(object result) => JsonSerializer.Serialize(result, ResultSerializerOptions);
}
