/*
 * Hosts DAX editing in a Scintilla control. The constructor builds the settings, auto-brace,
 * metadata, refactoring, shortcut and command objects, then wires the key and text events to them.
 * An insert or delete only marks the cached token list stale; Tokens, Tokenize and the char-added
 * handler tokenize again, and every tokenize also recomputes fold levels from bracket depth. A new
 * Model, or a content change seen in the UI update, runs Reanalyze, which tokenizes and then
 * stores a fresh ParseInfo built from the semantic analysis.
 */
using System.Collections.Generic;
using Antlr4.Runtime;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Internal;
using Dax.Analyzer.Parser;
using ScintillaNET;
using SydeLor.Commands;
using SydeLor.Configuration;
using SydeLor.Contracts;
using SydeLor.Features;
using SydeLor.Features.AutoBrace;
using SydeLor.Features.AutoComplete;
using SydeLor.Features.Calltips;
using SydeLor.Features.Formatting;
using SydeLor.Features.Refactoring;
using SydeLor.PopupControl;
using Model = Microsoft.AnalysisServices.Tabular.Model;

namespace SydeLor
{
    /// <summary>
    /// The DAX editor control: keeps the tokens and parse of its text, and joins the code-assist
    /// features (auto-complete, calltips, auto-brace, formatting, commenting, refactoring, folding)
    /// to the control's events and commands.
    /// </summary>
    public class Daxscilla : ScintillaBase, IAutoCompleteEditor
    {
        /// <summary>
        /// Keyed by command id and filled in the constructor. A second command with an id already
        /// present makes Dictionary.Add throw.
        /// </summary>
        internal readonly Dictionary<int, ICommand> commands = new Dictionary<int, ICommand>();
        private IReadOnlyList<IToken> tokens = new List<IToken>();
        /// <summary>
        /// Set to false by every insert or delete, and set back to true only by Tokenize.
        /// </summary>
        private bool tokensValid;
        private Model model;

        public Daxscilla()
        {
            DaxSettings = new DaxSettings(this);
            FormattingOptions = new DaxscillaFormattingOptions(this);
            var settings = new DaxCodeAssistSettings();
            CodeAssistSettings = settings;
            // The callback runs the same char-added handling as a typed character, so a character
            // the auto-brace manager inserts is tokenized and auto-formatted like one typed.
            AutoBraceManager = new AutoBraceManager(this, c => OnEditorCharAdded(this, new CharAddedEventArgs(c)));
            AutoBraceManager.AutoBraceConfiguration.ApplyDaxDefaults();
            settings.LinkAutoBraceManagerEditor(this);
            ModelMetadataProvider = new ModelMetadataProvider(this);
            RefactorManager = new DaxRefactorManager(this);
            // Base commands are added first, before the DAX-specific commands and shortcuts are
            // set up.
            foreach (var command in BaseCommands.GetBaseCommands(this))
                commands.Add(command.Command, command);
            DaxscillaCommands.AddDaxscillaCommands(this);
            Shortcuts = new DaxscillaShortcuts(this);
            this.HookupDaxSpecificAutoBraceLogic();

            KeyPress += OnDaxKeyPress;
            KeyDown += OnDaxKeyDown;
            // Edits do not tokenize here; they only mark the tokens stale and pass the change to
            // the auto-brace manager.
            Insert += (_, e) => { tokensValid = false; AutoBraceManager.HandleInsert(e.Position, e.Text); };
            Delete += (_, e) => { tokensValid = false; AutoBraceManager.HandleDelete(e.Position, e.Text); };
        }

        #region Settings and state
        public DaxSettings DaxSettings { get; }
        public DaxscillaFormattingOptions FormattingOptions { get; }
        public IDaxFormattingOptions DaxFormattingOptions => FormattingOptions;
        public IDaxCodeAssistSettings CodeAssistSettings { get; }
        public DaxRefactorSettings RefactorSettings { get; } = new DaxRefactorSettings();
        public DaxscillaShortcuts Shortcuts { get; }
        public DaxscillaState State { get; set; }
        public override bool IsRefactoring => State.HasFlag(DaxscillaState.Refactoring);
        public DaxEditMode DaxEditMode { get; set; } = DaxEditMode.Object;
        public DaxEditMode Mode => DaxEditMode;
        public Locale Locale => DaxSettings.Locale;
        public SemanticEngineFeatures SemanticEngineFeatures { get; set; } = SemanticEngineFeatures.Latest;
        public ReferencingObject Object { get; set; }
        public IModelMetadataProvider ModelMetadataProvider { get; }
        public IReadOnlyDictionary<int, ICommand> Commands => commands;

        /// <summary>The model whose tables, columns, measures and functions the features offer.</summary>
        public Model Model
        {
            get => model;
            set
            {
                model = value;
                // Reanalyze runs on every set, even with the same model, so the parse and its
                // messages are rebuilt against the model now in use.
                Reanalyze();
            }
        }

        public string Dax
        {
            get => Text;
            set => Text = value;
        }
        #endregion

        #region Features
        public AutoBraceManager AutoBraceManager { get; }
        public DaxRefactorManager RefactorManager { get; }
        /// <summary>
        /// Casts the base manager that CreateAutoCompleteManager below builds. Any other manager
        /// type would make this cast throw.
        /// </summary>
        public new DaxAutoCompleteManager AutoCompleteManager => (DaxAutoCompleteManager)base.AutoCompleteManager;
        public new DaxCalltipManager CalltipManager => (DaxCalltipManager)base.CalltipManager;
        public CalltipInfo CalltipInfo => CalltipManager.CalltipInfo;

        protected override IAutoCompleteManager CreateAutoCompleteManager() =>
            new DaxAutoCompleteManager(this, CodeAssistSettings, FormattingOptions, new AutoCompletePopup(this));

        protected override ICalltipManager CreateCalltipManager() => new DaxCalltipManager(this, CodeAssistSettings);

        public void AutoComplete(AutoCompleteItem autoCompleteItem) => AutoCompleteManager.Complete(autoCompleteItem);

        public void FormatLine(int line)
        {
            Tokenize();
            FormattingUtil.FormatLine(this, CodeAssistSettings, line);
        }

        /// <summary>Formats the whole text; false when it could not be formatted.</summary>
        public bool FormatDocument(bool shortLines, bool debugCommas)
        {
            // Tokens are refreshed before formatting. A CannotFormatException or an unsuccessful
            // result both return false and leave the text untouched.
            Tokenize();
            FormatResult result;
            try { result = FormattingUtil.FormatDocument(this, CodeAssistSettings, shortLines, debugCommas); }
            catch (CannotFormatException) { return false; }
            if (!result.Success) return false;
            // The formatted text replaces the whole text as one undo step; the selection stays on the same tokens.
            BeginUndoAction();
            Text = result.FormattedText;
            // SetSelection takes the caret first and the anchor second, so the caret lands at the
            // end of the range and the anchor at its start.
            SetSelection(result.SelectionRange.End, result.SelectionRange.Start);
            EndUndoAction();
            return true;
        }

        public void CommentSelection() => Commenting.CommentSelection(this, "//", CodeAssistSettings.AutoIndentNewline);
        public void UncommentSelection() => Commenting.UncommentSelection(this, "//");
        public void ToggleComment() => Commenting.ToggleComment(this, "//");

        /// <summary>Runs one of the editor's commands by id; false when it can't run now.</summary>
        public bool ExecuteCommand(int command)
        {
            // An unknown id and a command whose CanExecute is false both return false without
            // running anything.
            if (!commands.TryGetValue(command, out var c) || !c.CanExecute) return false;
            c.Execute();
            return true;
        }
        #endregion

        #region Tokens and parse
        public IReadOnlyList<IToken> Tokens
        {
            get
            {
                // Retokenizes lazily, only when an insert or delete has marked the cached list
                // stale since the last tokenize.
                if (!tokensValid) Tokenize();
                return tokens;
            }
        }

        /// <summary>
        /// Stays Incomplete until the first Reanalyze, which a Model set or a content change
        /// triggers.
        /// </summary>
        public ParseInfo ParseInfo { get; private set; } = ParseInfo.Incomplete;

        public DaxBaseNode CurrentNode => ParseInfo.GetNodeAtPos(CurrentPosition);

        public int GetTokenIndexAtPos(int pos) => Tokens.GetTokenIndexAtPos(pos);

        public void Tokenize()
        {
            tokens = AstHelper.Tokenize(Text, DaxSettings.DaxLocale, true);
            tokensValid = true;
            // Fold levels are recomputed from the fresh tokens on each tokenize, so folding
            // follows every edit that retokenizes.
            UpdateFolding();
        }

        /// <summary>Tokenizes and parses the text again, e.g. after the model changed.</summary>
        public void Reanalyze()
        {
            Tokenize();
            ParseInfo = Parse(Text);
        }

        private ParseInfo Parse(string dax)
        {
            var analysis = GetSemanticAnalysis(dax);
            // The analysis messages are copied into an immutable list, so the stored ParseInfo
            // does not share the analyzer's collection.
            return new ParseInfo(true, analysis.SyntaxTree, System.Collections.Immutable.ImmutableList.CreateRange(analysis.Messages));
        }

        /// <summary>Resolves the model objects the text refers to, when the host hands one in.</summary>
        public IDependencyResolver DependencyResolver { get; set; }

        /// <summary>
        /// Query mode parses the text as a DAX query; every other edit mode passes
        /// ExpressionType.Auto. Model, resolver, locale, engine features and referencing object all
        /// come from the editor's current properties.
        /// </summary>
        public SemanticAnalysis GetSemanticAnalysis(string dax) =>
            AstHelper.Parse(Model, dax, DaxEditMode == DaxEditMode.Query ? ExpressionType.DaxQuery : ExpressionType.Auto, DependencyResolver,
                locale: DaxSettings.DaxLocale, features: SemanticEngineFeatures, referencingObject: Object);

        public CalltipInfo GetParameterCalltipInfo() => GetParameterCalltipInfo(CurrentPosition);

        public CalltipInfo GetParameterCalltipInfo(int position) =>
            CalltipDeterminer.GetCalltip(Tokens, position, parametersOnly: false, modelMetadataProvider: ModelMetadataProvider);

        /// <summary>
        /// Fold levels follow the nesting of brackets: a line that opens more than it closes heads
        /// a fold over the lines inside.
        /// </summary>
        private void UpdateFolding()
        {
            // Slot i holds the bracket depth at the start of line i. The extra slot keeps the i +
            // 1 lookup below in range for the last line.
            var depthAtLineStart = new int[Lines.Count + 1];
            int depth = 0, line = 0;
            foreach (var token in tokens)
            {
                if (token.Type == TokenConstants.EOF) break;
                int tokenLine = LineFromPosition(token.StartIndex);
                while (line < tokenLine) depthAtLineStart[++line] = depth;
                // Tokens off the default channel still advance the line count above, but they
                // never change the depth.
                if (token.Channel != TokenConstants.DefaultChannel) continue;
                if (token.Text is "(" or "{") depth++;
                else if (token.Text is ")" or "}") depth = System.Math.Max(0, depth - 1);
            }
            while (line < Lines.Count) depthAtLineStart[++line] = depth;
            for (int i = 0; i < Lines.Count; i++)
            {
                var l = Lines[i];
                // 0x400 is Scintilla's base fold level. For the lines "SUMX(", "T", ")", the start
                // depths are 0, 1, 1 and the levels are 0x400, 0x401, 0x401.
                l.FoldLevel = 0x400 + depthAtLineStart[i];
                l.FoldLevelFlags = depthAtLineStart[i + 1] > depthAtLineStart[i] && i + 1 < Lines.Count ? FoldLevelFlags.Header : FoldLevelFlags.None;
            }
        }
        #endregion

        #region Events
        private void OnDaxKeyPress(object sender, KeyPressEventArgs e)
        {
            // Characters below space, such as Enter or Backspace, are left to other handlers, as
            // is all input while read-only.
            if (ReadOnly || e.KeyChar < ' ') return;
            // Refactoring gets the key first. The || short-circuits, so the auto-brace manager
            // sees the key only when refactoring did not handle it.
            if (RefactorManager.HandleKeyPress(e.KeyChar) || AutoBraceManager.HandleKeyPress(e.KeyChar)) e.Handled = true;
        }

        private void OnDaxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Handled || ReadOnly) return;
            // Refactoring sees every key here. Only a Backspace that the auto-brace manager
            // handles is consumed, and SuppressKeyPress keeps the control from also deleting a
            // character.
            RefactorManager.HandleKeyDown(e.KeyCode);
            if (e.KeyCode == Keys.Back && AutoBraceManager.HandleBackspace())
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        protected override void OnEditorCharAdded(object sender, CharAddedEventArgs e)
        {
            // Tokenizes before the auto-brace, base and auto-format steps, so each of them works
            // on text that includes the new character.
            Tokenize();
            AutoBraceManager.HandleCharAdded((char)e.Char);
            base.OnEditorCharAdded(sender, e);
            // Auto-format runs last, after the base char-added handling.
            if (CodeAssistSettings.AutoFormatEnabled)
                FormattingUtil.ApplyAutoFormat(this, CodeAssistSettings, (char)e.Char);
        }

        protected override void OnEditorUpdateUI(object sender, UpdateUIEventArgs e)
        {
            // Only content changes trigger a full reanalysis; selection or scroll updates skip it.
            if (e.Change.HasFlag(ScintillaNET.UpdateChange.Content)) Reanalyze();
            // The change flags reach the auto-brace manager by numeric value, converted from the
            // ScintillaNET enum to the Contracts enum.
            AutoBraceManager.HandleUpdateUI((Contracts.UpdateChange)(int)e.Change);
            base.OnEditorUpdateUI(sender, e);
        }
        #endregion
    }
}
