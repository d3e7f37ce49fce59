using WelriTia.Shared.Contracts.AI;

namespace WelriTia.AI
{
    /// <summary>
    /// Interface for managing AI-generated artifacts (scripts and queries).
    /// Handles tracking, creation in the editor, and updates of artifact documents.
    /// </summary>
    internal interface IArtifactManager
    {
        /// <summary>
        /// Created and updated artifacts are tracked per conversation; updates name the editor
        /// document by its id rather than by the artifact object.
        /// </summary>
        void OnCSharpArtifactCreated(ConversationWrapper conversation, AIChatCSharpArtifact artifact);
        void OnDaxQueryArtifactCreated(ConversationWrapper conversation, AIChatDaxQueryArtifact artifact);
        /// <summary>
        /// newViewSequenceId is optional, so an update can replace the code without advancing the
        /// view sequence.
        /// </summary>
        void OnCSharpArtifactUpdated(ConversationWrapper conversation, int documentId, string newCode, int? newViewSequenceId = null);
        void OnDaxQueryArtifactUpdated(ConversationWrapper conversation, int documentId, string newCode, int? newViewSequenceId = null);
    }
}
