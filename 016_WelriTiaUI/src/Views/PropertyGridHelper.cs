/*
 * Swaps a WinForms PropertyGrid's internal scroll bar for a DevExpress VScrollBar using
 * reflection. SwapPropertyGridScrollBar moves the new bar into the grid's view control, forwards
 * its Scroll events to the view's private OnScroll, and writes a MapProxy into the private
 * scrollBar field. The proxy looks like a WinForms VScrollBar to the grid but forwards each call,
 * property accessors included, to the DevExpress bar by matching name and parameter types.
 */
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Remoting.Services;
using System.Runtime.Remoting.Messaging;

namespace WelriTia.UI.Views
{
    public static class PropertyGridHelper
    {
        public static DevExpress.XtraEditors.VScrollBar SwapPropertyGridScrollBar(this PropertyGrid propertyGrid)
        {
            DevExpress.XtraEditors.VScrollBar xtraScrollBar = new DevExpress.XtraEditors.VScrollBar();
            // The view is taken as the third child control, and the field and method are looked up
            // by their private names, so this code depends on PropertyGrid internals.
            Control propertyGridView = propertyGrid.Controls[2];
            Type proertyGridType = propertyGridView.GetType();
            FieldInfo fieldInfo = proertyGridType.GetField("scrollBar", BindingFlags.Instance | BindingFlags.NonPublic);
            System.Windows.Forms.VScrollBar oldScrollBar = fieldInfo.GetValue(propertyGridView) as System.Windows.Forms.VScrollBar;
            propertyGridView.Controls.Remove(oldScrollBar);
            propertyGridView.Controls.Add(xtraScrollBar);
            MethodInfo onScrollMethodDescription = proertyGridType.GetMethod("OnScroll", BindingFlags.Instance | BindingFlags.NonPublic);
            xtraScrollBar.Scroll += (object obj, ScrollEventArgs e) =>
            {
                onScrollMethodDescription.Invoke(propertyGridView, new object[] { obj, e });
            };
            var proxy = MapProxy<System.Windows.Forms.VScrollBar, DevExpress.XtraEditors.VScrollBar>.Create(xtraScrollBar);
            // With the proxy written back into the field, the grid's own code drives the
            // DevExpress bar through that field.
            fieldInfo.SetValue(propertyGridView, proxy);
            return xtraScrollBar;
        }
    }

    public class MapProxy<T, U> :
      RealProxy
    {
        private readonly U _proxyObj;
        private readonly Type _proxyType = null;

        private MapProxy(U proxyObj)
            : base(typeof(T))
        {
            _proxyObj = proxyObj;
            _proxyType = _proxyObj.GetType();
        }

        /// <summary>
        /// The transparent proxy can be cast to T because the scroll bar types derive from
        /// MarshalByRefObject through Component.
        /// </summary>
        public static T Create(U proxyObj)
        {
            var mapProxy = new MapProxy<T, U>(proxyObj);
            return (T)mapProxy.GetTransparentProxy();
        }

        /// <summary>
        /// Calls are matched by method name and parameter types. A call that the target type
        /// does not expose returns the default value of its return type.
        /// </summary>
        public override IMessage Invoke(IMessage msg)
        {
            var methodCall = (IMethodCallMessage)msg;
            var proxyMethod = (MethodInfo)methodCall.MethodBase;
            var parameterTypes = Array.ConvertAll(proxyMethod.GetParameters(), p => p.ParameterType);
            var methodProxy = _proxyType.GetMethod(proxyMethod.Name, parameterTypes);
            if (methodProxy == null)
            {
                var returnType = proxyMethod.ReturnType;
                // For a method the target does not expose, value types get a new default instance,
                // such as 0 for an int getter. Void and reference types get null.
                var defaultValue = returnType.IsValueType && returnType != typeof(void) ? Activator.CreateInstance(returnType) : null;
                return new ReturnMessage(defaultValue, null, 0, methodCall.LogicalCallContext, methodCall);
            }

            return new ReturnMessage(
              methodProxy.Invoke(_proxyObj, methodCall.InArgs),
              null,
              0,
              methodCall.LogicalCallContext,
              methodCall);
        }
    }
}
