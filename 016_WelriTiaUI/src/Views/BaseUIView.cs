using System.ComponentModel;
using DevExpress.LookAndFeel;
using DevExpress.Utils.Frames;
using DevExpress.XtraEditors;

namespace WelriTia.UI.Views
{
    /// <summary>
    /// The base of the program's views, documents and tool windows alike: a caption, the hooks the
    /// view service calls while the view is open (RegisterView / UnregisterView), a one-time
    /// InitView once the view has a handle, and the skin it is drawn in (OnSkinChanged).
    /// </summary>
    public partial class BaseUIView : XtraUserControl
    {
        private string caption;
        private bool initialized;

        public virtual string Caption { get => caption ?? Text; set => caption = value; }

        /// <summary>True for views that show data read through the semantic model.</summary>
        public virtual bool ShowSemanticNotice => false;

        /// <summary>The components of the view's designer part.</summary>
        protected virtual ComponentCollection Components => null;

        protected bool CurrentSkinIsDark => FrameHelper.IsDarkSkin(UserLookAndFeel.Default);

        private static int lastSequenceId;

        /// <summary>Identifies the view by its order of creation (documents are told apart by it).</summary>
        public int SequenceId { get; } = System.Threading.Interlocked.Increment(ref lastSequenceId);

        /// <summary>Runs once, when the view first gets a handle.</summary>
        protected virtual void InitView() { }

        /// <summary>Called by the view service when the view opens: subscribe to services here.</summary>
        internal virtual void RegisterView() { }

        /// <summary>Called by the view service when the view closes: undo what RegisterView did.</summary>
        internal virtual void UnregisterView() { }

        protected virtual void OnSkinChanged(string skinName, bool isDark) { }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (initialized || DesignMode) return;
            initialized = true;
            InitView();
            UserLookAndFeel.Default.StyleChanged += LookAndFeel_StyleChanged;
            OnSkinChanged(UserLookAndFeel.Default.ActiveSkinName, CurrentSkinIsDark);
        }

        private void LookAndFeel_StyleChanged(object sender, EventArgs e)
        {
            if (!IsDisposed) OnSkinChanged(UserLookAndFeel.Default.ActiveSkinName, CurrentSkinIsDark);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) UserLookAndFeel.Default.StyleChanged -= LookAndFeel_StyleChanged;
            base.Dispose(disposing);
        }
    }

    /// <summary>The view a view-service event is about.</summary>
    public class ViewEventArgs(BaseUIView view) : EventArgs
    {
        public BaseUIView View { get; } = view;
    }
}
