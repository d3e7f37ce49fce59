using System.ComponentModel;
using Microsoft.Extensions.AI;
using WelriTia.Shared.BPA;
using WelriTia.Shared.Contracts.AI;
using WelriTia.Shared.Interaction;
using WelriTia.AI.KbSearcher;
using WelriTia.Shared.Mcp;
using WelriTia.Shared.Services;
using WelriTia.Shared.Services.AI;
using WelriTia.Shared.Services.VertiPaqAnalyzer;
using WelriTia.Shared.Audit;
using WelriTia.Shared.Permissions;
using WelriTia.AI.Tools;

namespace WelriTia.AI.Mcp;

/// <summary>
/// The AI-source-backed contribution to the MCP tool surface: every flag-exposed
/// <see cref="WelriTia.AI.Tools.TabularToolFunction"/> from <see cref="AIChatModelContext"/>'s catalogue,
/// plus MCP-only tools, each with its permission requirements.
/// </summary>
[Localizable(false)]
internal sealed class AiMcpToolSource(
    IModelManagerService modelManagerService,
    ISelectionProvider selectionProvider,
    IMcpUiDispatcher uiDispatcher,
    IDocumentAccessProvider documentAccessProvider,
    Analyzer bpaAnalyzer,
    IMacroProvider macroProvider,
    IVertiPaqAnalyzerService vpaxService,
    IPolicies policies,
    IPolicyEnforcement policyEnforcement,
    IKbUpdateService kbUpdateService,
    IAiAuditLog auditLog = null,
    IPreferencesProvider preferencesProvider = null) : IMcpToolSource
{
    // Shared by every AIChatModelContext built below, so the KB retrieval runtime is
    // initialized once per source instead of per request.
    private readonly KbHelper _kbHelper = new();
    /// <summary>
    /// Defaulting to the no-op log means the script tool always receives a non-null audit log.
    /// </summary>
    private readonly IAiAuditLog _auditLog = auditLog ?? NullAiAuditLog.Instance;
    private readonly IPreferencesProvider _preferencesProvider = preferencesProvider;

    // Undo batch name for scripts executed by MCP clients.
    private const string McpUndoBatchName = "C# script (MCP)";

    // One-shot init of the KB retrieval runtime, started lazily on the first GetTools call.
    private int _kbInitStarted;

    /// <summary>
    /// This is an iterator, so nothing runs until the result is enumerated, including the KB init
    /// start. Each enumeration builds a fresh catalogue bound to these grants.
    /// </summary>
    public IEnumerable<McpToolRegistration> GetTools(PermissionGrants grants)
    {
        // Exchange returns the previous value, so only the first caller across threads sees 0 and
        // starts init. Later calls skip it even if that init failed. With no update service the
        // flag is never set.
        if (kbUpdateService != null && Interlocked.Exchange(ref _kbInitStarted, 1) == 0)
        {
            // Fire-and-forget: deliberately not awaited, so KB work never blocks
            // catalogue construction.
            _ = _kbHelper.InitializeAsync(kbUpdateService,
                typeof(AiMcpToolSource).Assembly.Location, checkForUpdates: false);
        }

        // Wire user-context providers into the AIChatModelContext, so we can reuse its tool catalogue.
        var toolEnv = new ToolEnvironment
        {
            ModelManagerService = modelManagerService,
            SelectionProvider = selectionProvider,
            KbHelper = _kbHelper,
            DocumentAccessProvider = documentAccessProvider,
            VpaxService = vpaxService,
            BpaAnalyzer = bpaAnalyzer,
            MacroProvider = macroProvider,
            HasDataReadConsent = () => grants.Covers(PermissionResource.ModelData, PermissionAccess.Read),
            PreferencesProvider = _preferencesProvider
        };

        // OfType drops any catalogue tool that is not a TabularToolFunction, since only those
        // carry ExposeOverMcp and Requirements.
        var functions = new AIChatModelContext(toolEnv)
            .GetTools()
            .OfType<TabularToolFunction>();

        // Flag-exposed catalogue tools plus the tools served only over MCP. The MCP list builds its own
        // execute_csharp_script with these grants; a second tool of that name would fail the session.
        var serverTools = functions
            .Where(t => t.ExposeOverMcp && t is not ExecuteCSharpScriptFunction)
            .Concat(McpOnlyTools(grants));

        // There's an extra deny-list off of what's allowed in the app settings
        foreach (var fn in serverTools)
        {
            // The policy deny-list is matched by name and applies to MCP-only tools as well as
            // catalogue tools.
            if (policies.McpDisabledTools.Contains(fn.Name)) continue;
            // A tool is listed only when every static requirement is covered. The dynamic
            // requirement is not evaluated here; it travels with the registration.
            if (!CoversAll(grants, fn.Requirements)) continue;
            yield return new McpToolRegistration(
                new McpFunctionAdapter(fn, uiDispatcher),
                fn.Requirements,
                fn.GetDynamicRequirement);
        }
    }

    private IEnumerable<TabularToolFunction> McpOnlyTools(PermissionGrants grants)
    {
        yield return new GetSelectedObjectsFunction(selectionProvider);
        // When scripts are disabled by policy, neither script tool is constructed, so no grant can
        // expose them.
        if (!policies.DisableCSharpScripts)
        {
            yield return new ExecuteCSharpScriptFunction(
                modelManagerService, selectionProvider, grants,
                documentAccessProvider, changeReviewer: null, undoBatchName: McpUndoBatchName,
                auditLog: _auditLog, policies: policies, policyEnforcement: policyEnforcement,
                preferencesProvider: _preferencesProvider);
            yield return new WriteCSharpScriptDocumentFunction(
                documentAccessProvider, policies, policyEnforcement);
        }
        yield return new WriteDaxQueryDocumentFunction(
            modelManagerService, documentAccessProvider, grants);
    }

    /// <summary>
    /// An empty requirement list returns true, so a tool with no requirements is listed for every
    /// caller.
    /// </summary>
    private static bool CoversAll(PermissionGrants grants,
        IReadOnlyList<McpToolRequirement> requirements)
    {
        foreach (var req in requirements)
            if (!grants.Covers(req.Resource, req.Access)) return false;
        return true;
    }
}

/// <summary>
/// Returns the objects the user has currently selected in WelriTia.
/// </summary>
[Localizable(false)]
internal sealed class GetSelectedObjectsFunction(ISelectionProvider selectionProvider)
    : TabularToolFunction
{
    public override string Name => "get_selected_objects";
    public override bool ExposeOverMcp => true;
    public override IReadOnlyList<McpToolRequirement> Requirements =>
        [McpToolRequirement.MetadataRead];
    public override string Description =>
        "Retrieves the list of objects the user has currently selected in WelriTia.";
    /// <summary>
    /// The schema is parsed again on each access. It declares no properties, so the tool takes no
    /// arguments.
    /// </summary>
    public override System.Text.Json.JsonElement JsonSchema =>
        System.Text.Json.JsonDocument.Parse("""
        {
            "type": "object",
            "properties": {},
            "required": []
        }
        """).RootElement;

    protected override ValueTask<object> InvokeCoreAsync(
        AIFunctionArguments arguments, CancellationToken cancellationToken) =>
        ValueTask.FromResult<object>(SelectionDescriber.Describe(selectionProvider));
}
