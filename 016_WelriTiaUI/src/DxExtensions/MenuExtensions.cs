using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Menu;
using WelriTia.UI.Resources;

namespace WelriTia.UI.DxExtensions
{
    /// <summary>Menu entries the grids and trees share, and filling an image combo box from an enum.</summary>
    public static class MenuExtensions
    {
        /// <summary>On a column header menu: a check item that locks the column widths (no resizing while checked).</summary>
        public static void AddLockColumnWidthsPopupMenuOption(this GridView view, DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventArgs e)
        {
            if (view == null || e.MenuType != GridMenuType.Column || e.Menu == null) return;
            e.Menu.Items.Add(new DXMenuCheckItem(Strings.LockColumnWidthsMenuItem, !view.OptionsCustomization.AllowColumnResizing, null,
                (s, _) => view.OptionsCustomization.AllowColumnResizing = !((DXMenuCheckItem)s).Checked) { BeginGroup = true });
        }

        /// <summary>The same check item on the tree's column header menu, from now on.</summary>
        public static void AddLockColumnWidthsPopupMenuOption(this TreeList tree)
        {
            tree.PopupMenuShowing += (_, e) =>
            {
                if (e.MenuType != TreeListMenuType.Column || e.Menu == null) return;
                e.Menu.Items.Add(new DXMenuCheckItem(Strings.LockColumnWidthsMenuItem, !tree.OptionsCustomization.AllowColumnResizing, null,
                    (s, _) => tree.OptionsCustomization.AllowColumnResizing = !((DXMenuCheckItem)s).Checked) { BeginGroup = true });
            };
        }

        /// <summary>On a tree's column menu: a check item per column that shows or hides it, except the columns that always show.</summary>
        public static void AddShowHideColumns(this TreeListMenu menu, IEnumerable<TreeListColumn> alwaysVisible)
        {
            var keep = new HashSet<TreeListColumn>(alwaysVisible);
            var first = true;
            foreach (var column in menu.TreeList.Columns.Where(c => !keep.Contains(c)).ToList())
            {
                menu.Items.Add(new DXMenuCheckItem(column.Caption, column.Visible, null, (s, _) => column.Visible = ((DXMenuCheckItem)s).Checked) { BeginGroup = first });
                first = false;
            }
        }

        /// <summary>One item per value of the enum, shown by the description the function gives it.</summary>
        public static void SetItems<TEnum>(this RepositoryItemImageComboBox properties, Func<TEnum, string> getDescription) where TEnum : struct, Enum
        {
            properties.Items.Clear();
            foreach (TEnum value in Enum.GetValues(typeof(TEnum)))
                properties.Items.Add(new ImageComboBoxItem(getDescription(value), value));
        }
    }
}
