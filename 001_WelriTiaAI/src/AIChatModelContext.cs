using Microsoft.Extensions.AI;
using WelriTia.AI.Tools;
using WelriTia.Shared.Permissions;

namespace WelriTia.AI;

/// <summary>
/// The assistant's tool catalogue over one <see cref="ToolEnvironment"/>: the chat offers these tools to
/// the model, and the MCP server serves those flagged <see cref="TabularToolFunction.ExposeOverMcp"/>.
/// </summary>
internal sealed class AIChatModelContext(ToolEnvironment env)
{
    // Undo batch name for scripts the chat assistant runs.
    private const string ChatUndoBatchName = "C# script (AI)";

    /// <summary>
    /// Builds a fresh set of tools. Tools that need a service the environment lacks (the knowledge base,
    /// skills, an editor host) are left out; C# script tools are left out when policy disables scripts.
    /// </summary>
    public IList<AIFunction> GetTools()
    {
        var consent = env.ConsentService;
        var tools = new List<AIFunction>
        {
            new SearchModelFunction(env.ModelManagerService, consent),
            new GetModelOverviewFunction(env.ModelManagerService, consent),
            new GetCompactModelMetadataFunction(env.ModelManagerService, consent),
            new GetFullModelMetadataFunction(env.ModelManagerService, consent),
            new GetBpaRuleResultsFunction(env.ModelManagerService, env.BpaAnalyzer, consent),
            new ExecuteDaxQueryFunction(env.ModelManagerService, consent),
            new GetOpenDocumentsFunction(env.DocumentAccessProvider, consent),
            new GetDocumentContentFunction(env.DocumentAccessProvider, consent),
            new UpdateDocumentContentFunction(env.DocumentAccessProvider, consent),
            new GetDocumentMessagesFunction(env.DocumentAccessProvider, consent, env.HasDataReadConsent),
            new GetMacrosFunction(env.MacroProvider, consent),
            new LookupApiDocumentationFunction(),
        };
        if (env.KbHelper is not null)
        {
            tools.Add(new SearchKnowledgeBaseFunction(env.KbHelper));
            tools.Add(new GetFullContentFunction(env.KbHelper));
        }
        if (env.Skills is not null)
            tools.Add(new GetInstructionsFunction(env.Skills));
        if (env.ScriptEditorHost is not null)
            tools.Add(new WriteDaxQueryFunction(env.ModelManagerService, env.ScriptEditorHost, env.OnDaxQueryArtifactCreated, env.OnDaxQueryArtifactUpdated));
        if (env.Policies?.DisableCSharpScripts != true)
        {
            if (env.ScriptEditorHost is not null)
                tools.Add(new WriteCSharpScriptFunction(env.ScriptEditorHost, env.OnCSharpArtifactCreated, env.OnCSharpArtifactUpdated, env.Policies, env.PolicyEnforcement));
            tools.Add(new ExecuteCSharpScriptFunction(env.ModelManagerService, env.SelectionProvider,
                env.PermissionService is null ? PermissionGrants.All : PermissionGrants.FromService(env.PermissionService),
                env.DocumentAccessProvider, env.ScriptChangeReviewer, ChatUndoBatchName, env.AuditLog, env.Policies,
                env.PolicyEnforcement, env.SeenModelErrors, env.PreferencesProvider));
        }
        return tools;
    }
}
