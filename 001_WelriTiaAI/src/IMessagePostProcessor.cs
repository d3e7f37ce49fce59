using Microsoft.Extensions.AI;

namespace WelriTia.AI;

/// <summary>
/// Cleans a finished assistant message before it is kept (see <see cref="MessagePostProcessor"/>).
/// </summary>
internal interface IMessagePostProcessor
{
    ChatMessage Process(ChatMessage raw);
}
