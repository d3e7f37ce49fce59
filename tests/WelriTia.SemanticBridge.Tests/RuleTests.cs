/*
 * Checks the rule paths of the semantic bridge. A switched-off feature check stops the service
 * from being created, and metric-view YAML that cannot be read or uses unsupported joins gives no
 * model and one diagnostic. Column references and measure expressions are sorted into single
 * columns and simple aggregates, and a relationship between two dimensions is dropped from a model
 * that is otherwise built. DAX generation resolves the table and column or reports the first
 * failure, and a failed import leaves the target model untouched. JobTests supplies the helpers
 * for building YAML results, feature checks, fresh tabular models and the service.
 */
using WelriTia.SemanticBridge.AbstractModel;
using WelriTia.SemanticBridge.AbstractModel.Builder;
using WelriTia.SemanticBridge.Platforms.Databricks.MetricView;
using WelriTia.SemanticBridge.Platforms.Databricks.MetricView.Extensions;
using WelriTia.SemanticBridge.Orchestration;
using WelriTia.SemanticBridge.Platforms.Tabular.Extensions;
using WelriTia.TOMWrapper;
using Xunit;

namespace WelriTia.SemanticBridge.Tests;

public class RuleTests
{
    [Fact]
    public void FeatureSwitchedOffGivesLicenseFailure()
    {
        // A feature check constructed with false makes TryCreate return the LicenseFailure case
        // instead of a service.
        Assert.IsType<ServiceInitializationResult.LicenseFailure>(SemanticBridgeService.TryCreate(new JobTests.FeatureCheck(false)));
    }

    /// <summary>
    /// Each row pairs YAML with the one diagnostic code expected. The first row is malformed YAML
    /// and the second repeats a dimension name. The three join rows use an on-clause that never
    /// names source, a compound on-clause, and a nested join.
    /// </summary>
    [Theory]
    [InlineData("source: [unclosed", "METRIC_VIEW_YAML_INVALID")]
    [InlineData("source: a.b.c\ndimensions:\n  - {name: d, expr: x}\n  - {name: d, expr: y}", "METRIC_VIEW_YAML_INVALID")]
    [InlineData("source: a.b.c\njoins:\n  - {name: c, source: a.b.d, on: c.id = x.id}", "METRIC_VIEW_UNSUPPORTED")]
    [InlineData("source: a.b.c\njoins:\n  - {name: c, source: a.b.d, on: source.cid = c.id and source.k = c.k}", "METRIC_VIEW_UNSUPPORTED")]
    [InlineData("source: a.b.c\njoins:\n  - {name: c, source: a.b.d, on: source.cid = c.id, joins: [{name: r, source: a.b.r, on: c.rid = r.id}]}", "METRIC_VIEW_UNSUPPORTED")]
    public void UnreadableOrUnsupportedViewsGiveNoModel(string yaml, string code)
    {
        // Build returns both the model value and the list of diagnostics, so both can be checked.
        var result = JobTests.Build(yaml);

        Assert.Null(result.Value);
        // Assert.Single also proves that no second diagnostic comes alongside the expected one.
        Assert.Equal(code, Assert.Single(result.Diagnostics!).Code);
    }

    [Fact]
    public void ColumnReferenceRules()
    {
        // Multi-part names are refused, not read as a column.
        Assert.Throws<ArgumentException>(() => ColumnReferenceParser.TryGetSingleColumn("cat.sch.col", out _));
        // A three-part name inside an aggregate throws in the same way, so the extractor does not
        // silently skip it.
        Assert.Throws<ArgumentException>(() => ColumnReferenceParser.ExtractColumnReferences("SUM(t.`a`.b)"));
        // Keywords, spaced dots and expressions are no single column; backticks keep comment marks.
        Assert.False(ColumnReferenceParser.TryGetSingleColumn("end", out _));
        Assert.False(ColumnReferenceParser.TryGetSingleColumn("t . c", out _));
        Assert.False(ColumnReferenceParser.TryGetSingleColumn("a + b", out _));
        // Text after the quoted name that opens a block comment does not stop it from counting as
        // one column, and the reported Column has its backticks removed.
        Assert.True(ColumnReferenceParser.TryGetSingleColumn("`a--b` /* note", out var quoted));
        Assert.Equal("a--b", quoted.Column);
        // Case variants of one reference are listed once; a table prefix makes another reference.
        Assert.Equal([("", "Amount"), ("s", "amount")],
            ColumnReferenceParser.ExtractColumnReferences("Amount + amount + s.amount + S.AMOUNT").Select(r => (r.Table, r.Column)));
    }

    /// <summary>
    /// The rows with a null expectation cover arithmetic outside the aggregate, arithmetic inside
    /// it, and an aggregate function that has no mapping.
    /// </summary>
    [Theory]
    [InlineData("sum(amount)", AggregationType.Sum)]
    [InlineData("COUNT( DISTINCT `order id` )", AggregationType.DistinctCount)]
    [InlineData("AVG(t.price)", AggregationType.Average)]
    [InlineData("SUM(amount) + 1", null)]
    [InlineData("SUM(a + b)", null)]
    [InlineData("MEDIAN(amount)", null)]
    public void OnlyAnAggregateOfOneColumnIsASimpleMeasure(string expr, AggregationType? simple)
    {
        // Analyze returns a MeasureAnalysis, and any case other than Simple becomes null through
        // the as-cast, which is what the null rows expect.
        var analysis = new Platforms.Databricks.MetricView.Measure { Name = "m", Expr = expr }.Analyze();

        Assert.Equal(simple, (analysis as MeasureAnalysis.Simple)?.AggregationType);
    }

    [Fact]
    public void RelationshipBetweenTwoDimensionsIsNotBuilt()
    {
        // The fragments make a complete set: a model, a source system, a source, two dimensions
        // sharing that source, an integer key on each, and a relationship linking the two keys.
        var builder = new AbstractModelBuilder("Databricks");
        builder.AddFragments([
            new AbstractModelFragment { Key = "Model", Name = "M" },
            new SourceSystemFragment { Key = "sys", Name = "sys" },
            new SourceFragment { Key = "src", Name = "src", SourceSystemKey = "sys", Query = "SELECT 1" },
            new DimensionFragment { Key = "d1", Name = "D1", SourceKey = "src" },
            new DimensionFragment { Key = "d2", Name = "D2", SourceKey = "src" },
            new FieldFragment { Key = "d1.id", Name = "id", TableLikeKey = "d1", DataType = DataType.Integer },
            new FieldFragment { Key = "d2.id", Name = "id", TableLikeKey = "d2", DataType = DataType.Integer },
            new RelationshipFragment
            {
                Key = "rel", Name = "rel", LeftFieldKey = "d1.id", RightFieldKey = "d2.id",
                LeftCardinality = Cardinality.Many, RightCardinality = Cardinality.One, JoinKind = JoinKind.EquiJoin,
            },
        ]);

        // TryBuild still hands back a root when errors occur, which is why the assertions below
        // can inspect it.
        var kind = builder.TryBuild(out var root, out var errors);

        // Three errors come back in order: the fact-and-dimension rule, a filter direction that
        // cannot be inferred, and the build step finding required properties unset. The
        // relationship is dropped while both dimensions are kept.
        Assert.Equal(BuildResultKind.PartialModelWithErrors, kind);
        Assert.Equal(
            [Strings.RelationshipFragment_Resolve_Relationship_must_be_between_a_fact_and_a_dimension_, Strings.RelationshipFragment_Resolve_FilterDirection_is_not_set_and_could_not_be_inferred_, Strings.RelationshipFragment_Build_Required_properties__cardinalities__join_kind__or_filter_direction__are_not_set],
            errors.Select(e => e.Message));
        Assert.Empty(root.Relationships);
        Assert.Equal(2, root.Dimensions.Count);
    }

    [Fact]
    public void TryGenerateDaxRules()
    {
        var model = JobTests.NewModel().Model;
        var sales = Table.CreateNew(model, "Sales");
        var amount = DataColumn.CreateNew(sales, "Amount");
        // The source column differs from the column name only in case, so finding Amount from the
        // field amount has to go through the source column.
        amount.SourceColumn = "amount";
        // The local factory varies only the table, field and aggregation, and keeps every other
        // constructor argument fixed.
        SimpleMeasure Measure(string table, string field, AggregationType aggregation) =>
            new("m", "m", "", "", DataType.Decimal, field, table, Additivity.Full, [], aggregation);
        // Maps the abstract table name Fact to the tabular table Sales, so the first call below
        // resolves through the map.
        var map = new Dictionary<string, string> { ["Fact"] = "Sales" };

        // The table goes through the map, the column is found by its source column.
        Assert.Null(Measure("Fact", "amount", AggregationType.Average).TryGenerateDax(model, map, out var dax));
        Assert.Equal("AVERAGE('Sales'[Amount])", dax);
        // A name missing from the map is used as it is.
        Assert.Null(Measure("Sales", "Amount", AggregationType.DistinctCount).TryGenerateDax(model, map, out dax));
        Assert.Equal("DISTINCTCOUNT('Sales'[Amount])", dax);

        // Errors: checked in the order table, column, aggregation; no DAX comes back.
        Assert.Equal("MEASURE_TABLE_NOT_FOUND", Measure("Orders", "nope", (AggregationType)99).TryGenerateDax(model, map, out dax)!.Code);
        // Here the table resolves but nope matches no source column, so the column error comes
        // back ahead of the aggregation error.
        Assert.Equal("MEASURE_COLUMN_NOT_FOUND", Measure("Fact", "nope", (AggregationType)99).TryGenerateDax(model, map, out dax)!.Code);
        // With the table and column both resolved, only the cast aggregation value is left to
        // fail.
        var unsupported = Measure("Fact", "amount", (AggregationType)99).TryGenerateDax(model, map, out dax)!;
        Assert.Equal((DiagnosticSeverity.Error, "UNSUPPORTED_AGGREGATION_TYPE"), (unsupported.Severity, unsupported.Code));
        // dax is checked only after the last call, and that failing call leaves it null.
        Assert.Null(dax);
    }

    [Fact]
    public void ImportOfABrokenViewWritesNothing()
    {
        var model = JobTests.NewModel().Model;

        // The single measure has an empty expression, which the import refuses with the
        // MeasureExprRequired diagnostic.
        var result = JobTests.Service().ImportMetricView("source: a.b.c\nmeasures:\n  - {name: m, expr: ''}", model, "h", "/p");

        Assert.Null(result.Value);
        Assert.Equal("MeasureExprRequired", Assert.Single(result.Diagnostics!).Code);
        // No table in the model shows that the check runs before anything is written.
        Assert.Empty(model.Tables);
    }
}
