/*
 * Section headings of the basic property form. Each header draws itself entirely from the form's
 * fonts, colours and look and feel, so it follows the form's skin and scaling. Every toggle,
 * whether from the mouse or the keyboard, goes through PerformToggle: it flips Expanded and then
 * raises Toggled for the form to handle. A click on the note mark is the one exception, and it
 * opens a popup through the form instead of toggling.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WelriTia.Shared.ModelDiff;
using WelriTia.UI.Controls.ModelDiff;
using WelriTia.UI.ViewModels;

namespace WelriTia.UI.Views;

internal partial class BasicPropertyForm
{
    /// <summary>
    /// The heading of one section of the basic form: a chevron and the section's caption in the header
    /// font. A click, Space or Enter toggles the section; the section's note, when it has one, opens
    /// from the info mark at the right as a popup. A changed section is marked with the change colour.
    /// </summary>
    private sealed class SectionHeader : Control
    {
        private const string NoteMark = "\u24D8";
        private readonly BasicPropertyForm form;
        private bool expanded = true;
        private bool changed;

        public SectionHeader(BasicPropertyForm form, string text)
        {
            this.form = form;
            Text = text;
            // UserPaint with AllPaintingInWmPaint makes OnPaint draw everything, background
            // included. Selectable with TabStop lets the header take focus, so Space and Enter
            // reach OnKeyDown. ResizeRedraw is needed because the note mark's position depends on
            // Width.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer |
                     ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            TabStop = true;
            Cursor = Cursors.Hand;
            AccessibleRole = AccessibleRole.PushButton;
            AccessibleName = text;
        }

        public event EventHandler Toggled;

        public bool Expanded
        {
            get => expanded;
            // The setter repaints even when the value is unchanged, and it keeps the accessible
            // description in step with the chevron.
            set { expanded = value; AccessibleDescription = value ? "Expanded" : "Collapsed"; Invalidate(); }
        }

        public bool Changed
        {
            get => changed;
            // A repaint happens only on a real change.
            set { if (changed == value) return; changed = value; Invalidate(); }
        }

        public BasicNote Note { get; set; }

        /// <summary>
        /// The height is the header font's height plus Pad above and below; with a header font of
        /// height 20 and a form font of height 15, it is 20 + 2 × 3 = 26.
        /// </summary>
        public int PreferredHeight => form.headerFont.Height + 2 * Pad;

        /// <summary>
        /// Pad is a fifth of the form font's height, but at least 2; a font of height 8 gives 8 / 5
        /// = 1, which is raised to 2.
        /// </summary>
        private int Pad => Math.Max(2, form.Font.Height / 5);

        private Rectangle NoteBounds
        {
            get
            {
                // OnPaint and OnMouseClick both read an empty rectangle as "no mark".
                if (Note == null) return Rectangle.Empty;
                var size = TextRenderer.MeasureText(NoteMark, form.Font);
                // The mark is right-aligned with a Pad gap and centred vertically; with Width 300,
                // a mark 14 wide and Pad 3, it starts at x = 283.
                return new Rectangle(Width - size.Width - Pad, (Height - size.Height) / 2, size.Width, size.Height);
            }
        }

        public void PerformToggle()
        {
            Expanded = !Expanded;
            // Toggled is raised after Expanded changes, so its handlers see the new state.
            Toggled?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            g.Clear(form.BackColor);
            var chevronWidth = form.headerFont.Height;
            var textColor = form.TextColor;
            if (changed)
            {
                // The change mark is a bar 3 pixels wide at the left edge, inset by Pad top and
                // bottom, in the diff palette's modified colour.
                var colors = ModelDiffPalette.GetRowColors(form.LookAndFeel, Diff.Modified);
                using var mark = new SolidBrush(colors.BackColor);
                g.FillRectangle(mark, 0, Pad, 3, Height - 2 * Pad);
            }
            TextRenderer.DrawText(g, expanded ? "\u25BE" : "\u25B8", form.headerFont, new Rectangle(4, 0, chevronWidth, Height), textColor,
                TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
            var note = NoteBounds;
            // The caption stops where the note mark begins. Math.Max keeps its width from going
            // negative on a narrow header.
            var textRight = note.IsEmpty ? Width : note.Left;
            TextRenderer.DrawText(g, Text, form.headerFont, new Rectangle(4 + chevronWidth, 0, Math.Max(0, textRight - 4 - chevronWidth), Height), textColor,
                TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
            if (!note.IsEmpty)
                TextRenderer.DrawText(g, NoteMark, form.Font, note, form.LinkColor, TextFormatFlags.NoPadding);
            // The focus rectangle is drawn only while focused and only when the system shows focus
            // cues.
            if (Focused && ShowFocusCues)
                ControlPaint.DrawFocusRectangle(g, ClientRectangle, textColor, form.BackColor);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.Button != MouseButtons.Left) return;
            var note = NoteBounds;
            // The popup's single entry has no Pick, so it shows as a note titled with the caption
            // and placed at the mark's left edge.
            if (!note.IsEmpty && note.Contains(e.Location))
                form.ShowPopup(this, [new BasicPopupEntry(null, Note.Text, Note.Link, null)], Text, note.Left);
            else
                PerformToggle();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode is Keys.Space or Keys.Enter)
            {
                // Marking the key handled keeps Space and Enter from being processed further.
                e.Handled = true;
                PerformToggle();
            }
        }

        /// <summary>
        /// A focus change repaints the header so the focus rectangle is added or removed.
        /// </summary>
        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
        protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }
    }
}
