/*
 * Covers whole-model jobs: loading a .bim, editing it and saving it back, creating a new model,
 * connecting to a database through a connection string that names a folder, grouping composite
 * edits into single undo steps, reverting unsaved changes, saving in several formats, splitting
 * TMDL into per-object files, and checks on the model's feature needs. Each test instance gets a
 * fresh temporary directory, which the constructor creates and Dispose removes with its contents.
 * Load copies the test model into that directory, so edits never touch the data file. Reloading
 * through the factory after a save is how each test proves what was written.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.AnalysisServices.Tabular.Serialization;
using WelriTia.TOMWrapper;
using WelriTia.TOMWrapper.Serialization;
using Xunit;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.TOMWrapper.Tests
{
    public class JobTests : IDisposable
    {
        /// <summary>
        /// The directory is per test instance, because xUnit constructs the class anew for every
        /// test.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "tomwrapper-" + Guid.NewGuid().ToString("N"));
        private static readonly TabularModelHandlerFactory Factory = new TabularModelHandlerFactory();

        public JobTests() => Directory.CreateDirectory(dir);
        public void Dispose() => Directory.Delete(dir, true);

        /// <summary>
        /// CallerFilePath resolves to this source file, so the model is read from the Data folder
        /// next to it.
        /// </summary>
        private static string DataFile([CallerFilePath] string here = "") => Path.Combine(Path.GetDirectoryName(here), "Data", "Model.bim");

        /// <summary>
        /// File.Copy throws if the target already exists, so each name can be copied only once per
        /// test.
        /// </summary>
        private string CopyModel(string name = "Model.bim")
        {
            var path = Path.Combine(dir, name);
            File.Copy(DataFile(), path);
            return path;
        }

        private TabularModelHandler Load() => (TabularModelHandler)Factory.FromPath(CopyModel());

        [Fact]
        public void LoadsABimFileAndSavesItBack()
        {
            var handler = Load();
            var sales = handler.Model.Tables["Sales"];
            Assert.Equal(4, handler.Model.Tables.Count);
            Assert.Equal("SUM(Sales[Amount])", sales.Measures["Total"].Expression);
            Assert.IsType<CalculationGroupTable>(handler.Model.Tables["Time Intelligence"]);
            // Assert.Same shows the relationship's ToColumn is the very column object in the
            // Product table, not a copy.
            Assert.Same(handler.Model.Tables["Product"].Columns["ProductKey"], handler.Model.Relationships.Single().ToColumn);

            sales.Measures["Total"].Expression = "SUM(Sales[Amount]) + 1";
            sales.Measures["Double Total"].InPerspective["Sales view"] = true;
            // RowLevelSecurity on a role is indexed by table name.
            handler.Model.Roles["Bike readers"].RowLevelSecurity["Product"] = "[Category] = \"Bikes\"";
            var saved = Path.Combine(dir, "Saved.bim");
            handler.Save(saved);

            // Reloading from the saved file, rather than inspecting the handler, proves each edit
            // was written out.
            var reloaded = Factory.FromPath(saved);
            Assert.Equal("SUM(Sales[Amount]) + 1", reloaded.Model.Tables["Sales"].Measures["Total"].Expression);
            Assert.Equal(1600, reloaded.Database.CompatibilityLevel);
            Assert.Equal(2, reloaded.Model.Tables["Product"].Hierarchies["Products"].Levels.Count);
            Assert.True(reloaded.Model.Tables["Sales"].Measures["Double Total"].InPerspective["Sales view"]);
            Assert.True(reloaded.Model.Tables["Sales"].Columns["Amount"].InPerspective["Sales view"]);
            Assert.Equal("[Category] = \"Bikes\"", reloaded.Model.Roles["Bike readers"].RowLevelSecurity["Product"]);
            Assert.Equal(TOM.ModelPermission.Read, reloaded.Model.Roles["Bike readers"].ModelPermission);
        }

        [Fact]
        public void CreatesANewModel()
        {
            // The name given here comes back as the database name after the reload.
            var handler = (TabularModelHandler)Factory.FromNewModel(1600, name: "Fresh");
            var table = Table.CreateNew(handler.Model, "Orders");
            Measure.CreateNew(table, "Count", "COUNTROWS(Orders)");
            var path = Path.Combine(dir, "Fresh.bim");
            handler.Save(path);

            var reloaded = Factory.FromPath(path);
            Assert.Equal("Fresh", reloaded.Database.Name);
            Assert.Equal("COUNTROWS(Orders)", reloaded.Model.Tables["Orders"].Measures["Count"].Expression);
            // No partition is created explicitly, so the single partition comes from creating the
            // table.
            Assert.Single(reloaded.Model.Tables["Orders"].Partitions);
        }

        [Fact]
        public void ConnectsToADatabaseOnTheServerAndSavesChangesToIt()
        {
            var file = CopyModel("Sales.bim");
            // The data source is the temp folder and "Sales" matches Sales.bim in it; SaveDB
            // writes the description into that file, as the read below shows.
            var handler = (TabularModelHandler)Factory.FromServer("Data Source=" + dir, "Sales");
            Assert.True(handler.IsConnected());
            handler.Model.Tables["Sales"].Measures["Total"].Description = "All sales";
            handler.SaveDB();

            Assert.Contains("All sales", File.ReadAllText(file));
            // Passing the folder without "Data Source=" connects as well.
            var again = Factory.FromServer(dir, "Sales");
            Assert.Equal("All sales", again.Model.Tables["Sales"].Measures["Total"].Description);
        }

        /// <summary>Runs a composite edit, checks it made one undo step, then undoes and redoes it.</summary>
        private static void OneStep(TabularModelHandler handler, Action edit, Func<string> state)
        {
            var before = state();
            var steps = handler.UndoManager.UndoSize;
            edit();
            var after = state();
            // The edit must change the observed state, or the undo and redo checks would prove
            // nothing.
            Assert.NotEqual(before, after);
            // Exactly one step is added, however many properties the edit changed.
            Assert.Equal(steps + 1, handler.UndoManager.UndoSize);
            handler.UndoManager.Undo();
            Assert.Equal(before, state());
            handler.UndoManager.Redo();
            Assert.Equal(after, state());
        }

        [Fact]
        public void CompositeWritersMakeOneUndoStepEach()
        {
            var h = Load();
            var m = h.Model;
            // Joins names with commas, so renames, removals and reorderings all change the
            // compared string.
            string Names(System.Collections.Generic.IEnumerable<TabularNamedObject> items) => string.Join(",", items.Select(i => i.Name));

            // Later steps refer to "Revenue", so this rename must run first.
            OneStep(h, () => BasicCompositeWriters.Rename(m.Tables["Sales"].Measures["Total"], "Revenue", "Rename"), () => Names(m.Tables["Sales"].Measures));
            OneStep(h, () => BasicCompositeWriters.Remove(m.Tables["Sales"].Measures["Double Total"], "Remove"), () => Names(m.Tables["Sales"].Measures));
            // The state spans both tables because moving the home table takes the measure out of
            // Sales and into Product.
            OneStep(h, () => BasicCompositeWriters.SetHomeTable(new[] { m.Tables["Sales"].Measures["Revenue"] }, m.Tables["Product"], null, "Home"),
                () => Names(m.Tables["Sales"].Measures) + "|" + Names(m.Tables["Product"].Measures));
            OneStep(h, () => BasicCompositeWriters.SetKeyColumn(m.Tables["Product"], m.Tables["Product"].Columns["ProductKey"], "Key"),
                () => string.Join(",", m.Tables["Product"].Columns.Select(c => c.IsKey)));
            OneStep(h, () => BasicCompositeWriters.SetStorageMode(new[] { m.Tables["Sales"] }, TOM.ModeType.DirectQuery, "Mode"),
                () => m.Tables["Sales"].Partitions.Single().Mode.ToString());
            OneStep(h, () => BasicCompositeWriters.SetCardinality(m.Relationships.ToList(), TOM.RelationshipEndCardinality.One, TOM.RelationshipEndCardinality.One, "Card"),
                () => m.Relationships.Single().FromCardinality + "/" + m.Relationships.Single().ToCardinality);
            var products = m.Tables["Product"].Hierarchies["Products"];
            OneStep(h, () => BasicCompositeWriters.AddLevel(products, m.Tables["Product"].Columns["ProductKey"], "Level"), () => Names(products.Levels));
            // GetLevels is used for the state so the new position of "Name" shows in the string.
            OneStep(h, () => BasicCompositeWriters.MoveLevel(products.Levels["Name"], 0, "Move"), () => Names(BasicCompositeWriters.GetLevels(products)));
            var ti = (CalculationGroupTable)m.Tables["Time Intelligence"];
            OneStep(h, () => BasicCompositeWriters.AddCalculationItem(ti, "Item"), () => Names(ti.CalculationItems));
            // Moving Scenario to position 0 changes the precedence order that the state string
            // records.
            OneStep(h, () => BasicCompositeWriters.MoveCalculationGroup((CalculationGroupTable)m.Tables["Scenario"], 0, "Group"),
                () => Names(BasicCompositeWriters.GetCalculationGroupsByPrecedence(m)));
        }

        [Fact]
        public void RevertsUnsavedChanges()
        {
            var h = Load();
            var total = h.Model.Tables["Sales"].Measures["Total"];
            // A freshly loaded measure has no unsaved changes.
            Assert.False(total.HasUnsavedChanges);
            total.Expression = "1";
            total.FormatString = "0";
            Assert.True(total.HasUnsavedChanges);
            // Reverting one property restores only its loaded value, "0.00", and leaves the
            // expression change in place until the plain Revert below.
            total.Revert("FormatString");
            Assert.Equal("0.00", total.FormatString);
            total.Revert();
            Assert.Equal("SUM(Sales[Amount])", total.Expression);
            Assert.False(total.HasUnsavedChanges);

            total.Expression = "2";
            // Saving clears the unsaved flag without undoing the change.
            h.Save(Path.Combine(dir, "Saved.bim"));
            Assert.False(total.HasUnsavedChanges);
        }

        [Fact]
        public void SavesAndOpensEachFormatWithTheHandlersOptions()
        {
            var h = Load();
            h.Model.Tables["Sales"].Measures["Total"].Expression = "SUM(Sales[Amount]) + 1";
            // The with expression copies the default options; Levels lists which object kinds get
            // their own files, which the checks for the measure files after the loop confirm.
            h.SerializeOptions = SerializeOptions.Default with { TmdlApplySerializationDepth = true, Levels = System.Collections.Immutable.ImmutableHashSet.Create("Tables", "Tables/Measures", "Relationships") };
            foreach (var format in new[] { SaveFormat.WelriTiaFolder, SaveFormat.TMDL, SaveFormat.ModelSchemaOnly })
            {
                // Only the schema-only format is given a .bim name; the other two are saved under
                // a plain directory path.
                var path = Path.Combine(dir, format.ToString()) + (format == SaveFormat.ModelSchemaOnly ? ".bim" : "");
                h.Save(path, format);
                var reloaded = Factory.FromPath(path);
                Assert.Equal("SUM(Sales[Amount]) + 1", reloaded.Model.Tables["Sales"].Measures["Total"].Expression);
                Assert.Equal(h.Model.Tables.Select(t => t.Name).OrderBy(n => n), reloaded.Model.Tables.Select(t => t.Name).OrderBy(n => n));
                Assert.Same(reloaded.Model.Tables["Product"].Columns["ProductKey"], reloaded.Model.Relationships.Single().ToColumn);
                Assert.Equal(2, reloaded.Model.Tables["Product"].Hierarchies["Products"].Levels.Count);
                Assert.Equal(1600, reloaded.Database.CompatibilityLevel);
            }
            // The folder format puts one measure in its own .json file under
            // tables/Sales/measures.
            Assert.True(File.Exists(Path.Combine(dir, "WelriTiaFolder", "tables", "Sales", "measures", "Total.json")));
            Assert.True(File.Exists(Path.Combine(dir, "TMDL", "tables", "Sales", "measures", "Total.tmdl")));
        }

        [Fact]
        public void SplitsTmdlIntoOneFilePerObject()
        {
            var h = Load();
            var tom = h.Database.Model;
            var tables = Path.Combine(dir, "tmdl", "tables");
            Directory.CreateDirectory(tables);
            // Each table is written as one TMDL document with its measures inside, as the starting
            // point for the split.
            foreach (var t in tom.Tables) File.WriteAllText(Path.Combine(tables, t.Name + ".tmdl"), TOM.TmdlSerializer.SerializeObject(t, false));
            // model.tmdl starts with a model header and no relationship reference.
            File.WriteAllText(Path.Combine(dir, "tmdl", "model.tmdl"), "model Model\n");
            File.WriteAllText(Path.Combine(dir, "tmdl", "relationships.tmdl"), "relationship r1\n");
            var documents = new System.Collections.Generic.HashSet<string>();

            // Only measures and relationships are split out to their own documents.
            TmdlObjectSplitter.Split(tom, Path.Combine(dir, "tmdl"), new MetadataSerializationOptions(), new TmdlSerializeOptions(),
                System.Collections.Immutable.ImmutableHashSet.Create("Tables/Measures", "Relationships"), documents);

            Assert.True(File.Exists(Path.Combine(tables, "Sales", "measures", "Total.tmdl")));
            // After the split the measure lives only in its own file, so the table document no
            // longer contains "measure".
            Assert.DoesNotContain("measure", File.ReadAllText(Path.Combine(tables, "Sales.tmdl")));
            Assert.False(File.Exists(Path.Combine(dir, "tmdl", "relationships.tmdl")));
            // The relationships document is removed, and model.tmdl refers to the relationship by
            // name instead.
            Assert.Contains("ref relationship r1", File.ReadAllText(Path.Combine(dir, "tmdl", "model.tmdl")));
            Assert.True(TmdlObjectSplitter.HasPerObjectDocuments(Path.Combine(dir, "tmdl")));
        }

        [Fact]
        public void ChecksWhatTheModelNeeds()
        {
            var h = Load();
            Assert.False(h.IsPbiDesktop());
            Assert.False(h.HasDirectLake());
            // In this model the enterprise-tier result follows the perspectives: deleting the only
            // one makes it false, and creating one makes it true again.
            Assert.True(h.IsEnterpriseTier());
            h.Model.Perspectives["Sales view"].Delete();
            Assert.False(h.IsEnterpriseTier());
            Assert.True(h.IsDirectQuerySupported());
            // A model loaded from a file has no connection, so the placeholder text is returned.
            Assert.Equal("(No connection)", h.GetConnectionInfo());
            Perspective.CreateNew(h.Model, "Sales only");
            Assert.True(h.IsEnterpriseTier());
            // Setting the default mode to DirectLake alone is enough for HasDirectLake to return
            // true.
            h.Model.DefaultMode = TOM.ModeType.DirectLake;
            Assert.True(h.HasDirectLake());
        }
    }
}
