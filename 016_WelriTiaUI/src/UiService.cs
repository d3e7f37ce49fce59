using WelriTia.Shared.Services;

namespace WelriTia.UI
{
    /// <summary>
    /// Runs work on the UI thread, the one that owns the main form: Invoke waits for it, InvokeAsync and Post
    /// queue it. Post refuses (false) once the program is closing or the main form is gone.
    /// </summary>
    internal class UiService : IUiService
    {
        private static Control Form => Main.Singleton;

        public bool IsClosing { get; set; }

        public void Invoke(Action action)
        {
            if (Form is { InvokeRequired: true } form) form.Invoke(action);
            else action();
        }

        public T Invoke<T>(Func<T> action)
            => Form is { InvokeRequired: true } form ? (T)form.Invoke(action) : action();

        public void InvokeAsync(Action action) => Form.BeginInvoke(action);

        public bool Post(Action action)
        {
            var form = Form;
            if (IsClosing || form == null || form.IsDisposed || !form.IsHandleCreated) return false;
            form.BeginInvoke(action);
            return true;
        }
    }
}
