/*
 * Attaches DAX-aware handlers to an editor's AutoBraceManager events, using the editor's token
 * list to decide when auto bracing or selection wrapping should be suppressed.
 * BeforeSelectionWrapEventArgs carries the brace being applied and lets handlers cancel the wrap
 * or ask for spaces. Both handlers recover the editor from the sender, so they rely on the sender
 * being an AutoBraceManager whose Editor is an ISynchronizableDaxEditor.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using Dax.Analyzer.Parser;
using SydeLor.Configuration;
using SydeLor.Contracts;
using SydeLor.Designer;

namespace SydeLor.Features.AutoBrace;

public class BeforeSelectionWrapEventArgs : CancelEventArgs
{
    public AutoBraceCharConfiguration Brace { get; }

    public bool AddSpaces { get; set; }

    internal BeforeSelectionWrapEventArgs(AutoBraceCharConfiguration brace)
    {
        Brace = brace;
    }
}

/// <summary>
/// Adds DAX specific auto brace logic
/// </summary>
[Localizable(false)] // suppresses a style warning.

public static class DaxscillaAutobraceExtension
{
    /// <summary>
    /// Subscribes without removing earlier handlers, so calling it twice on one editor attaches
    /// each handler twice; an editor with no manager is left untouched.
    /// </summary>
    public static void HookupDaxSpecificAutoBraceLogic(this ISynchronizableDaxEditor editor)
    {
        if (editor.AutoBraceManager != null)
        {
            editor.AutoBraceManager.BeforeAutoBrace += AutoBraceManager_BeforeAutoBrace;
            editor.AutoBraceManager.BeforeSelectionWrap += AutoBraceManager_BeforeSelectionWrap;
        }
    }

    private static void AutoBraceManager_BeforeSelectionWrap(object sender, BeforeSelectionWrapEventArgs e)
    {
        var editor = (sender as AutoBraceManager)?.Editor as ISynchronizableDaxEditor;
        Debug.Assert(editor != null);
        // Cancels when either end of the selection falls strictly inside a channel-0 token. For
        // example, a token spanning 10 to 14 cancels for positions 11 through 14 but not for 10;
        // tokens on other channels never cancel.
        e.Cancel =
            IsInsideNonWsToken(
                editor.Tokens.GetTokenAtPos(editor.SelectionStart), editor.SelectionStart) ||
            IsInsideNonWsToken(editor.Tokens.GetTokenAtPos(editor.SelectionEnd), editor.SelectionEnd);
        // Spaces are requested only for '(' and only when the formatting options ask for
        // parenthesis spacing.
        e.AddSpaces = e.Brace.StartChar == '(' && editor.DaxFormattingOptions.ParenthesisSpacing;
    }

    private static bool IsInsideNonWsToken(Antlr4.Runtime.IToken token, int position)
    {
        return token.Channel == 0 && position > token.StartIndex && position <= token.StopIndex;
    }

    private static void AutoBraceManager_BeforeAutoBrace(object sender, BeforeAutoBraceEventArgs e)
    {
        var editor = (sender as AutoBraceManager)?.Editor as ISynchronizableDaxEditor;
        Debug.Assert(editor != null);

        // Inspects the token just before the insertion point.
        var indx = editor.Tokens.GetTokenIndexAtPos(e.Position - 1, true);

        if (editor.Tokens[indx].IsComment())
        {
            // No auto-brace inside a comment.
            e.Cancel = true;
            return;
        }

        // A comma, close bracket or similar to the right of the caret allows the auto brace.
        var restOfLine = e.RestOfLine.TrimStart();
        // Only ever clears Cancel here, so when the next non-blank character is anything else, or
        // the rest of the line is blank, the manager's incoming decision stands.
        if (restOfLine.Length > 0 && ",.;-/[)}".IndexOf(restOfLine[0]) >= 0)
        {
            e.Cancel = false;
        }
    }
}
