/*
 * Declares one operation mapping an injection context to an injection result.
 */
using Microsoft.Extensions.AI;

namespace WelriTia.AI
{
    internal interface IConversationContextInjector
    {
        InjectionResult Inject(InjectionContext context);
    }
}
