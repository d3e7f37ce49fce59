/*
 * Implements a tool that runs a full-text search over the local knowledge base and formats the
 * hits as numbered text entries. Each hit gets a fresh process-wide integer id and is stored in a
 * static cache. The full-content tool later reads that cache through GetItemById to fetch the
 * whole entry. Optional arguments narrow the search by source, content type and result count, and
 * malformed ones fall back to defaults. A blank query throws, while a missing searcher or a
 * failing search comes back as an error result. The output ends with notes on the knowledge base's
 * age and on citing URLs exactly.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.AI;
using WelriTia.AI.KbSearcher;
using WelriTia.AI.Tools;

namespace WelriTia.AI;

/// <summary>
/// Search the WelriTia knowledge base for the answer to the user's question. The knowledge base contains
/// the documentation, blog, knowledge base (GitHub issues and discussions), etc...
/// </summary>
internal sealed class SearchKnowledgeBaseFunction : TabularToolFunction
{
    public override string Name => "search_knowledge_base";

    public override bool ExposeOverMcp => true; // Included in MCP for backward compatibility
    public override IReadOnlyList<Mcp.McpToolRequirement> Requirements => Array.Empty<Mcp.McpToolRequirement>();

    public override string Description =>
        "Searches the WelriTia knowledge base (docs, blog, GitHub issues and discussions). " +
        "Specify sources and content types when possible; cite result URLs in answers.";

    /// <summary>
    /// Declares the argument shape; the clamp below enforces the 1 to 50 range whatever the caller
    /// sends.
    /// </summary>
    private static readonly JsonElement _schema = JsonDocument.Parse(@"{
  ""type"": ""object"",
  ""properties"": {
    ""query"": { ""type"": ""string"", ""description"": ""FTS5 query; supports AND, OR, NOT, NEAR(a b, N)"" },
    ""max_results"": { ""type"": ""integer"", ""minimum"": 1, ""maximum"": 50, ""default"": 8 },
    ""sources"": { ""type"": ""array"", ""items"": { ""type"": ""string"", ""enum"": [""docs"", ""blog"", ""gh_issue"", ""gh_discussion""] } },
    ""content_types"": { ""type"": ""array"", ""items"": { ""type"": ""string"" }, ""description"": ""e.g. documentation, blog_post, discussion_chosen_answer, discussion_answer, issue_comment"" },
    ""prioritize_answers"": { ""type"": ""boolean"", ""default"": true }
  },
  ""required"": [""query""]
}").RootElement;

    public override JsonElement JsonSchema => _schema;
    public override JsonElement? ReturnJsonSchema => null;

    // Cache so GetFullContentFunction can look up search results by ID
    private static readonly ConcurrentDictionary<int, KnowledgeBaseItem> _idToItemMap = new();
    /// <summary>
    /// Last id handed out; because ids come from Interlocked.Increment, the first id after start or
    /// after ClearCache is 2, not 1.
    /// </summary>
    private static int _nextId = 1;
    /// <summary>
    /// Number of most recent ids kept: when id 502 is issued, id 2 is dropped, so ids 3 to 502
    /// remain.
    /// </summary>
    private const int MaxCachedItems = 500;
    private readonly KbSearcher.KbHelper _kbHelper;

    public SearchKnowledgeBaseFunction(KbSearcher.KbHelper kbHelper)
    {
        _kbHelper = kbHelper;
    }

    protected override async ValueTask<object> InvokeCoreAsync(AIFunctionArguments arguments, CancellationToken cancellationToken)
    {
        // The query is checked outside the try block, so a blank query surfaces to the caller as
        // an ArgumentException instead of an error result.
        var query = arguments["query"]?.ToString();
        if (string.IsNullOrWhiteSpace(query))
            throw new System.ArgumentException("query is required");

        // Check if searcher is available
        if (_kbHelper?.Searcher == null)
        {
            // If a newer KB is available but needs a newer app, provide specific guidance
            if (_kbHelper != null && _kbHelper.UpdateRequiresNewerApp)
            {
                // Chosen over the generic message below only when a helper exists and reports that
                // its update needs a newer app.
                return ToolResult.Error("Knowledge base search is not available. A newer knowledge base is available but requires a newer version of WelriTia 3. Please advise the user to download the latest version from https://welritia.com.");
            }
            return ToolResult.Error("Knowledge base search is not available. The KB database may not be initialized.");
        }

        try
        {
            var maxResults = 8;
            // A value that does not parse as an int keeps the default of 8; parsed values are
            // clamped, so 0 becomes 1 and 100 becomes 50.
            if (arguments.TryGetValue("max_results", out var mr) && int.TryParse(mr?.ToString(), out var m))
                maxResults = Math.Clamp(m, 1, 50);

            string[] sources = null;
            // Only a JsonElement value is read; EnumerateArray throws for a non-array, which the
            // catch below turns into an error result, and null or empty entries are dropped.
            if (arguments.TryGetValue("sources", out var src) && src is JsonElement srcEl)
                sources = srcEl.EnumerateArray().Select(e => e.GetString()).Where(s => !string.IsNullOrEmpty(s)).ToArray();

            string[] contentTypes = null;
            if (arguments.TryGetValue("content_types", out var ctypes) && ctypes is JsonElement ctEl)
                contentTypes = ctEl.EnumerateArray().Select(e => e.GetString()).Where(s => !string.IsNullOrEmpty(s)).ToArray();

            bool priority = true;
            // bool.TryParse ignores case, so True and true are both accepted; any other value
            // keeps the default of true.
            if (arguments.TryGetValue("prioritize_answers", out var pr) && bool.TryParse(pr?.ToString(), out var p))
                priority = p;

            var results = _kbHelper.Searcher.Search(
                query: query,
                topK: maxResults,
                sources: sources,
                contentTypes: contentTypes,
                prioritizeAnswers: priority
            );

            if (!results.Any())
                return ToolResult.Success($"No results found for query: {query}");

            var sb = new StringBuilder();
            sb.AppendLine($"Found {results.Count()} results for query: {query}");
            sb.AppendLine();

            foreach (var r in results)
            {
                // Cache this item with a unique ID

                var itemId = Interlocked.Increment(ref _nextId);
                // Cap the cache by dropping only the oldest ID, so numbering keeps going
                _idToItemMap.TryRemove(itemId - MaxCachedItems, out _);
                // An id stays resolvable until 500 newer ids have been issued, after which
                // GetItemById returns null for it.
                _idToItemMap[itemId] = new KnowledgeBaseItem
                {
                    DatabaseId = r.Id,
                    Url = r.Url,
                    Source = r.Source,
                    Title = r.Title
                };

                // Maps the four source codes from the schema to display names; any other code is
                // shown unchanged.
                var sourceName = r.Source switch
                {
                    "docs" => "Doc",
                    "blog" => "Blog",
                    "gh_issue" => "GitHub Issue",
                    "gh_discussion" => "GitHub Discussion",
                    _ => r.Source
                };

                sb.AppendLine($"[{itemId}] {r.Title}");
                sb.AppendLine($"    Source: {sourceName} | Type: {r.ContentType} | Score: {r.Score:F2}");

                if (!string.IsNullOrEmpty(r.Url))
                {
                    sb.AppendLine($"    Citation: **{sourceName}**: [{r.Title}]({r.Url})");
                }

                if (!string.IsNullOrEmpty(r.Keywords))
                {
                    sb.AppendLine($"    Keywords: {r.Keywords}");
                }

                if (!string.IsNullOrEmpty(r.Body))
                {
                    sb.AppendLine($"    Summary: {r.Body}");
                }

                sb.AppendLine();
            }

            sb.AppendLine("---");

            // Add KB age disclaimer
            if (_kbHelper != null)
            {
                sb.AppendLine($"Note: Knowledge base is {_kbHelper.KbAgeDays} day(s) old. Results may not reflect the very latest information.");
                // The newer-app warning takes precedence. Otherwise the download warning appears
                // only beyond 30 days, so an age of 30 adds nothing and 31 adds it.
                if (_kbHelper.UpdateRequiresNewerApp)
                {
                    sb.AppendLine("WARNING: A newer knowledge base is available but requires a newer version of WelriTia 3. Advise the user to download the latest version from https://welritia.com if search results seem outdated.");
                }
                else if (_kbHelper.KbAgeDays > 30)
                {
                    sb.AppendLine("WARNING: A newer knowledge base is available, but WelriTia 3 is not able to download it. Advise the user to download the latest version from https://welritia.com if search results seem outdated.");
                }
            }

            sb.AppendLine("Use get_full_content(id) only if you need additional detail beyond the Content shown above.");
            sb.AppendLine("IMPORTANT: Always use the EXACT Citation URL provided above. Do not modify, simplify, or remove URL fragments (e.g. #issuecomment-...).");

            return ToolResult.Success(sb.ToString());
        }
        catch (Exception ex)
        {
            // Any exception from parsing arguments, searching or formatting is returned with its
            // message as an error result.
            return ToolResult.Error($"Error searching knowledge base: {ex.Message}");
        }
    }

    // Static methods for integration with GetFullContentFunction
    internal static KnowledgeBaseItem GetItemById(int id) => _idToItemMap.TryGetValue(id, out var item) ? item : null;
    /// <summary>
    /// Empties the cache and restarts numbering, so earlier ids stop resolving and may later be
    /// issued again for different entries.
    /// </summary>
    internal static void ClearCache()
    {
        _idToItemMap.Clear();
        Interlocked.Exchange(ref _nextId, 1);
    }
}
