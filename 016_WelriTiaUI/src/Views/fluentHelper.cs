/*
 * Builds TreeList columns fluently. The AddColumn extension creates a TreeListFluent, and each Add
 * call queues a configured column and returns the same builder so calls can be chained. Nothing
 * reaches the tree until Flush adds all queued columns in one AddRange and empties the queue.
 * Visible order follows queue position, so columns chained on one builder keep their call order.
 */
using DevExpress.Utils;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using System.Collections.Generic;

namespace WelriTia.UI.Views
{
    static class FluentStarter
    {
        /// <summary>
        /// Starts a new builder on every call, so later columns must be chained on the returned
        /// builder; otherwise they get their own queue and indexes.
        /// </summary>
        public static TreeListFluent AddColumn(this TreeList tree, string caption,string fieldName, int width, string toolTip = null)
        {
            TreeListFluent fluent = new TreeListFluent(tree);
            return fluent.AddColumn(caption,fieldName,width,toolTip);
        }
    }

    class TreeListFluent
    {
        readonly TreeList tree;

        /// <summary>
        /// Columns waiting for Flush; their count gives the next VisibleIndex.
        /// </summary>
        readonly List<TreeListColumn> addedColumns;

        public TreeListFluent(TreeList tree)
        {
            this.tree = tree;
            addedColumns = new List<TreeListColumn>();
        }

        public TreeListFluent AddColumn(string caption, string fieldName, int width, string toolTip = null)
        {
            // VisibleIndex is the queue position, so the first column gets 0 and the second gets
            // 1. After Flush clears the queue, numbering restarts at 0.
            addedColumns.Add(new TreeListColumn
            {
                Caption = caption,
                FieldName = fieldName,
                Width = width,
                VisibleIndex = addedColumns.Count,
                ToolTip = toolTip
            });

            return this;
        }

        public TreeListFluent AddDateTimeColumn(string caption, string fieldName, int width, string toolTip = null)
        {
            var column = new TreeListColumn()
            {
                Caption = caption,
                FieldName = fieldName,
                Width = width,
                VisibleIndex = addedColumns.Count,
                ToolTip = toolTip
            };
            // Far alignment right-aligns the cell text in a left-to-right layout.
            column.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Far;
            column.Format.FormatType = FormatType.DateTime;

            addedColumns.Add(column);

            return this;
        }

        public TreeListFluent AddNumberColumn(string caption, string fieldName, int width, string toolTip = null)
        {
            var column = new TreeListColumn()
            {
                Caption = caption,
                FieldName = fieldName,
                Width = width,
                VisibleIndex = addedColumns.Count,
                ToolTip = toolTip
            };
            column.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Far;
            column.Format.FormatType = FormatType.Numeric;
            // "n0" shows a whole number with thousands separators, so 1234.5 appears as 1,235
            // under en-US culture.
            column.Format.FormatString = "n0";

            addedColumns.Add(column);

            return this;
        }
        public TreeListFluent AddPercentageColumn(string caption, string fieldName, int width, string toolTip = null)
        {
            var column = new TreeListColumn()
            {
                Caption = caption,
                FieldName = fieldName,
                Width = width,
                VisibleIndex = addedColumns.Count,
                ToolTip = toolTip
            };
            column.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Far;
            column.Format.FormatType = FormatType.Numeric;
            // "p2" multiplies by 100 and shows two decimals, so 0.1234 appears as 12.34% under
            // en-US culture.
            column.Format.FormatString = "p2";

            addedColumns.Add(column);

            return this;
        }

        public TreeListFluent Flush()
        {
            // With an empty queue, Flush leaves the tree unchanged; it returns the builder either
            // way.
            if (addedColumns.Count > 0)
            {
                tree.Columns.AddRange(addedColumns.ToArray());
                addedColumns.Clear();
            }

            return this;
        }
    }
}
