/*
 * Declares one async call taking a conversation, chat client, model id, message factory and a
 * callback that receives a title string.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.AI;

namespace WelriTia.AI
{
    internal interface ITitleGenerator
    {
        Task GenerateIfNeededAsync(ConversationWrapper conversation, IChatClient chatClient, string modelId, System.Func<ChatRole, string, ChatMessage> messageFactory, System.Action<string> setTitleCallback, CancellationToken cancellationToken);
    }
}
