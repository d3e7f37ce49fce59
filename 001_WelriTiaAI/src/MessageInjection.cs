using Microsoft.Extensions.AI;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using WelriTia.AI.Transcripts;
using WelriTia.Shared.Interaction;
using WelriTia.Shared.Services.AI;
using WelriTia.Shared.Services.Messages;
namespace WelriTia.AI;

/// <summary>
/// Inputs for one user-turn injection assembly. Computed from live session state by
/// <c>TabularChatContextProvider.AssembleInjectionAsync</c> and consumed by
/// <c>MessageInjection</c>. Sealed class with required members so future fields land here
/// rather than growing the method signature.
/// </summary>
internal sealed class InjectionContext
{
    /// <summary>
    /// All three required members must be set in the initializer or the code does not compile. The
    /// conversation carries the shown-skill sets and the seen diagnostics and seen-document
    /// baselines that decide what this turn repeats or leaves out.
    /// </summary>
    public required ConversationWrapper Conversation { get; init; }
    /// <summary>
    /// Required even when ModelContextAllowed is false, so callers that forbid model context still
    /// have to supply a provider.
    /// </summary>
    public required ISelectionProvider SelectionProvider { get; init; }
    /// <summary>
    /// Builds each emitted message from a role and its text. The caller, not the injection step,
    /// decides how a ChatMessage is constructed.
    /// </summary>
    public required Func<ChatRole, string, ChatMessage> MessageFactory { get; init; }

    /// <summary>
    /// <c>true</c> when a delegated sub-agent invocation may use the focused model. Unrelated agents
    /// can omit this so their contexts never inherit selection, diagnostics, chat tools, or stale
    /// focused-model inventory by accident.
    /// </summary>
    public bool ModelContextAllowed { get; init; } = true;

    /// <summary>The user's message text. Empty for tool-loop passes (the LLM has no fresh user input).</summary>
    public string UserMessage { get; init; }

    /// <summary>
    /// Whether a semantic model is currently loaded. Drives whether the rich tabular block is
    /// injected (the model inventory + architecture guidance) and whether always-loaded skills
    /// try to deliver their bodies.
    /// </summary>
    public bool ModelLoaded { get; init; }

    /// <summary>
    /// Whether a DB connection is live.
    /// </summary>
    public bool DbConnected { get; init; }

    /// <summary>
    /// Callback returning the current active-model diagnostics snapshot. Lazy so non-model
    /// conversations don't pay the diagnostic-scan cost.
    /// </summary>
    public Func<ModelDiagnosticsSnapshot> TakeModelDiagnostics { get; init; }

    /// <summary>
    /// Documents the user has currently open in the GUI editor. Used by the active-document
    /// injection, which detects newly opened documents and documents whose active-document
    /// fingerprint changed since the last injection (selection edit, visible-range scroll, or
    /// cursor tracking).
    /// </summary>
    public IReadOnlyList<OpenDocumentInfo> OpenDocuments { get; init; }

    /// <summary>
    /// The invoked skill's name, surfaced to the model when the input carried an explicit
    /// <c>/skill.&lt;id&gt;</c> prefix (picked from the popup or typed by hand). The id is
    /// stripped from <see cref="UserMessage"/> at the input boundary and routed here as a typed
    /// value — the provider then renders it AFTER the user's prompt so the model reads
    /// "user says X" then "…with these instructions" rather than the skill body first. Null when
    /// the message wasn't a skill invocation (typical chat path).
    /// </summary>
    public string ExplicitSkillId { get; init; }
}

/// <summary>
/// One per-section emission from the message injection step. The provider drains these into
/// <see cref="ConversationWrapper.Transcript"/> when <c>AssembleInjectionAsync</c> runs.
///
/// <para>
/// Injection blocks carry prose for the model in <see cref="Messages"/>; retained tool calls
/// are set in <see cref="RetainedInvocations"/> so the transcript records the faithful tool
/// round-trip that triggered the context fetch. Downstream <c>NativeMessageConversion</c>
/// decides how to transform retained calls into the wire format the active provider expects —
/// keeping the transcript provider-neutral.
/// </para>
/// </summary>
internal sealed class InjectionResult
{
    /// <summary>
    /// Markdown message bodies emitted by this section (selection summary, architecture
    /// guidance, etc.).
    /// </summary>
    public required List<ChatMessage> Messages { get; init; }

    /// <summary>
    /// Retained tool invocations (e.g. <c>fetch_skill</c> or <c>get_model_changes</c>). Empty for
    /// inline prose. Converted per provider by <c>NativeMessageConversion</c>.
    /// </summary>
    public IReadOnlyList<ToolInvocation> RetainedInvocations { get; init; } = System.Array.Empty<ToolInvocation>();

    /// <summary>
    /// Context messages that describe current model/database facts but must not be transcribed.
    /// A snapshot injection can be rebuilt by the next overflow retry or regenerate.
    /// </summary>
    public List<ChatMessage> ContextMessages { get; init; } = new();

    /// <summary>
    /// Skill names this section claims to have injected (typically a single element for an explicit
    /// <c>/skill.X</c> invocation, but block-shaped). Returned to <c>TabularChatContextProvider</c>
    /// so it can apply distinct per-consumer policy —
    /// <see cref="ConversationWrapper.ShownInvokedSkills"/> and chat fold idempotency.
    /// </summary>
    public IReadOnlyList<string> InjectedSkillNames { get; init; } = System.Array.Empty<string>();

    /// <summary>
    /// Subset of <see cref="InjectedSkillNames"/> marked as an Always-Loaded body rather than an
    /// implicit / explicit inject. The provider records these against
    /// <see cref="ConversationWrapper.ShownAlwaysLoadedSkills"/> instead of
    /// <see cref="ConversationWrapper.ShownInvokedSkills"/>. Empty for non-skill sections.
    /// </summary>
    public IReadOnlyList<string> AlwaysLoadedSkillNames { get; init; } = System.Array.Empty<string>();

    /// <summary>True iff this section is a wrapped explicit <c>/skill.X</c> invocation (so the
    /// provider can record it into ShownInvokedSkills separately from the skill catalog).</summary>
    public bool IsExplicitInvocation { get; init; }

    /// <summary>
    /// The selection working set attached to an explicit skill invocation — a human-readable
    /// one-liner (e.g. <c>cube "AdventureWorks"</c>). Null when the invocation had no selected
    /// objects.
    /// </summary>
    public string SelectionSummary { get; init; }
}
