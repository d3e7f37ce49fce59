/*
 * Builds DAX definition text for measures, calculated columns, calculation groups and calculated
 * tables by concatenating strings. Each public Script overload writes a keyword line with the
 * object's reference and expression, then adds one indented "Name = value" line for each property
 * that has a value. Expressions go through ScriptExpression, which keeps single-line text inline
 * and moves multi-line text to a new line with every line indented. Indentation comes from the
 * formatting options through GetIndent, and text values go through Quote. The measure overload can
 * also put referenced measures first, recording them in a per-instance ignore set so later calls
 * on the same instance skip them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AnalysisServices.Tabular;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using SydeLor.Configuration;

namespace SydeLor
{
    /// <summary>
    /// Generates DAX script text for various model objects; copy/pasteable into a script file.
    /// </summary>
    public class DaxScripter
    {
        /// <summary>
        /// A simple non-thread-safe set of measures that are skipped when scripting, such as measures
        /// that have already been scripted as dependencies.
        /// </summary>
        private HashSet<Measure> ignoreMeasures = new HashSet<Measure>();
        /// <summary>
        /// Read by GetIndent on every call and passed to FormattingUtil.GetRef when building object
        /// references.
        /// </summary>
        private readonly IDaxFormattingOptions options;

        /// <summary>
        /// Builds a new scripter for each call. Its ignore set is a new HashSet copied from the
        /// given measures, or empty when ignore is null, so measures added while scripting
        /// dependencies never reach the caller's collection.
        /// </summary>
        public static string Script(Measure measure, IDaxFormattingOptions options, bool includeProperties,
                                    bool includeCommentHeader = false, bool includeDependencies = false,
                                    IEnumerable<Measure> ignore = null)
        {
            return new DaxScripter(options)
            {
                ignoreMeasures = ignore == null ? new HashSet<Measure>() : new HashSet<Measure>(ignore)
            }.Script(measure, includeProperties, includeCommentHeader, includeDependencies);
        }

        public DaxScripter(IDaxFormattingOptions options)
        {
            this.options = options;
        }

        /// <summary>
        /// Writes the measure's text only when the measure is not in the ignore set, and writes its
        /// properties only when includeProperties is set. With includeDependencies, each distinct
        /// measure referenced by the expression is scripted first by a recursive call on this
        /// instance and then added to the ignore set, so a measure reached twice is written once.
        /// Example: A references B and C, and B references C. If B is visited first, B's call
        /// writes C then B. The later call for C finds it ignored and adds nothing, so the result
        /// is C, B, A.
        /// </summary>
        public string Script(Measure measure, bool includeProperties = false, bool includeCommentHeader = false, bool includeDependencies = false)
        {
            var result = "";
            // Only this measure's own text depends on the ignore check; the dependency block below
            // runs even when the measure was ignored.
            if (!ignoreMeasures.Contains(measure))
            {
                if (includeCommentHeader)
                {
                    // The framed header ends with a newline, so MEASURE starts on its own line.
                    result += FramedComment("Measure: [" + measure.Name + "]");
                }

                // The expression is scripted at level 1, so a multi-line body sits one step in
                // from MEASURE.
                result += "MEASURE " + FormattingUtil.GetRef(measure, true, options) + " = " + ScriptExpression(measure.Expression, 1);

                if (includeProperties)
                {
                    if (!string.IsNullOrEmpty(measure.Description))
                    {
                        result += "\n" + GetIndent(1) + "Description = " + Quote(measure.Description);
                    }
                    if (!string.IsNullOrEmpty(measure.DisplayFolder))
                    {
                        result += "\n" + GetIndent(1) + "DisplayFolder = " + Quote(measure.DisplayFolder);
                    }
                    if (!string.IsNullOrEmpty(measure.FormatString))
                    {
                        result += "\n" + GetIndent(1) + "FormatString = " + Quote(measure.FormatString);
                    }

                    // A measure without a DetailRowsDefinition gives null here, which
                    // IsNullOrEmpty treats as empty, so no DetailRows line is written.
                    if (!string.IsNullOrEmpty(measure.DetailRowsDefinition?.Expression))
                    {
                        // Level 2 places the lines of the expression one step deeper than the
                        // level-1 property name.
                        result += "\n" + GetIndent(1) + "DetailRows = " + ScriptExpression(measure.DetailRowsDefinition?.Expression, 2);
                    }
                    // Only hidden measures get a Visible line; visible measures produce none.
                    if (measure.IsHidden)
                    {
                        result += "\n" + GetIndent(1) + "Visible = FALSE";
                    }

                    // KPI properties sit at level 2 and their expressions at level 3, one step
                    // deeper than the measure's own properties; each of the nine is written only
                    // when it has a value.
                    if (measure.KPI != null)
                    {
                        KPI kpi = measure.KPI;

                        if (!string.IsNullOrEmpty(kpi.StatusExpression))
                        {
                            result += "\n" + GetIndent(2) + "KpiStatusExpression = " + ScriptExpression(kpi.StatusExpression, 3);
                        }
                        if (!string.IsNullOrEmpty(kpi.StatusGraphic))
                        {
                            result += "\n" + GetIndent(2) + "KpiStatusGraphic = " + Quote(kpi.StatusGraphic);
                        }
                        if (!string.IsNullOrEmpty(kpi.StatusDescription))
                        {
                            result += "\n" + GetIndent(2) + "KpiStatusDescription = " + Quote(kpi.StatusDescription);
                        }

                        if (!string.IsNullOrEmpty(kpi.TrendExpression))
                        {
                            result += "\n" + GetIndent(2) + "KpiTrendExpression = " + ScriptExpression(kpi.TrendExpression, 3);
                        }
                        if (!string.IsNullOrEmpty(kpi.TrendGraphic))
                        {
                            result += "\n" + GetIndent(2) + "KpiTrendGraphic = " + Quote(kpi.TrendGraphic);
                        }
                        if (!string.IsNullOrEmpty(kpi.TrendDescription))
                        {
                            result += "\n" + GetIndent(2) + "KpiTrendDescription = " + Quote(kpi.TrendDescription);
                        }

                        if (!string.IsNullOrEmpty(kpi.TargetExpression))
                        {
                            result += "\n" + GetIndent(2) + "KpiTargetExpression = " + ScriptExpression(kpi.TargetExpression, 3);
                        }
                        if (!string.IsNullOrEmpty(kpi.TargetFormatString))
                        {
                            result += "\n" + GetIndent(2) + "KpiTargetFormatString = " + Quote(kpi.TargetFormatString);
                        }
                        if (!string.IsNullOrEmpty(kpi.TargetDescription))
                        {
                            result += "\n" + GetIndent(2) + "KpiTargetDescription = " + Quote(kpi.TargetDescription);
                        }
                    }
                }
            }

            if (includeDependencies)
            {
                // The expression is parsed against the measure's model and table. Only references
                // that are Measure objects count as dependencies, and Distinct drops repeats
                // within this one expression.
                var analysis = AstHelper.BuildMeasure(measure.Model, measure.Table, measure.Expression);
                var dependentsText = "";
                foreach (var depMeasure in analysis.References.Keys.OfType<Measure>().Distinct())
                {
                    // Puts a blank line between consecutive dependency blocks.
                    if (dependentsText.Length > 0)
                    {
                        dependentsText += "\n\n";
                    }
                    // The recursive call uses the same flags, so dependencies of dependencies are
                    // scripted too, each ahead of the measure that uses it; Trim removes the
                    // whitespace around each block.
                    dependentsText += Script(depMeasure, includeProperties, includeCommentHeader, includeDependencies).Trim();
                    // Added after scripting, so a later reference from another measure on this
                    // instance produces no second copy.
                    ignoreMeasures.Add(depMeasure);
                }
                if(dependentsText.Length > 0)
                {
                    // Dependencies come first, followed by a blank line and then the measure's own
                    // trimmed text.
                    result = dependentsText.Trim() + "\n\n" + result.Trim();
                }
            }

            return result;
        }

        /// <summary>
        /// Unlike the measure overload, this always writes the properties; the cast to Column gives
        /// access to the shared column properties.
        /// </summary>
        public string Script(CalculatedColumn calcColumn, bool includeCommentHeader = false)
        {
            var col = calcColumn as Column;
            var result = (includeCommentHeader ? FramedComment("Calculated Column: '" + calcColumn.Table.Name + "'[" + calcColumn.Name + "]") : "")
                         + "COLUMN " + FormattingUtil.GetRef(col, options) + " = " + ScriptExpression(calcColumn.Expression, 1);

            if (!string.IsNullOrEmpty(col.Description))
            {
                result += "\n" + GetIndent(1) + "Description = " + Quote(col.Description);
            }
            if (!string.IsNullOrEmpty(col.DisplayFolder))
            {
                result += "\n" + GetIndent(1) + "DisplayFolder = " + Quote(col.DisplayFolder);
            }
            if (!string.IsNullOrEmpty(col.FormatString))
            {
                result += "\n" + GetIndent(1) + "FormatString = " + Quote(col.FormatString);
            }

            // DataType is written only when it was set explicitly and maps to a keyword; checking
            // IsValidAsKeyword first keeps ToKeyword from throwing for Automatic, Binary, Unknown
            // or Variant.
            if (!col.IsDataTypeInferred && col.DataType.IsValidAsKeyword())
            {
                result += "\n" + GetIndent(1) + "DataType = " + col.DataType.ToKeyword();
            }
            if (col.IsHidden)
            {
                result += "\n" + GetIndent(1) + "Visible = FALSE";
            }

            return result;
        }

        /// <summary>
        /// Draws a dash line above and below the text. Example: "Measure: [Sales]" has 16
        /// characters, so each dash line is 19 long, matching "-- " plus the text, and the block
        /// ends with a newline.
        /// </summary>
        private static string FramedComment(string comment)
        {
            return new string('-', comment.Length + 3) + "\n-- " + comment + "\n" + new string('-', comment.Length + 3) + "\n";
        }

        /// <summary>
        /// The reference after CALCULATIONGROUP is the first data column whose SourceColumn
        /// contains "Name" in any letter case; otherwise it is the table's first column of any
        /// kind.
        /// </summary>
        public string Script(CalculationGroup calculationGroup, bool includeCommentHeader = false)
        {
            var table = calculationGroup.Table;
            // These names correspond to the columns found in a Calculation Group table.
            Column nameCol = table.Columns.OfType<DataColumn>()
                .FirstOrDefault(c => c.SourceColumn.IndexOf("Name", StringComparison.OrdinalIgnoreCase) >= 0)
                    ?? table.Columns.FirstOrDefault();

            var result = (includeCommentHeader ? FramedComment("Calculation Group: '" + table.Name + "'") : "") 
                            + "CALCULATIONGROUP " + FormattingUtil.GetRef(nameCol, options);
            if (!string.IsNullOrEmpty(calculationGroup.Description))
            {
                result += "\n" + GetIndent(1) + "Description = " + Quote(calculationGroup.Description);
            }
            // A precedence of 0 writes no Precedence line.
            if (calculationGroup.Precedence != 0)
            {
                result += $"\n{GetIndent(1)}Precedence = {calculationGroup.Precedence}";
            }
            // Visibility is taken from the group's table, not from the group.
            if (table.IsHidden)
            {
                result += "\n" + GetIndent(1) + "Visible = FALSE";
            }

            // Each item starts after a blank line at level 1. Its properties sit at level 2 and
            // its format-string expression at level 3.
            foreach (var calcItem in calculationGroup.CalculationItems)
            {
                result += "\n\n" + GetIndent(1) + "CALCULATIONITEM " + Quote(calcItem.Name) + " = " + ScriptExpression(calcItem.Expression, 2);

                if (!string.IsNullOrEmpty(calcItem.Description))
                {
                    result += "\n" + GetIndent(2) + "Description = " + Quote(calcItem.Description);
                }
                if (!string.IsNullOrEmpty(calcItem.FormatStringDefinition?.Expression))
                {
                    result += "\n" + GetIndent(2) + "FormatString = " + ScriptExpression(calcItem.FormatStringDefinition.Expression, 3);
                }
                // Ordinal lines are written for every item as soon as any item has an ordinal
                // other than -1, so either all items have one or none do. Example: ordinals -1, 0
                // and 1 produce Ordinal = -1, Ordinal = 0 and Ordinal = 1.
                if (calculationGroup.CalculationItems.Any(i => i.Ordinal != -1))
                {
                    result += $"\n{GetIndent(2)}Ordinal = {calcItem.Ordinal}";
                }
            }

            return result;
        }

        /// <summary>
        /// The table is reached through the partition; its name, description, default detail rows
        /// and visibility are scripted, with the detail rows at level 2 as for measures.
        /// </summary>
        public string Script(CalculatedPartitionSource calcTablePartition, bool includeCommentHeader = false)
        {
            var table = calcTablePartition.Partition.Table;
            var result = (includeCommentHeader ? FramedComment("Calculated Table: '" + table.Name + "'") : "")
                         + "TABLE " + FormattingUtil.GetRef(table, options) + " = " + ScriptExpression(calcTablePartition.Expression, 1);

            if (!string.IsNullOrEmpty(table.Description))
            {
                result += "\n" + GetIndent(1) + "Description = " + Quote(table.Description);
            }
            if (!string.IsNullOrEmpty(table.DefaultDetailRowsDefinition?.Expression))
            {
                result += "\n" + GetIndent(1) + "DetailRows = " + ScriptExpression(table.DefaultDetailRowsDefinition.Expression, 2);
            }
            if (table.IsHidden)
            {
                result += "\n" + GetIndent(1) + "Visible = FALSE";
            }

            return result;
        }

        /// <summary>
        /// A trimmed single-line expression is returned as it is, so it follows " = " directly. A
        /// multi-line one starts on a new line with every line indented. Example: "SUM(x)\n+ 1" at
        /// level 1 with a width of 4 becomes "\n    SUM(x)\n    + 1". Only \n is matched, so in
        /// \r\n text each \r stays at the end of its line.
        /// </summary>
        private string ScriptExpression(string expression, int indentationLevel)
        {
            var expr = expression.Trim();
            if (!expr.Contains('\n'))
            {
                return expr;
            }
            var indent = GetIndent(indentationLevel);
            return "\n" + indent + expr.Replace("\n", "\n" + indent);

        }

        /// <summary>
        /// With tabs, each level is one tab and IndentWidth is not used; with spaces, each level is
        /// IndentWidth spaces, e.g. level 2 with width 4 gives 8 spaces.
        /// </summary>
        private string GetIndent(int indentationLevel)
        {
            var useTabs = options.UseTabs;
            var indentWidth = options.IndentWidth;
            return useTabs ? new string('\t', indentationLevel) : new string(' ', indentationLevel * indentWidth);
        }

        private static string Quote(string text)
        {
            // Doubles each embedded double quote and wraps the text in double quotes: He said "hi"
            // becomes "He said ""hi""".
            return '"' + text.Replace("\"", "\"\"") + '"';
        }
    }
}
