/*
 * Builds both tab pages in code from small Flow, Group, Button, Check and Label helpers, then
 * wires each button to the find and replace service. Find and replace in the editor go through
 * InEditor, which picks the current document's code editor, runs the Scintilla operation and
 * either scrolls to the caret or reports no match in the status bar. Find All searches the
 * document's text and lists the matches in the search results tool window, while the entire-model
 * search hands the raw text and options built from the check boxes to the service. Patterns and
 * options are read from the controls on every click, and argument errors surface through Try as an
 * error message.
 */
using System.Linq;
using System.Text.RegularExpressions;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using WelriTia.Services;
using WelriTia.UI.Resources;
using WelriTia.UI.Services;
using WelriTia.UI.Utils;
using WelriTia.UI.Views;
using DesignerStrings = WelriTia.DesignerStrings;

namespace WelriTia.UI.Dialogs
{
    /// <summary>
    /// The find and replace dialog of the Edit menu (modeless): the Find page finds the next or previous
    /// match in the current document's editor, or all of them, in that editor or in the whole model, into
    /// the find results tool window; the Replace page replaces them in the editor. An empty text to find
    /// is refused, as the find and replace service refuses it. While inactive the dialog shows at the
    /// opacity the preferences give.
    /// </summary>
    internal class FindReplaceDialog : XtraForm
    {
        private readonly IFindReplaceService findReplace;
        private readonly IViewService viewService;
        private readonly IMessageDialogService messageDialogs;
        private readonly IStatusService statusService;

        internal readonly XtraTabControl tabs = new() { Dock = DockStyle.Fill };
        internal readonly XtraTabPage pgFind = new() { Text = DesignerStrings.FindReplaceDialog_pgFind_Caption };
        internal readonly XtraTabPage pgReplace = new() { Text = DesignerStrings.FindReplaceDialog_pgReplace_Caption };
        internal readonly TextEdit txtFind = new() { Width = 380 };
        internal readonly SimpleButton btnFindNext = Button(DesignerStrings.FindReplaceDialog_btnFindNext_Text);
        internal readonly SimpleButton btnFindPrevious = Button(DesignerStrings.FindReplaceDialog_btnFindPrevious_Text);
        internal readonly CheckEdit chkFindMatchCase = Check(DesignerStrings.FindReplaceDialog_chkFindMatchCase_Properties_Caption);
        internal readonly CheckEdit chkFindWholeWord = Check(DesignerStrings.FindReplaceDialog_chkFindWholeWord_Properties_Caption);
        internal readonly CheckEdit chkFindAllowRegex = Check(DesignerStrings.FindReplaceDialog_chkFindAllowRegex_Properties_Caption);
        internal readonly CheckEdit chkFindAllowBackslash = Check(DesignerStrings.FindReplaceDialog_chkFindAllowBackslash_Properties_Caption);
        internal readonly CheckEdit chkFindDynamicLINQ = Check(DesignerStrings.FindReplaceDialog_chkFindDynamicLINQ_Properties_Caption);
        internal readonly SimpleButton btnFindAll = Button(DesignerStrings.FindReplaceDialog_btnFindAll_Text);
        internal readonly SimpleButton btnFindAllEntireModel = Button(DesignerStrings.FindReplaceDialog_btnFindAllEntireModel_Text);
        /// <summary>The properties of the model's objects that a search of the entire model reads.</summary>
        internal readonly CheckedListBoxControl lstFindProperties = new() { Width = 380, Height = 90 };
        internal readonly TextEdit txtReplaceFind = new() { Width = 380 };
        internal readonly TextEdit txtReplace = new() { Width = 380 };
        internal readonly SimpleButton btnReplaceFindNext = Button(DesignerStrings.FindReplaceDialog_btnReplaceFindNext_Text);
        internal readonly SimpleButton btnReplaceFindPrevious = Button(DesignerStrings.FindReplaceDialog_btnReplaceFindPrevious_Text);
        internal readonly SimpleButton btnReplaceNext = Button(DesignerStrings.FindReplaceDialog_btnReplaceNext_Text);
        internal readonly SimpleButton btnReplacePrevious = Button(DesignerStrings.FindReplaceDialog_btnReplacePrevious_Text);
        internal readonly SimpleButton btnReplaceAll = Button(DesignerStrings.FindReplaceDialog_btnReplaceAll_Text);
        internal readonly CheckEdit chkReplaceMatchCase = Check(DesignerStrings.FindReplaceDialog_chkReplaceMatchCase_Properties_Caption);
        internal readonly CheckEdit chkReplaceWholeWord = Check(DesignerStrings.FindReplaceDialog_chkReplaceWholeWord_Properties_Caption);
        internal readonly CheckEdit chkReplaceAllowRegex = Check(DesignerStrings.FindReplaceDialog_chkReplaceAllowRegex_Properties_Caption);
        internal readonly CheckEdit chkReplaceAllowBackslash = Check(DesignerStrings.FindReplaceDialog_chkReplaceAllowBackslash_Properties_Caption);

        public FindReplaceDialog(IFindReplaceService findReplace, IViewService viewService, IMessageDialogService messageDialogs, IStatusService statusService)
        {
            this.findReplace = findReplace;
            this.viewService = viewService;
            this.messageDialogs = messageDialogs;
            this.statusService = statusService;
            Size = new Size(440, 560);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            KeyPreview = true;

            // Five properties are offered; only Expressions starts checked.
            foreach (var property in new[] { SearchProperty.Names, SearchProperty.Expressions, SearchProperty.Descriptions, SearchProperty.DisplayFolders, SearchProperty.FormatStrings })
                lstFindProperties.Items.Add(property, property == SearchProperty.Expressions);
            pgFind.Controls.Add(Flow(FlowDirection.TopDown,
                Label(DesignerStrings.FindReplaceDialog_layoutControlItem1_Text), txtFind,
                Flow(FlowDirection.LeftToRight, btnFindPrevious, btnFindNext),
                Group(DesignerStrings.FindReplaceDialog_grpRegularOptions_Text, chkFindMatchCase, chkFindWholeWord, chkFindAllowRegex, chkFindAllowBackslash, chkFindDynamicLINQ),
                Group(DesignerStrings.FindReplaceDialog_grpFindAll_Text, btnFindAll,
                    Label(DesignerStrings.FindReplaceDialog_layoutFindProperties_Text), lstFindProperties, btnFindAllEntireModel)));
            pgReplace.Controls.Add(Flow(FlowDirection.TopDown,
                Label(DesignerStrings.FindReplaceDialog_layoutControlItem4_Text), txtReplaceFind,
                Label(DesignerStrings.FindReplaceDialog_layoutControlItem19_Text), txtReplace,
                Flow(FlowDirection.LeftToRight, btnReplaceFindPrevious, btnReplaceFindNext),
                Flow(FlowDirection.LeftToRight, btnReplacePrevious, btnReplaceNext, btnReplaceAll),
                Group(DesignerStrings.FindReplaceDialog_layoutControlGroup4_Text, chkReplaceMatchCase, chkReplaceWholeWord, chkReplaceAllowRegex, chkReplaceAllowBackslash)));
            tabs.TabPages.AddRange([pgFind, pgReplace]);
            // The window title follows the tab, showing the selected page's caption.
            tabs.SelectedPageChanged += (s, e) => Text = tabs.SelectedTabPage?.Text;
            Controls.Add(tabs);

            // Each click reads the pattern and the options at that moment, so changes made between
            // clicks apply without any rebuild.
            btnFindNext.Click += (s, e) => InEditor(editor => findReplace.ScintillaFindReplace.FindNext(editor, FindPattern, FindOptions));
            btnFindPrevious.Click += (s, e) => InEditor(editor => findReplace.ScintillaFindReplace.FindPrevious(editor, FindPattern, FindOptions));
            btnFindAll.Click += (s, e) => FindAllInDocument();
            // Dynamic LINQ wins over regex: with both ticked the mode is DynamicLinq. The checked
            // properties are OR-ed into one flags value starting from default(SearchProperty);
            // with Names and Expressions checked the result is Names | Expressions. The text is
            // passed raw and the backslash choice goes in the options instead.
            btnFindAllEntireModel.Click += (s, e) => Try(() => findReplace.FindAll(txtFind.Text, new SearchOptions(chkFindMatchCase.Checked, chkFindWholeWord.Checked, chkFindAllowBackslash.Checked,
                chkFindDynamicLINQ.Checked ? SearchMode.DynamicLinq : chkFindAllowRegex.Checked ? SearchMode.RegEx : SearchMode.Text,
                lstFindProperties.CheckedItemsValues.Cast<SearchProperty>().Aggregate(default(SearchProperty), (all, p) => all | p))));
            btnReplaceFindNext.Click += (s, e) => InEditor(editor => findReplace.ScintillaFindReplace.FindNext(editor, ReplaceFindPattern, ReplaceOptions));
            btnReplaceFindPrevious.Click += (s, e) => InEditor(editor => findReplace.ScintillaFindReplace.FindPrevious(editor, ReplaceFindPattern, ReplaceOptions));
            // The true flag makes a missing document report that replacing needs an open document
            // instead of reporting no match.
            btnReplaceNext.Click += (s, e) => InEditor(editor => findReplace.ScintillaFindReplace.Replace(editor, ReplaceFindPattern, Replacement, ReplaceOptions), true);
            // The only difference from Replace Next is the false passed to the service's Replace.
            btnReplacePrevious.Click += (s, e) => InEditor(editor => findReplace.ScintillaFindReplace.Replace(editor, ReplaceFindPattern, Replacement, ReplaceOptions, false), true);
            btnReplaceAll.Click += (s, e) => InEditor(editor =>
            {
                // The count is shown in an information box; returning true makes InEditor scroll
                // to the caret even when nothing was replaced.
                var count = findReplace.ScintillaFindReplace.ReplaceAll(editor, ReplaceFindPattern, Replacement, ReplaceOptions);
                messageDialogs.ShowInformation(Strings.ReplaceAllComplete, Strings.ReplaceAllCompleteMessage.Format(count));
                return true;
            }, true);

            // Only the two find texts and the Dynamic LINQ box decide which buttons are enabled,
            // so only their changes recompute them.
            foreach (var edit in new BaseEdit[] { txtFind, txtReplaceFind, chkFindDynamicLINQ }) edit.EditValueChanged += (s, e) => UpdateButtons();
            // Run once so the buttons start disabled while both find texts are empty.
            UpdateButtons();
            // KeyPreview, set above, lets the form see Escape before the focused editor does.
            KeyDown += (s, e) => { if (e.KeyCode == Keys.Escape) Close(); };
            Activated += (s, e) => Opacity = 1;
            // The preference is a percentage: 70 gives an opacity of 0.7, and activating the
            // window restores full opacity.
            Deactivate += (s, e) => Opacity = UiPreferences.Current.EditorPreferences.FindReplaceDialogOpacity / 100.0;
        }

        /// <summary>Shows the Find page, or the Replace page.</summary>
        public void ShowPage(bool replace)
        {
            // The title is set here as well, so it matches even when the selected page does not
            // change.
            tabs.SelectedTabPage = replace ? pgReplace : pgFind;
            Text = tabs.SelectedTabPage.Text;
            // Enter runs Replace Next on the Replace page and Find Next on the Find page.
            AcceptButton = replace ? btnReplaceNext : btnFindNext;
        }

        /// <summary>
        /// The backslash option is not part of these options; it is applied to the pattern texts
        /// below.
        /// </summary>
        private StringSearchOptions FindOptions => new(chkFindMatchCase.Checked, chkFindWholeWord.Checked, chkFindAllowRegex.Checked);
        private StringSearchOptions ReplaceOptions => new(chkReplaceMatchCase.Checked, chkReplaceWholeWord.Checked, chkReplaceAllowRegex.Checked);
        /// <summary>
        /// Backslash expressions are unescaped only with regex off, because a regex gives
        /// backslashes its own meaning: with the box ticked, "a\tb" becomes a, a tab and b. A bad
        /// escape throws ArgumentException, and since the patterns are read inside the jobs, Try
        /// reports it.
        /// </summary>
        private string FindPattern => Unescape(txtFind.Text, chkFindAllowBackslash.Checked && !chkFindAllowRegex.Checked);
        private string ReplaceFindPattern => Unescape(txtReplaceFind.Text, chkReplaceAllowBackslash.Checked && !chkReplaceAllowRegex.Checked);
        private string Replacement => Unescape(txtReplace.Text, chkReplaceAllowBackslash.Checked && !chkReplaceAllowRegex.Checked);
        private static string Unescape(string text, bool backslashExpressions) => backslashExpressions ? Regex.Unescape(text) : text;

        /// <summary>No search runs on an empty text; a Dynamic LINQ filter only searches the model.</summary>
        private void UpdateButtons()
        {
            var find = txtFind.Text.Length > 0;
            // A Dynamic LINQ filter applies only to the model, so the editor searches stay
            // disabled while it is checked.
            btnFindNext.Enabled = btnFindPrevious.Enabled = btnFindAll.Enabled = find && !chkFindDynamicLINQ.Checked;
            btnFindAllEntireModel.Enabled = find;
            // The Replace page needs only a text to find; an empty replacement text does not
            // disable its buttons.
            btnReplaceFindNext.Enabled = btnReplaceFindPrevious.Enabled = btnReplaceNext.Enabled = btnReplacePrevious.Enabled = btnReplaceAll.Enabled = txtReplaceFind.Text.Length > 0;
        }

        /// <summary>Runs the job on the current document's editor; the status bar tells when there is no match or no document.</summary>
        private void InEditor(Func<ScintillaNET.Scintilla, bool> job, bool replace = false)
        {
            // The pattern requires a code editor view whose Editor has a non-null Scintilla and
            // binds it to editor; anything else, including no document at all, takes the status
            // path.
            if (viewService.CurrentDocument is not ICodeEditorView { Editor.Scintilla: { } editor })
            {
                statusService.Status = replace ? Strings.ReplaceRequiresOpenDocument : Strings.MatchNotFound;
                return;
            }
            Try(() =>
            {
                // The job returns whether it found a match: on a match the caret is scrolled into
                // view, otherwise the status bar says no match.
                if (job(editor)) editor.ScrollCaret();
                else statusService.Status = Strings.MatchNotFound;
            });
        }

        /// <summary>Lists every match in the current document's editor in the find results tool window.</summary>
        private void FindAllInDocument()
        {
            // Any code editor view passes here, since only its text is read and not its Scintilla
            // control.
            if (viewService.CurrentDocument is not ICodeEditorView view)
            {
                statusService.Status = Strings.MatchNotFound;
                return;
            }
            Try(() =>
            {
                // Each match is paired with the view it was found in.
                var search = new Search(FindReplaceService.FindInText(view.Editor.Text, FindPattern, FindOptions).Select(match => new SearchResult(view, match)));
                var toolViews = Program.DI<IToolViewManager>();
                toolViews.Get<SearchResultsView>(viewService).SetSearchResults(search, true);
                toolViews.GotoView(ToolViewType.FindReplace);
            });
        }

        /// <summary>A pattern that is no valid regular expression, backslash expression or Dynamic LINQ filter fails the search.</summary>
        private void Try(Action search)
        {
            // Only ArgumentException is caught, which covers regex parse errors and Regex.Unescape
            // failures; any other exception propagates out of the click handler.
            try { search(); }
            catch (ArgumentException ex) { messageDialogs.ShowError(Strings.SearchFailed, ex.Message); }
        }

        private static SimpleButton Button(string text) => new() { Text = text, AutoSize = true };
        private static CheckEdit Check(string caption) => new() { Text = caption, Width = 360 };
        private static LabelControl Label(string text) => new() { Text = text, AutoSize = true };

        private static FlowLayoutPanel Flow(FlowDirection direction, params Control[] controls)
        {
            // WrapContents false keeps each flow on a single line or column, and AutoSize lets the
            // panel grow with its contents, so nested flows and groups size themselves.
            var panel = new FlowLayoutPanel { FlowDirection = direction, WrapContents = false, AutoSize = true };
            panel.Controls.AddRange(controls);
            return panel;
        }

        private static GroupControl Group(string text, params Control[] controls)
        {
            var group = new GroupControl { Text = text, AutoSize = true };
            group.Controls.Add(Flow(FlowDirection.TopDown, controls));
            // The inner flow is placed at the group's padding offset instead of at its top-left
            // corner.
            group.Controls[0].Location = new Point(group.Padding.Left, group.Padding.Top);
            return group;
        }
    }
}
