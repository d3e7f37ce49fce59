using System;
using WelriTia.TOMWrapper;

namespace WelriTia.UI.Events
{
    /// <summary>Raised before the quick editor leaves the property (or object) it edits.</summary>
    internal class EditObjectPropertyChangingEventArgs(IExpressionObject editObject, ExpressionProperty property) : EventArgs
    {
        public IExpressionObject EditObject { get; } = editObject;
        public ExpressionProperty Property { get; } = property;
    }
}
