using System.ComponentModel;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.TOMWrapper
{
    public class Table : TabularNamedObject, IHideableObject, IDescriptionObject, IAnnotationObject, IDaxObject, ILineageTagObject
    {
        internal new TOM.Table MetadataObject { get => base.MetadataObject as TOM.Table; set => base.MetadataObject = value; }

        protected Table(TOM.Table table, TabularModelHandler handler) : base(table, handler)
        {
            Columns = new WrapperCollection<Column, TOM.Column, TOM.Table>("Columns", this, () => MetadataObject.Columns);
            Measures = new WrapperCollection<Measure, TOM.Measure, TOM.Table>("Measures", this, () => MetadataObject.Measures);
            Hierarchies = new WrapperCollection<Hierarchy, TOM.Hierarchy, TOM.Table>("Hierarchies", this, () => MetadataObject.Hierarchies);
            Partitions = new WrapperCollection<Partition, TOM.Partition, TOM.Table>("Partitions", this, () => MetadataObject.Partitions);
        }

        public WrapperCollection<Column, TOM.Column, TOM.Table> Columns { get; }
        public WrapperCollection<Measure, TOM.Measure, TOM.Table> Measures { get; }
        public WrapperCollection<Hierarchy, TOM.Hierarchy, TOM.Table> Hierarchies { get; }
        public WrapperCollection<Partition, TOM.Partition, TOM.Table> Partitions { get; }

        public bool IsHidden { get => MetadataObject.IsHidden; set => SetValue(nameof(IsHidden), IsHidden, value, v => MetadataObject.IsHidden = v); }
        [Browsable(false)] public bool IsVisible => !IsHidden;
        public string Description { get => MetadataObject.Description; set => SetValue(nameof(Description), Description, value?.Replace("\r", ""), v => MetadataObject.Description = v); }
        public string DataCategory { get => MetadataObject.DataCategory; set => SetValue(nameof(DataCategory), DataCategory, value, v => MetadataObject.DataCategory = v); }
        public string LineageTag { get => MetadataObject.LineageTag; set => SetValue(nameof(LineageTag), LineageTag, value, v => MetadataObject.LineageTag = v); }
        public string SourceLineageTag { get => MetadataObject.SourceLineageTag; set => SetValue(nameof(SourceLineageTag), SourceLineageTag, value, v => MetadataObject.SourceLineageTag = v); }

        [Browsable(false)] public string DaxObjectName => "'" + Name.Replace("'", "''") + "'";
        [Browsable(false)] public string DaxObjectFullName => DaxObjectName;
        [Browsable(false)] public string DaxTableName => DaxObjectName;
        private Utils.ReferencedByList referencedBy;
        [Browsable(false)] public Utils.ReferencedByList ReferencedBy => referencedBy ??= new Utils.ReferencedByList(this);

        internal override void WrapChildren()
        {
            foreach (TOM.Column c in MetadataObject.Columns) WrapperFactory.Wrap(c, Columns);
            foreach (TOM.Measure m in MetadataObject.Measures) WrapperFactory.Wrap(m, Measures);
            foreach (TOM.Hierarchy h in MetadataObject.Hierarchies) WrapperFactory.Wrap(h, Hierarchies);
            foreach (TOM.Partition p in MetadataObject.Partitions) WrapperFactory.Wrap(p, Partitions);
        }

        /// <summary>Creates a table with one partition (M when the settings ask for Power Query partitions).</summary>
        public static Table CreateNew(Model parent, string name = null)
        {
            var tom = new TOM.Table { Name = parent.Tables.GetNewName(string.IsNullOrWhiteSpace(name) ? "New Table" : name) };
            if (parent.Handler.CompatibilityLevel >= 1540) tom.LineageTag = Guid.NewGuid().ToString();
            tom.Partitions.Add(new TOM.Partition
            {
                Name = tom.Name,
                Source = parent.Handler.Settings.UsePowerQueryPartitionsByDefault ? new TOM.MPartitionSource() : new TOM.QueryPartitionSource(),
            });
            return Add(parent, new Table(tom, parent.Handler));
        }

        private protected static T Add<T>(Model parent, T table) where T : Table
        {
            parent.Handler.BeginUpdate("Add table");
            parent.Tables.Add(table);
            table.WrapChildren();
            table.DoInit();
            parent.Handler.EndUpdate();
            return table;
        }

        public override bool CanDelete(out string message)
        {
            message = null;
            return true;
        }

        /// <summary>Removes the relationships and the perspective and role entries that name this table.</summary>
        public override void RemoveReferences()
        {
            foreach (var r in Model.Relationships.Where(r => r.FromTable == this || r.ToTable == this).ToList()) r.Delete();
            foreach (var role in Model.Roles)
                foreach (var tp in role.TablePermissions.Where(tp => tp.Table == this).ToList()) role.TablePermissions.Remove(tp);
        }
    }

    /// <summary>A table whose single partition is a DAX expression.</summary>
    public sealed class CalculatedTable : Table, IExpressionObject
    {
        private CalculatedTable(TOM.Table table, TabularModelHandler handler) : base(table, handler) { }

        private TOM.CalculatedPartitionSource Source => (TOM.CalculatedPartitionSource)MetadataObject.Partitions[0].Source;

        public string Expression { get => Source.Expression; set => SetValue(nameof(Expression), Expression, value?.Replace("\r", ""), v => Source.Expression = v); }

        public static CalculatedTable CreateNew(Model parent, string name = null, string expression = null)
        {
            var tom = new TOM.Table { Name = parent.Tables.GetNewName(string.IsNullOrWhiteSpace(name) ? "New Calculated Table" : name) };
            tom.Partitions.Add(new TOM.Partition { Name = tom.Name, Source = new TOM.CalculatedPartitionSource { Expression = expression } });
            return Add(parent, new CalculatedTable(tom, parent.Handler));
        }

        IEnumerable<ExpressionProperty> IExpressionObject.GetExpressionProperties() { yield return ExpressionProperty.Expression; }
        string IExpressionObject.GetExpression(ExpressionProperty p) => Expression;
        void IExpressionObject.SetExpression(ExpressionProperty p, string expression) => Expression = expression;
        ExpressionProperty? IExpressionObject.DefaultExpressionProperty => ExpressionProperty.Expression;
    }

    /// <summary>A table holding a calculation group and its items.</summary>
    public sealed class CalculationGroupTable : Table
    {
        private CalculationGroupTable(TOM.Table table, TabularModelHandler handler) : base(table, handler)
        {
            CalculationItems = new CalculationItemCollection("CalculationItems", this, () => MetadataObject.CalculationGroup.CalculationItems);
        }

        public override ObjectType ObjectType => ObjectType.CalculationGroupTable;

        public CalculationItemCollection CalculationItems { get; }

        public int CalculationGroupPrecedence
        {
            get => MetadataObject.CalculationGroup.Precedence;
            set => SetValue(nameof(CalculationGroupPrecedence), CalculationGroupPrecedence, value, v => MetadataObject.CalculationGroup.Precedence = v);
        }

        internal override void WrapChildren()
        {
            base.WrapChildren();
            foreach (TOM.CalculationItem i in MetadataObject.CalculationGroup.CalculationItems) WrapperFactory.Wrap(i, CalculationItems);
        }

        public static new CalculationGroupTable CreateNew(Model parent, string name = null)
        {
            var tom = new TOM.Table { Name = parent.Tables.GetNewName(string.IsNullOrWhiteSpace(name) ? "New Calculation Group" : name), CalculationGroup = new TOM.CalculationGroup() };
            tom.Partitions.Add(new TOM.Partition { Name = tom.Name, Source = new TOM.CalculationGroupSource() });
            tom.Columns.Add(new TOM.DataColumn { Name = "Name", DataType = TOM.DataType.String, SourceColumn = "Name" });
            return Add(parent, new CalculationGroupTable(tom, parent.Handler));
        }

        public CalculationItem AddCalculationItem(string name = null, string expression = null)
        {
            Handler.BeginUpdate("Add calculation item");
            var item = CalculationItem.CreateNew(this, name);
            if (expression != null) item.Expression = expression;
            item.Ordinal = CalculationItems.Count - 1;
            Handler.EndUpdate();
            return item;
        }

        /// <summary>Moves an item to a position in the ordinal order, renumbering all items 0..n-1.</summary>
        public void FixItemOrder(CalculationItem item, int index)
        {
            var items = CalculationItems.Select((it, i) => (it, i)).OrderBy(p => p.it.Ordinal).ThenBy(p => p.i).Select(p => p.it).ToList();
            items.Remove(item);
            items.Insert(Math.Min(Math.Max(index, 0), items.Count), item);
            Handler.BeginUpdate("Calculation item order");
            for (int i = 0; i < items.Count; i++) items[i].Ordinal = i;
            Handler.EndUpdate();
        }
    }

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
        public override IEnumerator<CalculationItem> GetEnumerator() => tom().Select(Handler.GetWrapperObject).OfType<CalculationItem>().ToList().GetEnumerator();
    }

    public sealed class CalculationItem : TabularNamedObject, IExpressionObject, IDescriptionObject, IAnnotationObject
    {
        internal new TOM.CalculationItem MetadataObject { get => base.MetadataObject as TOM.CalculationItem; set => base.MetadataObject = value; }
        private CalculationItem(TOM.CalculationItem item, TabularModelHandler handler) : base(item, handler) { }

        [Browsable(false)] public CalculationGroupTable CalculationGroupTable => Handler.GetWrapperObject(MetadataObject.CalculationGroup?.Table) as CalculationGroupTable;
        public string Expression { get => MetadataObject.Expression; set => SetValue(nameof(Expression), Expression, value?.Replace("\r", ""), v => MetadataObject.Expression = v); }
        public string Description { get => MetadataObject.Description; set => SetValue(nameof(Description), Description, value, v => MetadataObject.Description = v); }
        public int Ordinal { get => MetadataObject.Ordinal; set => SetValue(nameof(Ordinal), Ordinal, value, v => MetadataObject.Ordinal = v); }

        public static CalculationItem CreateNew(CalculationGroupTable parent, string name = null)
        {
            var tom = new TOM.CalculationItem { Name = parent.CalculationItems.GetNewName(string.IsNullOrWhiteSpace(name) ? "New Calculation Item" : name) };
            var item = new CalculationItem(tom, parent.Handler);
            parent.CalculationItems.Add(item);
            return item;
        }

        IEnumerable<ExpressionProperty> IExpressionObject.GetExpressionProperties() { yield return ExpressionProperty.Expression; }
        string IExpressionObject.GetExpression(ExpressionProperty p) => Expression;
        void IExpressionObject.SetExpression(ExpressionProperty p, string expression) => Expression = expression;
        ExpressionProperty? IExpressionObject.DefaultExpressionProperty => ExpressionProperty.Expression;
    }
}
