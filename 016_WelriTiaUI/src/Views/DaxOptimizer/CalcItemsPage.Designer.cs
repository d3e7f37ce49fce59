namespace WelriTia.UI.Views.DaxOptimizer {
    partial class CalcItemsPage {
        private System.ComponentModel.IContainer components = null;

        private WelriTia.UI.DxExtensions.TreeListZoomable treeCalcItems;
        private DevExpress.Utils.ToolTipController toolTipController1;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.treeCalcItems = new WelriTia.UI.DxExtensions.TreeListZoomable();
            this.toolTipController1 = new DevExpress.Utils.ToolTipController(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.treeCalcItems)).BeginInit();
            this.SuspendLayout();
            // 
            // treeCalcItems
            // 
            this.treeCalcItems.AdjustColumnWidthsOnZoom = false;
            this.treeCalcItems.CellTextPadding = new System.Windows.Forms.Padding(-1);
            this.treeCalcItems.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeCalcItems.FixedLineWidth = 1;
            this.treeCalcItems.HorzScrollStep = 2;
            this.treeCalcItems.Location = new System.Drawing.Point(0, 0);
            this.treeCalcItems.Margin = new System.Windows.Forms.Padding(2);
            this.treeCalcItems.MinWidth = 16;
            this.treeCalcItems.Name = "treeCalcItems";
            this.treeCalcItems.OptionsBehavior.AutoNodeHeight = false;
            this.treeCalcItems.OptionsBehavior.ReadOnly = true;
            this.treeCalcItems.OptionsView.AutoWidth = false;
            this.treeCalcItems.OptionsView.ShowIndicator = false;
            this.treeCalcItems.OptionsView.ShowVertLines = false;
            this.treeCalcItems.SendScrollToParent = false;
            this.treeCalcItems.Size = new System.Drawing.Size(709, 460);
            this.treeCalcItems.TabIndex = 0;
            this.treeCalcItems.ToolTipController = this.toolTipController1;
            this.treeCalcItems.TreeLevelWidth = 12;
            this.treeCalcItems.UseArrowsForExpandCollapse = true;
            // 
            // CalcItemsPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeCalcItems);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "CalcItemsPage";
            this.Size = new System.Drawing.Size(709, 460);
            ((System.ComponentModel.ISupportInitialize)(this.treeCalcItems)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
