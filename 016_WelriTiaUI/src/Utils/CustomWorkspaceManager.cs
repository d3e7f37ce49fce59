using System.ComponentModel;
using DevExpress.Utils;

namespace WelriTia.UI.Utils
{
    /// <summary>The main form's workspace (window layout) manager.</summary>
    internal class CustomWorkspaceManager : WorkspaceManager
    {
        public CustomWorkspaceManager(IContainer container) : base(container) { }
    }
}
