/*
 * Produces the loaded model's database definition as indented TOM JSON for an AI tool, trimmed
 * according to the caller's flags. InvokeCoreAsync checks that a model is loaded and asks for
 * model-metadata consent when a consent service exists. It then reads the optional table list and
 * six include flags, each false by default, and passes them to GetFullModelMetadata. That method
 * serializes the database, edits the parsed JObject in place to drop sections and filter tables
 * and relationships, and serializes it again. It returns that JSON, or a message listing table
 * names when the JSON exceeds the shared size limit.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AnalysisServices.Tabular;
using Microsoft.Extensions.AI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WelriTia.AI.Mcp;
using WelriTia.Shared.Contracts.AI;
using WelriTia.Shared.Services;
using WelriTia.Shared.Services.AI;
using WelriTia.TOMWrapper;
using WelriTia.Utils;

namespace WelriTia.AI.Tools;

/// <summary>
/// Returns the loaded model's TOM JSON, optionally restricted to some tables and stripped of perspectives, translations,
/// linguistic schemas, annotations, extended properties and lineage tags. Output that is too large is replaced by a list of the
/// available tables.
/// </summary>
[Localizable(false)]
internal sealed class GetFullModelMetadataFunction : TabularToolFunction
{
    private readonly IModelManagerService _modelManagerService;
    /// <summary>
    /// Optional: when it is null, metadata is returned without a consent prompt.
    /// </summary>
    private readonly IAIConsentService _consentService;

    public GetFullModelMetadataFunction(IModelManagerService modelManagerService, IAIConsentService consentService)
    {
        _modelManagerService = modelManagerService;
        _consentService = consentService;
    }

    public override string Name => "get_full_model_metadata";

    public override bool ExposeOverMcp => true;

    public override IReadOnlyList<McpToolRequirement> Requirements => [McpToolRequirement.MetadataRead];

    public override string Description =>
        "Returns the loaded model's TOM JSON. Expensive (large models exceed 100K tokens): prefer " +
        "get_object_details, confirm with the user first, and pass 'tables' to limit the output.";

    /// <summary>
    /// Parsed once per instance through the property initializer; every include flag is an optional
    /// boolean, and no argument is required.
    /// </summary>
    public override JsonElement JsonSchema { get; } = JsonDocument.Parse("""
    {
        "type": "object",
        "properties": {
            "tables": {
                "type": "array",
                "items": { "type": "string" },
                "description": "Restrict output to these tables; omit for all (may be truncated)."
            },
            "include_perspectives": {
                "type": "boolean"
            },
            "include_metadata_translations": {
                "type": "boolean"
            },
            "include_linguistic_schema": {
                "type": "boolean"
            },
            "include_annotations": {
                "type": "boolean"
            },
            "include_extended_properties": {
                "type": "boolean"
            },
            "include_lineage_tags": {
                "type": "boolean"
            }
        },
        "required": []
    }
    """).RootElement;

    protected override async ValueTask<object> InvokeCoreAsync(AIFunctionArguments arguments, CancellationToken cancellationToken)
    {
        if (!_modelManagerService.IsModelLoaded)
            return ToolResult.Error("No model currently loaded in WelriTia.");

        if (_consentService != null)
        {
            var consentResult = await _consentService.CheckOrRequestConsentAsync(ConsentType.ModelMetadata, AIStrings.ConsentContext_AccessFullModelMetadata, cancellationToken);
            if (!consentResult.Granted)
                return ConsentDenialResult.For(consentResult, "Reading the full model metadata",
                    "Model metadata access was denied because consent was not granted.");
        }

        // Optional table filter
        var tableFilter = arguments.GetObjectNameArrayArgument("tables"); // Null means all tables

        // With no arguments the result keeps all tables but has no perspectives, cultures,
        // annotations, extended properties or lineage tags.
        var includePerspectives = arguments.GetBoolArgument("include_perspectives", false);
        var includeMetadataTranslations = arguments.GetBoolArgument("include_metadata_translations", false);
        var includeLinguisticSchema = arguments.GetBoolArgument("include_linguistic_schema", false);
        var includeAnnotations = arguments.GetBoolArgument("include_annotations", false);
        var includeExtendedProperties = arguments.GetBoolArgument("include_extended_properties", false);
        var includeLineageTags = arguments.GetBoolArgument("include_lineage_tags", false);

        return ToolResult.Success(GetFullModelMetadata(tableFilter, includePerspectives, includeMetadataTranslations, includeLinguisticSchema,
            includeAnnotations, includeExtendedProperties, includeLineageTags));
    }

    private string GetFullModelMetadata(HashSet<string> tableFilter, bool includePerspectives, bool includeMetadataTranslations,
        bool includeLinguisticSchema, bool includeAnnotations, bool includeExtendedProperties, bool includeLineageTags)
    {
        // Serialization skips inferred objects, inferred properties and timestamps and leaves out
        // restricted information before any flag is applied.
        var json = Microsoft.AnalysisServices.Tabular.JsonSerializer.SerializeDatabase(_modelManagerService.ModelHandler.Database, new Microsoft.AnalysisServices.Tabular.SerializeOptions
        {
            IgnoreInferredObjects = true,
            IgnoreInferredProperties = true,
            IgnoreTimestamps = true,
            IncludeRestrictedInformation = false
        });
        // Every later step edits this parsed tree in place, and the edits reach the output through
        // result when it is serialized again at the end.
        var result = JObject.Parse(json);

        // Strip some other unnecessary properties
        var model = (result["model"] as JObject)!;

        // Remove the perspectives by default
        if (!includePerspectives) model.Remove("perspectives");
        // Remove the cultures by default or selectively
        if (!includeMetadataTranslations) model.Remove("cultures");
        else if (!includeLinguisticSchema)
        {
            // Remove linguistic schema from each culture as well (keep translations)
            var cultures = model["cultures"] as JArray;
            // A model with no cultures array is skipped here.
            if (cultures != null)
                foreach (var c in cultures)
                {
                    var culture = (JObject)c;
                    culture.Remove("linguisticMetadata");
                }
        }

        // Remove annotations, extended properties and lineage tags by default or selectively:
        if (!includeAnnotations) model.RemovePropertiesByName("annotations");
        if (!includeExtendedProperties) model.RemovePropertiesByName("extendedProperties");
        // The single include_lineage_tags flag controls both lineageTag and sourceLineageTag.
        if (!includeLineageTags)
        {
            model.RemovePropertiesByName("lineageTag");
            model.RemovePropertiesByName("sourceLineageTag");
        }

        // Filter tables if specified
        List<string> excludedTables = null;
        // A filter that names no table in the model leaves an empty tables array, and a table
        // without a name is dropped whenever a filter is given.
        if (tableFilter != null)
        {
            var tables = model["tables"] as JArray;
            if (tables != null)
            {
                var filteredTables = new JArray();
                excludedTables = new List<string>();

                foreach (JObject table in tables)
                {
                    var tableName = table["name"]?.ToString();
                    if (tableName != null && tableFilter.Contains(tableName))
                        filteredTables.Add(table);
                    else if (tableName != null)
                        excludedTables.Add(tableName);
                }

                model["tables"] = filteredTables;

                // Also filter relationships to only include those involving selected tables
                var relationships = model["relationships"] as JArray;
                // A relationship stays when either end is selected. With only Sales selected, a
                // relationship from Sales to Date is kept even though Date is not in the output.
                if (relationships != null)
                {
                    var filteredRelationships = new JArray();
                    foreach (JObject rel in relationships)
                    {
                        var fromTable = rel["fromTable"]?.ToString();
                        var toTable = rel["toTable"]?.ToString();
                        if ((fromTable != null && tableFilter.Contains(fromTable)) ||
                            (toTable != null && tableFilter.Contains(toTable)))
                            filteredRelationships.Add(rel);
                    }
                    model["relationships"] = filteredRelationships;
                }
            }

        }

        var jsonStr = result.ToString(Formatting.Indented);

        // Too large: list the available tables instead of the JSON
        if (jsonStr.Length > AIFunctionArgumentExtensions.MaxResultChars)
        {
            // The names come from the tables array as it stands after filtering, so with a filter
            // only the selected tables are listed.
            var availableTables = (model["tables"] as JArray)
                ?.Select(t => t["name"]?.ToString())
                .Where(n => n != null)
                .ToList() ?? new List<string>();

            var suggestion = tableFilter == null
                ? "Use the 'tables' parameter to request specific tables."
                : "Request fewer tables at a time.";

            // Tokens are estimated as characters divided by four, so 800,000 characters show as
            // 200,000 estimated tokens, formatted with the current culture's group separators.
            return $"Full model metadata is too large ({jsonStr.Length / 4:N0} estimated tokens). {suggestion} " +
                   $"Available tables:\n{string.Join(", ", availableTables.Select(DaxReferenceParser.EscapeTableName))}";
        }

        return jsonStr;
    }
}
