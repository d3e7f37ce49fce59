/*
 * Implements a tool that takes an integer id handed out by the knowledge-base search tool and
 * returns the full text of that entry. The id is resolved through the search tool's static cache
 * to a stored database ID, which is then passed to the searcher's full-content lookup. The search
 * tool must therefore have run earlier in the same process. Ids that were evicted from that cache,
 * or cleared out of it, come back as an invalid-id error. Failures, including exceptions from the
 * lookup, are returned as error results rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.AI;
using WelriTia.AI.Tools;

namespace WelriTia.AI;

/// <summary>
/// Get the full product documentation, blog or knowledge base entry for a knowledge base item
/// provided by the SearchKnowledgeBase tool.
/// </summary>
internal sealed class GetFullContentFunction : TabularToolFunction
{
    public override string Name => "get_full_content";

    public override bool ExposeOverMcp => true; // Included in MCP for backward compatibility
    public override IReadOnlyList<Mcp.McpToolRequirement> Requirements => Array.Empty<Mcp.McpToolRequirement>();

    public override string Description =>
        "Retrieve full textual content for a knowledge base search result using the ID from search results.";

    private static readonly JsonElement _schema = JsonDocument.Parse(@"{
  ""type"": ""object"",
  ""properties"": {
    ""id"": { ""type"": ""integer"", ""description"": ""The ID from the search result"" }
  },
  ""required"": [""id""]
}").RootElement;

    public override JsonElement JsonSchema => _schema;
    public override JsonElement? ReturnJsonSchema => null;
    private readonly KbSearcher.KbHelper _kbHelper;

    public GetFullContentFunction(KbSearcher.KbHelper kbHelper)
    {
        _kbHelper = kbHelper;
    }

    protected override async ValueTask<object> InvokeCoreAsync(AIFunctionArguments arguments, CancellationToken cancellationToken)
    {
        // Accepts anything whose string form parses as an int, so both a JSON number 42 and the
        // string "42" work; a missing or null id fails the parse.
        if (!arguments.TryGetValue("id", out var idObj) || !int.TryParse(idObj?.ToString(), out var itemId))
            return ToolResult.Error("Error: id is required and must be an integer");

        // Get the item from the cache
        var kbItem = SearchKnowledgeBaseFunction.GetItemById(itemId);
        if (kbItem == null)
            return ToolResult.Error($"Error: Invalid ID {itemId}. Make sure to use the exact ID from search results.");

        // Check if searcher is available
        if (_kbHelper?.Searcher == null)
            return ToolResult.Error("Knowledge base search is not available. The KB database may not be initialized.");

        // The cached title and URL are echoed in the error texts below, so the entry can still be
        // cited when its body cannot be loaded.
        try
        {
            // Get full content using the stored database ID
            var fullContent = _kbHelper.Searcher.GetFullContentById(kbItem.DatabaseId);
            if (fullContent == null)
                return ToolResult.Error($"Error: Content not found for ID {itemId}.\nTitle: {kbItem.Title}\nURL: {kbItem.Url}");

            var sb = new StringBuilder();
            sb.AppendLine($"Title: {kbItem.Title}");
            sb.AppendLine($"Source: {kbItem.Source}");

            if (!string.IsNullOrEmpty(kbItem.Url))
            {
                sb.AppendLine($"URL: {kbItem.Url}");
                sb.AppendLine();
                sb.AppendLine($"Citation: [{kbItem.Title}]({kbItem.Url})");
            }

            if (!string.IsNullOrEmpty(fullContent.Keywords))
            {
                sb.AppendLine($"Keywords: {fullContent.Keywords}");
            }

            sb.AppendLine();
            sb.AppendLine("---");
            sb.AppendLine("Content:");
            sb.AppendLine(fullContent.Body);

            // The note passed to TruncateResult reports the full body length with group
            // separators, e.g. a 12345-character body reads as 12,345 chars.
            return ToolResult.Success(sb.TruncateResult(
                $"Article \"{kbItem.Title}\" is {fullContent.Body.Length:N0} chars total. Content shown above is truncated."));
        }
        catch (Exception ex)
        {
            return ToolResult.Error($"Error retrieving content for ID {itemId}: {ex.Message}\nTitle: {kbItem.Title}\nURL: {kbItem.Url}");
        }
    }
}

/// <summary>
/// Cached metadata for one search result; DatabaseId is the key handed to the searcher's
/// full-content lookup.
/// </summary>
internal sealed class KnowledgeBaseItem
{
    public required string DatabaseId { get; init; }
    public required string Url { get; init; }
    public required string Source { get; init; }
    public required string Title { get; init; }
}
