/*
 * Prepares a DaxEditor to show DAX Optimizer results using Scintilla indicators 10 to 30.
 * ConfigureIndicators styles indicators 10–29 as translucent boxes, each with one colour from
 * LightHighlightColors. It styles indicator 30 as a hover-only underline for iterators.
 * SetObjectAnalysis loads the expression, clears all 21 indicators, then fills the issue ranges
 * and the function-node ranges. GetColorForIssue returns the colour an issue receives in the
 * editor. ConfigureIndicators must run first for the highlights to take these styles.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ScintillaNET;
using WelriTia.Shared.Services;
using WelriTia.Shared.Services.DaxOptimizer;
using WelriTia.UI.Controls;
using Dax.Metadata;
using Dax.Optimizer.Contracts;
using Dax.Optimizer.Contracts.Syntax;
using static SydeLor.Colors;

namespace WelriTia.UI.Views.DaxOptimizer;

/// <summary>
/// Helper methods for configuring a <see cref="DaxEditor"/> for viewing DAX Optimizer results.
/// </summary>
internal static class DaxOptimizerEditorHelper
{
    private const int FirstColorIndex = 10;
    /// <summary>
    /// LastColorIndex itself is the iterator indicator; the issue colours use the 20 indexes below
    /// it.
    /// </summary>
    private const int LastColorIndex = 30; // The range of color indexes used for highlighting DAX issues
    /// <summary>
    /// Twenty entries, one per indicator 10–29: entry k belongs to indicator k + 10.
    /// </summary>
    private static readonly Color[] LightHighlightColors = new[]
    {
        Rgb(16774337), Rgb(16637109), Rgb(10223544), Rgb(15195135), Rgb(13369329),
        Rgb(16770508), Rgb(10340346), Rgb(10937599), Rgb(15195066), Rgb(14417913),
        Rgb(13158655), Rgb(16040664), Rgb(10223544), Rgb(16770482), Rgb(11723519),
        Rgb(16757426), Rgb(14856959), Rgb(11730917), Rgb(16769714), Rgb(15132390)
    };

    /// <summary>
    /// Configure the indicators (color styles used for highlighting issues and iterators).
    /// </summary>
    public static void ConfigureIndicators(DaxEditor daxEditor, bool isDarkSkin)
    {
        // The exclusive bound leaves indicator 30 for the iterator style below.
        for (var i = FirstColorIndex; i < LastColorIndex; i++)
        {
            var color = daxEditor.scintilla.Indicators[i];
            color.Style = IndicatorStyle.StraightBox;
            color.Under = true;
            // Drawn under the text with partial alpha so the characters stay readable.
            color.Alpha = 180;
            color.OutlineAlpha = 255;
            color.Flags = IndicatorFlags.None;
            color.ForeColor = LightHighlightColors[i - FirstColorIndex];
        }

        var iteratorColor = daxEditor.scintilla.Indicators[LastColorIndex];
        // Hidden style with a Plain hover style means function names are underlined only while the
        // mouse is over them.
        iteratorColor.Style = IndicatorStyle.Hidden;
        iteratorColor.HoverStyle = IndicatorStyle.Plain;
        iteratorColor.Under = false;
        iteratorColor.Alpha = 255;
        iteratorColor.OutlineAlpha = 255;
        iteratorColor.Flags = IndicatorFlags.None;
        iteratorColor.ForeColor = daxEditor.scintilla.Styles[Style.Default].ForeColor;
    }

    /// <summary>
    /// Sets the DAX expression and applies indicator highlighting for issues and iterators.
    /// </summary>
    public static void SetObjectAnalysis(DaxEditor daxEditor, Model model, ObjectAnalysis objectAnalysis, IList<MeasureIssue> measureIssues, (int start, int length)? preselectRange = null)
    {
        // Get existing measure expression, if available:
        string existingExpression = null;
        // Searches every table's measures by name with EqualsI; the first match wins.
        var measure = model.Tables.SelectMany(t => t.Measures).FirstOrDefault(m => m.MeasureName.Name.EqualsI(objectAnalysis.ObjectName));
        if (measure != null)
        {
            existingExpression = objectAnalysis.ObjectType switch
            {
                ObjectType.KpiStatusExpression => measure.KpiStatusExpression?.Expression,
                ObjectType.KpiTargetExpression => measure.KpiTargetExpression?.Expression,
                ObjectType.KpiTrendExpression => measure.KpiTrendExpression?.Expression,
                _ => measure.MeasureExpression.Expression
            };
        }

        // Falls back to the analysed DAX when no measure matches or the chosen KPI expression is
        // null.
        daxEditor.Text = existingExpression ?? objectAnalysis.Dax;

        // The inclusive bound also clears indicator 30, so old iterator marks are removed together
        // with old issue marks.
        for (var i = FirstColorIndex; i <= LastColorIndex; i++)
        {
            daxEditor.scintilla.IndicatorCurrent = i;
            daxEditor.scintilla.IndicatorClearRange(0, daxEditor.scintilla.TextLength);
        }

        foreach (var issue in measureIssues)
        {
            // Issue indexes wrap over the 20 colours: index 23 gives 23 % 20 = 3, so indicator 13
            // and colour entry 3.
            daxEditor.scintilla.IndicatorCurrent = (issue.Index % 20) + FirstColorIndex;
            // From and To are both inclusive, so From 5 and To 9 mark 5 characters.
            daxEditor.scintilla.IndicatorFillRange(issue.From, issue.To - issue.From + 1);
        }

        daxEditor.scintilla.IndicatorCurrent = LastColorIndex;

        // Every function node in the syntax tree, visited breadth first, gets indicator 30; nodes
        // lacking either position are skipped.
        foreach (var syntaxNode in objectAnalysis.SyntaxTree.Bfs().Where(n => n.Type == SyntaxNodeType.FunctionNode))
        {
            if (syntaxNode.FromChar.HasValue && syntaxNode.ToChar.HasValue)
                daxEditor.scintilla.IndicatorFillRange(syntaxNode.FromChar.Value, syntaxNode.ToChar.Value - syntaxNode.FromChar.Value + 1);
        }

        if (preselectRange.HasValue)
        {
            // The caret goes to the range end and the anchor to its start, e.g. start 40 and
            // length 6 give caret 46 and anchor 40; ScrollCaret then brings the end into view.
            daxEditor.scintilla.SetSelection(preselectRange.Value.start + preselectRange.Value.length, preselectRange.Value.start);
            daxEditor.scintilla.ScrollCaret();
        }
    }

    /// <summary>
    /// Uses the same modulo as SetObjectAnalysis, so the colour matches the issue's box in the
    /// editor.
    /// </summary>
    public static Color GetColorForIssue(MeasureIssue issue) => LightHighlightColors[issue.Index % 20];
}
