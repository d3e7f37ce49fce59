using System.Linq;
using WelriTia.Shared.Interaction;
using WelriTia.TOMWrapper;
using WelriTia.UI.Resources;
using WelriTia.UI.Services;
using WelriTia.UI.Services.Actions;

namespace WelriTia
{
    public partial class Main
    {
        /// <summary>
        /// The import tables wizard, offered in the explorer's context menu on the model, its Tables and Data
        /// Sources groups and on a data source (which the wizard then starts from); the import inside it is its
        /// own undo step.
        /// </summary>
        private void LinkTableImportCommands()
        {
            var wizard = Program.DI<ITableImportWizardService>();
            Program.DI<IActionCreator>().CreateAction("ImportTables", (s, m) => s.DirectCount <= 1 && wizard.CanShow(s.Direct.FirstOrDefault() as DataSource),
                (s, m) => wizard.ShowAsync(s.Direct.FirstOrDefault() as DataSource), null, Strings.ImportTablesAction, Context.Model | Context.Tables | Context.DataSources | Context.DataSource, -1, ActionFlags.ContextMenu);
        }
    }
}
