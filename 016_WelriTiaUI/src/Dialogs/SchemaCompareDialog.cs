/*
 * Shows compare rows as a two-level tree in a modal dialog where only the tick column can be
 * edited. Ticking or unticking a row writes the value to its CompareItem and copies it to that
 * row's direct children, both in their records and in their shown cells. Confirm builds the
 * dialog, shows it over the active form and reports whether OK was pressed. The caller then reads
 * PerformOperation on the same items it passed in.
 */
using System.Collections.Generic;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using WelriTia.UI.Services;
using DesignerStrings = WelriTia.DesignerStrings;

namespace WelriTia.UI.Dialogs
{
    /// <summary>
    /// Lists the schema compare rows (tables with their column imports, removals and updates) with a
    /// tick box each; OK applies the ticked rows.
    /// </summary>
    internal class SchemaCompareDialog : XtraForm
    {
        private readonly TreeList treeList = new TreeList { Dock = DockStyle.Fill };

        public SchemaCompareDialog(IList<CompareItem> items)
        {
            Text = Resources.Strings.SchemaCompare;
            Size = new Size(1000, 500);
            StartPosition = FormStartPosition.CenterParent;

            // Rows are nested by ID and ParentID. A row whose ParentID is -1 sits at the top
            // level, so tables must carry -1 as their ParentID.
            treeList.KeyFieldName = nameof(CompareItem.ID);
            treeList.ParentFieldName = nameof(CompareItem.ParentID);
            treeList.RootValue = -1;
            var check = new RepositoryItemCheckEdit();
            treeList.RepositoryItems.Add(check);
            treeList.Columns.AddVisible(nameof(CompareItem.PerformOperation), "").ColumnEdit = check;
            treeList.Columns.AddVisible(nameof(CompareItem.Object), DesignerStrings.SchemaCompareDialog_colObject_Caption);
            treeList.Columns.AddVisible(nameof(CompareItem.Operation), DesignerStrings.SchemaCompareDialog_colOperation_Caption);
            treeList.Columns.AddVisible(nameof(CompareItem.SourceColumn), DesignerStrings.SchemaCompareDialog_colSourceColumn_Caption);
            treeList.Columns.AddVisible(nameof(CompareItem.SourceDataTypeName), DesignerStrings.SchemaCompareDialog_colSourceDataType_Caption);
            treeList.Columns.AddVisible(nameof(CompareItem.SourceDescription), DesignerStrings.SchemaCompareDialog_colSourceDescription_Caption);
            treeList.Columns.AddVisible(nameof(CompareItem.ImportedSourceColumn), DesignerStrings.SchemaCompareDialog_colImportedSourceColumn_Caption);
            treeList.Columns.AddVisible(nameof(CompareItem.ImportedDataTypeName), DesignerStrings.SchemaCompareDialog_colImportedDataType_Caption);
            // Every column except the tick column is read-only, so the grid only changes
            // PerformOperation.
            foreach (var column in treeList.Columns)
                column.OptionsColumn.AllowEdit = column.FieldName == nameof(CompareItem.PerformOperation);
            treeList.CellValueChanged += (s, e) =>
            {
                // A table row's tick applies to all of its columns.
                if (treeList.GetDataRecordByNode(e.Node) is CompareItem item && e.Value is bool value)
                {
                    item.PerformOperation = value;
                    // Only direct child nodes are visited, so grandchildren keep their ticks. Each
                    // child gets the value both in its record and in its shown cell.
                    foreach (DevExpress.XtraTreeList.Nodes.TreeListNode child in e.Node.Nodes)
                        if (treeList.GetDataRecordByNode(child) is CompareItem childItem) { childItem.PerformOperation = value; child.SetValue(e.Column, value); }
                }
            };
            // The data source is set after the columns and the handler exist, so ExpandAll and
            // BestFitColumns work on the loaded rows.
            treeList.DataSource = items;
            treeList.ExpandAll();
            treeList.BestFitColumns();

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            var cancel = new SimpleButton { Text = Resources.DevExpressStrings.StringId_XtraMessageBoxCancelButtonText, DialogResult = DialogResult.Cancel, AutoSize = true };
            var ok = new SimpleButton { Text = Resources.DevExpressStrings.StringId_XtraMessageBoxOkButtonText, DialogResult = DialogResult.OK, AutoSize = true };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            // The tree is added before the bottom panel. In docking order the panel then takes its
            // strip first, and the tree fills what is left.
            Controls.Add(treeList);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>True when the user confirms the rows (with their ticks as left).</summary>
        public static bool Confirm(IList<CompareItem> items)
        {
            // The handler writes ticks to the items at once, so ticks changed before Cancel stay
            // on them. Only a true result means they should be applied.
            using var dialog = new SchemaCompareDialog(items);
            return dialog.ShowDialog(Form.ActiveForm) == DialogResult.OK;
        }
    }
}
