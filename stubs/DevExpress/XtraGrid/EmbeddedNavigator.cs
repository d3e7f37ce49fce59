// Stands in for DevExpress (GridControl.EmbeddedNavigator, ControlNavigator): the grid's record
// navigator, shown under the rows as its text ("Row {0} of {1}": the focused row and the row count)
// while UseEmbeddedNavigator is set. Its buttons keep their visibility only (no buttons are drawn).
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace DevExpress.XtraEditors
{
    public class NavigatorButton { public bool Visible { get; set; } = true; }

    public class NavigatorButtons
    {
        public NavigatorButton Append { get; } = new();
        public NavigatorButton CancelEdit { get; } = new();
        public NavigatorButton Edit { get; } = new();
        public NavigatorButton EndEdit { get; } = new();
        public NavigatorButton Remove { get; } = new();
    }

    public class ControlNavigator : Label
    {
        private readonly DevExpress.XtraGrid.GridControl grid;
        private string textStringFormat = "Record {0} of {1}";

        public ControlNavigator(DevExpress.XtraGrid.GridControl grid)
        {
            this.grid = grid;
            Dock = DockStyle.Bottom;
            AutoSize = false;
            Height = 20;
            TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        }

        public NavigatorButtons Buttons { get; } = new();

        public string TextStringFormat { get => textStringFormat; set { textStringFormat = value; UpdateText(); } }

        internal void UpdateText()
        {
            var view = grid.MainView as DevExpress.XtraGrid.Views.Grid.GridView;
            var count = view?.RowCount ?? 0;
            try { Text = string.Format(textStringFormat ?? "", count == 0 ? 0 : view.FocusedRowHandle + 1, count); }
            catch (FormatException) { Text = textStringFormat; }
        }
    }
}

namespace DevExpress.XtraGrid
{
    public partial class GridControl
    {
        private ControlNavigator embeddedNavigator;

        public ControlNavigator EmbeddedNavigator
        {
            get
            {
                if (embeddedNavigator != null) return embeddedNavigator;
                embeddedNavigator = new ControlNavigator(this) { Visible = false };
                Controls.Add(embeddedNavigator);
                DataSourceChanged += (_, _) =>
                {
                    // docked after the view's rows are laid out, so it keeps its strip under them
                    embeddedNavigator.Visible = UseEmbeddedNavigator;
                    embeddedNavigator.SendToBack();
                    embeddedNavigator.UpdateText();
                };
                return embeddedNavigator;
            }
        }
    }
}
