/*
 * Event data that pairs an expression-bearing object with the expression property being edited on
 * it; both are fixed at construction.
 */
using System;

namespace WelriTia.TOMWrapper
{
    public class EditObjectExpressionEventArgs : EventArgs
    {
        public EditObjectExpressionEventArgs(IExpressionObject obj, ExpressionProperty property)
        {
            Property = property;
            Object = obj;
        }
        public IExpressionObject Object { get; }
        public ExpressionProperty Property { get; }
    }
}
