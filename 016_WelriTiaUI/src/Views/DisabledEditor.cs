/*
 * Stands in as a code editor when no expression can be edited: it is a plain panel that implements
 * ICodeEditor with every query returning false, zero, null or an empty string, every setter
 * ignoring its value and every command doing nothing.
 */
using System;
using SydeLor;
using DevExpress.XtraEditors;
using WelriTia.Shared.Services;
using WelriTia.UI.Resources;

namespace WelriTia.UI.Views
{
    class DisabledEditor : PanelControl, ICodeEditor
    {
        /// <summary>
        /// Reads as false and drops writes, so assigning AllowEdit from the controller has no
        /// effect here.
        /// </summary>
        public bool AllowEdit { get => false; set { } }

        public override string Text { get => string.Empty; set { } }

        public bool Overtype { get; set; }

        public int CurrentLine => 0;
        public int CurrentColumn => 0;
        public bool IsDirty => false;
        public int SelectionLength => 0;
        public bool CanRenameSelection => false;
        public bool CanShowCalltip => false;
        public bool CanShowAutoComplete => false;
        public bool CanGotoDefinition => false;
        /// <summary>
        /// Returns the shared caption even though CanGotoDefinition is false.
        /// </summary>
        public string GotoDefinitionCaption => Strings.GotoDefinitionCaption;
        public bool CanPeekDefinition => false;
        public bool CanComment => false;
        public bool CanUncomment => false;

        /// <summary>
        /// Null, so callers must check for this editor type before reaching through Scintilla.
        /// </summary>
        public ScintillaBase Scintilla => null;

        /// <summary>
        /// Handlers are dropped on add, so subscribing is allowed but nothing is ever raised.
        /// </summary>
        public event EventHandler SelectionChanged { add { } remove { } }
        public event EventHandler ContentChanged { add { } remove { } }
        public event EventHandler DirtyChanged { add { } remove { } }
        public event EventHandler<MessagesChangedEventArgs> MessagesChanged { add { } remove { } }

        public void Comment() { }
        public void ToggleComment() { }
        void ICodeEditor.SetSkin(bool isDark)
        {
        }

        public bool CanToggleComment => false;
        public bool CanMoveLinesUp => false;
        public bool CanMoveLinesDown => false;
        public bool CanToggleWordWrap => false;
        public bool WordWrap { get => false; set { } }
        public WordWrapIndicators WordWrapIndicators { get => WordWrapIndicators.None; set { } }

        public void GotoDefinition() { }
        public void PeekDefinition() { }
        public void RenameSelection() { }
        public void Select(int position, int length) { }
        public void SetSavePoint() { }
        public void ShowAutoComplete() { }
        public void ShowCalltip() { }
        public void Uncomment() { }
        public void MoveLinesUp() { }
        public void MoveLinesDown() { }
    }
}
