// Stands in for DevExpress (DevExpress.LookAndFeel, DevExpress.Skins): skin and palette names are
// kept and reported through StyleChanged; nothing is repainted differently.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace DevExpress.LookAndFeel
{
    public enum LookAndFeelStyle { Flat, UltraFlat, Style3D, Office2003, Skin }
    public enum ActiveLookAndFeelStyle { Flat, UltraFlat, Style3D, Office2003, WindowsXP, Skin }

    public class UserLookAndFeel : Component
    {
        public UserLookAndFeel ParentLookAndFeel { get; set; }
        static UserLookAndFeel defaultLookAndFeel;
        public static UserLookAndFeel Default => defaultLookAndFeel ??= new UserLookAndFeel(null);
        public UserLookAndFeel(object owner) { Owner = owner; }
        public object Owner { get; }
        string skinName = "Basic"; string paletteName = "DefaultSkinPalette"; LookAndFeelStyle style = LookAndFeelStyle.Skin;
        public string SkinName { get => skinName; set { if (skinName == value) return; skinName = value; OnStyleChanged(); } }
        /// <summary>
        /// Returns this instance's own skin name even when UseDefaultLookAndFeel is true, unlike
        /// DevExpress, where the active name follows the default or parent look and feel; every
        /// skin lookup below keys on this value.
        /// </summary>
        public string ActiveSkinName => skinName;
        public string ActiveSvgPaletteName => paletteName;
        public LookAndFeelStyle Style { get => style; set { style = value; OnStyleChanged(); } }
        public ActiveLookAndFeelStyle ActiveStyle => (ActiveLookAndFeelStyle)(int)style;
        public bool UseDefaultLookAndFeel { get; set; } = true;
        public bool UseWindowsXPTheme { get; set; }
        public Color SkinMaskColor { get; set; }
        public Color SkinMaskColor2 { get; set; }
        public bool CompactUIModeForced { get; set; }
        public void SetSkinStyle(string name) => SkinName = name;
        public void SetSkinStyle(string name, string palette) { paletteName = palette; SkinName = name; OnStyleChanged(); }
        public void SetSkinStyle(SkinStyle skin) => SkinName = skin.ToString();
        public void SetSkinStyle(SkinSvgPalette palette) { paletteName = palette.ToString(); OnStyleChanged(); }
        public void SetFlatStyle() => Style = LookAndFeelStyle.Flat;
        public void SetDefaultStyle() => Style = LookAndFeelStyle.Skin;
        /// <summary>
        /// Empty: the style and UseWindowsXPTheme stay as they are, whereas DevExpress switches the
        /// look and feel to the Windows XP theme.
        /// </summary>
        public void SetWindowsXPStyle() { }
        public void Assign(UserLookAndFeel other) { skinName = other.skinName; paletteName = other.paletteName; style = other.style; OnStyleChanged(); }
        public UserLookAndFeel GetActiveLookAndFeel() => UseDefaultLookAndFeel && this != Default ? Default : this;
        public event EventHandler StyleChanged;
        protected virtual void OnStyleChanged() { StyleChanged?.Invoke(this, EventArgs.Empty); if (this == Default) DefaultStyleChanged?.Invoke(this, EventArgs.Empty); }
        internal static event EventHandler DefaultStyleChanged;
    }
    public class SkinStyle
    {
        readonly string name;
        public SkinStyle(string name) { this.name = name; }
        public static readonly SkinStyle Basic = new("Basic"), Bezier = new("The Bezier"), WXI = new("WXI"), Office2019Colorful = new("Office 2019 Colorful"), Office2019Black = new("Office 2019 Black"), Office2019White = new("Office 2019 White"), Office2019DarkGray = new("Office 2019 Dark Gray"), VisualStudio2013Dark = new("Visual Studio 2013 Dark"), VisualStudio2013Light = new("Visual Studio 2013 Light"), VisualStudio2013Blue = new("Visual Studio 2013 Blue"), WXICompact = new("WXI Compact");
        public override string ToString() => name;
        public static implicit operator string(SkinStyle s) => s.name;
    }
    public class SkinSvgPalette
    {
        readonly string name;
        public SkinSvgPalette(string name) { this.name = name; }
        public override string ToString() => name;
        public static class Bezier { public static readonly SkinSvgPalette Default = new("Default"), VSDark = new("VS Dark"), VSLight = new("VS Light"), VSBlue = new("VS Blue"), OfficeBlack = new("Office Black"), OfficeWhite = new("Office White"), OfficeColorful = new("Office Colorful"); }
        public static class WXI { public static readonly SkinSvgPalette Default = new("Default"), Darkness = new("Darkness"), Clearness = new("Clearness"), Sharpness = new("Sharpness"), Calmness = new("Calmness"), OfficeBlack = new("Office Black"), OfficeColorful = new("Office Colorful"), OfficeWhite = new("Office White"), OfficeDarkGray = new("Office Dark Gray"), Freshness = new("Freshness"); }
    }
    public class DefaultLookAndFeel : Component
    {
        public DefaultLookAndFeel() { }
        public DefaultLookAndFeel(IContainer c) { c?.Add(this); }
        public UserLookAndFeel LookAndFeel => UserLookAndFeel.Default;
    }
    public static class LookAndFeelHelper
    {
        /// <summary>The skin's colour for a system colour (looked up by its name, e.g. Control, Window); other colours come back unchanged.</summary>
        public static Color GetSystemColor(object lookAndFeel, Color systemColor)
        {
            if (!systemColor.IsSystemColor) return systemColor;
            var skin = DevExpress.Skins.CommonSkins.GetSkin(lookAndFeel as UserLookAndFeel ?? UserLookAndFeel.Default);
            var c = skin.Colors.GetColor(systemColor.Name, systemColor);
            return c == SystemColors.ControlText && systemColor.Name != "ControlText" ? systemColor : c;
        }
        public static void ForceDefaultLookAndFeelChanged() => UserLookAndFeel.Default.SetSkinStyle(UserLookAndFeel.Default.SkinName, UserLookAndFeel.Default.ActiveSvgPaletteName);
    }
}

namespace DevExpress.LookAndFeel.Design { }

namespace DevExpress.Skins
{
    using DevExpress.LookAndFeel;
    /// <summary>Registered skins by name; colours come from the system palette.</summary>
    public class Skin
    {
        internal Skin(string name) { Name = name; }
        public string Name { get; }
        public SkinColors Colors { get; } = new SkinColors();
        public SkinSvgPaletteCollection CustomSvgPalettes { get; } = new SkinSvgPaletteCollection();
        public SkinSvgPalette2 SvgPalettes2 { get; } = new SkinSvgPalette2();
        public Dictionary<string, SkinSvgPalette2> SvgPalettes { get; } = new();
        /// <summary>
        /// Gives the colour back unchanged for every skin, unlike DevExpress, which maps a system
        /// colour to the skin's own colour.
        /// </summary>
        public Color GetSystemColor(Color color) => color;
        public SkinElement this[string name] => new SkinElement(name);
        public object Properties { get; } = new Dictionary<string, object>();
    }
    public class SkinSvgPalette2 { public Dictionary<string, Color> Colors { get; } = new(); public Color this[string name] => Colors.TryGetValue(name, out var c) ? c : Color.Empty; }
    public class SkinSvgPaletteCollection : Dictionary<string, SkinSvgPalette2> { }
    public class SkinElement
    {
        public SkinElement(string name) { Name = name; }
        public string Name { get; }
        public SkinColor Color { get; } = new SkinColor();
        public Dictionary<string, object> Properties { get; } = new();
        public SkinImage Image { get; } = new SkinImage();
        public Padding2 ContentMargins { get; } = new Padding2();
        public Color GetForeColor() => SystemColors.ControlText;
        public Color GetBackColor() => SystemColors.Control;
    }
    public class SkinImage { public Image Image { get; set; } }
    public class Padding2 { public int Left { get; set; } public int Top { get; set; } public int Right { get; set; } public int Bottom { get; set; } }
    public class SkinColor { public Color ForeColor { get; set; } = SystemColors.ControlText; public Color BackColor { get; set; } = SystemColors.Control; public Color BackColor2 { get; set; } = SystemColors.Control; public Color SolidImageCenterColor { get; set; } = SystemColors.Control; public Color GetBackColor() => BackColor; public Color GetForeColor() => ForeColor; }
    public class SkinColors
    {
        /// <summary>
        /// Every skin gets this same fixed map, and an unknown name gives ControlText rather than
        /// Color.Empty as in DevExpress, so GetColor with a default never falls back to it;
        /// LookAndFeelHelper.GetSystemColor turns that ControlText back into the colour it was
        /// given.
        /// </summary>
        public Color this[string name] => name switch
        {
            "Control" => SystemColors.Control, "ControlText" => SystemColors.ControlText, "Window" => SystemColors.Window, "WindowText" => SystemColors.WindowText,
            "Highlight" => SystemColors.Highlight, "HighlightText" => SystemColors.HighlightText, "DisabledText" => SystemColors.GrayText, "Critical" => Color.Firebrick,
            "Warning" => Color.DarkOrange, "Information" => Color.SteelBlue, "Question" => Color.SteelBlue, "Success" => Color.ForestGreen, "Primary" => SystemColors.Highlight,
            "HotTrackedColor" => SystemColors.HotTrack, "HideSelection" => SystemColors.ControlLight, "DisabledControl" => SystemColors.ControlLight, _ => SystemColors.ControlText
        };
        public Color GetColor(string name) => this[name];
        public Color GetColor(string name, Color defaultColor) { var c = this[name]; return c.IsEmpty ? defaultColor : c; }
    }
    public static class CommonColors
    {
        public static Color GetHyperlinkColor(object lookAndFeel) => SystemColors.HotTrack;
        public const string Critical = "Critical", Warning = "Warning", Information = "Information", Question = "Question", Success = "Success", Primary = "Primary", DisabledText = "DisabledText", WindowText = "WindowText", Window = "Window", ControlText = "ControlText", Control = "Control", Highlight = "Highlight", HighlightText = "HighlightText", HotTrackedColor = "HotTrackedColor", HideSelection = "HideSelection", ReadOnly = "ReadOnly", DisabledControl = "DisabledControl", InfoText = "InfoText", Info = "Info", Question2 = "Question";
    }
    static class SkinCache { public static readonly Dictionary<string, Skin> Skins = new(); public static Skin Get(string name) { name ??= "Basic"; if (!Skins.TryGetValue(name, out var s)) Skins[name] = s = new Skin(name); return s; } }
    public static class CommonSkins { public static Skin GetSkin(UserLookAndFeel lf) => SkinCache.Get(lf?.ActiveSkinName); public static Skin GetSkin(object provider) => SkinCache.Get((provider as UserLookAndFeel)?.ActiveSkinName); public const string SkinForm = "Form", SkinLabel = "Label", SkinTextBorder = "TextBorder", SkinButton = "Button"; }
    public static class GridSkins { public static Skin GetSkin(UserLookAndFeel lf) => SkinCache.Get(lf?.ActiveSkinName); public static Skin GetSkin(object provider) => SkinCache.Get((provider as UserLookAndFeel)?.ActiveSkinName); public const string SkinGridRow = "GridRow", SkinHeader = "Header"; }
    public static class EditorsSkins { public static Skin GetSkin(UserLookAndFeel lf) => SkinCache.Get(lf?.ActiveSkinName); public static Skin GetSkin(object provider) => SkinCache.Get((provider as UserLookAndFeel)?.ActiveSkinName); }
    public static class TabSkins { public static Skin GetSkin(UserLookAndFeel lf) => SkinCache.Get(lf?.ActiveSkinName); }
    public static class BarSkins { public static Skin GetSkin(UserLookAndFeel lf) => SkinCache.Get(lf?.ActiveSkinName); }
    public static class DockingSkins { public static Skin GetSkin(UserLookAndFeel lf) => SkinCache.Get(lf?.ActiveSkinName); }
    public static class SkinManager
    {
        public static readonly SkinManager2 Default = new SkinManager2();
        /// <summary>
        /// Both empty: form skinning is never switched on here, unlike DevExpress, and
        /// AllowFormSkins is fixed at true.
        /// </summary>
        public static void EnableFormSkins() { }
        public static void EnableMdiFormSkins() { }
        public static bool AllowFormSkins => true;
    }
    public class SkinManager2
    {
        public List<SkinContainer> Skins { get; } = new() { new SkinContainer("Basic"), new SkinContainer("The Bezier"), new SkinContainer("WXI"), new SkinContainer("Office 2019 Colorful") };
        public Skin GetSkin(SkinProductId product, string name) => SkinCache.Get(name);
        public Skin GetSkin(SkinProductId product, UserLookAndFeel lf) => SkinCache.Get(lf?.ActiveSkinName);
        /// <summary>
        /// Both empty: no skins are registered from the assembly, unlike DevExpress, so the Skins
        /// list stays the four fixed names.
        /// </summary>
        public void RegisterAssembly(System.Reflection.Assembly a) { }
        public void RegisterSkins(System.Reflection.Assembly a) { }
    }
    public class SkinContainer { public SkinContainer(string name) { SkinName = name; } public string SkinName { get; } }
    public enum SkinProductId { Common, Editors, Grid, Bars, Docking, Tab, Ribbon, Form, Diagram, VGrid, TreeList, PivotGrid }
    /// <summary>
    /// Empty: the gallery is left unfilled, unlike DevExpress, which adds an item for each
    /// available skin.
    /// </summary>
    public static class SkinHelper { public static void InitSkinGallery(object gallery) { } }
}
