using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using WelriTia.TOMWrapper;


namespace WelriTia.Shared.Interaction {
    /// <summary>
    /// Encapsulates the active collection of objects in the UI.
    /// </summary>
    public class Selection : NamedObjectEditableCollection<ITabularNamedObject>
    {
        /// <summary>
        /// Folders whose ObjectType equals this value are not renamed themselves; Rename swaps each
        /// one for the functions found beneath it.
        /// </summary>
        const ObjectType FunctionFolderType = (ObjectType)(-8);

        /// <summary>
        /// Top-level selected nodes, folders included, with deleted objects and deleted-object
        /// groups already removed.
        /// </summary>
        readonly List<ITabularNamedObject> _selection;
        /// <summary>
        /// The single table reached from the top-level nodes. It only has meaning together with
        /// multipleTables.
        /// </summary>
        Table _table;
        bool multipleTables;

        /// <summary>
        /// All objects flagged for deletion in the selection, or contained in container(s) flagged for deletion in the selection. Can be used as a safeguard when deleting objects.
        /// </summary>
        public IReadOnlyList<DeletedObject> Deleted { get; } = Array.Empty<DeletedObject>();

        /// <summary>
        /// The order of the steps below matters. Deleted objects are split off first, so they count
        /// toward neither the items nor the context. Groups and the typed lists read the items, so
        /// they must follow SetItems. DetermineIfTableSelected reads Direct, so it must follow the
        /// line that assigns Direct.
        /// </summary>
        internal Selection(IEnumerable<ITabularNamedObject> selectedNodes) {
            // Materialize the input once, since it is enumerated several times below.
            var tmp = selectedNodes.ToList();
            // Distinct keeps an object once when it is selected both directly and through its
            // deleted group.
            Deleted = tmp.OfType<DeletedObject>().Concat(tmp.OfType<DeletedObjectGroup>().SelectMany(g => g.Children)).Distinct().ToList();
            selectedNodes = tmp
                .Where(n => !(n is DeletedObject) && !(n is DeletedObjectGroup))
                .ToList();

            // GetDeep returns a folder's contents as well as the folder itself. The HashSet
            // removes repeats, so a measure picked both alone and through its folder counts once.
            var deepSelection = new HashSet<ITabularNamedObject>(GetDeep(selectedNodes)).ToList();

            // Folders are excluded from the items. They are reachable only through Folders, yet
            // they still feed Context below.
            SetItems(deepSelection.Where(n => !(n is Folder)));

            // Context is built as flags. Empty gives None, one node gives its own context, and
            // several nodes give the OR of each node's flags.
            if(deepSelection.Count == 0)
                Context = Context.None;
            else if(deepSelection.Count == 1)
                Context = GetNodeContext(deepSelection[0]);
            else
                Context = GetNodeContexts(deepSelection);
            
            Groups = OfType<LogicalGroup>();

            _selection = selectedNodes.ToList();
            Direct = new NamedObjectEditableCollection<ITabularNamedObject>(_selection);

            DetermineIfTableSelected();

            AssignCollections(deepSelection.OfType<Folder>());
        }

        public Context Context { get; private set; }

        /// <summary>
        /// Returns the name of the table group, if all selected objects belong to the same table group, else <c>null</c>.
        /// </summary>
        /// <remarks>
        /// This also works for Calculation Groups.
        /// </remarks>
        public string TableGroup => Direct.OfType<TableGroup>().Select(tg => tg.Name).Concat(Tables.Select(t => t.TableGroup)).Distinct().Take(2).ToList() is var g && g.Count == 1 ? g[0] : null;

        /// <summary>
        /// The selected top level objects (objects nested in a selected display folder are not included).
        /// </summary>
        public IReadOnlyList<ITabularNamedObject> SelectedItems => _selection;
        public ITabularNamedObject SelectedItem {
            get {
                // This reads the expanded items, not Direct. A single selected folder that holds
                // exactly one measure therefore yields that measure, while zero or two or more
                // items throw.
                var result = this.FirstOrDefault();
                if (result == null) throw new SelectionException("The selection does not contain any objects.");
                if (this.Skip(1).Any()) throw new SelectionException("The selection contains more than one object.");
                return result;
            }
        }
        /// <summary>
        /// Number of selected top level objects
        /// </summary>
        public int DirectCount
        {
            get { return _selection.Count; }
        }

        /// <summary>
        /// Combines flags, so mixed selections set several bits. An empty sequence yields None.
        /// </summary>
        internal static Context GetNodeContexts(IEnumerable<ITabularNamedObject> objects)
        {
            Context result = Context.None;
            foreach (var node in objects)
                result |= GetNodeContext(node);
            return result;
        }
        /// <summary>
        /// Group nodes are mapped by their display name, and any label not listed falls back to
        /// None. Table groups map to Tables, and every other object maps by its ObjectType.
        /// </summary>
        internal static Context GetNodeContext(ITabularNamedObject obj) {
            if (obj.ObjectType == ObjectType.Group) {
                var group = obj as LogicalGroup;
                return group.Name switch {
                    "Tables" => Context.Tables,
                    "Data Sources" => Context.DataSources,
                    "Perspectives" => Context.Perspectives,
                    "Roles" => Context.Roles,
                    "Translations" => Context.Translations,
                    "Relationships" => Context.Relationships,
                    "Shared Expressions" => Context.Expressions,
                    "Functions" => Context.Functions,
                    _ => Context.None
                };
            } else if (obj is TableGroup _) return Context.Tables;
            else return LocalizedTypeNameHelper.ToContext(obj.ObjectType);
        }

        /// <summary>
        /// Each typed list filters the non-folder items by type. One object can appear in several
        /// lists, since Objects takes every TabularNamedObject. Folders come from the argument
        /// because they were left out of the items.
        /// </summary>
        private void AssignCollections(IEnumerable<Folder> folders)
        {
            Folders = new NamedObjectEditableCollection<Folder>(folders);

            Measures = new NamedObjectEditableCollection<Measure>(this.OfType<Measure>());
            Hierarchies = new NamedObjectEditableCollection<Hierarchy>(this.OfType<Hierarchy>());
            Levels = new NamedObjectEditableCollection<Level>(this.OfType<Level>());
            KPIs = new NamedObjectEditableCollection<KPI>(this.OfType<KPI>());
            Columns = new NamedObjectEditableCollection<Column>(this.OfType<Column>());
            Calendars = new NamedObjectEditableCollection<Calendar>(this.OfType<Calendar>());
            Cultures = new NamedObjectEditableCollection<Culture>(this.OfType<Culture>());
            Roles = new NamedObjectEditableCollection<ModelRole>(this.OfType<ModelRole>());
            DataSources = new NamedObjectEditableCollection<DataSource>(this.OfType<DataSource>());
            Functions = new NamedObjectEditableCollection<Function>(this.OfType<Function>());
            Perspectives = new NamedObjectEditableCollection<Perspective>(this.OfType<Perspective>());

            CalculatedColumns = new NamedObjectEditableCollection<CalculatedColumn>(this.OfType<CalculatedColumn>());
            CalculatedTableColumns = new NamedObjectEditableCollection<CalculatedTableColumn>(this.OfType<CalculatedTableColumn>());
            CalculationGroups = new NamedObjectEditableCollection<CalculationGroupTable>(this.OfType<CalculationGroupTable>());
            CalculationItems = new NamedObjectEditableCollection<CalculationItem>(this.OfType<CalculationItem>());
            TablePermissions = new NamedObjectEditableCollection<TablePermission>(this.OfType<TablePermission>());
            SingleColumnRelationships = new NamedObjectEditableCollection<SingleColumnRelationship>(this.OfType<SingleColumnRelationship>());
            DataColumns = new NamedObjectEditableCollection<DataColumn>(this.OfType<DataColumn>());
            CalculatedTables = new NamedObjectEditableCollection<CalculatedTable>(this.OfType<CalculatedTable>());
            Tables = new NamedObjectEditableCollection<Table>(this.OfType<Table>());

            Partitions = new NamedObjectEditableCollection<Partition>(this.OfType<Partition>());
            Objects = new NamedObjectEditableCollection<TabularNamedObject>(this.OfType<TabularNamedObject>());
        }

        /// <summary>
        /// With selectedItemsOnly, only the top-level nodes are used, and these can include
        /// folders. Otherwise the expanded, folder-free items are used.
        /// </summary>
        internal void Rename(BatchRenameInfo batchRenameInfo, bool selectedItemsOnly = false)
        {
            var selectedItems = selectedItemsOnly ? SelectedItems.ToList() : this.ToList();
            // The list is rebuilt only when at least one function folder is present.
            if (selectedItems.Any(o => o is Folder f && f.ObjectType == FunctionFolderType))
            {
                // Functions:
                var funcs = new List<ITabularNamedObject>();
                foreach(var o in selectedItems)
                {
                    if (o is Folder f && f.ObjectType == FunctionFolderType)
                    {
                        // Functions are collected from the whole subtree, not only from direct
                        // children.
                        funcs.AddRange(f.GetChildrenRecursive(false).OfType<Function>());
                    }
                }
                // The folders are dropped after their functions are gathered, so the rename list
                // holds the functions in their place.
                selectedItems.RemoveAll(i => i is Folder f && f.ObjectType == FunctionFolderType);
                selectedItems.AddRange(funcs);
            }
            Rename(
                batchRenameInfo.Pattern,
                batchRenameInfo.ReplaceWith,
                selectedItems,
                batchRenameInfo.RegEx,
                batchRenameInfo.IncludeTranslations,
                batchRenameInfo.MatchCase,
                batchRenameInfo.WholeWordsOnly
            );
        }

        /// <summary>
        /// Replaces the pattern in the name of each object (with includeTranslations also in its
        /// translated names), as one undo step. Objects whose name can't be edited are skipped.
        /// </summary>
        private static void Rename(string pattern, string replaceWith, IEnumerable<ITabularNamedObject> objects, bool regex, bool includeTranslations, bool matchCase, bool wholeWordsOnly)
        {
            var list = objects.Where(o => o.CanEditName()).ToList();
            if (string.IsNullOrEmpty(pattern) || list.Count == 0) return;
            replaceWith ??= string.Empty;
            string Replace(string text) => string.IsNullOrEmpty(text) ? text
                : regex ? System.Text.RegularExpressions.Regex.Replace(text, wholeWordsOnly ? @"\b(?:" + pattern + @")\b" : pattern, replaceWith,
                    matchCase ? System.Text.RegularExpressions.RegexOptions.None : System.Text.RegularExpressions.RegexOptions.IgnoreCase)
                : WelriTia.Utils.Trie.Replace(text, new[] { pattern }, replaceWith, matchCase, wholeWordsOnly);

            var handler = list[0].Handler;
            handler.BeginUpdate("Batch rename");
            try
            {
                foreach (var obj in list)
                {
                    var newName = Replace(obj.Name);
                    if (newName != obj.Name) obj.Name = newName;
                    if (!includeTranslations || obj is not TabularNamedObject named) continue;
                    foreach (var culture in handler.Database.Model.Cultures)
                    {
                        var caption = culture.ObjectTranslations[named.MetadataObject, Microsoft.AnalysisServices.Tabular.TranslatedProperty.Caption]?.Value;
                        var newCaption = Replace(caption);
                        if (newCaption != caption)
                            culture.ObjectTranslations.SetTranslation(named.MetadataObject, Microsoft.AnalysisServices.Tabular.TranslatedProperty.Caption, newCaption);
                    }
                }
            }
            finally { handler.EndUpdate(); }
        }

        /// <summary>
        /// One line that tells what is selected: nothing, the type of a single nameless node, the type
        /// and name of a single object (with includeParent, its full DAX name), or the count and type of
        /// several top-level objects. Hidden objects count only with includeHidden.
        /// </summary>
        public string Summary(System.Globalization.CultureInfo culture, bool includeParent = true, bool includeHidden = false)
        {
            string Text(string key) => WelriTia.Shared.Localization.Strings.ResourceManager.GetString(key, culture);
            if (DirectCount == 0) return Text(nameof(WelriTia.Shared.Localization.Strings.SelectionSummary_NothingSelected));
            var items = _selection.Where(o => includeHidden || !(o is IHideableObject h && h.IsHidden)).ToList();
            if (items.Count == 0) return Text(nameof(WelriTia.Shared.Localization.Strings.SelectionSummary_Nothing));
            if (items.Count == 1)
            {
                var o = items[0];
                var typeName = WelriTia.Utils.Smart.Format(o.GetLocalizedTypeNameFormat(culture) ?? o.ObjectType.GetTypeName(), culture, 1);
                if (o is LogicalGroup || o is TableGroup)
                    return WelriTia.Utils.Smart.Format(Text(nameof(WelriTia.Shared.Localization.Strings.SelectionSummary_SingleObjectTypeOnly)), culture, typeName);
                var name = includeParent && o is IDaxObject dax ? dax.DaxObjectFullName : o.Name;
                return WelriTia.Utils.Smart.Format(Text(nameof(WelriTia.Shared.Localization.Strings.SelectionSummary_SingleObjectWithName)), culture, typeName, name);
            }
            var types = items.Select(o => o.GetLocalizedTypeNameFormat(culture)).Distinct().ToList();
            var typesName = types.Count == 1 && types[0] != null
                ? WelriTia.Utils.Smart.Format(types[0], culture, items.Count)
                : Text(nameof(WelriTia.Shared.Localization.Strings.ObjectTypeName_Objects));
            return WelriTia.Utils.Smart.Format(Text(nameof(WelriTia.Shared.Localization.Strings.SelectionSummary_MultipleObjects)), culture, items.Count, typesName);
        }

        /// <summary>
        /// The items of type T (folders are not items).
        /// </summary>
        private IEnumerable<T> OfType<T>() => Enumerable.OfType<T>(this);

        /// <summary>
        /// The only item of type T, or a SelectionException when the selection holds none or more than one.
        /// </summary>
        private T One<T>()
        {
            var items = OfType<T>().Take(2).ToList();
            if (items.Count == 0) throw new SelectionException($"The selection does not contain any objects of type '{typeof(T).Name}'.");
            if (items.Count > 1) throw new SelectionException($"The selection contains more than one object of type '{typeof(T).Name}'.");
            return items[0];
        }

        /// <summary>
        /// Yields each container before its contents. Folders are walked recursively, but a table
        /// group contributes only what its GetChildren returns.
        /// </summary>
        private static IEnumerable<ITabularNamedObject> GetDeep(IEnumerable<ITabularNamedObject> objects)
        {
            foreach (var o in objects)
            {
                yield return o;

                if (o is Folder folder)
                {
                    foreach (var child in GetDeep(folder.Children))
                        yield return child;
                }
                else if(o is TableGroup tg) {
                    foreach (var child in tg.GetChildren())
                        yield return child;
                }
            }
        }

        /// <summary>
        /// If only a single measure is selected, this property returns it.
        /// </summary>
        public Measure Measure => One<Measure>();

        /// <summary>
        /// If one or more objects contained in a display folder is selected, this property returns the name of the common parent display folder. If no objects are contained in a display folder,
        /// or the objects do not share a common parent display folder, this property returns the empty string.
        /// </summary>
        public string CurrentFolder {
            get {
                // A table as the first top-level node yields the empty string, even when other
                // nodes follow it.
                if (Direct.FirstOrDefault() is Table) return "";
                if (DirectCount == 0)
                    return "";
                // With one node, a folder gives its own path, a folder object gives its display
                // folder, and a level gives its hierarchy's display folder.
                if (DirectCount == 1) {
                    var o = Direct.First();
                    if (o is Folder) return (o as Folder).Path;
                    if (o is IFolderObject) return (o as IFolderObject).DisplayFolder;
                    if (o is Level) return (o as Level).Hierarchy.DisplayFolder;
                    return "";
                }
                // With several nodes, only the first decides the result. The others are not
                // compared against it.
                var firstItem = Direct.First();
                if (firstItem is IFolderObject) return (firstItem as IFolderObject).DisplayFolder;
                if (firstItem is Level) return (firstItem as Level).Hierarchy.DisplayFolder;
                return "";
            }
        }

        public NamedObjectEditableCollection<Measure> Measures { get; private set; }

        /// <summary>
        /// Returns the only object of type Hierarchy in the selection, or throws an exception if the selection does not contain exactly one object of type Hierarchy.
        /// </summary>
        public Hierarchy Hierarchy => One<Hierarchy>();
        public NamedObjectEditableCollection<Hierarchy> Hierarchies { get; private set; }

        /// <summary>
        /// Returns the only object of type Level in the selection, or throws an exception if the selection does not contain exactly one object of type Level.
        /// </summary>
        public Level Level => One<Level>();

        /// <summary>
        /// Returns the only object of type KPI in the selection, or throws an exception if the selection does not contain exactly one object of type KPI.
        /// </summary>
        public KPI KPI => One<KPI>();
        public NamedObjectEditableCollection<KPI> KPIs { get; private set; }
        public NamedObjectEditableCollection<Level> Levels { get; private set; }

        /// <summary>
        /// Returns the only object of type Column in the selection, or throws an exception if the selection does not contain exactly one object of type Column.
        /// </summary>
        public Column Column => One<Column>();
        public NamedObjectEditableCollection<Calendar> Calendars { get; private set; }

        /// <summary>
        /// Returns the only object of type Calendar in the selection, or throws an exception if the selection does not contain exactly one object of type Calendar.
        /// </summary>
        public Calendar Calendar => One<Calendar>();
        /// <summary>
        /// Returns the only object of type TabularNamedObject in the selection, or throws an exception if the selection does not contain exactly one object of type TabularNamedObject.
        /// </summary>
        public TabularNamedObject Object => One<TabularNamedObject>();
        public NamedObjectEditableCollection<TabularNamedObject> Objects { get; private set; }
        public NamedObjectEditableCollection<Column> Columns { get; private set; }
        public NamedObjectEditableCollection<Culture> Cultures { get; private set; }

        public NamedObjectEditableCollection<DataSource> DataSources { get; private set; }
        public NamedObjectEditableCollection<Function> Functions { get; private set; }
        
        /// <summary>
        /// Returns the only object of type DataSource in the selection, or throws an exception if the selection does not contain exactly one object of type DataSource.
        /// </summary>
        public DataSource DataSource => One<DataSource>();

        /// <summary>
        /// Returns the only object of type Function in the selection, or throws an exception if the selection does not contain exactly one object of type Function.
        /// </summary>
        public Function Function => One<Function>();
        public NamedObjectEditableCollection<ModelRole> Roles { get; private set; }

        /// <summary>
        /// Returns the only object of type ModelRole in the selection, or throws an exception if the selection does not contain exactly one object of type ModelRole.
        /// </summary>
        public ModelRole Role => One<ModelRole>();
        public NamedObjectEditableCollection<SingleColumnRelationship> SingleColumnRelationships { get; private set; }

        /// <summary>
        /// Returns the only object of type SingleColumnRelationship in the selection, or throws an exception if the selection does not contain exactly one object of type SingleColumnRelationship.
        /// </summary>
        public SingleColumnRelationship SingleColumnRelationship => One<SingleColumnRelationship>();
        public NamedObjectEditableCollection<Perspective> Perspectives { get; private set; }
        
        public CalculationItem CalculationItem => One<CalculationItem>();
        public NamedObjectEditableCollection<CalculationItem> CalculationItems { get; private set; }
        public NamedObjectEditableCollection<TablePermission> TablePermissions { get; private set; }

        /// <summary>
        /// Returns the only object of type TablePermission in the selection, or throws an exception if the selection does not contain exactly one object of type TablePermission.
        /// </summary>
        public TablePermission TablePermission => One<TablePermission>();

        /// <summary>
        /// When the first item lives in a calculation group table, that table is returned without
        /// looking at the remaining items. Otherwise exactly one selected calculation group table
        /// is required.
        /// </summary>
        public CalculationGroupTable CalculationGroup { get {
                var item = this.FirstOrDefault() as ITabularTableObject;
                if (item?.Table is CalculationGroupTable cgt) return cgt;
                return One<CalculationGroupTable>();
        } }
        public NamedObjectEditableCollection<CalculationGroupTable> CalculationGroups { get; private set; }

        /// <summary>
        /// Returns the only object of type CalculatedColumn in the selection, or throws an exception if the selection does not contain exactly one object of type CalculatedColumn.
        /// </summary>
        public CalculatedColumn CalculatedColumn => One<CalculatedColumn>();
        public NamedObjectEditableCollection<CalculatedColumn> CalculatedColumns { get; private set; }
        public NamedObjectEditableCollection<CalculatedTableColumn> CalculatedTableColumns { get; private set; }

        /// <summary>
        /// Returns the only object of type CalculatedTableColumn in the selection, or throws an exception if the selection does not contain exactly one object of type CalculatedTableColumn.
        /// </summary>
        public CalculatedTableColumn CalculatedTableColumn => One<CalculatedTableColumn>();

        /// <summary>
        /// Returns the only object of type DataColumn in the selection, or throws an exception if the selection does not contain exactly one object of type DataColumn.
        /// </summary>
        public DataColumn DataColumn => One<DataColumn>();
        public NamedObjectEditableCollection<DataColumn> DataColumns { get; private set; }

        /// <summary>
        /// Returns the only object of type CalculatedTable in the selection, or throws an exception if the selection does not contain exactly one object of type CalculatedTable.
        /// </summary>
        public CalculatedTable CalculatedTable => One<CalculatedTable>();
        public NamedObjectEditableCollection<CalculatedTable> CalculatedTables { get; private set; }
        public NamedObjectEditableCollection<Partition> Partitions { get; private set; }

        /// <summary>
        /// Returns the only object of type Partition in the selection, or throws an exception if the selection does not contain exactly one object of type Partition.
        /// </summary>
        public Partition Partition => One<Partition>();

        /// <summary>
        /// These two come from application-wide state, not from the selected objects.
        /// </summary>
        public IEnumerable<Perspective> ActivePerspectives => SharedApp.Instance.ActivePerspectives;
        public Culture ActiveCulture => SharedApp.Instance.ActiveCulture;

        /// <summary>
        /// Returns the only object of type Culture in the selection, or throws an exception if the selection does not contain exactly one object of type Culture.
        /// </summary>
        public Culture Culture => One<Culture>();

        /// <summary>
        /// Returns the only object of type Perspective in the selection, or throws an exception if the selection does not contain exactly one object of type Perspective.
        /// </summary>
        public Perspective Perspective => One<Perspective>();

        /// <summary>
        /// Indicates whether the selection is either a Table or an Object contained in a Table. For Calculation Groups, this is
        /// also <c>true</c>, since Calculation Items live in a CalculationGroupTable which counts as a Table.
        /// </summary>
        public bool HasTable => _table != null && !multipleTables;

        /// <summary>
        /// Only top-level nodes are checked, and nodes without a table are ignored. For example, a
        /// measure from table A plus a data source gives A. A measure from A plus a column from B
        /// sets multipleTables and stops the scan.
        /// </summary>
        private void DetermineIfTableSelected()
        {
            _table = null;
            multipleTables = false;
            foreach (var o in Direct)
            {
                var table = o.GetTable();
                if (table != null)
                {
                    if (_table != null && table != _table)
                    {
                        multipleTables = true;
                        return;
                    }
                    _table = table;
                }
            }
        }

        /// <summary>
        /// If the selection is either a Table or an Object contained in a Table, this property
        /// returns that Table. Else, an exception is thrown. For Calculation Groups, this will also
        /// return the Calculation Group Table.
        /// </summary>
        public Table Table {
            get {
                // Both failures throw, so check HasTable first when a missing table is not an
                // error.
                if (_table == null) throw new SelectionException("The selection does not contain any objects of type 'Table'.");
                if (multipleTables) throw new SelectionException("The selection contains more than one object of type 'Table'.");
                return _table;
            }
        }

        public NamedObjectEditableCollection<Table> Tables { get; private set; }
        public NamedObjectEditableCollection<ITabularNamedObject> Direct { get; }
        public NamedObjectEditableCollection<Folder> Folders { get; private set; }
        /// <summary>
        /// This counts every folder in the expanded selection. A selected folder that contains a
        /// subfolder therefore holds two folders and throws.
        /// </summary>
        public Folder Folder {
            get {
                var result = Folders.FirstOrDefault();
                if(result == null) throw new SelectionException("The selection does not contain any objects of type Folder");
                if (Folders.Skip(1).Any()) throw new SelectionException("The selection contains more than one object of type Folder");
                return result;
            }
        }
        public IEnumerable<LogicalGroup> Groups { get; private set; }
    }

    /// <summary>
    /// The constructor is internal, so only this assembly raises the exception. Callers can catch
    /// it to tell an unsuitable selection apart from other failures.
    /// </summary>
    public class SelectionException : Exception
    {
        internal SelectionException(string message) : base(message) { }
    }
}
