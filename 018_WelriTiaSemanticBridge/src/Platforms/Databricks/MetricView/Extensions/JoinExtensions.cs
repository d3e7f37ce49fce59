/*
 * Helpers for metric view joins: classifying a join as Using or On, splitting a simple On equality
 * into its two table and field pairs, and resolving a join's source fragment with the source
 * system key.
 */
using System.Text.RegularExpressions;
using WelriTia.SemanticBridge.AbstractModel.Builder;
using WelriTia.SemanticBridge.Platforms.Databricks.Mapping;

namespace WelriTia.SemanticBridge.Platforms.Databricks.MetricView.Extensions;

internal static partial class JoinExtensions
{
    // Used to keep regexes collocated
    private static partial class Regexes
    {
        /// <summary>
        /// The anchored pattern accepts exactly one equality of word-character identifiers with
        /// optional surrounding whitespace. For example, " a.id = b.a_id " gives (a, id) and (b,
        /// a_id), while compound conditions or function calls do not match.
        /// </summary>
        [GeneratedRegex(@"^\s*(?<table1>\w+)\.(?<field1>\w+)\s*=\s*(?<table2>\w+)\.(?<field2>\w+)\s*$")]
        public static partial Regex JoinOnRegex();
    }

    private static MetricViewJoinKind Kind(this Join join)
    {
        // Exactly one of Using (non-empty) or On (non-blank) must be set; setting both or neither
        // throws ArgumentException.
        if (join.Using is { Count: > 0 } && string.IsNullOrWhiteSpace(join.On))
        {
            return MetricViewJoinKind.Using;
        }

        if (!string.IsNullOrWhiteSpace(join.On) && join.Using is not { Count: > 0 })
        {
            return MetricViewJoinKind.On;
        }

        throw new ArgumentException(Strings.JoinExtensions_Kind_Metric_View_join_must_be__Using__xor__On__, nameof(join));
    }

    internal static ((string table, string field) left, (string table, string field) right) ExtractJoinOn(string joinExpr)
    {
        if (string.IsNullOrWhiteSpace(joinExpr))
        {
            throw new ArgumentException(Strings.JoinExtensions_ExtractJoinOn_Join_On_expression_cannot_be_empty, nameof(joinExpr));
        }

        // Match pattern: table1.field1 = table2.field2
        var match = Regexes.JoinOnRegex().Match(joinExpr);

        if (match.Success)
        {
            return
            (
                (match.Groups["table1"].Value, match.Groups["field1"].Value),
                (match.Groups["table2"].Value, match.Groups["field2"].Value)
            );
        }

        // A non-blank expression that the pattern cannot parse throws NotImplementedException, not
        // ArgumentException.
        throw new NotImplementedException(string.Format(Strings.JoinExtensions_ExtractJoinOn_, joinExpr));
    }

    public static SourceFragment GetSourceFragment(this Join join, SourceSystemFragment sourceSystem)
    {
        return SourceHelper.GetSourceFragment(join.Source, join.SourceFragmentKey(), join.Name, sourceSystem.Key);
    }
}
