using System.Linq;
using WelriTia.Shared.Interaction;
using WelriTia.TOMWrapper;
using WelriTia.UI.Resources;
using WelriTia.UI.Services.Actions;
using WelriTia.UI.Views;

namespace WelriTia
{
    public partial class Main
    {
        private DataPreviewDxView CurrentPreview => viewService.CurrentDocument as DataPreviewDxView;

        /// <summary>
        /// The data preview: a table's explorer context menu opens a preview document of its rows; the
        /// Table Preview menu refreshes the current preview, recalculates its table, and turns its auto
        /// refresh and its following of the explorer's column selection on and off. (Impersonation has no
        /// dialog to pick a user or roles in: DataViewImpersonation stays disabled.)
        /// </summary>
        private void LinkDataPreviewCommands()
        {
            Program.DI<IActionCreator>().CreateAction("TablePreview", (s, m) => s.DirectCount == 1 && s.Direct.First() is Table,
                (s, m) => PreviewTable((Table)s.Direct.First()), null, Strings.TablePreviewCaption, Context.Table | Context.CalculationGroupTable, -1, ActionFlags.ContextMenu);

            UILinker.Link(TablePreviewRefresh, () => CurrentPreview.RefreshData(), () => CurrentPreview != null);
            UILinker.Link(TablePreviewRecalc, () => CurrentPreview.RecalculateTable(), () => CurrentPreview?.CanRecalculateTable == true);
            TablePreviewAutoRefresh.CheckedChanged += (_, _) => { if (CurrentPreview is { } preview) preview.AutoRefresh = TablePreviewAutoRefresh.Checked; };
            TablePreviewTrackColumn.CheckedChanged += (_, _) => { if (CurrentPreview is { } preview) preview.TrackColumnSelectionEnabled = TablePreviewTrackColumn.Checked; };
            viewService.CurrentDocumentChanged += (_, _) =>
            {
                if (CurrentPreview is not { } preview) return;
                TablePreviewAutoRefresh.Checked = preview.AutoRefresh;
                TablePreviewTrackColumn.Checked = preview.TrackColumnSelectionEnabled;
            };
        }

        /// <summary>A new preview document on the table; one the table can't be previewed in is closed again.</summary>
        private void PreviewTable(Table table)
        {
            var preview = viewService.New<DataPreviewDxView>(table.Name);
            try
            {
                preview.Table = table;
            }
            catch
            {
                preview.CloseView();
                throw;
            }
        }
    }
}
