/*
 * Provides a bar combo box for choosing a RefreshType and decides which choices apply to the
 * current selection. The constructor builds the selector and sets it to Automatic. The caller
 * passes bar items to Invalidate: for the selector, it refills the list from GetValidRefreshTypes,
 * and for any item it returns true only for a table, model or database context. RefreshType reads
 * the choice back, and GetScript passes it with the selection to Scripter.ScriptRefresh.
 */
using System;
using System.Linq;
using DevExpress.XtraBars;
using WelriTia.TOMWrapper.Utils;
using WelriTia.UI.Utils;
using static WelriTia.Shared.Interaction.Context;

namespace WelriTia.UI.Services.Actions
{
    class ScriptRefresh : ILinkInvalidator
    {
        /// <summary>
        /// Gives each refresh type its tooltip text; any value not listed yields null.
        /// </summary>
        public static string GetTooltip(RefreshType refreshType)
        {
            return refreshType switch
            {
                RefreshType.Full => "Refresh data and recalculate all dependents.",
                RefreshType.ClearValues => "Clear values in this object and all dependents.",
                RefreshType.Calculate => "Recalculate this object and all its dependents, but only if needed. This does not force recalculation, except for volatile formulas.",
                RefreshType.DataOnly => "Refresh data in this object and clear all dependents.",
                RefreshType.Automatic => "If the object needs to be refreshed and recalculated, refresh and recalculate the object and all its dependents. Applies to a partition if its state is anything other than Ready.",
                RefreshType.Add => "Append data to this partition and recalculate all dependents. This command is valid only for regular partitions and not for calculation partitions.",
                RefreshType.Defragment => "Defragment the data in the specified table. As data is added to or removed from a table, the dictionaries of each column can become polluted with values that no longer exist in the actual column values. The defragment option will clean up the values in the dictionaries that are no longer used.",
                _ => null
            };
        }

        /// <summary>
        /// Editor behind RefreshTypeSelector. It holds every enum value at construction and is
        /// refilled by Invalidate.
        /// </summary>
        DevExpress.XtraEditors.Repository.RepositoryItemComboBox cmbRefreshType;

        public BarEditItem RefreshTypeSelector { get; private set; }
        /// <summary>
        /// Casts EditValue directly. The constructor and Invalidate both set it to Automatic, so a
        /// boxed RefreshType is present after either runs.
        /// </summary>
        public RefreshType RefreshType => (RefreshType)RefreshTypeSelector.EditValue;

        public ScriptRefresh(DevExpress.XtraBars.BarManager barManager)
        {
            InitRefreshTypeSelector(barManager);
        }

        private void InitRefreshTypeSelector(DevExpress.XtraBars.BarManager barManager)
        {
            RefreshTypeSelector = new DevExpress.XtraBars.BarEditItem(barManager);
            RefreshTypeSelector.Visibility = DevExpress.XtraBars.BarItemVisibility.OnlyInRuntime;

            // The manager creates the editor from its registered name, and the cast below reads it
            // as a combo box.
            RefreshTypeSelector.Edit = barManager.RepositoryItems.Add("ComboBoxEdit");
            // Code that holds only the bar item can reach this instance through Tag.
            RefreshTypeSelector.Tag = this;

            cmbRefreshType = RefreshTypeSelector.Edit as DevExpress.XtraEditors.Repository.RepositoryItemComboBox;
            // Users can only pick from the list, not type a value.
            cmbRefreshType.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            cmbRefreshType.Items.AddRange(Enum.GetValues(typeof(RefreshType)));
            // Shows the enum name, so RefreshType.Full displays as "Full". Null values are left to
            // the default formatting.
            cmbRefreshType.FormatEditValue += (s, e) => { if (e.Value != null) { e.Value = Enum.GetName(typeof(RefreshType), e.Value); e.Handled = true; } };
            
            RefreshTypeSelector.EditValue = RefreshType.Automatic;

        }

        public bool Invalidate(BarItem item, WelriTia.Shared.Interaction.Selection selection)
        {
            // Only the selector has its list rebuilt. For other items the method just returns the
            // context check.
            if (item == RefreshTypeSelector)
            {
                // Add valid options:
                cmbRefreshType.Items.Clear();
                // For a Table context this gives every value except Defragment and Add.
                cmbRefreshType.Items.AddRange(GetValidRefreshTypes(selection.Context));
                // None of the three accepted contexts excludes Automatic, so it is always in their
                // lists.
                RefreshTypeSelector.EditValue = RefreshType.Automatic;
            }
            return selection.Context == Table || selection.Context == Model || selection.Context == Database;
        }

        public static RefreshType[] GetValidRefreshTypes(WelriTia.Shared.Interaction.Context currentContext)
        {
            // Enum.GetValues returns an untyped Array, so it is cast to use Except.
            var possibleRefreshTypes = (RefreshType[])Enum.GetValues(typeof(RefreshType));

            // Except keeps the enum order of the remaining values. Any other context gets an empty
            // array.
            return currentContext switch
            {
                Table => possibleRefreshTypes.Except(new[] { RefreshType.Defragment, RefreshType.Add }).ToArray(),
                Model => possibleRefreshTypes.Except(new[] { RefreshType.Add }).ToArray(),
                Database => possibleRefreshTypes.Except(new[] { RefreshType.Defragment }).ToArray(),
                _ => new RefreshType[0]
            };
        }

        public static string GetScript(WelriTia.Shared.Interaction.Selection selection, RefreshType refreshType)
        {
            // Only TabularNamedObject members of the selection reach the script; other selected
            // items are dropped.
            return Scripter.ScriptRefresh(selection.OfType<TOMWrapper.TabularNamedObject>(), refreshType);
        }

    }
}
