using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using WelriTia.TOMWrapper;

namespace WelriTia.Shared.BPA
{
    /// <summary>
    /// Runs the effective rules on the current model: the rules stored in the model, then the
    /// local user's and the local machine's rule files, then the built-in rules; a rule ID seen
    /// in an earlier source overrides the later ones.
    /// </summary>
    internal partial class Analyzer
    {
        private readonly IBpaRuleProvider ruleProvider;

        public Analyzer(IBpaRuleProvider ruleProvider = null, bool includeBuiltInRules = true)
        {
            this.ruleProvider = ruleProvider;
            BuiltInRules = includeBuiltInRules ? BuiltInBpaRules.GetBuiltInCollection() : null;
        }

        public Model Model { get; set; }

        public BestPracticeCollection BuiltInRules { get; set; }

        public IEnumerable<BestPracticeRule> ModelRules => BpaRuleJson.LoadFromModelAnnotation(Model);

        public IEnumerable<IRuleCollection> Collections
        {
            get
            {
                if (ruleProvider != null)
                {
                    yield return ruleProvider.GetLocalUserCollection();
                    yield return ruleProvider.GetLocalMachineCollection();
                }
                if (BuiltInRules != null) yield return BuiltInRules;
            }
        }

        public IEnumerable<BestPracticeRule> EffectiveRules =>
            BpaRuleSet.Assemble(new[] { Model == null ? Enumerable.Empty<BestPracticeRule>() : ModelRules }
                .Concat(Collections.Select(c => c.Rules)));

        /// <summary>
        /// Rules that need a newer compatibility level than the model's are skipped. Stops between
        /// rules once the token is cancelled.
        /// </summary>
        public List<AnalyzerResult> AnalyzeAll(CancellationToken token = default)
        {
            var results = new List<AnalyzerResult>();
            if (Model == null) return results;
            foreach (var rule in EffectiveRules.ToList())
            {
                if (token.IsCancellationRequested) break;
                if (rule.CompatibilityLevel > Model.Database.CompatibilityLevel) continue;
                results.AddRange(rule.Analyze(Model));
            }
            return results;
        }
    }

    /// <summary>
    /// One outcome of a rule: a violating object, or (with no object) a disabled or failed rule.
    /// </summary>
    internal class AnalyzerResult
    {
        public BestPracticeRule Rule { get; set; }
        public ITabularNamedObject Object { get; set; }
        public bool RuleEnabled { get; set; } = true;
        public string RuleError { get; set; }
        public RuleScope RuleErrorScope { get; set; }
        public bool RuleHasError => RuleError != null;
        public bool Ignored { get; set; }
        public bool CanFix => Object != null && !string.IsNullOrEmpty(Rule?.FixExpression);
        public string ObjectName => Object is IDaxObject dax ? dax.DaxObjectFullName : Object?.Name;
        public string ObjectType => Object == null ? null : TabularObjectHelper.GetTypeName(Object.GetType());
    }

    /// <summary>The outcome of a headless run (see BpaHeadlessAnalyzer).</summary>
    internal sealed class BpaAnalysisResult
    {
        public int RulesEvaluated { get; set; }
        public int Violations { get; set; }
        public int RuleErrors { get; set; }
        public List<BpaResult> Results { get; set; } = new();
        public List<BpaRuleError> Errors { get; set; } = new();
    }

    internal sealed class BpaResult
    {
        public string RuleId { get; set; }
        public string RuleName { get; set; }
        public string Category { get; set; }
        public int Severity { get; set; }
        public string SeverityLabel { get; set; }
        public string ObjectName { get; set; }
        public string ObjectType { get; set; }
        public string Description { get; set; }
        public string FixExpression { get; set; }
        [Newtonsoft.Json.JsonIgnore] public TabularNamedObject Object { get; set; }
        [Newtonsoft.Json.JsonIgnore] public TabularObject TargetObject { get; set; }
    }

    internal sealed class BpaRuleError
    {
        public string RuleId { get; set; }
        public string RuleName { get; set; }
        public string ErrorMessage { get; set; }
    }

    /// <summary>Which layer of BpaRuleSourceResolver.Resolve supplied the rule sources.</summary>
    internal enum BpaRuleSourceLayer
    {
        None,
        Explicit,
        Environment,
        Configured,
        DesktopDefaults,
    }
}
