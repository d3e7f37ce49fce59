// Stands in for DevExpress (DevExpress.Utils): shared enums, appearance and image option objects,
// tool tips and SVG images. Styling members keep their values and change nothing else.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }
    public enum HorzAlignment { Default, Near, Center, Far }
    public enum VertAlignment { Default, Top, Center, Bottom }
    public enum WordWrap { Default, Wrap, NoWrap }
    public enum Trimming { Default, None, Character, Word, EllipsisCharacter, EllipsisWord, EllipsisPath }
    public enum Locations { Default, Left, Top, Right, Bottom }
    public enum FormatType { None, Numeric, DateTime, Custom }
    public enum SvgImageColorizationMode { Default, None, Colorize, CommonPalette, Full }
    public enum GroupStyle { Default, Light, Title, Card, LightOutlook }
    public enum BeakPanelBeakLocation { Default, Left, Top, Right, Bottom, TopLeft, TopRight, BottomLeft, BottomRight }
    public enum ToolTipType { Default, Standard, SuperTip, Flyout }
    public enum ToolTipLocation { Default, BottomLeft, BottomCenter, BottomRight, TopLeft, TopCenter, TopRight, RightTop, RightBottom, LeftTop, LeftBottom }

    public class FormatInfo
    {
        public FormatType FormatType { get; set; }
        public string FormatString { get; set; } = "";
        public IFormatProvider Format { get; set; }
        public string GetDisplayText(object val)
        {
            if (val == null) return "";
            if (FormatType == FormatType.None || string.IsNullOrEmpty(FormatString)) return Convert.ToString(val);
            return val is IFormattable f ? f.ToString(FormatString, Format) : string.Format(Format, "{0:" + FormatString + "}", val);
        }
    }

    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }
        public VertAlignment VAlignment { get; set; }
        public WordWrap WordWrap { get; set; }
        public Trimming Trimming { get; set; }
        public StringFormat GetStringFormat()
        {
            var sf = new StringFormat();
            sf.Alignment = HAlignment == HorzAlignment.Center ? StringAlignment.Center : HAlignment == HorzAlignment.Far ? StringAlignment.Far : StringAlignment.Near;
            sf.LineAlignment = VAlignment == VertAlignment.Top ? StringAlignment.Near : VAlignment == VertAlignment.Bottom ? StringAlignment.Far : StringAlignment.Center;
            if (WordWrap == WordWrap.NoWrap) sf.FormatFlags |= StringFormatFlags.NoWrap;
            // Only EllipsisCharacter is carried over; every other Trimming value leaves the
            // StringFormat default, unlike DevExpress, which maps each trimming mode.
            if (Trimming == Trimming.EllipsisCharacter) sf.Trimming = StringTrimming.EllipsisCharacter;
            return sf;
        }
        public void Assign(TextOptions o) { HAlignment = o.HAlignment; VAlignment = o.VAlignment; WordWrap = o.WordWrap; Trimming = o.Trimming; }
    }

    public class AppearanceOptions
    {
        public bool UseFont { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseBackColor { get; set; }
        public bool UseBorderColor { get; set; }
        public bool UseTextOptions { get; set; }
        public bool UseImage { get; set; }
    }

    /// <summary>Holds colours, font and text options; controls read them when they paint.</summary>
    /// <summary>A string format for drawing text (wraps a System.Drawing StringFormat).</summary>
    public class StringFormatInfo
    {
        public StringFormatInfo(StringFormat format) { Value = format; }
        public StringFormat Value { get; }
    }
    public class AppearanceObject
    {
        Font font;
        Color foreColor, backColor, backColor2, borderColor;
        public event EventHandler Changed;
        public AppearanceObject() { }
        public AppearanceObject(AppearanceObject source) { if (source != null) Assign(source); }
        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public TextOptions TextOptions { get; } = new TextOptions();
        public Font Font { get => font ?? Control.DefaultFont; set { font = value; Options.UseFont = value != null; OnChanged(); } }
        public Color ForeColor { get => foreColor; set { foreColor = value; Options.UseForeColor = !value.IsEmpty; OnChanged(); } }
        public Color BackColor { get => backColor; set { backColor = value; Options.UseBackColor = !value.IsEmpty; OnChanged(); } }
        public Color BackColor2 { get => backColor2; set { backColor2 = value; OnChanged(); } }
        public Color BorderColor { get => borderColor; set { borderColor = value; Options.UseBorderColor = !value.IsEmpty; OnChanged(); } }
        /// <summary>
        /// Both deltas are stored only: Font and GetFont ignore them, unlike DevExpress, which
        /// applies them to the font it returns.
        /// </summary>
        public FontStyle FontStyleDelta { get; set; }
        public float FontSizeDelta { get; set; }
        public Image Image { get; set; }
        public HorzAlignment HAlignment { get => TextOptions.HAlignment; set => TextOptions.HAlignment = value; }
        public bool IsFontSet => font != null;
        /// <summary>
        /// Image and the UseBorderColor and UseImage flags are not copied here, unlike DevExpress,
        /// whose Assign copies them as well.
        /// </summary>
        public void Assign(AppearanceObject source)
        {
            font = source.font; foreColor = source.foreColor; backColor = source.backColor; backColor2 = source.backColor2; borderColor = source.borderColor;
            FontStyleDelta = source.FontStyleDelta; FontSizeDelta = source.FontSizeDelta;
            Options.UseFont = source.Options.UseFont; Options.UseForeColor = source.Options.UseForeColor; Options.UseBackColor = source.Options.UseBackColor;
            Options.UseTextOptions = source.Options.UseTextOptions; TextOptions.Assign(source.TextOptions);
            OnChanged();
        }
        /// <summary>
        /// Only the font and colours are cleared here; the Use flags and text options keep their
        /// values, unlike DevExpress, where Reset restores them too.
        /// </summary>
        public void Reset() { font = null; foreColor = backColor = backColor2 = borderColor = Color.Empty; OnChanged(); }
        public Font GetFont() => Font;
        public Color GetForeColor() => foreColor.IsEmpty ? SystemColors.ControlText : foreColor;
        public Color GetBackColor() => backColor.IsEmpty ? SystemColors.Window : backColor;
        public Brush GetForeBrush(GraphicsCache cache) => new SolidBrush(GetForeColor());
        public Brush GetBackBrush(GraphicsCache cache) => new SolidBrush(GetBackColor());
        public StringFormat GetStringFormat() => TextOptions.GetStringFormat();
        public SizeF CalcTextSize(GraphicsCache cache, string s, int width) => cache.Graphics.MeasureString(s ?? "", GetFont(), width);
        public SizeF CalcTextSize(Graphics g, string s, int width) => g.MeasureString(s ?? "", GetFont(), width);
        public Size CalcTextSizeInt(GraphicsCache cache, string s, int width) => Size.Ceiling(CalcTextSize(cache, s, width));
        public void DrawString(GraphicsCache cache, string s, Rectangle bounds) => cache.DrawString(s, GetFont(), new SolidBrush(GetForeColor()), bounds, GetStringFormat());
        public void DrawString(GraphicsCache cache, string s, Rectangle bounds, StringFormat format) => cache.DrawString(s, GetFont(), new SolidBrush(GetForeColor()), bounds, format);
        public void DrawString(GraphicsCache cache, string s, Rectangle bounds, StringFormatInfo format) => DrawString(cache, s, bounds, format.Value);
        public void DrawString(GraphicsCache cache, string s, Rectangle bounds, Brush brush) => cache.DrawString(s, GetFont(), brush, bounds, GetStringFormat());
        public void DrawString(GraphicsCache cache, string s, Rectangle bounds, Font font, Brush brush, StringFormat format) => cache.DrawString(s, font, brush, bounds, format);
        public void FillRectangle(GraphicsCache cache, Rectangle bounds) => cache.FillRectangle(new SolidBrush(GetBackColor()), bounds);
        public void DrawBackground(GraphicsCache cache, Rectangle bounds) => FillRectangle(cache, bounds);
        protected virtual void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);
    }

    public class AppearanceObjectEx : AppearanceObject { }

    public class AppearanceDefault
    {
        public static AppearanceDefault Control => new AppearanceDefault(SystemColors.ControlText, SystemColors.Control);
        public static AppearanceDefault Window => new AppearanceDefault(SystemColors.WindowText, SystemColors.Window);
        public AppearanceDefault() { }
        public AppearanceDefault(Color foreColor, Color backColor) { ForeColor = foreColor; BackColor = backColor; }
        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
        public Font Font { get; set; }
    }

    /// <summary>Image options of items and controls: keep the image, SVG image, index and size.</summary>
    public class ImageOptions
    {
        public ContentAlignment Alignment { get; set; } = ContentAlignment.MiddleCenter;
        public Image Image { get; set; }
        public Image LargeImage { get; set; }
        public Svg.SvgImage SvgImage { get; set; }
        public Size SvgImageSize { get; set; }
        public SvgImageColorizationMode SvgImageColorizationMode { get; set; }
        public int ImageIndex { get; set; } = -1;
        public int LargeImageIndex { get; set; } = -1;
        public object Images { get; set; }
        public DevExpress.XtraEditors.ImageAlignToText ImageToTextAlignment { get; set; }
        public int ImageToTextIndent { get; set; }
        public Locations Location { get; set; }
        public bool AllowGlyphSkinning { get; set; }
        public bool HasImage => Image != null || SvgImage != null || ImageIndex >= 0;
        /// <summary>The bitmap to show: the image, else the SVG image rendered at its size.</summary>
        public Image GetImage()
        {
            if (Image != null) return Image;
            if (SvgImage != null) return SvgImage.Render(SvgImageSize.IsEmpty ? new Size(16, 16) : SvgImageSize);
            if (ImageIndex >= 0 && Images is ImageList il && ImageIndex < il.Images.Count) return il.Images[ImageIndex];
            if (ImageIndex >= 0 && Images is SvgImageCollection sc && ImageIndex < sc.Count) return sc[ImageIndex].Render(sc.ImageSize);
            return null;
        }
    }

    public class ImageCollectionImageOptions : ImageOptions { }

    /// <summary>A list of SVG images, reachable by index and by name.</summary>
    public class SvgImageCollection : Component, IEnumerable<Svg.SvgImage>, System.ComponentModel.ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
        readonly List<Svg.SvgImage> images = new();
        readonly List<string> names = new();
        public SvgImageCollection() { }
        public SvgImageCollection(IContainer container) { container?.Add(this); }
        public Size ImageSize { get; set; } = new Size(16, 16);
        public int Count => images.Count;
        public Svg.SvgImage this[int index] => images[index];
        public Svg.SvgImage this[string name] { get { int i = names.IndexOf(name); return i < 0 ? null : images[i]; } }
        public void Add(string name, Svg.SvgImage image) { names.Add(name); images.Add(image); }
        public void Add(Svg.SvgImage image) => Add("", image);
        /// <summary>Adds a resource object under a name; an object that is no SvgImage is added as an empty image.</summary>
        public void Add(string name, object image) => Add(name, image as Svg.SvgImage ?? new Svg.SvgImage());
        public int IndexOf(string name) => names.IndexOf(name);
        public bool ContainsKey(string name) => names.Contains(name);
        public IList<string> Keys => names;
        public Image GetImage(int index) => index >= 0 && index < images.Count ? images[index].Render(ImageSize) : null;
        public IEnumerator<Svg.SvgImage> GetEnumerator() => images.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ImageCollection : Component
    {
        public ImageCollection() { }
        public ImageCollection(IContainer container) { container?.Add(this); }
        public ImageList.ImageCollection Images => list.Images;
        readonly ImageList list = new ImageList();
        public Size ImageSize { get => list.ImageSize; set => list.ImageSize = value; }
    }

    public class ToolTipItem
    {
        public int LeftIndent { get; set; }
        public string Text { get; set; }
        public bool AllowHtmlText { get; set; }
        public Image Image { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }
    public class ToolTipTitleItem : ToolTipItem { }
    public class ToolTipSeparatorItem : ToolTipItem { }
    /// <summary>A tool tip of several items; its plain text is the items' texts, one a line.</summary>
    public class SuperToolTip
    {
        public List<ToolTipItem> Items { get; } = new();
        public DefaultBoolean AllowHtmlText { get; set; }
        public int MaxWidth { get; set; }
        public override string ToString() => string.Join(Environment.NewLine, Items.ConvertAll(i => i.Text));
    }

    public class ToolTipControllerShowEventArgs : EventArgs
    {
        public ToolTipControllerShowEventArgs() { }
        public string ToolTip { get; set; }
        public string Title { get; set; }
        public SuperToolTip SuperTip { get; set; }
        public ToolTipType ToolTipType { get; set; }
        public ToolTipLocation ToolTipLocation { get; set; }
        public ToolTipIconType IconType { get; set; }
        public bool AllowHtmlText { get; set; }
        public DefaultBoolean AllowHtmlTextDefault { get; set; }
        public object SelectedObject { get; set; }
        public Control SelectedControl { get; set; }
        public int AutoHide { get; set; }
        public Point ToolTipAnchor { get; set; }
    }
    public enum ToolTipIconType { None, Application, Asterisk, Error, Exclamation, Hand, Information, Question, Warning, WindLogo }
    public class ToolTipControllerGetActiveObjectInfoEventArgs : EventArgs
    {
        public ToolTipControllerGetActiveObjectInfoEventArgs(Control control, object selectedObject, Point controlMousePosition) { SelectedControl = control; SelectedObject = selectedObject; ControlMousePosition = controlMousePosition; }
        public Control SelectedControl { get; }
        public object SelectedObject { get; }
        public Point ControlMousePosition { get; }
        public ToolTipControlInfo Info { get; set; }
    }
    public class ToolTipControlInfo
    {
        public ToolTipControlInfo() { }
        public ToolTipControlInfo(object obj, string text) { Object = obj; Text = text; }
        public ToolTipControlInfo(object obj, string text, string title) { Object = obj; Text = text; Title = title; }
        public object Object { get; set; }
        public string Text { get; set; }
        public string Title { get; set; }
        public SuperToolTip SuperTip { get; set; }
        public ToolTipType ToolTipType { get; set; }
        public bool AllowHtmlText { get; set; }
        public ToolTipIconType IconType { get; set; }
        public int Interval { get; set; }
        public bool ImmediateToolTip { get; set; }
    }
    public delegate void ToolTipControllerGetActiveObjectInfoEventHandler(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e);

    /// <summary>Shows tool tips for the controls it is given, through a WinForms ToolTip.</summary>
    public class ToolTipController : Component
    {
        static ToolTipController defaultController;
        public static ToolTipController DefaultController => defaultController ??= new ToolTipController();
        readonly ToolTip tip = new ToolTip();
        public ToolTipController() { }
        public ToolTipController(IContainer container) { container?.Add(this); }
        /// <summary>
        /// Stored only: AllowHtmlText, Rounded, ToolTipType and Appearance do not change how the
        /// WinForms tool tip looks, unlike DevExpress, which draws the hint by them.
        /// </summary>
        public bool AllowHtmlText { get; set; }
        public bool Active { get => tip.Active; set => tip.Active = value; }
        public int InitialDelay { get => tip.InitialDelay; set => tip.InitialDelay = value; }
        public int AutoPopDelay { get => tip.AutoPopDelay; set => tip.AutoPopDelay = value; }
        public int ReshowDelay { get => tip.ReshowDelay; set => tip.ReshowDelay = value; }
        public bool KeepWhileHovered { get; set; }
        public ToolTipType ToolTipType { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public bool Rounded { get; set; }
        public event ToolTipControllerGetActiveObjectInfoEventHandler GetActiveObjectInfo;
        public event EventHandler<ToolTipControllerShowEventArgs> BeforeShow;
        public void SetToolTip(Control control, string text) => tip.SetToolTip(control, text);
        /// <summary>
        /// A super tip shows here as its items' texts joined by new lines in a plain tool tip,
        /// unlike DevExpress, which draws titles, separators and images.
        /// </summary>
        public void SetSuperTip(Control control, SuperToolTip superTip) => tip.SetToolTip(control, superTip?.ToString());
        /// <summary>
        /// Empty body: the title is dropped, unlike DevExpress, which shows it above the tool tip
        /// text.
        /// </summary>
        public void SetTitle(Control control, string title) { }
        public void RemoveClientControl(Control control) => tip.SetToolTip(control, null);
        public void AddClientControl(Control control) { control.MouseMove += (s, e) => UpdateFromActiveObject(control, e.Location); }
        void UpdateFromActiveObject(Control control, Point p)
        {
            if (GetActiveObjectInfo == null) return;
            var args = new ToolTipControllerGetActiveObjectInfoEventArgs(control, null, p);
            GetActiveObjectInfo(this, args);
            var text = args.Info?.Text ?? args.Info?.SuperTip?.ToString();
            if (tip.GetToolTip(control) != (text ?? "")) tip.SetToolTip(control, text);
        }
        public void ShowHint(ToolTipControllerShowEventArgs args)
        {
            BeforeShow?.Invoke(this, args);
            var c = args.SelectedControl ?? Form.ActiveForm;
            // The hint always opens at the mouse pointer; ToolTipLocation, ToolTipAnchor and
            // IconType are ignored, unlike DevExpress, which places the hint and shows the icon by
            // them.
            if (c != null) tip.Show(args.ToolTip ?? args.SuperTip?.ToString() ?? "", c, c.PointToClient(Control.MousePosition), args.AutoHide > 0 ? args.AutoHide : 5000);
        }
        public void ShowHint(string text, Point location) { var c = Form.ActiveForm; if (c != null) tip.Show(text, c, c.PointToClient(location), 5000); }
        public void ShowHint(ToolTipControlInfo info) => ShowHint(new ToolTipControllerShowEventArgs { ToolTip = info.Text, SuperTip = info.SuperTip });
        public void HideHint() { var c = Form.ActiveForm; if (c != null) tip.Hide(c); }
        public ToolTipControllerShowEventArgs CreateShowArgs() => new ToolTipControllerShowEventArgs();
        protected override void Dispose(bool disposing) { if (disposing) tip.Dispose(); base.Dispose(disposing); }
    }

    public class HyperlinkClickEventArgs : EventArgs
    {
        public HyperlinkClickEventArgs() { }
        public string Link { get; set; }
        public string Text { get; set; }
        public MouseEventArgs MouseArgs { get; set; }
    }
    public delegate void HyperlinkClickEventHandler(object sender, HyperlinkClickEventArgs e);

    public class DXMouseEventArgs : MouseEventArgs
    {
        public DXMouseEventArgs(MouseButtons buttons, int clicks, int x, int y, int delta) : base(buttons, clicks, x, y, delta) { }
        public bool Handled { get; set; }
        public static DXMouseEventArgs GetMouseArgs(MouseEventArgs e) => e as DXMouseEventArgs ?? new DXMouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta);
    }

    /// <summary>Helpers for a control's look; scale factors follow the screen's DPI.</summary>
    public static class ScaleUtils
    {
        public static float DpiScale { get { using var g = Graphics.FromHwnd(IntPtr.Zero); return g.DpiX / 96f; } }
        public static int ScaleValue(int value) => (int)Math.Round(value * DpiScale);
        public static Size ScaleValue(Size value) => new Size(ScaleValue(value.Width), ScaleValue(value.Height));
        public static SizeF GetScaleFactor() { var s = DpiScale; return new SizeF(s, s); }
    }

    public static class KeyShortcutHelper { }

    public class KeyShortcut
    {
        public static readonly KeyShortcut Empty = new KeyShortcut(Keys.None);
        public KeyShortcut(Keys key) { Key = key; }
        public Keys Key { get; }
        public bool IsExist => Key != Keys.None;
        public override string ToString() => Key == Keys.None ? "" : new KeysConverter().ConvertToString(Key);
    }
}

namespace DevExpress.Utils.Svg
{
    /// <summary>An SVG document kept as text; it renders as a plain placeholder square of the asked size.</summary>
    [Serializable]
    public class SvgImage
    {
        public SvgImage() { }
        /// <summary>
        /// Only the text is read: Width and Height stay 16 whatever the document declares, unlike
        /// DevExpress, which takes the size from the SVG.
        /// </summary>
        public SvgImage(Stream stream) { using var r = new StreamReader(stream); Text = r.ReadToEnd(); }
        public string Text { get; set; } = "";
        public double Width { get; set; } = 16;
        public double Height { get; set; } = 16;
        public static SvgImage FromStream(Stream stream) => new SvgImage(stream);
        public static SvgImage FromFile(string path) { using var s = File.OpenRead(path); return new SvgImage(s); }
        public static SvgImage FromResources(string name, System.Reflection.Assembly assembly) { using var s = assembly.GetManifestResourceStream(name); return s == null ? new SvgImage() : new SvgImage(s); }
        /// <summary>
        /// The palette is ignored and the bitmap is only cleared to transparent, unlike DevExpress,
        /// which draws the SVG's shapes in the palette's colours.
        /// </summary>
        public Image Render(Size size, object palette = null)
        {
            var bmp = new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height));
            using (var g = Graphics.FromImage(bmp)) g.Clear(Color.Transparent);
            return bmp;
        }
        public Image Render(object palette, double scale = 1.0) => Render(new Size((int)(Width * scale), (int)(Height * scale)));
    }
    public class SvgBitmap
    {
        public SvgBitmap(SvgImage image) { SvgImage = image; }
        public SvgImage SvgImage { get; }
        public Image Render(object palette, double scale = 1.0) => SvgImage.Render(palette, scale);
        public static SvgBitmap Create(SvgImage image) => new SvgBitmap(image);
    }
}

namespace DevExpress.Utils
{
    /// <summary>A named layout saved by a <see cref="WorkspaceManager"/>: the bounds and visibility of the target's named controls.</summary>
    public class WorkspaceInfo
    {
        public WorkspaceInfo(string name) { Name = name; }
        public string Name { get; }
        public Dictionary<string, (Rectangle Bounds, bool Visible)> Layout { get; } = new Dictionary<string, (Rectangle, bool)>();
    }

    /// <summary>
    /// Holds the layouts (workspaces) of a target form; applying one restores the bounds and visibility
    /// of the named controls it recorded.
    /// </summary>
    public class WorkspaceManager : Component
    {
        public WorkspaceManager() { }
        public WorkspaceManager(IContainer container) { container?.Add(this); }
        public Control TargetControl { get; set; }
        /// <summary>
        /// Stored only: ApplyWorkspace moves controls at once with no transition, unlike
        /// DevExpress, which animates the change by this setting.
        /// </summary>
        public DevExpress.Utils.Animation.BaseTransition TransitionType { get; set; }
        public bool DisableEvents { get; set; }
        public List<WorkspaceInfo> Workspaces { get; } = new List<WorkspaceInfo>();

        public virtual void ApplyWorkspace(string name)
        {
            var workspace = Workspaces.Find(w => w.Name == name);
            if (workspace == null || TargetControl == null) return;
            TargetControl.SuspendLayout();
            foreach (var entry in workspace.Layout)
            {
                var found = TargetControl.Controls.Find(entry.Key, true);
                if (found.Length == 0) continue;
                found[0].Bounds = entry.Value.Bounds;
                found[0].Visible = entry.Value.Visible;
            }
            TargetControl.ResumeLayout();
        }
    }
}
