/*
 * Tests the DAX code actions by parsing a query against a small in-memory Sales model, asking the
 * controller for the actions at a caret offset, and applying the action chosen by name to the
 * query text. Each test in the first class compares the rewritten text with the expected DAX, and
 * the last one also checks that an action is left out when its predicate mixes two columns. The
 * second class reaches the same kind of action through the query editor's command and its popup
 * menu, then takes it back and forth with the edit service's undo and redo.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Dax.Analyzer.Ast;
using Microsoft.AnalysisServices.Tabular;
using WelriTia.UI.CodeActions;
using Xunit;

namespace garvotix.Tests;

/// <summary>
/// The DAX code actions: the controller asks its providers which fixes apply to the nodes at the
/// caret, and a fix rewrites that node's text in the code.
/// </summary>
public class CodeActionTests
{
    /// <summary>
    /// Builds a new model on each call with one table, Sales, that holds a numeric Amount column
    /// and a text Color column. That is enough for the parser to bind every column reference in
    /// these queries.
    /// </summary>
    private static Model SalesModel()
    {
        var model = new Model();
        var sales = new Table { Name = "Sales" };
        sales.Columns.Add(new DataColumn { Name = "Amount", DataType = DataType.Double });
        sales.Columns.Add(new DataColumn { Name = "Color", DataType = DataType.String });
        model.Tables.Add(sales);
        return model;
    }

    /// <summary>
    /// Parses the query against the Sales model and uses the offset of the first occurrence of the
    /// at text as the caret. For example, "IF" in "IF(SUM(…" gives offset 0. Single throws when no
    /// action, or more than one, carries that name, so the test fails if the action is not offered
    /// at that caret.
    /// </summary>
    private static string Apply(string dax, string at, string actionName)
    {
        var root = AstHelper.Parse(SalesModel(), dax).SemanticTree;
        var actions = new CodeActionsController().GetCodeActions(root, dax.IndexOf(at));
        return actions.Single(a => a.Name == actionName).Apply(dax);
    }

    [Fact]
    public void Invert_if_flips_the_comparison_and_swaps_the_branches()
    {
        // The > becomes <= and the two result strings trade places, so every amount still gets the
        // same result as before.
        Assert.Equal("IF(SUM(Sales[Amount]) <= 10, \"low\", \"high\")",
            Apply("IF(SUM(Sales[Amount]) > 10, \"high\", \"low\")", "IF", "CodeActionInvertIf"));
    }

    [Fact]
    public void Scalar_predicate_of_calculate_becomes_a_filter_over_all_of_its_column()
    {
        // The caret sits on the = of the bare predicate, and the predicate is wrapped in FILTER
        // over ALL of the one column it names.
        Assert.Equal("CALCULATE(SUM(Sales[Amount]), FILTER(ALL(Sales[Color]), Sales[Color] = \"Red\"))",
            Apply("CALCULATE(SUM(Sales[Amount]), Sales[Color] = \"Red\")", "=", "CodeActionRewriteUsingFilter"));
    }

    [Fact]
    public void Negated_scalar_predicate_keeps_its_negation_inside_the_filter()
    {
        // For the NOT form, the expected filter table is VALUES of the column rather than ALL, and
        // the NOT stays around the comparison inside FILTER.
        Assert.Equal("CALCULATE(SUM(Sales[Amount]), FILTER(VALUES(Sales[Color]), NOT(Sales[Color] = \"Red\")))",
            Apply("CALCULATE(SUM(Sales[Amount]), NOT(Sales[Color] = \"Red\"))", "NOT", "CodeActionRewriteUsingFilter"));
    }

    [Fact]
    public void Blank_true_branch_is_removed_by_negating_the_whole_condition()
    {
        // Once the BLANK() true branch is dropped, 1 becomes the result when the condition holds,
        // so the whole condition is negated. The parentheses keep both sides of the || inside the
        // NOT.
        Assert.Equal("IF(NOT (SUM(Sales[Amount]) > 10 || SUM(Sales[Amount]) < 0), 1)",
            Apply("IF(SUM(Sales[Amount]) > 10 || SUM(Sales[Amount]) < 0, BLANK(), 1)", "IF", "CodeActionRemoveUnnecessaryBlank"));
    }

    [Fact]
    public void Year_to_date_total_becomes_calculate_over_its_dates()
    {
        // TOTALYTD(expression, dates) is expected as CALCULATE(expression, DATESYTD(dates)), with
        // the second argument moved as it is into DATESYTD.
        Assert.Equal("CALCULATE(SUM(Sales[Amount]), DATESYTD(Sales[Amount]))",
            Apply("TOTALYTD(SUM(Sales[Amount]), Sales[Amount])", "TOTALYTD", "CodeActionRewriteTotalXtd"));
    }

    [Fact]
    public void Equality_tests_of_one_column_become_an_in_list_but_other_columns_do_not()
    {
        Assert.Equal("CALCULATE(SUM(Sales[Amount]), Sales[Color] IN { \"Red\", \"Blue\" })",
            Apply("CALCULATE(SUM(Sales[Amount]), Sales[Color] = \"Red\" || Sales[Color] = \"Blue\")", "||", "CodeActionSimplifyUsingIn"));

        // Here the || joins a test on Color with a test on Amount, and no single IN list can hold
        // both, so the action must be missing from the offered list.
        var dax = "CALCULATE(SUM(Sales[Amount]), Sales[Color] = \"Red\" || Sales[Amount] = 1)";
        var actions = new CodeActionsController().GetCodeActions(AstHelper.Parse(SalesModel(), dax).SemanticTree, dax.IndexOf("||"));
        Assert.DoesNotContain(actions, a => a.Name == "CodeActionSimplifyUsingIn");
    }
}

/// <summary>
/// A code action offered in the DAX query editor (the main window's Show code actions command):
/// the chosen one rewrites the query as one edit, which the editor's undo takes back.
/// </summary>
[Collection(ProgramServices.Name)]
public class CodeActionEditorTests
{
    [Fact]
    public void Code_action_chosen_in_the_query_editor_applies_and_is_undone_and_redone()
    {
        using var window = new DaxQueryTests.QueryWindow();
        const string dax = "EVALUATE ROW(\"x\", IF(SUM(Sales[Amount]) > 10, \"high\", \"low\"))";
        var query = window.NewQuery(dax);
        var editor = query.DaxEditor.daxscilla;
        // An empty selection at the offset of IF puts the caret on the IF call, the node the
        // controller is asked about.
        editor.SetSelection(dax.IndexOf("IF"), dax.IndexOf("IF"));
        Assert.True(window.Click("ShowCodeActions"));

        // Mono keeps the open tool strips in ToolStripManager's list.
        var strips = (System.Collections.IList)typeof(ToolStripManager).GetField("toolstrips", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        // Takes the last visible context menu as the code-action popup. The list holds weak
        // references, so entries already collected have a null Target and are dropped by OfType.
        var menu = strips.Cast<WeakReference>().Select(r => r.Target).OfType<ContextMenuStrip>().Last(m => m.Visible);
        // Only one action applies at this caret, and the menu item's text is the action's name.
        Assert.Equal("CodeActionInvertIf", Assert.Single(menu.Items.Cast<ToolStripItem>()).Text);
        menu.Items[0].PerformClick();
        menu.Close();
        const string inverted = "EVALUATE ROW(\"x\", IF(SUM(Sales[Amount]) <= 10, \"low\", \"high\"))";
        Assert.Equal(inverted, query.Content);

        // Undo and Redo are called on the concrete EditService, so the resolved interface is cast
        // to it. A single Undo bringing back the original text shows that the rewrite went in as
        // one edit.
        var edit = (WelriTia.UI.Services.EditService)WelriTia.Program.DI<WelriTia.UI.Services.IEditService>();
        edit.Undo(editor);
        Assert.Equal(dax, query.Content);
        edit.Redo(editor);
        Assert.Equal(inverted, query.Content);
    }
}
