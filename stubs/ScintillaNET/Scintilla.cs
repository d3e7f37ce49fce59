// Stands in for ScintillaNET's Scintilla control. It derives from a multiline TextBox, which only shows
// the text; the control keeps the document, the caret/anchor of each selection, grouped undo/redo,
// indicator ranges, styles, markers and fold levels itself, raises the modification and UpdateUI
// events, and runs the key-bound Command values.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ScintillaNET
{
    public class Scintilla : TextBox
    {
        internal struct Sel { public int Caret, Anchor; public Sel(int c, int a) { Caret = c; Anchor = a; } }
        internal class FoldData { public int Level = 0x400; public bool Expanded = true; public bool Visible = true; public string DisplayText; }
        private class Edit { public int Position; public string Removed; public string Inserted; }

        private string doc = "";
        private List<int> lineStarts;
        internal readonly List<Sel> SelectionList = new List<Sel> { new Sel(0, 0) };
        private readonly List<FoldData> folds = new List<FoldData> { new FoldData() };
        private readonly Stack<List<Edit>> undo = new Stack<List<Edit>>();
        private readonly Stack<List<Edit>> redo = new Stack<List<Edit>>();
        private List<Edit> openGroup;
        private int undoDepth;
        private int savePoint;
        private bool syncing;
        private int opDepth;
        private UpdateChange pending;
        private readonly Dictionary<Keys, Command> cmdKeys = new Dictionary<Keys, Command>();
        private readonly Dictionary<int, string> keywords = new Dictionary<int, string>();
        private int zoom;
        /// <summary>
        /// Any value is kept and added to the font size, and ZoomIn and ZoomOut below have no limit
        /// either, whereas Scintilla holds zoom between -10 and 20 points.
        /// </summary>
        public int Zoom { get => zoom; set { zoom = value; ShowDefaultStyle(); } }

        public Scintilla()
        {
            Multiline = true;
            // an editor takes the size its container gives it, not the height of one line
            AutoSize = false;
            AcceptsTab = true;
            AcceptsReturn = true;
            WordWrap = false;
            HideSelection = false;
            ShortcutsEnabled = false;
            ScrollBars = ScrollBars.Both;
            Font = new Font(FontFamily.GenericMonospace, 10f);
            Lines = new LineCollection(this);
            Selections = new SelectionCollection(this);
            Indicators = new IndicatorCollection();
            Styles = new StyleCollection();
            Markers = new MarkerCollection();
            AssignDefaultKeys();
        }

        #region Events
        public event EventHandler<BeforeModificationEventArgs> BeforeInsert;
        public event EventHandler<BeforeModificationEventArgs> BeforeDelete;
        public event EventHandler<ModificationEventArgs> Insert;
        public event EventHandler<ModificationEventArgs> Delete;
        public event EventHandler<EventArgs> ModifyAttempt;
        public event EventHandler<UpdateUIEventArgs> UpdateUI;
        public event EventHandler<CharAddedEventArgs> CharAdded;
        #endregion

        #region Collections and appearance
        public new LineCollection Lines { get; }
        public SelectionCollection Selections { get; }
        public IndicatorCollection Indicators { get; }
        public StyleCollection Styles { get; }
        public MarkerCollection Markers { get; }
        public int IndicatorCurrent { get; set; }
        /// <summary>
        /// The name is only stored, and no lexer runs, so text is never styled or given fold levels
        /// from it; the real control loads the named lexer and styles the text with it.
        /// </summary>
        public string LexerName { get; set; }
        public MultiPaste MultiPaste { get; set; }
        /// <summary>
        /// This color and SelectionBackColor are only stored, and the TextBox draws its own caret
        /// and selection, so neither color shows, unlike in Scintilla.
        /// </summary>
        public Color CaretForeColor { get; set; } = Color.Black;
        public Color SelectionBackColor { get; set; } = SystemColors.Highlight;
        public int TabWidth { get; set; } = 4;
        public bool UseTabs { get; set; }
        public new bool Modified => undo.Count != savePoint;
        public Color FoldMarginColor { get; private set; }
        public Color FoldMarginHighlightColor { get; private set; }

        public void SetKeywords(int set, string words) => keywords[set] = words;
        public string GetKeywords(int set) => keywords.TryGetValue(set, out var w) ? w : "";
        public void SetFoldMarginColor(bool use, Color color) => FoldMarginColor = use ? color : Color.Empty;
        public void SetFoldMarginHighlightColor(bool use, Color color) => FoldMarginHighlightColor = use ? color : Color.Empty;

        /// <summary>Copies the default style to every style and shows it on the control.</summary>
        public void StyleClearAll()
        {
            var def = Styles[Style.Default];
            foreach (var s in Styles.Items) if (s != def) s.CopyFrom(def);
            ShowDefaultStyle();
        }

        public void StyleResetDefault()
        {
            Styles[Style.Default].Reset();
            ShowDefaultStyle();
        }

        /// <summary>
        /// Only the default style reaches the screen, and it applies to all the text, whereas
        /// Scintilla draws each run of text in the style set on it.
        /// </summary>
        private void ShowDefaultStyle()
        {
            var def = Styles[Style.Default];
            BackColor = def.BackColor;
            ForeColor = def.ForeColor;
            try { Font = new Font(def.Font ?? "Courier New", Math.Max(1f, def.SizeF + zoom), def.Bold ? FontStyle.Bold : FontStyle.Regular); }
            catch (ArgumentException) { }
            // Mono's text box shrinks to one line when its font changes; a docked editor takes back its place
            if (Dock != DockStyle.None) Parent?.PerformLayout();
        }

        /// <summary>Sends a raw Scintilla message; only SCI_INDICSETSTROKEWIDTH (2751) has an effect here.</summary>
        public IntPtr DirectMessage(int msg, IntPtr wParam, IntPtr lParam)
        {
            if (msg == 2751) Indicators[(int)wParam].StrokeWidth = (int)lParam;
            return IntPtr.Zero;
        }
        #endregion

        #region Text and lines
        public override string Text
        {
            get => doc;
            set
            {
                var ro = ReadOnly;
                ReadOnly = false;
                ReplaceRangeCore(0, doc.Length, value ?? "", 0);
                ReadOnly = ro;
                SetSelection(0, 0);
            }
        }

        public new int TextLength => doc.Length;

        public string GetTextRange(int position, int length)
        {
            position = Clamp(position);
            length = Math.Max(0, Math.Min(length, doc.Length - position));
            return doc.Substring(position, length);
        }

        public int GetCharAt(int position) => position >= 0 && position < doc.Length ? doc[position] : 0;

        internal int LineCount => Starts.Count;

        private List<int> Starts
        {
            get
            {
                if (lineStarts != null) return lineStarts;
                lineStarts = new List<int> { 0 };
                for (int i = 0; i < doc.Length; i++)
                {
                    if (doc[i] == '\r' && i + 1 < doc.Length && doc[i + 1] == '\n') i++;
                    if (doc[i] == '\n' || doc[i] == '\r') lineStarts.Add(i + 1);
                }
                return lineStarts;
            }
        }

        internal int LineStart(int line) => Starts[Math.Max(0, Math.Min(line, Starts.Count - 1))];

        public int LineFromPosition(int position)
        {
            var s = Starts;
            int idx = s.BinarySearch(Clamp(position));
            return idx >= 0 ? idx : ~idx - 1;
        }

        public int CurrentLine => LineFromPosition(CurrentPosition);

        /// <summary>Column of a position, tabs expanded to TabWidth.</summary>
        public int GetColumn(int position)
        {
            position = Clamp(position);
            int col = 0;
            for (int i = LineStart(LineFromPosition(position)); i < position; i++)
                col += doc[i] == '\t' ? TabWidth - col % TabWidth : 1;
            return col;
        }

        /// <summary>
        /// The position is held to the last character, so the end of the document gives the point
        /// of its last character, whereas Scintilla gives the point just after it.
        /// </summary>
        public int PointXFromPosition(int position) => GetPositionFromCharIndex(Math.Min(Clamp(position), Math.Max(0, doc.Length - 1))).X;
        public int PointYFromPosition(int position) => GetPositionFromCharIndex(Math.Min(Clamp(position), Math.Max(0, doc.Length - 1))).Y;

        private int Clamp(int position) => Math.Max(0, Math.Min(position, doc.Length));
        #endregion

        #region Modification
        /// <summary>Inserts text; a position of -1 means the caret.</summary>
        public void InsertText(int position, string text)
        {
            if (position < 0) position = CurrentPosition;
            Op(() => ReplaceRangeCore(position, 0, text, 0));
        }

        public void DeleteRange(int position, int length) => Op(() => ReplaceRangeCore(position, length, "", 0));

        /// <summary>Replaces the main selection and leaves the caret after the new text.</summary>
        public void ReplaceSelection(string text)
        {
            Op(() =>
            {
                var s = SelectionList[0];
                int start = Math.Min(s.Caret, s.Anchor);
                if (ReplaceRangeCore(start, Math.Abs(s.Caret - s.Anchor), text ?? "", 0))
                    SetMain(start + (text ?? "").Length, start + (text ?? "").Length);
            });
        }

        /// <summary>
        /// The one place the document changes: checks read-only, raises the Before events, edits, records
        /// undo, moves selections, indicators and fold data, then raises Delete and Insert.
        /// </summary>
        internal bool ReplaceRangeCore(int position, int length, string text, ModificationFlags source, bool record = true)
        {
            position = Clamp(position);
            length = Math.Max(0, Math.Min(length, doc.Length - position));
            text ??= "";
            if (length == 0 && text.Length == 0) return true;
            if (ReadOnly)
            {
                ModifyAttempt?.Invoke(this, EventArgs.Empty);
                return false;
            }
            string removed = doc.Substring(position, length);
            if (length > 0) BeforeDelete?.Invoke(this, new BeforeModificationEventArgs(source | ModificationFlags.DeleteText, position, removed));
            if (text.Length > 0) BeforeInsert?.Invoke(this, new BeforeModificationEventArgs(source | ModificationFlags.InsertText, position, text));
            // A Before handler may have changed the document.
            position = Clamp(position);
            length = Math.Max(0, Math.Min(length, doc.Length - position));
            removed = doc.Substring(position, length);

            if (record && (source & (ModificationFlags.Undo | ModificationFlags.Redo)) == 0)
            {
                var edit = new Edit { Position = position, Removed = removed, Inserted = text };
                if (openGroup != null) openGroup.Add(edit);
                else undo.Push(new List<Edit> { edit });
                redo.Clear();
            }

            if (length > 0)
            {
                int linesBefore = LineCount;
                int firstLine = LineFromPosition(position);
                doc = doc.Remove(position, length);
                lineStarts = null;
                int gone = linesBefore - LineCount;
                if (gone > 0) folds.RemoveRange(Math.Min(firstLine + 1, folds.Count), Math.Min(gone, Math.Max(0, folds.Count - firstLine - 1)));
                for (int i = 0; i < SelectionList.Count; i++)
                    SelectionList[i] = new Sel(MoveOnDelete(SelectionList[i].Caret, position, length), MoveOnDelete(SelectionList[i].Anchor, position, length));
                foreach (var ind in Indicators) ind.Adjust(position, length, 0);
                pending |= UpdateChange.Content;
                Delete?.Invoke(this, new ModificationEventArgs(source | ModificationFlags.DeleteText, position, removed, -gone));
            }
            if (text.Length > 0)
            {
                int linesBefore = LineCount;
                int firstLine = LineFromPosition(position);
                doc = doc.Insert(position, text);
                lineStarts = null;
                int added = LineCount - linesBefore;
                for (int i = 0; i < added; i++) folds.Insert(Math.Min(firstLine + 1, folds.Count), new FoldData());
                for (int i = 0; i < SelectionList.Count; i++)
                    SelectionList[i] = new Sel(MoveOnInsert(SelectionList[i].Caret, position, text.Length), MoveOnInsert(SelectionList[i].Anchor, position, text.Length));
                foreach (var ind in Indicators) ind.Adjust(position, 0, text.Length);
                pending |= UpdateChange.Content;
                Insert?.Invoke(this, new ModificationEventArgs(source | ModificationFlags.InsertText, position, text, added));
            }
            while (folds.Count < LineCount) folds.Add(new FoldData());
            if (opDepth == 0) Flush();
            return true;
        }

        private static int MoveOnDelete(int p, int position, int length) => p <= position ? p : p >= position + length ? p - length : position;
        private static int MoveOnInsert(int p, int position, int length) => p > position ? p + length : p;

        /// <summary>Runs an operation and raises UpdateUI once at its end.</summary>
        private void Op(Action action)
        {
            opDepth++;
            try { action(); }
            finally { opDepth--; }
            if (opDepth == 0) Flush();
        }

        /// <summary>
        /// Shows the change at once; like Scintilla, which notifies UpdateUI when it next paints,
        /// raises UpdateUI later from the message loop (at once while the control has no window).
        /// </summary>
        private void Flush()
        {
            ShowInView();
            if (pending == 0 || updatePosted) return;
            if (!IsHandleCreated) { RaiseUpdateUI(); return; }
            updatePosted = true;
            BeginInvoke(new Action(() => { updatePosted = false; RaiseUpdateUI(); }));
        }

        private bool updatePosted;

        private void RaiseUpdateUI()
        {
            for (int guard = 0; pending != 0 && guard < 8; guard++)
            {
                var change = pending;
                pending = 0;
                UpdateUI?.Invoke(this, new UpdateUIEventArgs(change));
                ShowInView();
            }
        }

        /// <summary>Puts the document and the main selection into the TextBox that shows them.</summary>
        private void ShowInView()
        {
            syncing = true;
            try
            {
                if (base.Text != doc)
                {
                    // Mono's TextBox setter compares with the (overridden) Text and then keeps its
                    // old display, so the shown text is replaced through the selection.
                    base.SelectAll();
                    base.SelectedText = doc;
                    if (base.Text != doc) base.Text = doc;
                }
                var s = SelectionList[0];
                int start = Math.Min(s.Caret, s.Anchor);
                if (base.SelectionStart != start || base.SelectionLength != Math.Abs(s.Caret - s.Anchor))
                    base.Select(Math.Min(start, base.Text.Length), Math.Abs(s.Caret - s.Anchor));
            }
            finally { syncing = false; }
        }
        #endregion

        #region Undo
        public void BeginUndoAction()
        {
            if (undoDepth++ == 0) openGroup = new List<Edit>();
        }

        public void EndUndoAction()
        {
            if (undoDepth == 0 || --undoDepth > 0) return;
            if (openGroup.Count > 0) { undo.Push(openGroup); redo.Clear(); }
            openGroup = null;
        }

        public new bool CanUndo => undo.Count > 0;
        public bool CanRedo => redo.Count > 0;

        public new void Undo()
        {
            if (undo.Count == 0) return;
            var group = undo.Pop();
            Op(() =>
            {
                for (int i = group.Count - 1; i >= 0; i--)
                {
                    var e = group[i];
                    ReplaceRangeCore(e.Position, e.Inserted.Length, e.Removed, ModificationFlags.Undo);
                    SetMain(e.Position + e.Removed.Length, e.Position + e.Removed.Length);
                }
            });
            redo.Push(group);
        }

        public void Redo()
        {
            if (redo.Count == 0) return;
            var group = redo.Pop();
            Op(() =>
            {
                foreach (var e in group)
                {
                    ReplaceRangeCore(e.Position, e.Removed.Length, e.Inserted, ModificationFlags.Redo);
                    SetMain(e.Position + e.Inserted.Length, e.Position + e.Inserted.Length);
                }
            });
            undo.Push(group);
        }

        public void EmptyUndoBuffer() { undo.Clear(); redo.Clear(); savePoint = 0; }
        public void SetSavePoint() => savePoint = undo.Count;
        #endregion

        #region Selections
        public int CurrentPosition { get => SelectionList[0].Caret; set => SetMain(Clamp(value), SelectionList[0].Anchor); }
        public int AnchorPosition { get => SelectionList[0].Anchor; set => SetMain(SelectionList[0].Caret, Clamp(value)); }

        public new int SelectionStart
        {
            get => Math.Min(SelectionList[0].Caret, SelectionList[0].Anchor);
            set => SetSelection(Math.Max(Clamp(value), SelectionEnd), Clamp(value));
        }

        public int SelectionEnd
        {
            get => Math.Max(SelectionList[0].Caret, SelectionList[0].Anchor);
            set => SetSelection(Clamp(value), Math.Min(SelectionStart, Clamp(value)));
        }

        public new string SelectedText => GetTextRange(SelectionStart, SelectionEnd - SelectionStart);

        /// <summary>Makes one selection of the main one, from anchor to caret.</summary>
        public void SetSelection(int caret, int anchor)
        {
            SelectionList.Clear();
            SelectionList.Add(new Sel(Clamp(caret), Clamp(anchor)));
            Changed(UpdateChange.Selection);
        }

        public void SetSel(int anchor, int caret) => SetSelection(caret < 0 ? doc.Length : caret, anchor);

        /// <summary>Adds a selection; the newest becomes the main one.</summary>
        public void AddSelection(int caret, int anchor)
        {
            SelectionList.Insert(0, new Sel(Clamp(caret), Clamp(anchor)));
            Changed(UpdateChange.Selection);
        }

        public new void SelectAll() => SetSelection(doc.Length, 0);

        internal void SetSelectionAt(int index, int caret, int anchor)
        {
            SelectionList[index] = new Sel(Clamp(caret), Clamp(anchor));
            Changed(UpdateChange.Selection);
        }

        private void SetMain(int caret, int anchor)
        {
            SelectionList[0] = new Sel(Clamp(caret), Clamp(anchor));
            Changed(UpdateChange.Selection);
        }

        private void Changed(UpdateChange change)
        {
            pending |= change;
            if (opDepth == 0) Flush();
        }

        public new void ScrollToCaret() => ScrollCaret();
        public void ScrollCaret() { if (IsHandleCreated) base.ScrollToCaret(); }
        /// <summary>
        /// The range is ignored and only the caret is scrolled into view, whereas Scintilla brings
        /// the given range into view.
        /// </summary>
        public void ScrollRange(int start, int end) => ScrollCaret();
        #endregion

        #region Indicators
        public void IndicatorFillRange(int position, int length) => Indicators[IndicatorCurrent].Fill(Clamp(position), Clamp(position + length));
        public void IndicatorClearRange(int position, int length) => Indicators[IndicatorCurrent].Clear(Clamp(position), Clamp(position + length));
        #endregion

        #region Folding
        internal FoldData GetFoldData(int line)
        {
            while (folds.Count < LineCount) folds.Add(new FoldData());
            return folds[Math.Max(0, Math.Min(line, folds.Count - 1))];
        }

        /// <summary>
        /// Only the fold flags change and the TextBox still shows every line, whereas Scintilla
        /// hides the lines of a contracted fold.
        /// </summary>
        internal void FoldLine(int line, FoldAction action)
        {
            var header = GetFoldData(line);
            bool expand = action == FoldAction.Expand || (action == FoldAction.Toggle && !header.Expanded);
            header.Expanded = expand;
            int level = header.Level & 0xFFF;
            // The children are the lines after the header down to the next line at its level or above.
            for (int i = line + 1; i < LineCount; i++)
            {
                var d = GetFoldData(i);
                if ((d.Level & 0xFFF) <= level) break;
                d.Visible = expand;
                if (expand) d.Expanded = true;
            }
        }

        public void FoldAll(FoldAction action)
        {
            for (int i = 0; i < LineCount; i++)
            {
                if ((GetFoldData(i).Level & (int)FoldLevelFlags.Header) == 0) continue;
                if (action == FoldAction.Toggle) action = GetFoldData(i).Expanded ? FoldAction.Contract : FoldAction.Expand;
                var d = GetFoldData(i);
                d.Expanded = action == FoldAction.Expand;
                FoldLine(i, action);
            }
            for (int i = 0; i < LineCount; i++)
            {
                if (action == FoldAction.Expand) GetFoldData(i).Visible = true;
            }
        }
        #endregion

        #region Clipboard
        public new void Copy()
        {
            var text = string.Join(Environment.NewLine, SelectionList.OrderBy(s => Math.Min(s.Caret, s.Anchor))
                .Select(s => GetTextRange(Math.Min(s.Caret, s.Anchor), Math.Abs(s.Caret - s.Anchor))));
            if (text.Length > 0) Clipboard.SetText(text);
        }

        public new void Cut()
        {
            Copy();
            ReplaceEachSelection(_ => "", ModificationFlags.User);
        }

        public new void Paste()
        {
            if (!Clipboard.ContainsText()) return;
            var text = Clipboard.GetText();
            if (MultiPaste == MultiPaste.Each || SelectionList.Count == 1) ReplaceEachSelection(_ => text, ModificationFlags.User);
            else Op(() => { var s = SelectionList[0]; ReplaceRangeCore(Math.Min(s.Caret, s.Anchor), Math.Abs(s.Caret - s.Anchor), text, ModificationFlags.User); });
        }

        public bool CanPaste => !ReadOnly && Clipboard.ContainsText();

        /// <summary>Replaces every selection, the last in the document first, as one undo step.</summary>
        private void ReplaceEachSelection(Func<Sel, string> text, ModificationFlags source)
        {
            Op(() =>
            {
                BeginUndoAction();
                try
                {
                    var order = Enumerable.Range(0, SelectionList.Count).OrderByDescending(i => Math.Min(SelectionList[i].Caret, SelectionList[i].Anchor)).ToList();
                    foreach (var i in order)
                    {
                        if (i >= SelectionList.Count) continue;
                        var s = SelectionList[i];
                        int start = Math.Min(s.Caret, s.Anchor);
                        var t = text(s);
                        if (!ReplaceRangeCore(start, Math.Abs(s.Caret - s.Anchor), t, source)) return;
                        if (i < SelectionList.Count) SelectionList[i] = new Sel(start + t.Length, start + t.Length);
                    }
                }
                finally { EndUndoAction(); }
            });
        }
        #endregion

        #region Keyboard
        public void AssignCmdKey(Keys keyDefinition, Command sciCommand) => cmdKeys[keyDefinition] = sciCommand;
        public void ClearCmdKey(Keys keyDefinition) => cmdKeys.Remove(keyDefinition);
        public void ClearAllCmdKeys() => cmdKeys.Clear();

        private void AssignDefaultKeys()
        {
            var map = new Dictionary<Keys, Command>
            {
                { Keys.Left, Command.CharLeft }, { Keys.Left | Keys.Shift, Command.CharLeftExtend },
                { Keys.Right, Command.CharRight }, { Keys.Right | Keys.Shift, Command.CharRightExtend },
                { Keys.Up, Command.LineUp }, { Keys.Up | Keys.Shift, Command.LineUpExtend },
                { Keys.Down, Command.LineDown }, { Keys.Down | Keys.Shift, Command.LineDownExtend },
                { Keys.Left | Keys.Control, Command.WordLeft }, { Keys.Right | Keys.Control, Command.WordRight },
                { Keys.Home, Command.VcHome }, { Keys.Home | Keys.Shift, Command.VcHomeExtend },
                { Keys.End, Command.LineEnd }, { Keys.End | Keys.Shift, Command.LineEndExtend },
                { Keys.Home | Keys.Control, Command.DocumentStart }, { Keys.End | Keys.Control, Command.DocumentEnd },
                { Keys.PageUp, Command.PageUp }, { Keys.PageDown, Command.PageDown },
                { Keys.Back, Command.DeleteBack }, { Keys.Delete, Command.Clear }, { Keys.Return, Command.NewLine },
                { Keys.Tab, Command.Tab }, { Keys.Tab | Keys.Shift, Command.BackTab }, { Keys.Escape, Command.Cancel },
                { Keys.Z | Keys.Control, Command.Undo }, { Keys.Y | Keys.Control, Command.Redo },
                { Keys.X | Keys.Control, Command.Cut }, { Keys.C | Keys.Control, Command.Copy },
                { Keys.V | Keys.Control, Command.Paste }, { Keys.A | Keys.Control, Command.SelectAll },
            };
            foreach (var kv in map) cmdKeys[kv.Key] = kv.Value;
        }

        protected override bool IsInputKey(Keys keyData) => cmdKeys.ContainsKey(keyData) || base.IsInputKey(keyData);

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled) return;
            if (cmdKeys.TryGetValue(e.KeyData, out var command))
            {
                ExecuteCmd(command);
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        /// <summary>Typed characters go to every selection, then CharAdded is raised.</summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (e.Handled) return;
            e.Handled = true;
            if (e.KeyChar < ' ' || ReadOnly) return;
            AddChar(e.KeyChar.ToString());
        }

        /// <summary>Typed characters replace the ones after the caret instead of going before them.</summary>
        public bool Overtype { get; set; }

        private void AddChar(string text)
        {
            if (Overtype && text.Length == 1 && Selections.IsEmpty)
                foreach (var s in SelectionList.ToList())
                    if (s.Caret < doc.Length && doc[s.Caret] != '\r' && doc[s.Caret] != '\n') SetSelectionAt(SelectionList.IndexOf(s), s.Caret + 1, s.Caret);
            ReplaceEachSelection(_ => text, ModificationFlags.User);
            if (text.Length == 1) CharAdded?.Invoke(this, new CharAddedEventArgs(text[0]));
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            base.OnMouseUp(mevent);
            TakeViewSelection();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // Text the TextBox took in by itself (an input method, a drop) is carried into the document.
            if (syncing || base.Text == doc) return;
            var now = base.Text;
            int pre = 0;
            while (pre < doc.Length && pre < now.Length && doc[pre] == now[pre]) pre++;
            int post = 0;
            while (post < doc.Length - pre && post < now.Length - pre && doc[doc.Length - 1 - post] == now[now.Length - 1 - post]) post++;
            Op(() => ReplaceRangeCore(pre, doc.Length - pre - post, now.Substring(pre, now.Length - pre - post), ModificationFlags.User));
        }

        private void TakeViewSelection()
        {
            if (syncing || base.Text != doc) return;
            int start = base.SelectionStart, length = base.SelectionLength;
            if (SelectionList.Count == 1 && SelectionStart == start && SelectionEnd == start + length) return;
            SetSelection(start + length, start);
        }

        /// <summary>Runs one key command on the document.</summary>
        public void ExecuteCmd(Command command)
        {
            int caret = CurrentPosition;
            int line = LineFromPosition(caret);
            switch (command)
            {
                case Command.Undo: Undo(); break;
                case Command.Redo: Redo(); break;
                case Command.SelectAll: SelectAll(); break;
                case Command.Cut: Cut(); break;
                case Command.Copy: Copy(); break;
                case Command.Paste: Paste(); break;
                case Command.Cancel: SetSelection(caret, AnchorPosition); break;
                case Command.Clear:
                    ReplaceEachSelection(s => "", ModificationFlags.User);
                    if (SelectionList.All(s => s.Caret == s.Anchor) && caret < doc.Length && SelectionStart == caret)
                        DeleteBy(caret, NextCharLength(caret));
                    break;
                case Command.DeleteBack:
                    if (!Selections.IsEmpty) ReplaceEachSelection(s => "", ModificationFlags.User);
                    else
                    {
                        Op(() =>
                        {
                            BeginUndoAction();
                            foreach (var i in Enumerable.Range(0, SelectionList.Count).OrderByDescending(i => SelectionList[i].Caret).ToList())
                            {
                                int p = SelectionList[i].Caret;
                                if (p == 0) continue;
                                int n = p >= 2 && doc[p - 1] == '\n' && doc[p - 2] == '\r' ? 2 : 1;
                                ReplaceRangeCore(p - n, n, "", ModificationFlags.User);
                            }
                            EndUndoAction();
                        });
                    }
                    break;
                case Command.NewLine:
                    // The line end is "\r\n" whenever the document holds one anywhere, else "\n",
                    // whereas Scintilla inserts the line end set by its EOL mode.
                    ReplaceEachSelection(_ => doc.Contains("\r\n") ? "\r\n" : "\n", ModificationFlags.User);
                    CharAdded?.Invoke(this, new CharAddedEventArgs('\n'));
                    break;
                // When a selection spans several lines, Scintilla indents those lines; here the
                // indent replaces each selection as typed text would.
                case Command.Tab: AddChar(UseTabs ? "\t" : new string(' ', TabWidth - GetColumn(caret) % TabWidth)); break;
                // Only the caret's line is outdented, even when the selection spans several lines,
                // which Scintilla would all outdent.
                case Command.BackTab: Lines[line].Indentation = Math.Max(0, Lines[line].Indentation - TabWidth); break;
                case Command.DelWordLeft: DeleteBy(WordLeft(caret), caret - WordLeft(caret)); break;
                case Command.DelWordRight: DeleteBy(caret, WordRight(caret) - caret); break;
                case Command.DelLineLeft: DeleteBy(LineStart(line), caret - LineStart(line)); break;
                case Command.DelLineRight: DeleteBy(caret, LineContentEnd(line) - caret); break;
                case Command.LineCut: Clipboard.SetText(Lines[line].Text); DeleteBy(Lines[line].Position, Lines[line].Length); break;
                case Command.LineCopy: Clipboard.SetText(Lines[line].Text); break;
                case Command.LineDelete: DeleteBy(Lines[line].Position, Lines[line].Length); break;
                case Command.LineTranspose:
                    if (line > 0)
                    {
                        var a = GetTextRange(LineStart(line - 1), LineContentEnd(line - 1) - LineStart(line - 1));
                        var b = GetTextRange(LineStart(line), LineContentEnd(line) - LineStart(line));
                        Op(() =>
                        {
                            BeginUndoAction();
                            ReplaceRangeCore(LineStart(line), b.Length, a, ModificationFlags.User);
                            ReplaceRangeCore(LineStart(line - 1), a.Length, b, ModificationFlags.User);
                            EndUndoAction();
                        });
                    }
                    break;
                case Command.MoveSelectedLinesUp: MoveLines(-1); break;
                case Command.MoveSelectedLinesDown: MoveLines(1); break;
                case Command.SelectionDuplicate:
                    if (Selections.IsEmpty) InsertText(LineContentEnd(line), Environment.NewLine + GetTextRange(LineStart(line), LineContentEnd(line) - LineStart(line)));
                    else InsertText(SelectionEnd, SelectedText);
                    break;
                case Command.EditToggleOvertype: Overtype = !Overtype; break;
                case Command.ZoomIn: zoom++; ShowDefaultStyle(); break;
                case Command.ZoomOut: zoom--; ShowDefaultStyle(); break;
                // Scintilla scrolls the view by one line and leaves the caret where it is; here
                // the caret is only brought into view.
                case Command.LineScrollDown: case Command.LineScrollUp: ScrollCaret(); break;
                default: MoveCaret(command, caret, line); break;
            }
        }

        private void MoveCaret(Command command, int caret, int line)
        {
            string name = command.ToString();
            bool extend = name.EndsWith("Extend");
            int target;
            // RectExtend commands act as plain Extend ones, so no rectangular selection is made,
            // unlike in Scintilla.
            switch (name.Replace("RectExtend", "").Replace("Extend", ""))
            {
                case "CharLeft": target = caret - (caret >= 2 && doc[caret - 1] == '\n' && doc[caret - 2] == '\r' ? 2 : 1); break;
                case "CharRight": target = caret + NextCharLength(caret); break;
                // Word parts are not told apart, so these commands move by whole words, whereas
                // Scintilla also stops at case changes and underscores inside a word.
                case "WordLeft": case "WordPartLeft": target = WordLeft(caret); break;
                case "WordRight": case "WordPartRight": target = WordRight(caret); break;
                // The column kept is the count of characters from the line start, whereas
                // Scintilla keeps the caret's horizontal pixel position across vertical moves.
                case "LineUp": target = ToLine(line - 1, caret); break;
                case "LineDown": target = ToLine(line + 1, caret); break;
                // A page is a fixed 20 lines, whereas Scintilla moves by the number of lines
                // visible in the view.
                case "PageUp": target = ToLine(line - 20, caret); break;
                case "PageDown": target = ToLine(line + 20, caret); break;
                case "ParaUp": { int l = line - 1; while (l > 0 && Lines[l].Text.Trim().Length > 0) l--; target = LineStart(Math.Max(0, l)); break; }
                case "ParaDown": { int l = line + 1; while (l < LineCount - 1 && Lines[l].Text.Trim().Length > 0) l++; target = LineStart(Math.Min(LineCount - 1, l)); break; }
                case "Home": case "HomeDisplay": target = LineStart(line); break;
                case "VcHome":
                    {
                        int first = LineStart(line) + (Lines[line].Text.Length - Lines[line].Text.TrimStart(' ', '\t').Length);
                        target = caret == first ? LineStart(line) : first;
                        break;
                    }
                case "LineEnd": case "LineEndDisplay": target = LineContentEnd(line); break;
                case "DocumentStart": target = 0; break;
                case "DocumentEnd": target = doc.Length; break;
                default: return;
            }
            target = Clamp(target);
            SetSelection(target, extend ? AnchorPosition : target);
            ScrollCaret();
        }

        /// <summary>Swaps the lines of the main selection with the line above (-1) or below (1); the selection moves along.</summary>
        private void MoveLines(int by)
        {
            int first = LineFromPosition(SelectionStart), last = LineFromPosition(Math.Max(SelectionStart, SelectionEnd - (SelectionEnd > SelectionStart && SelectionEnd == LineStart(LineFromPosition(SelectionEnd)) ? 1 : 0)));
            if (by < 0 ? first == 0 : last >= LineCount - 1) return;
            int other = by < 0 ? first - 1 : last + 1;
            int from = LineStart(Math.Min(first, other)), to = LineContentEnd(Math.Max(last, other));
            string block = GetTextRange(LineStart(first), LineContentEnd(last) - LineStart(first));
            string moved = GetTextRange(LineStart(other), LineContentEnd(other) - LineStart(other));
            string eol = doc.Contains("\r\n") ? "\r\n" : "\n";
            int caret = CurrentPosition, anchor = AnchorPosition, shift = by < 0 ? -(moved.Length + eol.Length) : moved.Length + eol.Length;
            Op(() => ReplaceRangeCore(from, to - from, by < 0 ? block + eol + moved : moved + eol + block, ModificationFlags.User));
            SetSelection(caret + shift, anchor + shift);
        }

        private int ToLine(int toLine, int caret)
        {
            if (toLine < 0) return 0;
            if (toLine >= LineCount) return doc.Length;
            int col = caret - LineStart(LineFromPosition(caret));
            return Math.Min(LineStart(toLine) + col, LineContentEnd(toLine));
        }

        private int LineContentEnd(int line)
        {
            int end = line + 1 < LineCount ? LineStart(line + 1) : doc.Length;
            while (end > LineStart(line) && (doc[end - 1] == '\n' || doc[end - 1] == '\r')) end--;
            return end;
        }

        private int NextCharLength(int p) => p + 1 < doc.Length && doc[p] == '\r' && doc[p + 1] == '\n' ? 2 : 1;

        private static bool IsWord(char c) => char.IsLetterOrDigit(c) || c == '_';

        /// <summary>
        /// Punctuation is crossed one character per move, here and in WordRight, whereas Scintilla
        /// treats a run of punctuation as one word.
        /// </summary>
        private int WordLeft(int p)
        {
            while (p > 0 && char.IsWhiteSpace(doc[p - 1])) p--;
            if (p > 0 && IsWord(doc[p - 1])) while (p > 0 && IsWord(doc[p - 1])) p--;
            else if (p > 0) p--;
            return p;
        }

        private int WordRight(int p)
        {
            if (p < doc.Length && IsWord(doc[p])) while (p < doc.Length && IsWord(doc[p])) p++;
            else if (p < doc.Length) p++;
            while (p < doc.Length && (doc[p] == ' ' || doc[p] == '\t')) p++;
            return p;
        }

        private void DeleteBy(int position, int length) => Op(() => ReplaceRangeCore(position, length, "", ModificationFlags.User));
        #endregion
    }
}
