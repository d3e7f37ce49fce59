using WelriTia.TOMWrapper;
using System;

namespace WelriTia.UI.Views.Diagram
{
    /// <summary>
    /// Event arguments for the DragToCreateRelationship event. Indicates which column the user dragged from,
    /// and which column the user dropped on.
    /// </summary>
    public class CreateRelationshipDragEventArgs : EventArgs
    {
        /// <summary>
        /// The column that was clicked and dragged in order to initiate the creation of a new relationship
        /// </summary>
        public Column FromColumn { get; }

        /// <summary>
        /// The column that the user dropped on to create a new relationship
        /// </summary>
        public Column ToColumn { get; }

        /// <summary>
        /// Creates a new instance of CreateRelationshipDragEventArgs
        /// </summary>
        public CreateRelationshipDragEventArgs(Column fromColumn, Column toColumn)
        {
            // Both columns are stored as passed, with no null check and no test that they differ
            // or sit in different tables, so handlers must screen a drop onto the same column.
            FromColumn = fromColumn;
            ToColumn = toColumn;
        }
    }
}
