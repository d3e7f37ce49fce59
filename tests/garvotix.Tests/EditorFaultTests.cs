using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using WelriTia.UI.Controls;
using WelriTia.UI.Views;
using Xunit;

namespace garvotix.Tests;

/// <summary>
/// Everyday input in the code editors of the main window: a new C# script, a DAX query typed key by
/// key, and Edit's undo and redo of a code action.
/// </summary>
[Collection(ProgramServices.Name)]
public class EditorFaultTests
{
    /// <summary>Types <paramref name="text"/> into the editor key by key, as the keyboard does.</summary>
    private static void Type(Control editor, string text)
    {
        var press = typeof(Control).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic);
        foreach (var c in text)
        {
            press.Invoke(editor, [new KeyPressEventArgs(c)]);
            CommandsTests.Window.Pump();
        }
    }

    [Fact]
    public void New_csharp_script_refreshes_the_commands_and_offers_calltips_once_typed_into()
    {
        using var window = new CommandsTests.Window();
        Assert.True(window.Click("FileNewCSharpScript"));
        var script = Assert.IsType<CsharpScriptView>(window.Views.CurrentDocument);
        Assert.False(window.Click("EditShowCalltip"));

        Type(((CSharpEditor)script.Editor).scintilla, "Output(");
        Assert.True(window.Click("EditShowCalltip"));
    }

    [Fact]
    public void Row_query_typed_key_by_key_shows_the_calltip_of_the_argument_typed()
    {
        using var window = new DaxQueryTests.QueryWindow();
        var editor = window.NewQuery("").DaxEditor.daxscilla;
        Type(editor, "EVALUATE ROW(\"Total\", ");
        var calltip = editor.GetParameterCalltipInfo();
        Assert.Equal(("ROW", "Expression"), (calltip.Function.Name, calltip.Parameter.Name));

        Type(editor, "SUMX(Voy");
        Assert.Contains("Voy", editor.Text);
    }

    [Fact]
    public void Index_query_typed_key_by_key_shows_the_calltip_of_each_argument_group()
    {
        using var window = new DaxQueryTests.QueryWindow();
        var editor = window.NewQuery("").DaxEditor.daxscilla;
        Type(editor, "EVALUATE INDEX(1, ");
        // the second argument is the relation, or the order-by when the relation is left out
        var calltip = editor.GetParameterCalltipInfo();
        Assert.Equal("INDEX", calltip.Function.Name);
        Assert.Equal(["Relation", "OrderBy"], calltip.SyntaxAlternatives.Select(a => a.Parameter.Name));
    }

    [Fact]
    public void Edit_undo_and_redo_take_back_and_reapply_a_code_action()
    {
        using var window = new DaxQueryTests.QueryWindow();
        const string dax = "EVALUATE ROW(\"x\", IF(SUM(Sales[Amount]) > 10, \"high\", \"low\"))";
        var query = window.NewQuery(dax);
        query.DaxEditor.daxscilla.SetSelection(dax.IndexOf("IF"), dax.IndexOf("IF"));
        Assert.True(window.Click("ShowCodeActions"));
        // Mono keeps the open tool strips in ToolStripManager's list.
        var strips = (System.Collections.IList)typeof(ToolStripManager).GetField("toolstrips", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        var menu = strips.Cast<WeakReference>().Select(r => r.Target).OfType<ContextMenuStrip>().Last(m => m.Visible);
        menu.Items[0].PerformClick();
        menu.Close();
        const string inverted = "EVALUATE ROW(\"x\", IF(SUM(Sales[Amount]) <= 10, \"low\", \"high\"))";
        Assert.Equal(inverted, query.Content);
        // the edit itself refreshes the edit commands and the status bar's line/column (no command ran since)
        Assert.True(window.Item("EditUndo").Enabled);
        Assert.Equal(string.Format(WelriTia.UI.Resources.Strings.StatusEditorMessage, query.Editor.CurrentLine, query.Editor.CurrentColumn,
            WelriTia.UI.Resources.Strings.StatusEditorInsert), window.Main.StatusEditor);

        Assert.True(window.Click("EditUndo"));
        Assert.Equal(dax, query.Content);
        Assert.True(window.Click("EditRedo"));
        Assert.Equal(inverted, query.Content);
    }
}
