using System;
using WelriTia.TOMWrapper;

namespace WelriTia.UI.Views
{
    /// <summary>
    /// This object holds a weak reference to an IExpressionObject.
    /// It prevents caching an IExpressionObject reference that is no longer part of the model.
    /// </summary>
    public class WeakEditObjectReference
    {
        private WeakReference<IExpressionObject> _object;
        public ExpressionProperty Property { get; private set; }
        public IExpressionObject Object
        {
            get
            {
                // This is null when the reference was created for a null object.
                if (_object == null) return null;
                // Once the object has been collected, this returns null instead of a stale
                // reference.
                return _object.TryGetTarget(out var target) ? target : null;
            }
        }
        public WeakEditObjectReference(IExpressionObject obj, ExpressionProperty property)
        {
            // The property is held strongly, so it stays readable after the object is gone.
            Property = property;
            _object = obj == null ? null : new WeakReference<IExpressionObject>(obj);
        }
    }
}
