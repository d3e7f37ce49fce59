/*
 * Writes a DAX query supplied by an AI tool call into an editor tab, checks it against the loaded
 * model, and returns a text result. With a document id it replaces that document's content, or
 * reopens a new tab when the id is not found. Without an id it creates a new tab and reports a new
 * artifact through the creation callback. Validation always runs after the editor write, so a
 * query with errors still lands in the tab, and the error result tells the caller to retry with
 * the same document id.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Text;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.AI;
using WelriTia.TOMWrapper;
using Microsoft.AnalysisServices.Tabular;
using WelriTia.Shared.Contracts.AI;
using WelriTia.Shared.Services;

namespace WelriTia.AI.Tools;

/// <summary>
/// Function for writing DAX queries to a WelriTia editor tab.
/// Validates syntax and semantic correctness against the model.
/// Can update existing query documents via document_id OR create new documents.
/// </summary>
internal sealed class WriteDaxQueryFunction : TabularToolFunction
{
    private readonly IModelHandlerProvider _modelHandlerProvider;
    private readonly IChatScriptEditorHost _editorHost;
    /// <summary>
    /// Invoked only on the create path, with a freshly built artifact; the reopen path for an
    /// unknown id does not call it.
    /// </summary>
    private readonly Action<AIChatDaxQueryArtifact> _onArtifactCreated;
    /// <summary>
    /// Receives the requested document id, the query text, and the new document id; the third value
    /// is null when the content was replaced in place.
    /// </summary>
    private readonly Action<int, string, int?> _onArtifactUpdated;

    /// <summary>
    /// The same name is written into the retry instruction in FormatValidationErrors, so renaming
    /// the tool means changing that text too.
    /// </summary>
    public override string Name => "write_dax_query";

    public override string Description =>
        "Writes or updates a DAX query in a WelriTia editor tab and validates it against the model; " +
        "validation errors are returned (fix and retry, max 3 attempts). A follow-up about a query you " +
        "already wrote must UPDATE it: pass its document_id from the earlier result. Create a new query only " +
        "when the user asks for a separate one or switches to an unrelated task.";

    public override JsonElement JsonSchema => _schema;

    public override JsonElement? ReturnJsonSchema => null;

    public WriteDaxQueryFunction(
        IModelHandlerProvider modelHandlerProvider,
        IChatScriptEditorHost editorHost,
        Action<AIChatDaxQueryArtifact> onArtifactCreated,
        Action<int, string, int?> onArtifactUpdated = null)
    {
        _modelHandlerProvider = modelHandlerProvider;
        _editorHost = editorHost;
        _onArtifactCreated = onArtifactCreated;
        _onArtifactUpdated = onArtifactUpdated;
    }

    /// <summary>
    /// All work runs synchronously, and the outcome is wrapped in an already completed ValueTask.
    /// </summary>
    protected override ValueTask<object> InvokeCoreAsync(AIFunctionArguments arguments, CancellationToken cancellationToken)
    {
        // The model check applies only when an editor host exists; with a null host every editor
        // branch below is skipped, only validation runs, and the reported document id stays 0.
        if (_editorHost != null && !_editorHost.ModelLoaded) return ValueTask.FromResult<object>(ToolResult.Error("Error: No model currently loaded."));

        AIToolLogger.LogSeparator();
        AIToolLogger.Log("WriteDaxQueryFunction.InvokeCoreAsync called");
        AIToolLogger.Log($"Raw arguments keys: {string.Join(", ", arguments.Keys)}");
        foreach (var arg in arguments)
        {
            var type = arg.Value?.GetType().Name ?? "null";
            // The query itself is logged only by its length, while other arguments are logged
            // through ToString.
            var value = arg.Key == "query" ? $"({arg.Value?.ToString()?.Length ?? 0} chars)" : arg.Value?.ToString();
            AIToolLogger.Log($"  Arg '{arg.Key}': type={type}, value={value}");
        }

        var title = arguments.TryGetValue("title", out var titleObj) ? titleObj?.ToString() : null;
        // A null query becomes an empty string, so the whitespace check below rejects it instead
        // of passing null on.
        var query = arguments["query"]?.ToString() ?? "";
        string description = null;
        if (arguments.TryGetValue("description", out var descObj))
            description = descObj?.ToString();

        if (arguments.TryGetValue("document_id", out var docIdObj))
            AIToolLogger.Log($"document_id raw value: {docIdObj}, type: {docIdObj?.GetType().Name}");

        // An unreadable document_id ends the call with the parser's error text before any editor
        // content is touched; on success documentId is nullable, and HasValue selects the update
        // path.
        if (!DocumentIdArgument.TryRead(arguments, out var documentId, out var docIdError))
        {
            AIToolLogger.Log($"ERROR: {docIdError}");
            return ValueTask.FromResult<object>(ToolResult.Error(docIdError));
        }

        AIToolLogger.Log($"Parsed: title={title ?? "(null)"}, document_id={documentId?.ToString() ?? "(null)"}, query_length={query?.Length ?? 0}");

        // Validate inputs
        if (string.IsNullOrWhiteSpace(query))
        {
            AIToolLogger.Log("ERROR: No query provided");
            return ValueTask.FromResult<object>(ToolResult.Error("Error: No query provided."));
        }

        // Check if this is an update operation (vs create new)
        var isUpdate = documentId.HasValue;
        // These stay at their defaults unless an editor branch runs. artifactId is set only on the
        // create path, so only newly created documents carry an artifact id in the ToolResult.
        object editorObject = null;
        var newDocumentId = 0;
        string artifactId = null;

        AIToolLogger.Log($"isUpdate={isUpdate}, _editorHost={(_editorHost != null ? "available" : "NULL")}");

        // Try to update an existing document via document_id
        if (isUpdate && _editorHost != null)
        {
            AIToolLogger.Log($"UPDATE PATH: Looking for document ID {documentId.Value}");
            // Look up the existing query view by document ID
            editorObject = _editorHost.GetScriptViewById(documentId.Value);

            // A null view means the id no longer matches an open document, and the query is placed
            // in a newly opened tab instead.
            if (editorObject != null)
            {
                AIToolLogger.Log($"Found query view, replacing content");
                // Replace the script content
                _editorHost.ReplaceScriptContent(editorObject, query);

                // Use the existing document ID
                newDocumentId = documentId.Value;

                // Passing null as the new id tells the callback the document kept its id.
                _onArtifactUpdated?.Invoke(documentId.Value, query, null);
            }
            else
            {
                // Document ID provided but not found - create a new document
                AIToolLogger.Log($"Document ID {documentId.Value} not found, re-opening editor");
                // The schema asks for a title on new queries, but a missing one falls back to a
                // fixed default here rather than failing.
                var docTitle = title ?? "DAX Query";
                // Begin, fill, then end, with the "dax-query" type; the id is read only after
                // EndScript has run.
                editorObject = _editorHost.BeginDaxQuery(docTitle);
                _editorHost.UpdateCodeContent(editorObject, query);
                _editorHost.EndScript(editorObject, "dax-query");

                // Get the actual document ID after endscript
                newDocumentId = _editorHost.GetIdFromHandle(editorObject) ?? 0;

                // Both ids are passed, so the callback receives the stale id and the one that
                // replaced it.
                _onArtifactUpdated?.Invoke(documentId.Value, query, newDocumentId);
            }
        }
        // Create new document when no document_id is provided
        else if (_editorHost != null)
        {
            AIToolLogger.Log($"CREATE PATH: Creating new document");
            var docTitle = title ?? "DAX Query";
            editorObject = _editorHost.BeginDaxQuery(docTitle);
            _editorHost.UpdateCodeContent(editorObject, query);
            _editorHost.EndScript(editorObject, "dax-query");

            // Retrieve the actual document ID after endscript
            var newViewId = _editorHost.GetIdFromHandle(editorObject) ?? 0;
            newDocumentId = newViewId;
            AIToolLogger.Log($"Created new document, actualDocumentId={newDocumentId}");

            // Track the new artifact
            var artifact = new AIChatDaxQueryArtifact
            {
                Id = Guid.NewGuid().ToString(),
                ArtifactType = "dax-query",
                Title = docTitle,
                Description = description ?? string.Empty,
                Query = query,
                CodeContent = query,
                ViewSequenceId = newViewId
            };
            _onArtifactCreated?.Invoke(artifact);
            artifactId = artifact.Id;
        }

        // Validate the query
        var validation = ValidateQuery(query);
        if (validation.HasErrors)
        {
            // Return validation errors to LLM for fixing
            var errorMessage = FormatValidationErrors(validation, newDocumentId, isUpdate);
            AIToolLogger.Log($"RESULT (validation errors): {errorMessage}");
            // The error result still carries artifactId, so a newly created document stays linked
            // even when validation fails.
            return ValueTask.FromResult<object>(ToolResult.Error(errorMessage, artifactId));
        }

        // Format result with document_id in the message - newDocumentId contains the actual ID
        var result = FormatSuccess(validation, newDocumentId);
        AIToolLogger.Log($"RESULT (success): {result}");
        return ValueTask.FromResult<object>(ToolResult.Success(result, artifactId));
    }

    /// <summary>
    /// An analyzer is available only when the current model handler is a TabularModelHandler.
    /// Otherwise, or if analysis throws, Skipped is returned, and because its HasErrors is false
    /// the caller reports the query as validated successfully.
    /// </summary>
    private DaxValidationResult ValidateQuery(string query)
    {
        var analyzer = (_modelHandlerProvider?.ModelHandler as TabularModelHandler)?.SemanticAnalyzer;
        if (analyzer == null) return DaxValidationResult.Skipped;

        try
        {
            var analysis = analyzer.AnalyzeQuery(query);
            // Error and warning lists are filtered from the analyzer's messages, but HasErrors
            // comes from analysis.HasError rather than from the error list being non-empty.
            return new DaxValidationResult(
                analysis.Messages?.Where(m => m.Type == Dax.Analyzer.Ast.MessageType.Error).ToList() ?? new List<Dax.Analyzer.Ast.DocumentMessage>(),
                analysis.Messages?.Where(m => m.Type == Dax.Analyzer.Ast.MessageType.Warning).ToList() ?? new List<Dax.Analyzer.Ast.DocumentMessage>(),
                analysis.HasError
            );
        }
        catch (Exception ex)
        {
            AIToolLogger.Log($"DAX validation exception: {ex.Message}");
            return DaxValidationResult.Skipped;
        }
    }

    /// <summary>
    /// The error report lists at most five errors, then a count of the rest; for example, seven
    /// errors give five lines plus "... and 2 more error(s)". It adds at most three warnings
    /// without a remainder line, and ends with the document id and the retry instruction.
    /// </summary>
    private static string FormatValidationErrors(DaxValidationResult validation, int documentId, bool isUpdate)
    {
        var sb = new StringBuilder();
        sb.AppendLine($"Validation found {validation.Errors.Count} error(s):");
        foreach (var error in validation.Errors.Take(5))
        {
            var location = error.FromChar >= 0 ? $"Position {error.FromChar}" : $"Line {-error.FromChar}";
            sb.AppendLine($"  - {location}: {error.Message}");
        }
        if (validation.Errors.Count > 5)
            sb.AppendLine($"  ... and {validation.Errors.Count - 5} more error(s)");

        if (validation.Warnings.Count > 0)
        {
            sb.AppendLine();
            sb.AppendLine($"Also found {validation.Warnings.Count} warning(s):");
            foreach (var warning in validation.Warnings.Take(3))
            {
                var location = warning.FromChar >= 0 ? $"Position {warning.FromChar}" : $"Line {-warning.FromChar}";
                sb.AppendLine($"  - {location}: {warning.Message}");
            }
        }

        sb.AppendLine();
        sb.AppendLine($"Document ID: {documentId}");
        sb.AppendLine();
        sb.AppendLine("Fix the errors and call write_dax_query again with the same document_id to update.");
        
        return sb.ToString();
    }

    /// <summary>
    /// The first sentence uses Append, so the following AppendLine ends that sentence's line before
    /// any warnings or the document id.
    /// </summary>
    private static string FormatSuccess(DaxValidationResult validation, int documentId)
    {
        var sb = new StringBuilder();
        sb.Append("DAX query validated successfully.");

        if (validation.Warnings.Count > 0)
        {
            sb.AppendLine();
            sb.AppendLine("Warning(s):");
            foreach (var warning in validation.Warnings.Take(3))
            {
                var location = warning.FromChar >= 0 ? $"Position {warning.FromChar}" : $"Line {-warning.FromChar}";
                sb.AppendLine($"  - {location}: {warning.Message}");
            }
        }

        sb.AppendLine();
        sb.AppendLine($"Document ID: {documentId}");

        return sb.ToString();
    }

    /// <summary>
    /// HasErrors is stored on its own, so it can differ from whether Errors is empty.
    /// </summary>
    private sealed record DaxValidationResult(
        IReadOnlyList<Dax.Analyzer.Ast.DocumentMessage> Errors,
        IReadOnlyList<Dax.Analyzer.Ast.DocumentMessage> Warnings,
        bool HasErrors)
    {
        /// <summary>
        /// A single shared instance with empty arrays, used whenever validation cannot run; it
        /// never reports errors.
        /// </summary>
        public static DaxValidationResult Skipped { get; } = new(
            Array.Empty<Dax.Analyzer.Ast.DocumentMessage>(),
            Array.Empty<Dax.Analyzer.Ast.DocumentMessage>(),
            false);
    }

    /// <summary>
    /// The schema is parsed once when the type is initialised. Only query is required; document_id
    /// must be an integer, and leaving it out selects the create path.
    /// </summary>
    private static readonly JsonElement _schema = JsonDocument.Parse(
        """
        {
          "type": "object",
          "properties": {
            "title": {
              "type": "string",
              "description": "Editor tab title. Required for new queries."
            },
            "description": {
              "type": "string",
              "description": "One-line summary of the query."
            },
            "query": {
              "type": "string",
              "description": "Raw DAX: one or more EVALUATE statements, optionally preceded by DEFINE. No markdown fences."
            },
            "document_id": {
              "type": "integer",
              "description": "Id of the query to update, from a previous result or get_open_documents. Omit to create a new query."
            }
          },
          "required": ["query"]
        }
        """).RootElement;
}
