using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.AI;

using WelriTia.Shared.Agents;
using WelriTia.Shared.Audit;
using WelriTia.Shared.Services;
using WelriTia.Shared.Services.AI;
using WelriTia.Shared.Interaction;
using WelriTia.Shared.Scripting;
using WelriTia.Shared.ModelDiff;
using WelriTia.Shared.Services.Messages;
using WelriTia.Shared.Contracts.AI;
using WelriTia.Shared.Permissions;
using WelriTia.TOMWrapper;

namespace WelriTia.AI.Tools
{
    /// <summary>
    /// Executes a C# script through WelriTia's scripting engine. The script is compiled with
    /// the usual scripting globals (Model, Selected, Output, ...) and executed as one atomic undo
    /// step; the tool reports a structured diff of everything the script changed.
    /// </summary>
    [Localizable(false)]
    internal sealed class ExecuteCSharpScriptFunction : TabularToolFunction
    {
        /// <summary>
        /// Caps how many individual changes the result lists; the counts and moreChanges still
        /// cover the full diff.
        /// </summary>
        private const int MaxReportedChanges = 200;

        /// <summary>
        /// How many root causes the script introduced, and how many it resolved, are listed.
        /// </summary>
        private const int MaxReportedRootCauses = 10;

        /// <summary>
        /// How many of the objects a root cause takes down to name individually.
        /// </summary>
        private const int MaxNamedObjects = 3;

        private readonly IModelManagerService _modelManagerService;
        private readonly ISelectionProvider _selectionProvider;

        private readonly PermissionGrants _grants;

        private readonly IDocumentAccessProvider _documentAccessProvider;

        private readonly IScriptChangeReviewer _changeReviewer;
        private readonly string _undoBatchName;
        private readonly IAiAuditLog _auditLog;

        private readonly ScriptEngine _scriptEngine;

        /// <summary>Advances the diagnostics watcher's seen-baseline over what this script let through,
        /// so an error it fixed stops being reported as present on the next get_model_messages call.</summary>
        private readonly Func<SeenModelErrors> _seenModelErrors;

        /// <summary>
        /// Where the preference for hiding the date tables' diagnostics
        /// (<see cref="ModelDiagnostics.HidesAutoDateTime"/>) is read from.
        /// </summary>
        private readonly IPreferencesProvider _preferencesProvider;

        public ExecuteCSharpScriptFunction(IModelManagerService modelManagerService, ISelectionProvider selectionProvider, PermissionGrants grants, IDocumentAccessProvider documentAccessProvider,
                                           IScriptChangeReviewer changeReviewer, string undoBatchName, IAiAuditLog auditLog = null, IPolicies policies = null,
                                           IPolicyEnforcement policyEnforcement = null, Func<SeenModelErrors> seenModelErrors = null,
                                           IPreferencesProvider preferencesProvider = null)
        {
            // Without policies, Policies.None is used, so no organizational refusal applies at
            // compile time.
            _scriptEngine = new ScriptEngine(policies ?? Policies.None, policyEnforcement);
            _modelManagerService = modelManagerService;
            _selectionProvider = selectionProvider;
            _grants = grants;
            _documentAccessProvider = documentAccessProvider;
            _changeReviewer = changeReviewer; _undoBatchName = undoBatchName;
            // A missing audit log is replaced by the null log, so Audit can be called without null
            // checks.
            _auditLog = auditLog ?? NullAiAuditLog.Instance;
            _seenModelErrors = seenModelErrors;
            _preferencesProvider = preferencesProvider;
        }

        /// <summary>The grants under which this tool runs.</summary>
        public PermissionGrants Grants => _grants;

        /// <inheritdoc/>
        public override string Name => "execute_csharp_script";

        /// <inheritdoc/>
        public override bool ExposeOverMcp => true;

        /// <inheritdoc/>
        public override bool ShowsAgentBusyIndicator => true;

        /// <inheritdoc/>
        public override IReadOnlyList<WelriTia.AI.Mcp.McpToolRequirement> Requirements => new[] { WelriTia.AI.Mcp.McpToolRequirement.MetadataWrite };

        /// <inheritdoc/>
        public override string Description =>
            "Executes a C# script against the semantic model currently open in WelriTia, using " +
            "WelriTia's scripting API (the 'Model' and 'Selected' globals, TOMWrapper types, helper " +
            "methods like Output()). The script is compiled and safety-analyzed first: compile errors are " +
            "returned with line/column so you can fix and retry; scripts that reach outside the model (file " +
            "or disk access, web requests, #r references) are never executed - they are handed to the user " +
            "for review instead, and the result tells you how. A safe script executes atomically as a single " +
            "undo step (one Ctrl+Z in WelriTia reverts all of it) and the tool returns a structured diff " +
            "of every model change it made, plus any Output() the script produced. If the script throws, all " +
            "changes are rolled back. The user may be asked to confirm the changes and can reject them, in " +
            "which case the result says so and everything is reverted. ExecuteCommand (raw TMSL/XMLA) is not " +
            "available; EvaluateDax/ExecuteDax/ExecuteReader are available only when the user granted the Model " +
            "data Read permission. Use this to create, modify or delete model objects (tables, measures, " +
            "columns, relationships, etc.).";

        /// <inheritdoc/>
        public override JsonElement JsonSchema => JsonDocument.Parse(@"{
    ""type"": ""object"",
    ""properties"": {
        ""script"": {
            ""type"": ""string"",
            ""description"": ""The C# script to execute. Uses WelriTia's script globals, e.g. Model.Tables[\""Sales\""].AddMeasure(\""Total Sales\"", \""SUM(Sales[Amount])\""). Do not wrap in a class or method - the script body is compiled as-is.""
        }
    },
    ""required"": [""script""]
}").RootElement;

        /// <inheritdoc/>
        public override JsonElement? ReturnJsonSchema => null;

        /// <inheritdoc/>
        protected override async ValueTask<object?> InvokeCoreAsync(AIFunctionArguments arguments, CancellationToken cancellationToken)
        {
            // A missing, null or whitespace-only argument all end here with the same error.
            var script = arguments.TryGetValue("script", out var o) ? o?.ToString() : null;
            if (string.IsNullOrWhiteSpace(script)) return Error("No script provided.");

            var handler = _modelManagerService.ModelHandler;
            if (handler == null) return Error("No model is currently open in this WelriTia instance.");

            // Compile (and analyse) the script.
            var compiled = _scriptEngine.CompileScript(script, analyzeSafety: true);

            // An organizational policy may block individual scripts.
            if (compiled.Refusal != null)
            {
                // Policy refusal is checked before compile errors, so a blocked script is reported
                // as blocked even if it would not compile.
                Audit(script, "blocked_by_policy", AiAuditOutcome.Refused);
                return Serialize(new
                {
                    status = "blocked_by_policy",
                    message = compiled.Refusal + " This cannot be granted by the user - do not ask for permission and do not retry; tell the user their organization's policy blocks it.",
                    hasReferenceDirective = compiled.AnalysisResult?.HasReferenceDirective,
                    unsafeSymbols = compiled.AnalysisResult?.UnsafeSymbols.OrderBy(ns => ns)
                });
            }
            // Compile errors are not audited; only outcomes from here on are logged.
            if (compiled.HasErrors)
            {
                return Serialize(new
                {
                    status = "compile_error",
                    message = "The script failed to compile. Fix the errors below and call the tool again. Line/column numbers are zero-based.",
                    errors = compiled.Messages.Select(e => new { line = e.Line, column = e.Column, message = e.Message, isWarning = e.IsWarning })
                });
            }

            // Scripts reaching outside the model's undoable surface are never executed here: they are
            // handed back, opened for the user's own review, or refused.
            var analysis = compiled.AnalysisResult;
            // A null analysis result is treated as safe and the script runs; only an analysis that
            // flags it diverts it.
            if (analysis != null && !analysis.IsSafe)
            {
                // in-app assistant: hand the script to the user for their own review instead of running it
                if (_changeReviewer != null)
                {
                    Audit(script, "unsafe_not_executed", AiAuditOutcome.Approved);
                    return HandBackUnsafeScript(analysis);
                }
                // Without a reviewer, opening a script document needs the Documents Write grant;
                // lacking it, the script is refused outright.
                if (_grants.Covers(PermissionResource.Documents, PermissionAccess.Write))
                {
                    Audit(script, "opened_for_review", AiAuditOutcome.Approved);
                    return await OpenUnsafeScriptForReviewAsync(script, analysis);
                }
                Audit(script, "refused", AiAuditOutcome.Refused);
                return RefuseUnsafeScript(analysis);
            }

            // The model's diagnostics before the script runs, to report what it introduced and resolved.
            var hideAutoDateTime = ModelDiagnostics.HidesAutoDateTime(_preferencesProvider);
            // Taken before the script runs so the delta afterwards reflects only what the script
            // changed; null when the model cannot be read, which later skips the diagnostics
            // report.
            var before = TryTakeDiagnostics(handler, hideAutoDateTime);

            // The model's state before the script ran, so the change set afterwards can be compared against it.
            var beforeJson = handler.Database == null ? null : Microsoft.AnalysisServices.Tabular.JsonSerializer.SerializeDatabase(handler.Database, ModelDiffComparer.DefaultSerializeOptions);

            // Routes output the script writes with Output() back into this tool's result.
            using var agent = AgentContext.Enter();

            // Taken after Enter so the output captured below is the one scoped to this run.
            var agentContext = AgentContext.Current;
            // The model-data read grant decides whether the script may read data; disposing the
            // gate on exit ends the script scope.
            using var gate = agentContext.BeginScript(_grants.Covers(PermissionResource.ModelData, PermissionAccess.Read));

            // Cascading changes are switched for the duration of the script and restored afterwards.
            var cascading = handler.ApplyCascadingChanges;
            handler.ApplyCascadingChanges = CascadingChangesMode.Default;

            handler.BeginUpdate(_undoBatchName, WelriTia.TOMWrapper.Undo.UndoGroup.Script);

            ScriptHelper.BeforeScriptExecutionDaxFormatting();

            int afterMetadata;
            // Change recording stays suspended for the whole script, including the rollback path;
            // the finally block disposes the suspension on every exit, including the early return
            // from the catch.
            var suspension = ModelChangeRecorder.Suspend();
            try
            {
                try
                {
                    await compiled.ExecuteAsync(handler.Model, _selectionProvider.Selection);
                    ScriptHelper.AfterScriptExecutionDaxFormatting();
                    // EndUpdateAll(false) keeps the batch and returns its action count, which is
                    // audited and reported as actionCount.
                    afterMetadata = handler.EndUpdateAll(false);
                }
                catch (Exception ex)
                {
                    // roll back anything the script did before it threw, so a partial script can't leave
                    // the model half-modified
                    handler.EndUpdateAll(true);
                    Audit(script, "runtime_error", AiAuditOutcome.Errored);
                    return Serialize(new
                    {
                        status = "runtime_error",
                        message = "The script threw an exception; all changes have been rolled back. " + ex.GetType().Name + ": " + ex.Message,
                        rolledBack = true,
                        output = CapturedOutput(agentContext)
                    });
                }
            }
            finally
            {
                // Restored in finally so the caller's cascading setting comes back whether the
                // script succeeded, threw or was rolled back.
                handler.ApplyCascadingChanges = cascading;
                suspension.Dispose();
            }

            Audit(script, "success", AiAuditOutcome.Approved, afterMetadata);
            // actionCount -1 from EndUpdateAll means the batch recorded no actions; that case, a
            // model without a database before the run, or one that has none now, is reported as no
            // changes without building a diff.
            if (afterMetadata == -1 || beforeJson == null || handler.Database == null)
            {
                return Serialize(new { status = "success", message = "The script executed successfully but made no changes to the model.", changes = Array.Empty<object>(), output = CapturedOutput(agentContext) });
            }

            var afterJson = Microsoft.AnalysisServices.Tabular.JsonSerializer.SerializeDatabase(handler.Database, ModelDiffComparer.DefaultSerializeOptions);

            var afterDiff = new ModelDiffComparer().CompareBim(beforeJson, afterJson);
            var diff = DiffResultMapper.Map(afterDiff);

            // the user's say-so, when the in-app assistant runs this: turning it down reverts
            // the changes, so unwanted ones never reach the model
            if (_changeReviewer != null && diff.Changes.Count > 0 && !await _changeReviewer.ConfirmScriptChangesAsync(afterDiff))
            {
                // Recording is suspended while undoing so the revert is not itself recorded as a
                // model change.
                using (ModelChangeRecorder.Suspend())
                {
                    handler.UndoManager.Undo();
                }

                Audit(script, "rejected_by_user", AiAuditOutcome.Rejected, afterMetadata);
                return Serialize(new
                {
                    status = "rejected_by_user",
                    message = "The user reviewed the changes below and reverted them - the model is unchanged. Do not run the script again unless the user asks you to; ask what they want done differently instead.",
                    added = diff.Added,
                    removed = diff.Removed,
                    modified = diff.Modified,
                    moreChanges = diff.Changes.Count > MaxReportedChanges ? diff.Changes.Count - MaxReportedChanges : (int?)null,
                    changes = MapChanges(diff),
                    output = CapturedOutput(agentContext)
                });
            }

            // What the whole model's diagnostics reads now, and what the script introduced
            // over what was already there.
            object diagnostics = null;
            // Diagnostics are compared only when both snapshots could be taken; otherwise the
            // report carries none and the seen baseline is not advanced.
            if (before != null)
            {
                var after = TryTakeDiagnostics(handler, hideAutoDateTime);
                if (after != null)
                {
                    var delta = ModelDiagnostics.Compare(before, after);

                    // Even when the diagnostics below report nothing new, so errors the script
                    // resolved stop being reported as present.
                    _seenModelErrors?.Invoke()?.SawChanges(delta);

                    diagnostics = Diagnostics(delta, after);
                }
            }

            return Serialize(new
            {
                status = "success",
                message = "The script executed successfully as a single undo step - Ctrl+Z in WelriTia reverts all of it. The changes are listed below; the model is NOT yet saved/deployed.",
                actionCount = afterMetadata,
                added = diff.Added,
                removed = diff.Removed,
                modified = diff.Modified,
                moreChanges = diff.Changes.Count > MaxReportedChanges ? diff.Changes.Count - MaxReportedChanges : (int?)null,
                diagnostics,
                changes = MapChanges(diff),
                output = CapturedOutput(agentContext)
            });
        }

        /// <summary>
        /// Every audit entry stores the script and its hash; the surface is Agent when a reviewer
        /// is present and Mcp otherwise.
        /// </summary>
        private void Audit(string script, string status, AiAuditOutcome outcome, int? actionCount = null)
        {
            // An action count of -1 (no actions recorded) is logged as 0; a null count stays null.
            var scriptRef = _auditLog.SaveScript(script); _auditLog.Write(new AiAuditEvent("script", _changeReviewer != null ? AiAuditSurface.Agent : AiAuditSurface.Mcp).With("tool", Name).With("status", status).With("outcome", outcome).With("path", scriptRef?.Path).With("sha256", scriptRef?.Sha256).With("actionCount", actionCount == -1 ? 0 : actionCount));
        }

        /// <summary>
        /// The model's diagnostics as this tool's script change report reads them: the subset under
        /// the date tables is left out when the user hides it (see
        /// <see cref="ModelDiagnostics.Take(ITabularModelHandler,bool,bool)"/>). Null when the model
        /// could not be read - the diagnostics are an extra on the change report, and a change report
        /// read without them is still a report.
        /// </summary>
        private static ModelDiagnosticsSnapshot TryTakeDiagnostics(ITabularModelHandler handler, bool hideAutoDateTime)
        {
            // Any failure reading diagnostics is logged and swallowed, since the change report
            // stands without them.
            try { return ModelDiagnostics.Take(handler, hideAutoDateTime); }
            catch (Exception ex)
            {
                AIToolLogger.Log("execute_csharp_script: could not take the model's diagnostics: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// The diagnostics part of the change report: the root causes the script introduced and the
        /// ones it resolved. Null when it introduced and resolved none.
        /// </summary>
        private static object Diagnostics(ModelDiagnosticsDelta delta, ModelDiagnosticsSnapshot after)
        {
            // Returns null when the delta is empty, so the result leaves out the diagnostics block
            // altogether.
            if (delta.IsEmpty) return null;

            // MaxNamedObjects is passed for both limits, so each root cause names at most 3
            // affected objects.
            var rootCauses = ModelMessageReport.RootCauseEntries(delta.IntroducedByRootCause(), MaxNamedObjects, MaxNamedObjects);
            // Groups without a root error are skipped because the entry is built from the first
            // root error.
            var resolved = delta.ResolvedByRootCause().Where(g => g.RootErrors.Count > 0)
                .Select(g => new
                {
                    model = g.RootErrors[0].ObjectName,
                    error = g.RootErrors[0].Message.Message,
                    resolved = ModelMessageReport.Dependents(g.Dependents, MaxNamedObjects)
                })
                .ToList();

            // The pre-existing rest is shown by count only: this part of the report is about the
            // script's consequences. get_model_messages is where the model's own state is worked through.
            var preExisting = after.Errors.Count - delta.Introduced.Count;

            // Both lists are capped at MaxReportedRootCauses (10); 14 root causes show 10 with
            // moreRootCauses = 4. Empty lists become null so they drop out of the result.
            return new
            {
                introduced = delta.Introduced.Count,
                resolved = delta.Resolved.Count,
                errorsAfter = after.Errors.Count,
                rootCauses = rootCauses.Count > 0 ? rootCauses.Take(MaxReportedRootCauses) : null,
                moreRootCauses = rootCauses.Count > MaxReportedRootCauses ? rootCauses.Count - MaxReportedRootCauses : (int?)null,
                resolvedErrors = resolved.Count > 0 ? resolved.Take(MaxReportedRootCauses) : null,
                moreResolved = resolved.Count > MaxReportedRootCauses ? resolved.Count - MaxReportedRootCauses : (int?)null,
                preExisting = preExisting > 0 ? ModelMessageReport.Count(preExisting, "pre-existing error", "pre-existing errors") + " not shown - call get_model_messages." : null
            };
        }

        /// <summary>
        /// Only the first MaxReportedChanges (200) changes are listed; moreChanges in the result
        /// carries the remainder, e.g. 250 changes give 200 entries and moreChanges = 50.
        /// </summary>
        private static IEnumerable<object> MapChanges(DiffResult diff) => diff.Changes
            .Take(MaxReportedChanges)
            .Select(c => new
            {
                action = c.Action.ToString(),
                objectType = c.ObjectType,
                path = c.Path,
                property = c.Property,
                oldValue = c.OldValue,
                newValue = c.NewValue
            });

        /// <summary>
        /// Returned when the script leaves WelriTia's safe surface but the caller can hand it to
        /// the user for review (the in-app assistant): the script is not executed, the caller asks the
        /// user for their own decision. Otherwise <see cref="OpenUnsafeScriptForReviewAsync"/> is used.
        /// </summary>
        private static string HandBackUnsafeScript(ScriptAnalysisResult analysis) => Serialize(new
        {
            status = "unsafe_not_executed",
            message = "The script was NOT executed: it reaches outside the model's undoable surface (potentially unsafe). Call write_csharp_script with the same code so the user can review it in a script document and run it manually if they approve, and tell them why it could not be run for them.",
            unsafeReasons = UnsafeReasons(analysis),
            hasReferenceDirective = analysis.HasReferenceDirective,
            unsafeSymbols = analysis.UnsafeSymbols.OrderBy(ns => ns)
        });

        /// <summary>
        /// Returned when the script leaves WelriTia's safe surface and the caller runs scripts but
        /// cannot ask the user for a decision: the script is not executed, but it is opened in a C#
        /// script document in WelriTia for the user to review and run manually. The reason tells
        /// the agent the user may still approve it.
        /// </summary>
        private async ValueTask<object?> OpenUnsafeScriptForReviewAsync(string script, ScriptAnalysisResult analysis)
        {
            // Without a document provider no document is opened; the null number switches the
            // message to ask the user to run the script manually.
            int? scriptNumber = _documentAccessProvider == null ? null : await _documentAccessProvider.OpenCSharpScriptDocumentAsync("Agent script (review)", script);
            return Serialize(new
            {
                status = "opened_for_review",
                message = "The script was NOT executed: it reaches outside the model's undoable surface (potentially unsafe), " + (scriptNumber != null ? "so it has been opened as a C# script document in WelriTia instead. Tell the user to review it and run it manually there if they approve." : "and could not be handed to the user for review. Ask the user to run the script manually in WelriTia."),
                unsafeReasons = UnsafeReasons(analysis),
                scriptDocumentNumber = scriptNumber,
                hasReferenceDirective = analysis.HasReferenceDirective,
                unsafeSymbols = analysis.UnsafeSymbols.OrderBy(ns => ns)
            });
        }

        /// <summary>
        /// Returned when the script leaves WelriTia's safe surface and the caller has neither a
        /// human in the loop (<see cref="_changeReviewer"/>) nor the ability to open a script
        /// document (the MCP server was started without the 'Documents' write permission): the script
        /// is not executed at all.
        /// </summary>
        private static string RefuseUnsafeScript(ScriptAnalysisResult analysis) => Serialize(new
        {
            status = "refused",
            message = "The script was NOT executed: it reaches outside the model's undoable surface (potentially unsafe), and it could not be opened for the user's review because that requires the 'Documents' Write permission, which was not granted when the MCP server was started. The user can grant it in WelriTia's MCP Server dialog and restart the server, or run the script manually in WelriTia.",
            unsafeReasons = UnsafeReasons(analysis),
            hasReferenceDirective = analysis.HasReferenceDirective,
            unsafeSymbols = analysis.UnsafeSymbols.OrderBy(ns => ns)
        });

        /// <summary>
        /// The reasons a script was judged unsafe, as the user would recognise them: directives and
        /// namespaces, not the names the safety analysis keys them under.
        /// </summary>
        private static List<string> UnsafeReasons(ScriptAnalysisResult analysis)
        {
            var reasons = new List<string>();
            // A #r directive comes first, followed by the unsafe symbols in sorted order, so the
            // list is stable from run to run.
            if (analysis.HasReferenceDirective) reasons.Add("#r assembly references");
            reasons.AddRange(analysis.UnsafeSymbols.OrderBy(ns => ns).Select(ns => "uses " + ns));
            return reasons;
        }

        /// <summary>
        /// What the script wrote with Output() while it ran - most often the statement that answers
        /// the user (counts, totals, p-values). Null when there is none, so simple results stay small.
        /// </summary>
        private static IEnumerable<object>? CapturedOutput(AgentContext agentContext)
        {
            // TakeMessages drains the captured output, so each result carries only what was
            // written during this run.
            var output = agentContext.TakeMessages();
            // Line numbers of 0 or less are reported as null rather than as a line.
            return output.Count == 0 ? null : output.Select(m => new { severity = m.Severity, message = m.Message, line = m.LineNumber > 0 ? (int?)m.LineNumber : null });
        }

        private static string Error(string message) => Serialize(new { status = "error", message });

        /// <summary>
        /// Oversized results are truncated with a note; the summary counts come before the change
        /// list, so they still cover every change.
        /// </summary>
        private static string Serialize(object result) => JsonSerializer.Serialize(result, ToolJson.ResultOptions)
            .TruncateResult("The change list was truncated. The counts above cover all changes.");
    }
}
