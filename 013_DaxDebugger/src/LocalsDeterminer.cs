using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Ast.Visitor;
using Dax.Analyzer.Syntax;
using System.Collections.Generic;
using System.Linq;

namespace Dax.Debugger
{
    internal class LocalsDeterminer
    {
        private readonly DaxInfo daxInfo;
        private readonly DebugPreferences preferences;

        public LocalsDeterminer(DaxInfo daxInfo, DebugPreferences preferences)
        {
            this.daxInfo = daxInfo;
            this.preferences = preferences;
        }

        private LocalItem CreateItem(DaxBaseNode node, bool isCurrent)
        {
            string name = isCurrent ? "(Current expression)" : GetDax(node);
            var syntax = Syntax(node);

            if (node.IsScalarPredicate)
            {
                if (isCurrent)
                    name = "(Filter expression)";
                // A scalar predicate is shown as FILTER(ALL(columns), predicate) so it can be
                // evaluated as a table of the rows it keeps.
                syntax = ScalarPredicateTable(DaxFunction.ALL, node, syntax);
            }
            else if (node is KeepFiltersNode kf && kf.Args[0].IsScalarPredicate)
            {
                if (isCurrent)
                    name = "(Filter expression)";
                // KEEPFILTERS over a scalar predicate uses VALUES rather than ALL so the existing
                // filters on those columns are kept.
                syntax = ScalarPredicateTable(DaxFunction.VALUES, kf.Args[0], Syntax(kf.Args[0]));
            }

            return new LocalItem(node, name, syntax, isCurrent);
        }

        /// <summary>
        /// The locals of the current call tree node: the node itself, its sub-expressions (operands,
        /// and the arguments of the function it calls), then the variables and UDF parameters in
        /// scope at the node.
        /// </summary>
        public IEnumerable<LocalItem> GetLocalsForCall(CallTree callTree)
        {
            var node = callTree.Current?.DaxNode;
            if (node == null) yield break;

            yield return CreateItem(node, true);

            foreach (var sub in SubExpressions(node, node))
                yield return CreateItem(sub, false);

            foreach (var (variable, invocation) in VariablesInScope(node))
            {
                if (invocation != null && variable is UdfParamVariable parameter)
                    yield return LocalItem.Parameter(parameter, invocation, Syntax, GetDax(parameter.Expression));
                else
                    yield return new LocalItem(variable);
            }
        }

        private IEnumerable<DaxBaseNode> SubExpressions(DaxBaseNode root, DaxBaseNode current)
        {
            if (!VisitChildren(root, current)) yield break;
            foreach (var child in current.Children)
            {
                if (child == null || child is KeywordNode) continue;
                // Function arguments are shown by preference; table expressions only by preference,
                // scalar predicates always (they are shown as the table of rows they keep).
                var show = (preferences.IncludeFunctionArgsInLocals || current is not IFunctionNode)
                    && (child.Result?.IsTable != true || preferences.IncludeTableExpressionsInLocals || IsScalarPredicate(child));
                if (show) yield return child;
                foreach (var inner in SubExpressions(root, child))
                    yield return inner;
            }
        }

        private static DaxExpression ScalarPredicateTable(DaxFunction columnsFunction, DaxBaseNode predicate, DaxExpression predicateSyntax)
            => DaxSyntaxFactory.Call(DaxFunction.FILTER, DebugSyntax.Call(columnsFunction, predicate.EvaluationRule.ScalarPredicateColumns.Select(DebugSyntax.Ref)), predicateSyntax);

        private string GetDax(DaxBaseNode node) => daxInfo.Script.GetDax(node);

        private DaxExpression Syntax(DaxBaseNode node) => DebugSyntax.Of(node, GetDax);

        private static IEnumerable<(DaxVariable variable, UdfInvocationNode? invocation)> VariablesInScope(DaxBaseNode node)
        {
            var child = node;
            while (child != null)
            {
                // When the walk starts inside a VAR's own definition, only the VARs declared
                // before it in the same block are visible.
                if (child is VariableDeclarationNode vdn && vdn.Parent is IVariableDeclarationBlock body)
                {
                    // Variable is declared in the same scope of this node, but make sure the body is evaluated AFTER the variable declaration -- DAX evaluates VARs in order:
                    foreach (var vn in body.Variables.TakeWhile(v => v != vdn))
                    {
                        yield return (vn.Variable, null);
                    }
                    child = child.Parent;
                }
                else if (child is VariableDeclarationBlockNode vdb && !ReferenceEquals(child, node))
                {
                    // Variables declared at this scope: They cannot be captured IF this block holds the tree node we are evaluating -- in that case we will stop at the next MeasureRefNode
                    foreach (var vn in vdb.Variables)
                    {
                        yield return (vn.Variable, null);
                    }
                }
                else if (child is QueryNode qn)
                {
                    // Variables in queries are available everywhere:
                    foreach (var vn in qn.VariableDeclarations)
                        yield return (vn.Variable, null);
                }

                var parent = child.Parent;

                // Reaching a UDF body from inside ends the walk: only that call's parameters are
                // visible, not variables from the call site.
                if (parent is UdfInvocationNode invocation && invocation.Body == child)
                {
                    // Variables instantiated as UDF parameters do not propagate into the UDF body (argument expressions are instead bound
                    // as VARs *inside* the body via the inliner, and are resolved by the body's own scope walk). Yield the parameters directly.
                    foreach (var param in invocation.Parameters)
                    {
                        yield return (param, invocation);
                    }
                    break;
                }

                child = child.Parent;

                // The scope walk above runs through `parent`, so when parent is a parameter's *argument*
                // expression -- which lives outside the body the walk came from -- it reaches the body's
                // surrounding scope but never the body's own variables. Continue from the call site instead:
                // that scans the body (which now yields its variables directly) and its own surroundings,
                // until reaching the outermost call (argument's parent is then not a body).
                if (!ReferenceEquals(child, node) && CallSiteOf(child) is UdfInvocationNode viaArgument)
                    child = viaArgument;

                // Important: If we reach a measure reference, stop here -- variables passed from the outer (pre-measure-reference) expression
                // are not available in the evaluated sub-expression:
                if (child is MeasureRefNode)
                    break;
            }
        }

        // The call site to continue from after leaving an argument expression: the invocation parameter
        // whose argument the node sits in, or null once the node is outside every call. Arguments are
        // often wrapped into further arguments (a measure passed to CALCULATE is itself the rows/context
        // argument of an iterator), so argument nodes are peeled through until the walk either re-enters
        // a body or runs off as far as it can tell.
        private static UdfInvocationNode? CallSiteOf(DaxBaseNode argument)
        {
            UdfInvocationNode? viaOuterCall = null;
            DaxBaseNode? node = argument;
            // Each pass climbs one nesting level of arguments; the loop stops when a parameter has
            // no resolvable invocation or the node is no longer a parameter argument, and returns
            // the outermost call found, or null if none.
            while (node?.ParamRefNode?.Param is UdfParamVariable param)
            {
                var invocation = UdfScopes.InvocationOf(param, viaOuterCall ?? node);
                if (invocation is null)
                    break;
                viaOuterCall = invocation;
                node = param.Expression;
            }
            return viaOuterCall;
        }

        private static bool IsScalarPredicate(DaxBaseNode node) => node.IsScalarPredicate || (node is KeepFiltersNode kf && kf.Args[0].IsScalarPredicate);

        private static bool VisitChildren(DaxBaseNode root, DaxBaseNode current)
        {
            // Unary and binary operators are expanded only at the root; nested ones are not.
            if (ReferenceEquals(current, root) && current is UnaryNode or BinaryNode)
                return true;    // Due to the fact that unary and binary expressions have Scalar/Table argument types, we need to visit their children

            if (current.IsFlattenedOperator())
                return true;    // Flattened operators are always visited.

            // Nested scalar predicates are not expanded; only the root may be one.
            if (!ReferenceEquals(root, current) && current.IsScalarPredicate)
                return false; // We don't show scalar predicate internals in the locals (only KEEPFILTERS(#scalar)) - still not supporting row context inlining.

            return current is FunctionNode f && ReferenceEquals(current, root);
        }
    }
}
