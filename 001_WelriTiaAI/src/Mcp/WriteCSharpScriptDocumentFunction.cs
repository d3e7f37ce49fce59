using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.AI;
using WelriTia.AI.Tools;
using WelriTia.Shared.Scripting;
using WelriTia.Shared.Services;
using WelriTia.Shared.Services.AI;

namespace WelriTia.AI.Mcp;

/// <summary>
/// Opens a C# script in the WelriTia UI for the user to review and run: the function compiles and
/// safety-analyzes the script first (compile errors are returned to the model so it can fix them and try
/// again), but never executes it. Omitting document_id creates a new document; supplying the ID of an
/// existing C# script document (one the model wrote earlier in the conversation) updates it in place -
/// e.g. after fixing the reported compile errors.
/// </summary>
[Localizable(false)]
internal sealed class WriteCSharpScriptDocumentFunction : TabularToolFunction
{
    /// <summary>
    /// Used only when the title argument is missing or empty; updates never use a title at all.
    /// </summary>
    private const string DefaultTitle = "AI Script";

    /// <summary>
    /// Null members are left out of the result, so optional fields such as warnings or unrunnable
    /// appear only when they carry something.
    /// </summary>
    private static readonly JsonSerializerOptions ResultSerializerOptions = new()
    {
        WriteIndented = true,
        DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull
    };

    private readonly IDocumentAccessProvider _documentAccessProvider;
    private readonly ScriptEngine _scriptEngine;

    public WriteCSharpScriptDocumentFunction(
        IDocumentAccessProvider documentAccessProvider,
        IPolicies policies = null,
        IPolicyEnforcement policyEnforcement = null)
    {
        _documentAccessProvider = documentAccessProvider;
        // Without injected policies the engine is built with Policies.None; policy enforcement may
        // still be null.
        _scriptEngine = new ScriptEngine(policies ?? Policies.None, policyEnforcement);
    }

    public override string Name => "write_csharp_script";

    public override bool ExposeOverMcp => true;

    public override IReadOnlyList<McpToolRequirement> Requirements => [McpToolRequirement.DocumentsWrite];

    public override string Description =>
        "Writes a C# script into a script document in WelriTia for the user to review and run manually - the script is NOT executed. Use this when the user asks you to write, draft or prepare a script for them rather than to make the change yourself (use execute_csharp_script for that, when available). The script is compiled and safety-analyzed first: compile errors are returned with line/column so you can fix them and call the tool again with the same document_id to update the document in place. Uses WelriTia's scripting API (the 'Model' and 'Selected' globals, TOMWrapper types, helper methods like Output()).";

    public override JsonElement JsonSchema => JsonDocument.Parse("""
{
    "type": "object",
    "properties": {
        "title": {
            "type": "string",
            "description": "A short title for the script, shown in the editor tab. Used when creating a new document; ignored for updates."
        },
        "code": {
            "type": "string",
            "description": "The complete C# script. Do not wrap in a class or method - the script body is compiled as-is."
        },
        "document_id": {
            "type": "integer",
            "description": "The ID of an existing C# script document to update (from get_open_documents or a previous write_csharp_script result). If omitted, a new document is created."
        }
    },
    "required": ["code"]
}
""").RootElement;

    public override JsonElement? ReturnJsonSchema => null;

    protected override async ValueTask<object> InvokeCoreAsync(
        AIFunctionArguments arguments,
        CancellationToken cancellationToken)
    {
        // A missing, null or whitespace-only code argument is rejected before any document is
        // touched.
        var code = arguments.TryGetValue("code", out var codeArg) ? codeArg?.ToString() : null;
        if (string.IsNullOrWhiteSpace(code))
            return Error("No code provided.");

        // Checked before the document ID is read, so a missing provider is reported even when the
        // ID is also malformed.
        if (_documentAccessProvider is null)
            return Error("Document access is not available in this WelriTia instance.");

        // Models frequently include markdown code fences despite instructions - strip them
        code = WriteCSharpScriptFunction.StripMarkdownCodeFences(code);

        var title = arguments.TryGetValue("title", out var t) && t?.ToString() is { Length: > 0 } titleText
            ? titleText
            : DefaultTitle;

        // An invalid document_id ends the call with an error; a missing one leaves documentId null
        // and selects the create path.
        if (!DocumentIdArgument.TryRead(arguments, out var documentId, out var idError))
            return Error(idError);

        // Compile (but never execute) the script so the model gets real compiler feedback before the user is asked to run it
        var compileInfo = _scriptEngine.CompileScript(code, analyzeSafety: true);

        int resultId;
        string action;

        if (documentId is { } existingId)
        {
            // Any failure here (not found, wrong type, update failed) returns before the safety
            // analysis, so the result carries no compile output.
            var error = await DocumentArguments.TryUpdateAsync(
                _documentAccessProvider,
                existingId,
                "csharp",
                "C# script",
                Name,
                code);
            if (error is not null) return Error(error);

            resultId = existingId;
            action = "updated";
        }
        else
        {
            // A null ID covers every reason a document cannot be opened, which is why the message
            // names policy only as a possibility.
            var newDocumentId = await _documentAccessProvider.OpenCSharpScriptDocumentAsync(title, code);
            if (newDocumentId is null)
                return Error("A C# script document could not be created in WelriTia (C# scripts may be disabled by policy).");

            resultId = newDocumentId.Value;
            action = "created";
        }

        // Safety is reported purely as informational metadata - depending on the user's policy they can
        // run unsafe or unsupported code too, so nothing below is framed as a prohibition. (Whether the
        // user may actually run THIS script is a separate decision: CompileInfo.Refusal.)
        var analysis = compileInfo.AnalysisResult;
        // The quick analysis runs only when compilation produced no analysis result, so exactly
        // one of analysis and safetyFallback is non-null below.
        var safetyFallback = analysis is null ? ScriptEngine.QuickAnalyzeScriptSafety(code) : null;
        var isSafe = analysis?.IsSafe ?? safetyFallback.IsSafe;
        var hasReferenceDirective = analysis?.HasReferenceDirective ?? safetyFallback.HasReferenceDirective;
        // Both sources are cast to IEnumerable<string> so one sort covers either; the ordinal sort
        // keeps the list stable between calls.
        var usesNamespaces = (analysis is null
            ? (IEnumerable<string>)safetyFallback.UnsafeNamespaces
            : (IEnumerable<string>)analysis.UnsafeSymbols)
            .OrderBy(ns => ns)
            .ToList();

        // With compile errors, warnings travel in the same errors list, each tagged by IsWarning,
        // rather than in a separate warnings field.
        if (compileInfo.HasErrors)
        {
            return Serialize(new
            {
                status = "compile_error",
                documentId = resultId,
                message = $"The script was written to document {resultId} but does not compile. " +
                          $"Fix the errors below and call {Name} again with document_id {resultId} to update it. " +
                          "Line/column numbers are zero-based. The script was not executed.",
                errors = compileInfo.Messages.Select(e => new { e.Line, e.Column, e.Message, e.IsWarning }),
                isSafe,
                usesUnsafeNamespaces = hasReferenceDirective,
                unsafeNamespaces = usesNamespaces
            });
        }

        // With a reference directive and System.IO used, the note reads "#r assembly references,
        // uses System.IO".
        var reach = usesNamespaces.Select(ns => "uses " + ns).ToList();
        if (hasReferenceDirective)
            reach.Insert(0, "#r assembly references");
        // A refusal takes precedence over the unsafe warning, so a refused script never also gets
        // the reach warning.
        var safetyNote = compileInfo.Refusal is not null
            // (Compilation never refuses - this is about running it: a stricter script safety policy
            // outranks even an unrestricted errors policy, so tell the user the script can't be run there.)
            ? $" It will NOT run there either: {compileInfo.Refusal} Tell the user their organization's policy blocks running it."
            : isSafe
                ? string.Empty
                : $" WARNING: the script reaches outside the model ({string.Join(", ", reach)}) - " +
                  "tell the user to review it carefully before running it.";

        return Serialize(new
        {
            status = action,
            documentId = resultId,
            message = $"The script compiled successfully and was {action} as document {resultId} in WelriTia. " +
                      "It was NOT executed - the user reviews and runs it there." + safetyNote,
            unrunnable = compileInfo.Refusal is not null ? true : (bool?)null,
            warnings = compileInfo.Messages.Any(m => m.IsWarning)
                ? compileInfo.Messages.Where(m => m.IsWarning).Select(w => new { w.Line, w.Column, w.Message })
                : null,
            isSafe,
            usesUnsafeNamespaces = hasReferenceDirective,
            unsafeNamespaces = usesNamespaces
        });
    }

    private static string Error(string message) => Serialize(new { status = "error", message });

    private static string Serialize(object result) => JsonSerializer.Serialize(result, ResultSerializerOptions);
}
