// Stands in for DevExpress: the property grid's find panel options (DevExpress.XtraVerticalGrid). The find
// panel itself is not shown; the options keep their values.
namespace DevExpress.XtraVerticalGrid
{
    public class VGridOptionsFind
    {
        public string FindFilterColumns { get; set; } = "*";
        public FindPanelVisibility Visibility { get; set; }
    }

    public partial class PropertyGridControl
    {
        public VGridOptionsFind OptionsFind { get; } = new VGridOptionsFind();
    }
}
