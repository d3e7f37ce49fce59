using System;
using System.Linq;
using DevExpress.XtraVerticalGrid;
using DevExpress.XtraVerticalGrid.Rows;
using WelriTia.TOMWrapper;

namespace WelriTia.UI.Controls
{
    /// <summary>
    /// The property grid of the Properties tool window. An object of the model that is removed (a
    /// delete, an undo of its creation, a reload) may still be selected in it; such a selection is
    /// stale: its values are not read, and the grid reports it through
    /// <see cref="StaleSelectionDetected"/> so its owner can unbind it.
    /// </summary>
    public class TabularObjectPropertyGridControl : PropertyGridControl
    {
        public event EventHandler StaleSelectionDetected;

        public bool HasStaleSelection => SelectedObjects.OfType<ITabularObject>().Any(o => o.IsRemoved);

        public override object GetCellValue(BaseRow row, int recordIndex)
        {
            if (!HasStaleSelection) return base.GetCellValue(row, recordIndex);
            StaleSelectionDetected?.Invoke(this, EventArgs.Empty);
            return null;
        }
    }
}
