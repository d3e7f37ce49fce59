/*
 * Turns tabular model objects into DAX script text of the form
 * "MEASURE/FUNCTION/COLUMN/CALCULATIONGROUP/TABLE ref = expression". Each public Script overload
 * reads DaxScriptOptions (null means every flag is off) and calls a private overload that builds
 * the text. That overload optionally starts with a framed comment header and writes one property
 * per line as ", Name = value", indented using the formatting options. Measures and functions can
 * put their referenced measures or functions, recursively, ahead of their own definition. The
 * per-instance ignore sets record what has already been written, so repeated dependencies come out
 * empty. Every result has carriage returns stripped, so each line ends with a bare newline.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SydeLor.Configuration;
using SydeLor.Properties;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Microsoft.AnalysisServices.Tabular;
using Microsoft.AnalysisServices.Tabular.Extensions;
using Column = Microsoft.AnalysisServices.Tabular.Column;

namespace SydeLor
{
    /// <summary>
    /// Script partition source, measures and table calculations.
    /// </summary>
    [Localizable(false)]
    public class DaxScripter
    {
        /// <summary>
        /// Formatting options passed to FormattingUtil for every object reference and every indent
        /// string this scripter writes.
        /// </summary>
        private readonly IDaxFormattingOptions options;

        /// <summary>
        /// Measures and functions whose own definition is left out. The static overloads seed these
        /// sets, and dependency scripting adds to them. They live as long as the instance, so they
        /// also affect later Script calls on the same scripter.
        /// </summary>
        private HashSet<Measure> ignoreMeasures = new HashSet<Measure>();
        private HashSet<Function> ignoreFunctions = new HashSet<Function>();

        /// <summary>
        /// Header templates for FramedComment. IsFramedCommentTextLine matches only the text before
        /// the first brace, for example "Measure: [" for this one.
        /// </summary>
        public const string MeasureFrame = "Measure: [{0}]";
        public const string CalcColumnFrame = "Calculated Column: '{0}'[{1}]";
        public const string CalcTableFrame = "Calculated Table: '{0}'";
        public const string CalcGroupFrame = "Calculation Group: '{0}'";
        public const string FunctionFrame = "Function: {0}";

        /// <summary>
        /// Uses a new scripter whose ignore set is a copy of the given measures, or empty when
        /// ignore is null. Dependencies added while scripting never reach the caller's collection.
        /// </summary>
        public static string Script(Measure measure, IDaxFormattingOptions formattingOptions, DaxScriptOptions scriptOptions = null, IEnumerable<Measure> ignore = null)
        {
            return new DaxScripter(formattingOptions)
            {
                ignoreMeasures = ignore == null ? new HashSet<Measure>() : new HashSet<Measure>(ignore)
            }.Script(measure, scriptOptions);
        }

        /// <summary>
        /// Function counterpart of the measure overload above. It copies the ignore list into a
        /// fresh set on a new scripter.
        /// </summary>
        public static string Script(Function function, IDaxFormattingOptions formattingOptions, DaxScriptOptions scriptOptions = null, IEnumerable<Function> ignore = null)
        {
            return new DaxScripter(formattingOptions)
            {
                ignoreFunctions = ignore == null ? new HashSet<Function>() : new HashSet<Function>(ignore)
            }.Script(function, scriptOptions);
        }

        public DaxScripter(IDaxFormattingOptions options)
        {
            this.options = options;
        }

        /// <summary>
        /// A null scriptOptions turns off properties, the header and dependencies.
        /// </summary>
        public string Script(Measure measure, DaxScriptOptions scriptOptions = null)
        {
            return Script(measure, scriptOptions?.IncludeProperties ?? false, scriptOptions?.IncludeCommentHeader ?? false, scriptOptions?.IncludeDependencies ?? false);
        }

        /// <summary>
        /// Builds the measure text in this order: the optional header, then "MEASURE ref =
        /// expression", then the optional property lines. Dependencies, when requested, are placed
        /// in front of all of that. For a single-line expression "SUM(x)", the body reads "MEASURE
        /// &lt;ref&gt; = SUM(x)" on one line.
        /// </summary>
        private string Script(Measure measure, bool includeProperties = false, bool includeCommentHeader = false, bool includeDependencies = false)
        {
            var result = ""; 

            // An ignored measure contributes no text of its own, but the dependency block below
            // still runs for it when requested.
            if (!ignoreMeasures.Contains(measure))
            {
                // The header already ends in a newline, so MEASURE starts on its own line.
                // ScriptExpression keeps a single-line expression after "= " and moves a
                // multi-line one to the next lines at indent level 1.
                result = $"{(includeCommentHeader ? FramedComment(MeasureFrame, measure.Name) : "")}MEASURE {FormattingUtil.GetRef(measure, true, options)} = {ScriptExpression(measure.Expression, 1)}";

                if (includeProperties)
                {
                    if (!string.IsNullOrEmpty(measure.Description))
                    {
                        result += "\n" + GetIndent(1) + ", Description = " + Quote(measure.Description);
                    }

                    if (!string.IsNullOrEmpty(measure.DisplayFolder))
                    {
                        result += "\n" + GetIndent(1) + ", DisplayFolder = " + Quote(measure.DisplayFolder);
                    }

                    // A dynamic format expression wins; the static format string is written only
                    // when no dynamic expression is set.
                    if (!string.IsNullOrEmpty(measure.FormatStringDefinition?.Expression))
                    {
                        result += "\n" + GetIndent(1) + ", FormatString = " + ScriptExpression(measure.FormatStringDefinition?.Expression, 2);
                    }
                    else if (!string.IsNullOrEmpty(measure.FormatString))
                    {
                        result += "\n" + GetIndent(1) + ", FormatString = " + Quote(measure.FormatString);
                    }

                    if (!string.IsNullOrEmpty(measure.DetailRowsDefinition?.Expression))
                    {
                        result += "\n" + GetIndent(1) + ", DetailRows = " + ScriptExpression(measure.DetailRowsDefinition?.Expression, 2);
                    }

                    if (measure.IsHidden)
                    {
                        result += "\n" + GetIndent(1) + ", Visible = FALSE";
                    }

                    // KPI properties sit one indent level deeper than the measure's own
                    // properties, and their multi-line expressions sit at level 3.
                    if (measure.KPI != null)
                    {
                        var kpi = measure.KPI;

                        if (!string.IsNullOrEmpty(kpi.StatusExpression))
                        {
                            result += "\n" + GetIndent(2) + ", KpiStatusExpression = " + ScriptExpression(kpi.StatusExpression, 3);
                        }

                        if (!string.IsNullOrEmpty(kpi.StatusGraphic))
                        {
                            result += "\n" + GetIndent(2) + ", KpiStatusGraphic = " + Quote(kpi.StatusGraphic);
                        }

                        if (!string.IsNullOrEmpty(kpi.StatusDescription))
                        {
                            result += "\n" + GetIndent(2) + ", KpiStatusDescription = " + Quote(kpi.StatusDescription);
                        }

                        if (!string.IsNullOrEmpty(kpi.TrendExpression))
                        {
                            result += "\n" + GetIndent(2) + ", KpiTrendExpression = " + ScriptExpression(kpi.TrendExpression, 3);
                        }

                        if (!string.IsNullOrEmpty(kpi.TrendGraphic))
                        {
                            result += "\n" + GetIndent(2) + ", KpiTrendGraphic = " + Quote(kpi.TrendGraphic);
                        }

                        if (!string.IsNullOrEmpty(kpi.TrendDescription))
                        {
                            result += "\n" + GetIndent(2) + ", KpiTrendDescription = " + Quote(kpi.TrendDescription);
                        }

                        if (!string.IsNullOrEmpty(kpi.TargetExpression))
                        {
                            result += "\n" + GetIndent(2) + ", KpiTargetExpression = " + ScriptExpression(kpi.TargetExpression, 3);
                        }

                        if (!string.IsNullOrEmpty(kpi.TargetFormatString))
                        {
                            result += "\n" + GetIndent(2) + ", KpiTargetFormatString = " + Quote(kpi.TargetFormatString);
                        }

                        if (!string.IsNullOrEmpty(kpi.TargetDescription))
                        {
                            result += "\n" + GetIndent(2) + ", KpiTargetDescription = " + Quote(kpi.TargetDescription);
                        }
                    }
                }
            }

            if (includeDependencies)
            {
                // Parses the measure's expression against its model and table to find what it
                // references. Only the Measure keys are kept, each once.
                var analysis = AstHelper.BuildMeasure(measure.Model, measure.Table, measure.Expression);
                var dependencies = "";
                foreach (var dependency in analysis.References.Keys.OfType<Measure>().Distinct())
                {
                    if (dependencies.Length > 0)
                        dependencies += "\n\n";

                    // Recursion passes the same flags down, so each dependency's own dependencies
                    // are written ahead of it. Trim drops surrounding blank lines before the
                    // pieces are joined with "\n\n".
                    dependencies += Script(dependency, includeProperties, includeCommentHeader, includeDependencies).Trim();
                    // The dependency is added only after it is scripted, so any later reference to
                    // it within this scripter yields an empty definition.
                    ignoreMeasures.Add(dependency);
                }

                // Dependencies go first, separated from this measure by one blank line. With no
                // dependencies, the result is left as it was, untrimmed.
                if (dependencies.Length > 0)
                    result = dependencies.Trim() + "\n\n" + result.Trim();
            }

            // ScriptExpression keeps any "\r" from "\r\n" line endings in the source expression,
            // and this removes them.
            return result.Replace("\r", "");
        }

        public string Script(Function function, DaxScriptOptions scriptOptions)
        {
            return Script(function, scriptOptions?.IncludeProperties ?? false, scriptOptions?.IncludeCommentHeader ?? false, scriptOptions?.IncludeDependencies ?? false);
        }

        /// <summary>
        /// Same shape as the measure overload, but the name is written as function.Name without
        /// GetRef, and only Description and Visible are written as properties.
        /// </summary>
        private string Script(Function function, bool includeProperties = false, bool includeCommentHeader = false, bool includeDependencies = false)
        {
            var result = "";

            if (!ignoreFunctions.Contains(function))
            {
                result = $"{(includeCommentHeader ? FramedComment(FunctionFrame, function.Name) : "")}FUNCTION {function.Name} = {ScriptExpression(function.Expression, 1)}";

                if (includeProperties)
                {
                    if (!string.IsNullOrEmpty(function.Description))
                    {
                        result += "\n" + GetIndent(1) + ", Description = " + Quote(function.Description);
                    }

                    if (function.IsHidden)
                    {
                        result += "\n" + GetIndent(1) + ", Visible = FALSE";
                    }
                }
            }

            if (includeDependencies)
            {
                // Functions are analysed against the model alone, with no table, and only Function
                // references are followed.
                var analysis = AstHelper.BuildUdf(function.Model, function.Expression);
                var dependencies = "";
                foreach (var dependency in analysis.References.Keys.OfType<Function>().Distinct())
                {
                    if (dependencies.Length > 0)
                        dependencies += "\n\n";

                    dependencies += Script(dependency, includeProperties, includeCommentHeader, includeDependencies).Trim();
                    ignoreFunctions.Add(dependency);
                }

                if (dependencies.Length > 0)
                    result = dependencies.Trim() + "\n\n" + result.Trim();
            }

            return result.Replace("\r", "");
        }

        public string Script(CalculatedColumn calcColumn, DaxScriptOptions scriptOptions)
        {
            return Script(calcColumn, scriptOptions?.IncludeProperties ?? false, scriptOptions?.IncludeCommentHeader ?? false);
        }

        /// <summary>
        /// Calculated columns get no dependency option. The header shows both the table name and
        /// the column name.
        /// </summary>
        private string Script(CalculatedColumn calcColumn, bool includeProperties = false, bool includeCommentHeader = false)
        {
            var result = $"{(includeCommentHeader ? FramedComment(CalcColumnFrame, calcColumn.Table.Name, calcColumn.Name) : "")}COLUMN {FormattingUtil.GetRef(calcColumn, options)} = {ScriptExpression(calcColumn.Expression, 1)}";

            if (includeProperties)
            {
                if (!string.IsNullOrEmpty(calcColumn.Description))
                {
                    result += "\n" + GetIndent(1) + ", Description = " + Quote(calcColumn.Description);
                }

                if (!string.IsNullOrEmpty(calcColumn.DisplayFolder))
                {
                    result += "\n" + GetIndent(1) + ", DisplayFolder = " + Quote(calcColumn.DisplayFolder);
                }

                if (!string.IsNullOrEmpty(calcColumn.FormatString))
                {
                    result += "\n" + GetIndent(1) + ", FormatString = " + Quote(calcColumn.FormatString);
                }

                // DataType is written only when it was set explicitly and has a keyword. Checking
                // IsValidAsKeyword first keeps ToKeyword from throwing.
                if (!calcColumn.IsDataTypeInferred && calcColumn.DataType.IsValidAsKeyword())
                {
                    result += "\n" + GetIndent(1) + ", DataType = " + calcColumn.DataType.ToKeyword();
                }

                if (calcColumn.IsHidden)
                {
                    result += "\n" + GetIndent(1) + ", Visible = FALSE";
                }
            }

            return result.Replace("\r", "");
        }

        /// <summary>
        /// Compares only the pattern's text before its first '{' and accepts it anywhere in the
        /// text. For CalcColumnFrame, a line containing "Calculated Column: '" matches.
        /// </summary>
        private static bool Match(string text, string pattern)
        {
            return text.IndexOf(pattern.Split('{')[0]) >= 0;
        }

        /// <summary>
        /// True when any of the five frame prefixes appears anywhere in the line. A line that
        /// merely contains "Function: " therefore also counts.
        /// </summary>
        public static bool IsFramedCommentTextLine(string line)
        {
            if (Match(line, MeasureFrame))
                return true;

            if (Match(line, CalcTableFrame))
                return true;

            if (Match(line, CalcColumnFrame))
                return true;

            if (Match(line, CalcGroupFrame))
                return true;

            if (Match(line, FunctionFrame))
                return true;

            return false;
        }

        /// <summary>
        /// Surrounds the formatted text with dash lines three characters longer than the text,
        /// which is the length of "-- " plus the text. For "Measure: [Sales]" (16 characters), it
        /// writes 19 dashes, "-- Measure: [Sales]", 19 dashes and a trailing newline.
        /// </summary>
        public static string FramedComment(string comment, params object[] args)
        {
            var text = string.Format(comment, args);
            return new string('-', text.Length + 3) + "\n-- " + text + "\n" + new string('-', text.Length + 3) +
                   "\n";
        }

        public string Script(CalculationGroup calculationGroup, DaxScriptOptions scriptOptions)
        {
            return Script(calculationGroup, scriptOptions?.IncludeProperties ?? false, scriptOptions?.IncludeCommentHeader ?? false);
        }

        /// <summary>
        /// Writes the group header, then each calculation item separated by a blank line. Items sit
        /// at indent level 1, and their properties at level 2.
        /// </summary>
        private string Script(CalculationGroup calculationGroup, bool includeProperties = false, bool includeCommentHeader = false)
        {
            var table = calculationGroup.Table;
            // The group is referenced by its name column: the first data column whose SourceColumn
            // contains "Name" in any case, otherwise the table's first column of any kind.
            var nameColumn = table.Columns.OfType<DataColumn>().FirstOrDefault(c => c.SourceColumn.IndexOf("Name", StringComparison.OrdinalIgnoreCase) >= 0) ?? table.Columns.FirstOrDefault();

            var result = (includeCommentHeader ? FramedComment(CalcGroupFrame, table.Name) : "") + "CALCULATIONGROUP " + FormattingUtil.GetRef((Column)nameColumn, options);

            if (includeProperties)
            {
                if (!string.IsNullOrEmpty(calculationGroup.Description))
                {
                    result += "\n" + GetIndent(1) + ", Description = " + Quote(calculationGroup.Description);
                }

                // A precedence of 0 is not written.
                if (calculationGroup.Precedence != 0)
                {
                    result += $"\n{GetIndent(1)}, Precedence = {calculationGroup.Precedence}";
                }

                if (table.IsHidden)
                {
                    result += "\n" + GetIndent(1) + ", Visible = FALSE";
                }
            }

            // Items come out in Ordinal order, and ties, such as several at -1, are broken by
            // name.
            var calcItems = calculationGroup.CalculationItems.OrderBy(ci => ci.Ordinal).ThenBy(ci => ci.Name);
            foreach (var calculationItem in calcItems)
            {
                result += $"\n\n{GetIndent(1)}CALCULATIONITEM {Quote(calculationItem.Name)} = {ScriptExpression(calculationItem.Expression, 2)}";

                if (includeProperties)
                {
                    if (!string.IsNullOrEmpty(calculationItem.Description))
                    {
                        result += "\n" + GetIndent(2) + ", Description = " + Quote(calculationItem.Description);
                    }

                    if (!string.IsNullOrEmpty(calculationItem.FormatStringDefinition?.Expression))
                    {
                        result += "\n" + GetIndent(2) + ", FormatString = " + ScriptExpression(calculationItem.FormatStringDefinition.Expression, 3);
                    }

                    // If any item has an ordinal other than -1, every item gets an Ordinal line.
                    // With ordinals -1, -1 and 0, all three items are written, two of them with
                    // "Ordinal = -1". When every ordinal is -1, no item gets one.
                    if (calculationGroup.CalculationItems.Any(i => i.Ordinal != -1))
                    {
                        result += $"\n{GetIndent(2)}, Ordinal = {calculationItem.Ordinal}";
                    }
                }
            }

            return result.Replace("\r", "");
        }

        public string Script(CalculatedPartitionSource calcTablePartition, DaxScriptOptions scriptOptions)
        {
            return Script(calcTablePartition, scriptOptions?.IncludeProperties ?? false, scriptOptions?.IncludeCommentHeader ?? false);
        }

        /// <summary>
        /// Description, DetailRows and Visible are read from the partition's table, not from the
        /// partition itself.
        /// </summary>
        private string Script(CalculatedPartitionSource calcTablePartition, bool includeProperties = false, bool includeCommentHeader = false)
        {
            // An empty or null expression is written as "{BLANK()}", so the TABLE statement always
            // has a right-hand side.
            var expression = string.IsNullOrEmpty(calcTablePartition.Expression) ? "{BLANK()}" : calcTablePartition.Expression;
            var table = calcTablePartition.Partition.Table;
            var result = $"{(includeCommentHeader ? FramedComment(CalcTableFrame, table.Name) : "")}TABLE {FormattingUtil.GetRef(table, options)} = {ScriptExpression(expression, 1)}";

            if (includeProperties)
            {
                if (!string.IsNullOrEmpty(table.Description))
                {
                    result += "\n" + GetIndent(1) + ", Description = " + Quote(table.Description);
                }

                if (!string.IsNullOrEmpty(table.DefaultDetailRowsDefinition?.Expression))
                {
                    result += "\n" + GetIndent(1) + ", DetailRows = " + ScriptExpression(table.DefaultDetailRowsDefinition.Expression, 2);
                }

                if (table.IsHidden)
                {
                    result += "\n" + GetIndent(1) + ", Visible = FALSE";
                }
            }

            return result.Replace("\r", "");
        }

        /// <summary>
        /// Returns an empty string for null or empty input. A trimmed single-line expression is
        /// returned as it is, to follow "= " on the same line. A multi-line expression starts on a
        /// new line, and every line gets the indent for this level. With indent I, "A(\n  x)"
        /// becomes "\nIA(\nI  x)".
        /// </summary>
        private string ScriptExpression(string expression, int indentationLevel)
        {
            if (string.IsNullOrEmpty(expression)) return string.Empty;
            expression = expression.Trim();
            if (!expression.Contains('\n')) return expression;

            var indent = GetIndent(indentationLevel);
            return "\n" + indent + expression.Replace("\n", "\n" + indent);
        }

        private string GetIndent(int indentationLevel)
        {
            return FormattingUtil.GetIndent(indentationLevel, options);
        }

        /// <summary>
        /// Wraps the text in double quotes and doubles any quotes inside it, so Say "Hi" becomes
        /// "Say ""Hi""".
        /// </summary>
        private static string Quote(string text)
        {
            return "\"" + text.Replace("\"", "\"\"") + "\"";
        }
    }
}
