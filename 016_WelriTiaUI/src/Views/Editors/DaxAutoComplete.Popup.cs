using System;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SydeLor.Features.AutoComplete;

namespace WelriTia.UI.Views.Editors
{
    /// <summary>
    /// What the popup form around the list needs: its best size for the listed items, the skin it is
    /// drawn in, and the tooltip beside the selected item (its title and description, formatted by
    /// <see cref="DaxAutoCompleteTooltipHelper"/>).
    /// </summary>
    public partial class DaxAutoComplete : IAutoCompletePopupControl
    {
        private const int MaxVisibleItems = 12;

        DevExpress.XtraBars.BarManager IAutoCompletePopupControl.BarManager => barManager;
        DevExpress.XtraBars.StandaloneBarDockControl IAutoCompletePopupControl.BarDockControl => standaloneBarDockControl1;
        private TooltipPopupContainerEdit tooltip;

        public bool CurrentSkinIsDark { get; set; }

        /// <summary>Wide enough for the longest listed text and its image, high enough for up to twelve items.</summary>
        public Size CalcBestSize()
        {
            var textWidth = listBox.Items.Select(i => i.Value as AutoCompleteItem)
                .Where(i => i != null)
                .Select(i => TextRenderer.MeasureText(i.DisplayText ?? "", listBox.Font).Width)
                .DefaultIfEmpty(0).Max();
            var itemHeight = Math.Max(listBox.ItemHeight, listBox.Font.Height + 4);
            var toolbarHeight = Height - listBox.Height;
            return new Size(textWidth + 16 + 40, Math.Min(Math.Max(listBox.Items.Count, 1), MaxVisibleItems) * itemHeight + toolbarHeight + 4);
        }

        public void HideTooltips() => tooltip?.ClosePopup();

        private void ShowTooltip()
        {
            if (listBox.SelectedIndex < 0 || SelectedItem is not { } item || string.IsNullOrEmpty(item.TooltipTitle))
            {
                HideTooltips();
                return;
            }
            if (tooltip == null)
            {
                tooltip = new TooltipPopupContainerEdit(this);
                Controls.Add(tooltip);
            }
            var text = DaxAutoCompleteTooltipHelper.GetFallbackTooltip(item.TooltipTitle, item.DisplayText ?? "", item.TooltipDescription);
            var row = listBox.GetItemRectangle(listBox.SelectedIndex);
            tooltip.ShowPopup(new Point(Width, listBox.Top + row.Top), text);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            listBox.SelectedIndexChanged += (_, _) => ShowTooltip();
        }
    }

    /// <summary>
    /// Measures the text of an autocomplete tooltip (HTML tags left out) as it wraps at the width the
    /// tooltips may take beside the editor that shows them.
    /// </summary>
    internal class AutoCompleteTooltipHelper(Control parent)
    {
        private const int MaxWidth = 400;

        public Size CalcBestAutoCompleteTooltipSize(string text, DevExpress.Utils.AppearanceObject appearance)
        {
            var plain = Regex.Replace((text ?? "").Replace("<br>", "\n"), "<[^>]*>", "");
            var font = appearance?.Font ?? parent.Font;
            return TextRenderer.MeasureText(plain, font, new Size(MaxWidth, int.MaxValue), TextFormatFlags.WordBreak);
        }
    }
}
