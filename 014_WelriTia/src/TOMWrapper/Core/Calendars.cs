/*
 * Wraps a table's TOM calendars, their time-unit column groups and the model's query groups for
 * the editor, and records calendar mapping changes for undo. Properties read and write through the
 * wrapped TOM object. Column groups are reached as wrappers from the handler's lookup, and a
 * missing wrapper is created on demand. AddTimeUnit and RemoveTimeUnit change the TOM group list
 * directly and push an UndoCalendarMappingAction. That action holds the group as JSON plus the
 * calendar's object path, so undo and redo rebuild or drop the group on whatever calendar the path
 * resolves to at that time. The collection editor hands its dialog a copy of the calendars and
 * deletes the missing ones inside one update.
 */
using System.ComponentModel;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.TOMWrapper
{
    /// <summary>A calendar of a table: which of its columns hold which time unit (from compatibility level 1701).</summary>
    public sealed class Calendar : TabularNamedObject, IDescriptionObject, IAnnotationObject, ITabularTableObject, ILineageTagObject
    {
        internal new TOM.Calendar MetadataObject { get => base.MetadataObject as TOM.Calendar; set => base.MetadataObject = value; }
        private Calendar(TOM.Calendar calendar, TabularModelHandler handler) : base(calendar, handler) { }

        [Browsable(false)] public Table Table => Handler.GetWrapperObject(MetadataObject.Table) as Table;
        /// <summary>
        /// Carriage returns are stripped before the value is set, so "a\r\nb" is stored as "a\nb".
        /// </summary>
        public string Description { get => MetadataObject.Description; set => SetValue(nameof(Description), Description, value?.Replace("\r", ""), v => MetadataObject.Description = v); }
        public string LineageTag { get => MetadataObject.LineageTag; set => SetValue(nameof(LineageTag), LineageTag, value, v => MetadataObject.LineageTag = v); }
        public string SourceLineageTag { get => MetadataObject.SourceLineageTag; set => SetValue(nameof(SourceLineageTag), SourceLineageTag, value, v => MetadataObject.SourceLineageTag = v); }

        /// <summary>The calendar's column groups: one time unit each, with its primary and associated columns.</summary>
        public IReadOnlyList<TimeUnitColumnAssociation> ColumnMappings =>
            MetadataObject.CalendarColumnGroups.Select(g => Handler.GetWrapperObject(g) as TimeUnitColumnAssociation ?? WrapperFactory.WrapLoose(g, Handler) as TimeUnitColumnAssociation).ToList();

        /// <summary>The groups that map a time unit.</summary>
        public IEnumerable<TimeUnitColumnAssociation> GetTimeUnits() => ColumnMappings.Where(m => m.TimeUnit != TOM.TimeUnit.Unknown);

        /// <summary>The columns tied to the calendar without a time unit of their own.</summary>
        public IEnumerable<Column> GetAllTimeRelatedColumns() => ColumnMappings.Where(m => m.TimeUnit == TOM.TimeUnit.Unknown)
            .SelectMany(m => m.AssociatedColumns.Prepend(m.PrimaryColumn)).Where(c => c != null).Distinct();

        /// <summary>Maps a time unit to a column (one undo step; replaces the unit's current mapping).</summary>
        public TimeUnitColumnAssociation AddTimeUnit(TOM.TimeUnit timeUnit, Column primaryColumn)
        {
            // Begin/EndUpdate bracket whichever branch runs, so a changed primary column and a
            // newly added group each end up as one step.
            Handler.BeginUpdate("Map time unit");
            // Only groups with a known unit are searched, so mapping TimeUnit.Unknown always
            // appends a new group instead of changing one.
            var existing = GetTimeUnits().FirstOrDefault(m => m.TimeUnit == timeUnit);
            // An existing mapping keeps its associated columns; only its primary column is
            // replaced.
            if (existing != null) existing.PrimaryColumn = primaryColumn;
            else
            {
                var group = new TOM.CalendarColumnGroup { TimeUnit = timeUnit, PrimaryColumn = primaryColumn?.MetadataObject };
                // The group is serialized before it joins the calendar; the undo action recreates
                // it from this JSON when the addition is redone.
                var json = TOM.JsonSerializer.SerializeObject(group, RenewMetadataOptions);
                MetadataObject.CalendarColumnGroups.Add(group);
                // Wrapping registers the group with the handler so ColumnMappings finds it, and
                // the wrapper is what the method returns.
                existing = (TimeUnitColumnAssociation)WrapperFactory.WrapLoose(group, Handler);
                Handler.UndoManager.Add(new Undo.UndoCalendarMappingAction(this, json, true, timeUnit));
                // Reported as a ColumnMappings change from null to the unit; RemoveTimeUnit
                // reports the reverse, from the unit to null.
                Handler.DoObjectChanged(this, nameof(ColumnMappings), null, timeUnit);
            }
            Handler.EndUpdate();
            return existing;
        }

        /// <summary>Removes the mapping of a time unit (one undo step).</summary>
        public void RemoveTimeUnit(TOM.TimeUnit timeUnit)
        {
            // Groups with an Unknown unit are never found here, so they can't be removed this way;
            // a unit with no mapping returns without recording anything.
            var existing = GetTimeUnits().FirstOrDefault(m => m.TimeUnit == timeUnit);
            if (existing == null) return;
            // The group is captured as JSON before it leaves the calendar, so undo can add an
            // equivalent group back.
            var json = TOM.JsonSerializer.SerializeObject(existing.MetadataObject, RenewMetadataOptions);
            MetadataObject.CalendarColumnGroups.Remove(existing.MetadataObject);
            Handler.UndoManager.Add(new Undo.UndoCalendarMappingAction(this, json, false, timeUnit));
            Handler.DoObjectChanged(this, nameof(ColumnMappings), timeUnit, null);
        }

        /// <summary>
        /// Wraps every column group up front, so later reads of ColumnMappings find existing
        /// wrappers instead of wrapping on demand.
        /// </summary>
        internal override void WrapChildren()
        {
            foreach (var g in MetadataObject.CalendarColumnGroups) WrapperFactory.WrapLoose(g, Handler);
        }

        internal static Calendar CreateFromMetadata(Table parent, TOM.Calendar metadataObject)
        {
            var calendar = new Calendar(metadataObject, parent.Handler);
            // A calendar the table's collection already reports as contained is only linked to it,
            // so its TOM object is not added a second time.
            if (parent.Calendars.Contains(calendar)) calendar.Collection = parent.Calendars;
            else parent.Calendars.Add(calendar);
            calendar.WrapChildren();
            calendar.Init();
            return calendar;
        }

        public static Calendar CreateNew(Table parent, string name = null)
        {
            // When the Power BI governance settings forbid new calendars, an
            // InvalidOperationException is thrown before anything is created.
            if (!parent.Handler.PowerBIGovernance.AllowCreate(typeof(Calendar)))
                throw new InvalidOperationException(string.Format(LocalizableStrings.CannotCreatePowerBIObject, TabularObjectHelper.GetTypeName(typeof(Calendar))));
            var tom = new TOM.Calendar { Name = CalendarCollection.GetNewName(parent, name) };
            // A lineage tag is generated only from compatibility level 1540; below that the tag
            // stays unset.
            if (parent.Handler.CompatibilityLevel >= 1540) tom.LineageTag = Guid.NewGuid().ToString();
            var calendar = new Calendar(tom, parent.Handler);
            parent.Calendars.Add(calendar);
            calendar.Init();
            return calendar;
        }
    }

    /// <summary>One column group of a calendar: a time unit, its primary column and the columns associated with it.</summary>
    public sealed class TimeUnitColumnAssociation : TabularObject
    {
        internal new TOM.CalendarColumnGroup MetadataObject { get => base.MetadataObject as TOM.CalendarColumnGroup; set => base.MetadataObject = value; }
        private TimeUnitColumnAssociation(TOM.CalendarColumnGroup group, TabularModelHandler handler) : base(group, handler) { }

        [Browsable(false)] public Calendar Calendar => Handler.GetWrapperObject(MetadataObject.Calendar) as Calendar;
        public TOM.TimeUnit TimeUnit { get => MetadataObject.TimeUnit; set => SetValue(nameof(TimeUnit), TimeUnit, value, v => MetadataObject.TimeUnit = v); }
        public Column PrimaryColumn
        {
            get => Handler.GetWrapperObject(MetadataObject.PrimaryColumn) as Column;
            // Setting null clears the TOM primary column; any other column is written as its TOM
            // object.
            set => SetValue(nameof(PrimaryColumn), PrimaryColumn, value, v => MetadataObject.PrimaryColumn = v?.MetadataObject);
        }
        /// <summary>
        /// Associated TOM columns whose wrapper is not a Column are left out of the list.
        /// </summary>
        public IReadOnlyList<Column> AssociatedColumns => MetadataObject.AssociatedColumns.Select(Handler.GetWrapperObject).OfType<Column>().ToList();
        /// <summary>
        /// For a Year unit the text is "Year: " followed by the primary column's full DAX name;
        /// with no primary column it ends after the colon.
        /// </summary>
        public override string ToString() => TimeUnit + ": " + PrimaryColumn?.DaxObjectFullName;
    }

    /// <summary>A Power Query folder of the model, holding shared expressions and partitions.</summary>
    public sealed class QueryGroup : TabularNamedObject, IDescriptionObject, IAnnotationObject
    {
        internal new TOM.QueryGroup MetadataObject { get => base.MetadataObject as TOM.QueryGroup; set => base.MetadataObject = value; }
        private QueryGroup(TOM.QueryGroup group, TabularModelHandler handler) : base(group, handler) { }

        /// <summary>The folder path (the group's name).</summary>
        public string Folder { get => MetadataObject.Folder; set => SetValue(nameof(Folder), Folder, value, v => MetadataObject.Folder = v); }
        /// <summary>
        /// Name is an alias of Folder, so renaming the group changes its folder path through the
        /// same undoable setter.
        /// </summary>
        public override string Name { get => Folder; set => Folder = value; }
        public string Description { get => MetadataObject.Description; set => SetValue(nameof(Description), Description, value?.Replace("\r", ""), v => MetadataObject.Description = v); }

        internal static QueryGroup CreateFromMetadata(Model parent, TOM.QueryGroup metadataObject)
        {
            var group = new QueryGroup(metadataObject, parent.Handler);
            // As with calendars, a group already reported as contained is only linked to the
            // collection, not added again.
            if (parent.QueryGroups.Contains(group)) group.Collection = parent.QueryGroups;
            else parent.QueryGroups.Add(group);
            group.Init();
            return group;
        }

        public static QueryGroup CreateNew(Model parent, string folder = null)
        {
            // A null or whitespace folder falls back to "New Query Group" before the collection's
            // GetNewName is applied.
            var group = new QueryGroup(new TOM.QueryGroup { Folder = parent.QueryGroups.GetNewName(string.IsNullOrWhiteSpace(folder) ? "New Query Group" : folder) }, parent.Handler);
            parent.QueryGroups.Add(group);
            group.Init();
            return group;
        }
    }

    internal static class TabularObjectContainerHelper
    {
        /// <summary>"prefix", else "prefix 1", "prefix 2"... : the first name no object of the given sets carries (ignoring case).</summary>
        public static string GetNewName(IEnumerable<ITabularNamedObject> objects, string prefix, IEnumerable<ITabularNamedObject> alsoAvoid = null)
        {
            var taken = new HashSet<string>(objects.Concat(alsoAvoid ?? Enumerable.Empty<ITabularNamedObject>()).Select(o => o.Name), StringComparer.OrdinalIgnoreCase);
            if (!taken.Contains(prefix)) return prefix;
            // With "Sales" and "Sales 1" taken, the prefix "sales" matches ignoring case and gives
            // "sales 2"; the loop ends because the taken set is finite.
            for (int i = 1; ; i++) if (!taken.Contains(prefix + " " + i)) return prefix + " " + i;
        }
    }
}

namespace WelriTia.TOMWrapper.Undo
{
    /// <summary>A time unit mapping added to or removed from a calendar (kept as the group's JSON).</summary>
    internal sealed class UndoCalendarMappingAction : IUndoAction
    {
        private readonly Model model;
        /// <summary>
        /// The calendar is kept as its model plus object path rather than as a reference, and is
        /// resolved again on every undo or redo.
        /// </summary>
        private readonly string path, json;
        private readonly bool added;
        /// <summary>
        /// The time unit is the key that Remove uses to find the group to drop.
        /// </summary>
        private readonly Microsoft.AnalysisServices.Tabular.TimeUnit unit;

        public UndoCalendarMappingAction(Calendar calendar, string json, bool added, Microsoft.AnalysisServices.Tabular.TimeUnit unit)
        {
            this.unit = unit;
            model = calendar.Model;
            path = TabularObjectHelper.GetObjectPath(calendar);
            this.json = json;
            this.added = added;
        }

        public string ActionName => added ? "Map time unit" : "Unmap time unit";
        public bool Consequent { get; set; }
        public string GetSummary() => ActionName;
        /// <summary>
        /// Undoing an addition removes the group and undoing a removal adds it back; Redo runs the
        /// opposite pair.
        /// </summary>
        public void Undo() { if (added) Remove(); else Add(); }
        public void Redo() { if (added) Add(); else Remove(); }

        private void Add()
        {
            // When the path no longer resolves to a calendar, the step changes nothing.
            if (TabularObjectHelper.ResolveObject(model, path) is not Calendar calendar) return;
            // Each call deserializes a new group from the stored JSON and wraps it, so
            // ColumnMappings can see it.
            var group = (Microsoft.AnalysisServices.Tabular.CalendarColumnGroup)Serialization.ObjectSerializer.DeserializeObject(typeof(Microsoft.AnalysisServices.Tabular.CalendarColumnGroup), json, model);
            calendar.MetadataObject.CalendarColumnGroups.Add(group);
            WrapperFactory.WrapLoose(group, calendar.Handler);
        }

        private void Remove()
        {
            if (TabularObjectHelper.ResolveObject(model, path) is not Calendar calendar) return;
            // The group is matched by time unit, not by identity: the first group carrying the
            // unit is removed, and if none carries it the calendar is left unchanged.
            var group = calendar.MetadataObject.CalendarColumnGroups.FirstOrDefault(g => g.TimeUnit == unit);
            if (group != null) calendar.MetadataObject.CalendarColumnGroups.Remove(group);
        }
    }
}

namespace WelriTia.PropertyGridUI.CollectionEditors
{
    /// <summary>Edits a table's calendars in the collection dialog: added, removed and renamed calendars are written back as one undo step.</summary>
    public sealed class CalendarCollectionEditor : System.ComponentModel.Design.CollectionEditor
    {
        /// <summary>
        /// The dialog edits a plain list of calendars, not the live collection.
        /// </summary>
        public CalendarCollectionEditor() : base(typeof(List<WelriTia.TOMWrapper.Calendar>)) { }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (value is not WelriTia.TOMWrapper.CalendarCollection calendars) return value;
            var table = (WelriTia.TOMWrapper.Table)calendars.Parent;
            // The whole dialog session runs inside one update, so calendars created through
            // CreateInstance and the deletions below are grouped together.
            table.Handler.BeginUpdate("Edit calendars");
            var before = calendars.ToList();
            // The dialog receives a copy, so the before list keeps the original calendars; when
            // the dialog returns no list, nothing is deleted.
            var edited = base.EditValue(context, provider, before.ToList()) as IEnumerable<WelriTia.TOMWrapper.Calendar>;
            if (edited != null)
                foreach (var removed in before.Except(edited).ToList()) removed.Delete();
            table.Handler.EndUpdate();
            // The live collection is returned as the property value, since its contents were
            // changed in place.
            return value;
        }

        /// <summary>
        /// Creates the new calendar in the table that owns the edited collection; CreateNew already
        /// adds it there, so nothing is added after the dialog closes.
        /// </summary>
        protected override object CreateInstance(Type itemType) =>
            WelriTia.TOMWrapper.Calendar.CreateNew((WelriTia.TOMWrapper.Table)((WelriTia.TOMWrapper.CalendarCollection)Context.PropertyDescriptor.GetValue(Context.Instance)).Parent);
    }
}
