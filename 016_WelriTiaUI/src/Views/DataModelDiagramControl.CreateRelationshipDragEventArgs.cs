/*
 * Event data pairing the column a drag starts on with the column it ends on.
 */
using System;
using WelriTia.TOMWrapper;

namespace WelriTia.UI.Views;
public class CreateRelationshipDragEventArgs(Column fromColumn, Column toColumn) : EventArgs
{
    public Column FromColumn { get; } = fromColumn;
    public Column ToColumn { get; } = toColumn;
}
