using System.Collections.Generic;
using System.Linq;
using Dax.Analyzer.Ast;



namespace Dax.Debugger
{
#pragma warning disable 1591
    /// <summary>
    /// Moves the session's current call tree node. Forward steps record the node they left on a
    /// stack so StepBack can retrace them.
    /// </summary>
    internal class DebugStepper : IDebugStepper
    {
        private readonly IDebugSessionProvider provider;
        private bool suspendContextChangedEvent;
        private IDebugSession Session => provider.DebugSession;

        private bool CanStep => Session?.CallTree?.Current != null;

        private CallTreeNode CurrentCall
        {
            get => Session.CallTree.Current;
            set => Session.CallTree.Current = value;
        }

        private CallTreeNode ParentCall => CurrentCall.Parent;

        private readonly Stack<CallTreeNode> StepBackStack = new Stack<CallTreeNode>();

        public DebugStepper(IDebugSessionProvider provider)
        {
            this.provider = provider;
            // The context-changed handler is attached to each new session as it arrives.
            this.provider.DebugSessionChanged += Provider_DebugSessionChanged;
        }

        private void Provider_DebugSessionChanged(object sender, System.EventArgs e)
        {
            StepBackStack.Clear();
            if (provider.DebugSession != null)
            {
                provider.DebugSession.DebugContextChanged += DebugSession_DebugContextChanged;
            }
        }

        private void DebugSession_DebugContextChanged(object sender, DebugContextChangedEventArgs e)
        {
            // Moves made by this stepper raise context changes while the flag is set; ignoring
            // them keeps the step-back stack intact.
            if (suspendContextChangedEvent) return;
            if (e.Type.HasFlag(DebugContextChangeType.CallTreePosition))
            {
                // Clear the step back stack when the call tree position is manually changed by the user:
                StepBackStack.Clear();
            }
            if (e.Type.HasFlag(DebugContextChangeType.Reset))
            {
                StepBackStack.Clear();
            }
        }

        /// <summary>
        /// Stepping over is possible if there is a child to enter or a parent to climb back
        /// through.
        /// </summary>
        public bool CanStepOver() => CanStep && (CurrentCall.Children.Count > 0 || CurrentCall.Parent != null);
        public bool CanStepIn() => CanStepOver();
        public bool CanStepOut() => CanStep && CurrentCall.Parent != null;
        public bool CanStepBack() => CanStep && CurrentCall.Parent != null;

        public bool CanStepNextRow()
        {
            if (!CanStep) return false;
            var rowContext = Session.EvaluationContextStack.FirstOrDefault(i => i.IsRowContext);
            // RowIndex is treated as 1-based: stepping forward stops once it reaches
            // TotalRowCount, and stepping back stops at 1.
            if (rowContext == null || rowContext.RowIndex >= rowContext.TotalRowCount) return false;
            return rowContext.TotalRowCount > 0;
        }

        public bool CanStepPreviousRow()
        {
            if (!CanStep) return false;
            var rowContext = Session.EvaluationContextStack.FirstOrDefault(i => i.IsRowContext);
            if (rowContext == null || rowContext.RowIndex <= 1) return false;
            return rowContext.TotalRowCount > 0;
        }

        /// <summary>
        /// Retraces recorded steps first; with an empty stack it falls back to the previous
        /// sibling, or to the parent for the first child. Without a stack entry it needs a parent
        /// node.
        /// </summary>
        public void StepBack()
        {
            if (StepBackStack.Count > 0)
            {
                suspendContextChangedEvent = true;
                CurrentCall = StepBackStack.Pop();
                suspendContextChangedEvent = false;
                return;
            }
            // Without the suspend flag, this assignment reports a position change, and that clears
            // the stack.
            var i = ParentCall.Children.IndexOf(CurrentCall);
            if (i > 0)
            {
                CurrentCall = ParentCall.Children[i - 1];
            }
            else
            {
                StepOut();
            }
        }

        public void StepIn()
        {
            // A leaf node has nothing to enter, so stepping in behaves like stepping over.
            if (CurrentCall.Children.Count == 0)
            {
                StepOver();
                return;
            }
            CurrentCall = CurrentCall.Children[0];
        }

        public void StepNextRow()
        {
            // Uses the innermost row context, the first one on the stack. It assumes one exists,
            // so CanStepNextRow should be checked first.
            var rowContext = Session.EvaluationContextStack.FirstOrDefault(i => i.IsRowContext);
            rowContext.RowIndex++;
        }

        public void StepOut()
        {
            CurrentCall = ParentCall;
        }

        /// <summary>
        /// Checks if a function only has literals, variables, keywords or table references as arguments (eg. need no sub-expression evaluation)
        /// </summary>
        private bool IsSimpleFunction(FunctionNode fn)
        {
            if (fn.ArgCount == 0) return true;
            if (fn.Args.All(a => a is LiteralNode || a is VariableRefNode || a is KeywordNode || a.EvaluationRule.Type == Dax.Analyzer.EvaluationRuleType.TableRef)) return true;
            return false;
        }

        /// <summary>
        /// Moves to the next sibling node, active ones only unless the current node is inactive.
        /// Walking upward stops at a measure reference or a user-defined function boundary. If no
        /// sibling is found, it descends into the first active child.
        /// </summary>
        public void StepOver()
        {
            // If the current node is a measure reference or a simple function call, skip its sub-expressions
            bool simpleFunction = CurrentCall.DaxNode is MeasureRefNode || (CurrentCall.DaxNode is FunctionNode fn && IsSimpleFunction(fn));

            // When we done with single-stepping through a context, return back along the stack, until we find an active sibling node.
            // If found, move to that node.
            var currentIsInActive = CurrentCall.IsInactive;
            var c = CurrentCall;
            for (CallTreeNode p = ParentCall; p != null; p = p.Parent)
            {
                var idx = p.Children.IndexOf(c);
                // An inactive starting node may move on to inactive siblings; an active one skips
                // them.
                var s = p.Children.Skip(idx + 1).FirstOrDefault(c => currentIsInActive || !c.IsInactive);
                if (s != null)
                {
                    StepBackStack.Push(CurrentCall);
                    suspendContextChangedEvent = true;
                    CurrentCall = s;
                    suspendContextChangedEvent = false;
                    return;
                }

                // If there's no sibling node to move to, we move to the first child of an arithmetic node:
                if (c == CurrentCall && c.Type == CallTreeNodeType.Arithmetic && c.Children.Count > 0)
                {
                    CurrentCall = c.Children[0];
                    return;
                }

                // Keep going up to the parent:
                if (p.DaxNode is MeasureRefNode || p.Type == CallTreeNodeType.UserDefinedFunction) break;
                c = p;
            }

            // Otherwise, move to the first active sub-expression of the current node
            // (unless it is a measure reference or a simple function evaluation):
            if (CurrentCall.Children.Count > 0 && !simpleFunction)
            {
                var c2 = CurrentCall.Children.FirstOrDefault(c => !c.IsInactive);
                if (c2 != null)
                {
                    StepBackStack.Push(CurrentCall);
                    suspendContextChangedEvent = true;
                    CurrentCall = c2;
                    suspendContextChangedEvent = false;
                }
            }
        }

        public void StepPreviousRow()
        {
            var rowContext = Session.EvaluationContextStack.FirstOrDefault(i => i.IsRowContext);
            rowContext.RowIndex--;
        }
    }
#pragma warning restore 1591
}
