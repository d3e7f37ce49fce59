/*
 * Turns metric view YAML text into a View graph. YamlDotNet first fills ViewDto records, then
 * Deserialize copies them into View, Join, Dimension and Measure objects that all point at the
 * same View. ToJoin copies joins recursively and keeps their nesting. Missing text fields become
 * empty strings, while list fields such as Synonyms and Using may stay null. Parse failures, an
 * empty document and repeated names all surface as MetricViewException.
 */
using WelriTia.SemanticBridge.Platforms.Databricks.Exceptions;
using WelriTia.SemanticBridge.Platforms.Databricks.MetricView.DTO;
using YamlDotNet.Core;
using YamlDotNet.Serialization;
using YamlDotNet.Serialization.NamingConventions;

namespace WelriTia.SemanticBridge.Platforms.Databricks.MetricView.Serialization.Yaml;

/// <summary>
/// Reads a metric view from its YAML definition (snake_case keys; keys the model does not hold
/// are skipped). Absent text values become empty, which DeserializationValidator then reports.
/// </summary>
public static class MetricViewYamlSerializer
{
    /// <summary>
    /// Built once and shared by every call; the naming convention maps a YAML key such as
    /// display_name to DisplayName.
    /// </summary>
    private static readonly IDeserializer Deserializer = new DeserializerBuilder()
        .WithNamingConvention(UnderscoredNamingConvention.Instance)
        .IgnoreUnmatchedProperties()
        .Build();

    /// <summary>
    /// Throws MetricViewException when the text is not YAML of a metric view's shape or repeats a
    /// name within joins, dimensions or measures.
    /// </summary>
    public static View Deserialize(string yaml)
    {
        ViewDto? dto;
        try
        {
            dto = Deserializer.Deserialize<ViewDto?>(yaml);
        }
        catch (YamlException e)
        {
            // Reports where the failing YAML starts, and uses the inner exception's message when
            // there is one.
            throw new MetricViewException($"Invalid metric view YAML at line {e.Start.Line}, column {e.Start.Column}: {(e.InnerException ?? e).Message}", e);
        }
        // Empty input yields no DTO, so there is nothing to copy.
        if (dto is null)
        {
            throw new MetricViewException("The metric view YAML is empty.");
        }

        var view = new View
        {
            Version = dto.Version,
            Source = dto.Source ?? string.Empty,
            Filter = dto.Filter,
            Comment = dto.Comment,
        };
        try
        {
            // Joins are added before dimensions and measures, and each collection keeps YAML
            // order; an absent list counts as empty.
            foreach (var join in dto.Joins ?? [])
            {
                view.Joins.Add(ToJoin(join, view));
            }
            foreach (var dimension in dto.Dimensions ?? [])
            {
                view.Dimensions.Add(new Dimension
                {
                    View = view,
                    Name = dimension.Name ?? string.Empty,
                    Expr = dimension.Expr ?? string.Empty,
                    Comment = dimension.Comment,
                    DisplayName = dimension.DisplayName,
                    Synonyms = dimension.Synonyms,
                });
            }
            foreach (var measure in dto.Measures ?? [])
            {
                view.Measures.Add(new Measure
                {
                    View = view,
                    Name = measure.Name ?? string.Empty,
                    Expr = measure.Expr ?? string.Empty,
                    Comment = measure.Comment,
                    DisplayName = measure.DisplayName,
                    Synonyms = measure.Synonyms,
                });
            }
        }
        catch (ArgumentException e)
        {
            // A repeated name: KeyedCollection refuses the second item.
            throw new MetricViewException($"Invalid metric view: {e.Message}", e);
        }
        return view;
    }

    /// <summary>
    /// Reads the whole file as text; file errors propagate as they are, not as MetricViewException.
    /// </summary>
    public static View Load(string path) => Deserialize(File.ReadAllText(path));

    private static Join ToJoin(JoinDto dto, View view)
    {
        var join = new Join
        {
            View = view,
            Name = dto.Name ?? string.Empty,
            Source = dto.Source ?? string.Empty,
            On = dto.On,
            Using = dto.Using,
        };
        // Nested joins go into the parent join's own collection, so a name may repeat across
        // levels but not among siblings; every level still points at the one View.
        foreach (var nested in dto.Joins ?? [])
        {
            join.Joins.Add(ToJoin(nested, view));
        }
        return join;
    }
}
