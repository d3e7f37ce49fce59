namespace WelriTia.UI.Dialogs
{
    partial class BarForm
    {

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private DevExpress.XtraEditors.LabelControl labelControlToolbarName;
        public DevExpress.XtraEditors.TextEdit textEditToolbarName;
        public DevExpress.XtraEditors.SimpleButton simpleButtonOk;
        public DevExpress.XtraEditors.SimpleButton simpleButtonCancel;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            labelControlToolbarName = new DevExpress.XtraEditors.LabelControl();
            textEditToolbarName = new DevExpress.XtraEditors.TextEdit();
            simpleButtonOk = new DevExpress.XtraEditors.SimpleButton();
            simpleButtonCancel = new DevExpress.XtraEditors.SimpleButton();
            tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)textEditToolbarName.Properties).BeginInit();
            SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            tableLayoutPanel.AutoSize = true;
            tableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel.ColumnCount = 2;
            tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel.Controls.Add(labelControlToolbarName, 0, 0);
            tableLayoutPanel.Controls.Add(textEditToolbarName, 0, 1);
            tableLayoutPanel.Controls.Add(simpleButtonOk, 1, 2);
            tableLayoutPanel.Controls.Add(simpleButtonCancel, 0, 2);
            tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel.Name = "tableLayoutPanel";
            tableLayoutPanel.RowCount = 3;
            tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel.Size = new System.Drawing.Size(298, 118);
            tableLayoutPanel.TabIndex = 0;
            // 
            // labelControlToolbarName
            // 
            labelControlToolbarName.Anchor = System.Windows.Forms.AnchorStyles.Left;
            tableLayoutPanel.SetColumnSpan(labelControlToolbarName, 2);
            labelControlToolbarName.Location = new System.Drawing.Point(6, 6);
            labelControlToolbarName.Margin = new System.Windows.Forms.Padding(6);
            labelControlToolbarName.Name = "labelControlToolbarName";
            labelControlToolbarName.Size = new System.Drawing.Size(70, 13);
            labelControlToolbarName.TabIndex = 0;
            labelControlToolbarName.Text = DesignerStrings.BarForm_labelControlToolbarName_Text;
            // 
            // textEditToolbarName
            // 
            textEditToolbarName.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tableLayoutPanel.SetColumnSpan(textEditToolbarName, 2);
            textEditToolbarName.EditValue = "Custom 1";
            textEditToolbarName.Location = new System.Drawing.Point(3, 46);
            textEditToolbarName.Name = "textEditToolbarName";
            textEditToolbarName.Size = new System.Drawing.Size(292, 20);
            textEditToolbarName.TabIndex = 1;
            // 
            // simpleButtonOk
            // 
            simpleButtonOk.Anchor = System.Windows.Forms.AnchorStyles.Right;
            simpleButtonOk.AutoSize = true;
            simpleButtonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            simpleButtonOk.Location = new System.Drawing.Point(195, 90);
            simpleButtonOk.MinimumSize = new System.Drawing.Size(100, 25);
            simpleButtonOk.Name = "simpleButtonOk";
            simpleButtonOk.Size = new System.Drawing.Size(100, 25);
            simpleButtonOk.TabIndex = 2;
            simpleButtonOk.Text = DesignerStrings.BarForm_simpleButtonOk_Text;
            // 
            // simpleButtonCancel
            // 
            simpleButtonCancel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            simpleButtonCancel.AutoSize = true;
            simpleButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            simpleButtonCancel.Location = new System.Drawing.Point(89, 90);
            simpleButtonCancel.MinimumSize = new System.Drawing.Size(100, 25);
            simpleButtonCancel.Name = "simpleButtonCancel";
            simpleButtonCancel.Size = new System.Drawing.Size(100, 25);
            simpleButtonCancel.TabIndex = 3;
            simpleButtonCancel.Text = DesignerStrings.BarForm_simpleButtonCancel_Text;
            // 
            // BarForm
            // 
            AcceptButton = simpleButtonOk;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            CancelButton = simpleButtonCancel;
            ClientSize = new System.Drawing.Size(298, 118);
            Controls.Add(tableLayoutPanel);
            IconOptions.ShowIcon = false;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "BarForm";
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = DesignerStrings.BarForm_this_Text;
            Load += BarForm_Load;
            tableLayoutPanel.ResumeLayout(false);
            tableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)textEditToolbarName.Properties).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
