using DevExpress.XtraTreeList.Nodes;

namespace WelriTia.UI.Dialogs
{
    public static class TreeListNodeExtension
    {
        /// <summary>The node's place in the tree: its index under each parent from the top, as "0/2/1".</summary>
        public static string GetPath(this TreeListNode node)
        {
            var indexes = new List<int>();
            for (var n = node; n != null; n = n.ParentNode)
                indexes.Insert(0, n.ParentNode != null ? n.ParentNode.Nodes.IndexOf(n) : n.TreeList?.Nodes.IndexOf(n) ?? 0);
            return string.Join("/", indexes);
        }
    }
}
