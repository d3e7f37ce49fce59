/*
 * Builds a fixed-size modal form around the caller's content control, with an OK/Cancel button row
 * docked below it. OK is bound to the content's validation state, and the form's Shown event is
 * forwarded to the content. The content is detached in finally, before the using statement
 * disposes the form, so disposing the form does not dispose the caller's control with it.
 */
using DevExpress.XtraEditors;
using WelriTia.UI.Dialogs;
using WelriTia.UI.Resources;

namespace WelriTia.UI.Services
{
    /// <summary>Shows a dialog's content (<see cref="CustomDialogBase"/>) in a form with OK and Cancel.</summary>
    internal static class CustomDialogExtensions
    {
        /// <summary>
        /// OK is enabled while the content is valid. The caller keeps the content: the form gives it
        /// back once closed.
        /// </summary>
        public static DialogResult ShowCustomDialog(this IMessageDialogService messageDialogService, string title, CustomDialogBase dialog)
        {
            using var form = new XtraBaseForm
            {
                Text = title, StartPosition = FormStartPosition.CenterParent, FormBorderStyle = FormBorderStyle.FixedDialog,
                MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false
            };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            var ok = new SimpleButton { Text = "OK", DialogResult = DialogResult.OK, Name = "btnOk" };
            var cancel = new SimpleButton { Text = Strings.Cancel, DialogResult = DialogResult.Cancel, Name = "btnCancel" };
            // With RightToLeft flow, the first control added (Cancel) sits at the right edge, so
            // OK appears to its left.
            buttons.Controls.AddRange([cancel, ok]);
            // The height adds the button row: the content's height, plus one button height, plus
            // 12 pixels of margin.
            form.ClientSize = new Size(dialog.Width, dialog.Height + ok.Height + 12);
            dialog.Dock = DockStyle.Fill;
            form.Controls.Add(dialog);
            form.Controls.Add(buttons);
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            // OK's state is set once up front, then kept in sync by ValidationChanged for the life
            // of the form.
            ok.Enabled = dialog.IsValid;
            dialog.ValidationChanged += (s, e) => ok.Enabled = dialog.IsValid;
            // The content receives the form once it is visible, for work that needs a shown
            // window.
            form.Shown += (s, e) => dialog.Shown(form);
            try
            {
                return messageDialogService.SuspendWaitForm(() => form.ShowDialog(Form.ActiveForm));
            }
            finally
            {
                // Removing the dialog here keeps it alive past the form's disposal, so the caller
                // can read its values afterwards.
                form.Controls.Remove(dialog);
            }
        }
    }
}
