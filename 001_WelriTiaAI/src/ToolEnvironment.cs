using System;
using System.Collections.Generic;
using WelriTia.AI.Tools;
using WelriTia.AI.Skills;
using WelriTia.Shared.Contracts.AI;
using WelriTia.Shared.BPA;
using WelriTia.Shared.Interaction;
using WelriTia.Shared.Permissions;
using WelriTia.Shared.Services;
using WelriTia.Shared.Services.AI;
using WelriTia.Shared.Services.VertiPaqAnalyzer;
using WelriTia.Shared.Audit;

namespace WelriTia.AI;

/// <summary>
/// Encapsulates all runtime dependencies needed to execute tool calls.
/// </summary>
internal sealed class ToolEnvironment
{
    /// <summary>
    /// Access to open models (<see cref="IModelManagerService.Current"/>) — and, through it, model
    /// opening, save-as and close.
    /// </summary>
    public required IModelManagerService ModelManagerService { get; init; }

    /// <summary>
    /// The user's current selection (indices/paths) — consulted by <c>get_user_selection</c>.
    /// </summary>
    public required ISelectionProvider SelectionProvider { get; init; }

    /// <summary>
    /// Optional callback for set_conversation_title.  When null, set_conversation_title is not available.
    /// </summary>
    public Action<string> SetConversationTitleCallback { get; init; }

    /// <summary>
    /// In-memory knowledge base searcher.  Null when the KB failed to load or docs directory was not found.
    /// </summary>
    public KbSearcher.KbHelper KbHelper { get; set; }

    /// <summary>
    /// Nullable setter; tools reading it must handle an unset service.
    /// </summary>
    public IAIConsentService ConsentService { get; set; }

    /// <summary>
    /// Host adapter for script-document reads and validation. Null when unavailable.
    /// </summary>
    public IDocumentAccessProvider DocumentAccessProvider { get; set; }

    /// <summary>
    /// Host bridge used by agent mutation tools to apply script changes through the host's
    /// managed editor/document path. Null when unavailable.
    /// </summary>
    public IChatScriptEditorHost ScriptEditorHost { get; set; }

    /// <summary>
    /// Optional like the other settable services; null when no analyzer is supplied.
    /// </summary>
    public IVertiPaqAnalyzerService VpaxService { get; set; }

    /// <summary>
    /// Best practice analyzer instance used by tool calls; may be unset.
    /// </summary>
    public Analyzer BpaAnalyzer { get; set; }

    /// <summary>
    /// Provides macro data for dynamic formatString resolution (<c>%property%</c> tokens).
    /// </summary>
    public IMacroProvider MacroProvider { get; set; }

    /// <summary>
    /// Decides whether the AI agent is permitted to run model scripts against the target model.
    /// Null means no restrictions (e.g., local-only use or tests).
    /// </summary>
    public IPermissionService PermissionService { get; set; }
    /// <summary>
    /// Policy set and its enforcement are assigned separately; tools must not assume both are
    /// present together.
    /// </summary>
    public IPolicies Policies { get; set; }
    public IPolicyEnforcement PolicyEnforcement { get; set; }

    /// <summary>
    /// Returns true if the user's general settings allow the AI agent to execute scripts
    /// when permissions aren't strictly denied. Null = no user restriction.
    /// </summary>
    public Func<bool> AllowScriptExecution { get; set; }

    /// <summary>
    /// Reviewer for AI-authored C# document changes. Null when the current host cannot review.
    /// </summary>
    public IScriptChangeReviewer ScriptChangeReviewer { get; set; }

    /// <summary>
    /// Returns true if the user has granted (or is session-granted) AI data-read consent for the
    /// current provider. Null = no consent layer.
    /// </summary>
    public Func<bool> HasDataReadConsent { get; set; }

    /// <summary>
    /// Per-conversation memory of what the agent has already seen of the model's messages,
    /// used to narrate *new* diagnostics into a turn.
    /// </summary>
    public Func<SeenModelErrors> SeenModelErrors { get; init; }

    /// <summary>
    /// Preferences provider for reading settings at tool-call time.
    /// Null in contexts where preferences are unavailable (e.g. tests).
    /// </summary>
    public IPreferencesProvider PreferencesProvider { get; init; }

    /// <summary>Shared command-audit log.</summary>
    public IAiAuditLog AuditLog { get; set; }

    /// <summary>
    /// Skills catalog. Null in contexts which exclude skills.
    /// </summary>
    public SkillsBundle Skills { get; set; }

    /// <summary>
    /// Defaults to an empty list so tools can append UI actions without a null check.
    /// </summary>
    public IList<Shared.Contracts.UIAction> UiActions { get; set; } = [];

    // --- Artifact lifecycle callbacks ---

    /// <summary>
    /// Called when a C# code artifact is created.
    /// Null when artifact persistence is not enabled.
    /// </summary>
    public Action<Shared.Contracts.AI.AIChatCSharpArtifact> OnCSharpArtifactCreated { get; init; }

    /// <summary>
    /// Called when a DAX query artifact is created.
    /// Null when artifact persistence is not enabled.
    /// </summary>
    public Action<Shared.Contracts.AI.AIChatDaxQueryArtifact> OnDaxQueryArtifactCreated { get; init; }

    /// <summary>
    /// Called when an existing C# code artifact is updated.
    /// Parameters are artifactId, newCode, and the new version.
    /// </summary>
    public Action<int, string, int?> OnCSharpArtifactUpdated { get; init; }

    /// <summary>
    /// Called when an existing DAX query artifact is updated.
    /// Parameters are artifactId, newCode, and the new version.
    /// </summary>
    public Action<int, string, int?> OnDaxQueryArtifactUpdated { get; init; }
}
