using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.AI;
using WelriTia.AI.Transcripts;
using WelriTia.Shared.Contracts.AI;
using WelriTia.Shared.Services;

namespace WelriTia.AI
{
    /// <summary>
    /// Interface for processing chat streaming with artifact detection and parsing.
    /// Handles the streaming lifecycle, artifact detection, vendor API integration, and tool invocations.
    /// </summary>
    internal interface IArtifactStreamingProcessor
    {
        /// <summary>
        /// Processes chat streaming with artifact detection and incremental document editing.
        /// Handles tool invocation lifecycle and emits tool message updates via IChatInterop.
        /// </summary>
        /// <param name="chatClient">The chat client to use for streaming.</param>
        /// <param name="conversation">The conversation wrapper containing conversation id, artifact tracking, and narration state.</param>
        /// <param name="inputMessages">The chat messages to send to the model.</param>
        /// <param name="chatOptions">Chat options including tools and model settings.</param>
        /// <param name="messageFactory">Factory function to create ChatMessage instances with proper authorName.</param>
        /// <param name="chatInterop">Interface for emitting tool lifecycle messages to UI.</param>
        /// <param name="cancellationToken">Cancellation token for the async operation.</param>
        /// <param name="initialContent">Content from previous tool loop iteration to resume streaming from.</param>
        /// <param name="telemetry">Optional telemetry for performance tracking.</param>
        /// <param name="preloadedInvocations">Invocations observed while the agent ran, merged into the turn so every tool call this turn is persisted and rehydrated.</param>
        /// <returns>Task containing the final chat message in its final form.</returns>
        Task<ChatMessage> ProcessAsync(
            IChatClient chatClient,
            ConversationWrapper conversation,
            IList<ChatMessage> inputMessages,
            ChatOptions chatOptions,
            System.Func<ChatRole, string, ChatMessage> messageFactory,
            IChatInterop chatInterop,
            CancellationToken cancellationToken,
            string initialContent = null,
            ITelemetry telemetry = null,
            IReadOnlyList<ToolInvocation> preloadedInvocations = null);
    }
}
