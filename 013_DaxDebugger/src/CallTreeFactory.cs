/*
 * Builds a tree of CallTreeNode objects from a parsed DAX expression so a debugger can show how a
 * measure evaluates step by step. CreateCallTreeFromMeasure makes a root node for the measure
 * declaration and hands the expression to CreateNode, which switches on the AST node kind and
 * recurses through a specialised builder for each kind. The builders reorder or flatten children
 * in some cases, such as CALCULATE filters before the expression or nested operators merged into
 * one node. A NodeConfig can override a node's name, type and detail; parameter references get one
 * automatically. All locations, line/column positions and DAX text come from the shared DaxInfo
 * script.
 */
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Ast.Visitor;
using Dax.Analyzer.Util;
using System.Linq;
using static Dax.Analyzer.UdfParamAbstract;

namespace Dax.Debugger
{
    class CallTreeFactory
    {
        /// <summary>
        /// Source of the script that gives every node its location, its line and column, and its
        /// formatted DAX text.
        /// </summary>
        private readonly DaxInfo daxInfo;

        public bool FlattenOperators { get; set; }

        public CallTreeFactory(DaxInfo daxInfo, bool flattenOperators)
        {
            this.daxInfo = daxInfo;
            FlattenOperators = flattenOperators;
        }

        /// <summary>
        /// Character limit for the detail text that parameter nodes get through ArgumentText.
        /// </summary>
        public const int MaxArgumentLength = 60;
        
        public static CallTreeNode CreateCallTreeFromMeasure(string measureName, DaxBaseNode declaration, DaxBaseNode expression, DaxInfo cache, bool flattenOperators = true)
        {
            var factory = new CallTreeFactory(cache, flattenOperators);

            // The root node stands for the measure declaration and takes its location; the whole
            // expression tree becomes its single child.
            var node = factory.CreateNode(declaration, string.Format(LocalizableStrings.CallTreeMeasure, measureName), CallTreeNodeType.Measure, cache.Script.LocationOf(declaration));
            node.Add(factory.CreateNode(expression));

            return node;
        }

        public CallTreeNode CreateNode(DaxBaseNode node, string name, CallTreeNodeType type, NodeConfig? config = null)
        {
            return CreateNode(node, name, type, daxInfo.Script.LocationOf(node), config);
        }

        private CallTreeNode CreateNode(DaxBaseNode node, string name, CallTreeNodeType type, DebugLocation? location, NodeConfig? config = null)
        {
            (var line, var col) = location is DebugLocation range ? daxInfo.Script.PositionOf(range) : (0, 0);

            // Config values win when set; a null Name or Type in the config falls back to the
            // default passed in, so a config can change only the detail.
            return new CallTreeNode(config?.Name ?? name, config?.Type ?? type, node, location, line, col)
            {
                Detail = config?.Detail
            };
        }

        private NodeConfig? ParameterConfig(DaxBaseNode? node)
        {
            switch (node)
            {
                // Matches a node whose ParamRefNode property points to a UDF parameter: the node
                // is labelled with the parameter's name, typed as a variable, and its detail shows
                // its own abbreviated DAX.
                case { ParamRefNode.Param: UdfParamAbstract p }:

                    return new NodeConfig(p.Name, CallTreeNodeType.Variable)
                    {
                        Detail = ArgumentText(node)
                    };

                // A reference to a UDF parameter variable that has a bound expression keeps its
                // default name and type, but its detail shows that expression's text.
                case VariableRefNode { Variable: UdfParamVariable { Expression: { } e } }:
                    return new NodeConfig(null, null)
                    {
                        Detail = ArgumentText(e)
                    };

                default:
                    break;
            }

            return null;
        }

        private string ArgumentText(DaxBaseNode? argument)
        {
            return Abbreviate(GetDax(argument), MaxArgumentLength);
        }

        /// <summary>
        /// Removes multi-line or whitespace nonsense, and abbreviates text longer than maxLength
        /// </summary>
        public static string Abbreviate(string text, int maxLength)
        {
            // Splits on CR, LF and tab, trims each piece and joins with single spaces, so
            // multi-line DAX becomes one line.
            var innerText = string.Join(" ", text.Split(new char[] { '\r', '\n', '\t' }, System.StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim())).Trim();

            if (innerText.Length <= maxLength)
            {
                return innerText;
            }

            // Cuts to maxLength - 4 characters and appends " ..." so the result is exactly
            // maxLength long, e.g. 70 characters at limit 60 become 56 plus the suffix; maxLength
            // must be at least 4.
            return innerText.Substring(0, maxLength - 4) + " ...";
        }

        CallTreeNode CreateNode(DaxBaseNode daxNode, NodeConfig? config = null)
        {
            // The parameter config is derived only when the caller passed none, so an explicit
            // config such as a variable's label is not replaced.
            config ??= ParameterConfig(daxNode);

            switch (daxNode)
            {
                case VariableDeclarationBlockNode node:
                    return CreateVariableDeclarationBlockNode(node, config);

                // Must come before the next case: a UDF invocation with a body gets its own
                // subtree, while one without a body falls through to the generic function builder.
                case UdfInvocationNode { Body: { } } udfInvocationNode:
                    return CreateUdfInvocationNode(udfInvocationNode, config);

                case UdfInvocationNode or FunctionNode or IFunctionNode:
                    return CreateFunctionNode(daxNode, config);

                case VariableRefNode:
                    return CreateNode(daxNode, GetCallTreeName(daxNode), CallTreeNodeType.Variable, config);

                case TableRefNode:
                    return CreateNode(daxNode, GetCallTreeName(daxNode), CallTreeNodeType.Table, config);

                case ColumnRefNode:
                    return CreateNode(daxNode, GetCallTreeName(daxNode), CallTreeNodeType.Column, config);

                case TableConstructorNode node:
                    return CreateTableConstructorNode(node, config);

                case ExpandedMeasureRefNode node:
                    return CreateExpandedMeasureRefNode(node, config);

                case UnaryNode node:
                    return CreateUnaryNode(node, config);

                case BinaryNode node:
                    return CreateBinaryNode(node, config);
                default:
                    return CreateNode(daxNode, GetCallTreeName(daxNode), CallTreeNodeType.Other, config);
            }
        }

        private CallTreeNode CreateBinaryNode(BinaryNode bn, NodeConfig? config)
        {
            var name = GetCallTreeName(bn);
            var node = CreateNode(bn, name, CallTreeNodeType.Arithmetic, config);

            if (FlattenOperators)
            {
                // Add all the non-operator children as direct children, and dig into the operator branches to find child nodes of interest
                foreach (var child in bn.Dfs(n => n == bn || n.IsFlattenedOperator(), false).Where(n => n != bn && !n.IsFlattenedOperator()).OrderBy(n => n.WrittenAt()).ToList())
                {
                    node.Add(CreateNode(child));
                }
            }
            else
            {
                foreach (var child in bn.Children)
                {
                    node.Add(CreateNode(child));
                }
            }

            return node;
        }

        private CallTreeNode CreateUnaryNode(UnaryNode un, NodeConfig? config)
        {
            var name = GetCallTreeName(un);
            var node = CreateNode(un, name, CallTreeNodeType.Arithmetic, config);

            if (FlattenOperators)
            {
                // With flattening, the operand's own children are attached directly, which skips
                // one level of the tree.
                foreach (var child in un.Operand.Children)
                {
                    node.Add(CreateNode(child));
                }
            }
            else
            {
                node.Add(CreateNode(un.Operand));
            }

            return node;
        }

        private CallTreeNode CreateTableConstructorNode(TableConstructorNode tcrn, NodeConfig? config)
        {
            var node = CreateNode(tcrn, GetCallTreeName(tcrn), CallTreeNodeType.Table, config);

            var values = tcrn.TableValues;
            // The upper bounds are inclusive indexes, not counts, hence the <= in both loops; the
            // first dimension is the outer loop, so children follow the first index and then the
            // second.
            var numCols = values.GetUpperBound(0);
            var numRows = values.GetUpperBound(1);
            for (var col = values.GetLowerBound(0); col <= numCols; col++)
            {
                for (var row = values.GetLowerBound(1); row <= numRows; row++)
                {
                    var valueNode = values[col, row];
                    node.Add(CreateNode(valueNode));
                }
            }

            return node;
        }

        private CallTreeNode CreateExpandedMeasureRefNode(ExpandedMeasureRefNode emrn, NodeConfig? config)
        {
            var node = CreateNode(emrn, GetCallTreeName(emrn), CallTreeNodeType.Measure, config);

            node.Add(CreateNode(emrn.MeasureExpression));

            return node;
        }

        private CallTreeNode CreateUdfInvocationNode(UdfInvocationNode invocation, NodeConfig? config)
        {
            var node = CreateNode((DaxBaseNode)invocation, GetCallTreeName(invocation), CallTreeNodeType.Function, config);

            for (var i = 0; i < invocation.Args.Length; i++)
            {
                var arg = invocation.Args[i];
                // Arguments beyond the declared parameters get no parameter and so are always
                // shown when not null.
                var parameter = i < invocation.Parameters.Count ? invocation.Parameters[i] : null;

                // Avoid combinations of inline pass-by-expression parameters and non-inline pass-by-reference parameters
                if (arg != null && (parameter == null || !parameter.PassByRef) && (parameter == null || parameter.Expression == arg))
                {
                    node.Add(CreateNode(arg));
                }
            }

            var parameterNames = string.Join(", ", invocation.Parameters.Select(p => p.Name));
            // A separate node for the function definition, labelled with the function name and
            // parameter names and located at the function's definition rather than the call.
            var definitionNode = CreateNode(invocation.Body, string.Format(LocalizableStrings.CallTreeFunction, invocation.FunctionName, parameterNames), CallTreeNodeType.UserDefinedFunction, daxInfo.Script.FunctionOf(invocation));

            // Create one child node with the identity "Name(variables)" to help the user understand which invocation is the parent of 
            // any observed variables and calls within this scope.
            definitionNode.Add(CreateNode(invocation.Body));
            // The definition node comes after the argument nodes, so arguments are listed before
            // the body they feed.
            node.Add(definitionNode);

            return node;
        }

        private CallTreeNode CreateFunctionNode(DaxBaseNode daxNode, NodeConfig? config)
        {
            var node = CreateNode(daxNode, GetCallTreeName(daxNode), CallTreeNodeType.Function, config);
            var done = false;

            // Only FunctionNode calls with at least two arguments are reordered; every other case
            // uses the default loop below.
            if (daxNode is FunctionNode { Args.Length: > 1 } fn)
            {
                switch (fn.Function)
                {
                    // Special case: CALCULATE* - reorder children so that the table filters are placed BEFORE the expression
                    case DaxFunction.CALCULATE:
                    case DaxFunction.CALCULATETABLE:
                        foreach (var child in fn.Args.Skip(1))
                        {
                            node.Add(CreateNode(child));
                        }
                        node.Add(CreateNode(fn.Args[0]));
                        done = true;
                        break;

                    // Special case: opening/closing balances and period totals - reorder children so that the table filter is BEFORE the expression and dates
                    case DaxFunction.CLOSINGBALANCEMONTH:
                    case DaxFunction.CLOSINGBALANCEQUARTER:
                    case DaxFunction.CLOSINGBALANCEYEAR:
                    case DaxFunction.OPENINGBALANCEMONTH:
                    case DaxFunction.OPENINGBALANCEQUARTER:
                    case DaxFunction.OPENINGBALANCEYEAR:
                    case DaxFunction.TOTALMTD:
                    case DaxFunction.TOTALQTD:
                    case DaxFunction.TOTALYTD:
                        {
                            // For TOTALYTD(expr, dates, filter) the order becomes filter, expr,
                            // dates, but only when the third argument is a table; otherwise the
                            // default order is kept.
                            if (fn.Args.Length > 2 && fn.Args[2].Result.IsTable)
                            {
                                foreach (var child in fn.Args.Skip(2))
                                {
                                    node.Add(CreateNode(child));
                                }
                                node.Add(CreateNode(fn.Args[0]));
                                node.Add(CreateNode(fn.Args[1]));
                                done = true;
                            }
                            break;
                        }
                }

                
            }

            if (!done)
            {
                // Default: Add all children (except keywords)
                foreach (var child in daxNode.Children)
                {
                    // Keywords, literals with token type 0 and DEFINE/MEASURE calls are left out
                    // of the tree.
                    if (child is not KeywordNode and not LiteralNode { TokenType: 0 } && !child.IsFunc(DaxFunction.DEFINE, DaxFunction.MEASURE))
                    {
                        node.Add(CreateNode(child));
                    }
                }
            }

            return node;
        }

        private CallTreeNode CreateVariableDeclarationBlockNode(VariableDeclarationBlockNode vdbn, NodeConfig? config)
        {
            var variables = vdbn.Variables;
            string name = string.Join(" ", variables.Select(v => $"VAR {v.Name} = ..."));
            // When the joined declarations run past 50 characters, the label falls back to the
            // first variable's name, with a count added when there are several.
            if(name.Length > 50)
            {
                name = $"VAR {variables[0].Name} " + (variables.Count > 1 ? $" (+ {variables.Count}" : "");
            }
            // The RETURN part is limited to 50 characters, half the usual label length.
            name += " RETURN " + GetCallTreeName(vdbn.ReturnExpression, 50);
            var node = CreateNode(vdbn, name, CallTreeNodeType.Other, config);

            foreach (var variable in vdbn.Variables)
            {
                node.Add(CreateVariableNode(variable));
            }

            node.Add(CreateNode(vdbn.ReturnExpression));

            return node;
        }

        private CallTreeNode CreateVariableNode(VariableDeclarationNode vdn)
        {
            var name = vdn.Variable.Name + " = " + GetCallTreeName(vdn.VariableExpression);
            // The node is built from the variable's expression, so it gets that expression's
            // children, but the config forces the label "name = text" and the variable type.
            return CreateNode(vdn.VariableExpression, new NodeConfig(name, CallTreeNodeType.Variable));
        }

        string GetDax(DaxBaseNode node)
        {
            return daxInfo.Script.GetDax(node, daxInfo.AutoFormatSettings);
        }

        string GetCallTreeName(DaxBaseNode daxNode, int maxLength = 100)
        {
            switch (daxNode)
            {
                case ColumnRefNode node:
                    return node.Column.GetSourceColumnRef();

                case TableRefNode node:
                    return $"'{node.TableName}'";

                case MeasureRefNode node:
                    return $"[{node.GetMeasureName()}]";

                case VariableRefNode node:
                    return node.Variable.Name;

                case FunctionNode node:
                    var innerText = GetDax(node);
                    string name;
                    // A call with no arguments shows "F()"; with only leaf arguments or DAX
                    // shorter than maxLength it shows the full text, even if that text is longer;
                    // otherwise "F( ... )".
                    if (node.Args.Length == 0)
                        name = $"{node.FunctionName}()";
                    else
                    if (node.Args.All(a => a.IsLeaf) || innerText.Length < maxLength)
                        name = innerText;
                    else
                        name = $"{node.FunctionName}( ... )";
                    return name;

                case UdfInvocationNode invoc:

                    var argText = GetDax(invoc);
                    string invocLabel;

                    // Unlike FunctionNode there is no leaf check here: only the text length
                    // decides between the full call and "F( ... )".
                    if(invoc.Args.Length == 0)
                    {
                        invocLabel = $"{invoc.FunctionName}()";
                    }
                    else
                    if(argText.Length < maxLength)
                    {
                        invocLabel = argText;
                    }
                    else
                    {
                        invocLabel = $"{invoc.FunctionName}( ... )";
                    }

                    return invocLabel;

                case IFunctionNode node:

                    // Any other function-like node is always shown abbreviated, whatever its
                    // length.
                    return $"{node.FunctionName}( ... )";
                
                default:

                    var text = GetDax(daxNode);

                    // Plain truncation without whitespace cleanup, e.g. 130 characters at limit
                    // 100 become 96 plus " ...".
                    if (text.Length > maxLength)
                    {
                        text = text.Substring(0, maxLength - 4) + " ...";
                    }

                    return text;
            }
        }
    }
}
