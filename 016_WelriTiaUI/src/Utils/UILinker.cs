using DevExpress.XtraBars;
using WelriTia.Shared.Services;

namespace WelriTia.UI.Utils
{
    /// <summary>
    /// Holds the links between the main form's bar items and their commands and refreshes their enabled,
    /// visible and caption state, all at once (Invalidate) or the edit commands only (InvalidateEdit).
    /// Refreshes are held back while a command runs (SuspendInvalidations / ResumeInvalidations).
    /// </summary>
    internal class UILinker(ITelemetry telemetry) : IUILinker
    {
        private static int suspended;
        private readonly List<SimpleLink> links = [];
        private readonly List<SimpleLink> editLinks = [];

        public static void SuspendInvalidations() => suspended++;
        public static void ResumeInvalidations() => suspended = Math.Max(0, suspended - 1);

        /// <summary>
        /// The focused control of the application's active form, looking inside containers. Mono names no
        /// active form where no window manager reports one (Xvfb); the form holding the focus is taken then.
        /// </summary>
        public static Control FindGlobalActiveControl()
        {
            Control control = Form.ActiveForm ?? Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.ContainsFocus);
            while (control is ContainerControl container && container.ActiveControl != null)
                control = container.ActiveControl;
            return control;
        }

        public Control GlobalActiveControl => FindGlobalActiveControl();

        public SimpleLink Link(BarButtonItem item, Action execute, Func<bool> enable = null, bool edit = false)
        {
            var link = new SimpleLink(telemetry, item, execute, enable);
            links.Add(link);
            if (edit) editLinks.Add(link);
            return link;
        }

        public bool IsLinked(BarItem item) => links.Any(l => l.Item == item);

        public void Invalidate()
        {
            if (suspended > 0) return;
            foreach (var link in links) link.Invalidate();
        }

        public void InvalidateEdit()
        {
            if (suspended > 0) return;
            foreach (var link in editLinks) link.Invalidate();
        }
    }
}
