// Stands in for DevExpress: the designer's BeginInit/EndInit (ISupportInitialize) on the panel, tab control,
// layout items and vertical grids; initialisation does nothing more in these stand-ins.
using System.ComponentModel;

namespace DevExpress.XtraEditors
{
    public partial class PanelControl : ISupportInitialize
    {
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }
}

namespace DevExpress.XtraTab
{
    public partial class XtraTabControl : ISupportInitialize
    {
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }
}

namespace DevExpress.XtraLayout
{
    public abstract partial class BaseLayoutItem : ISupportInitialize
    {
    }
}

namespace DevExpress.XtraVerticalGrid
{
    public abstract partial class VGridControlBase : ISupportInitialize
    {
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }
}
