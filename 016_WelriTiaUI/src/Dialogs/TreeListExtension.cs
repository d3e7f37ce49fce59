/*
 * Writes every node of a DevExpress tree list to the console, one line per node, giving GetPath's
 * result and the hash code of the node's Tag.
 */
using DevExpress.XtraTreeList.Nodes;
using System.ComponentModel;
using System;
using DevExpress.XtraTreeList;

namespace WelriTia.UI.Dialogs
{
    [Localizable(false)]
    public static class TreeListExtension
    {
        public static void Dump(this TreeList list)
        {
            Dump(list.Nodes);
        }
        private static void Dump(TreeListNodes nodes)
        {
            foreach (TreeListNode nd in nodes)
            {
                Console.WriteLine($"{nd.GetPath()}: {nd.Tag.GetHashCode()}");
                // Recursing after the parent's line prints each parent before its descendants,
                // depth first.
                Dump(nd.Nodes);
            }
        }
    }
}
