/*
 * Checks that a Selection of measures can be renamed or deleted as one step on the undo stack, and
 * that a single Undo restores every selected object.
 */
using System.Linq;
using WelriTia.Shared.Interaction;
using WelriTia.TOMWrapper;
using Xunit;

namespace WelriTia.Shared.Tests
{
    public class SelectionTests
    {
        [Fact]
        public void BatchRenameOfSelectedMeasuresIsOneUndoStep()
        {
            var handler = new TabularModelHandlerFactory().FromNewModel(1600, name: "Sel");
            var table = Table.CreateNew(handler.Model, "Orders");
            var amount = Measure.CreateNew(table, "Sales Amount", "1");
            var salesman = Measure.CreateNew(table, "Salesman Count", "2");
            var qty = Measure.CreateNew(table, "Qty SALES", "3");
            var other = Measure.CreateNew(table, "Sales Cost", "4");
            // The undo stack size is recorded so the test can prove that the batch rename adds
            // exactly one entry.
            var undoSize = handler.UndoManager.UndoSize;

            var selection = new Selection(new ITabularNamedObject[] { amount, salesman, qty });
            // All three selected measures live in Orders, so the selection reports that table.
            Assert.Same(table, selection.Table);
            // With pattern "sales", "Salesman" doesn't match as a whole word, "SALES" matches
            // despite its case, and "Sales Cost" is not in the selection.
            selection.Rename(new BatchRenameInfo { Pattern = "sales", ReplaceWith = "Revenue", WholeWordsOnly = true });

            // Case-insensitive, whole words only, and only the selected measures.
            Assert.Equal("Revenue Amount", amount.Name);
            Assert.Equal("Qty Revenue", qty.Name);
            Assert.Equal("Salesman Count", salesman.Name);
            Assert.Equal("Sales Cost", other.Name);
            Assert.Equal(undoSize + 1, handler.UndoManager.UndoSize);

            // One Undo reverts both renames at once.
            handler.UndoManager.Undo();
            Assert.Equal("Sales Amount", amount.Name);
            Assert.Equal("Qty SALES", qty.Name);
        }

        [Fact]
        public void DeletingTheSelectionRemovesItsObjectsAsOneUndoStep()
        {
            var handler = new TabularModelHandlerFactory().FromNewModel(1600, name: "Sel");
            var table = Table.CreateNew(handler.Model, "Orders");
            var a = Measure.CreateNew(table, "A", "1");
            var b = Measure.CreateNew(table, "B", "2");
            Measure.CreateNew(table, "C", "3");

            new Selection(new ITabularNamedObject[] { a, b }).Delete();
            Assert.Equal(new[] { "C" }, table.Measures.Select(m => m.Name).ToArray());

            handler.UndoManager.Undo();
            // The names are sorted because restored measures may come back in a different order.
            // Only the membership is checked.
            Assert.Equal(new[] { "A", "B", "C" }, table.Measures.Select(m => m.Name).OrderBy(n => n).ToArray());
        }
    }
}
