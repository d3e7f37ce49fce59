/*
 * A TabularTree whose node change, insertion and removal callbacks all do nothing. It only passes
 * the handler to the base constructor.
 */
using Microsoft.AnalysisServices.Tabular;

namespace WelriTia.TOMWrapper
{
    class NullTree : TabularTree
    {
        public NullTree(TabularModelHandler handler) : base(handler) { }
        public override void OnNodesChanged(ITabularObject nodeItem) { }
        public override void OnNodesInserted(ITabularObject parent, params ITabularObject[] children) { }
        public override void OnNodesRemoved(ITabularObject parent, params ITabularObject[] children) { }
    }
}
