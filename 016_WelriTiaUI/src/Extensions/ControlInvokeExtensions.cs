namespace WelriTia.UI.Extensions
{
    internal static class ControlInvokeExtensions
    {
        /// <summary>Runs the action on the control's UI thread: at once when already there, else through Invoke.</summary>
        public static void InvokeIfRequired(this Control control, Action action)
        {
            if (control.InvokeRequired) control.Invoke(action);
            else action();
        }
    }
}
