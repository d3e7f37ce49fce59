/*
 * Checks that MeasureExpander.Expand inlines the listed measures, between begin and end comments,
 * into a DAX expression, and how ColumnFilterType values map to operator names and symbols. The
 * model is read straight from the Model.bim JSON, with no server involved.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace Dax.Debugger.Tests
{
    public class MeasureExpanderTests
    {
        /// <summary>
        /// Deserialized again on each call, so every test works on a fresh model.
        /// </summary>
        private static TOM.Model LoadModel() =>
            TOM.JsonSerializer.DeserializeDatabase(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "Model.bim"))).Model;

        /// <summary>
        /// Searches every table; Single throws when no measure or more than one has the name.
        /// </summary>
        private static TOM.Measure Measure(TOM.Model model, string name) => model.Tables.SelectMany(t => t.Measures).Single(m => m.Name == name);

        [Fact]
        public void ExpandsMeasureReferencesRecursivelyBetweenMarkers()
        {
            var model = LoadModel();
            var expand = new[] { Measure(model, "Double Total"), Measure(model, "Total") };

            // Both measures are listed, since [Total] is reached only through [Double Total]'s own
            // expression.
            var result = MeasureExpander.Expand("[Double Total] + 1", model, expand);

            // The nested [Total] in [Double Total]'s own expression is inlined too; outside a row
            // context no CALCULATE is added.
            Assert.Equal("/* [Double Total] begin */ /* [Total] begin */ SUM(Sales[Amount]) /* [Total] end */ * 2 /* [Double Total] end */ + 1", result);
        }

        [Fact]
        public void LeavesMeasuresOutsideTheListAndThoseThePredicateRejects()
        {
            var model = LoadModel();

            // [Double Total] is not listed, so it is left as written and [Total] inside it is
            // never reached, though [Total] itself is listed.
            Assert.Equal("[Double Total] + 1", MeasureExpander.Expand("[Double Total] + 1", model, new[] { Measure(model, "Total") }));
            // The predicate rejects every measure, so even the listed [Total] stays a reference.
            Assert.Equal("[Total] + 1", MeasureExpander.Expand("[Total] + 1", model, new[] { Measure(model, "Total") }, _ => false));
        }
    }

    public class ColumnFilterTypeTests
    {
        [Fact]
        public void SetOperatorsAreWordsComparisonsAreSymbolsBetweenHasNoName()
        {
            Assert.Equal("IN", ColumnFilterType.In.GetName());
            Assert.Equal("NOT IN", ColumnFilterType.NotIn.GetName());
            Assert.Equal("<>", ColumnFilterType.NotEqual.GetName());
            Assert.Equal(">=", ColumnFilterType.GreaterThanOrEqual.GetName());
            // Between has no single operator name and throws; In has a name but no operator
            // symbol.
            Assert.Throws<NotSupportedException>(() => ColumnFilterType.Between.GetName());
            Assert.Throws<NotSupportedException>(() => ColumnFilterType.In.GetOperatorSymbol());
        }
    }
}
