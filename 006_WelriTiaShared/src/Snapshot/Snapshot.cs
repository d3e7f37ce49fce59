/*
 * Captures a read-only copy of a tabular model's tables, measures, columns, hierarchies and KPIs
 * so it can later be matched against a live model or another snapshot. SnapshotModel builds its
 * tables, and each table builds its child objects with a back-reference to itself. A second
 * constructor chain copies an existing snapshot, keeping only the tables and table objects
 * accepted by callbacks. Each snapshot object keeps a weak reference, a name and a lineage tag,
 * and tries them in that order to resolve or match. The extension methods go the other way, from a
 * TOM object to its snapshot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Linq;
using Dax.Metadata.Extractor;
using Microsoft.AnalysisServices.Tabular;
using WelriTia.TOMWrapper;
using TE = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.Shared.Snapshot
{
    /// <summary>
    /// A read-only, ordered collection of objects of type <typeparamref name="T"/> that are accessible by index and by name.
    /// </summary>
    internal class SnapshotCollection<T> : IReadOnlyList<T> where T: INamedSnapshotObject
    {
        /// <summary>
        /// Name index over the same items as the list, built with the collection's comparer;
        /// ordinal case-insensitive by default.
        /// </summary>
        private readonly Dictionary<string, T> dictionary;
        /// <summary>
        /// Keeps the source enumeration order, which drives indexing by position and enumeration.
        /// </summary>
        private readonly List<T> list;

        /// <summary>
        /// Defaults to case-insensitive lookup, so "Sales" and "sales" are the same key.
        /// </summary>
        public SnapshotCollection(IEnumerable<T> items) : this(items, StringComparer.OrdinalIgnoreCase)
        {
        }

        public SnapshotCollection(IEnumerable<T> items, IEqualityComparer<string> equalityComparer)
        {
            // The items are materialized once here, so later changes to the source sequence do not
            // affect the collection.
            list = items.ToList();
            // ToDictionary throws ArgumentException when two items have names that are equal under
            // the comparer, so a duplicate name fails construction instead of silently replacing
            // an entry.
            dictionary = list.ToDictionary(v => v.Name, equalityComparer);
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown name; use FindByName or ContainsKey when
        /// absence is expected.
        /// </summary>
        public T this[string name] => dictionary[name];

        public T this[int index] => list[index];

        public int Count => list.Count;

        public System.Collections.Generic.IEnumerator<T> GetEnumerator() => list.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => list.GetEnumerator();

        public override string ToString() => $"({typeof(T).Name} objects: {list.Count})";

        public bool ContainsKey(string name) => dictionary.ContainsKey(name);

        /// <summary>
        /// Uses List.Contains, so this tests equality of T itself, not a name match.
        /// </summary>
        public bool Contains(T item) => list.Contains(item);

        /// <summary>
        /// Returns default, which is null for the snapshot classes, instead of throwing when the
        /// name is absent.
        /// </summary>
        public T? FindByName(string name) => dictionary.GetValueOrDefault(name);
    }

    /// <summary>
    /// Root of a snapshot tree, holding the model name, description and one snapshot per table.
    /// </summary>
    internal class SnapshotModel
    {
        public SnapshotModel(WelriTia.TOMWrapper.Model model) : this(model.MetadataObject)
        {
        }
        public SnapshotModel(TE.Model model)
        {
            Name = model.Name;
            Description = model.Description;
            // Passes this so each table gets a back-reference to the model that owns it.
            Tables = model.Tables.Select(t => new SnapshotTable(this, t)).ToSnapshotCollection();
        }

        /// <summary>
        /// Copies an existing snapshot; includeTable receives the new model being built and a table
        /// name, and only tables it accepts are copied, each filtered again by includeTableObject.
        /// </summary>
        public SnapshotModel(SnapshotModel source, Func<SnapshotModel, string, bool> includeTable, Func<SnapshotTable, string, bool> includeTableObject)
        {
            Name = source.Name;
            Description = source.Description;
            Tables = source.Tables.Where(t => includeTable(this, t.Name)).Select(t => new SnapshotTable(this, t, includeTableObject)).ToSnapshotCollection();
        }

        public string Name { get; }
        public string Description { get; }
        public SnapshotCollection<SnapshotTable> Tables { get; }

        public override string ToString() => Name;

    }

    /// <summary>
    /// Describes common abilities of an object that can be snapshotted.
    /// The goal is to be able to match two snapshots of the same C# object,
    /// even if the execution of the C# script results in the creation of a new copy of the object.
    /// </summary>
    internal abstract class SnapshotObject<T> : INamedSnapshotObject where T : TE.NamedMetadataObject
    {
        /// <summary>
        /// Weak, so the snapshot does not keep the TOM object alive; once collected, Resolve falls
        /// back to ResolveCore.
        /// </summary>
        private readonly WeakReference<T> _reference;

        public SnapshotObject(T tomObject)
        {
            _reference = new WeakReference<T>(tomObject);
            Name = tomObject.Name;
        }

        /// <summary>
        /// Shares the source's WeakReference instance instead of creating a new one, so a SetTarget
        /// made by Resolve on either object is seen by both.
        /// </summary>
        public SnapshotObject(SnapshotObject<T> source)
        {
            _reference = source._reference;
            Name = source.Name;
        }

        public string Name { get; }

        public abstract string LineageTag { get; }

        /// <summary>
        /// Returns the cached TOM object only if it is still alive, not removed and owned by the
        /// given model; otherwise it looks the object up through ResolveCore and re-points the weak
        /// reference on success, or returns null.
        /// </summary>
        public T? Resolve(TE.Model model)
        {
            if (_reference.TryGetTarget(out T? tomObject) && !tomObject.IsRemoved && tomObject.Model == model)
                return tomObject;

            // If the reference reports that the object is either removed or belongs to a different model, we'll go look it up in the model
            tomObject = ResolveCore(model);
            if (tomObject != null) _reference.SetTarget(tomObject);
            return tomObject;
        }

        TE.NamedMetadataObject? INamedSnapshotObject.Resolve(TE.Model model)
        {
            return Resolve(model);
        }

        bool INamedSnapshotObject.Matches(INamedSnapshotObject other)
        {
            // Objects only match when their runtime types are identical, so a snapshot of one kind
            // never matches a snapshot of another kind.
            return other is SnapshotObject<T> so && GetType() == other.GetType() && Matches(so);
        }

        /// <summary>
        /// True only while the referenced TOM object is still alive and is the same instance as
        /// obj.
        /// </summary>
        public bool IsRef(T obj)
        {
            return _reference.TryGetTarget(out T? target) && target == obj;
        }

        /// <summary>
        /// Tries the cheapest and most exact test first: both snapshots point at the same live TOM
        /// object, then they share a non-empty lineage tag, then the subclass rule in MatchesCore.
        /// </summary>
        public virtual bool Matches(SnapshotObject<T> other)
        {
            if (_reference.TryGetTarget(out T? target) && other.IsRef(target)) return true;
            if (other.IsLineage(LineageTag)) return true;
            return MatchesCore(other);
        }

        protected abstract T? ResolveCore(TE.Model model);

        protected abstract bool MatchesCore(SnapshotObject<T> other);

        public override string ToString() => Name;
    }

    internal static class SnapshotObjectExtensions
    {
        /// <summary>
        /// An empty or null lineage tag never matches, so two objects that both lack a tag are not
        /// treated as the same object.
        /// </summary>
        public static bool IsLineage<T>(this SnapshotObject<T> obj, string lineageTag) where T : TE.NamedMetadataObject
            => !string.IsNullOrEmpty(obj.LineageTag) && obj.LineageTag == lineageTag;
        /// <summary>
        /// These overloads let callers compare a snapshot directly with a TOM object by its lineage
        /// tag.
        /// </summary>
        public static bool IsLineage(this SnapshotObject<TE.Table> obj, TE.Table compare) => IsLineage(obj, compare.LineageTag);
        public static bool IsLineage(this SnapshotObject<TE.Measure> obj, TE.Measure compare) => IsLineage(obj, compare.LineageTag);
        public static bool IsLineage(this SnapshotObject<TE.Column> obj, TE.Column compare) => IsLineage(obj, compare.LineageTag);
        public static bool IsLineage(this SnapshotObject<TE.Hierarchy> obj, TE.Hierarchy compare) => IsLineage(obj, compare.LineageTag);
        public static bool IsLineage(this SnapshotObject<TE.Level> obj, TE.Level compare) => IsLineage(obj, compare.LineageTag);
    }

    internal class SnapshotTable : SnapshotObject<TE.Table>
    {
        public SnapshotTable(SnapshotModel model, TE.Table table) : base(table)
        {
            Model = model;
            LineageTag = table.LineageTag;
            IsHidden = table.IsHidden;
            IsPrivate = table.IsPrivate;
            Description = table.Description;
            // True if at least one partition reports DirectQuery mode; a table with no partitions
            // gets false.
            UsesDirectQuery = table.Partitions.Any(p => p.GetMode() == TE.ModeType.DirectQuery);
            IsUnique = ComputeIsUnique(table);
            // CalcItemCount stays 0 for ordinary tables.
            if (table.CalculationGroup != null)
            {
                IsCalcGroup = true;
                CalcItemCount = table.CalculationGroup.CalculationItems.Count;
            }
            // Child snapshots are created with this table as their owner, so their own resolution
            // and matching go through this table.
            Measures = table.Measures.Select(m => new SnapshotMeasure(this, m)).ToSnapshotCollection();
            Columns = table.Columns.Select(c => new SnapshotColumn(this, c)).ToSnapshotCollection();
            Hierarchies = table.Hierarchies.Select(h => new SnapshotHierarchy(this, h)).ToSnapshotCollection();
        }
        /// <summary>
        /// Copy constructor used by the filtering model constructor; includeTableObject receives
        /// the new table and each measure, column or hierarchy name, and only accepted objects are
        /// copied.
        /// </summary>
        public SnapshotTable(SnapshotModel model, SnapshotTable table, Func<SnapshotTable,string,bool> includeTableObject) : base(table)
        {
            Model = model;
            LineageTag = table.LineageTag;
            IsHidden = table.IsHidden;
            IsPrivate = table.IsPrivate;
            Description = table.Description;
            UsesDirectQuery = table.UsesDirectQuery;
            IsUnique = table.IsUnique;
            IsCalcGroup = table.IsCalcGroup;
            CalcItemCount = table.CalcItemCount;
            // Here m is a SnapshotMeasure, so this calls the copy constructor, which keeps the
            // source's weak reference and lineage tag.
            Measures = table.Measures.Where(m => includeTableObject(this, m.Name)).Select(m => new SnapshotMeasure(this, m)).ToSnapshotCollection();
            Columns = table.Columns.Where(c => includeTableObject(this,c.Name)).Select(c => new SnapshotColumn(this, c)).ToSnapshotCollection();
            Hierarchies = table.Hierarchies.Where(h => includeTableObject(this, h.Name)).Select(h => new SnapshotHierarchy(this, h)).ToSnapshotCollection();
        }

        public SnapshotModel Model { get; }
        public override string LineageTag { get; }
        public bool IsHidden { get; }
        public bool IsPrivate { get; }
        public string Description { get; }
        public SnapshotCollection<SnapshotHierarchy> Hierarchies { get; }
        public SnapshotCollection<SnapshotColumn> Columns { get; }
        public SnapshotCollection<SnapshotMeasure> Measures { get; }
        public bool IsCalcGroup { get; }
        public int CalcItemCount { get; }
        public bool UsesDirectQuery { get; }
        public bool IsUnique { get; }

        /// <summary>
        /// A table is unique if a single row is guaranteed for each instance of a filter context at the table's grain.
        /// There are multiple ways a table can be unique:<br/>
        /// 1. The table has a key column (a column with <see cref="TE.Column.IsKey"/> set to true).<br />
        /// 2. The table is on the 1-side of a relationship (the to-side of a many-to-one relationship).<br />
        ///
        /// Examples of non-unique tables include:<br />
        /// 1. A fact table with no keys (e.g. a table with only measures).<br />
        /// 2. A table with a composite key (multiple columns that uniquely identify a row, but no single column<br />
        ///    on its own can be considered a unique key). Such composite keys are instead typically modelled<br />
        ///    as separate tables (e.g. create a 1-to-many relationship to a "dimension" table that has the unique composite key).
        /// </summary>
        private static bool ComputeIsUnique(TE.Table table)
        {
            // Any column with IsKey set is enough, without checking relationships.
            if (table.Columns.Any(c => c.IsKey)) return true;
            // Checks only single-column relationships, and accepts the table on either end whose
            // cardinality is One, so a table on the one side of a one-to-many or one-to-one
            // relationship counts as unique.
            return table.Model.Relationships.OfType<TE.SingleColumnRelationship>().Any(r => 
                r.ToTable == table && r.ToCardinality == TE.RelationshipEndCardinality.One
             ||
                r.FromTable == table && r.FromCardinality == TE.RelationshipEndCardinality.One
            );
        }

        protected override TE.Table? ResolveCore(TE.Model model)
        {
            // Lineage tag lookup takes priority, so a renamed table still resolves; an empty tag
            // skips straight to the name lookup.
            var result = string.IsNullOrEmpty(LineageTag) ? null : model.Tables.FindByLineageTag(LineageTag);
            result ??= model.Tables.Find(Name);
            return result;
        }

        /// <summary>
        /// Last-resort match by name, reached only after the reference and lineage checks in
        /// Matches fail.
        /// </summary>
        protected override bool MatchesCore(SnapshotObject<TE.Table> other) => Name.EqualsI(other.Name);
    }

    internal class SnapshotColumn : SnapshotObject<TE.Column>
    {
        /// <summary>
        /// Stored as a name instead of a snapshot because sibling columns may not exist yet while
        /// this table's columns are being built.
        /// </summary>
        private readonly string? sortByColumnName;

        public SnapshotColumn(SnapshotTable table, TE.Column column) : base(column)
        {
            Table = table;
            LineageTag = column.LineageTag;
            IsHidden = column.IsHidden;
            IsAvailableInMDX = column.IsAvailableInMDX;
            FormatString = column.FormatString;
            Description = column.Description;
            DisplayFolder = column.DisplayFolder;
            IsKey = column.IsKey;
            DataType = column.DataType;
            Type = column.Type;
            // Null when the column has no sort-by column.
            sortByColumnName = column.SortByColumn?.Name;
        }
        public SnapshotColumn(SnapshotTable table, SnapshotColumn source) : base(source)
        {
            Table = table;
            LineageTag = source.LineageTag;
            IsHidden = source.IsHidden;
            IsAvailableInMDX = source.IsAvailableInMDX;
            FormatString = source.FormatString;
            Description = source.Description;
            DisplayFolder = source.DisplayFolder;
            IsKey = source.IsKey;
            DataType = source.DataType;
            Type = source.Type;
            sortByColumnName = source.sortByColumnName;
        }
        public SnapshotTable Table { get; }
        public override string LineageTag { get; }
        public bool IsHidden { get; }
        public bool IsAvailableInMDX { get; }
        public string FormatString { get; }
        public string Description { get; }
        public string DisplayFolder { get; }
        public bool IsKey { get; }
        public TE.DataType DataType { get; }
        public TE.ColumnType Type { get; }

        /// <summary>
        /// Looked up in this column's own table through the string indexer, which throws if the
        /// sort-by column was left out of a filtered copy.
        /// </summary>
        public SnapshotColumn? SortByColumn => sortByColumnName == null ? null : Table.Columns[sortByColumnName];

        protected override TE.Column? ResolveCore(TE.Model model)
        {
            // A column cannot resolve unless its table resolves first, because the lookup is
            // scoped to that table.
            var table = Table.Resolve(model);
            if (table == null) return null;
            return table.Columns.FindByLineageTag(LineageTag) ?? table.Columns.Find(Name);
        }

        /// <summary>
        /// Requires both the owning tables to match and the column names to agree, so same-named
        /// columns in different tables do not match.
        /// </summary>
        protected override bool MatchesCore(SnapshotObject<TE.Column> other) => other is SnapshotColumn otherColumn
            && Table.Matches(otherColumn.Table) && Name.EqualsI(otherColumn.Name);
    }

    internal class SnapshotMeasure : SnapshotObject<TE.Measure>
    {
        public SnapshotMeasure(SnapshotTable table, TE.Measure measure) : base(measure)
        {
            Table = table;
            LineageTag = measure.LineageTag;
            IsHidden = measure.IsHidden;
            FormatString = measure.FormatString;
            Description = measure.Description;
            DisplayFolder = measure.DisplayFolder;
            DataType = measure.DataType;
            if (measure.KPI != null)
            {
                // The KPI snapshot is created only for measures that have one; otherwise KPI stays
                // null.
                KPI = new SnapshotKPI(this, measure.KPI);
            }
        }

        public SnapshotMeasure(SnapshotTable table, SnapshotMeasure source) : base(source)
        {
            Table = table;
            LineageTag = source.LineageTag;
            IsHidden = source.IsHidden;
            FormatString = source.FormatString;
            Description = source.Description;
            DisplayFolder = source.DisplayFolder;
            DataType = source.DataType;
            // The copy shares the source's KPI object, whose Measure property still refers to the
            // source measure.
            KPI = source.KPI;
        }

        public SnapshotTable Table { get; }
        public override string LineageTag { get; }
        public bool IsHidden { get; }
        public string FormatString { get; }
        public string Description { get; }
        public string DisplayFolder { get; }
        public TE.DataType DataType { get; }

        public SnapshotKPI? KPI { get; }

        /// <summary>
        /// Searches the owning table first, then every table in model order, so a measure moved to
        /// another table is still found; in each table the lineage tag is tried before the name,
        /// and the first hit wins.
        /// </summary>
        protected override TE.Measure? ResolveCore(TE.Model model)
        {
            TE.Measure? result = null;
            var table = Table.Resolve(model);
            if (table != null)
            {
                result = (!string.IsNullOrEmpty(LineageTag) ? table.Measures.FindByLineageTag(LineageTag) : null) ?? table.Measures.Find(Name);
                if (result != null) return result;
            }
            foreach (var t in model.Tables)
            {
                result = (!string.IsNullOrEmpty(LineageTag) ? t.Measures.FindByLineageTag(LineageTag) : null) ?? t.Measures.Find(Name);
                if (result != null) return result;
            }
            return result;
        }

        /// <summary>
        /// Unlike columns, measures match by name alone, without comparing tables.
        /// </summary>
        protected override bool MatchesCore(SnapshotObject<TE.Measure> other) => other is SnapshotMeasure otherMeasure
            && Name.EqualsI(otherMeasure.Name);
    }

    internal class SnapshotKPI
    {
        public SnapshotKPI(SnapshotMeasure measure, TE.KPI kpi)
        {
            Measure = measure;

            StatusDescription = kpi.StatusDescription;
            StatusGraphic = kpi.StatusGraphic;
            TargetDescription = kpi.TargetDescription;
            TargetFormatString = kpi.TargetFormatString;
            TrendDescription = kpi.TrendDescription;
            TrendGraphic = kpi.TrendGraphic;

            // Each Has flag records only whether the corresponding expression is present; the
            // expressions themselves are not kept.
            HasStatus = !string.IsNullOrWhiteSpace(kpi.StatusExpression);
            HasTarget = !string.IsNullOrWhiteSpace(kpi.TargetExpression);
            HasTrend = !string.IsNullOrEmpty(kpi.TrendExpression);
        }

        public SnapshotMeasure Measure { get; }

        public string? StatusDescription { get; }
        public string? StatusGraphic { get; }
        public string? TargetDescription { get; }
        public string? TargetFormatString { get; }
        public string? TrendDescription { get; }
        public string? TrendGraphic { get; }
        public bool HasStatus { get; }
        public bool HasTarget { get; }
        public bool HasTrend { get; }
    }

    internal static class SnapshotModelExtensions
    {
        /// <summary>
        /// Finds the snapshot of a live measure: first within the snapshot of its table by name,
        /// then across all tables by live reference, then by lineage tag, then by name; returns
        /// null for a null measure.
        /// </summary>
        public static SnapshotMeasure? FindSnapshot(this SnapshotModel model, TE.Measure? measure)
        {
            if (measure is null) return null;
            var table = model.FindSnapshot(measure.Table);
            if (table != null)
            {
                var found = table.Measures.FindByName(measure.Name);
                if (found != null)
                {
                    // Inside the owning table a name hit is returned even if neither the reference
                    // nor the lineage tag matches.
                    if (found.IsRef(measure)) return found;
                    if (found.IsLineage(measure)) return found;
                    if (found != null) return found; // found is the best-effort match, by name
                }
            }
            // Each fallback rescans every measure of every table, so a measure renamed in the
            // model is still found through its live reference or lineage tag.
            return model.Tables.SelectMany(t => t.Measures).FirstOrDefault(m => m.IsRef(measure))
                ?? model.Tables.SelectMany(t => t.Measures).FirstOrDefault(m => m.IsLineage(measure))
                ?? model.Tables.SelectMany(t => t.Measures).FirstOrDefault(m => m.Name.EqualsI(measure.Name))
                ;
        }

        /// <summary>
        /// Same search as for measures, but outside the owning table only the live reference and
        /// the lineage tag are tried, with no name fallback.
        /// </summary>
        public static SnapshotColumn? FindSnapshot(this SnapshotModel model, TE.Column? column)
        {
            if (column is null) return null;
            var table = model.FindSnapshot(column.Table);
            if (table != null)
            {
                var found = table.Columns.FindByName(column.Name);
                if (found != null)
                {
                    if (found.IsRef(column)) return found;
                    if (found.IsLineage(column)) return found;
                    if (found != null) return found; // found is the best-effort match, by name
                }
            }
            return model.Tables.SelectMany(t => t.Columns).FirstOrDefault(m => m.IsRef(column))
                ?? model.Tables.SelectMany(t => t.Columns).FirstOrDefault(m => m.IsLineage(column));
        }

        /// <summary>
        /// Follows the same order as the column lookup: by name in the owning table, then by
        /// reference or lineage across all tables.
        /// </summary>
        public static SnapshotHierarchy? FindSnapshot(this SnapshotModel model, TE.Hierarchy? hierarchy)
        {
            if (hierarchy is null) return null;
            var table = model.FindSnapshot(hierarchy.Table);
            if (table != null)
            {
                var found = table.Hierarchies.FindByName(hierarchy.Name);
                if (found != null)
                {
                    if (found.IsRef(hierarchy)) return found;
                    if (found.IsLineage(hierarchy)) return found;
                    if (found != null) return found; // found is the best-effort match, by name
                }
            }
            return model.Tables.SelectMany(t => t.Hierarchies).FirstOrDefault(m => m.IsRef(hierarchy))
                ?? model.Tables.SelectMany(t => t.Hierarchies).FirstOrDefault(m => m.IsLineage(hierarchy));
        }

        /// <summary>
        /// Returns the name hit only when it is the same object by reference or lineage; otherwise
        /// it scans all tables by reference, then by lineage, and only then falls back to the name
        /// hit, which may be null.
        /// </summary>
        public static SnapshotTable? FindSnapshot(this SnapshotModel model, TE.Table? table)
        {
            if (table is null) return null;
            var found = model.Tables.FindByName(table.Name);
            if (found != null)
            {
                if (found.IsRef(table)) return found;
                if (found.IsLineage(table)) return found;
            }
            // Example: a TOM table renamed from "Sales" to "Revenue" has no snapshot named
            // "Revenue", so the reference scan finds the snapshot still named "Sales".
            return model.Tables.FirstOrDefault(t => t.IsRef(table))
                ?? model.Tables.FirstOrDefault(t => t.IsLineage(table))
                ?? found;
        }
    }
}
