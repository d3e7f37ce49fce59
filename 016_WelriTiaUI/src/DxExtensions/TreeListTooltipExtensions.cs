using DevExpress.Utils;
using DevExpress.XtraTreeList;

namespace WelriTia.UI.DxExtensions
{
    internal static class TreeListTooltipExtensions
    {
        /// <summary>Column header tooltips (the columns' ToolTip texts) may hold HTML markup.</summary>
        public static void EnableColumnHeaderHtmlTooltips(this TreeList tree)
        {
            tree.ToolTipController ??= new ToolTipController();
            tree.ToolTipController.AllowHtmlText = true;
        }
    }
}
