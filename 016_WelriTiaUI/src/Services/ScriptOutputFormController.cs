/*
 * Shows objects from scripts in the output form until the user asks to stop, and adapts the host's
 * wait form and hourglass while the form is open.
 */
using WelriTia.Shared.Services;
using WelriTia.Shared.Scripting;
using WelriTia.UI.Utils;

namespace WelriTia.UI.Services
{
    public class ScriptOutputFormController : IScriptOutputForm
    {
        /// <summary>
        /// Once set from the form, this stays set and suppresses all later calls until Reset is
        /// called.
        /// </summary>
        public bool DontShow { get; private set; }

        public void Reset()
        {
            DontShow = false;
        }

        public void ShowObject(object value, string caption)
        {
            if (DontShow)
                return;

            // Wild hack to ensure the Script Output Form opens:
            Program.DI<IMessageDialogService>().SuspendWaitForm(() =>
            {
                // The hourglass is switched off only if it was on, and is restored only in that
                // case.
                var hourglassEnabled = Hourglass.Enabled;
                if (hourglassEnabled) Hourglass.Enabled = false;

                ScriptOutputForm.ShowObject(value, caption, autoClose: false);

                // Copies the user's choice from the form after it closes.
                DontShow = ScriptOutputForm.DontShow;
                if (hourglassEnabled) Hourglass.Enabled = true;
            });
        }
    }
}
