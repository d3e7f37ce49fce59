/*
 * Shows a dialog that asks for a toolbar name, with OK and Cancel setting the dialog result, and
 * reports itself to the DevExpress bar system as a bar object that never asks for menus to close.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraBars.Controls;
using System;
using System.Windows.Forms;

namespace WelriTia.UI.Dialogs
{
    public partial class BarForm : XtraForm, IBarObject
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used.
        /// </summary>
        private BarManager manager;

        public BarForm()
        {
            InitializeComponent();
        }

        public BarForm(BarManager manager) : this()
        {
            this.manager = manager;
        }

        private void BarForm_Load(object sender, EventArgs e)
        {
            // Selects the prefilled name so typing replaces it.
            textEditToolbarName.SelectAll();
        }

        public virtual BarManager Manager
        {
            get { return manager; }
        }

        bool IBarObject.IsBarObject { get { return true; } }
        /// <summary>
        /// Returning false here and on outer clicks keeps open bar menus from closing.
        /// </summary>
        bool IBarObject.ShouldCloseOnLostFocus(Control newFocus)
        {
            return false;
        }

        BarMenuCloseType IBarObject.ShouldCloseMenuOnClick(MouseInfoArgs e, Control child)
        {
            return BarMenuCloseType.None;
        }

        bool IBarObject.ShouldCloseOnOuterClick(Control control, MouseInfoArgs e)
        {
            return false;
        }
    }
}
