/*
 * Holds the root of a call tree and the currently selected node. Setting Current raises
 * CurrentChanged only when the node actually changes, and Clear and Init go through that setter so
 * listeners are told.
 */
namespace Dax.Debugger
{
    using System;

    internal class CallTree
    {
        public CallTreeNode Root { get; private set; }

        private CallTreeNode current;
        public CallTreeNode Current
        {
            get { return current; }
            set
            {
                if (value == this.current)
                {
                    return;
                }

                this.current = value;
                CurrentChanged?.Invoke(this, new EventArgs());
            }
        }

        public void Clear()
        {
            Root = null;
            Current = null;
        }

        public void Init(CallTreeNode root)
        {
            this.Root = root;
            this.Current = root;
        }

        public event EventHandler CurrentChanged;
    }
}
