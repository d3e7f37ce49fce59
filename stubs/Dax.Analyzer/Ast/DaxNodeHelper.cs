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
        public static T GetFirstAncestor<T>(DaxBaseNode node, bool isInclusive = false) where T : DaxBaseNode => node?.GetFirstAncestor<T>(isInclusive);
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
    /// <summary>A range of character positions, From to To.</summary>
    public readonly struct Range
    {
        public Range(int from, int to) { From = from; To = to; }
        public int From { get; }
        public int To { get; }
        public int Length => To - From;
        public bool Contains(int pos) => pos >= From && pos <= To;
        public override string ToString() => $"{From}..{To}";
    }
}

namespace Dax.Analyzer
{
    /// <summary>A parameter of a user-defined function, as a variable its body can reference.</summary>
    public abstract class UdfParamAbstract
    {
        public abstract string Name { get; }
        public abstract Ast.DaxBaseNode DeclaringNode { get; }
    }
}

namespace Dax.Analyzer.Contexts { internal static class ContextsNamespace { } }
namespace Dax.Analyzer.Interfaces { internal static class InterfacesNamespace { } }
namespace Dax.Analyzer.Symbols { internal static class SymbolsNamespace { } }
namespace Dax.Analyzer.Diag { internal static class DiagNamespace { } }
namespace Dax.Analyzer.Catalog { internal static class CatalogNamespace { } }
namespace Dax.Analyzer.TabularModel { internal static class TabularModelNamespace { } }
