using System.Collections.Generic;
using System.Threading.Tasks;

namespace WelriTia.AI
{
    /// <summary>
    /// Seam for persisting conversation transcripts and lists. All exceptions are caught internally.
    /// </summary>
    internal interface IConversationPersistence
    {
        /// <summary>
        /// Per the interface contract, callers need not catch exceptions from these methods.
        /// </summary>
        Task SaveConversationAsync(ConversationWrapper conversation);
        /// <summary>
        /// The list returns summaries only; LoadConversationAsync fetches one full conversation by
        /// id.
        /// </summary>
        Task<IReadOnlyList<ConversationSummary>> LoadConversationListAsync();
        Task<ConversationData> LoadConversationAsync(string conversationId);
        Task DeleteConversationAsync(string conversationId);
        /// <summary>
        /// Archive takes the live wrapper, while delete needs only the id.
        /// </summary>
        Task ArchiveConversationAsync(ConversationWrapper conversation);
    }
}
