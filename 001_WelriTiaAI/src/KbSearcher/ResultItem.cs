namespace WelriTia.AI.KbSearcher;

/// <summary>
/// Search result item.
/// </summary>
public sealed class ResultItem
{
    public string Id { get; set; } = string.Empty;
    public string Title { get; set; } = string.Empty;
    public string Url { get; set; } = string.Empty;
    public string Source { get; set; } = string.Empty;
    public string ContentType { get; set; } = string.Empty;
    /// <summary>
    /// bm25 score plus any answer adjustment; results are ordered ascending, lower first.
    /// </summary>
    public float Score { get; set; }
    /// <summary>Display snippet — highlighted with &lt;b&gt; tags around matched terms (for search result display).</summary>
    public string Snippet { get; set; } = string.Empty;
    /// <summary>Keywords for this document.</summary>
    public string Keywords { get; set; } = string.Empty;
    /// <summary>
    /// Full document body; empty when the stored body is null.
    /// </summary>
    public string Body { get; set; } = string.Empty;
}

/// <summary>
/// Document metadata (no body).
/// </summary>
public sealed class ResultItemMeta
{
    public string Id { get; set; } = string.Empty;
    public string Title { get; set; } = string.Empty;
    public string Url { get; set; } = string.Empty;
    public string Source { get; set; } = string.Empty;
    public string ContentType { get; set; } = string.Empty;
}

/// <summary>
/// Full document content including body and keywords.
/// </summary>
public sealed record FullContent(string Body, string? Keywords);
