using WelriTia.TOMWrapper.Utils;
using WelriTia.UI.Dialogs;

namespace WelriTia.UI.Services
{
    /// <summary>Makes the credential prompts for the data sources of a workspace database.</summary>
    internal class WorkspacePromptsService : IWorkspacePromptsService
    {
        public IAccountKeyPrompt GetAccountKeyPrompt(BlobKeyPromptEventArgs e) => new AccountKeyPrompt(e);

        public ICredentialPrompt GetCredentialPrompt(CredentialPromptEventArgs e) => new CredentialPrompt(e);
    }
}
