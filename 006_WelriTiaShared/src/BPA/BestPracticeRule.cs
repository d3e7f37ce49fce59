using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Linq.Expressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using WelriTia.TOMWrapper;

namespace WelriTia.Shared.BPA
{
    /// <summary>
    /// The kinds of object a rule is evaluated on. Rule files write it as a comma-separated list of
    /// the names, for example "Measure, CalculatedColumn".
    /// </summary>
    [Flags]
    public enum RuleScope
    {
        Model = 1 << 0,
        Table = 1 << 1,
        Measure = 1 << 2,
        Hierarchy = 1 << 3,
        Level = 1 << 4,
        Relationship = 1 << 5,
        Perspective = 1 << 6,
        Partition = 1 << 7,
        ProviderDataSource = 1 << 8,
        DataColumn = 1 << 9,
        CalculatedColumn = 1 << 10,
        CalculatedTable = 1 << 11,
        CalculatedTableColumn = 1 << 12,
        KPI = 1 << 13,
        StructuredDataSource = 1 << 14,
        NamedExpression = 1 << 15,
        ModelRole = 1 << 16,
        CalculationGroup = 1 << 17,
        CalculationItem = 1 << 18,
        UserDefinedFunction = 1 << 19,
    }

    /// <summary>
    /// One Best Practice Analyzer rule: a Dynamic LINQ predicate evaluated on every object of the
    /// rule's scope, where "it" and "current" are the object itself. Objects for which the
    /// expression is true violate the rule.
    /// </summary>
    internal class BestPracticeRule
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string Category { get; set; }
        public string Description { get; set; }
        public int Severity { get; set; } = 1;

        [JsonConverter(typeof(StringEnumConverter))]
        public RuleScope Scope { get; set; }

        private string expression;
        public string Expression
        {
            get => expression;
            set { expression = value; compiled.Clear(); }
        }

        public string FixExpression { get; set; }
        public int CompatibilityLevel { get; set; }
        public bool Enabled { get; set; } = true;
        public string LearnMoreUrl { get; set; }

        public bool ShouldSerializeEnabled() => !Enabled;

        [JsonIgnore]
        public string ErrorMessage { get; private set; }

        private readonly Dictionary<Type, Func<object, bool>> compiled = new();

        /// <summary>
        /// The objects of the model that fall under the given scope flag.
        /// </summary>
        internal static IEnumerable<ITabularNamedObject> GetObjects(Model model, RuleScope scope)
        {
            switch (scope)
            {
                case RuleScope.Model: return new ITabularNamedObject[] { model };
                case RuleScope.Table: return model.Tables.Where(t => t is not CalculatedTable && t is not CalculationGroupTable);
                case RuleScope.CalculatedTable: return model.Tables.OfType<CalculatedTable>();
                case RuleScope.CalculationGroup: return model.CalculationGroups;
                case RuleScope.Measure: return model.AllMeasures;
                case RuleScope.Hierarchy: return model.Tables.SelectMany(t => t.Hierarchies);
                case RuleScope.Level: return model.Tables.SelectMany(t => t.Hierarchies).SelectMany(h => h.Levels);
                case RuleScope.Relationship: return model.Relationships;
                case RuleScope.Perspective: return model.Perspectives;
                case RuleScope.Partition: return model.AllPartitions;
                case RuleScope.ProviderDataSource: return model.DataSources.OfType<ProviderDataSource>();
                case RuleScope.StructuredDataSource: return model.DataSources.OfType<StructuredDataSource>();
                case RuleScope.DataColumn: return model.AllColumns.OfType<DataColumn>();
                case RuleScope.CalculatedColumn: return model.AllColumns.OfType<CalculatedColumn>();
                case RuleScope.CalculatedTableColumn: return model.AllColumns.OfType<CalculatedTableColumn>();
                case RuleScope.KPI: return model.AllMeasures.Select(m => m.KPI).Where(k => k != null);
                case RuleScope.NamedExpression: return model.Expressions;
                case RuleScope.ModelRole: return model.Roles;
                case RuleScope.CalculationItem: return model.CalculationGroups.SelectMany(cg => cg.CalculationItems);
                case RuleScope.UserDefinedFunction: return model.Functions;
                default: return Enumerable.Empty<ITabularNamedObject>();
            }
        }

        private Func<object, bool> Compile(Type type)
        {
            if (compiled.TryGetValue(type, out var f)) return f;
            var p = System.Linq.Expressions.Expression.Parameter(type, "current");
            // Rule files name the enclosing iteration's object "outerIt"; Dynamic LINQ calls it "parent".
            var text = System.Text.RegularExpressions.Regex.Replace(Expression, @"\bouterIt\b", "parent");
            var lambda = DynamicExpressionParser.ParseLambda(ParsingConfig.Default, new[] { p }, typeof(bool), text);
            var del = lambda.Compile();
            f = o => (bool)del.DynamicInvoke(o);
            compiled[type] = f;
            return f;
        }

        /// <summary>
        /// Yields one result per violating object. A disabled rule yields a single result with
        /// RuleEnabled false; an expression that cannot be parsed for an object's type yields a single
        /// result with RuleHasError set, after the violations found before it.
        /// </summary>
        public IEnumerable<AnalyzerResult> Analyze(Model model)
        {
            if (!Enabled)
            {
                yield return new AnalyzerResult { Rule = this, RuleEnabled = false };
                yield break;
            }

            var ignoredInModel = BpaModelIgnoreRules.Get(model).Contains(ID);
            foreach (RuleScope flag in Enum.GetValues(typeof(RuleScope)))
            {
                if (!Scope.HasFlag(flag)) continue;
                var objects = GetObjects(model, flag).ToList();
                for (int i = 0; i < objects.Count; i++)
                {
                    var obj = objects[i];
                    Func<object, bool> predicate;
                    try
                    {
                        predicate = Compile(obj.GetType());
                        ErrorMessage = null;
                    }
                    catch (Exception ex)
                    {
                        ErrorMessage = ex.Message;
                        predicate = null;
                    }
                    // An expression that fails on one object (a null name, say) is not true for it.
                    bool violates;
                    try { violates = predicate != null && predicate(obj); }
                    catch (System.Reflection.TargetInvocationException) { violates = false; }
                    if (ErrorMessage != null)
                    {
                        yield return new AnalyzerResult { Rule = this, RuleEnabled = true, RuleError = ErrorMessage, RuleErrorScope = flag };
                        yield break;
                    }
                    if (violates)
                        yield return new AnalyzerResult
                        {
                            Rule = this,
                            RuleEnabled = true,
                            Object = obj,
                            Ignored = ignoredInModel || IsIgnoredOn(obj)
                        };
                }
            }
        }

        /// <summary>
        /// An object ignores a rule through its BestPracticeAnalyzer_IgnoreRules annotation, the
        /// same {"RuleIDs":[...]} form as the model-level one.
        /// </summary>
        private bool IsIgnoredOn(ITabularNamedObject obj)
        {
            if (obj is Model || obj is not IAnnotationObject annotated) return false;
            var json = annotated.GetAnnotation("BestPracticeAnalyzer_IgnoreRules");
            if (string.IsNullOrWhiteSpace(json)) return false;
            try
            {
                return Newtonsoft.Json.Linq.JObject.Parse(json)["RuleIDs"] is Newtonsoft.Json.Linq.JArray ids
                    && ids.Any(id => string.Equals((string)id, ID, StringComparison.OrdinalIgnoreCase));
            }
            catch
            {
                return false;
            }
        }

        public override string ToString() => Name;
    }
}
