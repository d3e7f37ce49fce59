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
        /// own undo step. Update table schema, on the selected tables in the context menu and the Model menu,
        /// compares them with their sources and applies the confirmed differences as one undo step.
        /// </summary>
        private void LinkTableImportCommands()
        {
            var wizard = Program.DI<ITableImportWizardService>();
            var actions = Program.DI<IActionCreator>();
            actions.CreateAction("ImportTables", (s, m) => s.DirectCount <= 1 && wizard.CanShow(s.Direct.FirstOrDefault() as DataSource),
                (s, m) => wizard.ShowAsync(s.Direct.FirstOrDefault() as DataSource), null, Strings.ImportTablesAction, Context.Model | Context.Tables | Context.DataSources | Context.DataSource, -1, ActionFlags.ContextMenu);
            var schemaCompare = Program.DI<ISchemaCompareService>();
            actions.CreateAction("UpdateTableSchema", (s, m) => schemaCompare.CanCompareSchema(s.Tables),
                (s, m) => schemaCompare.CompareSchemaAsync(s.Tables.ToList(), new SchemaCompareOptions()), null, Strings.UpdateTableSchema, Context.Table, -1, ActionFlags.ContextMenu | ActionFlags.ModelMenu);
        }
    }
}
