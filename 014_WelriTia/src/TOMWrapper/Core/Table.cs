/*
 * Wraps the TOM table objects of a tabular model: plain tables, calculated tables, calculation
 * group tables, and the calculation group and calculation items a calculation group table holds. A
 * table's constructor builds wrapper collections that read the TOM table's child collections
 * through lambdas. WrapChildren then wraps the TOM children already present into those
 * collections. Each CreateNew builds a TOM table with one partition and passes it to Add, which
 * brackets adding, wrapping and initialising in one handler update. Editable properties write to
 * the TOM object through SetValue, and GetExpression and SetExpression route each
 * ExpressionProperty to the matching property.
 */
using System.ComponentModel;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.TOMWrapper
{
    public class Table : TabularNamedObject, ITabularObjectContainer, IHideableObject, IDescriptionObject, IAnnotationObject, IDaxObject, IDaxDependantObject, ILineageTagObject
    {
        /// <summary>
        /// Hides the base MetadataObject with a typed view over the same field, so setting either
        /// one changes both; the `as` cast gives null if the base holds something other than a
        /// TOM.Table.
        /// </summary>
        internal new TOM.Table MetadataObject { get => base.MetadataObject as TOM.Table; set => base.MetadataObject = value; }
        /// <summary>The relationships that start or end at this table.</summary>
        [Browsable(false)] public IEnumerable<SingleColumnRelationship> UsedInRelationships => Model.Relationships.Where(r => r.FromTable == this || r.ToTable == this);

        /// <summary>
        /// The collection lambdas read MetadataObject on every call, so they follow the wrapper's
        /// current TOM table; the collections start empty until WrapChildren fills them.
        /// </summary>
        protected Table(TOM.Table table, TabularModelHandler handler) : base(table, handler)
        {
            Columns = new WrapperCollection<Column, TOM.Column, TOM.Table>("Columns", this, () => MetadataObject.Columns);
            Measures = new WrapperCollection<Measure, TOM.Measure, TOM.Table>("Measures", this, () => MetadataObject.Measures);
            Hierarchies = new WrapperCollection<Hierarchy, TOM.Hierarchy, TOM.Table>("Hierarchies", this, () => MetadataObject.Hierarchies);
            Partitions = new WrapperCollection<Partition, TOM.Partition, TOM.Table>("Partitions", this, () => MetadataObject.Partitions);
            Sets = new WrapperCollection<Set, TOM.Set, TOM.Table>("Sets", this, () => MetadataObject.Sets);
            // Unlike the other collections, Calendars gets the TOM calendar collection evaluated
            // once, here, from the TOM table passed to the constructor.
            Calendars = new CalendarCollection("Calendars", MetadataObject.Calendars, this);
        }

        public WrapperCollection<Column, TOM.Column, TOM.Table> Columns { get; }
        public WrapperCollection<Measure, TOM.Measure, TOM.Table> Measures { get; }
        public WrapperCollection<Hierarchy, TOM.Hierarchy, TOM.Table> Hierarchies { get; }
        public WrapperCollection<Partition, TOM.Partition, TOM.Table> Partitions { get; }
        public WrapperCollection<Set, TOM.Set, TOM.Table> Sets { get; }
        [Browsable(false)] public CalendarCollection Calendars { get; }

        /// <summary>The data columns of the table (the columns its partitions load).</summary>
        [Browsable(false)] public IEnumerable<DataColumn> DataColumns => Columns.OfType<DataColumn>();

        /// <summary>What the tree shows under the table: its measures, columns, hierarchies and sets.</summary>
        public virtual IEnumerable<ITabularNamedObject> GetChildren() =>
            Measures.Cast<ITabularNamedObject>().Concat(Columns).Concat(Hierarchies).Concat(Sets);

        /// <summary>The annotation that places a table in a group of the tree.</summary>
        internal const string TableGroupAnnotation = "WelriTia_TableGroup";

        /// <summary>The group of the tree that shows the table (kept in an annotation; empty for none).</summary>
        [Category("Basic"), Description("The group the table is shown in, in the tree.")]
        public string TableGroup
        {
            // A missing annotation reads as an empty string, so callers never get null from the
            // getter.
            get => GetAnnotation(TableGroupAnnotation) ?? string.Empty;
            // Whitespace-only input passes null to SetAnnotation and other input is trimmed: "
            // Sales " is stored as "Sales".
            set => SetAnnotation(TableGroupAnnotation, string.IsNullOrWhiteSpace(value) ? null : value.Trim());
        }

        /// <summary>
        /// Each setter hands SetValue the property name, the current value, the new value and a
        /// lambda; the lambda is the only place the TOM object is written.
        /// </summary>
        public bool IsHidden { get => MetadataObject.IsHidden; set => SetValue(nameof(IsHidden), IsHidden, value, v => MetadataObject.IsHidden = v); }
        [Browsable(false)] public bool IsVisible => !IsHidden;
        /// <summary>
        /// Carriage returns are stripped so "a\r\nb" is stored as "a\nb"; a null value stays null
        /// through the ?. call.
        /// </summary>
        public string Description { get => MetadataObject.Description; set => SetValue(nameof(Description), Description, value?.Replace("\r", ""), v => MetadataObject.Description = v); }
        public string DataCategory { get => MetadataObject.DataCategory; set => SetValue(nameof(DataCategory), DataCategory, value, v => MetadataObject.DataCategory = v); }
        public string LineageTag { get => MetadataObject.LineageTag; set => SetValue(nameof(LineageTag), LineageTag, value, v => MetadataObject.LineageTag = v); }
        public string SourceLineageTag { get => MetadataObject.SourceLineageTag; set => SetValue(nameof(SourceLineageTag), SourceLineageTag, value, v => MetadataObject.SourceLineageTag = v); }

        /// <summary>
        /// The name is wrapped in single quotes with inner quotes doubled, so O'Brien becomes
        /// 'O''Brien'; the full name and the table name reuse this form.
        /// </summary>
        [Browsable(false)] public string DaxObjectName => "'" + Name.Replace("'", "''") + "'";
        [Browsable(false)] public string DaxObjectFullName => DaxObjectName;
        [Browsable(false)] public string DaxTableName => DaxObjectName;
        /// <summary>
        /// The reference lists are built on first read and then kept for the life of the wrapper.
        /// </summary>
        private Utils.ReferencedByList referencedBy;
        [Browsable(false)] public Utils.ReferencedByList ReferencedBy => referencedBy ??= new Utils.ReferencedByList(this);

        private Utils.DependsOnList dependsOn;
        [Browsable(false)] public Utils.DependsOnList DependsOn => dependsOn ??= new Utils.DependsOnList(this);

        private RowLevelSecurityIndexer rowLevelSecurity;
        /// <summary>The table's row filters, by role.</summary>
        public RowLevelSecurityIndexer RowLevelSecurity => rowLevelSecurity ??= new RowLevelSecurityIndexer(null, this);

        /// <summary>Whether the table has an incremental refresh policy (setting it creates or removes the policy).</summary>
        public bool EnableRefreshPolicy
        {
            // The getter only tests whether a policy exists; setting true makes the lambda attach
            // a new, empty TOM.RefreshPolicy, and setting false removes the policy.
            get => MetadataObject.RefreshPolicy != null;
            set => SetValue(nameof(EnableRefreshPolicy), EnableRefreshPolicy, value, v => MetadataObject.RefreshPolicy = v ? new TOM.RefreshPolicy() : null);
        }

        /// <summary>
        /// The wrapper is built on the first read while a TOM policy exists and then kept; when no
        /// policy exists the property returns null without clearing the cached wrapper.
        /// </summary>
        private RefreshPolicy refreshPolicy;
        /// <summary>The table's refresh policy (null without one).</summary>
        [Browsable(false)] public RefreshPolicy RefreshPolicy => MetadataObject.RefreshPolicy == null ? null : refreshPolicy ??= new RefreshPolicy(this);

        /// <summary>The M expression of the refresh policy, which its partitions are made from.</summary>
        public string SourceExpression
        {
            get => MetadataObject.RefreshPolicy?.SourceExpression;
            // Without a refresh policy the lambda writes nothing, so the value only reaches TOM
            // while a policy exists; the getter then reads null.
            set => SetValue(nameof(SourceExpression), SourceExpression, value?.Replace("\r", ""), v => { if (MetadataObject.RefreshPolicy != null) MetadataObject.RefreshPolicy.SourceExpression = v; });
        }

        /// <summary>The M expression whose result tells the policy which partitions to refresh.</summary>
        public string PollingExpression
        {
            get => MetadataObject.RefreshPolicy?.PollingExpression;
            set => SetValue(nameof(PollingExpression), PollingExpression, value?.Replace("\r", ""), v => { if (MetadataObject.RefreshPolicy != null) MetadataObject.RefreshPolicy.PollingExpression = v; });
        }

        /// <summary>The source kind of the table's data: its first partition's, or PolicyRange under a refresh policy.</summary>
        [Browsable(false)]
        public TOM.PartitionSourceType SourceType => MetadataObject.Partitions.Count > 0 ? MetadataObject.Partitions[0].SourceType
            : MetadataObject.RefreshPolicy != null ? TOM.PartitionSourceType.PolicyRange : TOM.PartitionSourceType.None;

        /// <summary>
        /// Cached in the same way as the refresh policy wrapper: built on the first read while the
        /// TOM table has a calculation group.
        /// </summary>
        private CalculationGroup calculationGroup;
        /// <summary>The calculation group the table holds (null for other tables).</summary>
        [Browsable(false)] public CalculationGroup CalculationGroup => MetadataObject.CalculationGroup == null ? null : calculationGroup ??= new CalculationGroup(this);

        /// <summary>The DAX table expression that client tools show for drill-through on the table's measures.</summary>
        public string DefaultDetailRowsExpression
        {
            get => MetadataObject.DefaultDetailRowsDefinition?.Expression;
            // Carriage returns are stripped before the value reaches the lambda that writes TOM.
            set => SetValue(nameof(DefaultDetailRowsExpression), DefaultDetailRowsExpression, value?.Replace("\r", ""), v =>
            {
                // A null or empty value removes the whole detail rows definition; otherwise a
                // missing definition is created first, then its expression is set. Setting ""
                // therefore makes the getter return null.
                if (string.IsNullOrEmpty(v)) MetadataObject.DefaultDetailRowsDefinition = null;
                else (MetadataObject.DefaultDetailRowsDefinition ??= new TOM.DetailRowsDefinition()).Expression = v;
            });
        }

        /// <summary>
        /// A plain table lists only the detail rows expression and has no default expression; the
        /// derived tables override both members.
        /// </summary>
        public virtual IEnumerable<ExpressionProperty> GetExpressionProperties() { yield return ExpressionProperty.DetailRowsExpression; }
        public virtual ExpressionProperty? DefaultExpressionProperty => null;

        /// <summary>
        /// After Validate, any property that reaches here is answered with the detail rows
        /// expression, the only property the base table lists.
        /// </summary>
        public virtual string GetExpression(ExpressionProperty property)
        {
            property.Validate(this);
            return DefaultDetailRowsExpression;
        }

        public virtual void SetExpression(ExpressionProperty property, string expression)
        {
            property.Validate(this);
            DefaultDetailRowsExpression = expression;
        }

        /// <summary>
        /// Wraps every TOM child already on the table into the matching wrapper collection,
        /// including calendars; Add calls this after the table is in the model's collection, and
        /// CalculationGroupTable extends it with its items.
        /// </summary>
        internal override void WrapChildren()
        {
            foreach (TOM.Column c in MetadataObject.Columns) WrapperFactory.Wrap(c, Columns);
            foreach (TOM.Measure m in MetadataObject.Measures) WrapperFactory.Wrap(m, Measures);
            foreach (TOM.Hierarchy h in MetadataObject.Hierarchies) WrapperFactory.Wrap(h, Hierarchies);
            foreach (TOM.Partition p in MetadataObject.Partitions) WrapperFactory.Wrap(p, Partitions);
            foreach (TOM.Set st in MetadataObject.Sets) WrapperFactory.Wrap(st, Sets);
            Calendars.CreateChildrenFromMetadata();
        }

        /// <summary>Creates a table with one partition (M when the settings ask for Power Query partitions).</summary>
        public static Table CreateNew(Model parent, string name = null)
        {
            // A blank name falls back to "New Table", and GetNewName makes the name unique among
            // the model's tables.
            var tom = new TOM.Table { Name = parent.Tables.GetNewName(string.IsNullOrWhiteSpace(name) ? "New Table" : name) };
            // A lineage tag is only assigned from compatibility level 1540 upward.
            if (parent.Handler.CompatibilityLevel >= 1540) tom.LineageTag = Guid.NewGuid().ToString();
            // The single partition takes the table's name; its source is an empty M or query
            // source, depending on the handler's setting.
            tom.Partitions.Add(new TOM.Partition
            {
                Name = tom.Name,
                Source = parent.Handler.Settings.UsePowerQueryPartitionsByDefault ? new TOM.MPartitionSource() : new TOM.QueryPartitionSource(),
            });
            return Add(parent, new Table(tom, parent.Handler));
        }

        /// <summary>Adds a measure to the table (the scripts' way of creating one).</summary>
        public Measure AddMeasure(string name = null, string expression = null) => Measure.CreateNew(this, name, expression);

        /// <summary>
        /// Shared by every CreateNew: the table is added to the model, then its existing TOM
        /// children are wrapped, then DoInit runs, all between BeginUpdate and EndUpdate.
        /// </summary>
        private protected static T Add<T>(Model parent, T table) where T : Table
        {
            parent.Handler.BeginUpdate("Add table");
            parent.Tables.Add(table);
            table.WrapChildren();
            table.DoInit();
            parent.Handler.EndUpdate();
            return table;
        }

        /// <summary>
        /// Every table may be deleted, and the message is always null.
        /// </summary>
        public override bool CanDelete(out string message)
        {
            message = null;
            return true;
        }

        /// <summary>Removes the relationships and the perspective and role entries that name this table.</summary>
        public override void RemoveReferences()
        {
            // The relationship list is copied with ToList before deleting, because each Delete
            // changes Model.Relationships, which UsedInRelationships enumerates; the table
            // permissions are copied for the same reason before they are removed.
            foreach (var r in UsedInRelationships.ToList()) r.Delete();
            foreach (var role in Model.Roles)
                foreach (var tp in role.TablePermissions.Where(tp => tp.Table == this).ToList()) role.TablePermissions.Remove(tp);
        }
    }

    /// <summary>A table whose single partition is a DAX expression.</summary>
    public sealed class CalculatedTable : Table
    {
        private CalculatedTable(TOM.Table table, TabularModelHandler handler) : base(table, handler) { }

        /// <summary>
        /// Reads the first partition's source on every access and casts it, so it throws if the
        /// table has no partition or if that source is not calculated.
        /// </summary>
        private TOM.CalculatedPartitionSource Source => (TOM.CalculatedPartitionSource)MetadataObject.Partitions[0].Source;

        public string Expression { get => Source.Expression; set => SetValue(nameof(Expression), Expression, value?.Replace("\r", ""), v => Source.Expression = v); }

        public static CalculatedTable CreateNew(Model parent, string name = null, string expression = null)
        {
            // A blank name falls back to "New Calculated Table"; the expression goes into the
            // source as given, null included, without the carriage return stripping the Expression
            // setter applies.
            var tom = new TOM.Table { Name = parent.Tables.GetNewName(string.IsNullOrWhiteSpace(name) ? "New Calculated Table" : name) };
            tom.Partitions.Add(new TOM.Partition { Name = tom.Name, Source = new TOM.CalculatedPartitionSource { Expression = expression } });
            return Add(parent, new CalculatedTable(tom, parent.Handler));
        }

        /// <summary>
        /// Expression comes before the detail rows expression and is the default; GetExpression
        /// sends every other property to the base, which validates it.
        /// </summary>
        public override IEnumerable<ExpressionProperty> GetExpressionProperties() => new[] { ExpressionProperty.Expression, ExpressionProperty.DetailRowsExpression };
        public override ExpressionProperty? DefaultExpressionProperty => ExpressionProperty.Expression;
        public override string GetExpression(ExpressionProperty property) => property == ExpressionProperty.Expression ? Expression : base.GetExpression(property);

        public override void SetExpression(ExpressionProperty property, string expression)
        {
            if (property == ExpressionProperty.Expression) Expression = expression;
            else base.SetExpression(property, expression);
        }
    }

    /// <summary>A table holding a calculation group and its items.</summary>
    public sealed class CalculationGroupTable : Table
    {
        /// <summary>
        /// The items are read through the table's TOM calculation group on each call, so the table
        /// must hold a CalculationGroup whenever the collection is used.
        /// </summary>
        private CalculationGroupTable(TOM.Table table, TabularModelHandler handler) : base(table, handler)
        {
            CalculationItems = new CalculationItemCollection("CalculationItems", this, () => MetadataObject.CalculationGroup.CalculationItems);
        }

        public override ObjectType ObjectType => ObjectType.CalculationGroupTable;

        public CalculationItemCollection CalculationItems { get; }

        /// <summary>The selection expressions of the group (from level 1605), then the table's detail rows.</summary>
        public override IEnumerable<ExpressionProperty> GetExpressionProperties()
        {
            // Below compatibility level 1605 only the detail rows expression is listed; from 1605
            // on, the four selection expressions come first.
            if (Handler.CompatibilityLevel >= 1605)
            {
                yield return ExpressionProperty.MultipleOrEmptySelectionExpression;
                yield return ExpressionProperty.MultipleOrEmptySelectionFormatStringExpression;
                yield return ExpressionProperty.NoSelectionExpression;
                yield return ExpressionProperty.NoSelectionFormatStringExpression;
            }
            yield return ExpressionProperty.DetailRowsExpression;
        }

        /// <summary>
        /// Both MultipleOrEmpty properties map to one TOM expression object and both NoSelection
        /// properties to the other, so a format string shares its object with the matching
        /// expression. With create set, a missing object is created and attached to the group.
        /// </summary>
        private TOM.CalculationGroupExpression SelectionExpression(ExpressionProperty p, bool create)
        {
            var cg = MetadataObject.CalculationGroup;
            var multiple = p is ExpressionProperty.MultipleOrEmptySelectionExpression or ExpressionProperty.MultipleOrEmptySelectionFormatStringExpression;
            var e = multiple ? cg.MultipleOrEmptySelectionExpression : cg.NoSelectionExpression;
            if (e == null && create)
            {
                e = new TOM.CalculationGroupExpression();
                if (multiple) cg.MultipleOrEmptySelectionExpression = e; else cg.NoSelectionExpression = e;
            }
            return e;
        }

        public override string GetExpression(ExpressionProperty property)
        {
            property.Validate(this);
            if (property == ExpressionProperty.DetailRowsExpression) return DefaultDetailRowsExpression;
            // Reads with create false, so reading never adds an expression object; a missing
            // object or format string definition yields null.
            var e = SelectionExpression(property, false);
            return property is ExpressionProperty.MultipleOrEmptySelectionExpression or ExpressionProperty.NoSelectionExpression ? e?.Expression : e?.FormatStringDefinition?.Expression;
        }

        public override void SetExpression(ExpressionProperty property, string expression)
        {
            property.Validate(this);
            if (property == ExpressionProperty.DetailRowsExpression) { DefaultDetailRowsExpression = expression; return; }
            // The old value comes from GetExpression and the property's name from ToString. The
            // expression object is only created inside the lambda, so it is created when the value
            // is applied. Clearing a format string removes its definition, while clearing a main
            // expression keeps the object with a null Expression.
            SetValue(property.ToString(), GetExpression(property), expression?.Replace("\r", ""), v =>
            {
                var e = SelectionExpression(property, true);
                if (property is ExpressionProperty.MultipleOrEmptySelectionExpression or ExpressionProperty.NoSelectionExpression) e.Expression = v;
                else if (string.IsNullOrEmpty(v)) e.FormatStringDefinition = null;
                else (e.FormatStringDefinition ??= new TOM.FormatStringDefinition()).Expression = v;
            });
        }

        /// <summary>
        /// The calculation group's Precedence setter writes through this property, so both go
        /// through SetValue.
        /// </summary>
        public int CalculationGroupPrecedence
        {
            get => MetadataObject.CalculationGroup.Precedence;
            set => SetValue(nameof(CalculationGroupPrecedence), CalculationGroupPrecedence, value, v => MetadataObject.CalculationGroup.Precedence = v);
        }

        /// <summary>
        /// The columns, partitions and other table children are wrapped first, then the calculation
        /// items.
        /// </summary>
        internal override void WrapChildren()
        {
            base.WrapChildren();
            foreach (TOM.CalculationItem i in MetadataObject.CalculationGroup.CalculationItems) WrapperFactory.Wrap(i, CalculationItems);
        }

        public static new CalculationGroupTable CreateNew(Model parent, string name = null)
        {
            // The new table holds an empty calculation group, one partition whose source is the
            // calculation group, and a single string column "Name" sourced from "Name".
            var tom = new TOM.Table { Name = parent.Tables.GetNewName(string.IsNullOrWhiteSpace(name) ? "New Calculation Group" : name), CalculationGroup = new TOM.CalculationGroup() };
            tom.Partitions.Add(new TOM.Partition { Name = tom.Name, Source = new TOM.CalculationGroupSource() });
            tom.Columns.Add(new TOM.DataColumn { Name = "Name", DataType = TOM.DataType.String, SourceColumn = "Name" });
            return Add(parent, new CalculationGroupTable(tom, parent.Handler));
        }

        public CalculationItem AddCalculationItem(string name = null, string expression = null)
        {
            // Creating the item and setting its expression and ordinal happen within one update.
            Handler.BeginUpdate("Add calculation item");
            var item = CalculationItem.CreateNew(this, name);
            if (expression != null) item.Expression = expression;
            // Count - 1 is the position of the item CreateNew just added; with three existing
            // items Count is 4, so the new item gets ordinal 3 and sorts last.
            item.Ordinal = CalculationItems.Count - 1;
            Handler.EndUpdate();
            return item;
        }

        /// <summary>Moves an item to a position in the ordinal order, renumbering all items 0..n-1.</summary>
        public void FixItemOrder(CalculationItem item, int index)
        {
            // Sorts by ordinal, breaking ties by collection position, so duplicate ordinals keep a
            // stable order. With A=0, B=1, C=2, FixItemOrder(C, 0) gives C, A, B, which are
            // renumbered 0, 1, 2.
            var items = CalculationItems.Select((it, i) => (it, i)).OrderBy(p => p.it.Ordinal).ThenBy(p => p.i).Select(p => p.it).ToList();
            items.Remove(item);
            // The index is clamped to the list: -5 inserts first, and 99 inserts last.
            items.Insert(Math.Min(Math.Max(index, 0), items.Count), item);
            Handler.BeginUpdate("Calculation item order");
            for (int i = 0; i < items.Count; i++) items[i].Ordinal = i;
            Handler.EndUpdate();
        }
    }

    /// <summary>
    /// Forwards each collection operation to the TOM item collection, which the lambda fetches
    /// again on every call.
    /// </summary>
    public sealed class CalculationItemCollection : TabularNamedObjectCollection<CalculationItem>
    {
        private readonly Func<TOM.CalculationItemCollection> tom;
        internal CalculationItemCollection(string name, CalculationGroupTable parent, Func<TOM.CalculationItemCollection> tom) : base(name, parent) { this.tom = tom; }
        internal override Type GetItemType() => typeof(CalculationItem);
        internal override void TOM_Add(TOM.MetadataObject obj) => tom().Add((TOM.CalculationItem)obj);
        internal override bool TOM_Contains(TOM.MetadataObject obj) => obj is TOM.CalculationItem i && tom().Contains(i);
        internal override void TOM_Remove(TOM.MetadataObject obj) => tom().Remove((TOM.CalculationItem)obj);
        internal override void TOM_Clear() => tom().Clear();
        internal override TOM.MetadataObject TOM_Get(int index) => tom()[index];
        internal override int IndexOf(TOM.MetadataObject obj) => obj is TOM.CalculationItem i ? tom().IndexOf(i) : -1;
        internal override bool TOM_ContainsName(string name) => tom().ContainsName(name);
        internal override TOM.MetadataObject TOM_Get(string name) => tom()[name];
        internal override TOM.MetadataObject TOM_Find(string name) => tom().Find(name);
        internal override string GetNewName(string prefix = null) => tom().GetNewName(prefix);
        public override int Count => tom().Count;
        /// <summary>
        /// The TOM items are wrapped through the handler and copied to a list before enumeration;
        /// TOM items with no CalculationItem wrapper are skipped by OfType.
        /// </summary>
        public override IEnumerator<CalculationItem> GetEnumerator() => tom().Select(Handler.GetWrapperObject).OfType<CalculationItem>().ToList().GetEnumerator();
    }

    /// <summary>The calculation group of a calculation group table: an owned sub-object.</summary>
    public sealed class CalculationGroup : ITabularObject
    {
        /// <summary>
        /// Holds no state besides its table: Model, IsRemoved and PropertyChanged all come from the
        /// table, and MetadataObject is read from the TOM table on each access.
        /// </summary>
        internal CalculationGroup(Table table) { Table = table; }
        public ObjectType ObjectType => ObjectType.CalculationGroup;
        public Model Model => Table.Model;
        public bool IsRemoved => Table.IsRemoved;
        public void ReapplyReferences() { }
        /// <summary>
        /// Handlers are attached to the table's PropertyChanged, so they receive all of the table's
        /// property changes.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged { add { Table.PropertyChanged += value; } remove { Table.PropertyChanged -= value; } }
        internal TOM.CalculationGroup MetadataObject => Table.MetadataObject.CalculationGroup;
        public Table Table { get; }
        /// <summary>
        /// Null when the table is not a CalculationGroupTable.
        /// </summary>
        public CalculationItemCollection CalculationItems => (Table as CalculationGroupTable)?.CalculationItems;
        /// <summary>The order in which the group applies among the model's calculation groups (written through the table, undoable).</summary>
        public int Precedence { get => MetadataObject.Precedence; set => ((CalculationGroupTable)Table).CalculationGroupPrecedence = value; }
    }

    public sealed partial class CalculationItem : TabularNamedObject, IDaxDependantObject, IDescriptionObject, IAnnotationObject
    {
        private Utils.DependsOnList dependsOn;
        [Browsable(false)] public Utils.DependsOnList DependsOn => dependsOn ??= new Utils.DependsOnList(this);

        /// <summary>
        /// A null or empty value removes the format string definition; otherwise a missing
        /// definition is created before its expression is set.
        /// </summary>
        public string FormatStringExpression
        {
            get => MetadataObject.FormatStringDefinition?.Expression;
            set => SetValue(nameof(FormatStringExpression), FormatStringExpression, value?.Replace("\r", ""), v =>
            {
                if (string.IsNullOrEmpty(v)) MetadataObject.FormatStringDefinition = null;
                else (MetadataObject.FormatStringDefinition ??= new TOM.FormatStringDefinition()).Expression = v;
            });
        }

        internal new TOM.CalculationItem MetadataObject { get => base.MetadataObject as TOM.CalculationItem; set => base.MetadataObject = value; }
        private CalculationItem(TOM.CalculationItem item, TabularModelHandler handler) : base(item, handler) { }

        /// <summary>
        /// Follows the TOM parents from the item to its group and then to the table, then looks up
        /// the table's wrapper; this gives null when the item belongs to no group.
        /// </summary>
        [Browsable(false)] public CalculationGroupTable CalculationGroupTable => Handler.GetWrapperObject(MetadataObject.CalculationGroup?.Table) as CalculationGroupTable;
        public string Expression { get => MetadataObject.Expression; set => SetValue(nameof(Expression), Expression, value?.Replace("\r", ""), v => MetadataObject.Expression = v); }
        public string Description { get => MetadataObject.Description; set => SetValue(nameof(Description), Description, value, v => MetadataObject.Description = v); }
        public int Ordinal { get => MetadataObject.Ordinal; set => SetValue(nameof(Ordinal), Ordinal, value, v => MetadataObject.Ordinal = v); }

        /// <summary>
        /// A blank name falls back to "New Calculation Item", made unique within the group's items;
        /// adding it to the wrapper collection also adds the TOM item to the group through TOM_Add.
        /// </summary>
        public static CalculationItem CreateNew(CalculationGroupTable parent, string name = null)
        {
            var tom = new TOM.CalculationItem { Name = parent.CalculationItems.GetNewName(string.IsNullOrWhiteSpace(name) ? "New Calculation Item" : name) };
            var item = new CalculationItem(tom, parent.Handler);
            parent.CalculationItems.Add(item);
            return item;
        }

        IEnumerable<ExpressionProperty> IExpressionObject.GetExpressionProperties() => new[] { ExpressionProperty.Expression, ExpressionProperty.FormatStringExpression };
        /// <summary>
        /// After Validate, any property other than Expression is treated as the format string
        /// expression, for both reading and writing.
        /// </summary>
        string IExpressionObject.GetExpression(ExpressionProperty p) { p.Validate(this); return p == ExpressionProperty.Expression ? Expression : FormatStringExpression; }
        void IExpressionObject.SetExpression(ExpressionProperty p, string expression)
        {
            p.Validate(this);
            if (p == ExpressionProperty.Expression) Expression = expression; else FormatStringExpression = expression;
        }
        ExpressionProperty? IExpressionObject.DefaultExpressionProperty => ExpressionProperty.Expression;
    }
}
