using System.Collections;
using DevExpress.XtraEditors;
using WelriTia.UI.Resources;

namespace WelriTia.UI.Services
{
    /// <summary>
    /// Shows a value a script outputs (or a text such as the DAX a query sent): a text as text, a list as its
    /// items beside the selected item's properties, any other object as its properties. "Copy to clipboard"
    /// copies what is shown; "Don't show more outputs" stops further outputs of the running script
    /// (<see cref="DontShow"/>). A form shown with autoClose closes once it loses the focus.
    /// </summary>
    internal class ScriptOutputForm : XtraForm
    {
        /// <summary>Whether the user asked, on the last form shown, to see no further outputs.</summary>
        public static bool DontShow { get; private set; }

        private readonly object value;
        private readonly CheckEdit chkDontShow;

        private ScriptOutputForm(object value, string caption, bool autoClose)
        {
            this.value = value;
            Text = string.IsNullOrEmpty(caption) ? DesignerStrings.ScriptOutputForm_this_Text : caption;
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(700, 500);
            ShowInTaskbar = false;

            var dataSplitter = new SplitContainer { Dock = DockStyle.Fill };
            dataSplitter.Panel1.Text = DesignerStrings.ScriptOutputForm_dataSplitter_Panel1_Text;
            dataSplitter.Panel2.Text = DesignerStrings.ScriptOutputForm_dataSplitter_Panel2_Text;
            var properties = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };
            switch (value)
            {
                case string text:
                    dataSplitter.Panel2Collapsed = true;
                    dataSplitter.Panel1.Controls.Add(new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Text = text });
                    break;
                case IEnumerable items:
                    var list = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
                    foreach (var item in items) list.Items.Add(item ?? "");
                    list.SelectedIndexChanged += (_, _) => properties.SelectedObject = list.SelectedItem;
                    if (list.Items.Count > 0) list.SelectedIndex = 0;
                    dataSplitter.Panel1.Controls.Add(list);
                    dataSplitter.Panel2.Controls.Add(properties);
                    break;
                default:
                    dataSplitter.Panel1Collapsed = true;
                    properties.SelectedObject = value;
                    dataSplitter.Panel2.Controls.Add(properties);
                    break;
            }

            var bottom = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            var btnClose = new SimpleButton { Text = DesignerStrings.ScriptOutputForm_btnClose_Text, DialogResult = DialogResult.OK, AutoSize = true };
            var btnCopy = new SimpleButton { Text = DesignerStrings.ScriptOutputForm_btnCopy_Text, AutoSize = true };
            btnCopy.Click += (_, _) => Clipboard.SetText(AsText(this.value));
            chkDontShow = new CheckEdit { Width = 220, Visible = !autoClose };
            chkDontShow.Properties.Caption = DesignerStrings.ScriptOutputForm_chkDontShow_Properties_Caption;
            new ToolTip().SetToolTip(chkDontShow, DesignerStrings.ScriptOutputForm_chkDontShow_ToolTip);
            bottom.Controls.AddRange([btnClose, btnCopy, chkDontShow]);
            Controls.AddRange([dataSplitter, bottom]);
            AcceptButton = CancelButton = btnClose;
            if (autoClose) Deactivate += (_, _) => Close();
        }

        private static string AsText(object value) => value switch
        {
            null => "",
            string text => text,
            IEnumerable items => string.Join(Environment.NewLine, items.Cast<object>().Select(i => i?.ToString() ?? "")),
            _ => value.ToString()
        };

        /// <summary>Shows the value in a new form over the active one and waits until it is closed.</summary>
        public static void ShowObject(object value, string caption, bool autoClose)
        {
            using var form = new ScriptOutputForm(value, caption, autoClose);
            form.ShowDialog(Form.ActiveForm);
            DontShow = form.chkDontShow.Checked;
        }
    }
}
