namespace WelriTia.UI.Views.Editors
{
    partial class DaxAutoComplete
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarCheckItem barFunctions;
        private DevExpress.XtraBars.BarCheckItem barTables;
        private DevExpress.XtraBars.BarCheckItem barColumns;
        private DevExpress.XtraBars.BarCheckItem barMeasures;
        private DevExpress.XtraBars.BarCheckItem barVariables;
        private SharedResources sharedResources1;
        private DevExpress.XtraBars.BarCheckItem barKeywords;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.barFunctions = new DevExpress.XtraBars.BarCheckItem();
            this.barTables = new DevExpress.XtraBars.BarCheckItem();
            this.barColumns = new DevExpress.XtraBars.BarCheckItem();
            this.barMeasures = new DevExpress.XtraBars.BarCheckItem();
            this.barVariables = new DevExpress.XtraBars.BarCheckItem();
            this.barKeywords = new DevExpress.XtraBars.BarCheckItem();
            this.barKPIs = new DevExpress.XtraBars.BarCheckItem();
            this.standaloneBarDockControl1 = new DevExpress.XtraBars.StandaloneBarDockControl();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.sharedResources1 = new WelriTia.UI.SharedResources(this.components);
            this.listBox = new WelriTia.UI.Views.Editors.ImageListBoxControlExtended();
            this.lblFilter = new WelriTia.UI.Views.Editors.LabelControlExtended();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.listBox)).BeginInit();
            this.SuspendLayout();
            // 
            // barManager
            // 
            this.barManager.AllowItemAnimatedHighlighting = false;
            this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1});
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.DockControls.Add(this.standaloneBarDockControl1);
            this.barManager.Form = this;
            this.barManager.Images = this.sharedResources1;
            this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barFunctions,
            this.barTables,
            this.barColumns,
            this.barMeasures,
            this.barVariables,
            this.barKeywords,
            this.barKPIs});
            this.barManager.MaxItemId = 8;
            // 
            // bar1
            // 
            this.bar1.BarItemHorzIndent = 1;
            this.bar1.BarItemVertIndent = 0;
            this.bar1.BarName = "Tools";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Standalone;
            this.bar1.FloatLocation = new System.Drawing.Point(112, 580);
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barFunctions),
            new DevExpress.XtraBars.LinkPersistInfo(this.barTables),
            new DevExpress.XtraBars.LinkPersistInfo(this.barColumns),
            new DevExpress.XtraBars.LinkPersistInfo(this.barMeasures),
            new DevExpress.XtraBars.LinkPersistInfo(this.barVariables),
            new DevExpress.XtraBars.LinkPersistInfo(this.barKeywords),
            new DevExpress.XtraBars.LinkPersistInfo(this.barKPIs)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DisableClose = true;
            this.bar1.OptionsBar.DisableCustomization = true;
            this.bar1.OptionsBar.DrawBorder = false;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.StandaloneBarDockControl = this.standaloneBarDockControl1;
            this.bar1.Text = "Tools";
            // 
            // barFunctions
            // 
            this.barFunctions.Caption = "Functions";
            this.barFunctions.Id = 1;
            this.barFunctions.ImageOptions.ImageIndex = 9;
            this.barFunctions.Name = "barFunctions";
            this.barFunctions.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.barItemCheckedChange);
            // 
            // barTables
            // 
            this.barTables.Caption = "Tables";
            this.barTables.Id = 2;
            this.barTables.ImageOptions.ImageIndex = 34;
            this.barTables.Name = "barTables";
            this.barTables.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.barItemCheckedChange);
            // 
            // barColumns
            // 
            this.barColumns.Caption = "Columns";
            this.barColumns.Id = 3;
            this.barColumns.ImageOptions.ImageIndex = 6;
            this.barColumns.Name = "barColumns";
            this.barColumns.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.barItemCheckedChange);
            // 
            // barMeasures
            // 
            this.barMeasures.Caption = "Measures";
            this.barMeasures.Id = 4;
            this.barMeasures.ImageOptions.ImageIndex = 28;
            this.barMeasures.Name = "barMeasures";
            this.barMeasures.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.barItemCheckedChange);
            // 
            // barVariables
            // 
            this.barVariables.Caption = "Variables";
            this.barVariables.Id = 5;
            this.barVariables.ImageOptions.ImageIndex = 78;
            this.barVariables.Name = "barVariables";
            this.barVariables.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.barItemCheckedChange);
            // 
            // barKeywords
            // 
            this.barKeywords.Caption = "Keywords";
            this.barKeywords.Id = 7;
            this.barKeywords.ImageOptions.ImageIndex = 79;
            this.barKeywords.Name = "barKeywords";
            this.barKeywords.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.barItemCheckedChange);
            // 
            // barKPIs
            // 
            this.barKPIs.Caption = "KPIs";
            this.barKPIs.Id = 8;
            this.barKPIs.ImageOptions.ImageIndex = 101;
            this.barKPIs.Name = "barKPIs";
            this.barKPIs.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.barItemCheckedChange);
            // 
            // standaloneBarDockControl1
            // 
            this.standaloneBarDockControl1.AutoSize = true;
            this.standaloneBarDockControl1.CausesValidation = false;
            this.standaloneBarDockControl1.Location = new System.Drawing.Point(0, 0);
            this.standaloneBarDockControl1.Manager = this.barManager;
            this.standaloneBarDockControl1.Margin = new System.Windows.Forms.Padding(0);
            this.standaloneBarDockControl1.Name = "standaloneBarDockControl1";
            this.standaloneBarDockControl1.Size = new System.Drawing.Size(167, 24);
            this.standaloneBarDockControl1.Text = "standaloneBarDockControl1";
            this.standaloneBarDockControl1.Visible = false;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager;
            this.barDockControlTop.Size = new System.Drawing.Size(150, 0);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 179);
            this.barDockControlBottom.Manager = this.barManager;
            this.barDockControlBottom.Size = new System.Drawing.Size(150, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
            this.barDockControlLeft.Manager = this.barManager;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 179);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(150, 0);
            this.barDockControlRight.Manager = this.barManager;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 179);
            // 
            // listBox
            // 
            this.listBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBox.ImageList = this.sharedResources1;
            this.listBox.Location = new System.Drawing.Point(0, 24);
            this.listBox.Name = "listBox";
            this.listBox.Size = new System.Drawing.Size(150, 155);
            this.listBox.TabIndex = 4;
            // 
            // lblFilter
            // 
            this.lblFilter.Appearance.Font = new System.Drawing.Font("Tahoma", 7.875F, System.Drawing.FontStyle.Bold);
            this.lblFilter.Appearance.Options.UseFont = true;
            this.lblFilter.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lblFilter.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblFilter.Location = new System.Drawing.Point(0, 0);
            this.lblFilter.Name = "lblFilter";
            this.lblFilter.Padding = new System.Windows.Forms.Padding(3);
            this.lblFilter.Size = new System.Drawing.Size(150, 24);
            this.lblFilter.TabIndex = 9;
            // 
            // DaxAutoComplete
            // 
            this.Controls.Add(this.standaloneBarDockControl1);
            this.Controls.Add(this.listBox);
            this.Controls.Add(this.lblFilter);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "DaxAutoComplete";
            this.Size = new System.Drawing.Size(150, 179);
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.listBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public DevExpress.XtraBars.BarManager barManager;
        internal DevExpress.XtraBars.StandaloneBarDockControl standaloneBarDockControl1;
        internal DevExpress.XtraBars.Bar bar1;
        private ImageListBoxControlExtended listBox;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private LabelControlExtended lblFilter;
        private DevExpress.XtraBars.BarCheckItem barKPIs;
    }
}
