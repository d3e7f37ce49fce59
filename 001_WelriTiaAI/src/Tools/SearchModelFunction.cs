/*
 * Implements the agent's search tool over the objects of the loaded tabular model. InvokeCoreAsync
 * first checks that a model is loaded and, when a consent service exists, that consent is granted.
 * It then reads the arguments, fills in defaults and hands them to ExecuteSearch. ExecuteSearch
 * walks the model's named objects, applies the type and table filters, and asks CollectMatches
 * which of the chosen properties match. The query becomes a case-insensitive regex with '*' as a
 * wildcard, and a DAX-reference matcher serves as a fallback for names only. Hits become plain
 * text, capped by max_results and a character limit.
 */
using System.Text.Json;
using Microsoft.Extensions.AI;
using WelriTia.AI.Mcp;
using WelriTia.Shared.Contracts.AI;
using WelriTia.Shared.Services;
using WelriTia.Shared.Services.AI;
using WelriTia.TOMWrapper;

namespace WelriTia.AI.Tools;

/// <summary>
/// Searches semantic model objects by name, description, DAX/M expression,
/// format string, or annotation. Returns matching objects grouped by type
/// with their location and matched properties.
/// </summary>
[System.ComponentModel.Localizable(false)]
internal sealed class SearchModelFunction : TabularToolFunction
{
    /// <summary>
    /// InvokeCoreAsync and ExecuteSearch dereference this with '!', so it must be non-null by the
    /// time the tool is invoked.
    /// </summary>
    private readonly IModelManagerService? _modelManagerService;
    /// <summary>
    /// When null, InvokeCoreAsync skips the consent check and searches without asking.
    /// </summary>
    private readonly IAIConsentService? _consentService;

    /// <summary>
    /// Either service may be passed as null; see the field comments for what each null means.
    /// </summary>
    public SearchModelFunction(IModelManagerService? modelManagerService, IAIConsentService? consentService)
    {
        _modelManagerService = modelManagerService;
        _consentService = consentService;
    }

    public override string Name => "search_model";
    public override bool ExposeOverMcp => true;
    public override IReadOnlyList<McpToolRequirement> Requirements => [McpToolRequirement.MetadataRead];
    public override string Description =>
        "Searches semantic model objects (tables, columns, measures, hierarchies, " +
        "partitions, roles, etc.) by name, description, DAX/M expression, format string, " +
        "or annotation. Returns matching objects with their location and matched property. " +
        "Use this to find objects when you know part of a name or want to search expressions.";

    /// <summary>
    /// Being expression-bodied, this parses the schema text again on every read. Its search_in enum
    /// lists exactly the five keys that ExecuteSearch tests for.
    /// </summary>
    public override JsonElement JsonSchema => JsonDocument.Parse(@"{
    ""type"": ""object"",
    ""properties"": {
        ""query"": {
            ""type"": ""string"",
            ""description"": ""Search text (case-insensitive substring match). Supports '*' as wildcard. A DAX reference is also accepted: 'Table'[Column], Table[Column], [Measure] and 'Table' each resolve to the object they name. A quoted table name on its own matches that table exactly, not its columns.""
        },
        ""search_in"": {
            ""type"": ""array"",
            ""items"": {
                ""type"": ""string"",
                ""enum"": [""names"", ""descriptions"", ""expressions"", ""format_strings"", ""annotations""]
            },
            ""description"": ""Which properties to search. Default: ['names', 'descriptions'].""
        },
        ""object_types"": {
            ""type"": ""array"",
            ""items"": { ""type"": ""string"" },
            ""description"": ""Case-insensitive type filter, e.g. 'Measure', 'Column', 'Table'. Default: all.""
        },
        ""table"": {
            ""type"": ""string"",
            ""description"": ""Restrict to one table's objects. Omit for the whole model.""
        },
        ""max_results"": {
            ""type"": ""integer"",
            ""description"": ""1-100, default 50""
        }
    },
    ""required"": [""query""]
}").RootElement;

    // Returns the outcome of a tool call. Will be passed back to the AI agent.
    protected override async ValueTask<object?> InvokeCoreAsync(AIFunctionArguments arguments, CancellationToken cancellationToken)
    {
        // Checked before consent, so the user is not asked for consent when there is nothing to
        // search.
        if (!_modelManagerService!.IsModelLoaded)
        {
            return ToolResult.Error("No model currently loaded in WelriTia.");
        }

        if (_consentService is not null)
        {
            // Awaited, and may ask the user; a refusal ends the call before any argument is read.
            var searchConsent = await _consentService.CheckOrRequestConsentAsync(ConsentType.ModelMetadata, AIStrings.ConsentContext_AccessModelMetadata, cancellationToken);
            if (!searchConsent.Granted)
            {
                return ConsentDenialResult.For(searchConsent, "Searching the model metadata", "Model metadata access was denied because consent was not granted.");
            }
        }

        // A missing, null or whitespace-only query is reported as an error rather than matching
        // everything.
        var query = arguments.TryGetValue("query", out var qv) ? qv?.ToString() : null;
        if (string.IsNullOrWhiteSpace(query))
        {
            return ToolResult.Error("The 'query' parameter is required.");
        }

        // When the helper yields null, only names and descriptions are searched.
        var searchIn = arguments.GetStringArrayArgument("search_in")
            ?? new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "names", "descriptions" };
        // Null here means no type filter; the loop skips the type check entirely.
        var objectTypes = arguments.GetStringArrayArgument("object_types");
        var tableFilter = arguments.TryGetValue("table", out var tv) ? tv?.ToString()?.Trim() : null;
        // The value is parsed from its string form; anything unparseable keeps 50. Example: 500
        // clamps to 100, and 0 or -5 clamps to 1.
        var maxResults = 50;
        if (arguments.TryGetValue("max_results", out var mv))
        {
            if (int.TryParse(mv?.ToString(), out var parsed))
                maxResults = Math.Clamp(parsed, 1, 100);
        }

        // A successful search and a "table not found" message both come back from ExecuteSearch as
        // text, so both are wrapped as Success.
        return ToolResult.Success(ExecuteSearch(query, searchIn, objectTypes, tableFilter, maxResults));
    }

    /// <summary>
    /// Resolves the table a search is restricted to. A DAX table reference, a quoted
    /// table name or a plain table name are all accepted.
    /// </summary>
    private static Table? ResolveTableFilter(Model model, string tableFilter)
    {
        // Only a reference that names a table and nothing else is used here. Example: 'Sales'
        // resolves to table Sales, while 'Sales'[Amount] falls through to the plain lookups.
        if (DaxReferenceParser.TryParse(tableFilter, out var reference)
            && reference.TableName is not null && reference.ObjectName is null
            && model.Tables.FindByName(reference.TableName) is { } byReference)
        {
            return byReference;
        }

        // Tries the unquoted form first, then the text exactly as given, so a name that was never
        // quoted is still found.
        return model.Tables.FindByName(tableFilter.StripDaxQuoting())
            ?? model.Tables.FindByName(tableFilter);
    }

    /// <summary>
    /// Returns the formatted report text. The only early exit is an unresolved table filter, which
    /// returns a message without searching.
    /// </summary>
    private string ExecuteSearch(string query, HashSet<string> searchIn, HashSet<string>? objectTypes, string? tableFilter, int maxResults)
    {
        var model = _modelManagerService!.ModelHandler.Model;

        // Build a regex pattern from the query ('*' really is a wildcard, per the tool
        // description; anything not wildcarded matches as a plain substring).
        var pattern = "(?i)" + System.Text.RegularExpressions.Regex.Escape(query).Replace(@"\*", ".*");
        // Example: query "Sales*Amt" is escaped to "Sales\*Amt" and becomes "(?i)Sales.*Amt",
        // which matches "Total Sales Amount". Singleline lets '.*' cross line breaks in multi-line
        // expressions.
        var regex = new System.Text.RegularExpressions.Regex(pattern, System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.Singleline);

        // A DAX reference ('Table'[Column], Table[Column], [Measure], 'Table') also matches
        // the object it names case-insensitively.
        var daxMatches = BuildDaxMatcher(query);

        var results = new List<SearchHit>();

        // Key lookups use whatever comparer the searchIn set carries. The default set compares
        // ignoring case.
        var searchNames = searchIn.Contains("names");
        var searchDescriptions = searchIn.Contains("descriptions");
        var searchExpressions = searchIn.Contains("expressions");
        var searchFormatStrings = searchIn.Contains("format_strings");
        var searchAnnotations = searchIn.Contains("annotations");

        // Resolve the table filter, which may also be given as a DAX table reference.
        Table? tableFilterObj = null;
        if (!string.IsNullOrWhiteSpace(tableFilter))
        {
            tableFilterObj = ResolveTableFilter(model, tableFilter);
            if (tableFilterObj is null)
            {
                // Returning here means no objects are scanned when the filter names an unknown
                // table.
                return $"Table '{tableFilter}' not found in the model.";
            }
        }

        // Only TabularNamedObject instances are considered, since matching needs a Name.
        foreach (var tabObj in model.GetChildrenRecursive(true).OfType<TabularNamedObject>())
        {
            // Type filter
            if (objectTypes is not null &&
                !objectTypes.Contains(tabObj.ObjectTypeName) &&
                !objectTypes.Contains(tabObj.ObjectType.ToString()))
                continue;

            // Scope to the filtered table's own objects (itself, its columns, measures,
            // hierarchies, partitions) rather than everything named the same way.
            if (tableFilterObj is not null && !BelongsToTable(tabObj, tableFilterObj))
                continue;

            // Each object yields at most one hit, which carries every property of that object that
            // matched.
            var matches = CollectMatches(
                tabObj, regex,
                searchNames, searchDescriptions, searchExpressions, searchFormatStrings, searchAnnotations,
                daxMatches);

            if (matches.Count > 0)
            {
                // The LINQ path serves as the location, so the agent can address the object
                // directly.
                results.Add(new SearchHit(
                    tabObj.ObjectTypeName, tabObj.GetLinqPath(true), matches));
            }
        }

        // Format results
        var sb = new System.Text.StringBuilder();
        // Counted before truncation, so the header reports all hits, even those not shown.
        var totalResults = results.Count;
        var shown = results.Take(maxResults).ToList();

        // Example: 1 hit gives "(1 match)". 70 hits with maxResults 50 give "(70 matches, showing
        // first 50)".
        sb.AppendLine($"=== SEARCH RESULTS for \"{query}\" ({totalResults} match{(totalResults != 1 ? "es" : "")}{(totalResults > maxResults ? $", showing first {maxResults}" : "")}) ===");
        sb.AppendLine();

        foreach (var hit in shown)
        {
            sb.AppendLine($"[{hit.ObjectType}] {hit.Location}");
            foreach (var match in hit.Matches)
            {
                sb.AppendLine($"  {match.Property}: {match.Snippet}");
            }
            sb.AppendLine();

            // Checked after a whole hit is written, so the output can exceed MaxResultChars by one
            // hit plus the truncation notice.
            if (sb.Length > AIFunctionArgumentExtensions.MaxResultChars)
            {
                sb.AppendLine("=== OUTPUT TRUNCATED (too many/large results) — narrow your search or reduce max_results ===");
                break;
            }
        }

        if (totalResults == 0)
        {
            sb.AppendLine("No matches found. Try a broader search term or different search_in properties.");
        }

        return sb.ToString();
    }

    /// <summary>
    /// Tests each selected property in a fixed order: name, description, expression, format string,
    /// annotations. The DAX matcher is tried only when the plain name regex fails, so an object
    /// gets at most one Name or DAX entry. Descriptions and annotation values are cut to 200
    /// characters.
    /// </summary>
    private static List<PropertyMatch> CollectMatches(
        TabularNamedObject obj, System.Text.RegularExpressions.Regex regex,
        bool searchNames, bool searchDescriptions, bool searchExpressions, bool searchFormatStrings, bool searchAnnotations,
        Func<string, bool>? daxMatches)
    {
        var results = new List<PropertyMatch>();

        if (searchNames)
        {
            if (regex.IsMatch(obj.Name))
            {
                results.Add(new PropertyMatch("Name", obj.Name));
            }
            else if (daxMatches is not null && DaxName(obj) is { } dax && daxMatches(dax))
            {
                results.Add(new PropertyMatch("DAX", dax));
            }
        }

        if (searchDescriptions && obj is IDescriptionObject descObj && !string.IsNullOrEmpty(descObj.Description))
        {
            if (regex.IsMatch(descObj.Description))
            {
                results.Add(new PropertyMatch("Description", Truncate(descObj.Description, 200)));
            }
        }

        if (searchExpressions && obj is IExpressionObject exprObj && !string.IsNullOrEmpty(exprObj.Expression))
        {
            if (regex.IsMatch(exprObj.Expression))
            {
                // Show context around the match
                results.Add(new PropertyMatch("Expression", SnippetAround(exprObj.Expression, regex)));
            }
        }

        if (searchFormatStrings && obj is IFormattableObject fmtObj && !string.IsNullOrEmpty(fmtObj.FormatString))
        {
            if (regex.IsMatch(fmtObj.FormatString))
            {
                results.Add(new PropertyMatch("FormatString", fmtObj.FormatString));
            }
        }

        if (searchAnnotations && obj is IAnnotationObject annObj)
        {
            // Each annotation adds at most one entry, whether its name or its value matched; the
            // value is shown in both cases.
            foreach (var name in annObj.GetAnnotations())
            {
                var value = annObj.GetAnnotation(name);
                if (regex.IsMatch(name))
                {
                    results.Add(new PropertyMatch($"Annotation[{name}]", Truncate(value, 200)));
                }
                else if (!string.IsNullOrEmpty(value) && regex.IsMatch(value))
                {
                    results.Add(new PropertyMatch($"Annotation[{name}]", Truncate(value, 200)));
                }
            }
        }

        return results;
    }

    /// <summary>
    /// Shows only the line where the first match starts, even if the match runs onto later lines.
    /// Example: in "A\nB = SUM(x)\nC", a match on "SUM" returns "B = SUM(x)".
    /// </summary>
    private static string SnippetAround(string text, System.Text.RegularExpressions.Regex regex)
    {
        var match = regex.Match(text);
        if (!match.Success) return Truncate(text, 200);

        // Find the line containing the match
        var lineStart = text.LastIndexOf('\n', Math.Max(0, match.Index - 1)) + 1;
        // A match on the last line has no following newline, so the line ends at the end of the
        // text.
        var lineEnd = text.IndexOf('\n', match.Index);
        if (lineEnd < 0) lineEnd = text.Length;

        var line = text[lineStart..lineEnd].Trim();
        return Truncate(line, 200);
    }

    /// <summary>
    /// The result can be up to maxLength + 3 characters, because "..." is appended after the cut.
    /// </summary>
    private static string Truncate(string text, int maxLength)
    {
        if (text.Length <= maxLength) return text;
        return text[..maxLength] + "...";
    }

    /// <summary>
    /// Whether the object is the table itself or one of its own children, so a
    /// table filter does not pull in same-named objects in other tables.
    /// </summary>
    private static bool BelongsToTable(TabularNamedObject obj, Table table)
    {
        if (ReferenceEquals(obj, table)) return true;
        return obj is ITabularTableObject tableObject && ReferenceEquals(tableObject.Table, table);
    }

    /// <summary>
    /// Builds a case-insensitive matcher for a DAX reference, or <c>null</c> when the
    /// query is an ordinary name rather than DAX syntax. Either side of the reference can
    /// carry a wildcard.
    /// </summary>
    private static Func<string, bool>? BuildDaxMatcher(string query)
    {
        // Plain names and other parse results give null, so CollectMatches then relies on the
        // substring regex alone.
        if (!DaxReferenceParser.TryParse(query, out var reference)
            || (!reference.IsBracketedObject && !reference.IsQuotedTable))
        {
            return null;
        }

        string path;
        bool unqualified;
        // Not bracketed here means a quoted table on its own, which is matched anchored at both
        // ends against the whole reference.
        if (!reference.IsBracketedObject)
        {
            path = DaxReferenceParser.EscapeTableName(reference.TableName);
            unqualified = false;
        }
        else if (reference.TableName is null)
        {
            path = DaxReferenceParser.EscapeObjectName(reference.ObjectName);
            // An unqualified [Object] gets a "^.*" prefix, so it matches that object under any
            // table's full reference.
            unqualified = true;
        }
        else
        {
            path = DaxReferenceParser.EscapeFullName(reference.TableName, reference.ObjectName);
            unqualified = false;
        }

        // The path is escaped before '\*' is turned back into ".*", so only the user's asterisks
        // act as wildcards.
        var regex = new System.Text.RegularExpressions.Regex(
            (unqualified ? "^.*" : "^") + System.Text.RegularExpressions.Regex.Escape(path).Replace(@"\*", ".*") + "$",
            System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
        // Returns the regex's IsMatch method as the matcher delegate.
        return regex.IsMatch;
    }

    /// <summary>
    /// The DAX reference for <paramref name="obj"/> (column, measure or hierarchy: <c>Table[Name]</c>),
    /// or <c>null</c> when the object has no DAX path.
    /// </summary>
    private static string? DaxName(TabularNamedObject obj) => obj switch
    {
        Measure measure => measure.DaxTableName + measure.DaxObjectName,
        Hierarchy hierarchy => hierarchy.DaxObjectFullName,
        IDaxObject dax => dax.DaxObjectFullName,
        _ => null,
    };

    /// <summary>
    /// SearchHit holds one object's type name, its LINQ path and the properties that matched.
    /// </summary>
    private sealed record SearchHit(string ObjectType, string Location, List<PropertyMatch> Matches);
    private sealed record PropertyMatch(string Property, string Snippet);
}
