// Stands in for DevExpress (DevExpress.XtraBars.SkinBarSubItem, SkinPaletteDropDownButtonItem): the skin
// menu lists the skins the skin manager stand-in registers, the palette menu the palettes the look-and-feel
// stand-in knows for the active skin; a click sets UserLookAndFeel.Default, which raises StyleChanged.
// Skins are not rebuilt: nothing is drawn differently.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Skins;

namespace DevExpress.XtraBars
{
    /// <summary>A sub-menu of the registered skins, the active one checked; a click makes one active with its first palette.</summary>
    public partial class SkinBarSubItem
    {
        readonly List<BarItem> skinItems = new();

        internal override void OnPopup() { CreateSkinItems(); base.OnPopup(); }

        void CreateSkinItems()
        {
            foreach (var item in skinItems) item.Dispose();
            skinItems.Clear();
            var active = UserLookAndFeel.Default.ActiveSkinName;
            foreach (var name in SkinManager.Default.Skins.Select(s => s.SkinName))
            {
                var item = new BarCheckItem { Caption = name, Checked = name == active };
                item.ItemClick += (s, e) => UserLookAndFeel.Default.SetSkinStyle(name, SkinPaletteDropDownButtonItem.PalettesOf(name).FirstOrDefault()?.ToString() ?? DefaultPalette);
                skinItems.Add(item);
                ItemLinks.Add(item);
            }
        }

        const string DefaultPalette = "DefaultSkinPalette";
    }

    /// <summary>A drop-down of the active skin's palettes, the active one checked (disabled for a skin with none); a click applies one.</summary>
    public partial class SkinPaletteDropDownButtonItem
    {
        static readonly Dictionary<string, SkinSvgPalette[]> palettes = new()
        {
            ["The Bezier"] = [SkinSvgPalette.Bezier.Default, SkinSvgPalette.Bezier.VSLight, SkinSvgPalette.Bezier.VSBlue, SkinSvgPalette.Bezier.VSDark, SkinSvgPalette.Bezier.OfficeWhite, SkinSvgPalette.Bezier.OfficeColorful, SkinSvgPalette.Bezier.OfficeBlack],
            ["WXI"] = [SkinSvgPalette.WXI.Default, SkinSvgPalette.WXI.Freshness, SkinSvgPalette.WXI.Darkness, SkinSvgPalette.WXI.Clearness, SkinSvgPalette.WXI.Sharpness, SkinSvgPalette.WXI.Calmness, SkinSvgPalette.WXI.OfficeWhite, SkinSvgPalette.WXI.OfficeColorful, SkinSvgPalette.WXI.OfficeDarkGray, SkinSvgPalette.WXI.OfficeBlack],
        };

        internal static SkinSvgPalette[] PalettesOf(string skinName) => palettes.TryGetValue(skinName ?? "", out var p) ? p : [];

        public SkinPaletteDropDownButtonItem()
        {
            ButtonStyle = BarButtonStyle.DropDown;
            ActAsDropDown = true;
            UserLookAndFeel.Default.StyleChanged += LookAndFeelChanged;
        }

        void LookAndFeelChanged(object sender, EventArgs e) => Update();

        internal override void ApplyTo(ToolStripItem t)
        {
            base.ApplyTo(t);
            t.Enabled = Enabled && PalettesOf(UserLookAndFeel.Default.ActiveSkinName).Length > 0;
        }

        internal override ToolStripItem CreateToolStripItem(BarItemLink link, bool inMenu)
        {
            ToolStripDropDownItem t = inMenu ? new ToolStripMenuItem() : new ToolStripDropDownButton();
            t.Tag = link;
            t.DropDownItems.Add(new ToolStripMenuItem(" "));
            t.DropDownOpening += (s, e) =>
            {
                foreach (var old in t.DropDownItems.Cast<ToolStripItem>().ToList()) old.Dispose();
                t.DropDownItems.Clear();
                var lookAndFeel = UserLookAndFeel.Default;
                var skin = lookAndFeel.ActiveSkinName;
                foreach (var name in PalettesOf(skin).Select(p => p.ToString()))
                {
                    var item = new ToolStripMenuItem(name) { Checked = name == lookAndFeel.ActiveSvgPaletteName };
                    item.Click += (s2, e2) => lookAndFeel.SetSkinStyle(skin, name);
                    t.DropDownItems.Add(item);
                }
            };
            Track(t);
            return t;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) UserLookAndFeel.Default.StyleChanged -= LookAndFeelChanged;
            base.Dispose(disposing);
        }
    }
}
