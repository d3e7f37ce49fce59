// Stands in for DevExpress (DevExpress.XtraEditors.Popup, .ViewInfo, DevExpress.Utils.Win): the popup
// form of popup editors, the checked list box's item layout, the file dialog base and the settings loader.
using System;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace DevExpress.Utils.Win
{
    /// <summary>A control that opens a popup window.</summary>
    public interface IPopupControl { Control PopupWindow { get; } }
    public enum PopupToolWindowAnchor { Default, Manual, Center, TopLeft, TopCenter, TopRight, Left, Right, BottomLeft, BottomCenter, BottomRight, Top, Bottom }
}

namespace DevExpress.XtraEditors.Popup
{
    /// <summary>The borderless tool form a PopupContainerEdit shows its popup control on.</summary>
    public class PopupContainerForm : Form
    {
        public PopupContainerForm(PopupContainerEdit ownerEdit)
        {
            OwnerEdit = ownerEdit;
            FormBorderStyle = FormBorderStyle.None; ShowInTaskbar = false; StartPosition = FormStartPosition.Manual; KeyPreview = true;
            KeyDown += (s, e) => { if (e.KeyCode == Keys.Escape) OwnerEdit.CancelPopup(); };
        }
        public PopupContainerEdit OwnerEdit { get; }
        protected override bool ShowWithoutActivation => !(OwnerEdit.Properties.FocusPopupControl);
    }
}

namespace DevExpress.XtraEditors.ViewInfo
{
    /// <summary>The layout of a CheckedListBoxControl's items: each item's bounds and check box.</summary>
    public class CheckedListBoxViewInfo
    {
        readonly CheckedListBoxControl list;
        public CheckedListBoxViewInfo(CheckedListBoxControl list) { this.list = list; }
        public class CheckArgsInfo { public Rectangle Bounds { get; set; } }
        public class CheckedItemInfo
        {
            public int Index { get; set; }
            public Rectangle Bounds { get; set; }
            public CheckArgsInfo CheckArgs { get; } = new CheckArgsInfo();
            public CheckState CheckState { get; set; }
        }
        /// <summary>The item under the point (client coordinates), or null.</summary>
        public object GetItemInfoByPoint(Point p)
        {
            int i = list.IndexFromPoint(p);
            if (i < 0 || i >= list.Items.Count) return null;
            var r = list.GetItemRectangle(i);
            var size = CheckBoxRenderer.GetGlyphSize(Graphics.FromHwnd(list.Handle), System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal);
            var info = new CheckedItemInfo { Index = i, Bounds = r, CheckState = list.GetItemCheckState(i) };
            info.CheckArgs.Bounds = new Rectangle(r.X + 1, r.Y + (r.Height - size.Height) / 2, size.Width + 2, size.Height);
            return info;
        }
    }
}

namespace DevExpress.XtraEditors
{
    /// <summary>Base of the file dialogs: the settings shared by open and save dialogs over a WinForms FileDialog.</summary>
    public abstract class FileDialogBase : Component
    {
        protected FileDialogBase(FileDialog dialog) { Dialog = dialog; }
        protected FileDialog Dialog { get; }
        public string FileName { get => Dialog.FileName; set => Dialog.FileName = value; }
        public string[] FileNames => Dialog.FileNames;
        public string Filter { get => Dialog.Filter; set => Dialog.Filter = value; }
        public int FilterIndex { get => Dialog.FilterIndex; set => Dialog.FilterIndex = value; }
        public string Title { get => Dialog.Title; set => Dialog.Title = value; }
        public string InitialDirectory { get => Dialog.InitialDirectory; set => Dialog.InitialDirectory = value; }
        public string DefaultExt { get => Dialog.DefaultExt; set => Dialog.DefaultExt = value; }
        public bool CheckPathExists { get => Dialog.CheckPathExists; set => Dialog.CheckPathExists = value; }
        public bool CheckFileExists { get => Dialog.CheckFileExists; set => Dialog.CheckFileExists = value; }
        public bool ValidateNames { get => Dialog.ValidateNames; set => Dialog.ValidateNames = value; }
        public bool RestoreDirectory { get => Dialog.RestoreDirectory; set => Dialog.RestoreDirectory = value; }
        public bool AddExtension { get => Dialog.AddExtension; set => Dialog.AddExtension = value; }
        public DialogResult ShowDialog() => Dialog.ShowDialog();
        public DialogResult ShowDialog(IWin32Window owner) => Dialog.ShowDialog(owner);
        protected override void Dispose(bool disposing) { if (disposing) Dialog.Dispose(); base.Dispose(disposing); }
    }

    static class WindowsFormsSettingsLoader
    {
        /// <summary>Sets each WindowsFormsSettings property named by an appSettings key "WindowsFormsSettings.Name".</summary>
        internal static void Load()
        {
            const string prefix = "WindowsFormsSettings.";
            var settings = ConfigurationManager.AppSettings;
            foreach (var key in settings.AllKeys.Where(k => k.StartsWith(prefix, StringComparison.Ordinal)))
            {
                var prop = typeof(WindowsFormsSettings).GetProperty(key.Substring(prefix.Length), BindingFlags.Public | BindingFlags.Static);
                if (prop == null || !prop.CanWrite) continue;
                var conv = TypeDescriptor.GetConverter(prop.PropertyType);
                if (conv.CanConvertFrom(typeof(string))) prop.SetValue(null, conv.ConvertFromInvariantString(settings[key]));
            }
        }
    }
}

namespace DevExpress.LookAndFeel.Design
{
    /// <summary>Whether the application settings load by themselves when the first form is created.</summary>
    public static class ApplicationSettingsHelper { public static bool DisableApplicationSettingsAutoLoading { get; set; } }
}
