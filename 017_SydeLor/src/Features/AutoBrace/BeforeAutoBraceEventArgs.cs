/*
 * Carries the enclosing pair's definition, the caret position and the text after the caret to
 * BeforeAutoBrace handlers; Cancel starts true whenever that text is not blank.
 */
using SydeLor.Designer;
using System.ComponentModel;

namespace SydeLor.Features.AutoBrace
{
    public class BeforeAutoBraceEventArgs : CancelEventArgs
    {
        public AutoBraceCharConfiguration? Brace { get; }
        public int Position { get; }
        public string RestOfLine { get; }

        internal BeforeAutoBraceEventArgs(AutoBraceCharConfiguration? brace, int position, string restOfLine)
        {
            Brace = brace;
            Position = position;
            RestOfLine = restOfLine;
            Cancel = !string.IsNullOrWhiteSpace(RestOfLine);
        }
    }
}
