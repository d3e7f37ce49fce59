/*
 * Records newly created C# script and DAX query artifacts on a conversation and later applies
 * edits to them. An update finds the first artifact of the matching kind whose ViewSequenceId
 * equals the given document id. It overwrites that artifact's code and can move it to a new
 * sequence id. If no artifact matches, the update does nothing.
 */
using System.Linq;
using WelriTia.Shared.Contracts.AI;
using WelriTia.Shared.Scripting;

namespace WelriTia.AI
{
    /// <summary>
    /// Internal artifact manager for creating and updating C# script and DAX query artifacts.
    /// This is now an internal implementation detail of WelriTia.AI.
    /// </summary>
    internal sealed class ArtifactManager : IArtifactManager
    {
        /// <summary>
        /// Creation appends without checking for an existing id, and updates take the first match,
        /// so a later artifact with a repeated ViewSequenceId is never updated.
        /// </summary>
        public void OnCSharpArtifactCreated(ConversationWrapper conversation, AIChatCSharpArtifact artifact)
        {
            conversation.Artifacts.Add(artifact);
        }

        public void OnDaxQueryArtifactCreated(ConversationWrapper conversation, AIChatDaxQueryArtifact artifact)
        {
            conversation.Artifacts.Add(artifact);
        }

        public void OnCSharpArtifactUpdated(ConversationWrapper conversation, int documentId, string newCode, int? newViewSequenceId = null)
        {
            // After an update moves an artifact, say from id 3 to newViewSequenceId 7, later calls
            // must pass 7 to find it.
            var artifact = conversation.Artifacts.OfType<AIChatCSharpArtifact>().FirstOrDefault(a => a.ViewSequenceId == documentId);

            if (artifact != null)
            {
                artifact.CodeContent = newCode;

                if (newViewSequenceId.HasValue)
                {
                    artifact.ViewSequenceId = newViewSequenceId.Value;
                }

                // Re-analyze safety for the updated code
                var safetyResult = ScriptEngine.QuickAnalyzeScriptSafety(newCode);
                // All four safety fields come from the same new scan, so no verdict from the
                // previous code remains.
                artifact.IsSafe = safetyResult.IsSafe;
                artifact.HasReferenceDirective = safetyResult.HasReferenceDirective;
                artifact.UnsafeNamespaces = safetyResult.UnsafeNamespaces;
                artifact.SafetyWarning = safetyResult.GetWarningMessage();
            }
        }

        public void OnDaxQueryArtifactUpdated(ConversationWrapper conversation, int documentId, string newCode, int? newViewSequenceId = null)
        {
            var artifact = conversation.Artifacts.OfType<AIChatDaxQueryArtifact>().FirstOrDefault(a => a.ViewSequenceId == documentId);
            
            if (artifact != null)
            {
                artifact.CodeContent = newCode;
                // DAX artifacts hold the text in both CodeContent and Query, so both are set to
                // keep them equal; no safety scan runs here.
                artifact.Query = newCode;

                if (newViewSequenceId.HasValue)
                {
                    artifact.ViewSequenceId = newViewSequenceId.Value;
                }
            }
        }
    }
}
