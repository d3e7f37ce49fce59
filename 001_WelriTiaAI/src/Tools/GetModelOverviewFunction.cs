/*
 * Builds a plain-text summary of the loaded tabular model as an AI tool that is also exposed over
 * MCP and needs only metadata-read access. InvokeCoreAsync first checks that a model is loaded. If
 * a consent service was supplied, it then asks for model-metadata consent and returns a denial
 * result if consent is refused. Only after both checks does BuildOverview read the model, writing
 * model totals, one line per table with its kind and counts, and one line per relationship.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.AI;
using WelriTia.AI.Mcp;
using WelriTia.Shared.Services;
using WelriTia.Shared.Contracts.AI;
using WelriTia.Shared.Services.AI;
using WelriTia.TOMWrapper;

namespace WelriTia.AI.Tools
{
    /// <summary>
    /// Function that retrieves a lightweight overview of the loaded Semantic Model:
    /// table names with column/measure counts, plus all relationships. This is meant as
    /// a cheaper initial call before requesting detailed object information.
    /// </summary>
    [System.ComponentModel.Localizable(false)]
    internal sealed class GetModelOverviewFunction : TabularToolFunction
    {
        private readonly IModelManagerService _modelManagerService;
        /// <summary>
        /// Nullable: when no consent service is supplied, the consent step is skipped and metadata
        /// is read without asking.
        /// </summary>
        private readonly IAIConsentService? _consentService;

        public GetModelOverviewFunction(IModelManagerService modelManagerService, IAIConsentService? consentService)
        {
            _modelManagerService = modelManagerService;
            _consentService = consentService;
        }

        public override string Name => "get_model_overview";
        public override bool ExposeOverMcp => true;
        public override IReadOnlyList<McpToolRequirement> Requirements => [McpToolRequirement.MetadataRead];
        public override string Description =>
            "Retrieves a lightweight overview of the Semantic Model: table names with column/measure counts and types, plus all relationships. Use get_object_details to drill into specific tables or objects.";

        /// <summary>
        /// An empty object schema, so the tool takes no arguments; a new JsonDocument is parsed
        /// every time this property is read.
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
            // Runs before the consent check, so no consent prompt is raised when there is no model
            // to read.
            if (!_modelManagerService.IsModelLoaded)
            {
                return ToolResult.Error("No model currently loaded in WelriTia.");
            }

            if (_consentService != null)
            {
                var accessConsent = await _consentService.CheckOrRequestConsentAsync(ConsentType.ModelMetadata, AIStrings.ConsentContext_AccessModelMetadata, cancellationToken);
                if (!accessConsent.Granted)
                {
                    return ConsentDenialResult.For(accessConsent, "Reading the model metadata", "Model metadata access was denied because consent was not granted.");
                }
            }

            return ToolResult.Success(BuildOverview());
        }

        private string BuildOverview()
        {
            // The null-forgiving operator relies on the IsModelLoaded check in InvokeCoreAsync,
            // because BuildOverview has no check of its own.
            var model = _modelManagerService.ModelHandler!.Model;
            var sb = new System.Text.StringBuilder();

            sb.AppendLine("=== SEMANTIC MODEL OVERVIEW ===");
            sb.AppendLine($"Model Name: {model.Name}");
            sb.AppendLine($"Total Tables: {model.Tables.Count}");
            sb.AppendLine($"Total Measures: {model.AllMeasures.Count()}");
            sb.AppendLine($"Total Columns: {model.AllColumns.Count()}");
            sb.AppendLine($"Total Relationships: {model.Relationships.Count}");
            sb.AppendLine();

            sb.AppendLine("=== TABLES ===");
            foreach (var table in model.Tables)
            {
                // Tables that are neither calculated tables nor calculation groups are labelled
                // "Data".
                string tableType = table is CalculatedTable ? "Calculated"
                    : table is CalculationGroupTable ? "CalcGroup"
                    : "Data";
                sb.AppendLine($"- {table.DaxObjectName} ({tableType}, {table.Columns.Count} columns, {table.Measures.Count} measures)");
            }
            sb.AppendLine();

            // With no relationships the whole section, header included, is left out, while the
            // TABLES header is written even for a model with zero tables.
            if (model.Relationships.Any())
            {
                sb.AppendLine("=== RELATIONSHIPS ===");
                foreach (var rel in model.Relationships)
                {
                    // Each line gives only the from and to columns, in that order; cardinality,
                    // filter direction and active state are not reported.
                    sb.AppendLine($"{rel.FromColumn.DaxObjectFullName} -> {rel.ToColumn.DaxObjectFullName}");
                }
            }

            return sb.ToString();
        }
    }
}
