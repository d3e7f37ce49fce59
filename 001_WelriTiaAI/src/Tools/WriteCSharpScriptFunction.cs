/*
 * An AI tool that takes C# code from a model call, removes any surrounding markdown fence,
 * compiles it with safety analysis, and puts it in an editor tab. With a document_id and an editor
 * host, it replaces the content of that existing tab, or reopens a tab if that one is gone, and
 * reports through the update callback. Otherwise it creates a tab, builds a chat artifact (a macro
 * artifact when macro_context is given) with safety details, and passes it to the creation
 * callback. Every outcome is returned as ToolResult text: capped compile errors, or success with
 * the document id plus any policy refusal or safety warning.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.AI;
using WelriTia.Shared.Contracts.AI;
using WelriTia.Shared.Scripting;
using WelriTia.Shared.Services;

namespace WelriTia.AI.Tools;

/// <summary>
/// Exposed to the model as the write_csharp_script tool; the name, description and schema overrides
/// below are what the model sees when deciding how to call it.
/// </summary>
internal sealed class WriteCSharpScriptFunction : TabularToolFunction
{
    /// <summary>
    /// May be null; every editor call below is guarded, and without a host the create path reports
    /// document id 0.
    /// </summary>
    private readonly IChatScriptEditorHost _editorHost;
    /// <summary>
    /// Invoked only on the create path, including when compilation fails; null is tolerated through
    /// the null-conditional call.
    /// </summary>
    private readonly Action<AIChatCSharpArtifact> _onArtifactCreated;
    /// <summary>
    /// Receives the requested document id, the new code, and the id of a reopened tab, or null when
    /// the content was replaced in place.
    /// </summary>
    private readonly Action<int, string, int?> _onArtifactUpdated;
    /// <summary>
    /// Built once per tool instance with the given policies, so policy refusals surface through
    /// CompileScript's result rather than as exceptions here.
    /// </summary>
    private readonly ScriptEngine _scriptEngine;

    /// <summary>
    /// Parsed once and shared by all instances; only code is required, and the macro_context enum
    /// is not checked again in code, so any non-null value yields a macro artifact.
    /// </summary>
    private static readonly JsonElement _schema = JsonDocument.Parse("""
        {
          "type": "object",
          "properties": {
            "title": {
              "type": "string",
              "description": "Editor tab title. Required for new scripts."
            },
            "code": {
              "type": "string",
              "description": "Raw C# for the WelriTia script host (Model and Selected are globals). No markdown fences."
            },
            "document_id": {
              "type": "integer",
              "description": "Id of the script to update, from a previous result or get_open_documents. Omit to create a new script."
            },
            "macro_context": {
              "type": "string",
              "enum": ["model", "table", "column", "measure"],
              "description": "Set to save the script as a reusable macro for this selection context."
            }
          },
          "required": ["code"]
        }
        """).RootElement;

    /// <summary>
    /// Null policies fall back to Policies.None; policyEnforcement is passed through unchanged,
    /// even when null.
    /// </summary>
    public WriteCSharpScriptFunction(IChatScriptEditorHost editorHost, Action<AIChatCSharpArtifact> onArtifactCreated, Action<int, string, int?> onArtifactUpdated = null, IPolicies policies = null, IPolicyEnforcement policyEnforcement = null)
    {
        _editorHost = editorHost;
        _onArtifactCreated = onArtifactCreated;
        _onArtifactUpdated = onArtifactUpdated;
        _scriptEngine = new ScriptEngine(policies ?? Shared.Services.Policies.None, policyEnforcement);
    }

    public override string Name => "write_csharp_script";

    /// <summary>
    /// This text steers the model toward updating an existing script via document_id rather than
    /// opening new tabs for follow-ups.
    /// </summary>
    public override string Description =>
        "Writes or updates a C# script in a WelriTia editor tab and compiles it; " +
        "compilation errors are returned (fix and retry, max 3 attempts). " +
        "A follow-up about a script you already wrote must UPDATE it: pass its document_id from the earlier result. " +
        "Create a new script only when the user asks for a separate one or switches to an unrelated task. " +
        "If execute_csharp_script is available and the user asked you to make the change rather than to see a script, use that instead.";

    public override JsonElement JsonSchema => _schema;

    public override JsonElement? ReturnJsonSchema => null;

    /// <summary>
    /// Steps run in a fixed order: log, validate the document id, reject empty code, strip fences,
    /// compile, then branch on update versus create. Compilation happens before any editor change,
    /// so the tab shows the code even when it fails to compile.
    /// </summary>
    protected override ValueTask<object> InvokeCoreAsync(AIFunctionArguments arguments, CancellationToken cancellationToken)
    {
        AIToolLogger.LogSeparator();
        AIToolLogger.Log("WriteCSharpScriptFunction.InvokeCoreAsync called");

        // Log raw arguments
        AIToolLogger.Log($"Raw arguments keys: {string.Join(", ", arguments.Keys)}");
        foreach (var kvp in arguments)
        {
            var valueType = kvp.Value?.GetType().Name ?? "null";
            // Code is logged only by its length, so full scripts do not end up in the log.
            var valueStr = kvp.Key == "code" ? $"({kvp.Value?.ToString()?.Length ?? 0} chars)" : kvp.Value?.ToString();
            AIToolLogger.Log($"  Arg '{kvp.Key}': type={valueType}, value={valueStr}");
        }

        var title = arguments.TryGetValue("title", out var titleVal) ? titleVal?.ToString() : null;
        var code = arguments["code"]?.ToString();
        var macroContext = arguments.TryGetValue("macro_context", out var macroVal) ? macroVal?.ToString() : null;
        // Check for document_id which indicates an update to an existing script
        if (arguments.TryGetValue("document_id", out var documentIdValue))
        {
            AIToolLogger.Log($"document_id raw value: {documentIdValue}, type: {documentIdValue?.GetType().Name}");
        }
        // Strict read: an explicit-but-invalid document_id is an error returned to the caller,
        // never a silent snap to "create a new script".
        // Omitted / JSON null still means "create new".
        int? documentId;
        string documentIdError;
        // This runs before the empty-code check, so an invalid document_id is reported even when
        // code is also missing.
        if (!DocumentIdArgument.TryRead(arguments, out documentId, out documentIdError))
        {
            AIToolLogger.Log($"ERROR: {documentIdError}");
            return new ValueTask<object>(ToolResult.Error(documentIdError));
        }

        AIToolLogger.Log($"Parsed: title={title ?? "(null)"}, document_id={documentId?.ToString() ?? "(null)"}, code_length={code?.Length ?? 0}");
        
        // The check runs before fence stripping, so input that is only a fence, such as three
        // backticks, a newline and three backticks, passes here and compiles as an empty script.
        if (string.IsNullOrWhiteSpace(code))
        {
            AIToolLogger.Log("ERROR: No code provided");
            return new ValueTask<object>(ToolResult.Error("Error: No code provided."));
        }

        code = StripMarkdownCodeFences(code);

        var compileInfo = _scriptEngine.CompileScript(code, analyzeSafety: true);
        var isUpdate = documentId.HasValue;
        object scriptViewHandle = null;

        AIToolLogger.Log($"isUpdate={isUpdate}, _editorHost={(_editorHost != null ? "available" : "NULL")}");

        // Both conditions are needed; with a document_id but no editor host, control falls to the
        // create path and a new artifact is emitted instead.
        if (isUpdate && _editorHost != null)
        {
            AIToolLogger.Log($"UPDATE PATH: Looking for document ID {documentId.Value}");
            scriptViewHandle = _editorHost.GetScriptViewById(documentId.Value);
            int actualDocumentId;
            
            if (scriptViewHandle != null)
            {
                AIToolLogger.Log($"Found script view, replacing content");
                // Content is replaced in place and the id stays the same, so the update callback
                // gets null for the new id.
                _editorHost.ReplaceScriptContent(scriptViewHandle, code);
                actualDocumentId = documentId.Value;
                _onArtifactUpdated?.Invoke(documentId.Value, code, null);
            }
            else
            {
                AIToolLogger.Log($"Document ID {documentId.Value} not found, re-opening editor");
                // Document was closed, open a new one
                var openTitle = title ?? "AI Script";
                // The requested tab no longer exists, so a fresh one is opened with the same
                // Begin, Update, End sequence as the create path. The requested title is used, or
                // "AI Script" when none is given.
                scriptViewHandle = _editorHost.BeginCSharpScript(openTitle);
                _editorHost.UpdateCodeContent(scriptViewHandle, code);
                _editorHost.EndScript(scriptViewHandle, "csharp");
                // A handle without an id is reported as 0.
                actualDocumentId = _editorHost.GetIdFromHandle(scriptViewHandle) ?? 0;
                _onArtifactUpdated?.Invoke(documentId.Value, code, actualDocumentId);
            }

            AIToolLogger.Log($"Update complete, actualDocumentId={actualDocumentId}");
            // Return result for update
            if (compileInfo.HasErrors)
            {
                var errorText = FormatCompilationErrors(compileInfo, null, actualDocumentId, isUpdate: true);
                AIToolLogger.Log($"RESULT (update, errors): {errorText}");
                return new ValueTask<object>(ToolResult.Error(errorText));
            }

            var successText = FormatSuccess(compileInfo, actualDocumentId);
            AIToolLogger.Log($"RESULT (update, success): {successText}");
            return new ValueTask<object>(ToolResult.Success(successText));
        }
        else
        {
            AIToolLogger.Log($"CREATE PATH: Creating new document");
            // Create new script
            var tabTitle = title ?? "AI Script";
            int actualDocumentId;
            if (_editorHost != null)
            {
                scriptViewHandle = _editorHost.BeginCSharpScript(tabTitle);
                _editorHost.UpdateCodeContent(scriptViewHandle, code);
                _editorHost.EndScript(scriptViewHandle, "csharp");
                // Same three-step open as the update path; the id read afterward becomes the
                // artifact's ViewSequenceId.
                actualDocumentId = _editorHost.GetIdFromHandle(scriptViewHandle) ?? 0;
            }
            else
            {
                actualDocumentId = 0;
            }
            AIToolLogger.Log($"Created new document, actualDocumentId={actualDocumentId}");

            // Create artifact (macro if macro_context is set, otherwise csharp)
            AIChatCSharpArtifact artifact = macroContext != null
                ? new AIChatMacroArtifact
                {
                    Id = Guid.NewGuid().ToString(),
                    ArtifactType = "macro",
                    Title = tabTitle,
                    CodeContent = code,
                    ViewSequenceId = actualDocumentId,
                    Context = macroContext
                }
                : new AIChatCSharpArtifact
                {
                    Id = Guid.NewGuid().ToString(),
                    ArtifactType = "csharp",
                    Title = tabTitle,
                    CodeContent = code,
                    ViewSequenceId = actualDocumentId
                };

            // Use analysis result from compileInfo if available, otherwise do quick analysis
            if (compileInfo.AnalysisResult != null)
            {
                // The compiler's safety analysis is preferred when present; its UnsafeSymbols fill
                // the artifact's UnsafeNamespaces list.
                artifact.IsSafe = compileInfo.AnalysisResult.IsSafe;
                artifact.HasReferenceDirective = compileInfo.AnalysisResult.HasReferenceDirective;
                artifact.UnsafeNamespaces = compileInfo.AnalysisResult.UnsafeSymbols.ToList();
                if (!artifact.IsSafe)
                {
                    artifact.SafetyWarning = BuildSafetyWarning(compileInfo.AnalysisResult);
                }
            }
            else
            {
                // Do quick safety analysis even when compilation succeeded
                var quickAnalysis = ScriptEngine.QuickAnalyzeScriptSafety(code);
                // Fallback when the compile result carries no analysis, so every artifact still
                // gets safety flags.
                artifact.IsSafe = quickAnalysis.IsSafe;
                artifact.HasReferenceDirective = quickAnalysis.HasReferenceDirective;
                artifact.UnsafeNamespaces = quickAnalysis.UnsafeNamespaces.ToList();
                if (!artifact.IsSafe)
                {
                    artifact.SafetyWarning = quickAnalysis.GetWarningMessage();
                }
            }

            // A policy refusal carries no analysis; surface it as the safety warning
            // so the review card explains why the script will not run.
            if (compileInfo.Refusal != null)
            {
                // This runs after the safety blocks, so a refusal overwrites any warning set
                // there.
                artifact.SafetyWarning = compileInfo.Refusal;
            }

            // The artifact is published before the result is returned, so a failed compile still
            // produces a review card.
            _onArtifactCreated?.Invoke(artifact);

            if (compileInfo.HasErrors)
            {
                var errorText = FormatCompilationErrors(compileInfo, artifact.Id, actualDocumentId, isUpdate: false);
                AIToolLogger.Log($"RESULT (new, errors): {errorText}");
                // The artifact id goes with the error so the caller can link the failure to the
                // card just created.
                return new ValueTask<object>(ToolResult.Error(errorText, artifact.Id));
            }

            var successText = FormatSuccess(compileInfo, actualDocumentId);
            AIToolLogger.Log($"RESULT (new, success): {successText}");
            return new ValueTask<object>(ToolResult.Success(successText, artifact.Id));
        }
    }

    /// <summary>
    /// Messages are split by IsWarning. At most 10 errors and 5 warnings are listed; for example,
    /// 13 errors give 10 lines plus "... and 3 more error(s)". Extra warnings appear only in the
    /// count.
    /// </summary>
    private static string FormatCompilationErrors(CompileInfo compileInfo, string artifactId, int documentId, bool isUpdate)
    {
        var content = new System.Text.StringBuilder();
        var errors = compileInfo.Messages.Where(m => !m.IsWarning).ToList();
        var warnings = compileInfo.Messages.Where(m => m.IsWarning).ToList();

        content.AppendLine($"Compilation failed with {errors.Count} error(s):");
        foreach (var error in errors.Take(10))
        {
            content.AppendLine($"  Line {error.Line + 1}, Col {error.Column + 1}: {error.Message}");
        }

        if (errors.Count > 10)
        {
            content.AppendLine($"  ... and {errors.Count - 10} more error(s)");
        }

        if (warnings.Count > 0)
        {
            content.AppendLine();
            content.AppendLine($"Also found {warnings.Count} warning(s):");
            foreach (var warning in warnings.Take(5))
            {
                content.AppendLine($"  Line {warning.Line + 1}, Col {warning.Column + 1}: {warning.Message}");
            }
        }

        content.AppendLine();
        content.AppendLine($"Document ID: {documentId}");
        content.AppendLine();
        // Points the model back at the same document_id, so a retry replaces this tab instead of
        // opening another.
        content.AppendLine("Tip: Use lookup_api_documentation to verify correct API usage, then call write_csharp_script again with the fixed code and the same document_id to update.");

        return content.ToString();
    }

    /// <summary>
    /// A refusal takes precedence over the unsafe warning. The property pattern is false when
    /// AnalysisResult is null, so a script without analysis gets no warning here.
    /// </summary>
    private static string FormatSuccess(CompileInfo compileInfo, int documentId)
    {
        var content = new System.Text.StringBuilder();
        content.Append("Script compiled successfully.");

        if (compileInfo.Refusal != null)
        {
            content.Append($" It will NOT run here: {compileInfo.Refusal} Tell the user their organization's policy blocks running it; do not ask them to run it.");
        }
        else if (compileInfo.AnalysisResult is { IsSafe: false })
        {
            content.Append(" WARNING: Script uses potentially unsafe operations. User must manually review before executing.");
        }

        content.AppendLine();
        content.AppendLine($"Document ID: {documentId}");
        return content.ToString();
    }

    /// <summary>
    /// Joins the parts with ". " and adds a final period; for example, a #r directive plus symbols
    /// A and B gives "Script contains #r reference directive which loads external assemblies.
    /// Script uses: A, B."
    /// </summary>
    private static string BuildSafetyWarning(ScriptAnalysisResult analysis)
    {
        var parts = new System.Collections.Generic.List<string>();

        if (analysis.HasReferenceDirective)
        {
            parts.Add("Script contains #r reference directive which loads external assemblies");
        }

        if (analysis.UnsafeSymbols.Count > 0)
        {
            parts.Add($"Script uses: {string.Join(", ", analysis.UnsafeSymbols)}");
        }

        return string.Join(". ", parts) + ".";
    }

    /// <summary>
    /// Removes a surrounding markdown code fence (and its opening language tag line)
    /// when one is present.
    /// </summary>
    internal static string StripMarkdownCodeFences(string code)
    {
        // Trimming first lets a fence be found after leading whitespace or blank lines.
        var result = code.Trim();

        if (result.StartsWith("```"))
        {
            // Remove opening fence and language tag (if any).
            var firstNewline = result.IndexOf('\n');
            // The opening line is removed only when a newline follows it, so the language tag such
            // as csharp goes with it.
            if (firstNewline > 0)
            {
                result = result.Substring(firstNewline + 1);
            }
        }

        if (result.EndsWith("```"))
        {
            // Remove the closing fence as a whole line when it stands on its own;
            // otherwise strip the trailing backticks only.
            var lastNewline = result.LastIndexOf('\n');
            // A closing fence on its own line is removed whole; for example, "```csharp\nvar x =
            // 1;\n```" becomes "var x = 1;" after both steps.
            if (lastNewline >= 0 && result.Substring(lastNewline + 1).Trim() == "```")
            {
                result = result.Substring(0, lastNewline);
            }
            else if (result.EndsWith("```"))
            {
                // The closing fence is joined to the last code line, as in "var x = 1;```", so
                // only the three backticks are cut.
                result = result[..^3];
            }
        }

        // The final trim removes whitespace left around the code once the fences are gone.
        return result.Trim();
    }
}
