// Stands in for the Dax.Analyzer library: the analyzer a model handler keeps for its model. It
// analyzes each DAX expression of the TOM model, caches the results, answers which expressions
// reference an object, and rewrites references when objects are renamed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Util;
using Microsoft.AnalysisServices.Tabular;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace Dax.Analyzer
{
    public class SemanticAnalyzer : ISemanticAnalyzer
    {
        private readonly Dictionary<ReferencingObject, SemanticAnalysis> analyses = new Dictionary<ReferencingObject, SemanticAnalysis>();

        public SemanticAnalyzer(Model model, SemanticEngineFeatures engineFeatures = null)
        {
            Model = model;
            EngineFeatures = engineFeatures ?? new SemanticEngineFeatures();
        }

        public Model Model { get; }
        public SemanticEngineFeatures EngineFeatures { get; }
        public event EventHandler<SemanticAnalyzedEventArgs> Analyzed;

        public IEnumerable<DocumentMessage> ModelErrorMessages => Enumerable.Empty<DocumentMessage>();
        public IReadOnlyDictionary<ReferencingObject, SemanticAnalysis> SemanticAnalyses => analyses;

        /// <summary>Every DAX expression of the model, as referencing objects.</summary>
        public IEnumerable<ReferencingObject> Expressions()
        {
            foreach (var t in Model.Tables)
            {
                foreach (var m in t.Measures)
                {
                    yield return new ReferencingObject(m, DaxProperty.Expression);
                    if (m.DetailRowsDefinition != null) yield return new ReferencingObject(m, DaxProperty.DetailRowsExpression);
                    if (m.FormatStringDefinition != null) yield return new ReferencingObject(m, DaxProperty.FormatStringExpression);
                    if (m.KPI?.StatusExpression != null) yield return new ReferencingObject(m, DaxProperty.KPIStatusExpression);
                    if (m.KPI?.TargetExpression != null) yield return new ReferencingObject(m, DaxProperty.KPITargetExpression);
                    if (m.KPI?.TrendExpression != null) yield return new ReferencingObject(m, DaxProperty.KPITrendExpression);
                }
                foreach (var c in t.Columns.OfType<TOM.CalculatedColumn>()) yield return new ReferencingObject(c);
                if (DaxPropertyAccess.CalculatedSource(t) != null) yield return new ReferencingObject(t, DaxProperty.TableExpression);
                if (t.DefaultDetailRowsDefinition != null) yield return new ReferencingObject(t, DaxProperty.DefaultDetailRowsExpression);
                if (t.CalculationGroup != null)
                    foreach (var ci in t.CalculationGroup.CalculationItems)
                    {
                        yield return new ReferencingObject(ci, DaxProperty.CalculationItemExpression);
                        if (ci.FormatStringDefinition != null) yield return new ReferencingObject(ci, DaxProperty.CalculationItemFormatStringExpression);
                    }
            }
            foreach (var f in Model.Functions) yield return new ReferencingObject(f);
            foreach (var r in Model.Roles) foreach (var tp in r.TablePermissions) if (!string.IsNullOrEmpty(tp.FilterExpression)) yield return new ReferencingObject(tp);
        }

        public void AnalyzeAll()
        {
            analyses.Clear();
            foreach (var ro in Expressions()) Analyze(ro, false);
        }

        /// <summary>Analyzes one expression and caches the result.</summary>
        public SemanticAnalysis Analyze(ReferencingObject ro, bool triggerEvents = true)
        {
            var dax = ro.Dax ?? "";
            var table = ro.Owner switch
            {
                Measure m => m.Table,
                TOM.CalculatedColumn c => c.Table,
                TablePermission tp => tp.Table,
                _ => null,
            };
            var type = ro.DaxProperty switch
            {
                DaxProperty.FunctionBody => ExpressionType.DaxUdf,
                DaxProperty.ColumnExpression => ExpressionType.DaxCalculatedColumn,
                _ => ExpressionType.DaxExpression,
            };
            var sa = AstHelper.Parse(Model, dax, type, null, table, null, false, Internal.DaxLocale.English, EngineFeatures, ro,
                ro.DaxProperty is DaxProperty.ColumnExpression or DaxProperty.FilterExpression);
            analyses[ro] = sa;
            if (triggerEvents) Analyzed?.Invoke(this, new SemanticAnalyzedEventArgs(ro, sa));
            return sa;
        }

        public SemanticAnalysis Analyze(Measure measure, bool triggerEvents = true) => Analyze(new ReferencingObject(measure, DaxProperty.Expression), triggerEvents);
        public SemanticAnalysis Analyze(TOM.CalculatedColumn column, bool triggerEvents = true) => Analyze(new ReferencingObject(column), triggerEvents);
        public SemanticAnalysis Analyze(CalculatedPartitionSource source, bool triggerEvents = true) =>
            source == null ? null : Analyze(new ReferencingObject((MetadataObject)(source.Parent as Partition)?.Table ?? source, DaxProperty.TableExpression), triggerEvents);
        public SemanticAnalysis Analyze(TablePermission tablePermission, bool triggerEvents = true) => Analyze(new ReferencingObject(tablePermission), triggerEvents);
        public SemanticAnalysis Analyze(TOM.Function function, bool triggerEvents = true) => Analyze(new ReferencingObject(function), triggerEvents);
        public SemanticAnalysis Analyze(KPI kpi, KpiProperty property, bool triggerEvents = true) => Analyze(new ReferencingObject(kpi.Measure, property switch
        {
            KpiProperty.KpiTargetExpression => DaxProperty.KPITargetExpression,
            KpiProperty.KpiTrendExpression => DaxProperty.KPITrendExpression,
            _ => DaxProperty.KPIStatusExpression,
        }), triggerEvents);
        public SemanticAnalysis Analyze(CalculationItem item, CalcItemExpression property, bool triggerEvents = true) =>
            Analyze(new ReferencingObject(item, property == CalcItemExpression.FormatStringExpression ? DaxProperty.CalculationItemFormatStringExpression : DaxProperty.CalculationItemExpression), triggerEvents);
        public SemanticAnalysis Analyze(Partition partition, PartitionExpression property, bool triggerEvents = true, bool reanalyzeDependants = true)
        {
            var sa = Analyze(new ReferencingObject(partition, property == PartitionExpression.DataCoverageDefinition ? DaxProperty.DataCoverageDefinitionExpression : DaxProperty.TableExpression), triggerEvents);
            if (reanalyzeDependants && partition.Table != null) ReanalyzeReferencing(partition.Table);
            return sa;
        }
        public SemanticAnalysis AnalyzeDetailRows(Measure measure, bool triggerEvents = true) => Analyze(new ReferencingObject(measure, DaxProperty.DetailRowsExpression), triggerEvents);
        public SemanticAnalysis AnalyzeDetailRows(Table table, bool triggerEvents = true) => Analyze(new ReferencingObject(table, DaxProperty.DefaultDetailRowsExpression), triggerEvents);
        public SemanticAnalysis AnalyzeFormatStringExpression(Measure measure, bool triggerEvents = true) => Analyze(new ReferencingObject(measure, DaxProperty.FormatStringExpression), triggerEvents);
        public SemanticAnalysis AnalyzeQuery(string query) => AstHelper.Parse(Model, query, ExpressionType.DaxQuery, null, null, null, false, Internal.DaxLocale.English, EngineFeatures);

        public SemanticAnalysis GetSemanticAnalysis(ReferencingObject referencingObject) =>
            referencingObject == null ? null : analyses.TryGetValue(referencingObject, out var sa) ? sa : Analyze(referencingObject, false);

        public void ClearAnalysis(ReferencingObject referencingObject) => analyses.Remove(referencingObject);

        public IReadOnlyDictionary<ReferencingObject, IReadOnlyList<DaxLink>> GetReferences(MetadataObject obj)
        {
            var result = new Dictionary<ReferencingObject, IReadOnlyList<DaxLink>>();
            foreach (var ro in Expressions())
            {
                var sa = GetSemanticAnalysis(ro);
                if (sa != null && sa.References.TryGetValue(obj, out var links)) result[ro] = links;
            }
            return result;
        }

        private void ReanalyzeReferencing(MetadataObject obj)
        {
            foreach (var ro in GetReferences(obj).Keys.ToList()) Analyze(ro, true);
        }

        /// <summary>Replaces each reference to the object in the expressions that name it, through the applier.</summary>
        private void Rewrite(MetadataObject obj, Func<DaxLink, string> newText, Action<ReferencingObject, string> applier)
        {
            foreach (var kv in GetReferences(obj))
            {
                var dax = kv.Key.Dax;
                var sb = new StringBuilder(dax);
                foreach (var link in kv.Value.OrderByDescending(l => l.StartIndex))
                    sb.Remove(link.StartIndex, link.StopIndex - link.StartIndex + 1).Insert(link.StartIndex, newText(link));
                applier?.Invoke(kv.Key, sb.ToString());
            }
        }

        private static string Bracket(string name) => "[" + name.Replace("]", "]]") + "]";
        private static string Table(string name, bool quote) => quote || !DaxMetadata.IsValidUnquotedTableName(name) ? "'" + name.Replace("'", "''") + "'" : name;

        public void Fixup(Measure measure, string newName, bool alwaysAddQuotes, bool alwaysRemoveMeasureQualifier, Action<ReferencingObject, string> applier) =>
            Rewrite(measure, l => l.FullyQualified && !alwaysRemoveMeasureQualifier ? Table(measure.Table.Name, alwaysAddQuotes) + Bracket(newName) : Bracket(newName), applier);

        public void Fixup(Table table, string newName, bool alwaysAddQuotes, bool alwaysAddColumnQualifier, Action<ReferencingObject, string> applier)
        {
            var objects = new List<MetadataObject> { table };
            objects.AddRange(table.Columns);
            foreach (var kv in objects.SelectMany(o => GetReferences(o).Select(r => (o, r))).GroupBy(x => x.r.Key))
            {
                var sb = new StringBuilder(kv.Key.Dax);
                foreach (var (o, r) in kv.SelectMany(x => x.r.Value.Select(l => (x.o, l))).OrderByDescending(x => x.l.StartIndex))
                {
                    string text = o is Column c
                        ? (r.FullyQualified || alwaysAddColumnQualifier ? Table(newName, alwaysAddQuotes) : "") + Bracket(c.Name)
                        : Table(newName, alwaysAddQuotes);
                    sb.Remove(r.StartIndex, r.StopIndex - r.StartIndex + 1).Insert(r.StartIndex, text);
                }
                applier?.Invoke(kv.Key, sb.ToString());
            }
        }

        public void Fixup(Calendar calendar, string newName, bool alwaysAddQuotes, Action<ReferencingObject, string> applier) =>
            Rewrite(calendar, l => alwaysAddQuotes ? "'" + newName.Replace("'", "''") + "'" : newName, applier);

        public void Fixup(TOM.Function function, string newName, Action<ReferencingObject, string> applier) =>
            Rewrite(function, l => newName + l.Text.Substring(Math.Min(l.Text.Length, Math.Max(0, l.Text.IndexOf('(')))), applier);

        public void UpdateColumn(Column column, string newName, DataType dataType, bool isRename = false, bool alwaysAddQuotes = false, bool alwaysAddColumnQualifier = false, Action<ReferencingObject, string> applier = null)
        {
            if (isRename)
                Rewrite(column, l => (l.FullyQualified || alwaysAddColumnQualifier ? Table(column.Table.Name, alwaysAddQuotes) : "") + Bracket(newName), applier);
            else ReanalyzeReferencing(column);
        }

        public void UpdateTable(Table table)
        {
            ReanalyzeReferencing(table);
            foreach (var c in table.Columns) ReanalyzeReferencing(c);
        }

        public void UpdateCalendar(Calendar calendar) => ReanalyzeReferencing(calendar);
        public void RenameTable(Table table, string newName) => UpdateTable(table);
        public void RenameUdf(TOM.Function function) => ReanalyzeAffectedChainByName(function.Name);

        /// <summary>Analyzes again every expression whose text names the object (a new measure or function that was unknown before).</summary>
        public void ReanalyzeAffectedChainByName(string name)
        {
            foreach (var ro in Expressions().ToList())
                if ((ro.Dax ?? "").IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0) Analyze(ro, true);
        }

        public void DeleteMeasure(Measure measure)
        {
            foreach (var key in analyses.Keys.Where(k => k.Owner == measure).ToList()) analyses.Remove(key);
            ReanalyzeAffectedChainByName(measure.Name);
        }

        public void DeleteFunction(TOM.Function function)
        {
            foreach (var key in analyses.Keys.Where(k => k.Owner == function).ToList()) analyses.Remove(key);
            ReanalyzeAffectedChainByName(function.Name);
        }

        public bool IsCalendar(string calendarName) => Model.Tables.Any(t => t.Calendars.Any(c => c.Name.Equals(calendarName, StringComparison.OrdinalIgnoreCase)));
        public bool AllowCalendarRefs => EngineFeatures.AllowCalendarRefs;
        public IEnumerable<FunctionMetadata> GetAllUDFs() => Model.Functions.Select(UdfHelper.GetMetadata);
        public FunctionMetadata GetUdfMetadata(string udfName) => Model.Functions.Where(f => f.Name.Equals(udfName, StringComparison.OrdinalIgnoreCase)).Select(UdfHelper.GetMetadata).FirstOrDefault();
    }
}
