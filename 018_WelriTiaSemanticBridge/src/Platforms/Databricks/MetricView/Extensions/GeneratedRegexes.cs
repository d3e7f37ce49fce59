using System.Text.RegularExpressions;

namespace WelriTia.SemanticBridge.Platforms.Databricks.MetricView.Extensions;

// The halves of the [GeneratedRegex] methods that the regex source generator writes on newer
// frameworks; on net48 each builds its Regex from the attribute (polyfills/GeneratedRegexAttribute.cs).

public static partial class SourceHelper
{
    private static partial Regex SqlObjectPattern() => GeneratedRegexAttribute.Create(typeof(SourceHelper));
}

internal static partial class JoinExtensions
{
    private static partial class Regexes
    {
        public static partial Regex JoinOnRegex() => GeneratedRegexAttribute.Create(typeof(Regexes));
    }
}

internal static partial class MeasureExtensions
{
    private static partial Regex SqlAggRegex() => GeneratedRegexAttribute.Create(typeof(MeasureExtensions));
    private static partial Regex DistinctCountRegex() => GeneratedRegexAttribute.Create(typeof(MeasureExtensions));
}
