using System;

namespace WelriTia.Shared.Services
{
    /// <summary>
    /// Unlike most services here, this interface is public, so it is usable outside this assembly.
    /// It covers message dialogs, prompts and wait-form control.
    /// </summary>
    public interface ISimpleMessageDialogService
    {
        IScriptOutputForm OutputForm { get; }
        bool WaitFormVisible { get; set; }

        /// <summary>
        /// Shows an information message attached to the main window of the application to ensure proper focus handling.
        /// </summary>
        /// <param name="title">The title of the message box.</param>
        /// <param name="message">The message to display in the message box.</param>
        /// <param name="customHyperlinkClickEventHandler">Optional custom event handler for hyperlink clicks in the message.</param>
        void ShowInformation(string title, string message, Action<string> customHyperlinkClickEventHandler = null);
        /// <summary>
        /// Unlike ShowInformation, this takes no hyperlink handler. Unlike ShowError, it offers no
        /// exception details or error report.
        /// </summary>
        void ShowWarning(string title, string message);
        /// <summary>
        /// Displays an error dialog with optional support for detailed error reporting, which can optionally be shared with WelriTia.
        /// </summary>
        /// <remarks>When <paramref name="exception"/> is specified, the dialog includes options such as 'Ignore
        /// and continue', 'Details', and 'Send error report', allowing users to review and report issues. If <paramref
        /// name="exception"/> is null, the dialog displays a simple error message without these options. <paramref
        /// name="sensitiveMessage"/> set to true means that the error report is disabled but can be manually copied over.
        /// This should be used when error messages include sensitive information (e.g. connection failures resulting from using the SSO credentials of the user.</remarks>
        /// <param name="errorTitle">The title of the error dialog. Cannot be null or empty.</param>
        /// <param name="errorMsg">The main error message to display to the user. Cannot be null.</param>
        /// <param name="exception">The exception associated with the error. If specified, allows the user to view details and send an error
        /// report. If null, only the error message is shown.</param>
        /// <param name="userAction">An optional description of the user action that led to the error. Used for error categorization and provided as additional telemetry context if the user chooses to share the error details.</param>
        void ShowError(string errorTitle, string errorMsg, Exception exception = null, [System.ComponentModel.Localizable(false)] string userAction = null, bool sensitiveMessage = false);
        /// <summary>
        /// This is the only dialog method here that returns the user's choice. The other Show*
        /// methods return nothing.
        /// </summary>
        PromptResult ShowPrompt(string title, string message, PromptOptions buttons, PromptIcon icon);
        void SuspendWaitForm(Action action);
        /// <summary>
        /// Same as the Action overload, but the action's result is passed back to the caller.
        /// </summary>
        T SuspendWaitForm<T>(Func<T> action);
    }
}
