namespace WelriTia.SemanticBridge.Platforms.Databricks.MetricView.DTO;

/// <summary>
/// The YAML shapes of a metric view, beside <see cref="DimensionDto"/>: settable, nullable
/// members, so keys absent from the input stay null.
/// </summary>
internal record ViewDto
{
    public string? Version { get; set; }
    public string? Source { get; set; }
    public string? Filter { get; set; }
    public string? Comment { get; set; }
    public List<JoinDto>? Joins { get; set; }
    public List<DimensionDto>? Dimensions { get; set; }
    public List<MeasureDto>? Measures { get; set; }
}

internal record JoinDto
{
    public string? Name { get; set; }
    public string? Source { get; set; }
    public string? On { get; set; }
    public List<string>? Using { get; set; }
    public List<JoinDto>? Joins { get; set; }
}

internal record MeasureDto
{
    public string? Name { get; set; }
    public string? Expr { get; set; }
    public string? Comment { get; set; }
    public string? DisplayName { get; set; }
    public List<string>? Synonyms { get; set; }
    public FormatDto? Format { get; set; }
}

internal record FormatDto
{
    public string? Type { get; set; }
}
