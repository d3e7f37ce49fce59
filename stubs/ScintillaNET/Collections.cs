// Stands in for ScintillaNET's Line, Selection and Indicator objects and their collections: thin
// views over the state the Scintilla control keeps.
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace ScintillaNET
{
    public class Line
    {
        private readonly Scintilla owner;

        internal Line(Scintilla owner, int index) { this.owner = owner; Index = index; }

        public int Index { get; }
        public int Position => owner.LineStart(Index);
        /// <summary>Position after the line's end-of-line characters.</summary>
        public int EndPosition => Index + 1 < owner.Lines.Count ? owner.LineStart(Index + 1) : owner.TextLength;
        public int Length => EndPosition - Position;
        /// <summary>The line's text, with its end-of-line characters.</summary>
        public string Text => owner.GetTextRange(Position, Length);
        /// <summary>
        /// Here this is the height of the control's Font, while ScintillaNET asks Scintilla for the
        /// text height, which depends on the styles in use.
        /// </summary>
        public int Height => owner.Font.Height;

        /// <summary>Width in columns of the leading blanks; setting it rewrites them with tabs or spaces.</summary>
        public int Indentation
        {
            get
            {
                int col = 0;
                foreach (char c in Text)
                {
                    if (c == ' ') col++;
                    else if (c == '\t') col += owner.TabWidth - col % owner.TabWidth;
                    else break;
                }
                return col;
            }
            set
            {
                if (value < 0) value = 0;
                var text = Text;
                int n = 0;
                while (n < text.Length && (text[n] == ' ' || text[n] == '\t')) n++;
                string blanks = owner.UseTabs
                    ? new string('\t', value / owner.TabWidth) + new string(' ', value % owner.TabWidth)
                    : new string(' ', value);
                if (text.Substring(0, n) != blanks)
                    owner.ReplaceRangeCore(Position, n, blanks, 0);
            }
        }

        public int FoldLevel
        {
            get => owner.GetFoldData(Index).Level & 0xFFF;
            set { var d = owner.GetFoldData(Index); d.Level = (d.Level & ~0xFFF) | (value & 0xFFF); }
        }

        public FoldLevelFlags FoldLevelFlags
        {
            get => (FoldLevelFlags)(owner.GetFoldData(Index).Level & 0xF000);
            set { var d = owner.GetFoldData(Index); d.Level = (d.Level & 0xFFF) | ((int)value & 0xF000); }
        }

        public bool Expanded => owner.GetFoldData(Index).Expanded;
        public bool Visible => owner.GetFoldData(Index).Visible;
        /// <summary>Text drawn after a contracted header; null when none was set.</summary>
        public string FoldDisplayText => owner.GetFoldData(Index).DisplayText;

        /// <summary>Sets or clears the text shown after this header while it is contracted.</summary>
        public void ToggleFoldShowText(string text)
        {
            var d = owner.GetFoldData(Index);
            // Only the shown text flips here, while ScintillaNET sends SCI_TOGGLEFOLDSHOWTEXT,
            // which also switches the header between expanded and contracted and sets the text
            // each time.
            d.DisplayText = d.DisplayText == null ? text : null;
        }

        /// <summary>Contracts, expands or toggles this header and shows or hides the lines under it.</summary>
        public void FoldChildren(FoldAction action) => owner.FoldLine(Index, action);
    }

    public class LineCollection : IEnumerable<Line>
    {
        private readonly Scintilla owner;
        internal LineCollection(Scintilla owner) { this.owner = owner; }
        public int Count => owner.LineCount;
        public Line this[int index] => new Line(owner, System.Math.Max(0, System.Math.Min(index, Count - 1)));
        public IEnumerator<Line> GetEnumerator() { for (int i = 0; i < Count; i++) yield return new Line(owner, i); }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Selection
    {
        private readonly Scintilla owner;
        internal Selection(Scintilla owner, int index) { this.owner = owner; Index = index; }
        public int Index { get; }
        public int Caret { get => owner.SelectionList[Index].Caret; set => owner.SetSelectionAt(Index, value, Anchor); }
        public int Anchor { get => owner.SelectionList[Index].Anchor; set => owner.SetSelectionAt(Index, Caret, value); }
        public int Start => System.Math.Min(Caret, Anchor);
        public int End => System.Math.Max(Caret, Anchor);
    }

    public class SelectionCollection : IEnumerable<Selection>
    {
        private readonly Scintilla owner;
        internal SelectionCollection(Scintilla owner) { this.owner = owner; }
        public int Count => owner.SelectionList.Count;
        public Selection this[int index] => new Selection(owner, index);
        /// <summary>True when no selection spans any text.</summary>
        public bool IsEmpty => owner.SelectionList.All(s => s.Caret == s.Anchor);
        public IEnumerator<Selection> GetEnumerator() { for (int i = 0; i < Count; i++) yield return new Selection(owner, i); }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>One indicator number: how it draws and the ranges of text it covers.</summary>
    public class Indicator
    {
        internal readonly List<int[]> Ranges = new List<int[]>();

        internal Indicator(int index) { Index = index; }

        public int Index { get; }
        /// <summary>
        /// Every indicator starts as Plain and green here, while Scintilla presets indicator 0 as a
        /// green squiggle, 1 as blue TT and 2 as red plain.
        /// </summary>
        public IndicatorStyle Style { get; set; }
        public IndicatorStyle HoverStyle { get; set; }
        public Color ForeColor { get; set; } = Color.Green;
        public Color HoverForeColor { get; set; } = Color.Green;
        public int Alpha { get; set; } = 30;
        public int OutlineAlpha { get; set; } = 50;
        public bool Under { get; set; }
        public IndicatorFlags Flags { get; set; }
        public int StrokeWidth { get; set; } = 100;

        /// <summary>1 where the indicator covers the position, else 0.</summary>
        public int ValueAt(int position) => Ranges.Any(r => r[0] <= position && position < r[1]) ? 1 : 0;

        internal void Fill(int start, int end)
        {
            Clear(start, end);
            Ranges.Add(new[] { start, end });
            Ranges.Sort((a, b) => a[0].CompareTo(b[0]));
            for (int i = Ranges.Count - 1; i > 0; i--)
            {
                if (Ranges[i - 1][1] >= Ranges[i][0])
                {
                    Ranges[i - 1][1] = System.Math.Max(Ranges[i - 1][1], Ranges[i][1]);
                    Ranges.RemoveAt(i);
                }
            }
        }

        internal void Clear(int start, int end)
        {
            var kept = new List<int[]>();
            foreach (var r in Ranges)
            {
                if (r[1] <= start || r[0] >= end) { kept.Add(r); continue; }
                if (r[0] < start) kept.Add(new[] { r[0], start });
                if (r[1] > end) kept.Add(new[] { end, r[1] });
            }
            Ranges.Clear();
            Ranges.AddRange(kept);
        }

        /// <summary>Moves the ranges over an edit: removed text shrinks them, inserted text after them shifts them.</summary>
        internal void Adjust(int position, int removed, int inserted)
        {
            if (removed > 0)
            {
                int end = position + removed;
                foreach (var r in Ranges)
                    for (int k = 0; k < 2; k++)
                        r[k] = r[k] <= position ? r[k] : r[k] >= end ? r[k] - removed : position;
            }
            if (inserted > 0)
            {
                foreach (var r in Ranges)
                {
                    if (r[0] >= position) r[0] += inserted;
                    if (r[1] > position) r[1] += inserted;
                }
            }
            Ranges.RemoveAll(r => r[1] <= r[0]);
        }
    }

    public class IndicatorCollection : IEnumerable<Indicator>
    {
        private readonly Indicator[] items = Enumerable.Range(0, 40).Select(i => new Indicator(i)).ToArray();
        /// <summary>
        /// An index outside 0 to 39 throws here, while ScintillaNET clamps indexes into range in
        /// its indicator, style and marker collections.
        /// </summary>
        public Indicator this[int index] => items[index];
        public int Count => items.Length;
        public IEnumerator<Indicator> GetEnumerator() => ((IEnumerable<Indicator>)items).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class StyleCollection
    {
        internal readonly Style[] Items = Enumerable.Range(0, 256).Select(i => new Style(i)).ToArray();
        public Style this[int index] => Items[index];
        public int Count => Items.Length;
    }

    public class MarkerCollection
    {
        private readonly Marker[] items = Enumerable.Range(0, 32).Select(i => new Marker(i)).ToArray();
        public Marker this[int index] => items[index];
        public int Count => items.Length;
    }
}
