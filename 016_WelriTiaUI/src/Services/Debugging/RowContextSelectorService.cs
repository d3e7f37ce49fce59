using System;
using System.Data;
using System.Windows.Forms;
using Dax.Debugger;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using WelriTia.UI.Resources;

namespace WelriTia.UI.Services.Debugging
{
  /// <summary>
  /// Shows the rows a row context iterates (as the debug session queries them) and moves the row
  /// context to the row the user picks. RowIndex is 1-based, the grid's rows 0-based.
  /// </summary>
  internal class RowContextSelectorService(IMessageDialogService messageDialogs) : IRowContextSelectorService
  {
    public bool Show(IDebugSession session, CallStackItem rowContext)
    {
      DataTable rows;
      try
      {
        rows = session.GetRowContextData(rowContext);
      }
      catch (Exception ex)
      {
        messageDialogs.ShowError(Strings.UnableToGenerateRowContextDax, ex.Message, ex);
        return false;
      }
      // With nothing to choose from, this returns false without a message.
      if (rows == null || rows.Rows.Count == 0) return false;

      using var form = new XtraForm { Text = Strings.BrowseRowContextIterator, StartPosition = FormStartPosition.CenterParent, Width = 640, Height = 420, MinimizeBox = false, ShowInTaskbar = false };
      var view = new GridView();
      view.OptionsBehavior.Editable = false;
      var grid = new GridControl { Dock = DockStyle.Fill };
      grid.MainView = view;
      grid.DataSource = rows;
      var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
      var cancel = new SimpleButton { Text = Strings.Cancel, DialogResult = DialogResult.Cancel };
      var ok = new SimpleButton { Text = "OK", DialogResult = DialogResult.OK };
      buttons.Controls.AddRange([cancel, ok]);
      form.Controls.Add(grid);
      form.Controls.Add(buttons);
      form.AcceptButton = ok;
      form.CancelButton = cancel;
      view.DoubleClick += (s, e) => { form.DialogResult = DialogResult.OK; form.Close(); };
      // Clamps RowIndex to 1..row count, then makes it 0-based: RowIndex 0 focuses the first row,
      // and 50 with 10 rows focuses the last (handle 9).
      view.FocusedRowHandle = (int)Math.Min(Math.Max(rowContext.RowIndex, 1), rows.Rows.Count) - 1;

      // A negative handle means no data row is focused, and the row context is left as it was.
      if (form.ShowDialog() != DialogResult.OK || view.FocusedRowHandle < 0) return false;
      // The handle follows the grid's sorting, so it is turned into the table's row index and then
      // back to 1-based.
      rowContext.RowIndex = view.GetDataSourceRowIndex(view.FocusedRowHandle) + 1;
      return true;
    }
  }
}
