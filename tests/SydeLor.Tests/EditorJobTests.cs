/*
 * Runs the Daxscilla editor on a real shown form. The Editor subclass sends typed characters, key
 * presses and caret moves through the protected handlers, Open builds the form, model and text,
 * and TypeAndList types into a given context and waits for the autocomplete popup, which is filled
 * off the UI thread. Items are read from the single list view inside the popup. The message loop
 * is pumped with Application.DoEvents, so the editor takes in each change before the asserts read
 * its text, caret, calltip, selections or folds.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.AnalysisServices.Tabular;
using SydeLor;
using SydeLor.Contracts;
using SydeLor.Features.AutoComplete;
using SydeLor.PopupControl;
using Xunit;

namespace SydeLor.Tests
{
    /// <summary>The editor's jobs, run through the DAX editor control on a shown form.</summary>
    public class EditorJobTests
    {
        /// <summary>The editor as a host creates it, with typing and keys sent to it as the user would.</summary>
        private class Editor : Daxscilla
        {
            /// <summary>
            /// Each character goes through OnKeyPress on its own, so brace closing and autocomplete
            /// triggers run as they would for real typing.
            /// </summary>
            public void Type(string text) { foreach (var c in text) OnKeyPress(new KeyPressEventArgs(c)); }
            public void Press(Keys key) => OnKeyDown(new KeyEventArgs(key));
            /// <summary>Puts the caret (and anchor) there and lets the editor take in the move.</summary>
            public void At(int caret, int anchor = -1) { SetSelection(caret, anchor < 0 ? caret : anchor); Application.DoEvents(); }
        }

        /// <summary>
        /// One table, Sales, with Int64 Qty, Decimal Price and the measure Total. The inline test
        /// expects Total's expression word for word.
        /// </summary>
        private static Model SmallModel()
        {
            var model = new Model();
            var sales = new Table { Name = "Sales" };
            sales.Columns.Add(new DataColumn { Name = "Qty", DataType = DataType.Int64, SourceColumn = "Qty" });
            sales.Columns.Add(new DataColumn { Name = "Price", DataType = DataType.Decimal, SourceColumn = "Price" });
            sales.Measures.Add(new Measure { Name = "Total", Expression = "SUMX(Sales, Sales[Qty] * Sales[Price])" });
            model.Tables.Add(sales);
            return model;
        }

        /// <summary>
        /// The form is shown before Model and Text are set, so the editor already has its window
        /// handle. The caret ends at the end of the text.
        /// </summary>
        private static Editor Open(string text = "", DaxEditMode mode = DaxEditMode.Object)
        {
            var form = new Form { Width = 700, Height = 400 };
            var editor = new Editor { Dock = DockStyle.Fill, DaxEditMode = mode };
            form.Controls.Add(editor);
            form.Show();
            editor.Model = SmallModel();
            editor.Text = text;
            editor.At(text.Length);
            return editor;
        }

        /// <summary>Runs the message loop until the condition holds: the list is filled off the UI thread.</summary>
        private static bool WaitFor(System.Func<bool> condition)
        {
            // Polls every 10 ms for up to 10 seconds, pumping messages each time. The last check
            // reports whether the condition holds at the deadline.
            var until = System.DateTime.Now.AddSeconds(10);
            while (!condition() && System.DateTime.Now < until) { Application.DoEvents(); System.Threading.Thread.Sleep(10); }
            return condition();
        }

        private static IList<AutoCompleteItem> ShownItems(Daxscilla editor)
        {
            // Searches the popup's control tree recursively. Single fails the test if there is not
            // exactly one AutoCompleteListView.
            var popup = (Control)editor.AutoCompleteManager.Popup;
            IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));
            return All(popup).OfType<AutoCompleteListView>().Single().AcItems;
        }

        private static IList<AutoCompleteItem> TypeAndList(Editor editor, string before, string typed)
        {
            // A popup still open from the previous call is dismissed with Escape, so the wait
            // below sees a list built for the new text and not the old one.
            if (editor.AutoCompleteManager.Popup.Visible)
                editor.Press(Keys.Escape);
            editor.Text = before;
            editor.At(before.Length);
            editor.Type(typed);
            // The popup must be both visible and non-empty. The ?. lets a null item list count as
            // not ready yet.
            Assert.True(WaitFor(() => editor.AutoCompleteManager.Popup.Visible && ShownItems(editor)?.Count > 0));
            return ShownItems(editor);
        }

        [Fact]
        public void Typing_lists_functions_tables_columns_measures_and_keywords_and_inserts_the_chosen_one()
        {
            var editor = Open();
            // SUMX's first argument is a table, so S offers the table Sales and SUMMARIZE but
            // leaves out SUM.
            var items = TypeAndList(editor, "SUMX(", "S");
            Assert.Contains(items, i => i.ItemType == AutoCompleteItemType.Table && i.DisplayText.Contains("Sales"));
            Assert.Contains(items, i => i.ItemType == AutoCompleteItemType.Function && i.DisplayText == "SUMMARIZE");
            Assert.DoesNotContain(items, i => i.ItemType == AutoCompleteItemType.Function && i.DisplayText == "SUM");

            // A CALCULATE filter argument offers columns, SUMX's expression offers the measure,
            // and after a VAR definition the RETURN keyword is offered.
            Assert.Contains(TypeAndList(editor, "CALCULATE([Total], ", "Q"), i => i.ItemType == AutoCompleteItemType.Column && i.DisplayText == "Sales[Qty]");
            Assert.Contains(TypeAndList(editor, "SUMX(Sales, ", "T"), i => i.ItemType == AutoCompleteItemType.Measure && i.DisplayText == "[Total]");

            Assert.Contains(TypeAndList(editor, "VAR x = 1 ", "R"), i => i.ItemType == AutoCompleteItemType.Keyword && i.DisplayText == "RETURN");

            items = TypeAndList(editor, "[Total] + ", "SUM");
            // Picking SUMX replaces the typed SUM, adds " ()" and closes the popup.
            editor.AutoComplete(items.First(i => i.DisplayText == "SUMX"));
            Assert.Equal("[Total] + SUMX ()", editor.Text);
            Assert.False(editor.AutoCompleteManager.Popup.Visible);
        }

        [Fact]
        public void Functions_and_variables_of_a_variant_result_are_offered_where_a_value_is_expected()
        {
            var editor = Open();
            // With empty text every context is open, so functions with a variant result such as
            // CALCULATE, IF and SWITCH are offered. The variable rev declared before RETURN is
            // found by its lower-case first letter.
            Assert.Contains(TypeAndList(editor, "", "C"), i => i.ItemType == AutoCompleteItemType.Function && i.DisplayText == "CALCULATE");
            var items = TypeAndList(editor, "", "I");
            Assert.Contains(items, i => i.ItemType == AutoCompleteItemType.Function && i.DisplayText == "IF");
            Assert.Contains(TypeAndList(editor, "", "S"), i => i.ItemType == AutoCompleteItemType.Function && i.DisplayText == "SWITCH");
            Assert.Contains(TypeAndList(editor, "VAR rev = [Total]\nRETURN ", "r"), i => i.ItemType == AutoCompleteItemType.Variable && i.DisplayText == "rev");
        }

        [Fact]
        public void A_query_is_offered_its_statement_keywords()
        {
            // Query mode adds statement keywords: after a complete EVALUATE, a new EVALUATE is
            // offered on the next line.
            var editor = Open("", DaxEditMode.Query);
            var items = TypeAndList(editor, "EVALUATE { 1 }\n", "E");
            Assert.Contains(items, i => i.ItemType == AutoCompleteItemType.Keyword && i.DisplayText == "EVALUATE");

            // a statement without ORDER BY is offered ORDER BY; one with it, START AT
            items = TypeAndList(editor, "EVALUATE Sales ", "O");
            Assert.Contains(items, i => i.DisplayText == "ORDER BY");
            Assert.DoesNotContain(items, i => i.DisplayText == "START AT");
            // Once ORDER BY is present, START AT becomes available.
            Assert.Contains(TypeAndList(editor, "EVALUATE Sales ORDER BY Sales[Qty] ", "S"), i => i.DisplayText == "START AT");
        }

        [Fact]
        public void Autocomplete_lists_for_the_first_word_inside_a_typed_bracket_and_in_an_iterators_row_context()
        {
            var editor = Open();
            Assert.Contains(TypeAndList(editor, "", "S"), i => i.ItemType == AutoCompleteItemType.Function && i.DisplayText == "SUMX");
            // SUMX's expression runs in a row context of Sales: its columns are offered
            Assert.Contains(TypeAndList(editor, "SUMX(Sales, ", "Q"), i => i.ItemType == AutoCompleteItemType.Column && i.DisplayText == "Sales[Qty]");
            // '[' is closed to "[]" with the caret inside: the list is for the bracket's name
            Assert.Contains(TypeAndList(editor, "SUMX(Sales, ", "["), i => i.ItemType == AutoCompleteItemType.Measure && i.DisplayText == "[Total]");
            // The typed [ brought its closing ] with it, so the text holds one more character than
            // was typed.
            Assert.Equal("SUMX(Sales, []", editor.Text);
        }

        /// <summary>A shown popup that notes the thread of each call that hides it.</summary>
        private class ThreadNotingPopup : IAutoCompletePopup<AutoCompleteItem>
        {
            /// <summary>
            /// Hide may be called on any thread, so entries are added under a lock. Visible is
            /// always true, so the manager always treats the popup as open.
            /// </summary>
            public readonly List<int> HiddenOn = new List<int>();
            public bool Visible => true;
            public AutoCompleteItem SelectedItem => null;
            public void Hide() { lock (HiddenOn) HiddenOn.Add(System.Threading.Thread.CurrentThread.ManagedThreadId); }
            public bool HandleKey(KeyEventArgs key) => false;
            public void FilterItems(string filterString) { }
            public void Show(int position, IReadOnlyList<AutoCompleteItem> items, string filterString) { }
        }

        [Fact]
        public void Autocomplete_parsed_off_the_UI_thread_closes_the_popup_on_the_UI_thread()
        {
            var editor = Open("DEFINE VAR x", DaxEditMode.Query);
            var popup = new ThreadNotingPopup();
            editor.AutoCompleteManager.Popup = popup;
            // a variable's name is being typed: nothing is offered, so the popup is closed
            editor.AutoCompleteManager.ShowAutoComplete();
            // WaitFor pumps messages while waiting, and the first hide must carry the test's own
            // UI thread id, not the id of the thread that parsed.
            Assert.True(WaitFor(() => popup.HiddenOn.Count > 0));
            Assert.Equal(System.Threading.Thread.CurrentThread.ManagedThreadId, popup.HiddenOn[0]);
        }

        [Fact]
        public void The_calltip_follows_the_caret_from_parameter_to_parameter()
        {
            // The text ends in CALCULATE's second argument, so ParameterIndex is 1 (zero-based).
            // Position 10, just after the opening parenthesis, is in the first argument and gives
            // 0.
            var editor = Open("CALCULATE([Total], ");
            Assert.Equal("CALCULATE", editor.CalltipInfo.Function.Name);
            Assert.Equal(1, editor.CalltipInfo.ParameterIndex);
            editor.At(10);
            Assert.Equal(0, editor.CalltipInfo.ParameterIndex);
        }

        [Fact]
        public void Typing_an_opening_brace_closes_it_and_wraps_a_selection()
        {
            // "[Total] + " is 10 characters; the typed ( becomes "()", and the caret at 11 sits
            // between the two brackets.
            var editor = Open("[Total] + ");
            editor.Type("(");
            Assert.Equal("[Total] + ()", editor.Text);
            Assert.Equal(11, editor.CurrentPosition);

            editor.Text = "[Total] + 1";
            // Anchor 0 and caret 11 select the whole text, which the ( then wraps.
            editor.At(11, 0);
            editor.Type("(");
            Assert.Equal("([Total] + 1)", editor.Text);
        }

        [Fact]
        public void Typing_a_function_call_keeps_the_caret_inside_its_brackets()
        {
            // After "ABS", typing ( inserts " ()". "[Total] * ABS (" is 15 characters, so the
            // caret sits before the ) and the 2 lands inside.
            var editor = Open("[Total] * ");
            editor.Type("ABS(");
            Assert.Equal("[Total] * ABS ()", editor.Text);
            Assert.Equal(15, editor.CurrentPosition);
            editor.Type("2");
            Assert.Equal("[Total] * ABS (2)", editor.Text);
        }

        [Fact]
        public void Format_line_formats_the_caret_line_and_keeps_its_comment()
        {
            // Line one is 9 characters plus the newline, so position 12 is on the second line.
            // Only that line is reformatted, and its trailing comment stays.
            var editor = Open("VAR x = 1\nRETURN sumx(Sales,Sales[Qty]) // rows");
            editor.At(12);
            Assert.True(editor.ExecuteCommand(1010));
            Assert.Equal("VAR x = 1\nRETURN sumx (Sales, Sales[Qty]) // rows", editor.Text);
        }

        [Fact]
        public void Format_document_puts_the_formatted_text_in_the_editor_as_one_undo_step_and_refuses_what_cannot_be_formatted()
        {
            // After formatting, the text starts with "CALCULATE (" and the KEEPFILTERS argument is
            // spaced. A single Undo restores the original line, so the whole format is one undo
            // step.
            const string dax = "calculate(sumx(Sales,Sales[Qty]),filter(Sales,Sales[Price]>1),keepfilters(Sales[Qty]>1))";
            var editor = Open(dax);
            Assert.True(editor.ExecuteCommand(1011));
            Assert.StartsWith("CALCULATE (", editor.Text);
            Assert.Contains("KEEPFILTERS (Sales[Qty] > 1)", editor.Text);
            editor.Undo();
            Assert.Equal(dax, editor.Text);

            // The parenthesis is unbalanced, so FormatDocument returns false and the text stays as
            // typed.
            editor.Text = "SUM(Sales[Qty]";
            Assert.False(editor.FormatDocument(false, false));
            Assert.Equal("SUM(Sales[Qty]", editor.Text);
        }

        [Fact]
        public void Comment_and_uncomment_the_selected_lines()
        {
            // Each selected line gets // at its start with no space, and uncommenting removes
            // exactly that.
            var editor = Open("[Total]\n+ 1");
            editor.SelectAll();
            editor.CommentSelection();
            Assert.Equal("//[Total]\n//+ 1", editor.Text);
            editor.SelectAll();
            editor.UncommentSelection();
            Assert.Equal("[Total]\n+ 1", editor.Text);
        }

        [Fact]
        public void Rename_a_variable_edits_every_use_at_once()
        {
            // Caret position 4 is on the declared x. The command selects all three uses, typing y
            // edits them together, and Escape restores the old name.
            var editor = Open("VAR x = 1 RETURN x + x");
            editor.At(4);
            Assert.True(editor.ExecuteCommand(1002));
            Assert.Equal(3, editor.Selections.Count);
            editor.Type("y");
            Assert.Equal("VAR y = 1 RETURN y + y", editor.Text);
            editor.Press(Keys.Escape);
            Assert.Equal("VAR x = 1 RETURN x + x", editor.Text);
        }

        [Fact]
        public void Define_a_measure_reference_as_a_query_measure()
        {
            // Position 13 is inside [Total]. The comparison turns platform line breaks into CRLF,
            // so it holds whatever Environment.NewLine is.
            var editor = Open("EVALUATE { [Total] }", DaxEditMode.Query);
            editor.At(13);
            Assert.True(editor.ExecuteCommand(1006));
            Assert.StartsWith("DEFINE\r\nMEASURE Sales[Total] = ", editor.Text.Replace(System.Environment.NewLine, "\r\n"));
            Assert.EndsWith("EVALUATE { [Total] }", editor.Text);
        }

        [Fact]
        public void Inline_a_measure_reference_through_the_editor()
        {
            // Position 12 is inside [Total]. The reference is replaced by Total's expression
            // wrapped in its own CALCULATE.
            var editor = Open("CALCULATE([Total])");
            editor.At(12);
            Assert.True(editor.ExecuteCommand(1005));
            // the measure is evaluated in the filter context its reference made (context transition)
            Assert.Equal("CALCULATE(CALCULATE(SUMX(Sales, Sales[Qty] * Sales[Price])))", editor.Text);
        }

        [Fact]
        public void Collapse_and_expand_all_folds()
        {
            var editor = Open("SUMX(\n  Sales,\n  1\n)");
            Assert.True(editor.ExecuteCommand(1014));
            Assert.False(editor.Lines[0].Expanded);
            Assert.False(editor.Lines[1].Visible);
            Assert.True(editor.ExecuteCommand(1015));
            Assert.True(editor.Lines[0].Expanded);
            Assert.True(editor.Lines[1].Visible);
        }

        [Fact]
        public void Toggle_fold_collapses_and_expands_the_block_at_the_caret()
        {
            // The same command run twice at the header toggles the fold: the first run collapses
            // it and the second expands it.
            var editor = Open("SUMX(\n  Sales,\n  1\n)");
            editor.At(0);
            Assert.True(editor.ExecuteCommand(1019));
            Assert.False(editor.Lines[0].Expanded);
            Assert.False(editor.Lines[1].Visible);
            Assert.True(editor.ExecuteCommand(1019));
            Assert.True(editor.Lines[0].Expanded);
            Assert.True(editor.Lines[1].Visible);
        }
    }
}
