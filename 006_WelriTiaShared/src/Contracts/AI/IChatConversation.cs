using System.Collections.Generic;

namespace WelriTia.Shared.Contracts.AI
{
    /// <summary>
    /// A chat conversation as seen outside the AI module: the artifacts it produced.
    /// </summary>
    public interface IChatConversation
    {
        IEnumerable<AIChatArtifact> Artifacts { get; }
    }

    /// <summary>
    /// The chat window's side of a streamed reply, handed to the AI module for each request.
    /// </summary>
    public interface IChatInterop
    {
    }
}
