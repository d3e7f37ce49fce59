/*
 * Extends a TreeList so that expanding a node raises DynamicLoadNode to fill in its children. Each
 * loaded node is cached, so later expands skip the event unless LoadOnEveryExpand is set. While
 * expandingNodes is non-empty, a 50 ms timer advances an eight-frame spinner, which is drawn in
 * place of the image of any node whose StateImageIndex is -1. A CanCheckNode event decides for
 * each node whether it has a checkbox. Both the drawing override and the custom view info consult
 * it, so a refused node neither shows a box nor gets a check area.
 */
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.ViewInfo;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WelriTia.UI.Utils;
using Timer = System.Windows.Forms.Timer;

namespace WelriTia.UI.Controls
{
    internal class TreeListDynamicLoad : TreeList
    {
        private readonly Timer animationTimer;

        private int imageRotation = 0;

        /// <summary>
        /// Nodes that have already been loaded; the set is emptied only by ClearExpandCache.
        /// </summary>
        private HashSet<TreeListNode> cachedNodes = new HashSet<TreeListNode>();
        /// <summary>
        /// Nodes whose DynamicLoadNode handler is running; this blocks a re-entrant load of the
        /// same node.
        /// </summary>
        private HashSet<TreeListNode> expandingNodes = new HashSet<TreeListNode>();

        public bool LoadOnEveryExpand { get; set; }

        public TreeListDynamicLoad()
        {
            this.OptionsView.AnimationType = TreeListAnimationType.AnimateAllContent;

            animationTimer = new Timer();
            animationTimer.Interval = 50;
            animationTimer.Tick += AnimationTimer_Tick;
        }

        protected override void RaiseCustomDrawNodeImages(CustomDrawNodeImagesEventArgs e)
        {            
            if (e.StateImageIndex == -1)
            {
                e.Cache.DrawImage(ImageUtils.GetSpinnerImage(imageRotation), e.Bounds);
                e.Handled = true;
            }
        }

        protected override bool RaiseBeforeExpand(TreeListNode node)
        {
            // A load happens when the node is not already mid-load and either LoadOnEveryExpand is
            // on or the node has never been loaded.
            if (!expandingNodes.Contains(node) && !(LoadOnEveryExpand == false && cachedNodes.Contains(node)))
            {
                expandingNodes.Add(node);
                // The timer starts before the handler runs but is not stopped here; it is switched
                // off on the next UpdateAnimationTimer call, which EndUnboundLoad makes.
                UpdateAnimationTimer();
                DynamicLoadNode?.Invoke(this, new NodeEventArgs(node));
                cachedNodes.Add(node);
                expandingNodes.Remove(node);
            }
            // Base handling runs whether or not a load happened.
            return base.RaiseBeforeExpand(node);
        }

        private void UpdateAnimationTimer()
        {
            animationTimer.Enabled = expandingNodes.Count != 0;
        }

        public event System.EventHandler<NodeEventArgs> DynamicLoadNode;

        public override void EndUnboundLoad()
        {
            base.EndUnboundLoad();
            UpdateAnimationTimer();
        }

        private void AnimationTimer_Tick(object sender, System.EventArgs e)
        {
            // The frame index cycles from 0 to 7, and each tick invalidates only the visible
            // spinner nodes so they repaint with the next frame.
            imageRotation = (imageRotation + 1) % 8;
            for (var i = 0; i < ViewInfo.VisibleRowCount; i++)
            {
                var node = GetNodeByVisibleIndex(TopVisibleNodeIndex + i);

                if (node != null && node.StateImageIndex == -1)
                    InvalidateNode(node);
            }
        }

        public event System.EventHandler<CheckNodeEventArgs> CanCheckNode;

        internal bool RaiseCanCheckNode(TreeListNode node)
        {
            // CanCheck starts true, so with no handler attached every node may be checked.
            var args = new CheckNodeEventArgs(node, node.CheckState, node.CheckState) { CanCheck = true };
            CanCheckNode?.Invoke(this, args);
            return args.CanCheck;
        }

        protected override void RaiseCustomDrawNodeCheckBox(CustomDrawNodeCheckBoxEventArgs e)
        {
            if(!RaiseCanCheckNode(e.Node))
            {
                // Prevent base class code from drawing checkbox
                e.Handled = true;
                return;
            }

            base.RaiseCustomDrawNodeCheckBox(e);
        }

        public void ClearExpandCache()
        {
            cachedNodes.Clear();
        }

        protected override TreeListViewInfo CreateViewInfo()
        {
            return new TreeListRemovableCheckboxViewInfo(this);
        }
    }

    internal class TreeListRemovableCheckboxViewInfo : TreeListViewInfo
    {
        public TreeListRemovableCheckboxViewInfo(TreeList treeList) : base(treeList)
        {
        }

        protected override void CalcCheckBoxBounds(RowInfo rInfo, Rectangle indentBounds)
        {
            base.CalcCheckBoxBounds(rInfo, indentBounds);

            if (TreeList is TreeListDynamicLoad tree && !tree.RaiseCanCheckNode(rInfo.Node))
            {
                // An empty rectangle leaves no hit area for the checkbox, matching the drawing
                // that was skipped.
                rInfo.CheckBounds = Rectangle.Empty;
                return;
            }
        }
    }
}
