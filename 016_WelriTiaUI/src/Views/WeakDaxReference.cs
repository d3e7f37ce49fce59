/*
 * Holds a DAX-dependent object through a weak reference, together with the expression property it
 * concerns, so keeping this reference does not keep the object alive.
 */
using DevExpress.XtraDiagram;
using System;
using WelriTia.TOMWrapper;
using WelriTia.TOMWrapper.Utils;

namespace WelriTia.UI.Views
{
    public class WeakDaxReference
    {
        private WeakReference<IDaxDependantObject> _object;

        public ExpressionProperty Property { get; private set; }
        public IDaxDependantObject Object {
            get
            {
                // A null object at construction leaves _object null, so this returns null. It also
                // returns null once the target has been collected.
                if (_object == null) return null;
                if (_object.TryGetTarget(out var target)) return target;
                return null;
            }
        }

        public WeakDaxReference(IDaxDependantObject obj, ExpressionProperty property)
        {
            Property = property;
            _object = obj == null ? null : new WeakReference<IDaxDependantObject>(obj);
        }
    }
}
