/*
 * Builds the add button and the drop-down popup of the basic property form. AddLink paints a plus
 * glyph, a caption and an arrow, and raises Clicked on a left click, on certain keys or through
 * its accessible default action. BasicPopup wraps one PopupContent in a ToolStripDropDown whose
 * renderer takes its colors from the form, focuses the content when it opens and disposes itself
 * after it closes. PopupContent lays out every entry into rectangles in content coordinates, then
 * paints, hit-tests and scrolls against that list, adding a scroll bar only when the content is
 * taller than a cap based on the screen. Picking an entry or following a link closes the popup
 * before the entry's action runs, and TextBoxWheel forwards a hooked control's wheel messages to
 * the form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using WelriTia.UI.ViewModels;
using WelriTia.UI.Utils;

namespace WelriTia.UI.Views
{
    /// <summary>
    /// Form for editing the basic properties.
    /// </summary>
    internal partial class BasicPropertyForm : XtraUserControl
    {
        /// <summary>
        /// A link-style button with a plus glyph and a drop-down arrow, which raises <see cref="Clicked"/> on a left
        /// click or on Enter, Space, F4 or Alt+Down.
        /// </summary>
        private sealed partial class AddLink : Control
        {
            /// <summary>
            /// Lets accessibility clients run the same Clicked handlers as a mouse click or key
            /// press, through the default action.
            /// </summary>
            private sealed class LinkAccessibleObject(AddLink owner) : ControlAccessibleObject(owner)
            {
                public override void DoDefaultAction() => owner.Clicked?.Invoke(owner, EventArgs.Empty);
            }

            /// <summary>
            /// Kept non-null by the Caption setter, so measuring and drawing never get a null
            /// string.
            /// </summary>
            private string caption = string.Empty;

            public AddLink(BasicPropertyForm form)
            {
                this.form = form;
                SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer |
                         ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
                BackColor = Color.Transparent;
                TabStop = true;
                Cursor = Cursors.Hand;
                AccessibleRole = AccessibleRole.ButtonMenu;
                // This child never scrolls, so the wheel is passed to the form just like a bare label's.
                form.PassWheelToForm(this, null);
            }

            public event EventHandler? Clicked;

            public string Caption
            {
                get => caption;
                set
                {
                    // A null caption is stored as empty; AccessibleName follows the caption so
                    // screen readers announce the visible text.
                    caption = value ?? string.Empty;
                    AccessibleName = caption;
                    Invalidate();
                }
            }

            /// <summary>
            /// Glyph and gap sizes scale with the form's font. For a font height of 15, Glyph is
            /// max(8, 10) = 10 and Gap is max(3, 5) = 5.
            /// </summary>
            private int Glyph => Math.Max(8, form.Font.Height * 2 / 3);
            private int Gap => Math.Max(3, form.Font.Height / 3);

            private int TextWidth => TextRenderer.MeasureText(caption,
                form.Font, Size.Empty, TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix).Width;

            /// <summary>
            /// Layout is 2px margin, plus glyph, gap, caption, gap, arrow glyph, 2px margin. With
            /// font height 15 and a 60px caption this gives 2+10+5+60+5+10+2 = 94.
            /// </summary>
            public int PreferredWidth => 2 + Glyph + Gap + TextWidth + Gap + Glyph + 2;
            public int PreferredHeight => form.Font.Height + 6;

            protected override void OnPaint(PaintEventArgs e)
            {
                var g = e.Graphics;
                var color = form.LinkColor;
                int glyph = Glyph;
                float mid = Height / 2f;

                // The smoothing mode is saved and put back, so anti-aliasing applies only to the
                // two glyphs and the Graphics is left as it was found.
                var smoothing = g.SmoothingMode;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                using (var pen = new Pen(color, Math.Max(1.4f, form.Font.Height / 11f)))
                {
                    // The plus is centered in the first glyph box, and each arm reaches 80% of
                    // half the glyph so the strokes stay inside it.
                    float arm = glyph / 2f, center = 2 + arm;
                    g.DrawLine(pen, center - arm * 0.8f, mid, center + arm * 0.8f, mid);
                    g.DrawLine(pen, center, mid - arm * 0.8f, center, mid + arm * 0.8f);

                    // Center of the arrow box, found by repeating the same sums as PreferredWidth;
                    // these two must stay in step or the arrow drifts off the control.
                    float x = 2 + glyph + Gap + TextWidth + Gap + arm;
                    float head = glyph / 3f;
                    // A downward chevron whose half-width is a third of the glyph, centered on the
                    // control's vertical middle.
                    g.DrawLines(pen, [new PointF(x - head, mid - head / 2), new PointF(x, mid + head / 2), new PointF(x + head, mid - head / 2)]);
                }
                g.SmoothingMode = smoothing;

                // One extra pixel of width keeps the measured text from being clipped at its last
                // column.
                var text = new Rectangle(2 + glyph + Gap, 0, TextWidth + 1, Height);
                TextRenderer.DrawText(g, caption, form.Font, text, color,
                    TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
                if (hot)
                {
                    // Underline sits just below the vertically centered text: with Height 21 and
                    // font height 15, it is drawn at y = 18, the text's bottom edge.
                    int under = (Height + form.Font.Height) / 2;
                    using var pen = new Pen(color);
                    g.DrawLine(pen, text.X, under, text.Right - 1, under);
                }
                if (Focused && ShowFocusCues)
                    ControlPaint.DrawFocusRectangle(g, ClientRectangle, color, Color.Transparent);
            }

            protected override void OnMouseEnter(EventArgs e) { base.OnMouseEnter(e); hot = true; Invalidate(); }
            protected override void OnMouseLeave(EventArgs e) { base.OnMouseLeave(e); hot = false; Invalidate(); }
            /// <summary>
            /// Only a left press arms the click; the press state is checked again on release.
            /// </summary>
            protected override void OnMouseDown(MouseEventArgs e) { base.OnMouseDown(e); pressed = e.Button == MouseButtons.Left; }
            protected override void OnMouseUp(MouseEventArgs e)
            {
                base.OnMouseUp(e);
                // A click fires only when a left press is released inside the control, so dragging
                // off before release cancels it.
                bool fire = pressed && e.Button == MouseButtons.Left && ClientRectangle.Contains(e.Location);
                pressed = false;
                if (fire) Clicked?.Invoke(this, EventArgs.Empty);
            }

            protected override void OnKeyDown(KeyEventArgs e)
            {
                // Enter and Space act like a button press, and F4 or Alt+Down act like opening a
                // drop-down.
                if (e.KeyCode is Keys.Enter or Keys.Space or Keys.F4 || (e?.KeyCode == Keys.Down && e.Alt))
                {
                    e.Handled = true;
                    Clicked?.Invoke(this, EventArgs.Empty);
                }
                base.OnKeyDown(e);
            }

            // Enter is a post-process dialog key and would otherwise go to the form's default button.
            protected override bool IsInputKey(Keys keyData) => keyData == Keys.Enter || base.IsInputKey(keyData);
            /// <summary>
            /// Focus changes repaint so the focus rectangle appears or disappears.
            /// </summary>
            protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
            protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }

            protected override AccessibleObject CreateAccessibilityInstance() => new LinkAccessibleObject(this);
        }

        /// <summary>
        /// Hands a control's mouse wheel to the form, so that the wheel works over controls that can not themselves
        /// scroll, unless <c>keep</c> says the control handles the wheel itself.
        /// </summary>
        private sealed class TextBoxWheel : NativeWindow
        {
            /// <summary>
            /// Windows wheel message; its high word of wParam is the signed wheel delta and lParam
            /// holds the cursor's screen coordinates.
            /// </summary>
            private const int WM_MOUSEWHEEL = 0x020A;

            private BasicPropertyForm form;
            /// <summary>
            /// May be null; then no control keeps the wheel and every wheel message is forwarded.
            /// </summary>
            private Func<bool> keep;

            public TextBoxWheel(BasicPropertyForm form, Func<bool> keep) { this.form = form; this.keep = keep; }

            protected override void WndProc(ref System.Windows.Forms.Message m)
            {
                // While the form's passingWheel flag is set, or keep returns true, the message
                // gets the control's normal handling instead.
                if (m.Msg == WM_MOUSEWHEEL && !form.passingWheel && keep?.Invoke() != true)
                {
                    long lp = (long)m.LParam;
                    // Casting each 16-bit word to short keeps negative values, such as a reverse
                    // scroll or a point on a monitor left of or above the primary one. The
                    // forwarded message is not passed to base, so the control itself does not also
                    // scroll.
                    form.SendWheelToForm((short)((long)m.WParam >> 16), new Point((short)lp, (short)(lp >> 16)));
                }
                else
                    base.WndProc(ref m);
            }
        }

        /// <summary>
        /// A drop-down that hosts a <see cref="PopupContent"/> with the given entries.
        /// </summary>
        private sealed class BasicPopup : ToolStripDropDown
        {
            private readonly PopupContent content;

            public BasicPopup(BasicPropertyForm form, IReadOnlyList<BasicPopupEntry> entries, string name)
            {
                // A one-pixel padding leaves room for the border drawn by PopupRenderer.
                Padding = new(1);
                Renderer = new PopupRenderer(form);
                AccessibleName = name;

                content = new PopupContent(form, this, entries) { AccessibleName = name };
                // AutoSize is off and the host takes the content's computed size, so the drop-down
                // is exactly as large as PopupContent laid itself out.
                Items.Add(new ToolStripControlHost(content)
                {
                    AutoSize = false,
                    Size = content.Size,
                    Margin = Padding.Empty,
                    Padding = Padding.Empty,
                });
            }

            protected override void OnOpened(EventArgs e)
            {
                base.OnOpened(e);
                // Focusing the content on open sends arrow keys and Enter to its own handling.
                content.Focus();
            }

            protected override void OnClosed(ToolStripDropDownClosedEventArgs e)
            {
                base.OnClosed(e);
                // Each popup is single-use: disposal is posted rather than done here, so the close
                // sequence finishes before the control is torn down. BeginInvoke needs a handle,
                // hence the check.
                if (IsHandleCreated) BeginInvoke((Action)Dispose);
            }
        }

        private sealed class PopupRenderer(BasicPropertyForm form) : ToolStripRenderer
        {
            protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
            {
                using var fill = new SolidBrush(form.PopupBackColor);
                e.Graphics.FillRectangle(fill, e.AffectedBounds);
            }

            protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
            {
                using var line = new Pen(form.BorderColor);
                var bounds = e.AffectedBounds;
                // Width and height are reduced by one because DrawRectangle covers one pixel more
                // than the given size.
                e.Graphics.DrawRectangle(line, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
            }
        }

        /// <summary>
        /// The entries of a <see cref="BasicPopup"/>, painted and hit-tested by hand: arrows move between the picking
        /// entries, and picking one or following a link closes the popup.
        /// </summary>
        private sealed partial class PopupContent : Control
        {
            private sealed partial record EntryLayout(Rectangle Bounds, Rectangle Title, Rectangle Text, Rectangle Link, bool Separator);

            private readonly BasicPropertyForm form;
            private readonly ToolStripDropDown popup;
            private readonly IReadOnlyList<BasicPopupEntry> entries;
            /// <summary>
            /// Created only when the laid-out content exceeds the height cap; null means everything
            /// fits.
            /// </summary>
            private readonly DevExpress.XtraEditors.VScrollBar? scrollBar;
            private readonly List<EntryLayout> layout = [];
            /// <summary>
            /// hot is the highlighted entry index, or -1 for none; contentHeight is the total
            /// laid-out height; wheelRest carries the part of a wheel delta too small to move a
            /// whole pixel.
            /// </summary>
            private int hot = -1, contentHeight, wheelRest;

            private const TextFormatFlags TextFlags = TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix | TextFormatFlags.WordBreak;

            public PopupContent(BasicPropertyForm form, ToolStripDropDown popup, IReadOnlyList<BasicPopupEntry> entries)
            {
                this.form = form;
                this.popup = popup;
                this.entries = entries;
                SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer |
                         ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
                BackColor = form.PopupBackColor;
                AccessibleRole = AccessibleRole.MenuPopup;

                // Width is the widest title plus padding, held between 14 and 22 font heights,
                // then capped by the form's width but not below 10 font heights. With font height
                // 15, a 250px title and a 200px-wide form: 250+20 = 270 fits the range 210..330,
                // then min(270, max(150, 200)) = 200.
                int width = Math.Min(Math.Clamp(
                    entries.Where(e => e.Title != null).Select(e => TextRenderer.MeasureText(e.Title, form.Font).Width).DefaultIfEmpty(0)
                        .Max() + PadX * 2, form.Font.Height * 14, form.Font.Height * 22), Math.Max(form.Font.Height * 10, form.Width));
                LayOutEntries(width);

                // Height cap is the larger of 6 font heights and three fifths of the screen's
                // working area; a 1000px working area gives 600.
                int cap = Math.Max(form.Font.Height * 6, Screen.FromControl(form).WorkingArea.Height * 3 / 5);
                if (contentHeight > cap)
                {
                    scrollBar = new DevExpress.XtraEditors.VScrollBar { Dock = DockStyle.Right };
                    scrollBar.LookAndFeel.ParentLookAndFeel = form.LookAndFeel;
                    Controls.Add(scrollBar);
                    // Layout is redone at the narrower width because wrapped text can grow taller
                    // once the scroll bar takes its space.
                    LayOutEntries(width - scrollBar.Width);
                    scrollBar.Maximum = contentHeight;
                    // With Maximum equal to contentHeight and LargeChange equal to the visible
                    // height, the thumb's size matches the visible share of the list.
                    scrollBar.LargeChange = cap;
                    scrollBar.SmallChange = form.Font.Height * 2;
                    scrollBar.ValueChanged += (_, _) => Invalidate();
                }

                Size = new Size(width, Math.Min(contentHeight, cap));
            }

            private int PadX => form.Font.Height * 2 / 3;
            private int PadY => Math.Max(3, form.Font.Height / 4);
            /// <summary>
            /// Zero when there is no scroll bar, so paint and hit-testing fall back to plain client
            /// coordinates.
            /// </summary>
            private int ScrollOffset => scrollBar?.Value ?? 0;

            // A lone note - no title and no pick of its own - reads in the dialog's normal font and text color;
            // the detail text of any other entry is secondary.
            private bool IsNote => entries is { Count: 1 } &&
                entries[0] is { Pick: null } note && note.Title == null;
            private Font TextFont => IsNote ? form.Font : form.labelFont;
            private Color TextColor => IsNote ? form.TextColor : form.SecondaryTextColor;

            internal IReadOnlyList<BasicPopupEntry> Entries => entries;

            /// <summary>
            /// Stacks entries top to bottom at the given width and records each one's rectangles in
            /// content coordinates; y runs from 0 to contentHeight. Each entry gets PadY above and
            /// below, then title, wrapped text and link in that order, each only when present.
            /// </summary>
            private void LayOutEntries(int width)
            {
                layout.Clear();
                int inner = width - PadX * 2, y = 0;
                for (int i = 0; i < entries.Count; i++)
                {
                    var entry = entries[i];
                    // A separator marks the first non-picking entry after a picking one, and adds
                    // one pixel so the line drawn at the entry's top has room.
                    bool separator = entry.Pick == null && i > 0 && entries[i - 1].Pick != null;
                    int top = y;
                    y += PadY + (separator ? 1 : 0); // the group's top line closes a picking list and opens the next group.

                    Rectangle title = Rectangle.Empty;
                    if (entry.Title != null)
                    {
                        title = new(PadX, y, inner, form.Font.Height);
                        y += title.Height;
                    }

                    Rectangle text = Rectangle.Empty;
                    if (!string.IsNullOrEmpty(entry.Text))
                    {
                        // Text wraps at the inner width with unlimited height, so the measured
                        // height is the full wrapped block.
                        int height = TextRenderer.MeasureText(entry.Text, TextFont, new(inner, int.MaxValue), TextFlags).Height;
                        text = new(PadX, y, inner, height);
                        y += height;
                    }

                    Rectangle link = Rectangle.Empty;
                    if (entry.Link is { } target)
                    {
                        if (text != Rectangle.Empty) y += 2;
                        // The link is sized to its own text rather than the full row, so only the
                        // link's words are clickable; it is capped at the inner width and
                        // ellipsized if longer.
                        int linkWidth = Math.Min(inner, TextRenderer.MeasureText(target.Text, TextFont, Size.Empty,
                            TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix).Width);
                        link = new(PadX, y, linkWidth, TextFont.Height);
                        y += link.Height;
                    }

                    y += PadY;
                    layout.Add(new(new(0, top, width, y - top), title, text, link, separator));
                }
                contentHeight = y;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                var g = e.Graphics;
                // Layout rectangles are in content coordinates, so the scroll offset is applied
                // once here instead of to every rectangle.
                g.TranslateTransform(0, -ScrollOffset);

                for (int i = 0; i < layout.Count; i++)
                {
                    var (bounds, title, text, link, separator) = layout[i];
                    if (separator)
                    {
                        using var line = new Pen(form.SeparatorColor);
                        g.DrawLine(line, bounds.Left, bounds.Top, bounds.Right, bounds.Top);
                    }
                    if (i == hot)
                    {
                        using var fill = new SolidBrush(form.HotBackColor);
                        g.FillRectangle(fill, bounds);
                    }

                    var entry = entries[i];
                    if (title != Rectangle.Empty)
                        TextRenderer.DrawText(g, entry.Title, form.Font, title,
                            form.TextColor, TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
                    if (text != Rectangle.Empty)
                        TextRenderer.DrawText(g, entry.Text, TextFont, text, TextColor, TextFlags);
                    if (link != Rectangle.Empty)
                    {
                        var color = form.LinkColor;
                        TextRenderer.DrawText(g, entry.Link!.Text, TextFont, link, color,
                            TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
                        using var line = new Pen(color);
                        g.DrawLine(line, link.Left, link.Bottom - 1, link.Right - 1, link.Bottom - 1);
                    }
                }

                // The transform is reset so the focus rectangle frames the visible client area,
                // not the scrolled content.
                g.ResetTransform();
                // Whole-list focus, while the keyboard is not resting on an entry.
                if (Focused && ShowFocusCues && hot < 0)
                    ControlPaint.DrawFocusRectangle(g, ClientRectangle, form.TextColor, BackColor);
            }

            private (int Index, bool Link) HitTest(Point point)
            {
                // Converts a client point into content coordinates before comparing it with the
                // layout rectangles.
                var pt = new Point(point.X, point.Y + ScrollOffset);
                for (int i = 0; i < layout.Count; i++)
                    if (layout[i].Bounds.Contains(pt))
                        return (i, layout[i].Link.Contains(pt));
                return (-1, false);
            }

            private void SetHot(int index)
            {
                if (hot == index) return;
                hot = index;
                // Scrolls only as far as needed: an entry above the view is aligned to the top,
                // one below to the bottom, and the new value is held at the largest reachable
                // position.
                if (index >= 0 && scrollBar != null)
                {
                    // If the entry doesn't fit in this direction, bring it up to the edge that's closer.
                    var bounds = layout[index].Bounds;
                    if (bounds.Top < scrollBar.Value) scrollBar.Value = bounds.Top;
                    else if (bounds.Bottom > scrollBar.Value + ClientSize.Height) scrollBar.Value = Math.Min(scrollBar.Maximum - scrollBar.LargeChange + 1, bounds.Bottom - ClientSize.Height);
                }
                Invalidate();
            }

            protected override void OnMouseMove(MouseEventArgs e)
            {
                base.OnMouseMove(e);
                var (index, onLink) = HitTest(e.Location);
                // Only picking entries are highlighted; links get the hand cursor but no
                // highlight.
                bool pick = index >= 0 && entries[index].Pick != null;
                Cursor = onLink || pick ? Cursors.Hand : Cursors.Default;
                if (pick) SetHot(index);
                else if (hot >= 0) { hot = -1; Invalidate(); }
            }

            protected override void OnMouseLeave(EventArgs e)
            {
                base.OnMouseLeave(e);
                hot = -1;
                Invalidate();
            }

            protected override void OnMouseWheel(MouseEventArgs e)
            {
                base.OnMouseWheel(e);
                if (scrollBar == null) return; // everything fit - there is nothing to scroll.
                // Delta is scaled by SmallChange and divided by the standard wheel step, keeping
                // the remainder for the next event. With SmallChange 30, a full step of 120
                // scrolls 30px; a delta of 50 gives 1500, scrolls 12px and keeps 60.
                int notches = e.Delta * scrollBar.SmallChange + wheelRest;
                wheelRest = notches % SystemInformation.MouseWheelScrollDelta;
                // Positive delta means scrolling up, so it lowers the value, clamped to the top
                // and to the largest reachable position.
                scrollBar.Value = Math.Clamp(scrollBar.Value - notches / SystemInformation.MouseWheelScrollDelta, 0, scrollBar.Maximum - scrollBar.LargeChange + 1);
            }

            protected override void OnMouseClick(MouseEventArgs e)
            {
                base.OnMouseClick(e);
                if (e.Button != MouseButtons.Left) return;
                var (index, onLink) = HitTest(e.Location);
                if (index < 0) return;
                if (onLink) OpenLink(entries[index].Link!);
                else Pick(index);
            }

            private void OpenLink(BasicLink link)
            {
                // The popup closes before Proc.Start receives the link's Url.
                popup.Close(ToolStripDropDownCloseReason.ItemClicked);
                Proc.Start(link.Url);
            }

            private void Pick(int index)
            {
                var pick = entries[index].Pick;
                if (pick == null) return;
                // Closing first means the popup is gone before the entry's action runs.
                popup.Close(ToolStripDropDownCloseReason.ItemClicked);
                pick();
            }

            // The arrows, Home, End and Enter move through and pick the entries.
            protected override bool IsInputKey(Keys keyData) => keyData switch
            {
                Keys.Down or Keys.Up or Keys.Home or Keys.End or Keys.Enter => true,
                _ => base.IsInputKey(keyData),
            };

            protected override void OnKeyDown(KeyEventArgs e)
            {
                // Only picking entries are keyboard stops; notes and link-only entries are
                // skipped.
                var pickable = Enumerable.Range(0, entries.Count).Where(i => entries[i].Pick != null).ToList();
                switch (e.KeyCode)
                {
                    case Keys.Down when pickable.Count > 0:
                        // Down from no highlight (-1) goes to the first picking entry; at the last
                        // one it stays there. Up from no highlight finds nothing smaller and falls
                        // back to the first.
                        SetHot(pickable.FirstOrDefault(i => i > hot, pickable[^1])); e.Handled = true; break;
                    case Keys.Up when pickable.Count > 0:
                        SetHot(pickable.LastOrDefault(i => i < hot, pickable[0])); e.Handled = true; break;
                    case Keys.Home when pickable.Count > 0:
                        SetHot(pickable[0]); e.Handled = true; break;
                    case Keys.End when pickable.Count > 0:
                        SetHot(pickable[^1]); e.Handled = true; break;
                    case Keys.Enter:
                        // With no entry under the keyboard, Enter opens the first link.
                        if (hot >= 0) Pick(hot);
                        else if (entries.FirstOrDefault(entry => entry.Link != null) is { } first) OpenLink(first.Link!);
                        // Enter is marked handled even when there is nothing to pick or open.
                        e.Handled = true; break;
                }
                base.OnKeyDown(e);
            }

            protected override AccessibleObject CreateAccessibilityInstance() => new ContentAccessibleObject(this);
        }
    }
}
