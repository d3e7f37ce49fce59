/*
 * Turns a DevExpress TextEdit into a host for the DAX autocomplete engine by implementing the
 * editor contracts that DaxAutoCompleteManager and the calltip code call back into. Init resolves
 * the model manager and builds the popup controller and the manager. Until it has run,
 * OnTextChanged and key handling only do the base editor's work. After each text change the whole
 * text is re-tokenized, the tokens feed the calltip lookup together with the model metadata
 * provider, and single-character insertions and deletions are reported to the manager. Line,
 * position and range queries are computed from the flat Text string. Undo grouping is a no-op,
 * word wrap stays off and there is no auto-brace manager.
 */
using Antlr4.Runtime;
using SydeLor;
using SydeLor.Configuration;
using SydeLor.Contracts;
using SydeLor.Features.AutoBrace;
using SydeLor.Features.AutoComplete;
using SydeLor.Features.Calltips;
using DevExpress.Utils.Frames;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using Microsoft.AnalysisServices.Tabular;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Internal;
using Dax.Analyzer.Util;
using Dax.Debugger;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;
using WelriTia.UI.Services;
using static Dax.Debugger.DebugUtils;
using Model = Microsoft.AnalysisServices.Tabular.Model;

namespace WelriTia.UI.Views.Editors
{
    [ToolboxItem(true)]
    public class DaxAutoCompleteTextEdit : TextEdit, IAutoCompleteEditor, ISynchronizableDaxEditor, IAutoBraceCapableTextEditor
    {
        /// <summary>
        /// Null until Init runs; once set, it also makes later Init calls return at once.
        /// </summary>
        private IModelManagerService modelManager;

        DaxAutoCompleteManager IAutoCompleteEditor.AutoCompleteManager => AutoCompleteManager;
        public override string EditorTypeName => "DaxAutoCompleteTextEdit";

        public ReferencingObject Object { get; set; }

        public IDaxFormattingOptions DaxFormattingOptions => UiPreferences.Current.DaxscillaPreferences.FormattingOptions;


        public string Dax
        {
            get => Text;
            set => Text = value;
        }

        public int TabWidth { get; set; } = 4;
        public DaxAutoCompleteManager AutoCompleteManager { get; private set; }

        public Model Model => modelManager.ModelHandler.Model.MetadataObject;

        /// <summary>
        /// Tokens for the whole current text, rebuilt by Tokenize on each text change and cleared
        /// when visibility changes.
        /// </summary>
        private List<IToken> tokens = [];

        public IModelMetadataProvider ModelMetadataProvider =>
            (modelManager?.ModelHandler as TabularModelHandler)?.SemanticAnalyzer;

        /// <summary>
        /// Text as of the last handled change; comparing its length with the new text tells a
        /// single typed character from a deletion.
        /// </summary>
        private string oldText = "";
        IReadOnlyList<IToken> IDaxProvider.Tokens => tokens;
        public DaxEditMode Mode { get; set; }

        public Locale Locale => UI.Services.UiPreferences.Current.DaxscillaPreferences.DaxLocale;

        static DaxAutoCompleteTextEdit()
        {
            // Registers the editor with DevExpress before the first instance is created.
            RepositoryItemDaxAutoCompleteTextEdit.RegisterCustomEdit();
        }

        public SemanticEngineFeatures SemanticEngineFeatures { get; } = new();
        protected override void OnEditorKeyDown(KeyEventArgs e)
        {
            // IMPORTANT: Process navigation keys BEFORE base.OnEditorKeyDown() to prevent
            // the text editor from moving the cursor when autocomplete is visible
            if (AutoCompleteManager != null)
            {
                AutoCompleteManager.HandleKeyDown(e);

                // Check for Manual AutoComplete using Control + Space (regardless of whether it's handled by autocomplete or not)
                if (e.KeyCode == Keys.Space && e.Modifiers == Keys.Control)
                {
                    // Marking the key handled and suppressed keeps the base editor from inserting
                    // a space when Ctrl+Space opens the list.
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    AutoCompleteManager.ShowAutoComplete();
                }
            }

            base.OnEditorKeyDown(e);
        }

        /// <summary>
        /// Caret position after the previous window message, used to detect caret-only moves.
        /// </summary>
        private int oldSelectionStart;

        protected override void WndProc(ref System.Windows.Forms.Message msg)
        {
            // The base call runs first so SelectionStart already reflects this message.
            base.WndProc(ref msg);

            // A caret move is reported as a selection update only when the text still equals the
            // last text recorded by OnTextChanged.
            if (oldSelectionStart != SelectionStart && AutoCompleteManager is not null && Text == oldText)
            {
                AutoCompleteManager.HandleUpdateUI(UpdateChange.Selection);
            }

            oldSelectionStart = SelectionStart;
        }

        public void Init()
        {
            if (modelManager != null)
                return;

            modelManager = Program.DI<IModelManagerService>();
            modelManager.ModelLoaded += (s, e) =>
            {
                SetModel(e.ModelHandler.Model.MetadataObject);
            };

            // The controller is created first because the manager takes it as its popup; its
            // SelectItem event routes a picked item back through AutoComplete.
            var autoCompletePopupController = new DaxAutoCompletePopupController(this)
            {
                CurrentSkinIsDark = FrameHelper.IsDarkSkin(DevExpress.LookAndFeel.UserLookAndFeel.Default),
            };

            autoCompletePopupController.SelectItem += Popup_SelectItem;

            AutoCompleteManager = new(this, UiPreferences.Current.DaxscillaPreferences.CodeAssistPreferences, UiPreferences.Current.DaxscillaPreferences.FormattingOptions, autoCompletePopupController)
            {
                AllowTableOrScalar = true
            };

            calltipManager = new NullCalltipManager();

            // The current model is applied now; the ModelLoaded handler above reapplies features
            // whenever another model loads.
            SetModel(modelManager.ModelHandler.Model.MetadataObject);
        }

        public void SetOuterContext(DaxBaseNode outerContext)
        {
            // A variable declaration block is replaced by its parent, so nodes are attached to the
            // block's parent rather than to the block.
            if (outerContext is VariableDeclarationBlockNode)
                outerContext = outerContext.Parent;
            // The callback uses DebugUtils.SetParent to make outerContext the parent of the node
            // passed to it.
            AutoCompleteManager.SetOuterContextCallback = (n) => DebugUtils.SetParent(n, outerContext);
        }
        private void Popup_SelectItem(object sender, AutoCompleteItem e)
        {
            AutoComplete(e);
        }

        public void SetModel(Model model)
        {
            // Semantic features come from the model, with the user's override preferences applied.
            SemanticEngineFeatures.AssignFromModel(UI.Services.UiPreferences.Current.DaxscillaPreferences.SemanticEngineFeatureOverrides, model);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            // Resetting the tracking state means the next text change is compared against an empty
            // string and the caret baseline restarts at 0; any open list is closed.
            oldText = "";
            oldSelectionStart = 0;
            tokens.Clear();
            AutoCompleteManager?.Close();
            base.OnVisibleChanged(e);
        }

        public ParseInfo ParseInfo { get; private set; } = ParseInfo.Incomplete;
        private NullCalltipManager calltipManager;

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);

            if (AutoCompleteManager is null)
            {
                return;
            }

            // Tokens are rebuilt before the calltip lookup below, which reads them.
            Tokenize();

            calltipManager.CalltipInfo = CalltipDeterminer.GetCalltip(tokens, SelectionEnd, false, ModelMetadataProvider);

            // Growth by exactly one character counts as typing, and the character just before the
            // caret is reported: "SU" becoming "SUM" with the caret at 3 reports 'M'. A paste of
            // several characters matches neither branch and is only recorded in oldText.
            if (Text.Length == oldText.Length + 1 && Position > 0 && Position <= Text.Length)
            {
                // Single char added
                AutoCompleteManager.HandleEditorCharAdded(Text[Position-1]);
            }
            else if (Text.Length < oldText.Length)
            {
                // Backspace, delete or cut was pressed
                AutoCompleteManager.HandleDelete(0, "");
            }

            oldText = Text;
        }

        public AutoBraceManager AutoBraceManager => null;

        /// <summary>
        /// Position is the end of the selection; setting it collapses the selection to an empty one
        /// at that index.
        /// </summary>
        public int Position
        {
            get => SelectionEnd;
            set
            {
                SelectionStart = value;
                SelectionLength = 0;
            }
        }

        public int SelectionEnd => SelectionStart + SelectionLength;

        public int TextLength => Text.Length;

        /// <summary>
        /// Only '\n' is counted, so text without a newline is one line.
        /// </summary>
        public int LineCount => Text.Count(c => c == '\n') + 1;

        public event EventHandler WordWrapChanged
        {
            add { }
            remove { }
        }

        public bool WordWrap
        {
            get
            {
                //Feature not applicable for this editor
                return false;
            }

            set
            {
                //Feature not applicable for this editor
            }
        }

        public event EventHandler WordWrapIndicatorsChanged
        {
            add { }
            remove { }
        }

        WordWrapIndicators SydeLor.Contracts.ITextEditor.WordWrapIndicators
        {
            get
            {
                //Feature not applicable for this editor
                return WordWrapIndicators.None;
            }
            set
            {
                //Feature not applicable for this editor
            }
        }

        public void AutoComplete(AutoCompleteItem item)
        {
            AutoCompleteManager.Complete(item);
        }

        public void BeginUndoAction()
        {
        }

        public void EndUndoAction()
        {
        }

        public char GetCharAt(int position)
        {
            return Text[position];
        }

        public ILine GetLine(int lineIndex)
        {
            if (string.IsNullOrEmpty(Text))
            {
                return new VirtualLine(Position: 0, Indentation: 0, EndPosition: 0, Index: 0, IndentationPosition: 0, Text: Text);
            }

            var position = -1;
            var endPosition = -1;
            var lineIndexCounter = 0;

            // Walks the text counting '\n'; the first index reached once the counter equals
            // lineIndex starts the line, and the next '\n' ends it, without the newline. For
            // "ab\ncd" and lineIndex 1 the start is 3, and with no later newline the line runs to
            // the end: "cd", end 5.
            for (int i = 0; i < Text.Length; i++)
            {
                if (lineIndexCounter == lineIndex && position < 0)
                {
                    position = i;
                }

                if (Text[i] == '\n')
                {
                    if (position >= 0)
                    {
                        endPosition = i;
                        return new VirtualLine(Position: position, Indentation: 0, EndPosition: endPosition, Index: lineIndex, IndentationPosition: 0, Text: Text.Substring(position, endPosition - position));
                    }

                    lineIndexCounter++;
                }
            }
            if (position >= 0)
            {
                return new VirtualLine(Position: position, Indentation: 0, EndPosition: Text.Length, Index: lineIndex, IndentationPosition: 0, Text: Text.Substring(position));
            }
            // Reached when no character of the text belongs to line lineIndex, such as a line past
            // the end.
            return null;
        }

        public CalltipInfo GetParameterCalltipInfo()
        {
            // Looks up the calltip at the caret using the tokens from the last Tokenize call.
            return CalltipDeterminer.GetCalltip(tokens, Position, true, ModelMetadataProvider);
        }

        public CalltipInfo GetParameterCalltipInfo(int position)
        {
            return CalltipDeterminer.GetCalltip(tokens, position, true, ModelMetadataProvider);
        }


        public SemanticAnalysis GetSemanticAnalysis(string dax)
        {
            // Parsing also replaces ParseInfo, so later readers see this analysis's tree and
            // messages.
            SemanticAnalysis sa = AstHelper.Parse(Model, dax);
            ParseInfo = new ParseInfo(true, sa.SemanticTree, sa.Messages.ToImmutableList());
            return sa;
        }

        public string GetTextRange(int from, int length)
        {
            // A negative length yields an empty string instead of reaching Substring.
            if (length < 0)
            {
                return string.Empty;
            }

            return Text.Substring(from, length);
        }

        public int LineFromPosition(int position)
        {
            if (string.IsNullOrEmpty(Text))
            {
                return 0;
            }

            int index = -1;
            int counter = 0;
            while (-1 != (index = Text.IndexOf('\n', index + 1)) && index < position)
                counter++;
            return counter;
        }

        public void ReplaceRange(int startPosition, int endPosition, string newText, bool moveCursor = true)
        {
            // BeginUpdate and EndUpdate wrap the text and selection changes so they are applied as
            // one update.
            BeginUpdate();
            // Holds the selection's end (start plus length), which decides whether the cursor
            // follows the edit.
            var selectionStart = SelectionStart + SelectionLength;
            Text = Text[..startPosition] + newText + Text[endPosition..];
            if (moveCursor)
            {
                // A caret at or after the range, or inside it, lands right after the inserted
                // text; replacing 0..3 of "SUM(x)" with "AVERAGE" and the caret at 5 gives
                // 3+7-3=7. A caret before the range is not moved here.
                if (selectionStart >= endPosition)
                {
                    SelectionStart = endPosition + newText.Length - (endPosition - startPosition);
                    SelectionLength = 0;
                }
                else if (selectionStart >= startPosition)
                {
                    SelectionStart = startPosition + newText.Length;
                    SelectionLength = 0;
                }
            }
            EndUpdate();
        }

        public void SetSelection(int caret, int anchor)
        {
            BeginUpdate();
            // The anchor is the selection start and the caret its end, so the length is caret
            // minus anchor.
            SelectionStart = anchor;
            SelectionLength = caret - anchor;
            EndUpdate();
        }

        public void Tokenize()
        {
            // Tokenizes the full text with the DAX locale from the preferences.
            this.tokens = global::Dax.Analyzer.Ast.AstHelper.Tokenize(Text, (DaxLocale)UiPreferences.Current.DaxscillaPreferences.DaxLocale, true);
        }

        int SydeLor.Contracts.ITextEditor.SelectionStart => SelectionStart;

        /// <summary>
        /// Line view over this editor's text; indentation is always reported as 0.
        /// </summary>
        private record VirtualLine(int Position, int Indentation, int EndPosition, int Index, int IndentationPosition, string Text) : ILine
        {
            public int FindColumn(int column)
            {
                // Turns a column within the line into an absolute text index.
                return column + Position;
            }
        }
    }

    [UserRepositoryItem(nameof(RegisterCustomEdit))]
    public class RepositoryItemDaxAutoCompleteTextEdit : RepositoryItemTextEdit
    {
        /// <summary>
        /// Both types' static constructors call RegisterCustomEdit, so using either one triggers
        /// registration.
        /// </summary>
        public override BaseEdit CreateEditor() => new DaxAutoCompleteTextEdit();

        static RepositoryItemDaxAutoCompleteTextEdit()
        {
            RegisterCustomEdit();
        }

        public static void RegisterCustomEdit()
        {
            // Registers the editor by name together with its repository item, the standard
            // TextEdit view info and a TextEdit painter.
            EditorRegistrationInfo.Default.Editors.Add(
                new EditorClassInfo(
                    nameof(DaxAutoCompleteTextEdit),
                    typeof(DaxAutoCompleteTextEdit),
                    typeof(RepositoryItemDaxAutoCompleteTextEdit),
                    typeof(DevExpress.XtraEditors.ViewInfo.TextEditViewInfo),
                    new TextEditPainter(),
                    true));
        }
    }
}
