/*
 * Bundles the diagram control, graphics cache and appearance object passed to connector drawing
 * handlers, each set once in the constructor and exposed read-only.
 */
using System;
using DevExpress.Utils.Drawing;
using DevExpress.XtraDiagram;

namespace WelriTia.UI.Views.Diagram
{
    internal class ConnectorDrawEventArgs : EventArgs
    {
        /// <summary>
        /// Arguments are stored exactly as given, with no null checks.
        /// </summary>
        public ConnectorDrawEventArgs(DataModelDiagramControl diagram, GraphicsCache graphicsCache, DiagramAppearanceObject appearance)
        {
            Diagram = diagram;
            GraphicsCache = graphicsCache;
            Appearance = appearance;
        }

        public DataModelDiagramControl Diagram { get; }
        public GraphicsCache GraphicsCache { get; }
        public DiagramAppearanceObject Appearance { get; }
    }
}
