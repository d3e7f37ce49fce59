/*
 * Finds a form to work with: the active form, else the most recently opened modal form, else the
 * first open form, else null. The handle getter marshals through Invoke off the form's thread and
 * returns IntPtr.Zero when there is no form.
 */
using System;
using System.Windows.Forms;

namespace WelriTia.Shared
{
    internal static class FormHelper
    {
        public static IntPtr GetActiveFormHandle()
        {
            var form = GetActiveForm();
            if (form == null)
                return IntPtr.Zero;
            if (form.InvokeRequired)
                return (IntPtr)form.Invoke(() => form.Handle);
            return form.Handle;
        }

        public static Form GetActiveForm()
        {
            if (Form.ActiveForm != null)
                return Form.ActiveForm;

            // Look for any modal forms:
            for (var i = Application.OpenForms.Count - 1; i >= 0; i--)
            {
                var form = Application.OpenForms[i];
                if (form is not null && form.Modal) return Application.OpenForms[i];
            }

            // If none found, return the main form (if any)
            if (Application.OpenForms.Count > 0)
                return Application.OpenForms[0];

            return null;
        }
    }
}
