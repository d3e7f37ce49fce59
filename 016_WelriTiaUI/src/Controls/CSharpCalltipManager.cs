using System;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using SydeLor.Contracts;

namespace WelriTia.UI.Controls
{
    /// <summary>Tells that the calltip was shown or hidden, and its size.</summary>
    internal class CSharpCalltipEventArgs : EventArgs
    {
        public CSharpCalltipEventArgs(bool visible, Size size)
        {
            Visible = visible;
            Size = size;
        }
        public bool Visible { get; }
        public Size Size { get; }
    }

    /// <summary>
    /// Parameter info for the C# script editor: inside the parentheses of a call, the called
    /// method's signature (through Roslyn's semantic model of the script) shows above the line, the
    /// parameter at the caret named below it. '(' and ',' show it, ')' and Escape hide it.
    /// </summary>
    internal class CSharpCalltipManager : ICalltipManager
    {
        private readonly ScintillaCSharp scintilla;
        private readonly CalltipControl popup;

        public CSharpCalltipManager(ScintillaCSharp scintilla)
        {
            this.scintilla = scintilla;
            popup = new CalltipControl { Font = scintilla.Font };
            scintilla.Controls.Add(popup);
        }

        public ICalltipPopup Popup => popup;

        /// <summary>The call the caret is in (null outside one); its symbol is looked up when shown.</summary>
        public CalltipInfo CalltipInfo { get; private set; }

        public bool PopupVisible => popup.Visible;
        public Point PopupLocation => popup.Location;
        public Size PopupSize => popup.Size;

        public event EventHandler<CSharpCalltipEventArgs> CalltipShown;
        public event EventHandler<CSharpCalltipEventArgs> CalltipHidden;

        /// <summary>The argument list the position lies in, and the index of the argument there (syntax only).</summary>
        internal static CalltipInfo FindCall(string text, int position)
        {
            var root = CSharpSyntaxTree.ParseText(text ?? "", new CSharpParseOptions(LanguageVersion.Latest, kind: SourceCodeKind.Script)).GetRoot();
            var token = root.FindToken(Math.Max(0, Math.Min(position, root.FullSpan.End) - 1));
            var args = token.Parent?.AncestorsAndSelf().OfType<ArgumentListSyntax>()
                .FirstOrDefault(a => a.OpenParenToken.SpanStart < position && (a.CloseParenToken.IsMissing || position <= a.CloseParenToken.SpanStart));
            if (args == null) return null;
            return new CalltipInfo
            {
                CalltipLocation = args.OpenParenToken.SpanStart,
                CurrentParameterIndex = args.Arguments.GetSeparators().Count(s => s.SpanStart < position)
            };
        }

        /// <summary>Fills the call's method symbol and parameters from the script's semantic model.</summary>
        internal static async Task<bool> ResolveAsync(CalltipInfo info, string text)
        {
            var document = CSharpScriptWorkspace.GetDocument(text);
            var root = await document.GetSyntaxRootAsync().ConfigureAwait(false);
            var model = await document.GetSemanticModelAsync().ConfigureAwait(false);
            if (root.FindToken(info.CalltipLocation).Parent is not ArgumentListSyntax args) return false;
            var symbolInfo = model.GetSymbolInfo(args.Parent);
            var method = symbolInfo.Symbol as IMethodSymbol
                ?? symbolInfo.CandidateSymbols.OfType<IMethodSymbol>().OrderBy(m => m.Parameters.Length).FirstOrDefault(m => m.Parameters.Length > info.CurrentParameterIndex || m.Parameters.Any(p => p.IsParams));
            if (method == null) return false;
            info.Symbol = method;
            info.Summary = method.ToDisplayString(SymbolDisplayFormat.MinimallyQualifiedFormat);
            info.Parameters.Clear();
            info.Parameters.AddRange(method.Parameters.Select(p => new CalltipParameterInfo
            {
                Name = p.Name,
                Type = p.Type.ToDisplayString(SymbolDisplayFormat.MinimallyQualifiedFormat),
                Optional = p.IsOptional
            }));
            return true;
        }

        public void UpdateCalltipInfo()
        {
            var info = FindCall(scintilla.Text, scintilla.Position);
            if (info != null && CalltipInfo != null && CalltipInfo.CalltipLocation == info.CalltipLocation)
            {
                // The same call (its symbol kept, or still being looked up): only the argument at the caret changes.
                CalltipInfo.CurrentParameterIndex = info.CurrentParameterIndex;
                if (popup.Visible) popup.Invalidate();
                return;
            }
            CalltipInfo = info;
            if (info == null) HidePopup();
        }

        public void HandleCharAdded(char? c)
        {
            if (c == '(' || c == ',') ShowCalltip();
            else if (c == ')') HidePopup();
        }

        public bool HandleKeyDown(KeyEventArgs e) => e.KeyCode == Keys.Escape && HidePopup();

        public void HandleUpdateUI(UpdateChange change)
        {
            if (popup.Visible && CalltipInfo?.Symbol == null) HidePopup();
        }

        public void ShowCalltip()
        {
            UpdateCalltipInfo();
            var info = CalltipInfo;
            if (info == null) return;
            var text = scintilla.Text;
            Task.Run(() => ResolveAsync(info, text)).ContinueWith(t =>
            {
                if (t.IsFaulted || !t.Result || info != CalltipInfo || scintilla.IsDisposed) return;
                var line = scintilla.Lines[scintilla.LineFromPosition(info.CalltipLocation)];
                popup.Info = info;
                popup.Size = popup.Measure();
                var y = scintilla.PointYFromPosition(info.CalltipLocation) - popup.Height - 2;
                popup.Location = new Point(scintilla.PointXFromPosition(info.CalltipLocation), y >= 0 ? y : scintilla.PointYFromPosition(info.CalltipLocation) + line.Height);
                popup.Visible = true;
                popup.BringToFront();
                CalltipShown?.Invoke(this, new CSharpCalltipEventArgs(true, popup.Size));
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        public bool HidePopup()
        {
            if (!popup.Visible) return false;
            popup.Visible = false;
            CalltipHidden?.Invoke(this, new CSharpCalltipEventArgs(false, popup.Size));
            return true;
        }

        /// <summary>Draws the signature with the current parameter in the highlight color and bold.</summary>
        private class CalltipControl : Control, ICalltipPopup
        {
            public CalltipControl()
            {
                Visible = false;
                BackColor = SystemColors.Info;
                ForeColor = SystemColors.InfoText;
                SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            }

            public CalltipInfo Info { get; set; }
            public Color UrlColor { get; set; } = Color.Blue;
            public Color DescriptionTextColor { get; set; } = SystemColors.GrayText;
            public Color HighlightColor { get; set; } = Color.Blue;

            private string[] Parts()
            {
                var m = (IMethodSymbol)Info.Symbol;
                var head = (m.MethodKind == MethodKind.Constructor ? m.ContainingType.Name : m.Name) + "(";
                return new[] { head }.Concat(Info.Parameters.Select((p, i) => (i > 0 ? ", " : "") + (p.Optional ? "[" : "") + p.Type + " " + p.Name + (p.Optional ? "]" : "")))
                    .Concat(new[] { ")" + (m.ReturnsVoid || m.MethodKind == MethodKind.Constructor ? "" : " : " + m.ReturnType.ToDisplayString(SymbolDisplayFormat.MinimallyQualifiedFormat)) }).ToArray();
            }

            public Size Measure()
            {
                var size = TextRenderer.MeasureText(string.Concat(Parts()), new Font(Font, FontStyle.Bold));
                return new Size(size.Width + 8, size.Height + 6);
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                if (Info?.Symbol == null) return;
                var x = 4;
                var parts = Parts();
                for (var i = 0; i < parts.Length; i++)
                {
                    var current = i - 1 == Info.CurrentParameterIndex;
                    using var font = current ? new Font(Font, FontStyle.Bold) : null;
                    var f = font ?? Font;
                    TextRenderer.DrawText(e.Graphics, parts[i], f, new Point(x, 3), current ? HighlightColor : ForeColor, TextFormatFlags.NoPadding);
                    x += TextRenderer.MeasureText(e.Graphics, parts[i], f, Size.Empty, TextFormatFlags.NoPadding).Width;
                }
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
            }
        }
    }
}
