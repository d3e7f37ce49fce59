/*
 * Mutable record holding one metric view dimension's name, SQL expression, comment, display name,
 * synonyms and format; every member may be null.
 */
using System.Collections.Generic;

namespace WelriTia.SemanticBridge.Platforms.Databricks.MetricView.DTO;

internal record DimensionDto
{
    public string? Name { get; set; }
    public string? Expr { get; set; }
    public string? Comment { get; set; }
    public string? DisplayName { get; set; }
    public List<string>? Synonyms { get; set; }
    public FormatDto? Format { get; set; }
}
