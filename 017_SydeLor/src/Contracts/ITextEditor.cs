using System;
using SydeLor.Configuration;

namespace SydeLor.Contracts;

/// <summary>
/// Bit values so changes may be combined.
/// </summary>
public enum UpdateChange
{
    Content = 1,
    Selection = 2,
    VScroll = 4,
    HScroll = 8,
}


/// <summary>
/// Generic text editor logic intended to work with either a Scintilla control, or some other Monolibrary wrapper for the Scintilla control.
/// </summary>
public interface ITextEditor  
{
    /// <summary>
    /// Caret position as a character offset.
    /// </summary>
    int Position { get; set; }

    /// <summary>
    /// Sets the position for the start of a selection (typically from GotoPos from the user). 
    /// </summary>
    /// <param name="anchor">Position where the selection should be anchored.</param>
    void SetSelection(int caret, int anchor); 

    /// <summary>
    /// For anchor selection one makes with selection start.
    /// </summary>
    int SelectionStart { get;  }

    /// <summary>
    /// For anchor selection one makes with selection end, or for the non-anchored side of a selection.
    /// </summary>
    int SelectionEnd { get; } 

    /// <summary>
    /// Intended as a substitute for ,GTK's TextBuffer.CharCount, or Scintilla's TextLength
    /// </summary>
    int TextLength { get; }

    /// <summary>
    /// Gets the text at a given character range.
    /// </summary>
    /// <param name="from">The character index for the start of the range.</param>
    /// <param name="length">The number of characters in the range.</param>
    /// <returns>The text in the range specified.</returns>
    string GetTextRange(int from, int length);

    /// <summary>
    /// Character at a document offset.
    /// </summary>
    char GetCharAt(int position);

    /// <summary>
    /// Replaces the text in a character range with an alternative string.
    /// </summary>
    /// <param name="startPosition">The start character index for the range.</param>
    /// <param name="endPosition">The end character index for the range.</param>
    /// <param name="newText">The new text to replace the originally selected text.</param>
    /// <param name="moveCursor">True to move the cursor to the end of the replaced text the insertion, otherwise false to move Caret to the start of the replaced text.</param>
    void ReplaceRange(int startPosition, int endPosition, string newText, bool moveCursor=true);

    /// <summary>
    /// Returns information describing the line at <paramref name="lineIndex"/>
    /// </summary>
    /// <param name="lineIndex"></param>
    /// <returns></returns>
    ILine GetLine(int lineIndex);

    /// <summary>
    /// Returns the 0-based line index that contains the offset.
    /// </summary>
    int LineFromPosition(int position);

    int LineCount { get; }

    string Text { get; }

    /// <summary>
    /// Edits between Begin and End undo as one step.
    /// </summary>
    void BeginUndoAction();
    void EndUndoAction();

    /// <summary>
    /// Get or sed the tab size or an indentation size.
    /// </summary>
    int TabWidth { get; set; }


    /// <summary>
    /// Each display property raises its changed event when altered.
    /// </summary>
    bool WordWrap { get; set; }
    event EventHandler WordWrapChanged;

    WordWrapIndicators WordWrapIndicators { get; set; }
    event EventHandler WordWrapIndicatorsChanged;
}
