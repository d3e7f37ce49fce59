using System;
using System.Linq;
using System.Windows.Forms;
using WelriTia.UI.Services;

namespace WelriTia.UI.Views
{
    public partial class BaseUIView
    {
        /// <summary>
        /// The view's child control of type T, created the first time (filling the view, initialized by
        /// <paramref name="init"/>) so that a view hosting several editors creates only those it shows.
        /// </summary>
        protected T GetOrAddControl<T>(Action<T> init = null) where T : Control, new()
        {
            var control = Controls.OfType<T>().FirstOrDefault();
            if (control != null) return control;
            control = new T { Dock = DockStyle.Fill };
            init?.Invoke(control);
            Controls.Add(control);
            // the filling control docks last, inside the view's toolbars
            control.BringToFront();
            return control;
        }

        /// <summary>Whether <see cref="GetOrAddControl{T}"/> has created the control yet.</summary>
        protected bool IsControlCreated<T>() where T : Control => Controls.OfType<T>().Any();

        /// <summary>Brings the view forward: its document is activated, or its tool window shown.</summary>
        protected void EnsureIsVisible()
        {
            if (Program.DesignMode) return;
            Program.DI<IViewService>()?.GoTo(this);
        }
    }
}
