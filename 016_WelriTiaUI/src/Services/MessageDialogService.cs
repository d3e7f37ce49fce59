/*
 * Wraps the program's message boxes and prompts so each one opens over the active form, and
 * manages one topmost wait window that shows a caption while a long action runs. Every dialog goes
 * through SuspendWaitForm. It closes the wait window before the dialog opens and reopens it with
 * the same caption afterwards, so the topmost window never covers the prompt. The waitForm field
 * is the only shared state: ShowWaitForm replaces it, CloseWaitForm disposes and clears it, and
 * WaitFormVisible reads it.
 */
using DevExpress.XtraEditors;
using WelriTia.Shared.Services;

namespace WelriTia.UI.Services
{
    /// <summary>
    /// Shows the program's message boxes over the active form. The wait form is a small borderless
    /// window with a caption, shown while <see cref="WaitAction"/> runs its action.
    /// </summary>
    internal class MessageDialogService(ITelemetry telemetry) : IMessageDialogService
    {
        /// <summary>
        /// Null whenever no wait window exists.
        /// </summary>
        private Form waitForm;

        public IScriptOutputForm OutputForm => Program.DI<IScriptOutputForm>();

        public bool WaitFormVisible
        {
            // The property pattern is false for null, so a closed and cleared window reads as not
            // visible.
            get => waitForm is { Visible: true };
            set
            {
                // Setting the current value does nothing, so setting true while a window is shown
                // never opens a second one.
                if (value == WaitFormVisible) return;
                if (value) ShowWaitForm(string.Empty);
                else CloseWaitForm();
            }
        }

        private static IWin32Window Owner => Form.ActiveForm;

        public void ShowInformation(string title, string message, Action<string> customHyperlinkClickEventHandler = null)
            => SuspendWaitForm(() => XtraMessageBox.Show(Owner, message, title, MessageBoxButtons.OK, MessageBoxIcon.Information));

        public void ShowWarning(string title, string message)
            => SuspendWaitForm(() => XtraMessageBox.Show(Owner, message, title, MessageBoxButtons.OK, MessageBoxIcon.Warning));

        public void ShowError(string errorTitle, string errorMsg, Exception exception = null, string userAction = null, bool sensitiveMessage = false)
        {
            if (exception != null) telemetry?.TrackException(exception, userAction);
            // The exception's message follows a blank line, e.g. "Save failed" plus "\n\nAccess
            // denied". With sensitiveMessage it is left out of the text, but telemetry still gets
            // the exception.
            var text = exception == null || sensitiveMessage ? errorMsg : errorMsg + Environment.NewLine + Environment.NewLine + exception.Message;
            SuspendWaitForm(() => XtraMessageBox.Show(Owner, text, errorTitle, MessageBoxButtons.OK, MessageBoxIcon.Error));
        }

        public PromptResult ShowPrompt(string title, string message, PromptOptions buttons, PromptIcon icon)
        {
            // Both enums are cast by number to the WinForms enums, so their values must match.
            var result = ShowPrompt(title, message, (MessageBoxButtons)buttons, (MessageBoxIcon)icon);
            return result switch
            {
                DialogResult.OK => PromptResult.OK,
                DialogResult.Cancel => PromptResult.Cancel,
                DialogResult.Abort => PromptResult.Abort,
                DialogResult.Retry => PromptResult.Retry,
                DialogResult.Ignore => PromptResult.Ignore,
                DialogResult.Yes => PromptResult.Yes,
                DialogResult.No => PromptResult.No,
                _ => PromptResult.None
            };
        }

        public DialogResult ShowPrompt(string title, string message, MessageBoxButtons buttons, MessageBoxIcon icon)
            => SuspendWaitForm(() => XtraMessageBox.Show(Owner, message, title, buttons, icon));

        /// <summary>
        /// Captions missing at the end fall back to the result's name: results [Yes, No, Cancel]
        /// with captions ["Save", "Discard"] give a third button "Cancel".
        /// </summary>
        public DialogResult ShowCustomPrompt(string title, string message, DialogResult[] results, string[] captions, Icon icon)
            => ShowCustomPrompt(title, message, results, results.Select((r, i) => new CustomButton(i < captions.Length ? captions[i] : r.ToString(), r)).ToArray(), icon);

        /// <summary>A prompt with one button per entry of <paramref name="buttons"/>; closing it returns Cancel.</summary>
        public DialogResult ShowCustomPrompt(string title, string message, DialogResult[] results, CustomButton[] buttons, Icon icon)
        {
            // The using disposes the form only after ShowDialog has returned its result.
            using var form = new Form
            {
                Text = title, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent,
                MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink
            };
            var layout = new TableLayoutPanel { AutoSize = true, ColumnCount = 2, Padding = new Padding(12) };
            if (icon != null) layout.Controls.Add(new PictureBox { Image = icon.ToBitmap(), SizeMode = PictureBoxSizeMode.AutoSize }, 0, 0);
            layout.Controls.Add(new Label { Text = message, AutoSize = true, MaximumSize = new Size(480, 0) }, 1, 0);
            var buttonPanel = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill };
            // RightToLeft flow puts the first control added at the right, so adding in reverse
            // shows the buttons left to right in array order.
            foreach (var button in buttons.Reverse())
                buttonPanel.Controls.Add(new Button { Text = button.Caption, DialogResult = button.Result, AutoSize = true });
            layout.Controls.Add(buttonPanel, 0, 1);
            layout.SetColumnSpan(buttonPanel, 2);
            form.Controls.Add(layout);
            // Escape maps to the Cancel button when one exists; otherwise CancelButton stays null.
            form.CancelButton = buttonPanel.Controls.OfType<Button>().FirstOrDefault(b => b.DialogResult == DialogResult.Cancel);
            return SuspendWaitForm(() => form.ShowDialog(Owner));
        }

        public void WaitAction(Action action, string userAction, string caption)
        {
            // Only the call that opened the window closes it, so nested calls keep the outer
            // caption.
            var shown = !WaitFormVisible;
            if (shown) ShowWaitForm(caption);
            try { action(); }
            catch (Exception ex) { telemetry?.TrackException(ex, userAction); throw; }
            finally { if (shown) CloseWaitForm(); }
        }

        public void SuspendWaitForm(Action action) => SuspendWaitForm<object>(() => { action(); return null; });

        public T SuspendWaitForm<T>(Func<T> action)
        {
            // Read before CloseWaitForm clears the field.
            var caption = waitForm?.Text;
            var wasVisible = WaitFormVisible;
            // The reopen sits in finally, so the wait window comes back even when the dialog
            // throws.
            if (wasVisible) CloseWaitForm();
            try { return action(); }
            finally { if (wasVisible) ShowWaitForm(caption); }
        }

        private void ShowWaitForm(string caption)
        {
            // A new form is built on each show. Callers first check that none is visible.
            waitForm = new Form
            {
                Text = caption, FormBorderStyle = FormBorderStyle.None, StartPosition = FormStartPosition.CenterScreen,
                ShowInTaskbar = false, TopMost = true, Size = new Size(260, 60)
            };
            waitForm.Controls.Add(new Label { Text = caption, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            waitForm.Show();
            // Refresh paints the window at once, before the caller's action runs on this thread.
            waitForm.Refresh();
        }

        private void CloseWaitForm()
        {
            // After Close and Dispose, clearing the field makes WaitFormVisible read false.
            waitForm?.Close();
            waitForm?.Dispose();
            waitForm = null;
        }
    }
}
