using System;
using System.Collections.Generic;
using System.Linq;
using Dax.Analyzer.Ast;
using Dax.Debugger;
using WelriTia.UI.Controls;

namespace WelriTia.UI.Services.Debugging
{
    /// <summary>
    /// Shows a debug session in the editor of the document it debugs: the current call tree node is
    /// selected in the text (and its view brought forward), and the node under the caret can be made the
    /// current one (step into selection). A node belongs to the document when its debug range names it,
    /// or, for a query, when its expression is part of the query's syntax tree.
    /// </summary>
    internal sealed class DebugCodePresenter(DaxEditor editor, DebugDocument document, Action goToView) : IDisposable
    {
        private IDebugSession session;

        public bool IsAttached => session != null;

        public void Attach(IDebugSession debugSession)
        {
            Detach();
            session = debugSession;
            session.DebugContextChanged += Session_DebugContextChanged;
            GotoNode(session.CallTree.Current, false);
        }

        public void Detach()
        {
            if (session == null) return;
            session.DebugContextChanged -= Session_DebugContextChanged;
            session = null;
        }

        private void Session_DebugContextChanged(object sender, DebugContextChangedEventArgs e)
        {
            if (session != null && (e.Type.HasFlag(DebugContextChangeType.CallTreePosition) || e.Type.HasFlag(DebugContextChangeType.Reset)))
                GotoNode(session.CallTree.Current, false);
        }

        /// <summary>The characters of the node in this document (the end inclusive), or null.</summary>
        private (int From, int To)? RangeOf(CallTreeNode node)
        {
            if (node?.Range is { } range) return range.Document == document ? (range.From, range.To) : null;
            if (document == DebugDocument.Query && node?.DaxNode is { FromChar: >= 0 } daxNode && daxNode.Ancestors(true).OfType<QueryNode>().Any())
                return (daxNode.FromChar, daxNode.ToChar);
            return null;
        }

        public void GotoNode(CallTreeNode node, bool forceRedraw)
        {
            if (RangeOf(node) is not var (from, to) || editor.IsDisposed) return;
            goToView();
            editor.daxscilla.SetSelection(to + 1, from);
            editor.daxscilla.ScrollCaret();
            if (forceRedraw) editor.daxscilla.Invalidate();
        }

        private static IEnumerable<CallTreeNode> All(CallTreeNode node) => node == null ? [] : node.Children.SelectMany(All).Prepend(node);

        /// <summary>The smallest call tree node of this document that holds the caret.</summary>
        private CallTreeNode NodeAtCaret()
        {
            var caret = editor.daxscilla.CurrentPosition;
            return All(session?.CallTree.Root)
                .Select(n => (Node: n, Range: RangeOf(n)))
                .Where(n => n.Range is var (from, to) && from <= caret && caret <= to + 1)
                .OrderBy(n => n.Range.Value.To - n.Range.Value.From)
                .Select(n => n.Node).FirstOrDefault();
        }

        public bool CanStepIntoSelection() => IsAttached && NodeAtCaret() is { } node && node != session.CallTree.Current;

        public void StepIntoSelection()
        {
            if (NodeAtCaret() is { } node) session.CallTree.Current = node;
        }

        public void Dispose() => Detach();
    }
}
