/*
 * Runs the Best Practice Analyzer against the loaded model and reports violations, grouped by
 * rule, as text in a ToolOutcome. InvokeCoreAsync first checks, in a fixed order, that a model is
 * loaded, that an analyzer exists and, when a consent service is present, that model-metadata
 * consent is granted. Each failed check returns an error outcome before any argument is read. It
 * then points the shared analyzer at the current model, validates the optional rule_id filter,
 * runs AnalyzeAll, and filters, groups and sorts the results. Output over the result size limit is
 * rebuilt as a per-rule summary.
 */
using System.ComponentModel;
using System.Text;
using System.Text.Json;
using Microsoft.Extensions.AI;
using WelriTia.Shared.BPA;
using WelriTia.Shared.Contracts.AI;
using WelriTia.Shared.Services;
using WelriTia.Shared.Services.AI;

namespace WelriTia.AI.Tools;

/// <summary>
/// Run the Best Practice Analyzer on the current model and return rule violations, grouped by rule.
/// </summary>
[Localizable(false)]
internal sealed class GetBpaRuleResultsFunction : TabularToolFunction
{
    private readonly IModelManagerService _modelManagerService;
    /// <summary>
    /// Optional; when it is null the tool reports that the analyzer is unavailable.
    /// </summary>
    private readonly Analyzer? _analyzer;
    /// <summary>
    /// Optional; when it is null, analysis runs without any consent prompt.
    /// </summary>
    private readonly IAIConsentService? _consentService;

    public override string Name => "get_bpa_rule_results";
    public override bool ExposeOverMcp => true;
    public override IReadOnlyList<Mcp.McpToolRequirement> Requirements => [Mcp.McpToolRequirement.BpaRead, Mcp.McpToolRequirement.MetadataRead];

    public override string Description =>
        "Runs the Best Practice Analyzer on the current model and returns rule violations. Use it first to assess model quality.";

    public GetBpaRuleResultsFunction(IModelManagerService modelManagerService, Analyzer? analyzer, IAIConsentService? consentService)
    {
        _modelManagerService = modelManagerService;
        _analyzer = analyzer;
        _consentService = consentService;
    }

    /// <summary>
    /// Parsed once and shared by all instances. Both parameters are optional, so an empty argument
    /// object reports every enabled rule and leaves out ignored results.
    /// </summary>
    private static readonly JsonElement _schema = JsonDocument.Parse("""
        {
          "type": "object",
          "properties": {
            "rule_id": { "type": "string", "description": "Filter to one rule id" },
            "include_ignored": { "type": "boolean", "default": false, "description": "Include results the user marked as ignored" }
          },
          "required": []
        }
        """).RootElement;

    public override JsonElement JsonSchema => _schema;
    public override JsonElement? ReturnJsonSchema => null;

    protected override async ValueTask<object> InvokeCoreAsync(AIFunctionArguments arguments, CancellationToken cancellationToken)
    {
        if (!_modelManagerService.IsModelLoaded)
        {
            return ToolResult.Error("Error: No model is currently loaded.");
        }

        if (_analyzer is null)
        {
            return ToolResult.Error("Error: Best Practice Analyzer is not available.");
        }

        // Running analysis reveals model internals even when no rule is violated.
        if (_consentService is not null)
        {
            var consent = await _consentService.CheckOrRequestConsentAsync(ConsentType.ModelMetadata, AIStrings.ConsentContext_RunBpa, cancellationToken);
            if (!consent.Granted)
            {
                // A policy denial yields the non-retryable policy message; a user decline yields
                // the plain message passed here.
                return ConsentDenialResult.For(consent, "Running the Best Practice Analyzer", "BPA analysis was denied because consent was not granted.");
            }
        }

        string? ruleIdFilter = null;
        if (arguments.TryGetValue("rule_id", out var ruleIdValue))
        {
            ruleIdFilter = ruleIdValue?.ToString();
        }

        var includeIgnored = false;
        if (arguments.TryGetValue("include_ignored", out var includeIgnoredValue))
        {
            // bool.TryParse on the value's text accepts "true" or "True". Anything else, including
            // a null value, leaves includeIgnored false.
            bool.TryParse(includeIgnoredValue?.ToString(), out includeIgnored);
        }

        // The analyzer instance is shared state, so on each call it is pointed at the current
        // model before any rules are read or run.
        _analyzer.Model = _modelManagerService.ModelHandler.Model;

        // The id match is case-insensitive through EqualsI and checks all effective rules, but the
        // reply lists only enabled ones. The id of a disabled rule passes this check and then
        // matches no results below, because those are filtered by RuleEnabled.
        if (!string.IsNullOrEmpty(ruleIdFilter) && !_analyzer.EffectiveRules.Any(r => r.ID.EqualsI(ruleIdFilter)))
        {
            var sb = new StringBuilder();
            sb.AppendLine("No BPA rule with that ID. Available rule IDs: ");
            sb.AppendLine();
            foreach (var rule in _analyzer.EffectiveRules)
            {
                if (rule.Enabled)
                {
                    sb.AppendLine("- " + rule.ID);
                }
            }
            return ToolResult.Error(sb.ToString());
        }

        // Drops results from disabled rules, from rules whose evaluation errored, and results with
        // no object. Ignored results are kept only when include_ignored is true.
        IEnumerable<AnalyzerResult> results = _analyzer.AnalyzeAll()
            .Where(r => r.RuleEnabled && !r.RuleHasError && r.Object is not null)
            .Where(r => includeIgnored || !r.Ignored);

        if (!string.IsNullOrEmpty(ruleIdFilter))
        {
            results = results.Where(r => r.Rule.ID.EqualsI(ruleIdFilter));
        }

        // Materialized once, so the analysis and filters run a single time for the count, the
        // grouping and the output.
        var filtered = results.ToList();
        if (filtered.Count == 0)
        {
            return ToolResult.Success(
                "No BPA violations found" + (ruleIdFilter is not null ? $" for rule '{ruleIdFilter}'." : "."));
        }

        // Groups by rule object, highest severity first and then by name. For example, three
        // violations of a severity 3 rule and one of a severity 1 rule give "4 violations across 2
        // rules", with the severity 3 rule listed first.
        var groups = filtered
            .GroupBy(r => r.Rule)
            .OrderByDescending(g => g.Key.Severity)
            .ThenBy(g => g.Key.Name)
            .ToList();

        var output = new StringBuilder();
        output.AppendLine($"# BPA Results ({filtered.Count} violations across {groups.Count} rules)");
        foreach (var group in groups)
        {
            output.AppendLine();
            // "can fix" reads yes when at least one result in the group has CanFix set.
            output.AppendLine($"## {group.Key.ID} ({group.Key.Name}, severity: {group.Key.Severity}, can fix: {(group.Any(r => r.CanFix) ? "yes" : "no")})");
            foreach (var result in group.OrderBy(r => r.ObjectName))
            {
                output.AppendLine($"- {result.ObjectType}: {result.ObjectName}");
            }
        }

        // When the detailed list exceeds MaxResultChars it is thrown away and rebuilt with one
        // line per rule. Each line gives the rule's violation count and up to two object names in
        // name order, and the model is pointed at rule_id for the full detail.
        if (output.Length > AIFunctionArgumentExtensions.MaxResultChars)
        {
            output.Clear();
            output.AppendLine($"# BPA Results ({filtered.Count} violations across {groups.Count} rules)");
            output.AppendLine();
            output.AppendLine("=== Full results too large — showing summary only. Use the 'rule_id' parameter to get violations for a specific rule. ===");
            output.AppendLine();
            foreach (var group in groups)
            {
                var sampleNames = group.OrderBy(r => r.ObjectName).Take(2).Select(r => r.ObjectName);
                output.AppendLine($"- **{group.Key.ID}** ({group.Key.Name}, severity: {group.Key.Severity}): {group.Count()} violation(s) — e.g. {string.Join(", ", sampleNames)}");
            }
        }

        return ToolResult.Success(output.ToString());
    }
}
