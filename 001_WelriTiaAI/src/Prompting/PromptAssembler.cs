using Microsoft.Extensions.AI;
using Anthropic.Models.Messages;
using WelriTia.Shared.Contracts.AI;

namespace WelriTia.AI.Prompting;

/// <summary>
/// Assembles the per-turn message list sent to a language model: a single composition point
/// for the user message and the volatile conversation tail.
/// </summary>
/// <remarks>
/// <para>
/// The user message comes first, followed by the volatile tail as ordinary user/assistant
/// turns. Keeping those turns in the message list rather than in the system prompt keeps the
/// conversation prefix stable, so a cached prefix stays valid as history grows.
/// </para>
/// <para>The cache breakpoint is placed on the <strong>last</strong> content block of the
/// user message only.</para>
/// </remarks>
internal static class PromptAssembler
{
    /// <summary>
    /// Builds the message list to send as one turn:
    /// <list type="bullet">
    ///   <item><description>
    ///     <c>userMessage</c> — logical user content for this ask. When
    ///     <c>markAnthropicBreakpoint</c> is true, the last content block carries an ephemeral
    ///     cache-control marker.
    ///   </description></item>
    ///   <item><description><c>volatileTail</c> — messages appended after the user message,
    ///     in order.</description></item>
    /// </list>
    /// </summary>
    public static List<ChatMessage> BuildTurnMessages(
        ChatMessage userMessage,
        IEnumerable<ChatMessage> volatileTail,
        bool markAnthropicBreakpoint)
    {
        // The Count check guards Contents[^1], which would throw on an empty list. A user message
        // with no content blocks is sent without any cache marker.
        if (markAnthropicBreakpoint && userMessage.Contents.Count > 0)
            userMessage.Contents[^1].WithCacheControl(new CacheControlEphemeral());

        // The user message always goes first. The tail follows in its enumeration order, and it is
        // enumerated exactly once here.
        var messages = new List<ChatMessage> { userMessage };
        foreach (var msg in volatileTail)
            messages.Add(msg);
        return messages;
    }
}
