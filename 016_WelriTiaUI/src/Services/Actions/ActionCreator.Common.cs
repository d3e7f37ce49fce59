/*
 * Registers the standard model actions through CreateAction and CreateMultiAction, each with an
 * enable test over the current selection and model, an execute delegate, a menu path and the
 * contexts it is valid in. BeginGroup calls between registrations put a separator before the next
 * item. Actions that create objects pass the result to GoTo, which forwards it to the explorer
 * view only when that view exists. The display-folder helpers handle measures, columns and
 * hierarchies, and a folder cache kept per model supplies the folders that Move to Folder offers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelriTia.Shared.Interaction;
using WelriTia.TOMWrapper;
using WelriTia.UI.Resources;
using WelriTia.UI.Utils;
using WelriTia.UI.Views;
using C = WelriTia.Shared.Interaction.Context;

namespace WelriTia.UI.Services.Actions
{
    internal partial class ActionCreator
    {
        /// <summary>
        /// Contexts in which the selection implies a table: the table itself or any object,
        /// collection or item inside it; the per-table create actions are valid in all of them.
        /// </summary>
        private const C TableObjects = C.Table | C.CalculationGroupTable | C.Column | C.Measure | C.Hierarchy | C.Level | C.Partition | C.PartitionCollection | C.CalculationItem | C.CalculationItemCollection | C.Calendar | C.CalendarCollection;

        /// <summary>
        /// The standard model actions of the explorer's context menu and the Model menu: create objects in
        /// the selected table or the model, delete, duplicate, rename, move to a display folder or another
        /// table. Each new object is selected in the explorer.
        /// </summary>
        public void AddCommonActions()
        {
            // Objects in the selected table.
            CreateAction("CreateMeasure", (s, m) => s.HasTable, (s, m) => GoTo(Measure.CreateNew(s.Table)),
                null, @"Create\Measure", TableObjects, -1, ActionFlags.Default);
            // A calculation group table disables this action; the flags lack HideWhenDisabled, so
            // the item stays visible but greyed.
            CreateAction("CreateCalculatedColumn", (s, m) => s.HasTable && s.Table is not CalculationGroupTable, (s, m) => GoTo(CalculatedColumn.CreateNew(s.Table)),
                null, @"Create\Calculated Column", TableObjects, -1, ActionFlags.Default);
            // Calculated tables are excluded here, while calculation group tables are allowed.
            CreateAction("CreateDataColumn", (s, m) => s.HasTable && s.Table is not CalculatedTable, (s, m) => GoTo(DataColumn.CreateNew(s.Table)),
                null, @"Create\Data Column", TableObjects, -1, ActionFlags.Default);
            CreateAction("CreateHierarchy", (s, m) => s.HasTable, (s, m) =>
            {
                // Selected columns from other tables are skipped. With no columns selected, the
                // hierarchy is still created, with no levels.
                var hierarchy = Hierarchy.CreateNew(s.Table);
                // The selected columns become the hierarchy's levels, in the order they were selected.
                foreach (var column in s.Columns.Where(c => c.Table == s.Table)) hierarchy.AddLevel(column);
                GoTo(hierarchy);
            }, null, @"Create\Hierarchy", TableObjects, -1, ActionFlags.Default);
            // The cast holds because the enable test requires a calculation group table.
            CreateAction("CreateCalculationItem", (s, m) => s.HasTable && s.Table is CalculationGroupTable, (s, m) => GoTo(CalculationItem.CreateNew((CalculationGroupTable)s.Table)),
                null, @"Create\Calculation Item", TableObjects, -1, ActionFlags.Default);

            // Objects of the model.
            BeginGroup();
            // These model-level actions pass no test, so ModelAction.Enabled decides from the
            // loaded model and the selection's context alone.
            CreateAction("CreateTable", null, (s, m) => GoTo(Table.CreateNew(m, Strings.NewTableName)),
                null, @"Create\Table", C.Model | C.Tables | C.Table, -1, ActionFlags.Default);
            CreateAction("CreateCalculatedTable", null, (s, m) => GoTo(CalculatedTable.CreateNew(m)),
                null, @"Create\Calculated Table", C.Model | C.Tables | C.Table, -1, ActionFlags.Default);
            CreateAction("CreateCalculationGroup", null, (s, m) => GoTo(CalculationGroupTable.CreateNew(m)),
                null, @"Create\Calculation Group", C.Model | C.Tables | C.Table, -1, ActionFlags.Default);
            // Needs exactly two selected columns in different tables; the first selected column is
            // passed before the last, so selection order fixes the argument order.
            CreateAction("CreateRelationship", (s, m) => s.Columns.Count == 2 && s.Columns.First().Table != s.Columns.Last().Table,
                (s, m) => GoTo(SingleColumnRelationship.CreateNew(m, s.Columns.First(), s.Columns.Last())),
                null, @"Create\Relationship", C.Column | C.Relationships, -1, ActionFlags.Default);
            CreateAction("CreatePerspective", null, (s, m) => GoTo(Perspective.CreateNew(m)),
                null, @"Create\Perspective", C.Model | C.Perspectives | C.Perspective, -1, ActionFlags.Default);
            AddCalendarActions();

            // Starts a separator before the delete and edit actions.
            BeginGroup();
            // One object that cannot be deleted disables the whole action. The caption names the
            // object only when exactly one is selected, otherwise it is the plain delete text.
            CreateAction("Delete", (s, m) => s.Direct.Count > 0 && s.Direct.All(o => o.CanDelete()), (s, m) => Delete(s),
                (s, m) => s.Direct.Count == 1 ? Strings.Delete + " " + s.Direct.First().Name : Strings.Delete,
                "Delete", C.OLAP | C.Groups, -1, ActionFlags.Default | ActionFlags.HideWhenDisabled);
            // The selection is copied to a list before cloning, and the clones are collected into
            // a list before they are selected.
            CreateAction("Duplicate", (s, m) => s.Direct.Count > 0 && s.Direct.All(o => o is IClonableObject),
                (s, m) => GoTo(s.Direct.OfType<IClonableObject>().ToList().Select(o => (ITabularObject)o.Clone(null, true, null)).ToList()),
                null, Strings.DuplicateObject, C.OLAP, -1, ActionFlags.Default | ActionFlags.HideWhenDisabled);
            // Undoable is masked out of Default, so ExecuteAsync opens no undo step around the
            // call that only starts the explorer's inline rename.
            CreateAction("Rename", (s, m) => s.Direct.Count == 1 && s.Direct.First().CanEditName(), (s, m) => ExplorerView?.BeginRename(),
                null, "Rename", C.OLAP | C.Groups, -1, (ActionFlags.Default & ~ActionFlags.Undoable) | ActionFlags.HideWhenDisabled);
            // All selected objects must take a display folder and belong to the selected table.
            // The new path joins the current folder with the default folder name. The selection is
            // copied before the loop, and the moved objects are selected again.
            CreateAction("NewFolder", (s, m) => s.Direct.Count > 0 && s.HasTable && s.Direct.All(o => HasDisplayFolder(o) && (o as ITabularTableObject)?.Table == s.Table),
                (s, m) =>
                {
                    var folder = FolderHelper.ConcatPath(s.CurrentFolder, Strings.NewFolderName);
                    foreach (var obj in s.Direct.ToList()) SetDisplayFolder(obj, folder);
                    GoTo(s.Direct.ToList());
                }, null, Strings.NewFolder, C.Column | C.Measure | C.Hierarchy, -1, ActionFlags.Default | ActionFlags.HideWhenDisabled);
            // Sub-items are the selected table's folders from the model's folder cache; with no
            // root folder the list is empty, and MultiAction.Enabled then turns the action off.
            CreateMultiAction("MoveToFolder", "Move to Folder", (s, m) => s.Direct.All(HasDisplayFolder) && s.HasTable,
                (s, m) => FolderCacheFor(m).BuildFoldersForContainer(s.Table) is { } root ? AllFolders(root) : Enumerable.Empty<ITabularNamedObject>(),
                (s, m, folder) => { foreach (var obj in s.Direct.ToList()) SetDisplayFolder(obj, ((Folder)folder).Path); },
                C.Column | C.Measure | C.Hierarchy);
            // Offers every table of the model except the selected one; each selected measure is
            // moved through the handler's MoveObject.
            CreateMultiAction("MoveToTable", "Move to Table", (s, m) => s.Direct.Count > 0 && s.Direct.All(o => o is Measure),
                (s, m) => m.Tables.Where(t => !s.HasTable || t != s.Table),
                (s, m, table) => { foreach (var measure in s.Measures.ToList()) m.Handler.Actions.MoveObject(measure, (Table)table, true, null); },
                C.Measure);
            // If any object is visible, all are hidden; only a fully hidden selection is made
            // visible. The caption uses the same test, so a mixed selection reads Make Invisible.
            CreateAction("ToggleHidden", (s, m) => s.Direct.Count > 0 && s.Direct.All(o => o is IHideableObject),
                (s, m) => { var hide = s.Direct.OfType<IHideableObject>().Any(o => !o.IsHidden); foreach (var o in s.Direct.OfType<IHideableObject>()) o.IsHidden = hide; },
                (s, m) => s.Direct.OfType<IHideableObject>().Any(o => !o.IsHidden) ? "Make Invisible" : "Make Visible",
                "Visibility", C.Table | C.Column | C.Measure | C.Hierarchy, -1, ActionFlags.Default | ActionFlags.HideWhenDisabled);
        }

        private static bool HasDisplayFolder(ITabularNamedObject obj) => obj is Measure or Column or Hierarchy;

        /// <summary>
        /// Objects of other types are left as they are; callers test HasDisplayFolder first.
        /// </summary>
        private static void SetDisplayFolder(ITabularNamedObject obj, string folder)
        {
            switch (obj)
            {
                case Measure m: m.DisplayFolder = folder; break;
                case Column c: c.DisplayFolder = folder; break;
                case Hierarchy h: h.DisplayFolder = folder; break;
            }
        }

        /// <summary>
        /// The table holds each model's cache without keeping the model alive, and GetValue creates
        /// one cache per model on first use.
        /// </summary>
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Model, FolderCache> folderCaches = new();
        internal static FolderCache FolderCacheFor(Model model) => folderCaches.GetValue(model, _ => new FolderCache());

        /// <summary>
        /// Depth first: each folder comes before its own subfolders, and the root is left out. A
        /// root holding A (with A1) and B yields A, A1, B.
        /// </summary>
        private static IEnumerable<ITabularNamedObject> AllFolders(Folder folder) =>
            folder.Children.OfType<Folder>().SelectMany(f => new ITabularNamedObject[] { f }.Concat(AllFolders(f)));

        /// <summary>
        /// Deletes the selected objects as one step. The user confirms first when an object is referenced
        /// by DAX elsewhere in the model.
        /// </summary>
        private void Delete(Selection selection)
        {
            // Taken once, so the reference check, the message and the deletions all see the same
            // objects.
            var objects = selection.Direct.ToList();
            // Only objects that expose IDaxObject are checked; a single referenced object is
            // enough to prompt.
            var referenced = objects.OfType<IDaxObject>().Any(o => o.ReferencedBy.Count > 0);
            if (referenced)
            {
                var message = objects.Count == 1
                    ? string.Format(Strings.DeleteObjectConfirmation, objects[0].Name)
                    : string.Format(Strings.DeleteMultipleObjectsConfirmation, objects.Count);
                // Any answer but Yes cancels the whole deletion.
                if (messageDialogService.ShowPrompt(Strings.DeleteObjectTitle, message, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                    return;
            }
            foreach (var obj in objects) obj.Delete();
        }

        /// <summary>
        /// Null when the explorer tool view is not a TabularExplorerView; GoTo and Rename then do
        /// nothing.
        /// </summary>
        private TabularExplorerView ExplorerView => toolViewManager[ToolViewType.TabularExplorer].View as TabularExplorerView;

        private void GoTo(ITabularObject obj) => ExplorerView?.GoTo(obj, null);
        private void GoTo(IEnumerable<ITabularObject> objects) => ExplorerView?.GoTo(objects);
    }
}
