using WelriTia.AI.Transcripts;
using Microsoft.Extensions.AI;
using System.Collections.Generic;
using System.Text.Json;
using System.ClientModel;
using WelriTia.Shared.Contracts.AI;
using WelriTia.Shared.Interaction;
using WelriTia.Shared.Services.AI;
namespace WelriTia.AI;

// DTOs used for reading/writing saved conversations.
internal sealed record ConversationData(string Id,
                                        string Title,
                                        List<ChatMessage> Messages,
                                        List<AIChatArtifact> Artifacts,
                                        ContextProviderData ContextProvider,
                                        int InputTokens,
                                        int OutputTokens,
                                        List<string> ShownAlwaysLoadedSkills = null,
                                        List<string> ShownInvokedSkills = null,
                                        int BilledInputTokens = 0,
                                        int BilledOutputTokens = 0,
                                        int BilledCachedInputTokens = 0,
                                        int BilledCacheCreationTokens = 0,
                                        int SchemaVersion = 1,
                                        List<TranscriptEntryData> Entries = null,
                                        // Prompt-cache accounting. Additive defaulted
                                        // params — old saved conversations deserialize with them as 0.
                                        int CachedInputTokens = 0,
                                        int CacheCreationInputTokens = 0);

/// <summary>
/// One entry per saved conversation when listing, holding only the id, title and last-modified
/// time, so a list can be built without loading messages, artifacts or token counts.
/// </summary>
internal sealed record ConversationSummary(
    string Id,
    string Title,
    DateTime LastModified
);

/// <summary>
/// Live, mutable state for one conversation. Transcript and ContextProvider stay null until a
/// context provider is assigned, so members that read them must allow for null, as IsEmpty does.
/// </summary>
internal class ConversationWrapper : IChatConversation
{
    /// <summary>
    /// Required, so every creation site must set a title in its initializer. Null can still be
    /// assigned afterwards, which ToString covers.
    /// </summary>
    public required string Title { get; set; }

    /// <summary>
    /// A fresh GUID is made for each new instance. Restoring a saved conversation must set Id in
    /// the initializer to keep its identity. Being init-only, it cannot change after construction.
    /// </summary>
    public string Id { get; init; } = Guid.NewGuid().ToString();

    /// <summary>
    /// This setter replaces the list instance itself.
    /// </summary>
    public List<AIChatArtifact> Artifacts { get; set; } = new();
    /// <summary>
    /// Returns the same list instance as Artifacts, so assigning a new list also changes what the
    /// interface reports.
    /// </summary>
    IEnumerable<AIChatArtifact> IChatConversation.Artifacts => Artifacts;

    /// <summary>
    /// The conversation transcript — what the UI renders and what is persisted. Comprises the visible
    /// entries (with faithful provider history preserved as canonical payloads) plus a derived
    /// model-call plan (the pruned/summarized view actually sent to the provider).
    /// Created alongside <see cref="ContextProvider"/> when the conversation is assigned a context provider.
    /// </summary>
    public Transcript Transcript { get; set; }

    /// <summary>
    /// The context provider assigned to this conversation.
    /// </summary>
    public ModelContextProvider ContextProvider { get; set; }

    /// <summary>
    /// Get-only, so this instance is never replaced. Saved token counts have to be written into its
    /// fields, not assigned as a new object.
    /// </summary>
    public TokenUsage Usage { get; } = new();

    /// <summary>
    /// The canonical model-change log for this conversation — what the AI has changed in the
    /// database that it hasn't yet been re-read after. Lives here (not on the provider) because it
    /// is conversation state.
    /// </summary>
    public ModelChangeLog PendingModelChanges { get; } = new();

    /// <summary>
    /// Diagnostics already shown to the AI this conversation, for the
    /// "newly detected errors" context-injection delta.
    /// </summary>
    public SeenModelErrors SeenModelErrors { get; } = new();

    /// <summary>
    /// The document, selection, and visible-range fingerprints last injected for this conversation
    /// while its active-document-scoped context was current. An open document set alone is not used as
    /// a baseline, or focusing an already open document could suppress its first injection.
    /// </summary>
    public SeenActiveDocument SeenActiveDocument { get; } = new();

    /// <summary>
    /// Always-loaded skill names whose bodies + inventory have already been shown to the AI this
    /// conversation. Conversation-scoped (not reset per chat). Always-loaded skills are short enough
    /// to ride along in the user message on a first-time-this-conversation basis rather than in the
    /// system prompt, so the (otherwise cacheable) system prompt stays unchanged.
    /// </summary>
    public HashSet<string> ShownAlwaysLoadedSkills { get; } =
        new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Invoked skill names whose fully-inlined bodies (produced via an explicit skill invocation
    /// or the implicit-match path) have already been shown to the AI this conversation.
    /// Acts as a record so the same body isn't injected more than once per conversation
    /// regardless of which path (explicit / implicit / always-loaded) first brought it in.
    /// </summary>
    public HashSet<string> ShownInvokedSkills { get; } =
        new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Cleanup handle for the in-flight context event subscriptions, scoped to a single chat request.
    /// </summary>
    public CancellationTokenSource Cts { get; set; }

    /// <summary>
    /// Whether this conversation has pending model changes that the AI hasn't been informed about
    /// since the last model switch.
    /// </summary>
    public bool PendingModelChangeNotice { get; set; }

    /// <summary>
    /// A conversation with no transcript yet (no context provider assigned) counts as empty instead
    /// of throwing.
    /// </summary>
    public bool IsEmpty => Transcript == null || Transcript.IsEmpty;

    /// <summary>
    /// Title is required, but null can still be assigned after construction, so a placeholder keeps
    /// display text from being null.
    /// </summary>
    public override string ToString() => Title ?? "(Untitled Conversation)";
}
