namespace WelriTia.UI.Dialogs;

partial class MetricViewImportDialog
{
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
        this.txtYamlPath = new DevExpress.XtraEditors.TextEdit();
        this.btnBrowse = new DevExpress.XtraEditors.SimpleButton();
        this.txtDatabricksHostName = new DevExpress.XtraEditors.TextEdit();
        this.txtDatabricksHttpPath = new DevExpress.XtraEditors.TextEdit();
        this.Root = new DevExpress.XtraLayout.LayoutControlGroup();
        this.layoutItemYamlPath = new DevExpress.XtraLayout.LayoutControlItem();
        this.layoutItemBrowse = new DevExpress.XtraLayout.LayoutControlItem();
        this.layoutItemHostName = new DevExpress.XtraLayout.LayoutControlItem();
        this.layoutItemHttpPath = new DevExpress.XtraLayout.LayoutControlItem();
        ((System.ComponentModel.ISupportInitialize)(this.validationProvider)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
        this.layoutControl1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.txtYamlPath.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.txtDatabricksHostName.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.txtDatabricksHttpPath.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.Root)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.layoutItemYamlPath)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.layoutItemBrowse)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.layoutItemHostName)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.layoutItemHttpPath)).BeginInit();
        this.SuspendLayout();
        // 
        // layoutControl1
        // 
        this.layoutControl1.Controls.Add(this.txtYamlPath);
        this.layoutControl1.Controls.Add(this.btnBrowse);
        this.layoutControl1.Controls.Add(this.txtDatabricksHostName);
        this.layoutControl1.Controls.Add(this.txtDatabricksHttpPath);
        this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.layoutControl1.Location = new System.Drawing.Point(0, 0);
        this.layoutControl1.Name = "layoutControl1";
        this.layoutControl1.Root = this.Root;
        this.layoutControl1.Size = new System.Drawing.Size(475, 113);
        this.layoutControl1.TabIndex = 0;
        // 
        // txtYamlPath
        // 
        this.txtYamlPath.Location = new System.Drawing.Point(88, 11);
        this.txtYamlPath.Name = "txtYamlPath";
        this.txtYamlPath.Size = new System.Drawing.Size(359, 20);
        this.txtYamlPath.StyleController = this.layoutControl1;
        this.txtYamlPath.TabIndex = 0;
        // 
        // btnBrowse
        // 
        this.btnBrowse.Location = new System.Drawing.Point(361, 35);
        this.btnBrowse.MaximumSize = new System.Drawing.Size(86, 0);
        this.btnBrowse.Name = "btnBrowse";
        this.btnBrowse.Size = new System.Drawing.Size(86, 22);
        this.btnBrowse.StyleController = this.layoutControl1;
        this.btnBrowse.TabIndex = 1;
        this.btnBrowse.Text = DesignerStrings.MetricViewImportDialog_btnBrowse_Text;
        this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
        // 
        // txtDatabricksHostName
        // 
        this.txtDatabricksHostName.Location = new System.Drawing.Point(94, 61);
        this.txtDatabricksHostName.Name = "txtDatabricksHostName";
        this.txtDatabricksHostName.Properties.NullValuePrompt = DesignerStrings.MetricViewImportDialog_txtDatabricksHostName_Properties_NullValuePrompt;
        this.txtDatabricksHostName.Size = new System.Drawing.Size(353, 20);
        this.txtDatabricksHostName.StyleController = this.layoutControl1;
        this.txtDatabricksHostName.TabIndex = 2;
        // 
        // txtDatabricksHttpPath
        // 
        this.txtDatabricksHttpPath.Location = new System.Drawing.Point(123, 85);
        this.txtDatabricksHttpPath.Name = "txtDatabricksHttpPath";
        this.txtDatabricksHttpPath.Properties.NullValuePrompt = DesignerStrings.MetricViewImportDialog_txtDatabricksHttpPath_Properties_NullValuePrompt;
        this.txtDatabricksHttpPath.Size = new System.Drawing.Size(324, 20);
        this.txtDatabricksHttpPath.StyleController = this.layoutControl1;
        this.txtDatabricksHttpPath.TabIndex = 3;
        // 
        // Root
        // 
        this.Root.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
        this.Root.GroupBordersVisible = false;
        this.Root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutItemYamlPath,
            this.layoutItemBrowse,
            this.layoutItemHostName,
            this.layoutItemHttpPath});
        this.Root.Name = "Root";
        this.Root.Size = new System.Drawing.Size(458, 116);
        this.Root.TextVisible = false;
        // 
        // layoutItemYamlPath
        // 
        this.layoutItemYamlPath.Control = this.txtYamlPath;
        this.layoutItemYamlPath.Location = new System.Drawing.Point(0, 0);
        this.layoutItemYamlPath.Name = "layoutItemYamlPath";
        this.layoutItemYamlPath.Size = new System.Drawing.Size(440, 24);
        this.layoutItemYamlPath.Text = DesignerStrings.MetricViewImportDialog_layoutItemYamlPath_Text;
        this.layoutItemYamlPath.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.AutoSize;
        this.layoutItemYamlPath.TextSize = new System.Drawing.Size(72, 13);
        this.layoutItemYamlPath.TextToControlDistance = 5;
        // 
        // layoutItemBrowse
        // 
        this.layoutItemBrowse.ContentHorzAlignment = DevExpress.Utils.HorzAlignment.Far;
        this.layoutItemBrowse.Control = this.btnBrowse;
        this.layoutItemBrowse.Location = new System.Drawing.Point(0, 24);
        this.layoutItemBrowse.Name = "layoutItemBrowse";
        this.layoutItemBrowse.Size = new System.Drawing.Size(440, 26);
        this.layoutItemBrowse.TextVisible = false;
        // 
        // layoutItemHostName
        // 
        this.layoutItemHostName.Control = this.txtDatabricksHostName;
        this.layoutItemHostName.Location = new System.Drawing.Point(0, 50);
        this.layoutItemHostName.Name = "layoutItemHostName";
        this.layoutItemHostName.Size = new System.Drawing.Size(440, 24);
        this.layoutItemHostName.Text = DesignerStrings.MetricViewImportDialog_layoutItemHostName_Text;
        this.layoutItemHostName.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.AutoSize;
        this.layoutItemHostName.TextSize = new System.Drawing.Size(78, 13);
        this.layoutItemHostName.TextToControlDistance = 5;
        // 
        // layoutItemHttpPath
        // 
        this.layoutItemHttpPath.Control = this.txtDatabricksHttpPath;
        this.layoutItemHttpPath.Location = new System.Drawing.Point(0, 74);
        this.layoutItemHttpPath.Name = "layoutItemHttpPath";
        this.layoutItemHttpPath.Size = new System.Drawing.Size(440, 24);
        this.layoutItemHttpPath.Text = DesignerStrings.MetricViewImportDialog_layoutItemHttpPath_Text;
        this.layoutItemHttpPath.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.AutoSize;
        this.layoutItemHttpPath.TextSize = new System.Drawing.Size(107, 13);
        this.layoutItemHttpPath.TextToControlDistance = 5;
        // 
        // MetricViewImportDialog
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.layoutControl1);
        this.Name = "MetricViewImportDialog";
        this.Size = new System.Drawing.Size(475, 113);
        ((System.ComponentModel.ISupportInitialize)(this.validationProvider)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
        this.layoutControl1.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.txtYamlPath.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.txtDatabricksHostName.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.txtDatabricksHttpPath.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.Root)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.layoutItemYamlPath)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.layoutItemBrowse)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.layoutItemHostName)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.layoutItemHttpPath)).EndInit();
        this.ResumeLayout(false);
    }

    private DevExpress.XtraLayout.LayoutControl layoutControl1;
    private DevExpress.XtraLayout.LayoutControlGroup Root;
    private DevExpress.XtraEditors.TextEdit txtYamlPath;
    private DevExpress.XtraLayout.LayoutControlItem layoutItemYamlPath;
    private DevExpress.XtraEditors.SimpleButton btnBrowse;
    private DevExpress.XtraLayout.LayoutControlItem layoutItemBrowse;
    private DevExpress.XtraEditors.TextEdit txtDatabricksHostName;
    private DevExpress.XtraLayout.LayoutControlItem layoutItemHostName;
    private DevExpress.XtraEditors.TextEdit txtDatabricksHttpPath;
    private DevExpress.XtraLayout.LayoutControlItem layoutItemHttpPath;
}
