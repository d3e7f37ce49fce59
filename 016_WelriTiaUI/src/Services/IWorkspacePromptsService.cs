#region --- Imports ---

using WelriTia.TOMWrapper.Utils;
using WelriTia.UI.Dialogs;

#endregion

namespace WelriTia.UI.Services
{
  /// <summary>
  /// Presents prompts to the user, such as login prompts.
  /// </summary>
  interface IWorkspacePromptsService
  {
    /// <summary>
    /// Prompt for a storage account key, built from the event args.
    /// </summary>
    IAccountKeyPrompt GetAccountKeyPrompt(BlobKeyPromptEventArgs e);
    /// <summary>
    /// Prompt for user credentials, built from the event args.
    /// </summary>
    ICredentialPrompt GetCredentialPrompt(CredentialPromptEventArgs e);
  }
}
