using WelriTia.Shared.Services;

namespace WelriTia.UI.Services
{
    /// <summary>A button of a custom prompt: its caption and the result it returns.</summary>
    internal record CustomButton(string Caption, DialogResult Result);

    /// <summary>
    /// The program's message boxes and prompts (information, warning, error, custom buttons) and the
    /// wait form shown while an action runs.
    /// </summary>
    internal interface IMessageDialogService : ISimpleMessageDialogService
    {
        DialogResult ShowCustomPrompt(string title, string message, DialogResult[] results, string[] captions, Icon icon);
        DialogResult ShowCustomPrompt(string title, string message, DialogResult[] results, CustomButton[] buttons, Icon icon);
        /// <summary>A message box with the WinForms buttons and icon, returning the button the user chose.</summary>
        DialogResult ShowPrompt(string title, string message, MessageBoxButtons buttons, MessageBoxIcon icon);
        void WaitAction(Action action, [System.ComponentModel.Localizable(false)] string userAction, string caption);
    }
}
