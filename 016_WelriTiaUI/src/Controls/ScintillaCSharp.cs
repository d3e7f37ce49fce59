/*
 * A Scintilla control for C# scripts. It tokenizes with the cpp lexer, sets default colors and two
 * keyword sets, and builds the C# autocomplete and calltip managers when the base class asks for
 * them. It listens for calltip show and hide events and shifts an open autocomplete popup by the
 * calltip's height plus five pixels, so the two do not overlap. Both managers are kept in
 * properties so the calltip handlers can reach the popup.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using SydeLor;
using SydeLor.Contracts;
using ScintillaNET;

namespace WelriTia.UI.Controls
{
    /// <summary>
    /// Implements a Scintilla control that provides syntax highlighting for C# scripts
    /// </summary>
    public partial class ScintillaCSharp : ScintillaBase
    {
        /// <summary>
        /// Gets a value indicating if the editor is currently performing a refactoring or similar operation
        /// </summary>
        public override bool IsRefactoring => false;



        /// <summary>
        /// Create a new instance of the Scintilla editor with syntax highlighting for C#
        /// </summary>
        [Localizable(false)]
        public ScintillaCSharp()
        {
            // The cpp lexer handles C-family syntax. This is why the colors below and the C#
            // themes are keyed by Style.Cpp ids.
            LexerName = "cpp";

            Styles[Style.Cpp.Default].ForeColor = Color.Silver;
            Styles[Style.Cpp.Comment].ForeColor = Color.FromArgb(0, 128, 0); // Green
            Styles[Style.Cpp.CommentLine].ForeColor = Color.FromArgb(0, 128, 0); // Green
            Styles[Style.Cpp.CommentLineDoc].ForeColor = Color.FromArgb(128, 128, 128); // Gray
            Styles[Style.Cpp.Number].ForeColor = Color.Olive;
            Styles[Style.Cpp.Word].ForeColor = Color.Blue;
            Styles[Style.Cpp.Word2].ForeColor = Color.Blue;
            Styles[Style.Cpp.String].ForeColor = Color.FromArgb(163, 21, 21); // Red
            Styles[Style.Cpp.Character].ForeColor = Color.FromArgb(163, 21, 21); // Red
            Styles[Style.Cpp.Verbatim].ForeColor = Color.FromArgb(163, 21, 21); // Red
            // Highlights the background of a string that is still open at the end of its line.
            Styles[Style.Cpp.StringEol].BackColor = Color.Pink;
            Styles[Style.Cpp.Operator].ForeColor = Color.Purple;
            Styles[Style.Cpp.Preprocessor].ForeColor = Color.Maroon;
            // With the cpp lexer, set 0 is styled as Style.Cpp.Word and set 1 as Style.Cpp.Word2.
            // Both are blue here, so moving a word between the sets does not change its color.
            SetKeywords(0, "abstract as base break case catch checked continue default delegate do else event explicit extern false finally fixed for " +
                           "foreach goto if implicit in interface internal is lock namespace new null object operator out override params " +
                           "private protected public readonly ref return sealed sizeof stackalloc switch this throw true try typeof unchecked " +
                           "unsafe using var virtual while");
            SetKeywords(1, "bool byte char class const decimal double enum float int long sbyte short static string struct uint ulong ushort void");
        }

        /// <summary>
        /// These stay null until the base class calls the matching Create method.
        /// </summary>
        internal CSharpAutoCompleteManager CSharpAutoCompleteManager { get; private set; }
        internal CSharpCalltipManager CSharpCalltipManager { get; private set; }
        protected override IAutoCompleteManager CreateAutoCompleteManager()
        {
            CSharpAutoCompleteManager = new CSharpAutoCompleteManager(this);
            return CSharpAutoCompleteManager;
        }

        protected override ICalltipManager CreateCalltipManager()
        {
            CSharpCalltipManager = new CSharpCalltipManager(this);
            // These handlers shift the autocomplete popup when a calltip appears or disappears.
            CSharpCalltipManager.CalltipShown += CalltipManager_CalltipShown;
            CSharpCalltipManager.CalltipHidden += CalltipManager_CalltipHidden;
            return CSharpCalltipManager;
        }

        private void CalltipManager_CalltipHidden(object sender, CSharpCalltipEventArgs e)
        {
            // This runs on hide and undoes the shift made when the calltip was shown. For a
            // calltip 40 pixels high, it calls MoveDown(-45). It must stay the exact mirror of the
            // shown handler, or the popup drifts.
            if (!e.Visible && CSharpAutoCompleteManager.PopupController.Visible)
            {
                CSharpAutoCompleteManager.PopupController.MoveDown(-e.Size.Height - 5);
            }
        }

        private void CalltipManager_CalltipShown(object sender, CSharpCalltipEventArgs e)
        {
            // A calltip 40 pixels high moves an open popup down by 45. The extra 5 is a gap
            // between the two.
            if (e.Visible && CSharpAutoCompleteManager.PopupController.Visible)
            {
                CSharpAutoCompleteManager.PopupController.MoveDown(e.Size.Height + 5);
            }
        }
    }
}
