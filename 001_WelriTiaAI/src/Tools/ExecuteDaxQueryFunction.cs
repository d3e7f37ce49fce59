/*
 * Runs a DAX query supplied by the AI against the loaded model and turns the returned DataSet into
 * markdown tables for the tool result. InvokeCoreAsync first reads and bounds the arguments. It
 * then checks that a model with a database connection is loaded, asks for query-data consent when
 * a consent service is present, and executes the query in a server session opened for this call.
 * FormatResultsForAI renders each result table with a row cap and passes every cell through
 * FormatCellValue. TruncateQuery shortens the query text quoted in the consent prompt.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.AI;
using WelriTia.AI.Mcp;
using WelriTia.Shared.Contracts.AI;
using WelriTia.Shared.Services;
using WelriTia.Shared.Services.AI;
using WelriTia.TOMWrapper;

namespace WelriTia.AI.Tools;

internal sealed class ExecuteDaxQueryFunction : TabularToolFunction
{
    /// <summary>
    /// Required: the constructor throws ArgumentNullException when it is null.
    /// </summary>
    private readonly IModelManagerService _modelManagerService;
    /// <summary>
    /// Optional: when it is null, InvokeCoreAsync runs queries without asking for consent.
    /// </summary>
    private readonly IAIConsentService _consentService;

    public override string Name => "execute_dax_query";

    public override bool ExposeOverMcp => true;

    public override bool ShowsAgentBusyIndicator => true;

    public override IReadOnlyList<McpToolRequirement> Requirements =>
        [McpToolRequirement.DataRead, McpToolRequirement.MetadataRead];

    public override string Description =>
        "Executes a DAX query against the connected model and returns the rows. " +
        "Use it to inspect data, verify calculations or debug measures.";

    public override JsonElement JsonSchema => _schema;

    /// <summary>
    /// Parsed once for the type; the 1 to 500 bounds and the default of 100 on max_rows match the
    /// clamp and default applied in InvokeCoreAsync.
    /// </summary>
    private static readonly JsonElement _schema = JsonDocument.Parse("""
    {
      "type": "object",
      "properties": {
        "query": { "type": "string", "description": "DAX query (EVALUATE ...)" },
        "max_rows": { "type": "integer", "minimum": 1, "maximum": 500, "default": 100, "description": "Maximum rows to return" },
        "description": { "type": "string", "description": "What the query checks; shown in the consent dialog" }
      },
      "required": ["query"]
    }
    """).RootElement;

    public override JsonElement? ReturnJsonSchema => null;

    public ExecuteDaxQueryFunction(IModelManagerService modelManagerService, IAIConsentService consentService)
    {
        _modelManagerService = modelManagerService ?? throw new ArgumentNullException(nameof(modelManagerService));
        _consentService = consentService;
    }

    protected override async ValueTask<object> InvokeCoreAsync(AIFunctionArguments arguments, System.Threading.CancellationToken cancellationToken)
    {
        var query = arguments["query"]?.ToString();
        if (string.IsNullOrWhiteSpace(query)) return ToolResult.Error("Error: No query provided.");

        var maxRows = 100; // Default
        // A missing or non-integer max_rows keeps 100; a parsed value is clamped, so 0 becomes 1
        // and 1000 becomes 500.
        if (arguments.TryGetValue("max_rows", out var maxRowsObj)
            && int.TryParse(maxRowsObj?.ToString(), out var parsedRows))
        {
            maxRows = Math.Clamp(parsedRows, 1, 500);
        }

        string description = null;
        if (arguments.TryGetValue("description", out var descObj)) description = descObj?.ToString();

        // The model and connection checks run before the consent prompt, so the user is never
        // asked to approve a query that cannot run.
        if (!_modelManagerService.IsModelLoaded)
            return ToolResult.Error("Error: No model is currently loaded in WelriTia.");

        var modelHandler = _modelManagerService.ModelHandler;
        if (modelHandler?.Database == null)
            return ToolResult.Error("Error: No database connection available. The model must be connected to Analysis Services to execute queries.");

        if (_consentService != null)
        {
            // Without a description the prompt quotes up to 200 characters of the query; with one,
            // the quoted query is cut to 150.
            var consentReason = string.IsNullOrEmpty(description)
                ? string.Format(AIStrings.ConsentContext_ExecuteDaxQuery, TruncateQuery(query))
                : string.Format(AIStrings.ConsentContext_ExecuteDaxQueryWithDescription, description, TruncateQuery(query, 150));
            // Consent is requested outside the try block, so exceptions from it, including
            // cancellation, are not turned into a query error result.
            var consentResult = await _consentService.CheckOrRequestConsentAsync(ConsentType.QueryData, consentReason, cancellationToken);
            if (!consentResult.Granted)
                return ConsentDenialResult.For(consentResult, "Executing a DAX query",
                    "Query execution declined: User did not consent to sharing query results with the AI.");
        }

        try
        {
            // Create a server session scoped to this request
            using var serverSession = modelHandler.NewServerSession();
            var result = serverSession.ExecuteDax(query);

            // The session is disposed only after FormatResultsForAI has run, because the return
            // expression is evaluated inside the using scope.
            return ToolResult.Success(FormatResultsForAI(result, maxRows));
        }
        catch (Exception ex)
        {
            // Any failure while opening the session, running the query or formatting becomes an
            // error result that carries the server's message and tells the AI to rewrite the query
            // or ask the user.
            return ToolResult.Error(
                "Error: Query execution failed. Use the following error message to determine if you need " +
                "to rewrite the query to try again, or if you need additional input from the user. " +
                $"Error message received from Power BI / Analysis Services: {ex.Message}\n\n");
        }
    }

    /// <summary>
    /// A DataSet with no tables gives a fixed message. A 'Result Set n' heading is added only when
    /// there are several tables. Rows reports the full count: 250 rows with maxRows 100 gives
    /// 'Rows: 250 (showing first 100)' and 100 data lines. The finished text goes through
    /// TruncateResult with a hint to lower max_rows or select fewer columns.
    /// </summary>
    internal static string FormatResultsForAI(DataSet result, int maxRows)
    {
        if (result.Tables.Count == 0)
            return "Query returned no results.";

        var sb = new StringBuilder();
        sb.AppendLine($"Query executed successfully. Results:");
        sb.AppendLine();

        var tableIndex = 0;
        foreach (DataTable table in result.Tables)
        {
            tableIndex++;
            var rowCount = table.Rows.Count;
            var truncated = rowCount > maxRows;
            var displayRows = Math.Min(rowCount, maxRows);

            if (result.Tables.Count > 1)
                sb.AppendLine($"--- Result Set {tableIndex} ---");

            sb.AppendLine($"Rows: {rowCount}{(truncated ? $" (showing first {displayRows})" : "")}");
            sb.AppendLine($"Columns: {table.Columns.Count}");
            sb.AppendLine();

            var columnNames = table.Columns.Cast<System.Data.DataColumn>()
                .Select(c => MarkdownTable.EscapeCell(c.ColumnName))
                .ToList();

            sb.AppendLine("| " + string.Join(" | ", columnNames) + " |");
            sb.AppendLine("| " + string.Join(" | ", columnNames.Select(_ => "---")) + " |");

            var rowNum = 0;
            foreach (DataRow row in table.Rows)
            {
                // The cap applies to each result table separately, not to the total across tables.
                if (rowNum >= maxRows) break;

                var values = row.ItemArray.Select(FormatCellValue);
                sb.AppendLine("| " + string.Join(" | ", values) + " |");
                rowNum++;
            }

            sb.AppendLine();
        }

        return AIFunctionArgumentExtensions.TruncateResult(sb, "Query result is too large. Try reducing max_rows or selecting fewer columns in the DAX query.");
    }

    /// <summary>
    /// Dates get a fixed yyyy-MM-dd HH:mm:ss form, numbers the general format of the current
    /// culture, booleans TRUE or FALSE, and null or DBNull '(null)'. A string longer than 100
    /// characters keeps its first 97 plus '...', so a 150-character value becomes exactly 100
    /// characters.
    /// </summary>
    internal static string FormatCellValue(object value)
    {
        var text = value switch
        {
            null or DBNull => "(null)",
            DateTime dt => dt.ToString("yyyy-MM-dd HH:mm:ss"),
            decimal d => d.ToString("G"),
            double d => d.ToString("G"),
            float f => f.ToString("G"),
            bool b => b ? "TRUE" : "FALSE",
            string s when s.Length > 100 => s[..97] + "...",
            _ => value.ToString() ?? "(null)"
        };
        // Escape pipes and newlines so multi-line text values don't break the markdown table
        return MarkdownTable.EscapeCell(text);
    }

    /// <summary>
    /// A query longer than maxLength keeps maxLength minus 3 characters plus '...'; a 250-character
    /// query at the default of 200 becomes 197 characters followed by '...'.
    /// </summary>
    private static string TruncateQuery(string query, int maxLength = 200) =>
        query.Length <= maxLength ? query : query[..(maxLength - 3)] + "...";
}
