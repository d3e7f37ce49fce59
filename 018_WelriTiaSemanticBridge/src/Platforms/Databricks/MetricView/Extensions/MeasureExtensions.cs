/*
 * Classifies a metric view measure's SQL expression as either a simple single-column aggregation
 * or a calculated expression, then turns it into a measure fragment for the abstract model.
 * Analyze combines three checks: the aggregation type read from the expression's leading function
 * name, a structural check that the whole expression is one call around a single column, and the
 * column references found by ColumnReferenceParser. ToMeasureFragment builds on that result. For
 * simple measures it reuses a matching fact or joined-dimension field, or creates a field and a
 * source field, and gives non-count fields of Unknown type the Decimal type. The builder, fact and
 * source fragments passed in are changed in place.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using WelriTia.SemanticBridge.AbstractModel;
using WelriTia.SemanticBridge.AbstractModel.Builder;
using WelriTia.SemanticBridge.Platforms.Databricks.Mapping;

namespace WelriTia.SemanticBridge.Platforms.Databricks.MetricView.Extensions;

/// <summary>
/// Extensions for converting Databricks measures to abstract measures
/// </summary>
internal static partial class MeasureExtensions
{
    /// <summary>
    /// Analyzes a measure to determine if it's a simple aggregation or complex calculated measure
    /// </summary>
    internal static MeasureAnalysis Analyze(this Measure measure)
    {
        var aggregationType = MeasureExtensions.ParseAggregationType(measure.Expr);
        // IsSimpleAggregation parses the aggregation type again on the trimmed text, so both calls
        // see the same leading function.
        var isSimpleAggregation = MeasureExtensions.IsSimpleAggregation(measure.Expr) && aggregationType.HasValue;
        var columns = ColumnReferenceParser.ExtractColumnReferences(measure.Expr);

        // A measure is simple only if the whole expression is one call and exactly one column
        // reference is found. For example, "SUM(amount)" becomes Simple with Sum on amount, while
        // "SUM(a) / SUM(b)" fails the structure check and becomes Calculated.
        if (isSimpleAggregation && aggregationType.HasValue && columns.Count == 1)
        {
            return new MeasureAnalysis.Simple
            {
                Name = measure.Name,
                Expression = measure.Expr,
                AggregationType = aggregationType!.Value,
                Field = columns[0]
            };
        }
        else
        {
            // Calculated keeps whatever references the parser found, which may be none for an
            // expression without columns.
            return new MeasureAnalysis.Calculated
            {
                Name = measure.Name,
                Expression = measure.Expr,
                ReferencedFields = columns
            };
        }
    }

    /// <summary>
    /// Only the start of the trimmed text is examined, so "SUM(a) + 1" still yields Sum; whether
    /// the call spans the whole expression is decided separately by IsSimpleAggregation.
    /// </summary>
    internal static AggregationType? ParseAggregationType(string expression)
    {
        var trimmedExpr = expression.Trim();

        // The DISTINCT check must come first, because "COUNT(DISTINCT id)" would also match the
        // general pattern and be reported as Count.
        var distinctMatch = DistinctCountRegex().Match(trimmedExpr);
        if (distinctMatch.Success)
        {
            return AggregationType.DistinctCount;
        }

        var aggMatch = SqlAggRegex().Match(trimmedExpr);
        if (!aggMatch.Success) return null;

        // Uppercasing lets the case-sensitive switch accept names that the case-insensitive regex
        // matched, such as "sum" or "Avg".
        var sqlFunction = aggMatch.Groups[1].Value.ToUpperInvariant();
        // Every name the pattern accepts has an arm here, so the null arm is reached only if the
        // pattern gains a name that is not listed.
        return sqlFunction switch
        {
            "SUM" => AggregationType.Sum,
            "COUNT" => AggregationType.Count,
            "MIN" => AggregationType.Min,
            "MAX" => AggregationType.Max,
            "AVG" or "AVERAGE" => AggregationType.Average,
            _ => null
        };
    }

    internal static bool IsSimpleAggregation(string expression)
    {
        var trimmedExpr = expression.Trim();
        var aggregationType = MeasureExtensions.ParseAggregationType(trimmedExpr);
        // Both parts must hold: a recognised leading aggregation and an argument that closes at
        // the end of the text and is exactly one column reference.
        return aggregationType.HasValue && ValidateSimpleAggregationStructure(trimmedExpr);
    }

    // Patterns for extracting aggregations
    [GeneratedRegex(@"^(SUM|COUNT|MIN|MAX|AVG|AVERAGE)\s*\(", RegexOptions.IgnoreCase, "en-US")]
    private static partial Regex SqlAggRegex();
    
    /// <summary>
    /// DISTINCT must be followed by whitespace, and the match ends after that whitespace, so its
    /// length marks where the counted column begins.
    /// </summary>
    [GeneratedRegex(@"^COUNT\s*\(\s*DISTINCT\s+", RegexOptions.IgnoreCase, "en-US")]
    private static partial Regex DistinctCountRegex();

    /// <summary>
    /// Gets the starting position where the content should begin after the opening parameter (,
    /// handling any whitespaces or the DISTINCT keyword
    /// </summary>
    private static int? GetContentStartPosition(string expression)
    {
        // Try DISTINCT first as it's longer and more specific
        var distinctMatch = MeasureExtensions.DistinctCountRegex().Match(expression);
        if (distinctMatch.Success)
        {
            // For "COUNT(DISTINCT id)" the match "COUNT(DISTINCT " has length 15, which is the
            // index of 'i'.
            return distinctMatch.Length;
        }
        
        var sqlMatch = MeasureExtensions.SqlAggRegex().Match(expression);
        // For "SUM( amount)" the match "SUM(" has length 4. The space inside is removed later by
        // ExtractContent.
        return sqlMatch.Success ? sqlMatch.Length : null;
    }

    private static bool IsValidClosingPosition(string expression, int closeParenIndex)
    {
        // Matching paranthesis must be followed by white space
        for (int i = closeParenIndex + 1; i < expression.Length; i++)
        {
            // Callers pass trimmed text, so in practice this accepts only a closing parenthesis
            // that is the last character.
            if (!char.IsWhiteSpace(expression[i]))
            {
                return false; // Non-whitespace after closing paren
            }
        }
        return true;
    }

    /// <summary>
    /// Extracts aggregation content
    /// </summary>
    private static string? ExtractContent(string expression, int start, int end)
    {
        // An empty call such as "SUM()" gives start 4 and end 4, which yields null.
        if (start >= end) return null;
        var result = expression[start..end].Trim();
        return string.IsNullOrWhiteSpace(result) ? null : result;
    }

    /// <summary>
    /// Finds the matching closing parenthesis, handling nesting
    /// </summary>
    private static int FindMatchingCloseParen(string str, int openIndex, IReadOnlyList<ColumnReferenceSpan> excludeSpans)
    {
        // Depth starts at 1 to account for the opening parenthesis at openIndex. For "SUM((a))",
        // depth rises to 2 at index 4, falls to 1 at index 6, and reaches 0 at index 7, which is
        // returned.
        int depth = 1;
        for (int i = openIndex + 1; i < str.Length; i++)
        {
            // Parentheses inside a column reference span are skipped so that they do not change
            // the depth.
            if (IsInExcludedSpan(i, excludeSpans))
                continue;
            
            if (str[i] == '(') depth++;
            else if (str[i] == ')') depth--;
            
            if (depth == 0) return i;
        }
        // -1 means the opening parenthesis is never balanced before the end of the string.
        return -1;
    }

    /// <summary>
    /// Checks if a position is within any of the excluded spans
    /// </summary>
    private static bool IsInExcludedSpan(int position, IReadOnlyList<ColumnReferenceSpan> spans)
    {
        // Every span is checked for each character position, and a position counts as excluded if
        // any span contains it.
        return spans.Any(span => span.Contains(position));
    }

    /// <summary>
    /// Returns the aggregation content inside the parentheses, or null if not found
    /// </summary>
    internal static string? ExtractAggregationContent(string expression)
    {
        // The start position, the spans and the parenthesis indices are all computed on this same
        // trimmed string, so they line up.
        var trimmedExpr = expression.Trim();

        var startPos = GetContentStartPosition(trimmedExpr);
        if (!startPos.HasValue) return null;

        // Find position (index) of parentheses
        var columnSpans = ColumnReferenceParser.ExtractColumnReferencesWithSpans(trimmedExpr)
            .Select(cr => cr.Span)
            .ToList();
        // Both regexes allow only a function name and whitespace before '(', so the first '(' is
        // the one the aggregation pattern matched.
        var openParenIndex = trimmedExpr.IndexOf('(');
        if (openParenIndex == -1) return null;
        // For "COUNT(MyCol) + 3" this finds index 11, and the check below then rejects the text
        // because " + 3" follows.
        var contentEndIndex = FindMatchingCloseParen(trimmedExpr, openParenIndex, columnSpans);
        if (contentEndIndex == -1) return null;

        // The closing paranthesis must be the last non-whitespace character of the expression,
        // e.g COUNT(MyCol) + 3 and (SUM(A) / SUM(B)) are invalid.
        return IsValidClosingPosition(trimmedExpr, contentEndIndex) 
            ? ExtractContent(trimmedExpr, startPos.Value, contentEndIndex) 
            : null;
    }

    private static bool ValidateSimpleAggregationStructure(string expression)
    {
        var aggregationContent = ExtractAggregationContent(expression);
        // The extracted argument must itself be exactly one column reference, so "SUM(a * b)" is
        // not simple.
        return aggregationContent != null && ColumnReferenceParser.IsSingleColumnReference(aggregationContent);
    }
    
    /// <summary>
    /// Converts a metric view measure to an abstract measure fragment
    /// </summary>
    internal static MeasureFragment ToMeasureFragment(
        this Measure measure,
        FactFragment fact,
        IAbstractModelBuilder builder)
    {
        var view = measure.View;
        // Analyze re-parses the expression. Its result decides which fragment shape is built
        // below.
        var analysis = measure.Analyze();
        var measurePath = measure.Path;
        var factSource = builder.GetFragment<SourceFragment>(view.SourceFragmentKey());
        
        // Simple measures point to a field, with full additivity and a type derived from the
        // aggregation. Calculated measures keep the raw expression, have no field key and default
        // to Decimal. The discard arm covers any other MeasureAnalysis subtype.
        return analysis switch
        {
            MeasureAnalysis.Simple simple => new MeasureFragment
            {
                Key = measurePath,
                Name = measure.Name,
                TechnicalName = measure.Name,
                Description = "",
                Format = "",
                DataType = DataTypeForAggregation(simple.AggregationType),
                FieldKey = EnsureFieldForMeasure(view, builder, fact, factSource, simple.Field, simple.AggregationType),
                Additivity = Additivity.Full,
                AggregationType = simple.AggregationType,
                FactKey = fact.Key
            },
            MeasureAnalysis.Calculated calculated => new MeasureFragment
            {
                Key = measurePath,
                Name = measure.Name,
                TechnicalName = measure.Name,
                Description = "",
                Format = "",
                DataType = DataType.Decimal,
                Expression = measure.Expr,
                FactKey = fact.Key
            },
            _ => throw new System.InvalidOperationException($"Unexpected analysis type: {analysis.GetType().Name}")
        };
    }

    /// <summary>
    /// Ensures a field exists for a measure's underlying column:
    /// - If a field fragment already exists (as dimension or TableLike field), returns it
    /// - Otherwise synthesizes a field fragment and source field
    /// </summary>
    private static string EnsureFieldForMeasure(
        View view, IAbstractModelBuilder builder, FactFragment fact, SourceFragment factSource,
        ColumnReference fieldRef, AggregationType aggregationType)
    {
        // Looking the field up first means a column already exposed on the fact or a joined
        // dimension is reused rather than created twice.
        var fieldKey = FindFieldFragmentKey(view, builder, fact, fieldRef) ?? CreateFieldForMeasure(view, builder, fact, factSource, fieldRef);
        // Count and DistinctCount leave the field's type alone. Other aggregations imply a numeric
        // column, so a new field from "SUM(amount)" is created as Unknown and then set to Decimal.
        if (aggregationType is not (AggregationType.Count or AggregationType.DistinctCount))
        {
            UpdateFieldDataType(view, builder, fieldKey, DataType.Decimal);
        }
        
        return fieldKey;
    }

    private static string? FindFieldFragmentKey(View view, IAbstractModelBuilder builder, FactFragment fact, ColumnReference fieldRef)
    {
        // Unqualified or "source"-qualified columns are searched among the fact's fields, matching
        // either TechnicalName or Name.
        if (string.IsNullOrEmpty(fieldRef.Table) || fieldRef.Table == "source")
        {
            foreach (var fieldKey in fact.FieldKeys)
            {
                if (builder.TryGetFragment<FieldFragment>(fieldKey, out var field) &&
                    (field.TechnicalName == fieldRef.Column || field.Name == fieldRef.Column))
                {
                    return fieldKey;
                }
            }
        }
        else
        {
            // Any other qualifier is used as a key into the view's joins, and the join's path is
            // used to find the dimension fragment.
            var join = view.Joins[fieldRef.Table];
            if (builder.TryGetFragment<DimensionFragment>(join.Path, out var dimensionFragment))
            {
                foreach (var fieldKey in dimensionFragment.FieldKeys)
                {
                    if (builder.TryGetFragment<FieldFragment>(fieldKey, out var field) &&
                        (field.TechnicalName == fieldRef.Column || field.Name == fieldRef.Column))
                    {
                        return fieldKey;
                    }
                }
            }
            // If the dimension has no matching field, a field already synthesized on the fact for
            // the same column name is reused.
            var synthesizedKey = view.SynthesizedFieldKey(fieldRef.Column);
            if (fact.FieldKeys.Contains(synthesizedKey))
            {
                return synthesizedKey;
            }
        }
        // Returning null makes EnsureFieldForMeasure create a new field. For a join-qualified
        // column, that field goes on the fact and the fact source.
        return null;
    }

    private static void UpdateFieldDataType(View view, IAbstractModelBuilder builder, string fieldKey, DataType dataType)
    {
        // A field that cannot be found in the builder is left untouched.
        if (!builder.TryGetFragment<FieldFragment>(fieldKey, out var fieldFragment)) return;

        // Only update if the field doesn't already have a specific datatype
        if (fieldFragment.DataType != DataType.Unknown) return;
        
        fieldFragment.DataType = dataType;
        
        // Also update the corresponding source field fragment if it exists there
        var sourceFieldKey = view.SourceFieldKey(fieldFragment.Name);
        if (builder.TryGetFragment<FieldFragment>(sourceFieldKey, out var sourceField))
        {
            sourceField.DataType = dataType;
        }
    }

    private static string CreateFieldForMeasure(View view, IAbstractModelBuilder builder, FactFragment fact, SourceFragment factSource,
        ColumnReference fieldRef)
    {
        var columnName = fieldRef.Column;
        // The synthesized key depends only on the column name, and FindFieldFragmentKey looks up
        // this same key later.
        var expressionKey = view.SynthesizedFieldKey(columnName);

        // Create abstract field fragment
        var abstractFieldFragment = new FieldFragment
        {
            Key = expressionKey,
            Name = columnName,
            TechnicalName = columnName,
            DataType = DataType.Unknown,
            TableLikeKey = fact.Key
        };
        
        builder.AddFragment(abstractFieldFragment);
        // Adding the key to the fact's FieldKeys lets later measures on the same column find and
        // reuse this field.
        fact.AddField(expressionKey);

        // Create corresponding source field fragment if it doesn't exist
        var sourceFieldKey = view.SourceFieldKey(columnName);
        // The source field may already exist because of an earlier measure on the same column, and
        // in that case it is neither recreated nor added to the source again.
        if (!builder.TryGetFragment<FieldFragment>(sourceFieldKey, out _))
        {
            var sourceField = new FieldFragment
            {
                Key = sourceFieldKey,
                Name = columnName,
                TechnicalName = columnName,
                DataType = DataType.Unknown,
                TableLikeKey = factSource.Key
            };
            
            builder.AddFragment(sourceField);
            factSource.AddField(sourceFieldKey);
        }

        return expressionKey;
    }

    /// <summary>
    /// Determines the appropriate data type for an aggregation result
    /// </summary>
    private static DataType DataTypeForAggregation(AggregationType aggregationType) =>
        aggregationType switch
        {
            AggregationType.Count or AggregationType.DistinctCount => DataType.Integer,
            _ => DataType.Decimal
        };
}
