using System;
using System.Windows.Forms;

namespace WelriTia.UI.Views.Diagram
{
    /// <summary>A relationship connector was double-clicked, with the mouse event that did it.</summary>
    public class ConnectorDoubleClickEventArgs : EventArgs
    {
        public ConnectorDoubleClickEventArgs(RelationshipConnector connector, MouseEventArgs mouseEventArgs)
        {
            Connector = connector;
            MouseEventArgs = mouseEventArgs;
        }

        public RelationshipConnector Connector { get; }
        public MouseEventArgs MouseEventArgs { get; }
    }
}
