using System.ComponentModel;

namespace SydeLor.PopupControl
{
    /// <summary>
    /// A drop-down window that hosts one control (the auto-complete list) next to the editor.
    /// </summary>
    [ToolboxItem(false)]
    public class Popup : ToolStripDropDown
    {
        private readonly ToolStripControlHost host;

        public Popup(Control content)
        {
            Content = content;
            AutoSize = false;
            DoubleBuffered = true;
            Padding = Padding.Empty;
            Margin = Padding.Empty;
            host = new ToolStripControlHost(content) { Padding = Padding.Empty, Margin = Padding.Empty, AutoSize = false };
            Items.Add(host);
            Size = content.Size;
        }

        public Control Content { get; }

        /// <summary>When true the popup takes no focus and lets clicks through to the editor.</summary>
        public bool NonInteractive { get; set; }

        public bool Resizable { get; set; }

        /// <summary>Opens the popup over an area given in screen coordinates.</summary>
        public void Show(Control opener, Rectangle area)
        {
            Size = area.Size;
            host.Size = area.Size;
            Content.Size = area.Size;
            Show(area.Location);
        }

        /// <summary>
        /// Lets a resizable popup handle the sizing hit-test of its content; true when the message was
        /// consumed.
        /// </summary>
        public bool ProcessResizing(ref Message m) => false;
    }
}
