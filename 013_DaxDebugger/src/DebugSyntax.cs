using System;
using System.Linq;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Syntax;
using Microsoft.AnalysisServices.Tabular;

namespace Dax.Debugger;

/// <summary>
/// Internal helpers for building DAX syntax trees from the legacy AST world.
/// </summary>
internal static class DebugSyntax
{
    /// <summary>
    /// Builds syntax from a legacy AST node. Falls back to verbatim text when the node has no parse context
    /// or cannot be converted into an expression.
    /// </summary>
    public static DaxExpression Of(DaxBaseNode node, Func<DaxBaseNode, string> fallbackText)
    {
        // Only nodes carrying a parse context, on themselves or on the parameter reference they
        // stand for, can be rebuilt as syntax.
        if ((node.ParamRefNode?.Context ?? node.Context) != null)
        {
            // Results that aren't expressions, such as a table or query root, fall through to
            // verbatim text.
            if (DaxSyntaxBuilder.Build(node, null).Root is DaxExpression expr)
                return UdfScopes.Apply(expr);
        }
        return DaxSyntaxFactory.Verbatim(fallbackText(node));
    }

    /// <summary>
    /// Builds a VAR declaration from a legacy variable declaration node.
    /// </summary>
    public static DaxVarDeclaration Declaration(VariableDeclarationNode node, Func<DaxBaseNode, string> fallbackText) =>
        DaxSyntaxFactory.Var(UdfScopes.NameOf(node.Variable, node), Of(node.VariableExpression, fallbackText));

    /// <summary>
    /// Builds syntax from raw DAX. Parses the text into syntax when possible;
    /// falls back to verbatim if the text doesn't parse.
    /// </summary>
    public static DaxExpression Parse(string dax)
    {
        // Text with syntax errors is kept verbatim rather than using a partial tree, so the
        // emitted DAX matches the input.
        var tree = DaxSyntaxBuilder.ParseExpression(dax);
        if (!tree.HasSyntaxErrors && tree.Root is DaxExpression expr)
            return expr;
        return DaxSyntaxFactory.Verbatim(dax);
    }

    /// <summary>
    /// Emits a syntax node to DAX text using the standard emitter.
    /// </summary>
    public static string Emit(DaxSyntaxNode node) => DaxEmitter.Emit(node).Text;

    /// <summary>
    /// Column reference from a TOM column ("'Table'[Name]").
    /// </summary>
    public static DaxColumnRef Ref(Column column) => DaxSyntaxFactory.Column(column);

    /// <summary>
    /// Column reference from a legacy DAX column.
    /// </summary>
    public static DaxColumnRef Ref(DaxColumn column)
    {
        // An extension column with no owning table name becomes a bare [Name] reference.
        if (column.IsExtensionColumn && string.IsNullOrEmpty(column.ExtensionColumnTableName))
            return new DaxColumnRef(null, column.Name);
        return new DaxColumnRef(column.TableName, column.Name);
    }

    /// <summary>
    /// Builds a column reference for a legacy column, resolving query-scoped columns
    /// to the appropriate table-name key. Extension columns default to a
    /// blank table name (bare [x]) unless fully qualification is requested.
    /// </summary>
    public static DaxColumnRef Reference(DaxColumn column, bool alwaysFullyQualify)
    {
        // Model columns always take the table name from the TOM column, not the legacy column's
        // own table name.
        if (!column.IsExtensionColumn && !column.IsQueryScopedColumn)
            return new DaxColumnRef(column.TomColumn.Table.Name, column.Name);

        // When qualification is required but the extension table name is null, an empty table name
        // is used instead of omitting it.
        string? tableName = column.ShouldBeFullyQualified || alwaysFullyQualify
            ? column.ExtensionColumnTableName ?? ""
            : null;
        return new DaxColumnRef(tableName, column.Name);
    }

    /// <summary>Chains expressions with the AND operator (&amp;&amp;).</summary>
    public static DaxExpression And(System.Collections.Generic.IEnumerable<DaxExpression> operands) =>
        Chain(BinaryOperator.And, operands);

    /// <summary>Joins expressions with the &amp; string concatenation operator.</summary>
    public static DaxExpression Concat(params DaxExpression[] operands) =>
        Chain(BinaryOperator.Concat, operands);

    /// <summary>Joins expressions with the &amp; string concatenation operator.</summary>
    public static DaxExpression Concat(System.Collections.Generic.IEnumerable<DaxExpression> operands) =>
        Chain(BinaryOperator.Concat, operands);

    /// <summary>
    /// Aggregate without a seed throws on an empty sequence, so callers must supply at least one
    /// operand; one operand is returned as is. For a, b, c this yields ((a op b) op c).
    /// </summary>
    private static DaxExpression Chain(BinaryOperator op, System.Collections.Generic.IEnumerable<DaxExpression> operands) =>
        operands.Aggregate((left, right) => DaxSyntaxFactory.Binary(op, left, right));

    /// <summary>Builds a function call expression from a collection of argument expressions.</summary>
    public static DaxCall Call(DaxFunction function, System.Collections.Generic.IEnumerable<DaxExpression> args) =>
        DaxSyntaxFactory.Call(function, args.ToArray());
}
