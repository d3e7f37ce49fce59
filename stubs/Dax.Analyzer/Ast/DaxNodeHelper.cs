// Stands in for the Dax.Analyzer library: static helpers over the syntax tree (traversal, ancestor
// lookups, operator and type classes), and the small types some namespaces of the library hold.
using System;
using System.Collections.Generic;
using System.Linq;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace Dax.Analyzer.Ast
{
    public static class DaxNodeHelper
    {
        public static IEnumerable<DaxBaseNode> Dfs(DaxBaseNode node, bool includeSelf = true) => node == null ? Enumerable.Empty<DaxBaseNode>() : includeSelf ? node.Dfs() : node.Dfs().Skip(1);
        public static IEnumerable<DaxBaseNode> Bfs(DaxBaseNode node, bool includeSelf = true) => node == null ? Enumerable.Empty<DaxBaseNode>() : includeSelf ? node.Bfs() : node.Bfs().Skip(1);
        /// <summary>The nearest ancestor of type T (the node itself too when inclusive); null for a null node.</summary>
        public static T GetFirstAncestor<T>(this DaxBaseNode node, bool isInclusive = false) where T : DaxBaseNode => node?.Ancestors(isInclusive).OfType<T>().FirstOrDefault();
        public static T GetFirstAncestor<T>(this DaxBaseNode node, Func<T, bool> predicate, bool isInclusive = false) where T : DaxBaseNode => node?.Ancestors(isInclusive).OfType<T>().FirstOrDefault(predicate);
        public static DaxBaseNode GetFirstAncestor(this DaxBaseNode node, Func<DaxBaseNode, bool> predicate, bool isInclusive = false) => node?.Ancestors(isInclusive).FirstOrDefault(predicate);
        public static bool HasAncestor<T>(DaxBaseNode node) where T : DaxBaseNode => node != null && node.HasAncestor<T>();
        public static bool IsFunction(DaxBaseNode node, DaxFunction function) => node is IFunctionNode f && f.Function == function;
        public static bool IsFunction(DaxBaseNode node, params DaxFunction[] functions) => node is IFunctionNode f && functions.Contains(f.Function);
    }

    public static class BinaryNodeHelper
    {
        public static bool IsComparison(BinaryOperator op) => op is BinaryOperator.Equal or BinaryOperator.StrictEqual or BinaryOperator.NotEqual
            or BinaryOperator.LessThan or BinaryOperator.GreaterThan or BinaryOperator.LessThanOrEqual or BinaryOperator.GreaterThanOrEqual;
        public static bool IsArithmetic(BinaryOperator op) => op is BinaryOperator.Add or BinaryOperator.Subtract or BinaryOperator.Multiply or BinaryOperator.Divide or BinaryOperator.Power;
        public static bool IsLogical(BinaryOperator op) => op is BinaryOperator.And or BinaryOperator.Or;
        public static bool IsNumeric(this TOM.DataType type) => type is TOM.DataType.Int64 or TOM.DataType.Double or TOM.DataType.Decimal;
        public static bool IsDateOrNumeric(this TOM.DataType type) => IsNumeric(type) || type == TOM.DataType.DateTime;
    }
}

namespace Dax.Analyzer.Ast.Visitor
{
    /// <summary>Walks a syntax tree depth first, calling Visit for each node.</summary>
    public abstract class DaxNodeVisitor
    {
        public virtual void Visit(DaxBaseNode node)
        {
            foreach (var child in node.Children.ToList()) Visit(child);
        }
    }
}

namespace Dax.Analyzer.Util
{
    using Dax.Analyzer.Ast;

    /// <summary>A range of character positions, Start to End (End exclusive for the ranges a rename edits); a rename moves its ends as the text changes.</summary>
    public class Range
    {
        public Range(int from, int to) { Start = from; End = to; }
        public int Start { get; set; }
        public int End { get; set; }
        public int From => Start;
        public int To => End;
        public int Length => End - Start;
        public bool Contains(int pos) => pos >= Start && pos <= End;
        public override string ToString() => $"{Start}..{End}";
    }

    /// <summary>
    /// The places a rename edits together: a variable's, a parameter's or an added column's name
    /// where it is declared and everywhere it is referenced, in text order.
    /// </summary>
    public static class Refactoring
    {
        public static List<Range> Refactor(VariableDeclarationNode declaration)
        {
            if (declaration == null || string.IsNullOrEmpty(declaration.Name)) return new List<Range>();
            var ranges = new List<Range> { new Range(declaration.NameFromChar, declaration.NameToChar + 1) };
            ranges.AddRange(Root(declaration).Dfs().OfType<VariableRefNode>().Where(r => r.Declaration == declaration && r.FromChar >= 0)
                .Select(r => new Range(r.FromChar, r.ToChar + 1)));
            return Sorted(ranges);
        }

        public static List<Range> Refactor(UdfParamDefinitionNode parameter)
        {
            if (parameter == null || string.IsNullOrEmpty(parameter.Name)) return new List<Range>();
            var ranges = new List<Range> { new Range(parameter.FromChar, parameter.FromChar + parameter.Name.Length) };
            ranges.AddRange(Root(parameter).Dfs().OfType<ParamRefNode>().Where(r => r.Parameter == parameter && r.FromChar >= 0)
                .Select(r => new Range(r.FromChar, r.ToChar + 1)));
            return Sorted(ranges);
        }

        /// <summary>The name inside the quotes of the string that declares the column, and inside the brackets of each reference.</summary>
        public static List<Range> Refactor(ColumnNameNode name)
        {
            if (name == null || string.IsNullOrEmpty(name.Name)) return new List<Range>();
            var ranges = new List<Range> { new Range(name.FromChar + 1, name.ToChar) };
            ranges.AddRange(Root(name).Dfs().OfType<ColumnRefNode>().Where(r => r.Column?.ExtensionColumnName == name && r.ToChar >= 0)
                .Select(r => new Range(r.ToChar - r.ColumnName.Length, r.ToChar)));
            return Sorted(ranges);
        }

        private static DaxBaseNode Root(DaxBaseNode node)
        {
            while (node.Parent != null) node = node.Parent;
            return node;
        }

        private static List<Range> Sorted(List<Range> ranges) => ranges.GroupBy(r => r.Start).Select(g => g.First()).OrderBy(r => r.Start).ToList();
    }
}

namespace Dax.Analyzer.Contexts { internal static class ContextsNamespace { } }
namespace Dax.Analyzer.Interfaces { internal static class InterfacesNamespace { } }
namespace Dax.Analyzer.Symbols { internal static class SymbolsNamespace { } }
namespace Dax.Analyzer.Diag { internal static class DiagNamespace { } }
namespace Dax.Analyzer.Catalog { internal static class CatalogNamespace { } }
namespace Dax.Analyzer.TabularModel { internal static class TabularModelNamespace { } }
