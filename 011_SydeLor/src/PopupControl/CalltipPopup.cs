/*
 * Shows a function's syntax, with one span highlighted, and its description in a child control of
 * the editor. DetermineSize picks a syntax alternative and lets CalculateCalltipMessage handlers
 * rewrite the text. It stores the result in Message and returns the padded size. Show records the
 * CalltipInfo, then attaches and places the control. OnPaint draws the last stored Message, unless
 * a PaintCalltipMessage handler sets Handled. A vertical or horizontal scroll hides the popup.
 */
using System.Numerics;
using SydeLor.Contracts;
using SydeLor.Features.Calltips;

namespace SydeLor.PopupControl
{
    /// <summary>Lets a handler change the text a calltip shows before it is measured.</summary>
    public class CalculateCalltipMessageEventArgs : EventArgs
    {
        public CalculateCalltipMessageEventArgs(CalltipInfo calltipInfo, string message)
        {
            CalltipInfo = calltipInfo;
            Message = message;
        }

        public CalltipInfo CalltipInfo { get; }
        public string Message { get; set; }
    }

    /// <summary>Lets a handler draw a calltip itself; Handled skips the default drawing.</summary>
    public class PaintCalltipMessageEventArgs : EventArgs
    {
        public PaintCalltipMessageEventArgs(Graphics graphics, Rectangle bounds, CalltipInfo calltipInfo)
        {
            Graphics = graphics;
            Bounds = bounds;
            CalltipInfo = calltipInfo;
        }

        public Graphics Graphics { get; }
        public Rectangle Bounds { get; }
        public CalltipInfo CalltipInfo { get; }
        public bool Handled { get; set; }
    }

    /// <summary>
    /// The parameter-info window: a label drawn over the editor with the function's syntax, the
    /// current parameter highlighted, and its description.
    /// </summary>
    public class CalltipPopup : Control, ICalltipPopup
    {
        private readonly Daxscilla editor;
        private CalltipInfo info;

        public CalltipPopup(Daxscilla editor)
        {
            this.editor = editor;
            Visible = false;
            BackColor = SystemColors.Info;
            ForeColor = SystemColors.InfoText;
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
        }

        public event EventHandler<CalculateCalltipMessageEventArgs> CalculateCalltipMessage;
        public event EventHandler<PaintCalltipMessageEventArgs> PaintCalltipMessage;

        public Color UrlColor { get; set; } = Color.Blue;
        public Color DescriptionTextColor { get; set; } = SystemColors.GrayText;
        public Color HighlightColor { get; set; } = Color.Blue;

        public bool IsVisible => Visible;

        /// <summary>The text shown for the calltip: the syntax line and the description below it.</summary>
        public string Message { get; private set; }

        public CalltipInfo CalltipInfo => info;

        public Size DetermineSize(CalltipInfo calltipInfo, int alternative, Vector2 dpiScale)
        {
            // Clamps the requested alternative into range: with three alternatives, 5 becomes 2
            // and -1 becomes 0.
            var alt = calltipInfo.SyntaxAlternatives[Math.Max(0, Math.Min(alternative, calltipInfo.SyntaxAlternatives.Count - 1))];
            var args = new CalculateCalltipMessageEventArgs(calltipInfo, alt.Syntax + (string.IsNullOrEmpty(alt.Description) ? "" : "\n" + alt.Description));
            CalculateCalltipMessage?.Invoke(this, args);
            // A handler that sets Message to null leaves an empty text.
            Message = args.Message ?? "";
            var size = TextRenderer.MeasureText(Message, editor.Font);
            // Pads the measured text by 8 by 6 pixels scaled for DPI: 200x30 at scale 1.5 gives
            // 212x39.
            return new Size((int)(size.Width + 8 * dpiScale.X), (int)(size.Height + 6 * dpiScale.Y));
        }

        public void Show(Point location, Size size, CalltipInfo calltipInfo)
        {
            info = calltipInfo;
            // The control joins the editor's controls only once; later calls reuse it.
            if (Parent != editor) editor.Controls.Add(this);
            // A negative Y is clamped to 0, keeping the popup inside the editor's top edge.
            Bounds = new Rectangle(new Point(location.X, Math.Max(0, location.Y)), size);
            Visible = true;
            BringToFront();
            Invalidate();
        }

        public new void Hide() => Visible = false;

        public void HandleUpdateUI(Contracts.UpdateChange change)
        {
            if (change.HasFlag(Contracts.UpdateChange.VScroll) || change.HasFlag(Contracts.UpdateChange.HScroll)) Hide();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var args = new PaintCalltipMessageEventArgs(e.Graphics, ClientRectangle, info);
            PaintCalltipMessage?.Invoke(this, args);
            // Before the first Show, info is null and nothing is drawn.
            if (args.Handled || info == null) return;
            e.Graphics.Clear(BackColor);
            var lines = (Message ?? "").Split('\n');
            var syntax = lines[0];
            // Clamps the highlight to the syntax with until never before from: length 10 with
            // 4..20 highlights 4..10 and leaves the last segment empty.
            int from = Math.Max(0, Math.Min(info.HighlightFrom, syntax.Length));
            int until = Math.Max(from, Math.Min(info.HighlightUntil, syntax.Length));
            var flags = TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix;
            int x = 4;
            // The three segments are drawn left to right. Each is measured with the same flags, so
            // they join without gaps. The start at 4 is half the horizontal padding.
            foreach (var (text, color) in new[] { (syntax.Substring(0, from), ForeColor), (syntax.Substring(from, until - from), HighlightColor), (syntax.Substring(until), ForeColor) })
            {
                TextRenderer.DrawText(e.Graphics, text, editor.Font, new Point(x, 3), color, flags);
                x += TextRenderer.MeasureText(e.Graphics, text, editor.Font, Size.Empty, flags).Width;
            }
            // Each description line sits one font height lower: line i is drawn at y = 3 + i *
            // height.
            for (int i = 1; i < lines.Length; i++)
                TextRenderer.DrawText(e.Graphics, lines[i], editor.Font, new Point(4, 3 + i * editor.Font.Height), DescriptionTextColor, flags);
        }
    }
}
