using ScintillaNET;
using SydeLor.Contracts;

namespace SydeLor
{
    /// <summary>
    /// The editor control the code editors share: a Scintilla that implements the editor-neutral
    /// ITextEditor, creates its auto-complete and calltip managers, and hands them the control's key,
    /// character and UI events.
    /// </summary>
    public abstract class ScintillaBase : Scintilla, ITextEditor, IDaxscillaTextEditor
    {
        private IAutoCompleteManager autoCompleteManager;
        private ICalltipManager calltipManager;
        private int refreshLocks;

        /// <summary>
        /// The host's font settings, when it has registered any; themes then use its editor font size.
        /// </summary>
        public static IFontProvider DefaultFontProvider { get; set; }
        public static bool HasHostFontProvider => DefaultFontProvider != null;

        protected ScintillaBase()
        {
            KeyDown += OnEditorKeyDown;
            CharAdded += OnEditorCharAdded;
            UpdateUI += OnEditorUpdateUI;
            Delete += OnEditorDelete;
        }

        /// <summary>
        /// True while a refactoring (such as a rename at several carets) is under way.
        /// </summary>
        public virtual bool IsRefactoring => false;

        protected abstract IAutoCompleteManager CreateAutoCompleteManager();
        protected abstract ICalltipManager CreateCalltipManager();

        public IAutoCompleteManager AutoCompleteManager => autoCompleteManager ??= CreateAutoCompleteManager();
        public ICalltipManager CalltipManager => calltipManager ??= CreateCalltipManager();

        public Color TooltipBackColor { get; set; } = SystemColors.Info;
        public Color TooltipErrorBackColor { get; set; } = Color.MistyRose;
        public Color TooltipTitleColor { get; set; } = SystemColors.InfoText;
        public Color TooltipForeColor { get; set; } = SystemColors.InfoText;

        public new int FontHeight => Font.Height;

        /// <summary>Holds back repainting until the matching UnlockRefresh.</summary>
        public void LockRefresh()
        {
            if (refreshLocks++ == 0) SuspendLayout();
        }

        public void UnlockRefresh()
        {
            if (refreshLocks == 0 || --refreshLocks > 0) return;
            ResumeLayout();
            Invalidate();
        }

        private void OnEditorKeyDown(object sender, KeyEventArgs e)
        {
            if (((ScintillaBase)this).CalltipManager.HandleKeyDown(e)) return;
            ((ScintillaBase)this).AutoCompleteManager.HandleKeyDown(e);
        }

        protected virtual void OnEditorCharAdded(object sender, CharAddedEventArgs e)
        {
            ((ScintillaBase)this).AutoCompleteManager.HandleEditorCharAdded((char)e.Char);
            ((ScintillaBase)this).CalltipManager.HandleCharAdded((char)e.Char);
        }

        protected virtual void OnEditorUpdateUI(object sender, UpdateUIEventArgs e)
        {
            var change = (Contracts.UpdateChange)(int)e.Change;
            // The manager's UpdateUI closes an open list once the caret leaves the word it completes.
            if (((ScintillaBase)this).AutoCompleteManager.Popup.Visible)
                ((ScintillaBase)this).AutoCompleteManager.HandleUpdateUI(change);
            ((ScintillaBase)this).CalltipManager.UpdateCalltipInfo();
            ((ScintillaBase)this).CalltipManager.HandleUpdateUI(change);
        }

        private void OnEditorDelete(object sender, ModificationEventArgs e)
        {
            if (e.Source.HasFlag(ModificationFlags.User))
                ((ScintillaBase)this).AutoCompleteManager.HandleDelete(e.Position, e.Text);
        }

        #region ITextEditor
        public int Position
        {
            get => CurrentPosition;
            set => SetSelection(value, value);
        }

        char ITextEditor.GetCharAt(int position) => (char)GetCharAt(position);

        public void ReplaceRange(int startPosition, int endPosition, string newText, bool moveCursor = true)
        {
            var old = CurrentPosition;
            BeginUndoAction();
            DeleteRange(startPosition, endPosition - startPosition);
            InsertText(startPosition, newText);
            EndUndoAction();
            // A caret outside the replaced range stays where it was in the text (shifted by the edit).
            var caret = old > endPosition ? old + (newText ?? "").Length - (endPosition - startPosition)
                : old < startPosition ? old : moveCursor ? startPosition + (newText ?? "").Length : startPosition;
            SetSelection(caret, caret);
        }

        public ILine GetLine(int lineIndex) => new LineWrapper(Lines[lineIndex], this);

        public int LineCount => Lines.Count;

        public int GetIndent(int line) => Lines[line].Indentation;

        public void SetIndent(int line, int indent) => Lines[line].Indentation = indent;

        public new bool WordWrap
        {
            get => base.WordWrap;
            set
            {
                if (base.WordWrap == value) return;
                base.WordWrap = value;
                WordWrapChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler WordWrapChanged;

        private WordWrapIndicators wordWrapIndicators;
        public WordWrapIndicators WordWrapIndicators
        {
            get => wordWrapIndicators;
            set
            {
                if (wordWrapIndicators == value) return;
                wordWrapIndicators = value;
                WordWrapIndicatorsChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler WordWrapIndicatorsChanged;
        #endregion
    }
}
