/*
 * Translates a parsed Databricks metric view into abstract-model fragments by walking it as a
 * visitor and adding every fragment to one shared builder. Visit(View) is the entry point. It
 * registers the source system, the view's source and a single fact, then visits every join, every
 * dimension and every measure, in that order. Joins must come first because the dimension and
 * derived-field handling look up, by keys from FragmentKeyExtensions, the dimension and source
 * fragments that joins created. Most fields are added only when their key is not already in the
 * builder, so a column referenced by several dimensions maps to one field.
 */
using System;
using System.Collections.Generic;
using WelriTia.SemanticBridge.AbstractModel;
using WelriTia.SemanticBridge.AbstractModel.Builder;
using WelriTia.SemanticBridge.Orchestration;
using WelriTia.SemanticBridge.Platforms.Databricks.Interfaces;
using WelriTia.SemanticBridge.Platforms.Databricks.MetricView;
using WelriTia.SemanticBridge.Platforms.Databricks.MetricView.Extensions;

namespace WelriTia.SemanticBridge.Platforms.Databricks.Mapping;

/// <summary>
/// Visits metric view objects and builds the <see cref="AbstractModel"/> from them, storing the
/// result by mutating the builder during the visitor pattern.
/// </summary>
internal class AbstractModelBuilderVisitor : IMetricViewVisitor<IAbstractModelBuilder>
{
    /// <summary>
    /// Key source for the join, dimension and derived-field methods. They read this property
    /// instead of the view passed to Visit(View), so keys follow this view's paths.
    /// </summary>
    public required MetricView.View View { get; init; }

    /// <summary>
    /// Created once per visitor, so every Visit call on the same instance adds fragments to the
    /// same model.
    /// </summary>
    private AbstractModelBuilder Builder { get; } = new("Databricks");

    // Fixed-key fragments that don't come from the metric view artifact itself
    private readonly FactFragment _fact = new() { Key = "Fact", FieldKeys = [], MeasureKeys = [], DimensionReferenceKeys = [] };
    /// <summary>
    /// Host and HttpPath are filled in by the constructor. Name and Description are set only in
    /// Visit(View), which is also when the fragment is added to the builder.
    /// </summary>
    private readonly SourceSystemFragment _sourceSystem = new() { Key = "Databricks" };

    // Diagnostic messages to report to the user
    private readonly List<DiagnosticMessage> _diagnostics = [];
    public IReadOnlyList<DiagnosticMessage> Diagnostics => _diagnostics;

    public AbstractModelBuilderVisitor(string databricksHostName, string databricksHttpPath)
    {
        // The model fragment goes in at construction, before any view is visited.
        Builder.AddFragment(new AbstractModelFragment { Key = "Model", Name = "MetricView" });
        _sourceSystem.Host = databricksHostName;
        _sourceSystem.HttpPath = databricksHttpPath;
    }

    /// <summary>
    /// Hands dispatch to the visitable, which picks the matching typed overload through Accept.
    /// </summary>
    public IAbstractModelBuilder Visit(IMetricViewVisitable visitable) => visitable.Accept(this);

    public IAbstractModelBuilder Visit(MetricView.View view)
    {
        _sourceSystem.Name = "Databricks";
        _sourceSystem.Description = "";
        Builder.AddFragment(_sourceSystem);

        // The view's source is built with the source system attached, and the fact below points at
        // it through SourceKey.
        var sourceFragment = view.GetSourceFragment(_sourceSystem);

        Builder.AddFragment(sourceFragment);

        _fact.Name = "Fact";
        _fact.Description = "";
        _fact.SourceKey = sourceFragment.Key;
        Builder.AddFragment(_fact);

        // Joins go first because dimension and derived-field handling later call GetFragment for
        // the dimension and source fragments these visits create.
        if (view.Joins.Count > 0)
        {
            foreach (var join in view.Joins)
            {
                Visit(join);
            }
        }

        foreach (var dimension in view.Dimensions)
        {
            Visit(dimension);
        }

        // Measures come last, after all dimension and join fields exist. Each measure fragment is
        // built from the fact and the builder.
        foreach (var measure in view.Measures)
        {
            Visit(measure);
        }

        return Builder;
    }

    public IAbstractModelBuilder Visit(MetricView.Join join)
    {
        // The join path keys the dimension fragment. If a fragment with that key already exists,
        // it is reused and only gains fields, a new source key and a new primary key.
        var dimensionKey = join.Path;
        var dimensionName = join.Name;

        if (!Builder.TryGetFragment<DimensionFragment>(dimensionKey, out var dimensionFragment))
        {
            dimensionFragment = new() { Key = dimensionKey, Name = dimensionName, Description = "" };
            Builder.AddFragment(dimensionFragment);
        }

        var sourceKey = join.SourceFragmentKey();
        var sourceFragment = SourceHelper.GetSourceFragment(join.Source, sourceKey, dimensionName, _sourceSystem.Key);
        Builder.AddFragment(sourceFragment);

        dimensionFragment.SourceKey = sourceKey;

        // Extract fact and dimension sides (the join expression references join.Name and source)
        var joinOn = join.On ?? string.Empty;
        // Splits the ON expression into two (table, column) pairs, and whichever side names the
        // table source is the fact side. For example, source.customer_id = customer.id gives fact
        // column customer_id and dimension column id, and the reversed order gives the same
        // result.
        var (left, right) = JoinExtensions.ExtractJoinOn(joinOn);
        var (leftTable, leftColumn) = left;
        var (rightTable, rightColumn) = right;

        string factSideColumn;
        string dimSideColumn;
        if (leftTable == "source")
        {
            factSideColumn = leftColumn;
            dimSideColumn = rightColumn;
        }
        else if (rightTable == "source")
        {
            factSideColumn = rightColumn;
            dimSideColumn = leftColumn;
        }
        else
        {
            // Neither side names source, so there is no fact column to relate and the join is
            // rejected.
            throw new InvalidOperationException(
                string.Format(Strings.AbstractModelBuilderVisitor_Visit_Join_expression_must_reference__source__table_for_fact_side__Got____0__, join.On));
        }

        // A fact column that matches a declared dimension reuses that dimension's path as its key,
        // so the dimension visit later finds the field already present. Otherwise a synthesized
        // key is used.
        var factColumnKey = View.Dimensions.Contains(factSideColumn)
            ? View.Dimensions[factSideColumn].Path
            : View.SynthesizedFieldKey(factSideColumn);

        // Join key fields are typed Integer, while the fields added by dimension visits are typed
        // String.
        var factFieldFragment = new FieldFragment
        {
            Key = factColumnKey,
            Name = factSideColumn,
            TechnicalName = factSideColumn,
            DataType = DataType.Integer,
            TableLikeKey = _fact.Key
        };
        Builder.AddFragment(factFieldFragment);
        _fact.AddField(factColumnKey);

        var sourceFragmentKey = View.SourceFragmentKey();
        var viewSourceFragment = Builder.GetFragment<SourceFragment>(sourceFragmentKey);
        // This is the same key AddReferencedFieldToSource builds for a source column of the same
        // name, so both paths refer to one source field.
        var factSourceFieldKey = View.SourceFieldKey(factSideColumn);
        var factSourceFieldFragment = new FieldFragment
        {
            Key = factSourceFieldKey,
            Name = factSideColumn,
            TechnicalName = factSideColumn,
            DataType = DataType.Integer,
            TableLikeKey = viewSourceFragment.Key
        };
        Builder.AddFragment(factSourceFieldFragment);
        viewSourceFragment.AddField(factSourceFieldKey);

        // Falls back to the join's own dimension-field key when the matched dimension's path
        // equals the fact key, which keeps the two fields apart. For example, source.id =
        // customer.id with a declared dimension id gives the fact side that dimension's path and
        // the dimension side the join key.
        var dimensionColumnKey = View.Dimensions.Contains(dimSideColumn) && View.Dimensions[dimSideColumn].Path != factColumnKey
            ? View.Dimensions[dimSideColumn].Path
            : join.DimensionFieldKey(dimSideColumn);

        var dimensionFieldFragment = new FieldFragment
        {
            Key = dimensionColumnKey,
            Name = dimSideColumn,
            TechnicalName = dimSideColumn,
            DataType = DataType.Integer,
            TableLikeKey = dimensionKey
        };
        Builder.AddFragment(dimensionFieldFragment);
        dimensionFragment.AddField(dimensionColumnKey);
        // The join column becomes the dimension's primary key, replacing any primary key set by an
        // earlier join with the same path.
        dimensionFragment.PrimaryKeyFieldKey = dimensionColumnKey;

        var dimSourceFieldKey = join.SourceFieldKey(dimSideColumn);
        var dimSourceFieldFragment = new FieldFragment
        {
            Key = dimSourceFieldKey,
            Name = dimSideColumn,
            TechnicalName = dimSideColumn,
            DataType = DataType.Integer,
            TableLikeKey = sourceKey
        };
        Builder.AddFragment(dimSourceFieldFragment);
        sourceFragment.AddField(dimSourceFieldKey);

        // The key combines the fact, the dimension and both column keys, so joins on different
        // columns of the same dimension produce separate relationships.
        var relationshipKey = $"{_fact.Key}_{dimensionFragment.Key}_{factColumnKey}_{dimensionColumnKey}_rel";
        // Many fact rows relate to one dimension row, and the dimension filters the fact.
        var relationshipFragment = new RelationshipFragment
        {
            Key = relationshipKey,
            Name = "Relationship: " + _fact.Name + " to " + dimensionFragment.Name,
            Description = "",
            LeftFieldKey = factColumnKey,
            RightFieldKey = dimensionColumnKey,
            JoinKind = JoinKind.EquiJoin,
            LeftCardinality = Cardinality.Many,
            RightCardinality = Cardinality.One,
            FilterDirection = FilterDirection.RightFiltersLeft
        };

        Builder.AddFragment(relationshipFragment);

        // One reference per fact and dimension pair, so a second join with the same path builds a
        // reference with the same key.
        var dimensionReferenceKey = _fact.Key + "_" + dimensionFragment.Key + "_dimref";
        var dimensionReferenceFragment = new DimensionReferenceFragment
        {
            Key = dimensionReferenceKey,
            Name = _fact.Name + " - " + dimensionFragment.Name + " Reference",
            TechnicalName = _fact.TechnicalName + "_" + dimensionFragment.Name + "_Ref",
            Description = "",
            FactKey = _fact.Key,
            DimensionKey = dimensionFragment.Key
        };

        dimensionReferenceFragment.AddRelationship(relationshipFragment.Key);

        Builder.AddFragment(dimensionReferenceFragment);

        _fact.AddDimensionReference(dimensionReferenceKey);

        // Nested joins are rejected only after this join's fragments have already been added to
        // the builder.
        if (join.Joins.Count > 0)
        {
            throw new NotImplementedException(
                string.Format(Strings.AbstractModelBuilderVisitor_Visit_We_do_not_currently_support_snowflake_joins__Join___0_, join.Name));
        }

        return Builder;
    }

    public IAbstractModelBuilder Visit(MetricView.Dimension dimension)
    {
        try
        {
            // A dimension whose expression is a single column reference is mapped to a plain
            // field. Anything else, or an ArgumentException raised along this path, falls through
            // to derived-field analysis.
            if (ColumnReferenceParser.TryGetSingleColumn(dimension.Expr, out var singleRef))
            {
                switch (singleRef)
                {
                    // Special case: dimensions defined as `columnName` or `source.columnName` can refer to columns (we handle them as fields of the fact tableLike or of the source table)
                    case { Table: "" } or { Table: "source" }:
                    {
                        // Keyed by the dimension path, which is the key a join uses for a matching
                        // fact column, so the existence check below skips the field when the join
                        // already added it.
                        var key = dimension.Path;
                        var factFieldFragment = new FieldFragment
                        {
                            Key = key,
                            DataType = DataType.String,
                            Name = dimension.Name,
                            TechnicalName = singleRef.Column,
                            TableLikeKey = _fact.Key
                        };
                        if (!Builder.TryGetFragment<FieldFragment>(factFieldFragment.Key, out _))
                        {
                            _fact.AddField(factFieldFragment.Key);
                            Builder.AddFragment(factFieldFragment);
                        }

                        var sourceFragment = Builder.GetFragment<SourceFragment>(View.SourceFragmentKey());
                        // The source field is keyed by the dimension name, while its technical
                        // name is the SQL text of the column reference.
                        var sourceFieldFragment = new FieldFragment
                        {
                            Key = View.SourceFieldKey(dimension.Name),
                            DataType = DataType.String,
                            Name = dimension.Name,
                            TechnicalName = singleRef.ToSql(),
                            TableLikeKey = sourceFragment.Key
                        };
                        if (!Builder.TryGetFragment<FieldFragment>(sourceFieldFragment.Key, out _))
                        {
                            sourceFragment.AddField(sourceFieldFragment.Key);
                            Builder.AddFragment(sourceFieldFragment);
                        }

                        return Builder;
                    }
                }

                // We now hit the joins, so we can reference the dimension's keys to add things to.
                var joinKey = View.Joins[singleRef.Table];
                var dimensionKey = joinKey.Path;
                var dimensionFragment = Builder.GetFragment<DimensionFragment>(dimensionKey);

                var dimKey = joinKey.DimensionFieldKey(singleRef.Column);
                if (!Builder.TryGetFragment<FieldFragment>(dimKey, out _))
                {
                    var dimField = new FieldFragment
                    {
                        Key = dimKey,
                        Name = singleRef.Column,
                        TechnicalName = singleRef.Column,
                        DataType = DataType.String,
                        TableLikeKey = dimensionKey
                    };
                    Builder.AddFragment(dimField);
                    dimensionFragment.AddField(dimKey);
                }

                var joinSourceFragmentKey = joinKey.SourceFragmentKey();
                var joinSourceFragment = Builder.GetFragment<SourceFragment>(joinSourceFragmentKey);
                var sourceFieldKey = joinKey.SourceFieldKey(singleRef.Column);
                // An existing source field means this column was already mapped, so the visit
                // stops here.
                if (Builder.TryGetFragment<FieldFragment>(sourceFieldKey, out _))
                {
                    return Builder;
                }

                var sourceField = new FieldFragment
                {
                    Key = sourceFieldKey,
                    Name = singleRef.Column,
                    TechnicalName = singleRef.Column,
                    DataType = DataType.String,
                    TableLikeKey = joinSourceFragmentKey
                };
                Builder.AddFragment(sourceField);
                joinSourceFragment.AddField(sourceFieldKey);

                return Builder;
            }
        }
        catch (ArgumentException)
        {
            // Not mappable as a single column reference; handled as a derived field below.
        }

        // Fallthrough (this is not a special case where we map to a Table Column) Ex: Derived fields which are computed
        var measureData = dimension.Analyze() as DimensionAnalysis.Derived;

        // Nothing to deal with, not a derived field.
        if (measureData is null)
        {
            return Builder;
        }

        // Every referenced column is mapped before the derived field itself, so its fact or
        // dimension field and its source field exist first.
        foreach (var field in measureData.ReferencedFields)
        {
            AddReferencedFieldToSource(field);
        }

        // A derived field lives on the fact or on the join-backed dimension its analysis names,
        // and any other target adds nothing.
        switch (measureData.Target)
        {
            case DerivedFieldTarget.Fact:
                AddDerivedFieldToFact(dimension, measureData);
                break;

            case DerivedFieldTarget.Dimension derivedFieldTarget:
                AddDerivedFieldToDimension(dimension, measureData, derivedFieldTarget.DimensionName);
                break;
        }

        return Builder;
    }

    /// <summary>
    /// Ensures that a column used by a derived expression has a field on the fact or on its join's
    /// dimension, plus a matching field on the corresponding source, adding only keys not yet
    /// present.
    /// </summary>
    private void AddReferencedFieldToSource(ColumnReference field)
    {
        switch (field)
        {
            // Reference to either the Fact table or the source, but whose name is not found in the joins.
            case { Table: "" } or { Table: "source" }:
            {
                // Uses the SourceRef variant of the synthesized key, so this field stays distinct
                // from the fact field a join creates for the same column.
                var factReferenceKey = View.SynthesizedFieldSourceRefKey(field.Column);

                if (!Builder.TryGetFragment<FieldFragment>(factReferenceKey, out _))
                {
                    var referencedFieldFragment = new FieldFragment
                    {
                        Key = factReferenceKey,
                        Name = field.Column,
                        TechnicalName = field.Column,
                        DataType = DataType.String,
                        TableLikeKey = _fact.Key
                    };
                    Builder.AddFragment(referencedFieldFragment);
                    _fact.AddField(factReferenceKey);
                }

                // The source field key matches the one built for join fact columns, so a column
                // already added by a join returns early here.
                var sourceFragment = Builder.GetFragment<SourceFragment>(View.SourceFragmentKey());
                var sourceFieldKey = View.SourceFieldKey(field.Column);
                if (Builder.TryGetFragment<FieldFragment>(sourceFieldKey, out _))
                {
                    return;
                }
                var sourceFieldFragment = new FieldFragment
                {
                    Key = sourceFieldKey,
                    Name = field.Column,
                    TechnicalName = field.Column,
                    DataType = DataType.String,
                    TableLikeKey = sourceFragment.Key
                };
                Builder.AddFragment(sourceFieldFragment);
                sourceFragment.AddField(sourceFieldKey);
                return;
            }
        }

        // Any other table prefix must be a join name, and its dimension fragment must already
        // exist.
        var joinKey = View.Joins[field.Table];

        var dimension = Builder.GetFragment<DimensionFragment>(joinKey.Path);

        var dimensionFieldKey = joinKey.DimensionFieldKey(field.Column);
        if (!Builder.TryGetFragment<FieldFragment>(dimensionFieldKey, out _))
        {
            var referencedFieldFragment = new FieldFragment
            {
                Key = dimensionFieldKey,
                Name = field.Column,
                TechnicalName = field.Column,
                DataType = DataType.String,
                TableLikeKey = joinKey.Path
            };

            Builder.AddFragment(referencedFieldFragment);
            dimension.AddField(dimensionFieldKey);
        }

        var scoKey = joinKey.SourceFragmentKey();
        var joinSourceFragment = Builder.GetFragment<SourceFragment>(scoKey);

        var sourceKey = joinKey.SourceFieldKey(field.Column);
        if (Builder.TryGetFragment<FieldFragment>(sourceKey, out _))
        {
            return;
        }

        var sourceField = new FieldFragment
        {
            Key = sourceKey,
            Name = field.Column,
            TechnicalName = field.Column,
            DataType = DataType.String,
            TableLikeKey = scoKey
        };

        Builder.AddFragment(sourceField);
        joinSourceFragment.AddField(sourceKey);
    }

    private void AddDerivedFieldToFact(MetricView.Dimension dimension, DimensionAnalysis.Derived derived)
    {
        // Keyed by the dimension path and carrying the analysed expression, so the fact holds the
        // computed field under the dimension's own key.
        var referencedFieldFragment = new FieldFragment
        {
            Key = dimension.Path,
            Name = dimension.Name,
            TechnicalName = dimension.Name,
            DataType = DataType.String,
            TableLikeKey = _fact.Key,
            Expression = derived.Expression
        };

        _fact.AddField(dimension.Path);

        Builder.AddFragment(referencedFieldFragment);
    }

    private void AddDerivedFieldToDimension(MetricView.Dimension dimension, DimensionAnalysis.Derived derived, string dimensionName)
    {
        var dimensionKey = View.Joins[dimensionName];
        var dimensionFragment = Builder.GetFragment<DimensionFragment>(dimensionKey.Path);
        // Keyed under the join's dimension by the dimension's name rather than by a column, so it
        // sits beside the column fields added for that join.
        var dimenionKey = dimensionKey.DimensionFieldKey(dimension.Name);
        var referencedFieldFragment = new FieldFragment
        {
            Key = dimenionKey,
            Name = dimension.Name,
            TechnicalName = dimension.Name,
            DataType = DataType.String,
            TableLikeKey = dimensionKey.Path,
            Expression = derived.Expression
        };

        Builder.AddFragment(referencedFieldFragment);
        dimensionFragment.AddField(dimenionKey);
    }

    public IAbstractModelBuilder Visit(MetricView.Measure measure)
    {
        // The measure fragment is built from the fact and the builder, then registered on the fact
        // by its key.
        var fragment = measure.ToMeasureFragment(_fact, Builder);

        Builder.AddFragment(fragment);
        _fact.AddMeasure(fragment.Key);

        return Builder;
    }
}
