/*
 * Runs the best-practice analyzer over a small in-memory tabular model. NewModel builds one table
 * with three measures: one with a description, one with an empty expression, and one whose name
 * ends in a space. The tests run several rule sets over that model and check the results: the
 * built-in collection, a hand-made set with broken, ignored and disabled rules, rules loaded from
 * two JSON files and merged, and rules stored in a model annotation. A last test checks how a fix
 * expression is rewritten into a script statement.
 */
using System;
using System.IO;
using System.Linq;
using WelriTia.Shared.BPA;
using WelriTia.TOMWrapper;
using Xunit;

namespace WelriTia.Shared.Tests
{
    public class BpaTests
    {
        private static Model NewModel()
        {
            // The handler owns the model, and the returned Model keeps its link back to the
            // handler, which one test uses to reach the underlying database objects.
            var handler = new TabularModelHandlerFactory().FromNewModel(1600, name: "Bpa");
            var table = Table.CreateNew(handler.Model, "Orders");
            Measure.CreateNew(table, "Count", "COUNTROWS(Orders)").Description = "Rows";
            Measure.CreateNew(table, "Empty", "");
            // The trailing space in this name is what the trim-names rule reports below.
            Measure.CreateNew(table, "Total ", "SUM(Orders[Amount])").Description = "Sum";
            return handler.Model;
        }

        [Fact]
        public void BuiltInRulesFindTheViolationsOfAModel()
        {
            var model = NewModel();
            var orders = model.Tables["Orders"];
            var amount = DataColumn.CreateNew(orders, "Amount");
            Hierarchy.CreateNew(orders, "Levels").AddLevel(amount);
            // The data type is set on the underlying Analysis Services measure, reached through
            // the handler's database, rather than through the wrapper.
            model.Handler.Database.Model.Tables["Orders"].Measures["Count"].DataType = Microsoft.AnalysisServices.Tabular.DataType.Int64;
            var result = BpaHeadlessAnalyzer.Run(model, BuiltInBpaRules.GetBuiltInCollection().Rules);

            // Any rule that fails to evaluate is listed in the assertion message with its id and
            // error.
            Assert.True(result.Errors.Count == 0, string.Join("\n", result.Errors.Select(e => e.RuleId + ": " + e.ErrorMessage)));
            // Each hit is keyed as the rule id and the object name joined by a bar, and the
            // null-conditional covers results that have no object.
            var hits = result.Results.Select(r => r.RuleId + "|" + r.Object?.Name).ToList();
            Assert.Contains("TE3_BUILT_IN_FORMAT_STRING_MEASURES|Count", hits);
            Assert.Contains("TE3_BUILT_IN_EXPRESSION_REQUIRED|Empty", hits);
            Assert.Contains("TE3_BUILT_IN_TRIM_OBJECT_NAMES|Total ", hits);
            Assert.Contains("TE3_BUILT_IN_VISIBLE_MEASURES_NO_DESCRIPTION|Empty", hits);
            // Count has a description, so the description rule reports only Empty.
            Assert.DoesNotContain("TE3_BUILT_IN_VISIBLE_MEASURES_NO_DESCRIPTION|Count", hits);
            Assert.Equal(result.Results.Count, result.Violations);
            Assert.True(result.RulesEvaluated > 0);
            var empty = result.Results.First(r => r.RuleId == "TE3_BUILT_IN_EXPRESSION_REQUIRED");
            Assert.Equal("Error", empty.SeverityLabel);
            Assert.Equal("Measure", empty.ObjectType);
        }

        [Fact]
        public void ABrokenRuleIsReportedAndIgnoredRulesAndObjectsAreLeftOut()
        {
            var model = NewModel();
            var rules = new[]
            {
                new BestPracticeRule { ID = "BROKEN", Name = "Broken", Scope = RuleScope.Measure, Expression = "NoSuchProperty > 1" },
                new BestPracticeRule { ID = "NO_DESC", Name = "No description", Scope = RuleScope.Measure, Expression = "string.IsNullOrEmpty(Description)" },
                new BestPracticeRule { ID = "ALL", Name = "All measures", Scope = RuleScope.Measure, Expression = "true" },
                new BestPracticeRule { ID = "OFF", Name = "Disabled", Scope = RuleScope.Measure, Expression = "true", Enabled = false },
            };
            BpaModelIgnoreRules.Add(model, "NO_DESC");
            // NO_DESC is ignored across the whole model. The annotation on Count ignores the
            // lowercase id all, and that still keeps the ALL rule off Count below, so ids in the
            // annotation match without regard to case.
            model.Tables["Orders"].Measures["Count"].SetAnnotation("BestPracticeAnalyzer_IgnoreRules", "{\"RuleIDs\":[\"all\"]}", false);

            var result = BpaHeadlessAnalyzer.Run(model, rules);

            // The broken expression is reported as an error instead of being thrown, and the other
            // rules still run.
            Assert.Equal("BROKEN", Assert.Single(result.Errors).RuleId);
            Assert.DoesNotContain(result.Results, r => r.RuleId == "NO_DESC");
            Assert.Equal(new[] { "Empty", "Total " }, result.Results.Where(r => r.RuleId == "ALL").Select(r => r.Object.Name).OrderBy(n => n).ToArray());
            // The disabled rule does not count as evaluated; the broken one does.
            Assert.Equal(3, result.RulesEvaluated);
            // Running the analyzer leaves the Enabled flag of the rule passed in unchanged.
            Assert.True(rules[3].Enabled == false);
        }

        [Fact]
        public void RuleFilesLoadInBothFormsAndMergeByIdWithTheFirstSourceWinning()
        {
            var dir = Path.Combine(Path.GetTempPath(), "bpa-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var user = Path.Combine(dir, "user.json");
            var machine = Path.Combine(dir, "machine.json");
            // The user file is a bare array with a scope made of comma-separated flags and a
            // numeric severity. The machine file wraps its rules in an object with a Rules
            // property and repeats R1 in lower case.
            File.WriteAllText(user, "[{\"ID\":\"R1\",\"Name\":\"User rule\",\"Scope\":\"Measure, CalculatedColumn\",\"Expression\":\"true\",\"Severity\":2}]");
            File.WriteAllText(machine, "{\"Rules\":[{\"ID\":\"r1\",\"Name\":\"Machine rule\",\"Scope\":\"Table\",\"Expression\":\"true\"},{\"ID\":\"R2\",\"Name\":\"Second\",\"Scope\":\"Model\",\"Expression\":\"false\"}]}");

            var userRules = BpaRuleJson.Load(user);
            Assert.Equal(RuleScope.Measure | RuleScope.CalculatedColumn, userRules[0].Scope);
            // The first source wins on a case-insensitive id match. R1 keeps its user name and the
            // machine file's r1 is dropped, while R2 is added after it.
            var merged = BpaRuleSet.Assemble(userRules, BpaRuleJson.Load(machine));

            Assert.Equal(new[] { "User rule", "Second" }, merged.Select(r => r.Name).ToArray());
            // JSON without a rules array is refused, and so is a path given as a URL.
            Assert.Throws<InvalidOperationException>(() => BpaRuleJson.Parse("{\"other\":1}"));
            Assert.Throws<InvalidOperationException>(() => BpaRuleJson.Load("http://example.invalid/rules.json"));
        }

        [Fact]
        public void TheAnalyzerPutsRulesStoredInTheModelBeforeTheBuiltInOnes()
        {
            var model = NewModel();
            // The annotation reuses a built-in rule id with a new name and an expression that
            // matches only the measure named Count.
            model.SetAnnotation(BestPracticeCollection.BPAAnnotation,
                "[{\"ID\":\"TE3_BUILT_IN_EXPRESSION_REQUIRED\",\"Name\":\"Own\",\"Scope\":\"Measure\",\"Expression\":\"Name == \\\"Count\\\"\",\"Severity\":3}]", false);
            var analyzer = new Analyzer { Model = model };

            // EffectiveRules yields the model's version first, so First finds it ahead of the
            // built-in rule with the same id.
            Assert.Equal("Own", analyzer.EffectiveRules.First(r => r.ID == "TE3_BUILT_IN_EXPRESSION_REQUIRED").Name);
            var own = analyzer.AnalyzeAll().Where(r => r.Rule.ID == "TE3_BUILT_IN_EXPRESSION_REQUIRED").ToList();
            Assert.Equal("Count", Assert.Single(own).Object.Name);
            // ObjectName is the quoted table name followed by the measure name in brackets.
            Assert.Equal("'Orders'[Count]", own[0].ObjectName);
        }

        [Fact]
        public void FixExpressionsAreRewrittenOntoTheObjectPath()
        {
            var model = NewModel();
            // Both the bare property on the left and it on the right are replaced by the full
            // model path of the measure, and a semicolon closes the statement.
            var fix = BestPracticeAnalyzerScriptHelper.ApplyFixExpression(model.Tables["Orders"].Measures["Empty"], "IsHidden = it.IsVisible");
            Assert.Equal("Model.Tables[\"Orders\"].Measures[\"Empty\"].IsHidden = Model.Tables[\"Orders\"].Measures[\"Empty\"].IsVisible;", fix);
        }
    }
}
