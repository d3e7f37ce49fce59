/*
 * A generic base for code editor user controls. It creates one editor of type T, docks it to fill
 * the control, and relays the editor's insert and delete notifications as ContentChanged and its
 * selection updates as SelectionChanged. Dirty tracking compares the editor's Modified flag with
 * the value last reported, so DirtyChanged fires only when that value changes; SetSavePoint clears
 * the flag and reports at once. Subclasses must supply ApplySkin and may override the calltip,
 * completion, rename and definition members, which default to unavailable no-ops. Moving lines and
 * commenting with "//" are shared by every subclass and report themselves available only while the
 * text is not read-only.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ScintillaNET;
using SydeLor;
using SydeLor.Features;
using WelriTia.UI.Resources;
using WelriTia.Shared.Services;

namespace WelriTia.UI.Controls
{
    /// <summary>
    /// A code editor control: hosts one Scintilla editor of type T filling the control, follows the
    /// application's dark or light skin, and reports edits, selection moves and the dirty state.
    /// </summary>
    internal abstract class SkinnedScintillaEditor<T> : UserControl where T : ScintillaBase, new()
    {
        public readonly T scintilla;
        /// <summary>
        /// The IsDirty value last passed on through DirtyChanged; it starts false.
        /// </summary>
        private bool wasDirty;

        protected SkinnedScintillaEditor()
        {
            // The new() constraint on T is what allows this construction; Fill makes the editor
            // cover the whole control.
            scintilla = new T { Dock = DockStyle.Fill };
            Controls.Add(scintilla);
            // Insertions and deletions both count as content changes, and each one also re-checks
            // the dirty state.
            scintilla.Insert += (_, _) => OnContentChanged();
            scintilla.Delete += (_, _) => OnContentChanged();
            scintilla.UpdateUI += (_, e) =>
            {
                // UpdateUI covers several kinds of change, but only a selection change is passed
                // on here.
                if (e.Change.HasFlag(UpdateChange.Selection)) SelectionChanged?.Invoke(this, EventArgs.Empty);
            };
        }

        /// <summary>Whether spans that can be refactored are marked in the text.</summary>
        protected virtual bool ShowRefactorMarkers => true;

        protected abstract void ApplySkin(bool isDarkSkin);

        /// <summary>Switches the editor colors between the dark and light schemes.</summary>
        public void SetSkin(bool isDark) => ApplySkin(isDark);

        public event EventHandler SelectionChanged;
        public event EventHandler ContentChanged;
        public event EventHandler DirtyChanged;
        public event EventHandler<MessagesChangedEventArgs> MessagesChanged;

        /// <summary>
        /// Protected so that subclasses which analyse their text, such as DaxEditor, can publish
        /// their messages through the shared event.
        /// </summary>
        protected void OnMessagesChanged(IReadOnlyList<WelriTia.Shared.Services.Message> messages) => MessagesChanged?.Invoke(this, new MessagesChangedEventArgs(messages));

        private void OnContentChanged()
        {
            // ContentChanged fires before the dirty check, so handlers see the edit before any
            // DirtyChanged.
            ContentChanged?.Invoke(this, EventArgs.Empty);
            CheckDirty();
        }

        /// <summary>Raises DirtyChanged if IsDirty changed since it was last raised (after a save point set on the Scintilla itself).</summary>
        public void CheckDirty()
        {
            // For example, the first keystroke after a save makes IsDirty true while wasDirty is
            // still false, so DirtyChanged fires once; further typing leaves both true and raises
            // nothing.
            if (IsDirty != wasDirty) RaiseDirtyChanged();
        }

        private void RaiseDirtyChanged()
        {
            // The state is recorded before the event is raised, so a handler that calls CheckDirty
            // finds no difference and does not raise it again.
            wasDirty = IsDirty;
            DirtyChanged?.Invoke(this, EventArgs.Empty);
        }

        public override string Text
        {
            get => scintilla.Text;
            set => scintilla.Text = value;
        }

        public bool ReadOnly
        {
            get => scintilla.ReadOnly;
            set => scintilla.ReadOnly = value;
        }

        public bool AllowEdit
        {
            get => !ReadOnly;
            set => ReadOnly = !value;
        }

        public bool Overtype
        {
            get => scintilla.Overtype;
            set => scintilla.Overtype = value;
        }

        public bool WordWrap
        {
            get => scintilla.WordWrap;
            set => scintilla.WordWrap = value;
        }

        public WordWrapIndicators WordWrapIndicators
        {
            get => scintilla.WordWrapIndicators;
            set => scintilla.WordWrapIndicators = value;
        }

        public bool CanToggleWordWrap => true;

        /// <summary>
        /// Hides Control.Focused so that it reports whether the hosted editor has focus, not the
        /// container.
        /// </summary>
        public new bool Focused => scintilla.Focused;

        public int CurrentLine => scintilla.CurrentLine;
        public int CurrentColumn => scintilla.GetColumn(scintilla.CurrentPosition);

        /// <summary>Text changes after the last SetSavePoint call make this true.</summary>
        public bool IsDirty => scintilla.Modified;

        public void SetSavePoint()
        {
            scintilla.SetSavePoint();
            // Raised even if the editor was already unmodified.
            RaiseDirtyChanged();
        }

        /// <summary>Position and length are character offsets in the text.</summary>
        public void Select(int position, int length)
        {
            // SetSelection takes the caret first and the anchor second, so the caret ends at the
            // far end: position 10 with length 5 selects 10 to 15 with the caret at 15.
            scintilla.SetSelection(position + length, position);
            scintilla.ScrollCaret();
        }

        public int SelectionLength => scintilla.SelectionEnd - scintilla.SelectionStart;

        /// <summary>Underlying Scintilla control, for features that are not wrapped here.</summary>
        public ScintillaBase Scintilla => scintilla;

        public virtual bool CanRenameSelection => false;
        public virtual void RenameSelection() { }

        public virtual bool CanShowCalltip => false;
        public virtual void ShowCalltip() { }

        public virtual bool CanShowAutoComplete => false;
        public virtual void ShowAutoComplete() { }

        public virtual bool CanGotoDefinition => false;
        public virtual string GotoDefinitionCaption => Strings.GotoDefinitionCaption;
        public virtual void GotoDefinition() { }

        public virtual bool CanPeekDefinition => false;
        public virtual void PeekDefinition() { }

        public bool CanMoveLinesUp => !ReadOnly && scintilla.LineFromPosition(scintilla.SelectionStart) > 0;
        public bool CanMoveLinesDown => !ReadOnly && scintilla.LineFromPosition(scintilla.SelectionEnd) < scintilla.Lines.Count - 1;
        public void MoveLinesUp() => scintilla.ExecuteCmd(Command.MoveSelectedLinesUp);
        public void MoveLinesDown() => scintilla.ExecuteCmd(Command.MoveSelectedLinesDown);

        public bool CanComment => !ReadOnly;
        public bool CanUncomment => !ReadOnly;
        public bool CanToggleComment => !ReadOnly;
        public void Comment() => Commenting.CommentSelection(scintilla, "//", false);
        public void Uncomment() => Commenting.UncommentSelection(scintilla, "//");
        public void ToggleComment() => Commenting.ToggleComment(scintilla, "//");
    }
}
