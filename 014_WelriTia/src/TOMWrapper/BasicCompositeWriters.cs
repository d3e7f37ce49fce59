/*
 * Groups editing commands for a tabular model (moving measures, setting key columns, storage
 * modes, relationship cardinality, level, calculation item and calculation group order, adding,
 * removing and renaming objects) so that each one becomes a single named undo step. Every command
 * first works out the objects that actually need to change and returns early when there are none,
 * so no empty undo batch is opened. The writes then run inside `Batch`, which brackets them with
 * `BeginUpdate`/`EndUpdate` on the model handler. The ordering getters (`GetLevels`,
 * `GetCalculationItems`, `GetCalculationGroupsByPrecedence`) define the list positions that the
 * matching move commands take as their `index`.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelriTia.TOMWrapper;

#region Basic write-set keys

/// <summary>
/// Identifies one settable property by the static type of its declaring metadata class
/// and the property name.
/// </summary>
internal readonly record struct BasicWrite(Type ObjectType, string PropertyName);

#endregion

internal static class BasicCompositeWriters
{
    #region Commands

    public static void SetHomeTable(IReadOnlyCollection<Measure> measures, Table table, IInsertOptions insertOptions, string undoName)
    {
        ArgumentNullException.ThrowIfNull(table, nameof(table));

        // Measures already on the target table are dropped first, so a selection that is entirely
        // in place returns without a batch; the move check then runs on the remaining list as a
        // whole before any measure is moved.
        var toMove = measures.Where(m => m.Table != table).ToList();
        if (toMove.Count == 0)
            return;
        if (table.Handler.Actions.CheckMoveObjects(toMove, table) != CheckMoveObjectsResult.OK)
            throw new InvalidOperationException(string.Format(LocalizableStrings.BasicHomeTableCannotMove, table.Name));

        Batch(table.Handler, undoName, () =>
        {
            foreach (var measure in toMove)
                table.Handler.Actions.MoveObject(measure, table, false, insertOptions);
        });
    }

    public static Column GetKeyColumn(Table table)
        => table.Columns.FirstOrDefault(c => c.IsKey);

    public static void SetKeyColumn(Table table, Column column, string undoName)
    {
        ArgumentNullException.ThrowIfNull(table, nameof(table));
        if (column is not null && column.Table != table)
            throw new ArgumentException(string.Format(LocalizableStrings.BasicColumnNotInTable, column.Name, table.Name), nameof(column));

        // Every key column other than the requested one is collected for clearing, so passing null
        // clears all keys; e.g. with A as the key and B requested, toClear is [A], and the batch
        // sets A false and then B true.
        var toClear = table.Columns.Where(c => c != column && c.IsKey).ToList();
        // Nothing to do when no other column is a key and the requested column is either null or
        // already the key.
        if (toClear.Count == 0 && (column is null || column.IsKey))
            return;

        Batch(table.Handler, undoName, () =>
        {
            foreach (var c in toClear)
                c.IsKey = false;
            if (column is not null)
                column.IsKey = true;
        });
    }

    /// <summary>Null when the table's partitions mix storage modes or there are no partitions.</summary>
    public static ModeType? GetStorageMode(Table table)
    {
        // `Take(2)` stops the scan once a second distinct mode is seen, because one mode is enough
        // to decide the answer; zero or two modes yield null.
        var modes = table.Partitions.Select(p => p.Mode).Distinct().Take(2).ToList();
        return modes.Count == 1 ? modes[0] : null;
    }

    public static void SetStorageMode(
        IReadOnlyCollection<Table> tables,
        ModeType mode,
        string undoName)
    {
        // Only partitions whose mode differs are written; an empty table set or an already uniform
        // mode returns early, and the handler is taken from the first partition that changes.
        var partitions = tables.SelectMany(t => t.Partitions).Where(p => p.Mode != mode).ToList();
        if (partitions.Count == 0)
            return;

        Batch(partitions[0].Handler, undoName, () =>
        {
            foreach (var p in partitions)
                p.Mode = mode;
        });
    }

    public static void SetCardinality(
        IReadOnlyCollection<SingleColumnRelationship> relationships,
        RelationshipEndCardinality from,
        RelationshipEndCardinality to,
        string undoName)
    {
        // A relationship is rewritten when either end differs, and both ends are then set
        // together.
        var toChange = relationships.Where(r => r.FromCardinality != from || r.ToCardinality != to).ToList();
        if (toChange.Count == 0)
            return;

        Batch(toChange[0].Handler, undoName, () =>
        {
            foreach (var r in toChange)
            {
                r.FromCardinality = from;
                r.ToCardinality = to;
            }
        });
    }

    public static IReadOnlyList<Level> GetLevels(Hierarchy hierarchy)
        => hierarchy.Levels.OrderBy(l => l.Ordinal).ToList();

    public static void MoveLevel(Level level, int index, string undoName)
    {
        ArgumentNullException.ThrowIfNull(level, nameof(level));
        var levels = GetLevels(level.Hierarchy);
        var current = IndexOf(levels, level);
        // An out-of-range index is clamped to the first or last position rather than rejected.
        index = Math.Clamp(index, 0, levels.Count - 1);
        if (current == index)
            return;

        // `before` is the ordinal of the level that should follow the moved one: the level now at
        // `index` when moving up, the level after `index` when moving down, or one past the last
        // ordinal at the end; e.g. ordinals 0..3, moving position 0 to 2 gives `before` = 3.
        int before = index < current
            ? levels[index].Ordinal
            : (index + 1 < levels.Count ? levels[index + 1].Ordinal : levels[^1].Ordinal + 1);

        Batch(level.Handler, undoName, () => level.Hierarchy.FixLevelOrder(level, before));
    }

    public static Level AddLevel(Hierarchy hierarchy, Column column, string undoName)
    {
        ArgumentNullException.ThrowIfNull(hierarchy, nameof(hierarchy));
        Level level = null;
        // The new level is captured from inside the batch lambda so it can be returned after the
        // batch closes.
        Batch(hierarchy.Handler, undoName, () => level = hierarchy.AddLevel(column));
        return level;
    }

    public static void Remove(TabularNamedObject obj, string undoName)
    {
        ArgumentNullException.ThrowIfNull(obj, nameof(obj));
        Batch(obj.Handler, undoName, obj.Delete);
    }

    public static void Rename(TabularNamedObject obj, string name, string undoName)
    {
        ArgumentNullException.ThrowIfNull(obj, nameof(obj));
        if (obj.Name == name)
            return;
        Batch(obj.Handler, undoName, () => obj.Name = name);
    }

    /// <summary>
    /// Sorts by `Ordinal`, and ties keep collection order through the original index.
    /// </summary>
    public static IReadOnlyList<CalculationItem> GetCalculationItems(CalculationGroupTable group)
        => group.CalculationItems.Select((item, i) => (item, i)).OrderBy(p => p.item.Ordinal).ThenBy(p => p.i).Select(p => p.item).ToList();

    public static void MoveCalculationItem(CalculationItem item, int index, string undoName)
    {
        ArgumentNullException.ThrowIfNull(item, nameof(item));
        var items = GetCalculationItems(item.CalculationGroupTable);
        var current = IndexOf(items, item);
        index = Math.Clamp(index, 0, items.Count - 1);
        if (current == index)
            return;
        Batch(item.Handler, undoName, () => item.CalculationGroupTable.FixItemOrder(item, index));
    }

    public static CalculationItem AddCalculationItem(CalculationGroupTable group, string undoName)
    {
        ArgumentNullException.ThrowIfNull(group, nameof(group));
        CalculationItem item = null;
        Batch(group.Handler, undoName, () => item = group.AddCalculationItem());
        return item;
    }

    /// <summary>
    /// Compares by reference, not `Equals`, and returns -1 when the item is absent.
    /// </summary>
    private static int IndexOf<T>(IReadOnlyList<T> list, T item) where T : class
    {
        for (var i = 0; i < list.Count; i++)
            if (ReferenceEquals(list[i], item))
                return i;
        return -1;
    }

    #endregion

    #region Calculation group precedence

    /// <summary>
    /// Highest precedence comes first, and equal precedences are ordered by name, ignoring case.
    /// </summary>
    public static IReadOnlyList<CalculationGroupTable> GetCalculationGroupsByPrecedence(Model model)
        => model.CalculationGroups.OrderByDescending(g => g.CalculationGroupPrecedence).ThenBy(g => g.Name, StringComparer.OrdinalIgnoreCase).ToList();

    /// <summary>
    /// Moves a calculation group to <paramref name="index"/> in the list ordering of
    /// <see cref="GetCalculationGroupsByPrecedence"/>; precedence values are rewritten so the
    /// whole list stays distinct while mirroring its order.
    /// </summary>
    public static void MoveCalculationGroup(CalculationGroupTable group, int index, string undoName)
    {
        ArgumentNullException.ThrowIfNull(group, nameof(group));
        var groups = GetCalculationGroupsByPrecedence(group.Model).ToList();
        var current = groups.IndexOf(group);
        index = Math.Clamp(index, 0, groups.Count - 1);
        // A group missing from its model's list is left alone.
        if (current < 0 || current == index)
            return;

        // Existing precedence values, highest group gets the highest value. Duplicates
        // are normalized by assigning a descending sequence instead.
        var values = groups.Select(g => g.CalculationGroupPrecedence).ToList();
        // Duplicate precedences are replaced by a descending sequence, e.g. [5, 5, 1] becomes [2,
        // 1, 0], so that every slot gets a distinct value.
        if (values.Distinct().Count() < values.Count)
            values = Enumerable.Range(0, groups.Count).Reverse().ToList();

        // The slot values stay fixed while the groups are reordered; e.g. A(30), B(20), C(10) with
        // C moved to index 0 gives C=30, A=20, B=10.
        groups.RemoveAt(current);
        groups.Insert(index, group);

        // Only groups whose precedence actually changes are written.
        var writes = groups.Select((g, i) => (Group: g, Precedence: values[i])).Where(w => w.Group.CalculationGroupPrecedence != w.Precedence).ToList();
        Batch(group.Handler, undoName, () =>
        {
            foreach (var (target, precedence) in writes)
                target.CalculationGroupPrecedence = precedence;
        });
    }

    #endregion

    // Internal helpers

    /// <summary>Wraps a write block in a named undo batch.</summary>
    internal static void Batch(TabularModelHandler handler, string undoName, Action write)
    {
        // The exception path still calls `EndUpdate`, with its second argument true, before
        // rethrowing, so every `BeginUpdate` is paired; the success path passes false.
        handler.BeginUpdate(undoName);
        try
        {
            write();
        }
        catch
        {
            handler.EndUpdate(true, true, true);
            throw;
        }
        handler.EndUpdate(true, false, true);
    }
}
