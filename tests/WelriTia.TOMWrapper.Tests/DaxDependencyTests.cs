/*
 * Checks how the TOMWrapper tracks DAX dependencies. Each test builds its own handler, either from
 * Data/Model.bim beside this source file or from FromNewModel, so the static factory is the only
 * thing tests share. Tests read DependsOn and ReferencedBy after expressions, names or undo steps
 * change. They also check parse errors, rewrites of dependents on rename as a single undo step,
 * undo kept inside its own model, refusal of duplicate names and which expression properties an
 * object accepts.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Xunit;

namespace WelriTia.TOMWrapper.Tests
{
    public class DaxDependencyTests
    {
        private static readonly TabularModelHandlerFactory Factory = new TabularModelHandlerFactory();
        /// <summary>
        /// CallerFilePath fills here with the path this source file had at compile time, so the
        /// model is read from the source tree's Data folder rather than the build output.
        /// </summary>
        private static string DataFile([CallerFilePath] string here = "") => Path.Combine(Path.GetDirectoryName(here), "Data", "Model.bim");
        /// <summary>
        /// The result of FromPath is cast so that Model and UndoManager can be reached.
        /// </summary>
        private static TabularModelHandler Load() => (TabularModelHandler)Factory.FromPath(DataFile());

        [Fact]
        public void AMeasureKnowsWhatItReferencesWhatReferencesItAndItsErrors()
        {
            var h = Load();
            var sales = h.Model.Tables["Sales"];
            var total = sales.Measures["Total"];
            var doubled = sales.Measures["Double Total"];
            // Comparing arrays checks both order and count: Total depends on exactly one object,
            // the Amount column.
            Assert.Equal(new IDaxObject[] { sales.Columns["Amount"] }, total.DependsOn.ToArray());
            Assert.Equal(new IDaxObject[] { total }, doubled.DependsOn.ToArray());
            Assert.Contains(doubled, total.ReferencedBy);
            // The KPI of Double Total counts as a separate referrer of Total, apart from the
            // measure itself.
            Assert.Contains(doubled.KPI, total.ReferencedBy);
            Assert.Empty(total.GetErrors());

            // The unknown column makes the expression invalid, yet the valid [Total] reference is
            // still recorded, as the check below shows.
            var broken = Measure.CreateNew(sales, "Broken", "SUM(Sales[NoSuchColumn]) + [Total]");
            Assert.NotEmpty(broken.GetErrors());
            Assert.True(broken.HasErrors());
            Assert.Contains(broken, total.ReferencedBy);

            // Setting a new expression drops the old edge to Total, and undo brings it back, so
            // the graph follows the undo stack.
            broken.Expression = "[Double Total]";
            Assert.Empty(broken.GetErrors());
            Assert.DoesNotContain(broken, total.ReferencedBy);
            h.UndoManager.Undo();
            Assert.Contains(broken, total.ReferencedBy);
        }

        [Fact]
        public void CalculatedColumnsAreWrappedOnLoadAndTakePartInDependencies()
        {
            var h = Load();
            var product = h.Model.Tables["Product"];
            // IsType needs the exact type, so on load this column must be wrapped as a
            // CalculatedColumn and not as a plain column.
            var label = Assert.IsType<CalculatedColumn>(product.Columns["Label"]);
            Assert.Equal(new IDaxObject[] { product.Columns["Category"], product.Columns["Name"] }, label.DependsOn.ToArray());
            Assert.Contains(label, product.Columns["Name"].ReferencedBy);

            // The column is created with no expression, so its dependency on Label is recorded
            // only when Expression is set.
            var copy = CalculatedColumn.CreateNew(product, "Label2");
            copy.Expression = "[Label]";
            Assert.Contains(copy, label.ReferencedBy);
        }

        [Fact]
        public void AnInferredDataTypeSetBySemanticAnalysisStaysInferredAndOffTheUndoStack()
        {
            var h = Load();
            var label = (CalculatedColumn)h.Model.Tables["Product"].Columns["Label"];
            // The flag is set on the underlying metadata object before steps is counted, so only
            // the assignment made during analysis is measured.
            label.MetadataObject.IsDataTypeInferred = true;
            var steps = h.UndoManager.UndoSize;
            // The analysis flag is raised around the DataType assignment. The type must change
            // while IsDataTypeInferred stays true and no undo step is added.
            label.SemanticAnalysisInProgress = true;
            label.DataType = Microsoft.AnalysisServices.Tabular.DataType.Int64;
            label.SemanticAnalysisInProgress = false;
            Assert.Equal(Microsoft.AnalysisServices.Tabular.DataType.Int64, label.DataType);
            Assert.True(label.IsDataTypeInferred);
            Assert.Equal(steps, h.UndoManager.UndoSize);
        }

        [Fact]
        public void RenamingAFunctionRewritesItsCallsAsOneUndoStep()
        {
            var h = (TabularModelHandler)Factory.FromNewModel(1702);
            var t = Table.CreateNew(h.Model, "T");
            var f = Function.CreateNew(h.Model, "Sales.Twice");
            f.Expression = "(x) => x * 2";
            var m = Measure.CreateNew(t, "M", "Sales.Twice(21)");
            Assert.Equal(new IDaxObject[] { f }, m.DependsOn.ToArray());
            // The namespace is the text before the dot: Sales.Twice gives Sales.
            Assert.Equal("Sales", f.Namespace);

            var steps = h.UndoManager.UndoSize;
            f.Name = "Sales.Dup";
            Assert.Equal("Sales.Dup(21)", m.Expression);
            // A single extra step covers both the rename and the rewrite of Sales.Twice(21) to
            // Sales.Dup(21), so one Undo reverts both.
            Assert.Equal(steps + 1, h.UndoManager.UndoSize);
            h.UndoManager.Undo();
            Assert.Equal("Sales.Twice", f.Name);
            Assert.Equal("Sales.Twice(21)", m.Expression);

            // A name whose part after the dot starts with a digit is refused, and the refused name
            // must leave Name unchanged.
            Assert.ThrowsAny<Exception>(() => f.Name = "Sales.1x");
            Assert.Equal("Sales.Twice", f.Name);
        }

        [Fact]
        public void UndoOfAFunctionEditWritesToItsOwnModelWhenAnotherModelHasTheSameFunction()
        {
            var first = (TabularModelHandler)Factory.FromNewModel(1702);
            var second = (TabularModelHandler)Factory.FromNewModel(1702);
            var mine = Function.CreateNew(first.Model, "Twice");
            var other = Function.CreateNew(second.Model, "Twice");
            var before = mine.Expression;
            mine.Expression = "(x) => x * 2";
            other.Expression = "(x) => x * 3";

            // Both models hold a function named Twice. Undo in first must restore only mine and
            // leave other's expression as it is.
            first.UndoManager.Undo();

            Assert.Equal(before, mine.Expression);
            Assert.Equal("(x) => x * 3", other.Expression);
        }

        /// <summary>
        /// Builds Orders with three data columns and two measures. Revenue per Customer refers to
        /// [Revenue] and Orders[CustKey], giving dependents that a rename must rewrite.
        /// </summary>
        private static (TabularModelHandler, Table, Measure, Measure) Orders()
        {
            var h = (TabularModelHandler)Factory.FromNewModel(1600);
            var orders = Table.CreateNew(h.Model, "Orders");
            foreach (var c in new[] { "Qty", "Price", "CustKey" }) DataColumn.CreateNew(orders, c);
            return (h, orders, Measure.CreateNew(orders, "Revenue", "SUMX(Orders, Orders[Qty] * Orders[Price])"),
                Measure.CreateNew(orders, "Revenue per Customer", "DIVIDE([Revenue], DISTINCTCOUNT(Orders[CustKey]))"));
        }

        [Fact]
        public void RenamingAMeasureColumnOrTableRewritesItsDependentsAsOneUndoStep()
        {
            var (h, orders, revenue, perCustomer) = Orders();
            var steps = h.UndoManager.UndoSize;
            revenue.Name = "Sales Amount";
            Assert.Equal("DIVIDE([Sales Amount], DISTINCTCOUNT(Orders[CustKey]))", perCustomer.Expression);
            Assert.Empty(perCustomer.GetErrors());
            Assert.Equal(steps + 1, h.UndoManager.UndoSize);
            h.UndoManager.Undo();
            Assert.Equal("Revenue", revenue.Name);
            Assert.Equal("DIVIDE([Revenue], DISTINCTCOUNT(Orders[CustKey]))", perCustomer.Expression);

            orders.Columns["Qty"].Name = "Quantity";
            orders.Name = "Sales Orders";
            // Once the table name contains a space, it is quoted both as the SUMX table argument
            // and in each column reference.
            Assert.Equal("SUMX('Sales Orders', 'Sales Orders'[Quantity] * 'Sales Orders'[Price])", revenue.Expression);
            Assert.Empty(revenue.GetErrors());
        }

        [Fact]
        public void ADuplicateNameIsRefused()
        {
            var (h, orders, revenue, perCustomer) = Orders();
            // Measure names clash without regard to case, so REVENUE is refused next to Revenue. A
            // column may not take a sibling's name either.
            Assert.Throws<ArgumentException>(() => perCustomer.Name = "REVENUE");
            Assert.Throws<ArgumentException>(() => orders.Columns["Qty"].Name = "Price");
            Assert.Equal("Revenue per Customer", perCustomer.Name);
            Assert.Equal("Qty", orders.Columns["Qty"].Name);
            // Changing only the case of an object's own name is allowed.
            revenue.Name = "revenue";
            Assert.Equal("revenue", revenue.Name);
        }

        [Fact]
        public void ExpressionPropertiesAreCheckedAgainstTheObject()
        {
            var h = Load();
            var label = (IExpressionObject)h.Model.Tables["Product"].Columns["Label"];
            // A calculated column has no detail rows expression, so asking for one throws instead
            // of returning null.
            Assert.Throws<InvalidEnumArgumentException>(() => label.GetExpression(ExpressionProperty.DetailRowsExpression));
            Assert.Equal(ExpressionPropertyType.M, ExpressionProperty.MExpression.GetExpressionType());
            Assert.Equal(ExpressionPropertyType.Dax, ExpressionProperty.FormatStringExpression.GetExpressionType());
            var cg = (CalculationGroupTable)h.Model.Tables["Time Intelligence"];
            // For a calculation group table, the default or first property is
            // DetailRowsExpression.
            Assert.Equal(ExpressionProperty.DetailRowsExpression, cg.GetDefaultOrFirstExpressionProperty());
        }
    }
}
