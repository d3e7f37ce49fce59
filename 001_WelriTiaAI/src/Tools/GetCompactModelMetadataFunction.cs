/*
 * Builds a plain-text summary of the currently loaded semantic model and returns it to an AI
 * client as a tool result. InvokeCoreAsync first checks that a model is loaded, then asks for
 * metadata consent when a consent service was supplied, and only then calls
 * GatherCompactModelMetadata. The text starts with model-wide counts, then lists each table with
 * its columns and measures, then lists relationships. It includes names, data types, hidden flags,
 * folders, format strings and descriptions, but no M or DAX expressions. The tool takes no
 * arguments.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.AI;
using WelriTia.Shared.Contracts.AI;
using WelriTia.Shared.Services;
using WelriTia.Shared.Services.AI;
using WelriTia.TOMWrapper;

namespace WelriTia.AI.Tools;

/// <summary>
/// Tool function that gathers a compact version of the semantic model metadata.
/// Compact version excludes M expressions, DAX expressions and dependencies.
/// </summary>
[Localizable(false)]
internal sealed class GetCompactModelMetadataFunction : AIFunction
{
    private readonly IModelManagerService _modelManagerService;
    /// <summary>
    /// Optional; when null, the consent step is skipped and the metadata is returned without
    /// asking.
    /// </summary>
    private readonly IAIConsentService? _consentService;

    public GetCompactModelMetadataFunction(IModelManagerService modelManagerService, IAIConsentService? consentService)
    {
        _modelManagerService = modelManagerService;
        _consentService = consentService;
    }

    public override string Name => "get_compact_model_metadata";
    public override string Description => "Retrieves a compact representation of the Semantic Model currently loaded in WelriTia (tables, columns, measures with names, descriptions and data types, and table relationships only)";
    /// <summary>
    /// An empty object schema with no required properties tells the client that the tool takes no
    /// arguments; the document is parsed again on each read.
    /// </summary>
    public override JsonElement JsonSchema => JsonDocument.Parse(@"{
    ""type"": ""object"",
    ""properties"": {},
    ""required"": []
}").RootElement;

    protected override async ValueTask<object?> InvokeCoreAsync(
        AIFunctionArguments arguments,
        CancellationToken cancellationToken)
    {
        // This check runs before the consent request, so no prompt is shown when there is no model
        // to describe.
        if (!_modelManagerService.IsModelLoaded)
            return ToolResult.Error("No model currently loaded in WelriTia.");

        // Require consent to access metadata
        var consentResult = _consentService is null
            ? null
            : await _consentService.CheckOrRequestConsentAsync(ConsentType.ModelMetadata, AIStrings.ConsentContext_AccessModelMetadata);
        // A null result, which only happens when no consent service exists, lets the call through;
        // only an explicit refusal blocks it.
        if (consentResult is not null && !consentResult.Granted)
            return ToolResult.Error("Model metadata access was denied because consent was not granted.");

        return ToolResult.Success(GatherCompactModelMetadata());
    }

    private string GatherCompactModelMetadata()
    {
        // The model is read at call time, so each invocation reflects its current state.
        var model = _modelManagerService.ModelHandler.Model;
        var contextBuilder = new StringBuilder();

        // Model Overview
        contextBuilder.AppendLine("=== SEMANTIC MODEL OVERVIEW ===");
        contextBuilder.AppendLine($"Model Name: {model.Name}");
        contextBuilder.AppendLine($"Total Tables: {model.Tables.Count}");
        // Measures and columns are counted across all tables by enumerating the combined
        // sequences.
        contextBuilder.AppendLine($"Total Measures: {model.AllMeasures.Count()}");
        contextBuilder.AppendLine($"Total Columns: {model.AllColumns.Count()}");
        contextBuilder.AppendLine();

        // Tables with Columns and Measures (no M/DAX expressions)
        contextBuilder.AppendLine("=== TABLES AND COLUMNS ===");
        foreach (var table in model.Tables)
        {
            contextBuilder.AppendLine($"Table: '{table.Name}'");
            // Calculated tables are tested first and calculation group tables second; any other
            // table is labelled "Data Table".
            contextBuilder.AppendLine($"  Type: {(table is CalculatedTable ? "Calculated Table" : (table is CalculationGroupTable ? "Calculation Group Table" : "Data Table"))}");
            contextBuilder.AppendLine($"  Columns ({table.Columns.Count}):");

            foreach (var column in table.Columns)
            {
                var hidden = column.IsHidden ? " (Hidden)" : "";
                var dataType = column.DataType.ToString();
                // Empty or null values drop their fragment entirely, so a plain column prints as "
                // - [Name] (Type)" with no trailing dash or folder.
                var description = !string.IsNullOrEmpty(column.Description) ? " - " + column.Description : "";
                var displayFolder = !string.IsNullOrEmpty(column.DisplayFolder) ? " (Folder: " + column.DisplayFolder + ")" : "";

                contextBuilder.AppendLine($"    - [{column.Name}] ({dataType}){hidden}{displayFolder}{description}");
            }

            // The Measures header is written only for tables that have measures, while the Columns
            // header is always written, even as "Columns (0):".
            if (table.Measures.Any())
            {
                contextBuilder.AppendLine($"  Measures ({table.Measures.Count}):");
                foreach (var measure in table.Measures)
                {
                    var hidden = measure.IsHidden ? " (Hidden)" : "";
                    var description = !string.IsNullOrEmpty(measure.Description) ? " - " + measure.Description : "";
                    var displayFolder = !string.IsNullOrEmpty(measure.DisplayFolder) ? " (Folder: " + measure.DisplayFolder + ")" : "";
                    var formatString = !string.IsNullOrEmpty(measure.FormatString) ? " (Format: " + measure.FormatString + ")" : "";

                    contextBuilder.AppendLine($"    - [{measure.Name}]{hidden}{displayFolder}{formatString}{description}");
                }
            }

            contextBuilder.AppendLine();
        }

        // Relationships
        if (model.Relationships.Any())
        {
            // This whole section is left out when the model has no relationships.
            contextBuilder.AppendLine("=== RELATIONSHIPS ===");
            foreach (var relationship in model.Relationships)
            {
                // Each relationship prints as From[column] -> To[column], for example
                // "Sales[CustomerKey] -> Customer[CustomerKey]", without cardinality, filter
                // direction or active state.
                contextBuilder.AppendLine($"{relationship.FromTable.Name}[{relationship.FromColumn.Name}] -> {relationship.ToTable.Name}[{relationship.ToColumn.Name}]");
            }
            contextBuilder.AppendLine();
        }

        // The whole summary is returned as one string, which InvokeCoreAsync wraps in a success
        // result.
        return contextBuilder.ToString();
    }
}
