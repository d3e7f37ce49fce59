using DevExpress.XtraEditors;
using ScintillaNET;

namespace WelriTia.UI.Extensions
{
    internal static class ControlExtensions
    {
        /// <summary>
        /// Whether the control edits text itself (a text box, a DevExpress text editor or a code editor), so
        /// that the edit commands (undo, cut, paste, ...) act on its text instead of on the model. False for
        /// null (no focused control).
        /// </summary>
        public static bool IsTextbox(this Control control) => control is TextBoxBase or TextEdit or Scintilla;
    }
}
