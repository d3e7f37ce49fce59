using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Antlr4.Runtime;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Internal;
using SydeLor.Configuration;
using SydeLor.Contracts;

namespace SydeLor.Features.Refactoring;

[Localizable(false)]
public static class Inliner
{
    /// <summary>
    /// A trailing line comment would swallow the closing parenthesis, so it goes on a new line:
    /// "[x] // note" becomes "CALCULATE([x] // note\r\n)".
    /// </summary>
    public static string InlineMeasure(string measureExpression, bool wrapInCalculate, DaxLocale locale = DaxLocale.en_US)
    {
        if (!wrapInCalculate)
        {
            return measureExpression;
        }
        else if (!DaxCommentHelper.EndsWithLineComment(measureExpression, locale))
        {
            return "CALCULATE(" + measureExpression + ")";
        }
        else
        {
            return "CALCULATE(" + measureExpression + "\r\n)";
        }
    }

    public static bool IsContextTransitionSensitive(DaxBaseNode expressionTree)
    {
        // A missing tree counts as sensitive, so callers treat unknown input the cautious way.
        if (expressionTree == null) return true;

        // TableRefNode etc.
        if (expressionTree is TableRefNode ||
            expressionTree is ColumnRefNode ||
            expressionTree is CalendarRefNode ||
            expressionTree is UdfInvocationNode)
        {
            return true;
        }

        // For CALCULATE calls, only the filter arguments are checked
        if (expressionTree is FunctionNode calculate && DaxNodeHelper.IsFunction(calculate, new[] { DaxFunction.CALCULATE, DaxFunction.CALCULATETABLE }))
        {
            return calculate.Args.Skip(1).Where(a => a != null).Any(IsContextTransitionSensitive);
        }

        // Any other node is sensitive only when at least one non-null child is.
        return expressionTree.Children.Where(c => c != null).Any(IsContextTransitionSensitive);
    }

    /// <summary>
    /// Returns null when the call cannot be inlined: no body, a blank body, or an argument count
    /// that differs from the parameter count.
    /// </summary>
    public static string InlineUdf(UdfInvocationNode node, NodeIndentDetails indentDetails, string dax, IDaxFormattingOptions options = null)
    {
        if (node.Body == null)
            return null;

        if (options == null)
            options = DaxFormattingOptions.Default;

        // When the call has text before it on its line, a multi-line VAR block starts on a fresh
        // line, one level deeper.
        bool inline = !indentDetails.FirstOnLine;
        var indentLevel = indentDetails.IndentLevel;

        // Start off by working out what's declared by code and what's declared by the UDF
        var b = node.Body;
        if (b.ParamRefNode != null)
        {
            b = b.ParamRefNode;
        }

        // We start by working with strings declared by the in-model function declaration, because positions are really easy to manipulate while changing the length of the string
        var delta = -b.FromChar;
        var udfBody = node.Udf != null ? node.Udf.Expression.Substring(b.FromChar, b.ToChar - b.FromChar + 1) : null;

        // If the UDF is declared in the code, its body is taken from there
        if (node.UdfDeclarationNode != null)
        {
            var body = node.UdfDeclarationNode.Definition.Body;
            if (body != null)
            {
                if (body.ParamRefNode != null)
                {
                    body = body.ParamRefNode;
                }

                delta = -body.FromChar;
                // Positions of a declaration in the document are read from the same text as the
                // call.
                udfBody = GetRange(body);
            }
        }

        if (string.IsNullOrWhiteSpace(udfBody)) return null;
        if (node.ArgCount != node.Parameters.Count) return null;

        var paramVars = new List<UdfParamVariable>();
        for (var p = 0; p < node.ArgCount; p++)
        {
            var paramSpec = node.Parameters[p].ParamSpec;
            var arg = node.Args[p];
            // Scalar parameters collected here become VARs and are evaluated once. All other
            // parameters are replaced by the argument text.
            if (paramSpec.Kind == EvalKind.Scalar)
            {
                // If any params are not 'VarParam' then we'll need to evaluate them as variables to ensure the semantics
                // of the filter scopes remain the same
                if (DaxNodeHelper.Bfs(arg).Any(n => n is MeasureRefNode or ColumnRefNode or CalendarRefNode or TableRefNode or UdfParamPassByRefNode))
                {
                    paramVars.Add(node.Parameters[p]);
                }
            }

            // If any params are referenced multiple times, then it's not safe to inline them, because the passed in expression can mutate the caller context.
            if (paramSpec.Kind == EvalKind.Scalar && node.Parameters[p].References > 1 && !paramVars.Contains(node.Parameters[p]))
            {
                paramVars.Add(node.Parameters[p]);
            }
        }

        var insertionCode = new StringBuilder(udfBody);
        var replacements = new List<(int Start, int Length, string Text)>();

        // Update sources for @ params and set parameter reference to the sources
        foreach (var n in DaxNodeHelper.Bfs(node.Body))
        {
            if (n.ParamRefNode != null)
            {
                var requireParentheses = RequireParentheses(n.ParamRefNode, n);

                // The text at n's own range is placed where its ParamRefNode was.
                var part = dax.Substring(n.FromChar, n.ToChar - n.FromChar + 1);
                replacements.Add((n.ParamRefNode.FromChar + delta, n.ParamRefNode.ToChar - n.ParamRefNode.FromChar + 1, requireParentheses ? "(" + part + ")" : part));
            }
            // Update variable references to parameters that can be inlined
            else if (n is VariableRefNode { Variable: UdfParamVariable param } && !paramVars.Contains(param))
            {
                var argNode = node.Args[param.Index]; // argNode is the expression used to call it inline, e.g. [Sales Amount] in Foo([Sales Amount])
                var requireParentheses = RequireParentheses(n, argNode);
                var part = dax.Substring(argNode.FromChar, argNode.ToChar - argNode.FromChar + 1);
                replacements.Add((n.FromChar + delta, n.ToChar - n.FromChar + 1, requireParentheses ? "(" + part + ")" : part));
            }
        }

        foreach (var r in replacements.OrderByDescending(r => r.Start))
        {
            insertionCode.Remove(r.Start, r.Length);
            insertionCode.Insert(r.Start, r.Text);
        }

        // Update the function so it has no params or a local expression to evaluate
        udfBody = insertionCode.ToString();
        // A VAR takes its argument text exactly as it appears at the call site.
        string VarCall(UdfParamVariable p) => $"VAR {p.Name} = {GetRange(node.Args[p.Index])}";
        if (paramVars.Count > 0)
        {
            var firstParam = paramVars[0];
            var singleExpress = $"VAR {firstParam.Name} = {GetRange(node.Args[firstParam.Index])} RETURN {udfBody}";
            // For example, "VAR x = [Sales] RETURN x * 2" stays on one line.
            if (!udfBody.Contains('\n') // Only insert each parameter as a variable if none of them are multi-line expressions
                && paramVars.Count == 1 // only insert a single variable
                && singleExpress.Length < 80) // It fits on one line
            {
                udfBody = singleExpress;
            }
            else
            {
                var declarations = paramVars.Select(VarCall);
                var indent = FormattingUtil.GetIndent(indentLevel + (inline ? 1 : 0), options);

                FormattingUtil.GetMinimumIndentLevel(udfBody, options, out _);

                // For an inline call at level 1: a newline, the VARs at level 2, RETURN, and then
                // the body re-indented to level 3.
                udfBody = (inline ? "\r\n" + indent : "") +
                   string.Join("\r\n" + indent, declarations) + "\r\n" +
                   indent +
                   "RETURN\r\n" +
                   FormattingUtil.ResetIndent(udfBody, indentLevel + (inline ? 2 : 1), options);
            }

            // The VAR block or substituted body is wrapped when the call sits as an operand and
            // the body is a binary or IN expression.
            if (RequireParentheses(node, node.Body))
            {
                udfBody = "(" + udfBody + ")";
            }
        }
        else
        {
            // If the body is just a parameter, the shape of the substituted argument decides
            // whether parentheses are needed.
            if (node.Body is VariableRefNode { Variable: UdfParamVariable p } && node.Args[p.Index] is BinaryNode binaryNode)
            {
                if (RequireParentheses(node, binaryNode))
                {
                    udfBody = "(" + udfBody + ")";
                }
            }
            else
            {
                if (RequireParentheses(node, node.Body))
                {
                    udfBody = "(" + udfBody + ")";
                }
            }
        }

        return udfBody;

        // Node ranges include both ends, so FromChar 5 and ToChar 9 give 5 characters.
        string GetRange(DaxBaseNode outerNode)
        {
            return dax.Substring(outerNode.FromChar, outerNode.ToChar - outerNode.FromChar + 1);
        }
    }

    private static bool RequireParentheses(DaxBaseNode originalNode, DaxBaseNode inlinedNode)
    {
        var parent = originalNode.Parent;

        // Only binary and IN expressions can change meaning when they are spliced in as operands.
        if (!(inlinedNode is BinaryNode) && !(inlinedNode is InNode))
        {
            return false;
        }
        
        // E.g. NOT(1 - 2)
        if (parent is UnaryNode { Operator: UnaryOperator.Not or UnaryOperator.UnaryMinus })
        {
            return true;
        }

        if (!(parent is BinaryNode parentBinaryNode))
        {
            return false;
        }
        
        // E.g. 1 IN {2, 3}
        if (inlinedNode is InNode)
        {
            return true;
        }

        // The first rank belongs to the enclosing operator, the second to the expression being
        // inlined.
        var inlinedOpRank = GetOperatorPrecedence(parentBinaryNode.Operator);
        var inlinedOpRank2 = GetOperatorPrecedence(((BinaryNode)inlinedNode).Operator);
        
        // Top node: (...) * 2
        if (parentBinaryNode.Left == originalNode)
        {
            // A left operand of equal rank evaluates first anyway, e.g. "a - b" as the left side
            // of "- c" gives "a - b - c".
            return inlinedOpRank2 < inlinedOpRank;
        }
        
        // Lower precedence subexpression: (... * ...) + 1
        if (inlinedOpRank2 < inlinedOpRank)
        {
            return true;
        }
        
        // Higher precedence subexpression: 1 + ... * ...
        if (inlinedOpRank2 > inlinedOpRank)
        {
            return false;
        }

        // Same precedence, not left-associative: 1 - (... - ...)
        return !IsLeftAssociativeOrCommutative(parentBinaryNode.Operator);
    }

    /// <summary>
    /// A higher number binds tighter when RequireParentheses compares ranks. Any operator not
    /// listed throws.
    /// </summary>
    private static int GetOperatorPrecedence(BinaryOperator op)
    {
        return op switch
        {
            // Logical or
            BinaryOperator.Or => 1, // ||

            // Logical and
            BinaryOperator.And => 2, // &&

            // Comparison
            BinaryOperator.Equal => 3, // =
            BinaryOperator.LessThan => 3, // <
            BinaryOperator.GreaterThan => 3, // >
            BinaryOperator.LessThanOrEqual => 3, // <=
            BinaryOperator.GreaterThanOrEqual => 3, // >=
            BinaryOperator.NotEqual => 3, // <>
            BinaryOperator.CaseInsensitiveEqual => 3,
            
            // Additive (same for both)
            BinaryOperator.Add => 5, // +
            BinaryOperator.Subtract => 5, // -
            
            // Multiplicative (same for both)
            BinaryOperator.Multiply => 6, // *
            BinaryOperator.Divide => 6, // /

            // Exponentiation
            BinaryOperator.Power => 7, // ^

            // Concatenation
            BinaryOperator.Concatenation => 4, // &
            
            _ => throw new ArgumentException($"Unknown operator: {op}")
        };
    }

    /// <summary>
    /// True means an operand of equal rank can sit on the right without parentheses. Operators not
    /// listed give false, so they get parentheses.
    /// </summary>
    private static bool IsLeftAssociativeOrCommutative(BinaryOperator op)
    {
        return op switch
        {
            BinaryOperator.Add => true,
            BinaryOperator.Subtract => false,
            BinaryOperator.Multiply => true,
            BinaryOperator.Divide => false,
            BinaryOperator.Concatenation => true,
            BinaryOperator.Power => false,
            BinaryOperator.GreaterThan => false,
            BinaryOperator.GreaterThanOrEqual => false,
            BinaryOperator.LessThan => false,
            BinaryOperator.LessThanOrEqual => false,
            BinaryOperator.Equal => false,
            BinaryOperator.NotEqual => false,
            BinaryOperator.CaseInsensitiveEqual => false,
            BinaryOperator.And => true,
            BinaryOperator.Or => true,
            _ => false
        };
    }
}
