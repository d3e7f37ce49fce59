/*
 * Adapts a ScintillaNET Line to the ILine contract by forwarding its text, positions and
 * indentation. It also adds two scans over the line text: one finds the first non-whitespace
 * character, and one maps a visual column to a position using the control's tab width.
 */
using System;
using ScintillaNET;
using SydeLor.Contracts;

namespace SydeLor
{
    class LineWrapper : ILine
    {
        private readonly Line line;
        private readonly Scintilla scintilla;

        public LineWrapper(Line line, Scintilla scintilla)
        {
            this.scintilla = scintilla;
            this.line = line;
        }

        public string Text => line.Text;

        public int Position => line.Position;

        public int Indentation => line.Indentation;

        public int EndPosition => line.EndPosition;
        public int Index => line.Index;

        /// <summary>
        /// Skips tabs, spaces and NBSP, then returns the line start plus the offset of the first
        /// other character. A blank line or one that reaches a line break first yields the line
        /// start, so "  x" at position 100 gives 102.
        /// </summary>
        public int IndentationPosition
        {
            get
            {
                string text = line.Text;

                for (int i = 0; i < text.Length; i++)
                {
                    char ch = text[i];
                    // Space, tab, or other whitespace
                    if (ch == '\t' || ch == ' ' || ch == '\u00A0')
                    {
                        continue; // keep scanning
                    }
                    else if (ch == '\n' || ch == '\r')
                    {
                        // empty line → start at beginning
                        return line.Position;
                    }
                    else
                    {
                        // non-whitespace found at offset i
                        return line.Position + i;
                    }
                }

                // If the entire text was whitespace/empty
                return line.Position;
            }
        }

        /// <summary>
        /// Returns the position of the character whose end column first exceeds column, or -1 if
        /// the line is shorter: for "ab" and column 1 it returns Position + 1.
        /// </summary>
        public int FindColumn(int column)
        {
            int col = 0;
            string text = line.Text;
            for (int i = 0; i < text.Length; i++)
            {
                char ch = text[i];
                if (ch == '\t')
                    col += scintilla.TabWidth - (col % scintilla.TabWidth);
                else if (ch == '\u00A0')       // don’t count NBSP
                    col += 0;
                else
                    col++;
                if (col > column)
                    return i + Position;
            }
            return -1;
        }
    }


}
