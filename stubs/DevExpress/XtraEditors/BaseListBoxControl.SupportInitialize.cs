// Stands in for DevExpress's list box controls: their designer initialization (ISupportInitialize),
// which holds back repainting like BeginUpdate/EndUpdate.
using System.ComponentModel;

namespace DevExpress.XtraEditors
{
    public partial class BaseListBoxControl : ISupportInitialize
    {
        public void BeginInit() => BeginUpdate();
        public void EndInit() => EndUpdate();
    }
}
