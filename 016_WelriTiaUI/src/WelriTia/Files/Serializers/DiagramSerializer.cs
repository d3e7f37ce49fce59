/*
 * Converts the table layout of a data-model diagram to and from JSON. Serialize packs each
 * non-removed table item's name, position, size and column display mode, with the zoom factor and
 * scroll position, into a version-2 model. Deserialize reads the JSON once to learn its version
 * and then picks a parse path. Version 2 and 3 files are read from the first page, and older files
 * from a flat table dictionary. Entries naming tables absent from the loaded model are skipped and
 * listed afterwards in an information message.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Newtonsoft.Json;
using WelriTia.Files.Models;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;
using WelriTia.UI.Resources;
using WelriTia.UI.Services;
using WelriTia.UI.Views;
using WelriTia.UI.Views.Diagram;
using WelriTia.Utils;

namespace WelriTia.Files.Serializers
{
    internal static class DiagramSerializer
    {
        public static string Serialize(DataModelDiagramControl diagramControl)
        {
            // Serialize always writes the version-2 shape, whatever format the diagram was loaded
            // from.
            var serializableModel = new WelriTiaDiagramV2(
                GetSerializableTables(diagramControl),
                diagramControl.OptionsView.ZoomFactor,
                diagramControl.ScrollPos.X,
                diagramControl.ScrollPos.Y);

            return JsonConvert.SerializeObject(serializableModel);
        }

        public static void Deserialize(string json,
            IModelManagerService modelManagerService,
            IMessageDialogService messageDialogService,
            DataModelDiagramControl diagramControl)
        {
            // Names are resolved against the loaded model, so with no model loaded the call
            // returns without touching the diagram.
            if (!modelManagerService.IsModelLoaded)
                return;

            // This first parse only supplies the version and the old flat table list; files below
            // version 2 fall through to the last branch.
            var partialDiagram = JsonConvert.DeserializeObject<WelriTiaDiagramV1>(json);
            if (partialDiagram != null && partialDiagram.version > 3)
            {
                // A file with version 4 or higher stops loading here with an exception instead of
                // being partly read.
                throw new Exception(WelriTia.UI.Resources.Strings.NewWelriTiaVersionNeededForDiagramFileException);
            }
            else if (partialDiagram != null && partialDiagram.version >= 2)
            {
                var diagram = JsonConvert.DeserializeObject<WelriTiaDiagramV2>(json);

                var removedTablesNames = new List<string>();
                var results = new List<(Table table, RectangleF rectF, ColumnDisplayMode columnDisplayMode)>();
                // Only the first page's tables are placed, so this branch expects Pages to hold at
                // least one entry.
                foreach (var obj in diagram.Pages[0].Tables)
                {
                    var table = modelManagerService.ModelHandler.Model.Tables.FindByName(obj.Key);
                    if (table == null)
                    {
                        removedTablesNames.Add(obj.Key);
                        continue;
                    }

                    results.Add((table, obj.Value.GetRect(), obj.Value.ShowColumns));
                }

                // The tables are added in one call inside a wait dialog, with raiseChangedEvents
                // set to false, while the older branch below adds them directly.
                messageDialogService.WaitAction(() =>
                {
                    diagramControl.AddTables(results, raiseChangedEvents: false);
                }, "DeserializeDiagram", UI.Resources.Strings.LoadingDiagramWaitText);

                if (removedTablesNames.Count > 0)
                {
                    var removedTablesMsg = GetRemovedTablesMessage(removedTablesNames);

                    messageDialogService.ShowInformation(
                        UI.Resources.Strings.TablesRemovedFromDiagramMessageTitle,
                        removedTablesMsg);
                }
            }
            else if (partialDiagram != null && partialDiagram.Tables != null && partialDiagram.Tables.Count > 0)
            {
                var removedTablesNames = new List<string>();
                var tablesToBeAddedToDiagram = new List<(Table table, RectangleF rectF, ColumnDisplayMode columnDisplayMode)>();
                foreach (var p in partialDiagram.Tables)
                {
                    var table = modelManagerService.ModelHandler.Model.Tables.FindByName(p.Key);
                    if (table == null)
                    {
                        removedTablesNames.Add(p.Key);
                        continue;
                    }

                    // Old entries that are not TableRectF carry no column mode, so they default to
                    // showing all columns.
                    tablesToBeAddedToDiagram.Add((table, p.Value.GetRect(), (p.Value as TableRectF)?.ShowColumns ?? ColumnDisplayMode.AllColumns));
                }

                diagramControl.AddTables(tablesToBeAddedToDiagram, raiseChangedEvents: false);

                if (removedTablesNames.Count > 0)
                {
                    string removedTablesMsg = GetRemovedTablesMessage(removedTablesNames);
                    messageDialogService.ShowInformation(UI.Resources.Strings.TablesRemovedFromDiagramMessageTitle, removedTablesMsg);
                }
            }
        }

        private static string GetRemovedTablesMessage(IList<string> notFound)
        {
            // The base message gets the missing count and the first missing name, which alone is
            // enough when only one table is gone.
            string msg = Smart.Format(Strings.RemovedTablesFromDiagramMessage, notFound.Count, notFound.FirstOrDefault());

            if (notFound.Count == 1)
                return msg;

            // With 15 missing tables the header for the first ten is used and only ten names
            // follow, while 3 missing tables get the multiple-tables header and all three names.
            string firstTablesText = notFound.Count > 10 ? Strings.NamesOfFirst10RemovedTablesInDiagram : Strings.NamesOfMultipleTablesRemovedFromDiagram;
            string formattedNames = string.Join(Environment.NewLine, notFound.Take(10));
            return Smart.Concat(msg, firstTablesText, Environment.NewLine, Environment.NewLine, formattedNames);
        }

        private static Dictionary<string, TableRectF> GetSerializableTables(DataModelDiagramControl diagramControl)
        {
            // Removed tables are dropped and the rest are ordered by name, so the same layout
            // produces the same key order, and a duplicate name would make ToDictionary throw.
            return diagramControl.Items
                .OfType<TableDiagramItem>()
                .Where(t => !t.Table.IsRemoved)
                .OrderBy(t => t.Table.Name)
                .ToDictionary(
                    t => t.Table.Name,
                    t => new TableRectF(new RectangleF(t.Position, t.Size), t.ColumnDisplayMode)
                );
        }
    }
}
