using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AnalysisServices.Tabular;
using ScintillaNET;
using SydeLor;
using WelriTia.Shared.Services;
using WelriTia.UI.Views;

namespace WelriTia.UI.Controls
{
    /// <summary>
    /// The DAX code editor the views host: a Daxscilla with the model whose objects it offers, and
    /// the editor's commands (code assist, formatting, commenting, refactoring) for the menus.
    /// </summary>
    internal partial class DaxEditor : SkinnedScintillaEditor<Daxscilla>, ICodeEditor
    {
        private bool hasError;

        public DaxEditor()
        {
            // the editor analyses its text again on each change of content; the messages follow it
            scintilla.UpdateUI += (_, e) =>
            {
                if (e.Change.HasFlag(UpdateChange.Content)) ReportMessages();
            };
        }

        public Daxscilla daxscilla => scintilla;

        /// <summary>The errors and warnings of the last analysis of the text.</summary>
        public IReadOnlyList<WelriTia.Shared.Services.Message> Messages { get; private set; } = Array.Empty<WelriTia.Shared.Services.Message>();

        public event EventHandler<ErrorStateChangedEventArgs> ErrorStateChanged;

        private void ReportMessages()
        {
            // line and column are those of the start of the range
            Messages = scintilla.ParseInfo.ParseMessages.Select(m => new WelriTia.Shared.Services.Message(m.Message,
                scintilla.LineFromPosition(m.FromChar), scintilla.GetColumn(m.FromChar), m.FromChar, m.ToChar, m.Type)).ToList();
            OnMessagesChanged(Messages);
            if (scintilla.ParseInfo.HasErrors == hasError) return;
            hasError = !hasError;
            ErrorStateChanged?.Invoke(this, new ErrorStateChangedEventArgs(hasError, false));
        }

        /// <summary>The model whose tables, columns, measures and functions the editor offers.</summary>
        public Model Model
        {
            get => scintilla.Model;
            set => scintilla.Model = value;
        }

        /// <summary>Whether the format commands may put commas first on their lines.</summary>
        public bool AllowDebugCommaFormatting { get; set; }

        public bool CodeActionsEnabled { get; set; }

        public bool UseDisabledLookAndFeel { get; set; }

        protected override void ApplySkin(bool isDarkSkin) =>
            scintilla.ApplyStyle(isDarkSkin ? ScintillaTheme.DefaultDark : ScintillaTheme.DefaultLight);

        public override bool CanShowCalltip => scintilla.Commands[1004].CanExecute;
        public override void ShowCalltip() => scintilla.ExecuteCommand(1004);

        public override bool CanShowAutoComplete => scintilla.Commands[1001].CanExecute;
        public override void ShowAutoComplete() => scintilla.ExecuteCommand(1001);

        public override bool CanRenameSelection => scintilla.Commands[1002].CanExecute;
        public override void RenameSelection() => scintilla.ExecuteCommand(1002);

        public bool CanFormat => scintilla.Commands[1011].CanExecute;
        public bool CanInlineMeasure => scintilla.Commands[1005].CanExecute;
        public bool CanDefineMeasure => scintilla.Commands[1006].CanExecute;
    }
}
