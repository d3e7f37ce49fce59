// Stands in for DevExpress (DevExpress.XtraTreeList): the drag data of nodes dragged out of a tree list.
using System.Collections.Generic;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
    /// <summary>The nodes a drag from a tree list carries, and the tree list they come from.</summary>
    public interface IDragNodesProvider
    {
        TreeList TreeList { get; }
        IReadOnlyList<TreeListNode> DragNodes { get; }
        int Count { get; }
    }
}
