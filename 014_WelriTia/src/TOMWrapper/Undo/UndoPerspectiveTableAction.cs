/*
 * Records a table being added to or removed from a perspective, and reverses or replays that
 * change. Undo and Redo choose between AddIfMissing and RemoveIfEmpty according to ActionType.
 * Both methods check the current state first and do nothing when there is nothing to change. After
 * a change, both notify the tree so its perspective display updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AnalysisServices.Tabular;

namespace WelriTia.TOMWrapper.Undo
{
    internal sealed class UndoPerspectiveTableAction : IUndoAction
    {
        public UndoPerspectiveTableAction(Perspective perspective, Table table, UndoAddRemoveActionType actionType)
        {
            this.Perspective = perspective;
            this.Table = table;
            this.ActionType = actionType;
        }

        public Perspective Perspective { get; }
        public Table Table { get; }
        public UndoAddRemoveActionType ActionType { get; }

        public string ActionName => ActionType == UndoAddRemoveActionType.Add ? "add perspective table" :
            "remove perspective table";

        public bool SemanticChange => false;
        public bool Consequent { get; set; }

        public void Undo()
        {
            if (ActionType == UndoAddRemoveActionType.Add) RemoveIfEmpty();
            else AddIfMissing();
        }

        public void Redo()
        {
            if (ActionType == UndoAddRemoveActionType.Add) AddIfMissing();
            else RemoveIfEmpty();
        }

        private void AddIfMissing()
        {
            var tables = Perspective.MetadataObject.PerspectiveTables;
            // A table that is already present is not added twice, and no notification is raised.
            if (tables.Contains(Table.Name)) return;

            tables.Add(new PerspectiveTable { Table = Table.MetadataObject });
            Table.Handler.Tree.OnPerspectiveValueChanged(Table);
        }

        private void RemoveIfEmpty()
        {
            var tables = Perspective.MetadataObject.PerspectiveTables;
            var perspectiveTable = tables.Find(Table.Name);
            // Removal is skipped when the table is absent, or when it still has columns, measures
            // or hierarchies in this perspective, so those entries are not dropped along with it.
            if (perspectiveTable is null
                || perspectiveTable.PerspectiveColumns.Count > 0
                || perspectiveTable.PerspectiveMeasures.Count > 0
                || perspectiveTable.PerspectiveHierarchies.Count > 0) return;

            tables.Remove(perspectiveTable);
            Table.Handler.Tree.OnPerspectiveValueChanged(Table);
        }

        public string GetSummary()
        {
            // For example, adding table Sales to perspective P gives "Added table {Sales} to
            // perspective {P}"; the tripled braces print literal braces around each name.
            return $"{(ActionType == UndoAddRemoveActionType.Add ? "Added" : "Removed")} table {{{Table.Name}}} {(ActionType == UndoAddRemoveActionType.Add ? "to" : "from")} perspective {{{Perspective.Name}}}";
        }
    }
}
