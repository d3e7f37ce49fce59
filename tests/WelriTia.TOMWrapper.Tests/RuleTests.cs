/*
 * Exercises the model wrapper's rules on a model loaded from Data/Model.bim next to this source
 * file. The tests cover a failed composite edit that is rolled back without an undo step, objects
 * still in use that refuse deletion, a table deletion that takes its relationships and undoes as a
 * unit, missing databases, folders and files that raise specific exceptions, and a deleted measure
 * brought back by Revert. Each test starts by loading the model through the shared factory.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using WelriTia.TOMWrapper;
using Xunit;

namespace WelriTia.TOMWrapper.Tests
{
    public class RuleTests
    {
        private static readonly TabularModelHandlerFactory Factory = new TabularModelHandlerFactory();
        /// <summary>
        /// CallerFilePath fills here with this source file's path at compile time, so the data file
        /// is found beside the test source whatever the working directory is.
        /// </summary>
        private static string DataFile([CallerFilePath] string here = "") => Path.Combine(Path.GetDirectoryName(here), "Data", "Model.bim");
        /// <summary>
        /// The cast gives access to the handler's Model and UndoManager members.
        /// </summary>
        private static TabularModelHandler Load() => (TabularModelHandler)Factory.FromPath(DataFile());

        [Fact]
        public void AFailedCompositeEditIsRolledBackAndLeavesNoUndoStep()
        {
            var h = Load();
            var product = h.Model.Tables["Product"];
            // The undo stack size is taken before the failing calls, so the end can prove neither
            // of them left a step behind.
            var steps = h.UndoManager.UndoSize;
            // The key column of another table is refused before anything changes.
            Assert.Throws<ArgumentException>(() => BasicCompositeWriters.SetKeyColumn(product, h.Model.Tables["Sales"].Columns["Amount"], "Key"));
            // A failure inside the batch undoes what the batch had done.
            Assert.ThrowsAny<Exception>(() => BasicCompositeWriters.Batch(h, "Fail", () => { product.Description = "x"; throw new InvalidOperationException(); }));
            // Null shows that the "x" assigned inside the failed batch was rolled back.
            Assert.Null(product.Description);
            Assert.Equal(steps, h.UndoManager.UndoSize);
        }

        [Fact]
        public void ObjectsInUseCannotBeDeleted()
        {
            var h = Load();
            var key = h.Model.Tables["Product"].Columns["ProductKey"];
            // The reason comes back through the out parameter; ProductKey is the ToColumn of the
            // model's relationship, so the relationship message is expected.
            Assert.False(key.CanDelete(out var message));
            Assert.Equal(LocalizableStrings.ColumnUsedInRelationship, message);
            Assert.Throws<InvalidOperationException>(() => key.Delete());
            // Single also asserts that Sales holds exactly one partition; deleting it must throw
            // as well.
            Assert.Throws<InvalidOperationException>(() => h.Model.Tables["Sales"].Partitions.Single().Delete());
            // A measure can't move to a table that already holds one of its name.
            var product = h.Model.Tables["Product"];
            // A second Total, now in Product, turns the move of Sales' Total into a name clash.
            Measure.CreateNew(product, "Total");
            Assert.Throws<InvalidOperationException>(() => BasicCompositeWriters.SetHomeTable(new[] { h.Model.Tables["Sales"].Measures["Total"] }, product, null, "Home"));
        }

        [Fact]
        public void DeletingATableTakesItsRelationshipsAndUndoBringsBothBack()
        {
            var h = Load();
            h.Model.Tables["Product"].Delete();
            Assert.Empty(h.Model.Relationships);
            h.UndoManager.Undo();
            // Single proves undo brought back exactly one relationship, and Same that it points at
            // the restored column object itself.
            var r = h.Model.Relationships.Single();
            Assert.Same(h.Model.Tables["Product"].Columns["ProductKey"], r.ToColumn);
            Assert.Equal(2, h.Model.Tables["Product"].Hierarchies["Products"].Levels.Count);
        }

        [Fact]
        public void AMissingDatabaseOrFolderIsReported()
        {
            var folder = Path.GetDirectoryName(DataFile());
            // An existing folder with an unknown database name gives the dedicated exception,
            // while a folder that doesn't exist only has to throw something.
            Assert.Throws<DatabaseNotFoundException>(() => Factory.FromServer(folder, "NoSuchDatabase"));
            Assert.ThrowsAny<Exception>(() => Factory.FromServer("Data Source=/no/such/folder", "Sales"));
            Assert.Throws<FileNotFoundException>(() => Factory.FromPath(Path.Combine(folder, "missing.bim")));
            // A handler loaded from a .bim file is expected to refuse SaveDB.
            Assert.Throws<InvalidOperationException>(() => Load().SaveDB());
        }

        [Fact]
        public void RevertOfADeletedObjectRestoresIt()
        {
            var h = Load();
            var sales = h.Model.Tables["Sales"];
            var total = sales.Measures["Total"];
            total.Delete();
            // A deleted object still reports unsaved changes, which is the state Revert and
            // CanRestore work from.
            Assert.True(total.HasUnsavedChanges);
            Assert.True(WelriTia.TOMWrapper.Undo.NetChangeRevert.CanRestore(total, out _));
            total.Revert();
            Assert.Equal("SUM(Sales[Amount])", sales.Measures["Total"].Expression);
            // The restored measure keeps its expression and sits at MetadataIndex 0.
            Assert.Equal(0, sales.Measures["Total"].MetadataIndex);
        }
    }
}
