// Stands in for the ScintillaNET enums and event arguments: the values the editor code uses, with
// Scintilla's own numbers where the code casts them (Command ids are SCI_* message ids).
using System;
using System.Drawing;

namespace ScintillaNET
{
    public enum Command
    {
        Null = 2172, Undo = 2176, Redo = 2011, SelectAll = 2013, Cut = 2177, Copy = 2178, Paste = 2179, Clear = 2180,
        LineDown = 2300, LineDownExtend = 2301, LineUp = 2302, LineUpExtend = 2303,
        CharLeft = 2304, CharLeftExtend = 2305, CharRight = 2306, CharRightExtend = 2307,
        WordLeft = 2308, WordLeftExtend = 2309, WordRight = 2310, WordRightExtend = 2311,
        Home = 2312, HomeExtend = 2313, LineEnd = 2314, LineEndExtend = 2315,
        DocumentStart = 2316, DocumentStartExtend = 2317, DocumentEnd = 2318, DocumentEndExtend = 2319,
        PageUp = 2320, PageUpExtend = 2321, PageDown = 2322, PageDownExtend = 2323,
        EditToggleOvertype = 2324, Cancel = 2325, DeleteBack = 2326, Tab = 2327, BackTab = 2328, NewLine = 2329,
        VcHome = 2331, VcHomeExtend = 2332, ZoomIn = 2333, ZoomOut = 2334, DelWordLeft = 2335, DelWordRight = 2336,
        LineCut = 2337, LineDelete = 2338, LineTranspose = 2339, LineScrollDown = 2342, LineScrollUp = 2343,
        HomeDisplay = 2345, LineEndDisplay = 2347,
        WordPartLeft = 2390, WordPartLeftExtend = 2391, WordPartRight = 2392, WordPartRightExtend = 2393,
        DelLineLeft = 2395, DelLineRight = 2396, ParaDown = 2413, ParaDownExtend = 2414, ParaUp = 2415, ParaUpExtend = 2416,
        LineDownRectExtend = 2426, LineUpRectExtend = 2427, CharLeftRectExtend = 2428, CharRightRectExtend = 2429,
        VcHomeRectExtend = 2431, LineEndRectExtend = 2432, PageUpRectExtend = 2433, PageDownRectExtend = 2434,
        LineCopy = 2455, SelectionDuplicate = 2469, MoveSelectedLinesUp = 2620, MoveSelectedLinesDown = 2621,
    }

    public enum IndicatorStyle
    {
        Plain = 0, Squiggle = 1, TT = 2, Diagonal = 3, Strike = 4, Hidden = 5, Box = 6, RoundBox = 7,
        StraightBox = 8, Dash = 9, Dots = 10, SquiggleLow = 11, DotBox = 12, FullBox = 16, TextFore = 17,
    }

    [Flags]
    public enum IndicatorFlags { None = 0, ValueFore = 1 }

    public enum FoldAction { Contract = 0, Expand = 1, Toggle = 2 }

    [Flags]
    public enum FoldLevelFlags { None = 0, White = 0x1000, Header = 0x2000 }

    [Flags]
    public enum UpdateChange { Content = 1, Selection = 2, VScroll = 4, HScroll = 8 }

    [Flags]
    public enum ModificationFlags { InsertText = 0x1, DeleteText = 0x2, User = 0x10, Undo = 0x20, Redo = 0x40 }

    public enum MultiPaste { Once = 0, Each = 1 }

    public class ModificationEventArgs : EventArgs
    {
        public ModificationEventArgs(ModificationFlags source, int position, string text, int linesAdded)
        {
            Source = source; Position = position; Text = text; LinesAdded = linesAdded;
        }
        public ModificationFlags Source { get; }
        public int Position { get; }
        public string Text { get; }
        public int LinesAdded { get; }
    }

    public class BeforeModificationEventArgs : EventArgs
    {
        public BeforeModificationEventArgs(ModificationFlags source, int position, string text)
        {
            Source = source; Position = position; Text = text;
        }
        public ModificationFlags Source { get; }
        public int Position { get; }
        public string Text { get; set; }
    }

    public class UpdateUIEventArgs : EventArgs
    {
        public UpdateUIEventArgs(UpdateChange change) { Change = change; }
        public UpdateChange Change { get; }
    }

    public class CharAddedEventArgs : EventArgs
    {
        public CharAddedEventArgs(int ch) { Char = ch; }
        public int Char { get; }
    }

    /// <summary>How one style (an index into Styles) draws text.</summary>
    public class Style
    {
        public const int Default = 32;
        public const int LineNumber = 33;
        public const int BraceLight = 34;
        public const int BraceBad = 35;
        public const int CallTip = 38;

        /// <summary>Style numbers of the C/C++/C# lexer.</summary>
        public static class Cpp
        {
            public const int Default = 0, Comment = 1, CommentLine = 2, CommentDoc = 3, Number = 4, Word = 5, String = 6,
                Character = 7, Preprocessor = 9, Operator = 10, Identifier = 11, StringEol = 12, Verbatim = 13,
                CommentLineDoc = 15, Word2 = 16, CommentDocKeyword = 17, CommentDocKeywordError = 18, UserLiteral = 25;
        }

        internal Style(int index) { Index = index; Reset(); }

        public int Index { get; }
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        /// <summary>
        /// Bold here means a Weight of 700 or more, while Scintilla's bold query reports any weight
        /// above 400, so a weight of 600 reads as bold there and not here.
        /// </summary>
        public bool Bold { get => Weight >= 700; set => Weight = value ? 700 : 400; }
        public int Weight { get; set; }
        public bool Italic { get; set; }
        public bool Underline { get; set; }
        public bool FillLine { get; set; }
        public string Font { get; set; }
        public float SizeF { get; set; }
        public int Size { get => (int)SizeF; set => SizeF = value; }

        internal void Reset()
        {
            BackColor = Color.White; ForeColor = Color.Black; Weight = 400; Italic = false; Underline = false;
            FillLine = false; Font = "Courier New"; SizeF = 10;
        }

        internal void CopyFrom(Style other)
        {
            BackColor = other.BackColor; ForeColor = other.ForeColor; Weight = other.Weight; Italic = other.Italic;
            Underline = other.Underline; FillLine = other.FillLine; Font = other.Font; SizeF = other.SizeF;
        }
    }

    /// <summary>How one marker number (fold margin symbols) is drawn.</summary>
    public class Marker
    {
        internal Marker(int index) { Index = index; }
        public int Index { get; }
        public Color BackColor { get; private set; } = Color.White;
        public Color ForeColor { get; private set; } = Color.Black;
        public void SetBackColor(Color color) => BackColor = color;
        public void SetForeColor(Color color) => ForeColor = color;
    }
}
