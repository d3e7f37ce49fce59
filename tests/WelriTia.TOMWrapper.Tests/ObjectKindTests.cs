/*
 * Covers object kinds beyond tables and measures, checking each through creation, editing, undo
 * and redo, and where relevant a save and reload. Each test instance gets a fresh temporary
 * directory that Dispose removes. Load copies a .bim, the test model by default, under a random
 * name and opens it. SaveAndReload saves to saved.bim and loads a copy of that file, so the
 * reloaded handler is separate from the one still being edited and undone.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Xunit;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.TOMWrapper.Tests
{
    /// <summary>Calendars, query groups, table groups, sets, data coverage definitions and folders.</summary>
    public class ObjectKindTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "tomwrapper-" + Guid.NewGuid().ToString("N"));
        private static readonly TabularModelHandlerFactory Factory = new TabularModelHandlerFactory();

        public ObjectKindTests() => Directory.CreateDirectory(dir);
        public void Dispose() => Directory.Delete(dir, true);

        private static string DataFile([CallerFilePath] string here = "") => Path.Combine(Path.GetDirectoryName(here), "Data", "Model.bim");

        private TabularModelHandler Load(string file = null)
        {
            // A random name lets the same source be loaded several times in one test without
            // File.Copy failing on an existing file.
            var path = Path.Combine(dir, Guid.NewGuid().ToString("N") + ".bim");
            File.Copy(file ?? DataFile(), path);
            return (TabularModelHandler)Factory.FromPath(path);
        }

        private TabularModelHandler SaveAndReload(TabularModelHandler handler)
        {
            var path = Path.Combine(dir, "saved.bim");
            handler.Save(path);
            return Load(path);
        }

        [Fact]
        public void CalendarMapsTimeUnitsAndSurvivesSaveAndUndo()
        {
            var handler = Load();
            var product = handler.Model.Tables["Product"];
            var key = product.Columns["ProductKey"];

            // BeginUpdate and EndUpdate group the creation and the time unit into one undo step,
            // so the single Undo below removes the calendar entirely.
            handler.BeginUpdate("calendar");
            var calendar = Calendar.CreateNew(product, "Fiscal");
            calendar.AddTimeUnit(TOM.TimeUnit.Year, key);
            handler.EndUpdate();
            Assert.Same(calendar, handler.Model.AllCalendars.Single());

            var reloaded = SaveAndReload(handler);
            var again = reloaded.Model.Tables["Product"].Calendars["Fiscal"];
            // The column is taken from the reloaded model, so the check proves the reference was
            // resolved there rather than held over from the first handler.
            Assert.Equal(reloaded.Model.Tables["Product"].Columns["ProductKey"], again.GetTimeUnits().Single().PrimaryColumn);

            // Undo still acts on the original handler, because the reload produced a separate one.
            handler.UndoManager.Undo();
            Assert.Empty(product.Calendars);
            handler.UndoManager.Redo();
            Assert.Equal(TOM.TimeUnit.Year, product.Calendars["Fiscal"].GetTimeUnits().Single().TimeUnit);
        }

        [Fact]
        public void CalendarNamesAreUniqueAcrossTablesAndCalendars()
        {
            var handler = Load();
            var first = Calendar.CreateNew(handler.Model.Tables["Product"], "Sales");
            var second = Calendar.CreateNew(handler.Model.Tables["Sales"], "Sales");
            // "Sales" clashes with the Sales table, so even the first calendar gets a suffix:
            // "Sales 1", then "Sales 2" for the second.
            Assert.Equal("Sales 1", first.Name);
            Assert.Equal("Sales 2", second.Name);
        }

        [Fact]
        public void CalendarWhoseColumnIsMissingIsDroppedOnLoad()
        {
            var handler = Load();
            Calendar.CreateNew(handler.Model.Tables["Product"], "Fiscal").AddTimeUnit(TOM.TimeUnit.Year, handler.Model.Tables["Product"].Columns["ProductKey"]);
            var path = Path.Combine(dir, "broken.bim");
            handler.Save(path);
            var json = File.ReadAllText(path);
            // Only the first ProductKey after the first "primaryColumn" is replaced, so the
            // calendar points at a missing column while the rest of the model stays valid.
            var at = json.IndexOf("\"primaryColumn\"", StringComparison.Ordinal);
            Assert.True(at > 0);
            File.WriteAllText(path, json.Substring(0, at) + ReplaceFirst(json.Substring(at), "ProductKey", "NoSuchColumn"));

            var reloaded = Load(path);
            // Load drops the calendar rather than failing.
            Assert.Empty(reloaded.Model.Tables["Product"].Calendars);
        }

        /// <summary>
        /// If what does not occur, IndexOf returns -1 and Substring throws, which fails the test.
        /// </summary>
        private static string ReplaceFirst(string text, string what, string with)
        {
            var i = text.IndexOf(what, StringComparison.Ordinal);
            return text.Substring(0, i) + with + text.Substring(i + what.Length);
        }

        [Fact]
        public void RemovingAQueryGroupClearsItsUsersInOneUndoStep()
        {
            var handler = Load();
            var partition = handler.Model.Tables["Sales"].Partitions.First();
            var group = QueryGroup.CreateNew(handler.Model, "Staging");
            partition.QueryGroup = group;
            var steps = handler.UndoManager.UndoSize;

            // Deleting the group also clears the partition's reference, and both changes come back
            // with one undo.
            group.Delete();
            Assert.Null(partition.QueryGroup);
            Assert.Empty(handler.Model.QueryGroups);
            Assert.Equal(steps + 1, handler.UndoManager.UndoSize);

            handler.UndoManager.Undo();
            Assert.Equal("Staging", handler.Model.QueryGroups.Single().Folder);
            Assert.Equal("Staging", partition.QueryGroup?.Folder);

            var reloaded = SaveAndReload(handler);
            Assert.Equal("Staging", reloaded.Model.Tables["Sales"].Partitions.First().QueryGroup.Name);
        }

        [Fact]
        public void RenamingATableGroupMovesItsTables()
        {
            var handler = Load();
            handler.Model.Tables["Sales"].TableGroup = "Facts";
            // Table group names compare ignoring case, so "facts" joins "Facts" and the group
            // holds two tables.
            handler.Model.Tables["Product"].TableGroup = "facts";
            var group = handler.Model.TableGroups["Facts"];
            Assert.Equal(2, group.GetChildren().Count());

            // Renaming the group rewrites the TableGroup of each table in it.
            group.Name = "Fact tables";
            Assert.Equal("Fact tables", handler.Model.Tables["Product"].TableGroup);
            Assert.False(handler.Model.TableGroups.ContainsKey("Facts"));
            // CanDelete returns false for this group, which still holds both tables.
            Assert.False(group.CanDelete());

            handler.UndoManager.Undo();
            // Undo restores each table's own spelling, "facts" for Product and "Facts" for Sales.
            Assert.Equal("facts", handler.Model.Tables["Product"].TableGroup);
            Assert.Equal("Facts", SaveAndReload(handler).Model.Tables["Sales"].TableGroup);
        }

        [Fact]
        public void SetIsCreatedClonedSavedAndRemovedWithUndo()
        {
            var handler = Load();
            var sales = handler.Model.Tables["Sales"];
            var set = Set.CreateNew(sales, "Top");
            set.Expression = "TOPN(10, Sales)";
            set.DisplayFolder = @"Sets\Main";
            var clone = set.Clone();
            // A clone's name is the original's name with " copy" appended.
            Assert.Equal("Top copy", clone.Name);
            Assert.Equal(set.Expression, clone.Expression);
            // This verbatim string has two backslashes, so it contains an empty folder segment and
            // the setter throws; Assert.Throws requires exactly System.Exception.
            Assert.Throws<Exception>(() => set.DisplayFolder = @"A\\B");

            var reloaded = SaveAndReload(handler);
            Assert.Equal("TOPN(10, Sales)", reloaded.Model.Tables["Sales"].Sets["Top"].Expression);

            set.Delete();
            // The clone remains after the original is deleted.
            Assert.Single(sales.Sets);
            handler.UndoManager.Undo();
            Assert.Equal(@"Sets\Main", sales.Sets["Top"].DisplayFolder);
        }

        [Fact]
        public void DataCoverageDefinitionCreatedForAPartitionTakesAnExpressionAndIsUndone()
        {
            var handler = Load();
            var partition = handler.Model.Tables["Sales"].Partitions.First();
            var dcd = DataCoverageDefinition.CreateNew(partition);
            dcd.Expression = "TRUE()";
            Assert.Same(dcd, partition.DataCoverageDefinition);
            Assert.Same(handler.Model.Tables["Sales"], dcd.Table);

            // Two undos are needed: one for the expression and one for the creation.
            handler.UndoManager.Undo();
            handler.UndoManager.Undo();
            Assert.Null(partition.DataCoverageDefinition);
        }

        [Fact]
        public void DataCoverageDefinitionIsOwnedByItsPartition()
        {
            var handler = Load();
            var partition = handler.Model.Tables["Sales"].Partitions.First();
            partition.DataCoverageDefinitionExpression = "RELATED(Product[ProductKey]) > 10";
            var dcd = partition.DataCoverageDefinition;
            // Setting the expression on the partition creates the definition, whose name is the
            // expression text.
            Assert.Equal("RELATED(Product[ProductKey]) > 10", dcd.Name);
            Assert.Same(handler.Model.Tables["Sales"], dcd.Table);

            dcd.Expression = "TRUE()";
            handler.UndoManager.Undo();
            Assert.Equal("RELATED(Product[ProductKey]) > 10", partition.DataCoverageDefinition.Expression);

            var reloaded = SaveAndReload(handler);
            Assert.Equal("RELATED(Product[ProductKey]) > 10", reloaded.Model.Tables["Sales"].Partitions.First().DataCoverageDefinition.Expression);

            // Deleting through the definition clears the partition's reference, and Undo restores
            // both.
            partition.DataCoverageDefinition.Delete();
            Assert.Null(partition.DataCoverageDefinition);
            handler.UndoManager.Undo();
            Assert.Equal("RELATED(Product[ProductKey]) > 10", partition.DataCoverageDefinition?.Expression);
        }

        [Fact]
        public void RenamingAFolderMovesTheObjectsUnderIt()
        {
            var handler = Load();
            var sales = handler.Model.Tables["Sales"];
            var a = Set.CreateNew(sales, "A");
            a.DisplayFolder = @"Sets\Old";
            var b = Set.CreateNew(sales, "B");
            // The rename should rewrite only the Sets\Old prefix; the text after the semicolon is
            // expected to stay as it is.
            b.DisplayFolder = @"Sets\Old\Deep;Other";
            var cache = new FolderCache();
            cache.BuildFoldersForContainer(sales);
            // Folders are looked up by their container and a backslash path, and an object's path
            // starts with its container.
            Assert.True(cache.TryGetFolder(sales, @"Sets\Old", out var folder));
            Assert.Same(sales, cache.GetPath(a)[0]);

            // Setting the folder's Name replaces only its last segment, and every DisplayFolder
            // under it changes to match.
            folder.Name = "New";
            Assert.Equal(@"Sets\New", a.DisplayFolder);
            Assert.Equal(@"Sets\New\Deep;Other", b.DisplayFolder);
            Assert.True(cache.TryGetFolder(sales, @"Sets\New", out _));
            handler.UndoManager.Undo();
            Assert.Equal(@"Sets\Old\Deep;Other", b.DisplayFolder);
        }

        [Fact]
        public void TheFirstFolderBuildOfATableHoldsItsObjects()
        {
            var handler = Load();
            var sales = handler.Model.Tables["Sales"];
            Set.CreateNew(sales, "A").DisplayFolder = "Sets";

            // The returned root holds folders and unfoldered objects, such as columns, side by
            // side as children.
            var root = new FolderCache().BuildFoldersForContainer(sales);

            Assert.Contains(root.Children, c => c is Folder { Path: "Sets" });
            Assert.Contains(root.Children, c => c is Column);
        }

        [Fact]
        public void ASessionNeedsAServer()
        {
            // A handler loaded from a file has no server, so starting a session throws
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => Load().NewServerSession());
        }
    }
}
