/*
 * Two DevExpress bar items with adjusted captions: skin palette captions gain a "palette" suffix,
 * and the workspace menu labels its Default and Classic entries as layouts.
 */
using System;
using System.Linq;
using DevExpress.XtraBars;

namespace WelriTia.UI.Utils;

internal class CustomSkinPaletteDropDownButtonItem : SkinPaletteDropDownButtonItem
{
    public override string Caption
    {
        get
        {
            // "Dark" becomes "Dark palette". Captions that already contain "palette", in any case,
            // are unchanged.
            if (base.Caption.IndexOf("palette", StringComparison.OrdinalIgnoreCase) < 0) return base.Caption + " palette";
            return base.Caption;
        }
        set => base.Caption = value;
    }
}

internal class CustomBarWorkspaceMenuItem : BarWorkspaceMenuItem
{
    protected override void CreateItems()
    {
        base.CreateItems();
        // Copied to a list before the captions are renamed.
        var barItems = subItems.OfType<BarItem>().ToList();
        foreach (BarItem barItem in barItems)
        {
            // Only exact, case-sensitive matches are renamed.
            if (barItem.Caption == "Default") barItem.Caption = "Default layout";
            if (barItem.Caption == "Classic") barItem.Caption = "Classic layout";
        }
    }
}
