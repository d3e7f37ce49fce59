namespace WelriTia.SemanticBridge.Platforms.Databricks.Mapping;

using WelriTia.SemanticBridge.AbstractModel;
using WelriTia.SemanticBridge.AbstractModel.Builder;
using WelriTia.SemanticBridge.Platforms.Databricks.MetricView.Extensions;

/// <summary>
/// Helper functions for finding and creating FieldFragments for measure fields.
/// </summary>
internal class FieldFragmentHelper
{
    private readonly IAbstractModelBuilder _builder;
    private readonly FactFragment _fact;
    private readonly SourceFragment _factSource;

    public FieldFragmentHelper(IAbstractModelBuilder builder, FactFragment fact, SourceFragment factSource)
    {
        _builder = builder;
        _fact = fact;
        _factSource = factSource;
    }
    /// <summary>
    /// Searches for field references in fragment collections for measures
    /// </summary>
    private string? FindFieldFragmentKey(ColumnReference fieldRef)
    {
        // Search in value fields (columns) associated with this fact
        if (string.IsNullOrEmpty(fieldRef.Table) || fieldRef.Table == "source")
        {
            foreach (var fieldKey in _fact.FieldKeys)
            {
                if (_builder.TryGetFragment<FieldFragment>(fieldKey, out var field))
                {
                    if (field.TechnicalName == fieldRef.Column || field.Name == fieldRef.Column)
                        return fieldKey;
                }
            }
        }
        else
        {
            // Use the path of the joined dimension table as its fragment key
            string tableKey = $"MetricView.Joins['{fieldRef.Table}']";
            // An unknown join gives null without falling back to the fact's columns.
            if (!_builder.TryGetFragment<DimensionFragment>(tableKey, out var table))
                return null;

            foreach (var fieldKey in table.FieldKeys)
            {
                if (_builder.TryGetFragment<FieldFragment>(fieldKey, out var field))
                {
                    if (field.TechnicalName == fieldRef.Column || field.Name == fieldRef.Column)
                        return fieldKey;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Ensure there is a FieldFragment for a (possibly) new field reference for a Databricks Measure
    /// </summary>
    public string? EnsureFieldForMeasure(ColumnReference fieldRef, AggregationType aggregationType)
    {
        // Ensure field exists for the measure
        var fieldKey = FindFieldFragmentKey(fieldRef);

        // If the column was not already added as a Dimension or Measure,
        // then create a new (hidden) Dimension from the column.
        if (fieldKey == null)
        {
            var newFieldKey = CreateFieldForMeasure(fieldRef);
            if (newFieldKey != null && aggregationType != AggregationType.Count && aggregationType != AggregationType.DistinctCount)
                UpdateFieldDataType(newFieldKey, DataType.Decimal);
            return newFieldKey;
        }
        else
        {
            // If the aggregation is not count, we can make the 
            // assumption that the fields involved in it are numeric columns. 
            if (aggregationType != AggregationType.Count && aggregationType != AggregationType.DistinctCount)
                UpdateFieldDataType(fieldKey, DataType.Decimal);
            return fieldKey;
        }
    }

    private void UpdateFieldDataType(string fieldKey, DataType dataType)
    {
        if (!_builder.TryGetFragment<FieldFragment>(fieldKey, out var field))
            return;
        // A type that is already known is never overwritten, so an earlier typing wins over the
        // numeric guess.
        if (field.DataType != DataType.Unknown) return;

        field.DataType = dataType;

        // The matching fact-source column is found by the field's Name, which may differ from its
        // TechnicalName.
        var sourceColumnKey = $"MetricView.Source.Fields['{field.Name}']";

        if (_builder.TryGetFragment<FieldFragment>(sourceColumnKey, out var sourceColumn))
        {
            sourceColumn.DataType = dataType;
        }
    }

    /// <summary>
    /// New fields are keyed as dimensions under the column name, so two tables with the same column
    /// name share one key. Adding the same key twice depends on AddFragment's handling of
    /// duplicates.
    /// </summary>
    private string? CreateFieldForMeasure(ColumnReference fieldRef)
    {
        var fieldName = fieldRef.Column;
        var newFieldKey = $"MetricView.Dimensions['{fieldName}']";
        FieldFragment newField = new()
        {
            Key = newFieldKey,
            Name = fieldName,
            TechnicalName = fieldName,
            DataType = DataType.Unknown,
            TableLikeKey = _fact.Key
        };

        _builder.AddFragment(newField);
        _fact.AddField(newFieldKey);

        // Aggregated measures need strictly typed columns; make sure the fact source has the column too.
        var sourceKey = $"MetricView.Source.Fields['{fieldName}']";

        // Reuses a source column that already exists and leaves its type unchanged.
        if (_builder.TryGetFragment<FieldFragment>(sourceKey, out var sourceColumn))
        {
            return newFieldKey;
        }

        FieldFragment factSourceField = new()
        {
            Key = sourceKey,
            Name = fieldName,
            TechnicalName = fieldName,
            DataType = DataType.Unknown,
            TableLikeKey = _factSource.Key
        };

        _builder.AddFragment(factSourceField);
        _factSource.AddField(sourceKey);

        return newFieldKey;
    }
}
