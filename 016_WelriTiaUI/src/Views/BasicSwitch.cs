/*
 * Draws a focusable on/off switch as a rounded pill with a sliding knob and optional text to its
 * right, coloured from the DevExpress look-and-feel. A left click and the Space key both go
 * through Toggle, which does nothing when ReadOnly; otherwise it flips the state, clears the side
 * text and raises Toggled. The property setters invalidate, so OnPaint redraws from isOn, sideText
 * and ReadOnly. An accessible object reports the checked and read-only states and toggles as its
 * default action. The pill size comes from Font.Height, and the Preferred sizes expose it for
 * layout.
 */
#nullable enable

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils.Colors;
using WelriTia.UI.Utils;

namespace WelriTia.UI.Views
{
    // Accessible boolean pill-slider.
    internal sealed partial class BasicSwitch : Control
    {
        /// <summary>
        /// Read on every paint, so skin changes show at the next redraw.
        /// </summary>
        private readonly UserLookAndFeel lookAndFeel;
        private bool isOn;
        /// <summary>
        /// Drawn right of the pill and exposed as the accessible value.
        /// </summary>
        private string? sideText;

        public BasicSwitch( UserLookAndFeel lookAndFeel )
        {
            this.lookAndFeel = lookAndFeel;

            // UserPaint with double buffering lets OnPaint draw everything; Selectable with
            // TabStop lets the control take focus so Space reaches OnKeyDown; ResizeRedraw is
            // needed because the pill is centred on Height.
            SetStyle( ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
                      ControlStyles.SupportsTransparentBackColor | ControlStyles.Selectable
                      | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true );
            BackColor = Color.Transparent;
            TabStop = true;
            AccessibleRole = AccessibleRole.CheckButton;
        }

        private sealed partial class SwitchAccessibleObject : ControlAccessibleObject
        {
            private BasicSwitch fcu;

            /// <summary>
            /// ORs the base flags with Checked when on and ReadOnly when read-only, then casts back
            /// to the enum.
            /// </summary>
            public override AccessibleStates State =>
                (AccessibleStates)((int)base.State | (fcu.isOn ? (int)AccessibleStates.Checked : 0) |
                                                     (fcu.ReadOnly ? (int)AccessibleStates.ReadOnly : 0));
            public override string? Value => fcu.sideText;

            /// <summary>
            /// Goes through Toggle, so ReadOnly also blocks toggling from assistive tools.
            /// </summary>
            public override void DoDefaultAction() => fcu.Toggle();
        }

        public event EventHandler? Toggled;

        public bool IsOn
        {
            get => isOn;
            set
            {
                // Setting IsOn directly repaints but does not raise Toggled; only Toggle does.
                isOn = value;
                Invalidate();
            }
        }

        public bool ReadOnly { get; set; }

        public string? SideText
        {
            get => sideText;
            set
            {
                sideText = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Example: Font.Height 16 gives PillHeight 13 and PillWidth 26, plus 4 is 30; side text
        /// adds 8 plus its measured width.
        /// </summary>
        public int PreferredWidth =>
            PillWidth + 4 + (string.IsNullOrEmpty(sideText) ? 0 : Font.Height / 2 + TextRenderer.MeasureText(sideText, Font).Width);

        /// <summary>
        /// Leaves room above and below for the focus rectangle, which is inflated by 1.
        /// </summary>
        public int PreferredHeight => PillHeight + 6;

        /// <summary>
        /// About 85% of the font height in integer math, never below 8: Font.Height 9 gives 7,
        /// raised to 8.
        /// </summary>
        private int PillHeight => Math.Max(8, (Font.Height) * 17 / 20);

        private int PillWidth => PillHeight * 2;

        public void Toggle()
        {
            if (ReadOnly)
            {
                return;
            }

            // The state and side text change before the event, so handlers see the new values.
            IsOn = !isOn;
            SideText = null;
            Toggled?.Invoke(this, EventArgs.Empty);
        }

        protected override AccessibleObject CreateAccessibilityInstance() => new SwitchAccessibleObject(this);

        protected override void OnMouseClick( MouseEventArgs e )
        {
            base.OnMouseClick( e );

            if (e.Button == MouseButtons.Left)
            {
                // Focusing first lets the focus cue appear on a click.
                Focus();
                Toggle();
            }
        }

        protected override void OnKeyDown( KeyEventArgs e )
        {
            if (e.KeyCode == Keys.Space)
            {
                e.Handled = true;
                Toggle();
            }

            base.OnKeyDown( e );
        }

        protected override void OnGotFocus( EventArgs e )
        {
            base.OnGotFocus( e );
            Invalidate();
        }

        protected override void OnLostFocus( EventArgs e )
        {
            base.OnLostFocus( e );
            Invalidate();
        }

        protected override void OnPaint( PaintEventArgs e )
        {
            var baseColor = LookAndFeelHelper.GetSystemColor( lookAndFeel, SystemColors.ControlText );
            var backColor = LookAndFeelHelper.GetSystemColor(lookAndFeel, SystemColors.Control );

            // Blends two parts text colour with one part background: black on white gives 85 per
            // channel.
            var offBorderColor = Color.FromArgb((baseColor.R * 2 + backColor.R) / 3, 
                                                (baseColor.G * 2 + backColor.G) / 3, 
                                                (baseColor.B * 2 + backColor.B) / 3);

            // When read-only, uses the skin's disabled-text colour if it passes the contrast
            // check, else the border grey; when editable, uses the link colour.
            var onColor = ReadOnly ? Readable( DXSkinColorHelper.GetDXSkinColor(DXSkinColors.ForeColors.DisabledText, lookAndFeel), backColor, offBorderColor ) : LinkColor( lookAndFeel );

            var h = PillHeight;
            var pill = new RectangleF( 1, ( Height - h ) / 2f, PillWidth, h );

            var g = e.Graphics;
            var oldSmoothing = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            using (var path = Pill(pill))
            {
                if (isOn)
                {
                    using (var brush = new SolidBrush(onColor))
                        g.FillPath(brush, path);
                }
                else
                {
                    // The off state is only an outline, whose width grows with height but is at
                    // least 1.5.
                    using (var pen = new Pen(offBorderColor, Math.Max(1.5f, h / 9f)))
                        g.DrawPath(pen, path);
                }
            }

            // With h 13, gap is about 2.89 and the knob diameter d about 7.22; the knob sits gap
            // from the left edge when off and gap from the right edge when on.
            var gap = h / 4.5f;
            var d = h - gap * 2;
            var knobX = isOn ? pill.Right - gap - d : pill.Left + gap;
            // The knob uses white or the background, whichever contrasts more with the fill.
            var contrastColor = Color.White.ContrastRatio(onColor) >= backColor.ContrastRatio(onColor) ? Color.White : backColor;
            using (var brush = new SolidBrush(isOn ? contrastColor : offBorderColor))
                g.FillEllipse(brush, knobX, pill.Top + gap, d, d);

            g.SmoothingMode = oldSmoothing;

            if (!string.IsNullOrEmpty(sideText))
            {
                var textLeft = PillWidth + 2 + Font.Height / 2;
                // Text starts after the pill, with its width clamped at 0; NoPrefix keeps &
                // literal.
                var textRect = new Rectangle( textLeft, 0, Math.Max(0, Width - textLeft), Height );
                TextRenderer.DrawText( g, sideText, Font, textRect, offBorderColor, TextFormatFlags.Left |
                                               TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix );
            }

            // ShowFocusCues hides the rectangle when Windows suppresses keyboard cues.
            if (Focused && ShowFocusCues)
                ControlPaint.DrawFocusRectangle( g, Rectangle.Round(RectangleF.Inflate( pill, 1, 1 )),
                                 baseColor, Color.Transparent );
        }

        // Never empty, contrast-checked.
        internal static Color LinkColor(UserLookAndFeel lookAndFeel) => 
            Readable( CommonColors.GetHyperlinkColor( lookAndFeel ), 
                      LookAndFeelHelper.GetSystemColor(lookAndFeel, SystemColors.Control),
                      LookAndFeelHelper.GetSystemColor(lookAndFeel, SystemColors.ControlText) );

        /// <summary>
        /// Falls back when the colour is empty, fully transparent or below a 3:1 contrast ratio
        /// against back.
        /// </summary>
        private static Color Readable(Color color, Color back, Color fallback) =>  color.IsEmpty || color.A == 0  || color.ContrastRatio(back) < 3 ? fallback : color;

        /// <summary>
        /// Joins two arcs as wide as the rectangle's height, the left one sweeping 90 to 270
        /// degrees and the right one 270 to 90; CloseFigure links them into a capsule. The caller
        /// disposes the path.
        /// </summary>
        private static GraphicsPath Pill(RectangleF r)
        {
            var p = new GraphicsPath();
            var d = r.Height;
            p.AddArc(r.Left, r.Top, d, d, 90, 180);
            p.AddArc(r.Right - d, r.Top, d, d, 270, 180);
            p.CloseFigure();
            return p;
        }
    }
}
