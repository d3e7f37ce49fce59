/*
 * Tests the bridge that turns a Databricks metric view, given as YAML, into an abstract model and
 * then into a tabular model. Service creates the bridge with the feature switched on and fails the
 * test unless creation succeeds. Build passes YAML, a fixed host and a warehouse path to
 * BuildAbstractModel, which returns a value or null plus diagnostics. ImportMetricView writes into
 * a model made by NewModel, inside a BeginUpdate/EndUpdate pair on its handler.
 */
using WelriTia.SemanticBridge.AbstractModel;
using WelriTia.SemanticBridge.AbstractModel.Model;
using WelriTia.SemanticBridge.Orchestration;
using WelriTia.SemanticBridge.Platforms.Databricks.MetricView.Extensions;
using WelriTia.TOMWrapper;
using Xunit;

namespace WelriTia.SemanticBridge.Tests;

public class JobTests
{
    /// <summary>
    /// Feature switch whose answer is fixed by the primary constructor argument.
    /// </summary>
    internal sealed class FeatureCheck(bool enabled) : ISemanticBridgeFeatureCheck
    {
        public bool IsEnabled => enabled;
    }

    internal static SemanticBridgeService Service() =>
        Assert.IsType<ServiceInitializationResult.Success>(SemanticBridgeService.TryCreate(new FeatureCheck(true))).Service;

    internal static TransformationResult<Root?> Build(string yaml) =>
        Service().BuildAbstractModel(yaml, "adb-1.example.net", "/sql/1.0/warehouses/w1");

    /// <summary>
    /// A new model, made by the handler constructor the program's handler factory calls (internal to
    /// the TOMWrapper, which opens its internals to the program but not to this test).
    /// </summary>
    internal static TabularModelHandler NewModel() =>
        (TabularModelHandler)Activator.CreateInstance(typeof(TabularModelHandler), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,
            null, [1600, null, false, null], null);

    [Fact]
    public void MetricViewIsImportedIntoTabularModel()
    {
        var handler = NewModel();
        handler.BeginUpdate("Import Metric View");
        var result = Service().ImportMetricView(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "sales.metricview.yaml")),
            handler.Model, "adb-1.example.net", "/sql/1.0/warehouses/w1");
        handler.EndUpdate();

        // The import succeeds although some fields cannot be carried over; those come back only as
        // warnings.
        Assert.NotNull(result.Value);
        // Expressions in Databricks SQL have no DAX form: reported, not written.
        Assert.Equal(
            [
                ("DERIVED_FIELD_NOT_IMPORTED", "Fact.Order Month"),
                ("DERIVED_FIELD_NOT_IMPORTED", "customers.Customer Name"),
                ("CALCULATED_MEASURE_NOT_IMPORTED", "Fact.Revenue per Order"),
            ],
            result.Diagnostics!.Select(d => (d.Code, d.Location)));
        Assert.All(result.Diagnostics!, d => Assert.Equal(DiagnosticSeverity.Warning, d.Severity));

        var model = handler.Model;
        // The fact table comes first, followed by the two joined tables.
        Assert.Equal(["Fact", "customers", "products"], model.Tables.Select(t => t.Name));
        // The fact's partition is a SQL query over the view's three-part source name, each part
        // quoted with backticks.
        Assert.Equal("SELECT * FROM `main`.`sales`.`orders`", model.Tables["Fact"].Partitions[0].Expression);
        var customers = model.Tables["customers"];
        Assert.Equal(["id", "region", "first_name", "last_name"], customers.Columns.Select(c => c.Name));
        Assert.True(customers.Columns["id"].IsKey);
        // The column takes its display name, while SourceColumn keeps the source name order_date.
        Assert.Equal(("order_date", Microsoft.AnalysisServices.Tabular.DataType.String),
            (((DataColumn)model.Tables["Fact"].Columns["Order Date"]).SourceColumn, model.Tables["Fact"].Columns["Order Date"].DataType));

        // Each join becomes a many-to-one relationship from the fact's join column to the
        // dimension's id, filtering in one direction.
        Assert.Equal(
            [
                ("'Fact'[customer_id] --> 'customers'[id]", Microsoft.AnalysisServices.Tabular.RelationshipEndCardinality.Many, Microsoft.AnalysisServices.Tabular.RelationshipEndCardinality.One, Microsoft.AnalysisServices.Tabular.CrossFilteringBehavior.OneDirection),
                ("'Fact'[product_id] --> 'products'[id]", Microsoft.AnalysisServices.Tabular.RelationshipEndCardinality.Many, Microsoft.AnalysisServices.Tabular.RelationshipEndCardinality.One, Microsoft.AnalysisServices.Tabular.CrossFilteringBehavior.OneDirection),
            ],
            model.Relationships.Select(r => (r.ToString(), r.FromCardinality, r.ToCardinality, r.CrossFilteringBehavior)));
        // Only single-column aggregations become DAX, written over the quoted table 'Fact';
        // Revenue per Order is absent, matching its warning above.
        Assert.Equal(
            [("Total Revenue", "SUM('Fact'[amount])"), ("Order Count", "DISTINCTCOUNT('Fact'[order_id])"), ("Max Quantity", "MAX('Fact'[quantity])")],
            model.Tables["Fact"].Measures.Select(m => (m.Name, m.Expression)));
    }

    [Fact]
    public void AJoinOnColumnsOfTheSameNameRelatesTheFactToTheDimension()
    {
        // The join condition names customer_id on both sides. The dimension must still attach
        // through one relationship whose left field lies in the fact and whose right field lies in
        // the dimension.
        var result = Build("""
            version: 0.1
            source: main.sales.orders
            joins:
              - name: customers
                source: main.sales.customers
                on: source.customer_id = customers.customer_id
            dimensions:
              - name: customer_id
                expr: customer_id
            measures:
              - name: Total Revenue
                expr: SUM(amount)
            """);
        var fact = Assert.Single(result.Value!.Facts);
        var reference = Assert.Single(fact.DimensionReferences);
        Assert.Same(fact, reference.Relationship.Left.Field.Table);
        Assert.Same(reference.Dimension, reference.Relationship.Right.Field.Table);
    }

    [Fact]
    public void MetricViewYamlBecomesAbstractModel()
    {
        // The YAML file is the same as in the import test, but building only the abstract model
        // gives no diagnostics, so the import's warnings come from the step that writes the
        // tabular model.
        var result = Build(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "sales.metricview.yaml")));

        Assert.Empty(result.Diagnostics!);
        var root = result.Value!;
        var fact = Assert.Single(root.Facts);
        var source = Assert.IsType<QueryableSource>(fact.Source);
        Assert.Equal(("main", "sales", "orders"), (source.Database, source.Schema, source.ObjectName));
        // The system identifier joins the host and the warehouse path passed to Build, with the
        // path supplying the '/' between them.
        Assert.Equal("adb-1.example.net/sql/1.0/warehouses/w1", source.SourceSystem!.SystemIdentifier);

        // Dimensions: a column, and an expression kept for Databricks on a derived field.
        Assert.Equal("order_date", fact.Fields["Order Date"].TechnicalName);
        var month = Assert.IsType<DerivedField>(fact.Fields["Order Month"]);
        // SourceExpressions is keyed by platform, and the derived field's SQL is stored under
        // "Databricks".
        Assert.Equal("DATE_TRUNC('MONTH', order_date)", month.SourceExpressions["Databricks"]);

        // Two joined tables, each a dimension keyed on its join column and filtering the fact.
        Assert.Equal(["customers", "products"], root.Dimensions.Select(d => d.Name));
        var customers = root.Dimensions[0];
        Assert.True(((DimensionAttribute)customers.Fields["id"]).IsKey);
        Assert.Contains("region", customers.Fields.Keys);
        // Customer Name is an attribute that wraps a derived field, which is why the import
        // reported it as not imported.
        Assert.IsType<DerivedField>(((DimensionAttribute)customers.Fields["Customer Name"]).UnderlyingField);
        // A technical name with a space, category name, is kept exactly as written.
        Assert.Equal("category name", root.Dimensions[1].Fields["category name"].TechnicalName);
        Assert.Equal(2, fact.DimensionReferences.Count);
        Assert.All(fact.DimensionReferences, r =>
        {
            Assert.Equal(FilterDirection.RightFiltersLeft, r.Relationship.FilterDirection);
            Assert.Equal((Cardinality.Many, Cardinality.One), (r.Relationship.Left.Cardinality, r.Relationship.Right.Cardinality));
            Assert.Same(r.Dimension, r.Relationship.Right.Field.Table);
        });

        // Measures: aggregations of one column become simple measures, the rest stay calculated.
        var measures = fact.Measures.ToDictionary(m => m.Name);
        var revenue = Assert.IsType<SimpleMeasure>(measures["Total Revenue"]);
        // TableName is the fact's own name, Fact, rather than the source table orders.
        Assert.Equal((AggregationType.Sum, "Fact", "amount"), (revenue.AggregationType, revenue.TableName, revenue.FieldName));
        var orders = Assert.IsType<SimpleMeasure>(measures["Order Count"]);
        Assert.Equal((AggregationType.DistinctCount, "order_id"), (orders.AggregationType, orders.FieldName));
        // Revenue per Order divides two aggregations, so it stays a calculated measure and keeps
        // its SQL under the Databricks key.
        var perOrder = Assert.IsType<CalculatedMeasure>(measures["Revenue per Order"]);
        Assert.Equal("SUM(amount) / COUNT(DISTINCT order_id)", perOrder.Expressions["Databricks"]);
    }

    [Fact]
    public void BrokenMetricViewIsRejectedWithItsMessages()
    {
        // The join has no source and the measure expression is only spaces, which validation
        // treats as empty.
        var result = Build("""
            source: main.sales.orders
            joins:
              - name: customers
                on: source.customer_id = customers.id
            dimensions:
              - name: Region
                expr: customers.region
            measures:
              - name: Revenue
                expr: "  "
            """);

        // Validation errors stop the build: the value is null and only diagnostics come back.
        Assert.Null(result.Value);
        // Locations spell out the YAML path and pick list items by name, as in
        // MetricView.Joins['customers'].Source.
        Assert.Equal(
            [
                ("JoinSourceRequired", "MetricView.Joins['customers'].Source", Strings.DeserializationValidator_Rules_join_source_cannot_be_empty),
                ("MeasureExprRequired", "MetricView.Measures['Revenue'].Expr", Strings.DeserializationValidator_Rules_measure_expr_cannot_be_empty),
            ],
            result.Diagnostics!.Select(d => (d.Code, d.Location, d.Message)));
        Assert.All(result.Diagnostics!, d => Assert.Equal(DiagnosticSeverity.Error, d.Severity));
        // In this test run the resource property returns its own key as its text, so the message
        // can be compared with the name.
        Assert.Equal("DeserializationValidator_Rules_join_source_cannot_be_empty", result.Diagnostics![0].Message);
    }

    [Fact]
    public void ColumnReferencesAreFoundInNestedAndQuotedExpressions()
    {
        // The expression mixes backtick-quoted names with spaces, qualified and bare columns, a
        // line comment, a block comment and a string literal containing a dot.
        var expression = """
            ROUND(SUM(`Sales Data`.`net amount` * (1 - o.discount)) / NULLIF(COUNT(DISTINCT `order id`), 0), 2)
              -- a comment naming x.y is no reference
              + CASE WHEN customers.`tier` = 'gold.tier' THEN 1 /* z.w */ ELSE bonus END
            """;

        var references = ColumnReferenceParser.ExtractColumnReferences(expression);

        // References come in order of appearance and a bare column gets an empty table. x.y, z.w
        // and 'gold.tier', which sit inside comments or a string, are not taken as references.
        Assert.Equal(
            [("Sales Data", "net amount"), ("o", "discount"), ("", "order id"), ("customers", "tier"), ("", "bonus")],
            references.Select(r => (r.Table, r.Column)));
        // TryGetSingleColumn accepts one reference with surrounding spaces and a trailing comment,
        // and ToSql quotes both parts again with backticks.
        Assert.True(ColumnReferenceParser.TryGetSingleColumn(" `Sales Data`.`net amount` -- total", out var single));
        Assert.Equal(("Sales Data", "net amount", "`Sales Data`.`net amount`"), (single.Table, single.Column, single.ToSql()));
    }
}
