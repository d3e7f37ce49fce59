/*
 * Extension helpers over the DAX analyzer syntax tree. They find where a node is written and walk
 * its ancestor path. They also classify function nodes such as EARLIER, window functions,
 * CALCULATE and implicit context transitions. Most are checks on node type, function and parent
 * link.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Dax.Analyzer;
using Dax.Analyzer.Internal;
using Dax.Analyzer.Ast;
using Ast = Dax.Analyzer.Ast;

namespace Dax.Debugger
{
    static class DaxBaseNodeExtensions
    {
        public static int WrittenAt(this Ast.DaxBaseNode node)
        {
            // When the node is reached through a parameter reference, the position of that
            // reference is reported instead of the node's own start.
            return node.ParamRefNode?.FromChar ?? node.FromChar;
        }
        public static bool IsFlattenedOperator(this Ast.DaxBaseNode node)
        {
            // Binary and unary operators count as flattened only when no parameter reference
            // points at them.
            return (node is Ast.BinaryNode || node is Ast.UnaryNode) && node.ParamRefNode == null;
        }

        public static IList<Ast.DaxBaseNode> GetPath(this Ast.DaxBaseNode node)
        {
            var nodes = new List<Ast.DaxBaseNode>();
            while (node != null)
            {
                // A parentless UnknownNode is treated as a wrapper root and left out of the path.
                if(node is UnknownNode && node.Parent == null)
                    break;
                // Inserting at 0 makes the list run from the root down to the starting node.
                nodes.Insert(0, node);
                node = node.Parent;
            }
            return nodes;
        }

        public static bool IsEarlier(this Ast.FunctionNode node) => node.Function == DaxFunction.EARLIER || node.Function == DaxFunction.EARLIEST;
        public static bool IsWindowFunction(this Ast.FunctionNode node) =>
            node.Function == DaxFunction.WINDOW ||
            node.Function == DaxFunction.OFFSET ||
            node.Function == DaxFunction.INDEX;
        public static bool IsWindowFunction(this Ast.DaxBaseNode node) => node is Ast.FunctionNode fn && fn.IsWindowFunction();
        public static bool IsFunc(this Ast.DaxBaseNode node, params DaxFunction[] functionTypes) => node is Ast.FunctionNode fn && functionTypes.Contains(fn.Function);
        public static Ast.DaxBaseNode GetWindowInputNode(this Ast.FunctionNode windowNode)
        {
            // For WINDOW the input follows the two position arguments and any keyword arguments;
            // for example, WINDOW(1, ABS, 2, REL, t) has two keywords, so the input is at index 4.
            // OFFSET and INDEX take it at index 1.
            var inputIndex = windowNode.Function == DaxFunction.WINDOW ? windowNode.Args.Count(a => a is KeywordNode) + 2 : 1;
            // Returns null when the call has too few arguments to contain the input.
            if (windowNode.ArgCount <= inputIndex)
                return null;
            return windowNode.Args[inputIndex];
        }

        public static bool IsCalculate(this Ast.FunctionNode node) => node.Function == DaxFunction.CALCULATE || node.Function == DaxFunction.CALCULATETABLE;
        public static bool IsImplicitContextTransition(this Ast.DaxBaseNode node)
        {
            if (!node.ContextTransition) return false;
            if (node is not Ast.MeasureRefNode mr1) return false;
            // A measure used as the first argument of CALCULATE or CALCULATETABLE is not implicit;
            // any other measure reference with ContextTransition is.
            if (mr1.ArgIndex == 0 && mr1.Parent is Ast.FunctionNode fn && fn.IsCalculate()) return false;
            return true;
        }
    }
}
