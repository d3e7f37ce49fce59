using System.Threading;
using System.Threading.Tasks;
using WelriTia.Shared.ModelDiff;
using WelriTia.Shared.Services.AI;

namespace WelriTia.Shared.Contracts.AI
{
    /// <summary>
    /// Asks the user (once per session and consent type, unless policy decides) whether the assistant
    /// may do what a tool is about to do. Tools given no consent service run without asking.
    /// </summary>
    public interface IAIConsentService
    {
        /// <param name="context">What the tool is about to do, shown to the user; may be null.</param>
        Task<ConsentResult> CheckOrRequestConsentAsync(ConsentType type, string context, CancellationToken cancellationToken = default);
    }

    /// <summary>The answer to a consent request.</summary>
    public sealed record ConsentResult(bool Granted, bool DeniedByPolicy = false);

    /// <summary>
    /// The in-app assistant's human in the loop: shows the changes a script made and asks the user to
    /// keep them. Turning them down reverts them.
    /// </summary>
    public interface IScriptChangeReviewer
    {
        Task<bool> ConfirmScriptChangesAsync(ModelDiffResult changes);
    }
}
