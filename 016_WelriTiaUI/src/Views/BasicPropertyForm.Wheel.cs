using System;
using System.Windows.Forms;

namespace WelriTia.UI.Views;

internal partial class BasicPropertyForm
{
    /// <summary>
    /// Hands the control's mouse wheel to the form (through a <see cref="TextBoxWheel"/> on its window,
    /// attached once its handle exists), unless <paramref name="keep"/> says the control scrolls itself.
    /// </summary>
    private void PassWheelToForm(Control control, Func<bool> keep = null)
    {
        var wheel = new TextBoxWheel(this, keep);
        if (control.IsHandleCreated) wheel.AssignHandle(control.Handle);
        control.HandleCreated += (_, _) => wheel.AssignHandle(control.Handle);
        control.HandleDestroyed += (_, _) => wheel.ReleaseHandle();
    }

    /// <summary>
    /// Before a rebuild: no field of this form holds a clear back for later (each clear is written at
    /// once), so there is nothing to reconcile.
    /// </summary>
    private void ClearPendingClear()
    {
    }
}
