/*
 * Compiles one dynamic LINQ filter string into a predicate for each tabular object type and tests
 * objects against whichever predicates compiled. It also maps character offsets in a text to lines
 * and 1-based columns for reporting search hits. DynamicLinqFinder parses everything in its
 * constructor, so SatisfiesLinq only dispatches on the object's kind. LineBreakIndex scans the
 * text once for '\n' positions, and its LineInfo results feed SearchTextResult, which cuts out the
 * line text. StringSearchOptions and SearchOptions hold immutable matching switches, with the
 * comparison and regex flag derived from constructor arguments.
 */
using System;
using System.Collections.Generic;
using WelriTia.TOMWrapper;

namespace WelriTia.UI.Services
{
    /// <summary>
    /// Provides dynamic linq-based finder functionality of tabluar objects.
    /// </summary>
    class DynamicLinqFinder
    {
        /// <summary>
        /// One predicate per object type, all built from the same LinqFilter; a field stays null
        /// when the filter fails against that type, and SatisfiesLinq then returns false for
        /// objects routed to it.
        /// </summary>
        private Func<Model, bool> LF_Model;
        private Func<Table, bool> LF_Table;
        private Func<Measure, bool> LF_Measure;
        private Func<Hierarchy, bool> LF_Hierarchy;
        private Func<Level, bool> LF_Level;
        private Func<SingleColumnRelationship, bool> LF_Relationship;
        private Func<Perspective, bool> LF_Perspective;
        private Func<Culture, bool> LF_Culture;
        private Func<Partition, bool> LF_Partition;
        private Func<ProviderDataSource, bool> LF_ProviderDataSource;
        private Func<StructuredDataSource, bool> LF_StructuredDataSource;
        private Func<DataColumn, bool> LF_DataColumn;
        private Func<CalculatedColumn, bool> LF_CalculatedColumn;
        private Func<CalculatedTableColumn, bool> LF_CalculatedTableColumn;
        private Func<CalculatedTable, bool> LF_CalculatedTable;
        private Func<CalculationGroupTable, bool> LF_CalculationGroupTable;
        private Func<CalculationItem, bool> LF_CalculationItem;
        private Func<KPI, bool> LF_KPI;
        private Func<Variation, bool> LF_Variation;
        private Func<NamedExpression, bool> LF_NamedExpression;
        private Func<ModelRole, bool> LF_ModelRole;

        /// <summary>
        /// True when at least one per-type predicate compiled, false only when every type rejected
        /// the filter.
        /// </summary>
        public bool Valid { get; }
        /// <summary>
        /// Holds the message of the last failure in PrepareDynamicLinqLambdas' call order, so it
        /// can be set even when Valid is true.
        /// </summary>
        public string Error { get; private set; }

        public string LinqFilter { get; }

        public DynamicLinqFinder(string linqFilter)
        {
            LinqFilter = linqFilter;
            Valid = PrepareDynamicLinqLambdas();
        }

        private bool PrepareDynamicLinqLambdas()
        {
            // The non-short-circuit | makes every predicate get attempted even after one succeeds;
            // with || the rest would stay null.
            return
                PrepareDynamicLinqLambda(ref LF_Model) |
                PrepareDynamicLinqLambda(ref LF_Table) |
                PrepareDynamicLinqLambda(ref LF_Measure) |
                PrepareDynamicLinqLambda(ref LF_Hierarchy) |
                PrepareDynamicLinqLambda(ref LF_Level) |
                PrepareDynamicLinqLambda(ref LF_Relationship) |
                PrepareDynamicLinqLambda(ref LF_Perspective) |
                PrepareDynamicLinqLambda(ref LF_Culture) |
                PrepareDynamicLinqLambda(ref LF_Partition) |
                PrepareDynamicLinqLambda(ref LF_ProviderDataSource) |
                PrepareDynamicLinqLambda(ref LF_DataColumn) |
                PrepareDynamicLinqLambda(ref LF_CalculatedColumn) |
                PrepareDynamicLinqLambda(ref LF_CalculatedTable) |
                PrepareDynamicLinqLambda(ref LF_CalculationGroupTable) |
                PrepareDynamicLinqLambda(ref LF_CalculatedTableColumn) |
                PrepareDynamicLinqLambda(ref LF_KPI) |
                PrepareDynamicLinqLambda(ref LF_StructuredDataSource) |
                PrepareDynamicLinqLambda(ref LF_Variation) |
                PrepareDynamicLinqLambda(ref LF_NamedExpression) |
                PrepareDynamicLinqLambda(ref LF_ModelRole) |
                PrepareDynamicLinqLambda(ref LF_CalculationItem);
        }

        private bool PrepareDynamicLinqLambda<T>(ref Func<T, bool> lf)
        {
            // Cleared first so a failed parse leaves the field null.
            lf = null;
            try
            {
                // The filter is parsed as a lambda whose parameter is of type T, so member names
                // resolve against T; a filter naming a property that only Measure has compiles for
                // Measure and throws for the types lacking it.
                lf = System.Linq.Dynamic.DynamicExpression.ParseLambda<T, bool>(LinqFilter).Compile();
                return true;
            }
            catch (Exception ex)
            {
                Error = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Routes by ObjectType, then by runtime type where a kind has subtypes; unknown kinds,
        /// unmatched subtypes and null predicates all give false.
        /// </summary>
        public bool SatisfiesLinq(ITabularNamedObject obj)
        {
            switch (obj.ObjectType)
            {
                case ObjectType.Model:
                    if (LF_Model != null) return LF_Model(obj as Model);
                    return false;
                case ObjectType.CalculationGroupTable:
                    if (obj is CalculationGroupTable)
                    {
                        if (LF_CalculationGroupTable != null) return LF_CalculationGroupTable(obj as CalculationGroupTable);
                    }
                    return false;
                case ObjectType.Table:
                    // CalculatedTable is tested before Table, so an object passing both uses only
                    // LF_CalculatedTable; if that is null the result is false, with no fallback to
                    // LF_Table.
                    if (obj is CalculatedTable)
                    {
                        if (LF_CalculatedTable != null) return LF_CalculatedTable(obj as CalculatedTable);
                    }
                    else if (obj is Table)
                    {
                        if (LF_Table != null) return LF_Table(obj as Table);
                    }
                    return false;
                case ObjectType.Measure:
                    if (LF_Measure != null) return LF_Measure(obj as Measure);
                    return false;
                case ObjectType.Hierarchy:
                    if (LF_Hierarchy != null) return LF_Hierarchy(obj as Hierarchy);
                    return false;
                case ObjectType.Level:
                    if (LF_Level != null) return LF_Level(obj as Level);
                    return false;
                case ObjectType.Relationship:
                    if (LF_Relationship != null) return LF_Relationship(obj as SingleColumnRelationship);
                    return false;
                case ObjectType.Perspective:
                    if (LF_Perspective != null) return LF_Perspective(obj as Perspective);
                    return false;
                case ObjectType.Culture:
                    if (LF_Culture != null) return LF_Culture(obj as Culture);
                    return false;
                case ObjectType.Partition:
                    if (LF_Partition != null) return LF_Partition(obj as Partition);
                    return false;
                case ObjectType.DataSource:
                    if (obj is ProviderDataSource)
                    {
                        if (LF_ProviderDataSource != null) return LF_ProviderDataSource(obj as ProviderDataSource);
                    }
                    else if (obj is StructuredDataSource)
                    {
                        if (LF_StructuredDataSource != null) return LF_StructuredDataSource(obj as StructuredDataSource);
                    }
                    return false;
                case ObjectType.Column:
                    // Only the first matching column predicate is tried; other column kinds give
                    // false.
                    if (obj is DataColumn)
                    {
                        if (LF_DataColumn != null) return LF_DataColumn(obj as DataColumn);
                    }
                    else if (obj is CalculatedColumn)
                    {
                        if (LF_CalculatedColumn != null) return LF_CalculatedColumn(obj as CalculatedColumn);
                    }
                    else if (obj is CalculatedTableColumn)
                    {
                        if (LF_CalculatedTableColumn != null) return LF_CalculatedTableColumn(obj as CalculatedTableColumn);
                    }
                    return false;
                case ObjectType.KPI:
                    if (LF_KPI != null) return LF_KPI(obj as KPI);
                    return false;
                case ObjectType.Variation:
                    if (LF_Variation != null) return LF_Variation(obj as Variation);
                    return false;
                case ObjectType.Expression:
                    if (LF_NamedExpression != null) return LF_NamedExpression(obj as NamedExpression);
                    return false;
                case ObjectType.Role:
                    if (LF_ModelRole != null) return LF_ModelRole(obj as ModelRole);
                    return false;
                case ObjectType.CalculationItem:
                    if (LF_CalculationItem != null) return LF_CalculationItem(obj as CalculationItem);
                    return false;
                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// Answers offset-to-line lookups: the constructor records each '\n' offset in ascending order
    /// and lookups binary-search that list, keeping only the text's length, not the text.
    /// </summary>
    internal class LineBreakIndex
    {
        private readonly int textLength;
        private List<int> breakMap = new List<int>();

        public LineBreakIndex(string text)
        {
            int lineBreakLocation = text.IndexOf('\n');
            while (lineBreakLocation > -1)
            {
                breakMap.Add(lineBreakLocation);
                lineBreakLocation = text.IndexOf('\n', lineBreakLocation + 1);
            }

            textLength = text.Length;
        }

        public LineInfo GetLineFromChar(int charIndex)
        {
            // Text with no '\n' is one line covering all of it.
            if (breakMap.Count == 0)
            {
                return new LineInfo(0, 0, textLength);
            }

            // An exact hit means charIndex is a '\n', counted in the line it ends; a miss yields
            // the complement of the insertion point, which is the number of breaks before
            // charIndex.
            int lineNumber = breakMap.BinarySearch(charIndex);
            if (lineNumber < 0)
            {
                lineNumber = ~lineNumber;
            }

            int firstCharInLine = lineNumber == 0 ? 0 : breakMap[lineNumber - 1] + 1;
            // The end is the closing '\n' itself, so in CRLF text the '\r' stays inside the span.
            int lastCharInLine = lineNumber == breakMap.Count ? textLength : breakMap[lineNumber];

            return new LineInfo(lineNumber, firstCharInLine, lastCharInLine);
        }
    }

    public struct LineInfo
    {
        public readonly int LineIndex;
        public readonly int LineFromChar;
        public readonly int LineToChar;

        public LineInfo(int lineIndex, int lineFromChar, int lineToChar)
        {
            LineIndex = lineIndex;
            LineFromChar = lineFromChar;
            LineToChar = lineToChar;
        }
    }

    /// <summary>
    /// One search hit: absolute offsets in the searched text plus 1-based line, column and that
    /// line's text.
    /// </summary>
    public class SearchTextResult
    {
        public int Line { get; set; }
        public int Column { get; set; }
        public string LineText { get; set; }
        public int FromChar { get; set; }
        public int ToChar { get; set; }

        public SearchTextResult(int fromChar, int toChar, int line, int column, string lineText)
        {
            FromChar = fromChar;
            ToChar = toChar;
            Line = line;
            Column = column;
            LineText = lineText;
        }

        public SearchTextResult(LineInfo lineInfo, string text, int resultFromChar, int resultToChar)
        {
            // The span excludes the closing '\n', so LineText has no trailing newline.
            LineText = text.Substring(lineInfo.LineFromChar, lineInfo.LineToChar - lineInfo.LineFromChar);
            // For a hit at offset 4 on line index 1 starting at 3, Line is 2 and Column is 2.
            Line = lineInfo.LineIndex + 1;
            Column = resultFromChar - lineInfo.LineFromChar + 1;
            FromChar = resultFromChar;
            ToChar = resultToChar;
        }
    }

    public class StringSearchOptions
    {
        public bool CaseSensitive { get; }
        public StringComparison Comparison { get; }
        public bool WholeWord { get; }
        public bool RegEx { get; }

        public StringSearchOptions(bool caseSensitive = false, bool wholeWord = false, bool regEx = false)
        {
            CaseSensitive = caseSensitive;
            // Case-insensitive matching is ordinal, never culture-aware.
            Comparison = caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            WholeWord = wholeWord;
            RegEx = regEx;
        }
    }

    public class SearchOptions : StringSearchOptions
    {
        public bool BackslashExpressions { get; }
        public SearchMode SearchMode { get; }
        public SearchProperty Properties { get; }

        public SearchOptions(bool caseSensitive = false, bool wholeWord = false, bool backslashExpressions = false, SearchMode searchMode = SearchMode.Text, SearchProperty properties = SearchProperty.Expressions)
            : base(caseSensitive, wholeWord, searchMode == SearchMode.RegEx)
        {
            BackslashExpressions = backslashExpressions;
            SearchMode = searchMode;
            Properties = properties;
        }
    }

}
