using System.Collections.Generic;
using System.Linq;
using Dax.Analyzer;
using Dax.Analyzer.Ast;

namespace WelriTia.Shared.Services.Messages
{
    /// <summary>
    /// Resolves the root causes of cascading semantic messages.
    /// The semantic analysis only carries the immediate propagation source of a message and is not recursive,
    /// so the root cause is found by walking the chain of propagation until an error is found that does not
    /// itself propagate from another expression.
    /// </summary>
    internal sealed class RootCauseResolver
    {
        private readonly IReadOnlyDictionary<ReferencingObject, IReadOnlyList<DocumentMessage>> messagesByExpression;
        private readonly Dictionary<ReferencingObject, IReadOnlyList<ReferencingObject>> rootsByExpression = new();
        private readonly HashSet<ReferencingObject> inProgress = new();

        public RootCauseResolver(IReadOnlyDictionary<ReferencingObject, IReadOnlyList<DocumentMessage>> messagesByExpression)
        {
            this.messagesByExpression = messagesByExpression;
        }

        /// <summary>
        /// Returns the root cause error messages of a message. Empty, if the message is not a cascading error.
        /// </summary>
        public IReadOnlyList<ReferencingObject> RootCausesOf(DocumentMessage message)
        {
            // Only errors that were propagated from another expression, and that have an
            // expression of their own, can have root causes.
            if (message.Type != MessageType.Error || message.PropagatedFrom == null || message.ReferencingObject == null)
                return System.Array.Empty<ReferencingObject>();

            var roots = RootsOf(message.PropagatedFrom);
            // A chain that cannot be resolved, or one that leads back to this message's own
            // expression, is treated as not cascading.
            if (roots == null || roots.Contains(message.ReferencingObject))
                return System.Array.Empty<ReferencingObject>();

            return roots;
        }

        // Returns null, if the messages of the expression are not available (or containing a propagation cycle)
        private IReadOnlyList<ReferencingObject> RootsOf(ReferencingObject expression)
        {
            // Results are cached, including null, so unavailable expressions are not analysed
            // again.
            if (rootsByExpression.TryGetValue(expression, out var cached))
                return cached;

            // Reaching an expression that is still being resolved means the chain has a cycle, and
            // the whole chain resolves to null.
            if (!inProgress.Add(expression))
                return null; // Propagation cycle

            var roots = FindRoots(expression);

            // The marker is removed before caching. This way a cycle detected deeper down does not
            // leave the expression stuck in progress.
            inProgress.Remove(expression);
            rootsByExpression[expression] = roots;
            return roots;
        }

        private IReadOnlyList<ReferencingObject> FindRoots(ReferencingObject expression)
        {
            if (expression.Owner == null || expression.Owner.IsRemoved) return null;
            if (!messagesByExpression.TryGetValue(expression, out var messages)) return null;

            var errors = messages.Where(m => m.Type == MessageType.Error).ToList();
            // An expression with only warnings cannot explain an error propagated from it, so the
            // chain counts as unresolved.
            if (errors.Count == 0) return null;

            // If there is a direct error, then the expression is the root cause:
            if (errors.Any(m => m.PropagatedFrom == null))
                return new[] { expression };

            // Otherwise track the root cause of every error, which is propagated from another expression
            var roots = new List<ReferencingObject>();
            foreach (var propagatedFrom in errors.Select(m => m.PropagatedFrom).Distinct())
            {
                var originRoots = RootsOf(propagatedFrom);
                // A single unresolved origin makes the whole result null rather than partial.
                if (originRoots == null) return null;
                foreach (var root in originRoots)
                {
                    // Roots keep their first-seen order, and duplicates from different origins are
                    // merged.
                    if (!roots.Contains(root)) roots.Add(root);
                }
            }

            return roots;
        }
    }
}
